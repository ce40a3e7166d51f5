namespace PeltaTix
{
    /// <summary>
    /// The program name with the version and copyright that Form1 fills in before showing it.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All controls are added inside SuspendLayout and ResumeLayout so the layout runs once at
        /// the end. AutoScaleMode.Font rescales the positions designed for a 7x15 font to the
        /// actual font.
        /// </summary>
        private void InitializeComponent()
        {
            lblProgramName = new Label();
            lblDescription = new Label();
            lblVersion = new Label();
            lblCopyright = new Label();
            btnOK = new Button();
            SuspendLayout();
            // 
            // lblProgramName
            // 
            lblProgramName.AutoSize = true;
            lblProgramName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            lblProgramName.Location = new System.Drawing.Point(20, 18);
            lblProgramName.Name = "lblProgramName";
            lblProgramName.TabIndex = 0;
            lblProgramName.Text = "PeltaTix";
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Location = new System.Drawing.Point(22, 52);
            lblDescription.Name = "lblDescription";
            lblDescription.TabIndex = 1;
            lblDescription.Text = "Stimulus pattern editor for STG stimulus generators";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new System.Drawing.Point(22, 80);
            lblVersion.Name = "lblVersion";
            lblVersion.TabIndex = 2;
            lblVersion.Text = "Version";
            // 
            // lblCopyright
            // 
            lblCopyright.AutoSize = true;
            lblCopyright.Location = new System.Drawing.Point(22, 104);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.TabIndex = 3;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(283, 140);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // About
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnOK;
            ClientSize = new System.Drawing.Size(380, 178);
            Controls.Add(lblProgramName);
            Controls.Add(lblDescription);
            Controls.Add(lblVersion);
            Controls.Add(lblCopyright);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "About";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About PeltaTix";
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblProgramName;
        private System.Windows.Forms.Label lblDescription;
        // Form1 writes the version and copyright texts into these two labels.
        internal System.Windows.Forms.Label lblVersion;
        internal System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Button btnOK;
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
