/*
 * A modal dialog that edits which sync outputs follow which analog channels, together with the pre
 * and post times. The constructor loads the times into the number boxes and builds the map grid at
 * run time, sized to the device's channel and sync-output counts from Form1.UserSettings. The
 * dialog is then resized to fit the grid. The OK click handler runs before the dialog closes: it
 * writes the times and the checked cells back into the pattern, then asks the pattern to
 * regenerate each sync output. Cancel writes nothing.
 */
namespace PeltaTix
{
    /// <summary>
    /// Maps sync outputs to the analog channels they follow, with the times the sync output goes
    /// high before and stays high after each pulse. OK writes the settings into the pattern and
    /// regenerates every sync output; a sync output with a checked channel becomes read-only.
    /// </summary>
    public class AutoSyncSettings : Form
    {
        private readonly StmFileData stmFileData;

        /// <summary>
        /// Indexed as [sync output, channel], matching StmFileData.AutoSyncMap.
        /// </summary>
        private readonly CheckBox[,] cbMap = new CheckBox[8, 8];

        public AutoSyncSettings(StmFileData stmFileData)
        {
            InitializeComponent();

            this.stmFileData = stmFileData;
            // Assigning a NumericUpDown a value outside its range throws, so loaded times are
            // clamped to 0 to 100,000,000 µs first; a loaded -5 shows as 0 and is saved as 0 on
            // OK.
            nudPreTime.Value = Math.Max(nudPreTime.Minimum, Math.Min(nudPreTime.Maximum, stmFileData.AutoSyncPreTime));
            nudPostTime.Value = Math.Max(nudPostTime.Minimum, Math.Min(nudPostTime.Maximum, stmFileData.AutoSyncPostTime));
            CreateMap();
        }

        /// <summary>
        /// Positions are given in design units and passed through ScaleForm. For the third channel
        /// (index 2), the header sits at x = 70 + 40·2 = 150 and its check boxes at 164, inside the
        /// 40-wide column.
        /// </summary>
        private void CreateMap()
        {
            const int columnXPos = 70;
            const int columnXOffset = 40;
            const int rowYPos = 44;
            const int rowYOffset = 26;
            // Both counts must be at most 8, the size of cbMap. Cells beyond them stay null, and
            // btnOK_Click loops over the same counts, so it reads only boxes that were created.
            var channels = Form1.UserSettings.AnalogChannels;
            var syncOuts = Form1.UserSettings.SyncOutChannels;

            for (var channel = 0; channel < channels; channel++)
            {
                var l = new Label();
                l.Text = "Ch" + (channel + 1).ToString();
                l.Width = ScaleForm.ScaleWidth(40);
                l.TextAlign = ContentAlignment.MiddleCenter;
                l.Location = ScaleForm.ScalePoint(columnXPos + columnXOffset * channel, 20);
                gbMap.Controls.Add(l);
            }

            // Only the device's channels and sync outputs get check boxes. Map entries outside
            // those counts keep their loaded value, as the device never uses them.
            for (var syncOut = 0; syncOut < syncOuts; syncOut++)
            {
                var l = new Label();
                l.Text = "Sync " + (syncOut + 1).ToString();
                l.Width = ScaleForm.ScaleWidth(55);
                l.Location = ScaleForm.ScalePoint(10, rowYPos + 2 + rowYOffset * syncOut);
                gbMap.Controls.Add(l);

                for (var channel = 0; channel < channels; channel++)
                {
                    cbMap[syncOut, channel] = new CheckBox();
                    cbMap[syncOut, channel].Width = ScaleForm.ScaleWidth(20);
                    cbMap[syncOut, channel].Location = ScaleForm.ScalePoint(columnXPos + columnXOffset * channel + 14, rowYPos + rowYOffset * syncOut);
                    cbMap[syncOut, channel].Checked = stmFileData.AutoSyncMap[syncOut, channel];
                    gbMap.Controls.Add(cbMap[syncOut, channel]);
                }
            }

            // The group box and the dialog grow with the device's counts. They are placed from
            // the controls' actual bounds, which the form's font scaling has already moved.
            var mapWidth = Math.Max(ScaleForm.ScaleWidth(columnXPos + columnXOffset * channels + 10), lblHint.Width);
            gbMap.Size = new Size(mapWidth, ScaleForm.ScaleHeight(rowYPos + rowYOffset * syncOuts + 8));
            btnCancel.Location = new Point(gbMap.Right - btnCancel.Width, gbMap.Bottom + ScaleForm.ScaleHeight(14));
            btnOK.Location = new Point(btnCancel.Left - btnOK.Width - ScaleForm.ScaleWidth(6), btnCancel.Top);
            // Adding gbMap.Left to its right edge gives the same margin on both sides.
            ClientSize = new Size(gbMap.Right + gbMap.Left, btnCancel.Bottom + ScaleForm.ScaleHeight(14));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The boxes have no decimal places, so the cast to long keeps whole microseconds.
            stmFileData.AutoSyncPreTime = (long)nudPreTime.Value;
            stmFileData.AutoSyncPostTime = (long)nudPostTime.Value;
            for (var syncOut = 0; syncOut < Form1.UserSettings.SyncOutChannels; syncOut++)
            {
                for (var channel = 0; channel < Form1.UserSettings.AnalogChannels; channel++)
                {
                    stmFileData.AutoSyncMap[syncOut, channel] = cbMap[syncOut, channel].Checked;
                }
            }

            // Every sync output is regenerated, not only the mapped ones: GenerateAutoSync also
            // adds or removes the channels' AutoSync pre rows. An unmapped sync output keeps its
            // rows and becomes editable again.
            for (var syncOut = 0; syncOut < Form1.UserSettings.SyncOutChannels; syncOut++)
            {
                // The map and times are stored first, because GenerateAutoSync receives only the
                // sync output index.
                stmFileData.GenerateAutoSync(syncOut);
            }
        }

