#nullable disable
namespace PeltaTix
{
    partial class ImportSettings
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
            this.label1 = new System.Windows.Forms.Label();
            this.cbDataFormat = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbOutputMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.olvImportPreview = new BrightIdeasSoftware.ObjectListView();
            this.cbImportIntoChannel = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbSourceChannel = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbAmplification = new System.Windows.Forms.TextBox();
            this.tbFirstRow = new System.Windows.Forms.TextBox();
            this.lblFirstRow = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.olvImportPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(51, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Format:";
            // 
            // cbDataFormat
            // 
            this.cbDataFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataFormat.FormattingEnabled = true;
            this.cbDataFormat.Location = new System.Drawing.Point(152, 55);
            this.cbDataFormat.Name = "cbDataFormat";
            this.cbDataFormat.Size = new System.Drawing.Size(402, 23);
            this.cbDataFormat.TabIndex = 1;
            this.cbDataFormat.SelectedIndexChanged += new System.EventHandler(this.cbDataFormat_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(51, 145);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "Amplification:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(632, 449);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(713, 449);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbOutputMode
            // 
            this.cbOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutputMode.FormattingEnabled = true;
            this.cbOutputMode.Location = new System.Drawing.Point(152, 84);
            this.cbOutputMode.Name = "cbOutputMode";
            this.cbOutputMode.Size = new System.Drawing.Size(402, 23);
            this.cbOutputMode.TabIndex = 6;
            this.cbOutputMode.SelectedIndexChanged += new System.EventHandler(this.cbOutputMode_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(51, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 15);
            this.label3.TabIndex = 5;
            this.label3.Text = "Output Mode:";
            // 
            // olvImportPreview
            // 
            this.olvImportPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.olvImportPreview.CellEditUseWholeCell = false;
            this.olvImportPreview.Location = new System.Drawing.Point(12, 184);
            this.olvImportPreview.Name = "olvImportPreview";
            this.olvImportPreview.Size = new System.Drawing.Size(776, 259);
            this.olvImportPreview.TabIndex = 7;
            this.olvImportPreview.View = System.Windows.Forms.View.Details;
            // 
            // cbImportIntoChannel
            // 
            this.cbImportIntoChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportIntoChannel.FormattingEnabled = true;
            this.cbImportIntoChannel.Location = new System.Drawing.Point(418, 113);
            this.cbImportIntoChannel.Name = "cbImportIntoChannel";
            this.cbImportIntoChannel.Size = new System.Drawing.Size(136, 23);
            this.cbImportIntoChannel.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(51, 116);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 15);
            this.label4.TabIndex = 8;
            this.label4.Text = "Channel:";
            // 
            // cbSourceChannel
            // 
            this.cbSourceChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSourceChannel.FormattingEnabled = true;
            this.cbSourceChannel.Location = new System.Drawing.Point(152, 113);
            this.cbSourceChannel.Name = "cbSourceChannel";
            this.cbSourceChannel.Size = new System.Drawing.Size(139, 23);
            this.cbSourceChannel.TabIndex = 10;
            this.cbSourceChannel.SelectedIndexChanged += new System.EventHandler(this.cbSourceChannel_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(319, 116);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(70, 15);
            this.label5.TabIndex = 11;
            this.label5.Text = "Import into:";
            // 
            // tbAmplification
            // 
            this.tbAmplification.Location = new System.Drawing.Point(152, 142);
            this.tbAmplification.Name = "tbAmplification";
            this.tbAmplification.Size = new System.Drawing.Size(139, 23);
            this.tbAmplification.TabIndex = 12;
            this.tbAmplification.TextChanged += new System.EventHandler(this.tbAmplification_TextChanged);
            // 
            // tbFirstRow
            // 
            this.tbFirstRow.Location = new System.Drawing.Point(418, 142);
            this.tbFirstRow.Name = "tbFirstRow";
            this.tbFirstRow.Size = new System.Drawing.Size(136, 23);
            this.tbFirstRow.TabIndex = 14;
            this.tbFirstRow.TextChanged += new System.EventHandler(this.tbFirstRow_TextChanged);
            // 
            // lblFirstRow
            // 
            this.lblFirstRow.AutoSize = true;
            this.lblFirstRow.Location = new System.Drawing.Point(319, 145);
            this.lblFirstRow.Name = "lblFirstRow";
            this.lblFirstRow.Size = new System.Drawing.Size(57, 15);
            this.lblFirstRow.TabIndex = 13;
            this.lblFirstRow.Text = "First Line:";
            // 
            // ImportSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 484);
            this.Controls.Add(this.tbFirstRow);
            this.Controls.Add(this.lblFirstRow);
            this.Controls.Add(this.tbAmplification);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbSourceChannel);
            this.Controls.Add(this.cbImportIntoChannel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.olvImportPreview);
            this.Controls.Add(this.cbOutputMode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbDataFormat);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Import Preview";
            this.Load += new System.EventHandler(this.ImportSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.olvImportPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Item order must match HeadersForFormat, because SelectedIndex is stored as DataFormat
        /// and indexes that table.
        /// </summary>
        private System.Windows.Forms.ComboBox cbDataFormat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// SelectedIndex is cast straight to OutputModeEnum, so items must stay in enum order.
        /// </summary>
        private System.Windows.Forms.ComboBox cbOutputMode;
        private System.Windows.Forms.Label label3;
        private BrightIdeasSoftware.ObjectListView olvImportPreview;
        private System.Windows.Forms.ComboBox cbImportIntoChannel;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Used only when a valid header is found; otherwise a read-only "All Data" box covers it.
        /// </summary>
        private System.Windows.Forms.ComboBox cbSourceChannel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbAmplification;
        /// <summary>
        /// Lines numbered below this are skipped on import and tinted in the preview.
        /// </summary>
        private System.Windows.Forms.TextBox tbFirstRow;
        private System.Windows.Forms.Label lblFirstRow;
    }
}
