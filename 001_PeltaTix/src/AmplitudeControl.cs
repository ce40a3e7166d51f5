/*
 * A modal dialog that multiplies every channel's amplitudes by a percentage and picks the output
 * mode. The constructor shows the pattern's current mode in a pair of radio buttons that
 * RadioButtonDict maps to enum values. The caller shows the dialog and, after OK, calls
 * UpdateAmplitude, which passes the factor and the chosen mode to each channel and then stores the
 * mode in the pattern.
 */
namespace PeltaTix
{
    /// <summary>
    /// Scales the amplitudes of every analog channel by a percentage and sets the output mode the
    /// scaled values are given in. Nothing changes until UpdateAmplitude is called after OK.
    /// </summary>
    public class AmplitudeControl : Form
    {
        private readonly StmFileData stmFileData;
        private readonly RadioButtonDict<OutputModeEnum> outputModeDict;

        public AmplitudeControl(StmFileData stmFileData)
        {
            InitializeComponent();

            this.stmFileData = stmFileData;
            outputModeDict = new RadioButtonDict<OutputModeEnum>(new Dictionary<OutputModeEnum, RadioButton>
            {
                { OutputModeEnum.VoltageMode, rbVoltageMode },
                { OutputModeEnum.CurrentMode, rbCurrentMode }
            });
            // Preselects the pattern's current mode, so OK at 100 % with no change leaves the
            // amplitudes and mode as they were.
            outputModeDict.RadiobuttonSetChecked(stmFileData.OutputMode);
        }

        /// <summary>
        /// Applies the dialog's choice to the pattern. The numbers are multiplied by the factor
        /// and keep their units; a changed mode takes each number over into the unit of the same
        /// factor in the new mode (mV and µA, V and mA), so 100 % turns 1000 mV into 1000 µA.
        /// Sync outputs are not scaled, as they only switch on and off.
        /// </summary>
        public void UpdateAmplitude()
        {
            var outputMode = outputModeDict.GetCheckedIndex();
            // The box holds a percentage with one decimal and a maximum of 1000, so the factor is
            // at most 10. For example, 150.0 gives 1.5. Decimal division keeps this exact.
            var scalar = nudScale.Value / 100;

            // All eight channels are scaled, also those above the device's count, so that every
            // channel of the pattern stays in the same output mode.
            foreach (var channelData in stmFileData.ChannelData)
            {
                channelData.ScaleAmplitude(scalar, outputMode);
            }
            // The pattern's own mode is written only after every channel has received the chosen
            // mode as an argument.
            stmFileData.OutputMode = outputMode;
        }

        private void InitializeComponent()
        {
            gbOutputMode = new GroupBox();
            rbVoltageMode = new RadioButton();
            rbCurrentMode = new RadioButton();
            lblScale = new Label();
            nudScale = new NumericUpDown();
            lblPercent = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            gbOutputMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudScale).BeginInit();
            SuspendLayout();
            // 
            // gbOutputMode
            // 
            gbOutputMode.Controls.Add(rbVoltageMode);
            gbOutputMode.Controls.Add(rbCurrentMode);
            gbOutputMode.Location = new System.Drawing.Point(18, 12);
            gbOutputMode.Name = "gbOutputMode";
            gbOutputMode.Size = new System.Drawing.Size(300, 52);
            gbOutputMode.TabIndex = 0;
            gbOutputMode.TabStop = false;
            gbOutputMode.Text = "Output Mode";
            // 
            // rbVoltageMode
            // 
            rbVoltageMode.AutoSize = true;
            rbVoltageMode.Location = new System.Drawing.Point(20, 22);
            rbVoltageMode.Name = "rbVoltageMode";
            rbVoltageMode.TabIndex = 0;
            rbVoltageMode.TabStop = true;
            rbVoltageMode.Text = "Voltage";
            rbVoltageMode.UseVisualStyleBackColor = true;
            // 
            // rbCurrentMode
            // 
            rbCurrentMode.AutoSize = true;
            rbCurrentMode.Location = new System.Drawing.Point(150, 22);
            rbCurrentMode.Name = "rbCurrentMode";
            rbCurrentMode.TabIndex = 1;
            rbCurrentMode.TabStop = true;
            rbCurrentMode.Text = "Current";
            rbCurrentMode.UseVisualStyleBackColor = true;
            // 
            // lblScale
            // 
            lblScale.AutoSize = true;
            lblScale.Location = new System.Drawing.Point(18, 82);
            lblScale.Name = "lblScale";
            lblScale.TabIndex = 1;
            lblScale.Text = "Scale channel amplitudes to:";
            // 
            // nudScale
            // 
            nudScale.DecimalPlaces = 1;
            nudScale.Increment = new decimal(10);
            nudScale.Location = new System.Drawing.Point(190, 79);
            nudScale.Maximum = new decimal(1000);
            nudScale.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            nudScale.Name = "nudScale";
            nudScale.Size = new System.Drawing.Size(80, 23);
            nudScale.TabIndex = 2;
            nudScale.Value = new decimal(100);
            // 
            // lblPercent
            // 
            lblPercent.AutoSize = true;
            lblPercent.Location = new System.Drawing.Point(276, 82);
            lblPercent.Name = "lblPercent";
            lblPercent.TabIndex = 3;
            lblPercent.Text = "%";
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(162, 120);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(243, 120);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // AmplitudeControl
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(336, 158);
            Controls.Add(gbOutputMode);
            Controls.Add(lblScale);
            Controls.Add(nudScale);
            Controls.Add(lblPercent);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AmplitudeControl";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Amplitude";
            gbOutputMode.ResumeLayout(false);
            gbOutputMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudScale).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbOutputMode;
        private System.Windows.Forms.RadioButton rbVoltageMode;
        private System.Windows.Forms.RadioButton rbCurrentMode;
        private System.Windows.Forms.Label lblScale;
        private System.Windows.Forms.NumericUpDown nudScale;
        private System.Windows.Forms.Label lblPercent;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