        private void InitializeComponent()
        {
            lblPreTime = new Label();
            nudPreTime = new NumericUpDown();
            lblPreTimeUnit = new Label();
            lblPostTime = new Label();
            nudPostTime = new NumericUpDown();
            lblPostTimeUnit = new Label();
            lblHint = new Label();
            gbMap = new GroupBox();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nudPreTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudPostTime).BeginInit();
            SuspendLayout();
            // 
            // lblPreTime
            // 
            lblPreTime.AutoSize = true;
            lblPreTime.Location = new System.Drawing.Point(18, 18);
            lblPreTime.Name = "lblPreTime";
            lblPreTime.TabIndex = 0;
            lblPreTime.Text = "Pre Time:";
            // 
            // nudPreTime
            // 
            nudPreTime.Location = new System.Drawing.Point(100, 15);
            nudPreTime.Maximum = new decimal(100000000);
            nudPreTime.Name = "nudPreTime";
            nudPreTime.Size = new System.Drawing.Size(100, 23);
            nudPreTime.TabIndex = 1;
            nudPreTime.ThousandsSeparator = true;
            // 
            // lblPreTimeUnit
            // 
            lblPreTimeUnit.AutoSize = true;
            lblPreTimeUnit.Location = new System.Drawing.Point(206, 18);
            lblPreTimeUnit.Name = "lblPreTimeUnit";
            lblPreTimeUnit.TabIndex = 2;
            lblPreTimeUnit.Text = "µs";
            // 
            // lblPostTime
            // 
            lblPostTime.AutoSize = true;
            lblPostTime.Location = new System.Drawing.Point(18, 47);
            lblPostTime.Name = "lblPostTime";
            lblPostTime.TabIndex = 3;
            lblPostTime.Text = "Post Time:";
            // 
            // nudPostTime
            // 
            nudPostTime.Location = new System.Drawing.Point(100, 44);
            nudPostTime.Maximum = new decimal(100000000);
            nudPostTime.Name = "nudPostTime";
            nudPostTime.Size = new System.Drawing.Size(100, 23);
            nudPostTime.TabIndex = 4;
            nudPostTime.ThousandsSeparator = true;
            // 
            // lblPostTimeUnit
            // 
            lblPostTimeUnit.AutoSize = true;
            lblPostTimeUnit.Location = new System.Drawing.Point(206, 47);
            lblPostTimeUnit.Name = "lblPostTimeUnit";
            lblPostTimeUnit.TabIndex = 5;
            lblPostTimeUnit.Text = "µs";
            // 
            // lblHint
            // 
            lblHint.Location = new System.Drawing.Point(18, 76);
            lblHint.Name = "lblHint";
            lblHint.Size = new System.Drawing.Size(330, 56);
            lblHint.TabIndex = 6;
            lblHint.Text = "A sync output goes high the pre time before each pulse of its checked channels and goes low the post time after it. Sync outputs with a checked channel cannot be edited.";
            // 
            // gbMap
            // 
            gbMap.Location = new System.Drawing.Point(18, 136);
            gbMap.Name = "gbMap";
            gbMap.Size = new System.Drawing.Size(330, 100);
            gbMap.TabIndex = 7;
            gbMap.TabStop = false;
            gbMap.Text = "Sync Outputs follow Channels";
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(192, 250);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 8;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(273, 250);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // AutoSyncSettings
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(366, 288);
            Controls.Add(lblPreTime);
            Controls.Add(nudPreTime);
            Controls.Add(lblPreTimeUnit);
            Controls.Add(lblPostTime);
            Controls.Add(nudPostTime);
            Controls.Add(lblPostTimeUnit);
            Controls.Add(lblHint);
            Controls.Add(gbMap);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AutoSyncSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "AutoSync";
            ((System.ComponentModel.ISupportInitialize)nudPreTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudPostTime).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblPreTime;
        private System.Windows.Forms.NumericUpDown nudPreTime;
        private System.Windows.Forms.Label lblPreTimeUnit;
        private System.Windows.Forms.Label lblPostTime;
        private System.Windows.Forms.NumericUpDown nudPostTime;
        private System.Windows.Forms.Label lblPostTimeUnit;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.GroupBox gbMap;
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
