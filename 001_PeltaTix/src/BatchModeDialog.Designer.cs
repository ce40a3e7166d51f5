using System.Windows.Forms;

namespace PeltaTix
{
    partial class BatchModeDialog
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
            this.btnClose = new System.Windows.Forms.Button();
            this.gbBatchModeFiles = new System.Windows.Forms.GroupBox();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.cbStartAfterDownload = new System.Windows.Forms.CheckBox();
            this.cbAutoRepeat = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(713, 12);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gbBatchModeFiles
            // 
            this.gbBatchModeFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbBatchModeFiles.Location = new System.Drawing.Point(12, 41);
            this.gbBatchModeFiles.Name = "gbBatchModeFiles";
            this.gbBatchModeFiles.Size = new System.Drawing.Size(776, 397);
            this.gbBatchModeFiles.TabIndex = 11;
            this.gbBatchModeFiles.TabStop = false;
            this.gbBatchModeFiles.Text = "Batch File";
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(12, 12);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLoad.TabIndex = 12;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(93, 12);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 13;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(174, 12);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 14;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(255, 12);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 15;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // cbStartAfterDownload
            // 
            this.cbStartAfterDownload.AutoSize = true;
            this.cbStartAfterDownload.Location = new System.Drawing.Point(356, 15);
            this.cbStartAfterDownload.Name = "cbStartAfterDownload";
            this.cbStartAfterDownload.Size = new System.Drawing.Size(155, 19);
            this.cbStartAfterDownload.TabIndex = 16;
            this.cbStartAfterDownload.Text = "Start STG after download";
            this.cbStartAfterDownload.UseVisualStyleBackColor = true;
            // 
            // cbAutoRepeat
            // 
            this.cbAutoRepeat.AutoSize = true;
            this.cbAutoRepeat.Location = new System.Drawing.Point(540, 15);
            this.cbAutoRepeat.Name = "cbAutoRepeat";
            this.cbAutoRepeat.Size = new System.Drawing.Size(91, 19);
            this.cbAutoRepeat.TabIndex = 17;
            this.cbAutoRepeat.Text = "Auto Repeat";
            this.cbAutoRepeat.UseVisualStyleBackColor = true;
            // 
            // BatchModeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.cbAutoRepeat);
            this.Controls.Add(this.cbStartAfterDownload);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.gbBatchModeFiles);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchModeDialog";
            this.ShowIcon = false;
            this.Text = "Batch Mode";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchModeDialog_FormClosing);
            this.Load += new System.EventHandler(this.BatchModeDialog_Load);
            this.VisibleChanged += new System.EventHandler(this.BatchModeDialog_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button btnClose;
        private GroupBox gbBatchModeFiles;
        private Button btnLoad;
        private Button btnSave;
        private Button btnStart;
        private Button btnStop;
        private CheckBox cbStartAfterDownload;
        private CheckBox cbAutoRepeat;
    }
}
