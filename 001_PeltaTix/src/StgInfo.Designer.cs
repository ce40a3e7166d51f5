namespace PeltaTix
{
    partial class StgInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            columnButtonRenderer1 = new BrightIdeasSoftware.ColumnButtonRenderer();
            btnOK = new System.Windows.Forms.Button();
            tbStatus = new System.Windows.Forms.TextBox();
            tbDevice = new System.Windows.Forms.TextBox();
            tbVoltageRange = new System.Windows.Forms.TextBox();
            tbCurrentRange = new System.Windows.Forms.TextBox();
            tbDacResolution = new System.Windows.Forms.TextBox();
            tbTimeResolution = new System.Windows.Forms.TextBox();
            tbSwVersion = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            tbHwVersion = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            tbSerialNumber = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            tbChannels = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            tbTrigger = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(60, 25);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(42, 15);
            label1.TabIndex = 0;
            label1.Text = "Status:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(60, 50);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(45, 15);
            label2.TabIndex = 1;
            label2.Text = "Device:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(60, 75);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(85, 15);
            label3.TabIndex = 2;
            label3.Text = "Voltage Range:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(60, 100);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(86, 15);
            label4.TabIndex = 3;
            label4.Text = "Current Range:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(60, 125);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(93, 15);
            label5.TabIndex = 4;
            label5.Text = "DAC Resolution:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(60, 150);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(95, 15);
            label6.TabIndex = 5;
            label6.Text = "Time Resolution:";
            // 
            // columnButtonRenderer1
            // 
            columnButtonRenderer1.ButtonPadding = new System.Drawing.Size(10, 10);
            // 
            // btnOK
            // 
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(165, 348);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // tbStatus
            // 
            tbStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbStatus.Location = new System.Drawing.Point(165, 25);
            tbStatus.Name = "tbStatus";
            tbStatus.ReadOnly = true;
            tbStatus.Size = new System.Drawing.Size(178, 16);
            tbStatus.TabIndex = 7;
            // 
            // tbDevice
            // 
            tbDevice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbDevice.Location = new System.Drawing.Point(165, 50);
            tbDevice.Name = "tbDevice";
            tbDevice.ReadOnly = true;
            tbDevice.Size = new System.Drawing.Size(178, 16);
            tbDevice.TabIndex = 8;
            // 
            // tbVoltageRange
            // 
            tbVoltageRange.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbVoltageRange.Location = new System.Drawing.Point(165, 75);
            tbVoltageRange.Name = "tbVoltageRange";
            tbVoltageRange.ReadOnly = true;
            tbVoltageRange.Size = new System.Drawing.Size(178, 16);
            tbVoltageRange.TabIndex = 9;
            // 
            // tbCurrentRange
            // 
            tbCurrentRange.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbCurrentRange.Location = new System.Drawing.Point(165, 100);
            tbCurrentRange.Name = "tbCurrentRange";
            tbCurrentRange.ReadOnly = true;
            tbCurrentRange.Size = new System.Drawing.Size(178, 16);
            tbCurrentRange.TabIndex = 10;
            // 
            // tbDacResolution
            // 
            tbDacResolution.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbDacResolution.Location = new System.Drawing.Point(165, 125);
            tbDacResolution.Name = "tbDacResolution";
            tbDacResolution.ReadOnly = true;
            tbDacResolution.Size = new System.Drawing.Size(178, 16);
            tbDacResolution.TabIndex = 11;
            // 
            // tbTimeResolution
            // 
            tbTimeResolution.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbTimeResolution.Location = new System.Drawing.Point(165, 150);
            tbTimeResolution.Name = "tbTimeResolution";
            tbTimeResolution.ReadOnly = true;
            tbTimeResolution.Size = new System.Drawing.Size(178, 16);
            tbTimeResolution.TabIndex = 12;
            // 
            // tbSwVersion
            // 
            tbSwVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbSwVersion.Location = new System.Drawing.Point(165, 240);
            tbSwVersion.Name = "tbSwVersion";
            tbSwVersion.ReadOnly = true;
            tbSwVersion.Size = new System.Drawing.Size(178, 16);
            tbSwVersion.TabIndex = 14;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(60, 240);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(70, 15);
            label7.TabIndex = 13;
            label7.Text = "SW-Version:";
            // 
            // tbHwVersion
            // 
            tbHwVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbHwVersion.Location = new System.Drawing.Point(165, 265);
            tbHwVersion.Name = "tbHwVersion";
            tbHwVersion.ReadOnly = true;
            tbHwVersion.Size = new System.Drawing.Size(178, 16);
            tbHwVersion.TabIndex = 16;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(60, 265);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(73, 15);
            label8.TabIndex = 15;
            label8.Text = "HW-Version:";
            // 
            // tbSerialNumber
            // 
            tbSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbSerialNumber.Location = new System.Drawing.Point(165, 290);
            tbSerialNumber.Name = "tbSerialNumber";
            tbSerialNumber.ReadOnly = true;
            tbSerialNumber.Size = new System.Drawing.Size(178, 16);
            tbSerialNumber.TabIndex = 18;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(60, 290);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(85, 15);
            label9.TabIndex = 17;
            label9.Text = "Serial Number:";
            // 
            // tbChannels
            // 
            tbChannels.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbChannels.Location = new System.Drawing.Point(165, 175);
            tbChannels.Name = "tbChannels";
            tbChannels.ReadOnly = true;
            tbChannels.Size = new System.Drawing.Size(178, 16);
            tbChannels.TabIndex = 20;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(60, 175);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(59, 15);
            label10.TabIndex = 19;
            label10.Text = "Channels:";
            // 
            // tbTrigger
            // 
            tbTrigger.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbTrigger.Location = new System.Drawing.Point(165, 200);
            tbTrigger.Name = "tbTrigger";
            tbTrigger.ReadOnly = true;
            tbTrigger.Size = new System.Drawing.Size(178, 16);
            tbTrigger.TabIndex = 22;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(60, 200);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(46, 15);
            label11.TabIndex = 21;
            label11.Text = "Trigger:";
            // 
            // StgInfo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(397, 383);
            ControlBox = false;
            Controls.Add(tbTrigger);
            Controls.Add(label11);
            Controls.Add(tbChannels);
            Controls.Add(label10);
            Controls.Add(tbSerialNumber);
            Controls.Add(label9);
            Controls.Add(tbHwVersion);
            Controls.Add(label8);
            Controls.Add(tbSwVersion);
            Controls.Add(label7);
            Controls.Add(tbTimeResolution);
            Controls.Add(tbDacResolution);
            Controls.Add(tbCurrentRange);
            Controls.Add(tbVoltageRange);
            Controls.Add(tbDevice);
            Controls.Add(tbStatus);
            Controls.Add(btnOK);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "StgInfo";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Device Information";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private BrightIdeasSoftware.ColumnButtonRenderer columnButtonRenderer1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox tbStatus;
        private System.Windows.Forms.TextBox tbDevice;
        private System.Windows.Forms.TextBox tbVoltageRange;
        private System.Windows.Forms.TextBox tbCurrentRange;
        private System.Windows.Forms.TextBox tbDacResolution;
        private System.Windows.Forms.TextBox tbTimeResolution;
        private System.Windows.Forms.TextBox tbSwVersion;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbHwVersion;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbChannels;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbTrigger;
        private System.Windows.Forms.Label label11;
    }
}
