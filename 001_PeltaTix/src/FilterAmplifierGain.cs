/*
 * A modal dialog for the STG's filter amplifier gain and its per-channel measurement switches. The
 * constructor fills the gain list from every value of the library's gain enum and builds one check
 * box per device channel from Form1.UserSettings. The OK click handler, which runs before the
 * dialog closes, writes both settings into the pattern. If a device is connected, it then sends
 * the gain and each channel's mode through the pattern's send methods.
 */
using Branelor.Usb;

namespace PeltaTix
{
    /// <summary>
    /// The gain of the STG's filter amplifier and which analog channels are switched to
    /// measurement. OK stores both in the pattern and sends them when the STG is connected;
    /// Cancel changes nothing.
    /// </summary>
    public class FilterAmplifierGain : Form
    {
        private readonly CStg200xDownloadNet stgDevice;
        private readonly StmFileData stmFileData;
        /// <summary>
        /// Only the first AnalogChannels entries are created; the rest stay null, and every loop
        /// here stops at that count.
        /// </summary>
        private readonly CheckBox[] cbMeasurement = new CheckBox[8];

        public FilterAmplifierGain(CStg200xDownloadNet stgDevice, StmFileData stmFileData)
        {
            InitializeComponent();

            this.stgDevice = stgDevice;
            this.stmFileData = stmFileData;

            // The stored gain is selected when it matches a listed value. If none matches, nothing
            // is selected, and OK then leaves the gain unchanged.
            foreach (Stg3008FilterAmpAmplificationEnumNet gain in Enum.GetValues(typeof(Stg3008FilterAmpAmplificationEnumNet)))
            {
                cbGain.Items.Add(new ComboBoxItem(gain, GainText(gain)));
                if (gain == stmFileData.FilterAmpGain)
                {
                    cbGain.SelectedIndex = cbGain.Items.Count - 1;
                }
            }

            CreateChannelCheckBoxes();
        }

        /// <summary>
        /// Shows FA_GAIN_100 as "x 100". A name without a trailing number is shown as it is.
        /// </summary>
        private static string GainText(Stg3008FilterAmpAmplificationEnumNet gain)
        {
            var name = gain.ToString();
            // For FA_GAIN_100 the last underscore is at index 7, so the factor is "100". With no
            // underscore, LastIndexOf gives -1, the substring starts at 0, the whole name fails to
            // parse, and the name is returned as it is.
            var factor = name.Substring(name.LastIndexOf('_') + 1);
            return int.TryParse(factor, out _) ? "x " + factor : name;
        }

        private void CreateChannelCheckBoxes()
        {
            const int rowsPerColumn = 4;
            const int columnXOffset = 110;
            const int rowYOffset = 26;
            var channels = Form1.UserSettings.AnalogChannels;

            // Only the device's channels get check boxes; the switches of the others keep their
            // loaded value.
            for (var channel = 0; channel < channels; channel++)
            {
                cbMeasurement[channel] = new CheckBox();
                cbMeasurement[channel].Text = "Channel " + (channel + 1).ToString();
                cbMeasurement[channel].Width = ScaleForm.ScaleWidth(100);
                // Four rows per column: channel index 5 goes to column 1, row 1, at x = 16 + 110 =
                // 126 and y = 22 + 26 = 48.
                cbMeasurement[channel].Location = ScaleForm.ScalePoint(16 + columnXOffset * (channel / rowsPerColumn), 22 + rowYOffset * (channel % rowsPerColumn));
                cbMeasurement[channel].Checked = stmFileData.FilterAmpEnableMeasurement[channel];
                gbMeasurement.Controls.Add(cbMeasurement[channel]);
            }

            // The row count is kept between 1 and 4, so with no channels the box still has one row
            // of height. With 8 channels it is 22 + 26·4 + 4 = 130 design units high.
            var rows = Math.Min(Math.Max(channels, 1), rowsPerColumn);
            gbMeasurement.Height = ScaleForm.ScaleHeight(22 + rowYOffset * rows + 4);
            btnCancel.Location = new Point(gbMeasurement.Right - btnCancel.Width, gbMeasurement.Bottom + ScaleForm.ScaleHeight(14));
            btnOK.Location = new Point(btnCancel.Left - btnOK.Width - ScaleForm.ScaleWidth(6), btnCancel.Top);
            ClientSize = new Size(gbMeasurement.Right + gbMeasurement.Left, btnCancel.Bottom + ScaleForm.ScaleHeight(14));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cbGain.SelectedItem is ComboBoxItem item)
            {
                // The item's key holds the enum value, so this cast unboxes it back to the gain.
                stmFileData.FilterAmpGain = (Stg3008FilterAmpAmplificationEnumNet)item.Key;
            }

            for (var channel = 0; channel < Form1.UserSettings.AnalogChannels; channel++)
            {
                stmFileData.FilterAmpEnableMeasurement[channel] = cbMeasurement[channel].Checked;
            }

            // Without a connection the settings wait in the pattern until the next download.
            if (stgDevice != null && stgDevice.IsConnected())
            {
                // The gain is sent once, then the mode of each device channel, which carries that
                // channel's measurement switch.
                stmFileData.SendFilterAmpGain(stgDevice);
                for (var channel = 0; channel < Form1.UserSettings.AnalogChannels; channel++)
                {
                    stmFileData.SendChannelMode(stgDevice, channel);
                }
            }
        }

        private void InitializeComponent()
        {
            lblGain = new Label();
            cbGain = new ComboBox();
            gbMeasurement = new GroupBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // lblGain
            // 
            lblGain.AutoSize = true;
            lblGain.Location = new System.Drawing.Point(18, 18);
            lblGain.Name = "lblGain";
            lblGain.TabIndex = 0;
            lblGain.Text = "Amplifier Gain:";
            // 
            // cbGain
            // 
            cbGain.DropDownStyle = ComboBoxStyle.DropDownList;
            cbGain.FormattingEnabled = true;
            cbGain.Location = new System.Drawing.Point(120, 15);
            cbGain.Name = "cbGain";
            cbGain.Size = new System.Drawing.Size(120, 23);
            cbGain.TabIndex = 1;
            // 
            // gbMeasurement
            // 
            gbMeasurement.Location = new System.Drawing.Point(18, 50);
            gbMeasurement.Name = "gbMeasurement";
            gbMeasurement.Size = new System.Drawing.Size(236, 130);
            gbMeasurement.TabIndex = 2;
            gbMeasurement.TabStop = false;
            gbMeasurement.Text = "Measurement instead of Stimulation";
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(98, 194);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 3;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(179, 194);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // FilterAmplifierGain
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(272, 232);
            Controls.Add(lblGain);
            Controls.Add(cbGain);
            Controls.Add(gbMeasurement);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FilterAmplifierGain";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Filter Amplifier Control";
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.ComboBox cbGain;
        private System.Windows.Forms.GroupBox gbMeasurement;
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
