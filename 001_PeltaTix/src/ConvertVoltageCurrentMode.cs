/*
 * A modal dialog asking what to do with an existing pattern when the output mode is switched. The
 * caller sets Direction, which rewrites the explanatory and unit labels, and can preset FromValue,
 * ToValue and KeepData. After the dialog closes, the caller reads them back. The two number boxes
 * are enabled only while keeping the data is chosen.
 */
namespace PeltaTix
{
    /// <summary>
    /// Asked when the output mode is switched while the pattern holds data. The pattern is either
    /// kept and its amplitudes scaled by ToValue / FromValue, or cleared.
    /// </summary>
    public class ConvertVoltageCurrentMode : Form
    {
        /// <summary>
        /// Current mode is the default direction until the caller sets one.
        /// </summary>
        private OutputModeEnum direction = OutputModeEnum.CurrentMode;

        public ConvertVoltageCurrentMode()
        {
            InitializeComponent();
            // Shows the texts for the default direction until the caller sets one.
            Direction = direction;
        }

        /// <summary>
        /// The output mode being switched to. Voltage amplitudes are given in mV and current
        /// amplitudes in µA, so the scale factor maps mV to µA or µA to mV.
        /// </summary>
        public OutputModeEnum Direction
        {
            get => direction;
            set
            {
                direction = value;
                var toCurrent = value == OutputModeEnum.CurrentMode;
                lblDirection.Text = toCurrent
                    ? "The output mode changes from voltage to current."
                    : "The output mode changes from current to voltage.";
                // With the default values and a switch to current, the line reads 8000 mV
                // corresponds to 16000 µA, a factor of 16000 / 8000 = 2, so 500 mV becomes 1000
                // µA.
                lblFromUnit.Text = (toCurrent ? "mV" : "µA") + "  corresponds to";
                lblToUnit.Text = toCurrent ? "µA" : "mV";
            }
        }

        /// <summary>
        /// The amplitude in the old mode that maps to ToValue in the new mode. The box does not go
        /// below 1, so the scale factor never divides by zero.
        /// </summary>
        public decimal FromValue
        {
            get => nudFromValue.Value;
            // Out-of-range values would throw in NumericUpDown, so they are clamped. A 0 becomes 1
            // and anything above 1,000,000 becomes 1,000,000. ToValue below follows the same rule.
            set => nudFromValue.Value = Math.Max(nudFromValue.Minimum, Math.Min(nudFromValue.Maximum, value));
        }

        public decimal ToValue
        {
            get => nudToValue.Value;
            set => nudToValue.Value = Math.Max(nudToValue.Minimum, Math.Min(nudToValue.Maximum, value));
        }

        /// <summary>
        /// True keeps the pattern and scales its amplitudes, false clears the whole pattern.
        /// </summary>
        public bool KeepData
        {
            get => rbKeepData.Checked;
            set
            {
                // Unchecking one radio button does not check the other, so both are set explicitly
                // to keep exactly one choice.
                rbKeepData.Checked = value;
                rbClearData.Checked = !value;
            }
        }

        /// <summary>
        /// This handler fires when rbKeepData is checked and also when it is unchecked, so it
        /// covers choosing Clear as well; rbClearData needs no handler.
        /// </summary>
        private void rbKeepData_CheckedChanged(object sender, EventArgs e)
        {
            // The values only matter when the data is kept.
            nudFromValue.Enabled = rbKeepData.Checked;
            nudToValue.Enabled = rbKeepData.Checked;
        }

        private void InitializeComponent()
        {
            lblDirection = new Label();
            rbKeepData = new RadioButton();
            rbClearData = new RadioButton();
            nudFromValue = new NumericUpDown();
            lblFromUnit = new Label();
            nudToValue = new NumericUpDown();
            lblToUnit = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nudFromValue).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudToValue).BeginInit();
            SuspendLayout();
            // 
            // lblDirection
            // 
            lblDirection.AutoSize = true;
            lblDirection.Location = new System.Drawing.Point(20, 18);
            lblDirection.Name = "lblDirection";
            lblDirection.TabIndex = 0;
            // 
            // rbKeepData
            // 
            rbKeepData.AutoSize = true;
            rbKeepData.Checked = true;
            rbKeepData.Location = new System.Drawing.Point(20, 48);
            rbKeepData.Name = "rbKeepData";
            rbKeepData.TabIndex = 1;
            rbKeepData.TabStop = true;
            rbKeepData.Text = "Keep the data and scale the amplitudes:";
            rbKeepData.UseVisualStyleBackColor = true;
            rbKeepData.CheckedChanged += rbKeepData_CheckedChanged;
            // 
            // nudFromValue
            // 
            nudFromValue.Location = new System.Drawing.Point(40, 76);
            nudFromValue.Maximum = new decimal(1000000);
            nudFromValue.Minimum = new decimal(1);
            nudFromValue.Name = "nudFromValue";
            nudFromValue.Size = new System.Drawing.Size(80, 23);
            nudFromValue.TabIndex = 2;
            nudFromValue.Value = new decimal(8000);
            // 
            // lblFromUnit
            // 
            lblFromUnit.AutoSize = true;
            lblFromUnit.Location = new System.Drawing.Point(126, 79);
            lblFromUnit.Name = "lblFromUnit";
            lblFromUnit.TabIndex = 3;
            // 
            // nudToValue
            // 
            nudToValue.Location = new System.Drawing.Point(240, 76);
            nudToValue.Maximum = new decimal(1000000);
            nudToValue.Minimum = new decimal(1);
            nudToValue.Name = "nudToValue";
            nudToValue.Size = new System.Drawing.Size(80, 23);
            nudToValue.TabIndex = 4;
            nudToValue.Value = new decimal(16000);
            // 
            // lblToUnit
            // 
            lblToUnit.AutoSize = true;
            lblToUnit.Location = new System.Drawing.Point(326, 79);
            lblToUnit.Name = "lblToUnit";
            lblToUnit.TabIndex = 5;
            // 
            // rbClearData
            // 
            rbClearData.AutoSize = true;
            rbClearData.Location = new System.Drawing.Point(20, 110);
            rbClearData.Name = "rbClearData";
            rbClearData.TabIndex = 6;
            rbClearData.Text = "Clear the pattern (all channels, sync outputs and settings)";
            rbClearData.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(222, 148);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 7;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(303, 148);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 8;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConvertVoltageCurrentMode
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(400, 186);
            Controls.Add(lblDirection);
            Controls.Add(rbKeepData);
            Controls.Add(nudFromValue);
            Controls.Add(lblFromUnit);
            Controls.Add(nudToValue);
            Controls.Add(lblToUnit);
            Controls.Add(rbClearData);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConvertVoltageCurrentMode";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Convert Output Mode";
            ((System.ComponentModel.ISupportInitialize)nudFromValue).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudToValue).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.RadioButton rbKeepData;
        private System.Windows.Forms.RadioButton rbClearData;
        private System.Windows.Forms.NumericUpDown nudFromValue;
        private System.Windows.Forms.Label lblFromUnit;
        private System.Windows.Forms.NumericUpDown nudToValue;
        private System.Windows.Forms.Label lblToUnit;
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
