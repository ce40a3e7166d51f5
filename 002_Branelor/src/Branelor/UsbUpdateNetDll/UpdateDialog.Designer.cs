namespace Branelor.UsbUpdateNetDll
{
    using Branelor.Usb;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class UpdateDialog : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A disposed dialog no longer follows the handler's device events.
            if (disposing)
                updateHandler.UpdateEvent -= updateHandler_UpdateEvent;
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            gbFirmwareVersions      = new System.Windows.Forms.GroupBox();
            lbUpdateStatus          = new System.Windows.Forms.Label();
            btUpdate                = new System.Windows.Forms.Button();
            lbNewVersion            = new System.Windows.Forms.Label();
            lbNew                   = new System.Windows.Forms.Label();
            lbCurrentVersion        = new System.Windows.Forms.Label();
            lbDestination           = new System.Windows.Forms.Label();
            progressBar             = new System.Windows.Forms.ProgressBar();
            lbStatus                = new System.Windows.Forms.Label();
            panelBottom             = new System.Windows.Forms.Panel();
            btOk                    = new System.Windows.Forms.Button();
            lbText                  = new System.Windows.Forms.Label();
            panelUpdateAll          = new System.Windows.Forms.Panel();
            btUpdateAll             = new System.Windows.Forms.Button();
            gbFirmwareVersions.SuspendLayout();
            panelBottom.SuspendLayout();
            panelUpdateAll.SuspendLayout();
            SuspendLayout();
            // 
            // gbFirmwareVersions
            // 
            gbFirmwareVersions.Controls.Add(lbUpdateStatus);
            gbFirmwareVersions.Controls.Add(btUpdate);
            gbFirmwareVersions.Controls.Add(lbNewVersion);
            gbFirmwareVersions.Controls.Add(lbNew);
            gbFirmwareVersions.Controls.Add(lbCurrentVersion);
            gbFirmwareVersions.Controls.Add(lbDestination);
            gbFirmwareVersions.Location = new System.Drawing.Point(12, 79);
            gbFirmwareVersions.Name = "gbFirmwareVersions";
            gbFirmwareVersions.Size = new System.Drawing.Size(401, 64);
            gbFirmwareVersions.TabIndex = 0;
            gbFirmwareVersions.TabStop = false;
            gbFirmwareVersions.Text = "Firmware";
            // 
            // lbUpdateStatus
            // 
            lbUpdateStatus.AutoSize     = true;
            lbUpdateStatus.Location     = new System.Drawing.Point(337, 28);
            lbUpdateStatus.Name         = "lbUpdateStatus";
            lbUpdateStatus.Size         = new System.Drawing.Size(35, 13);
            lbUpdateStatus.TabIndex     = 5;
            lbUpdateStatus.Text         = "label1";
            // 
            // btUpdate
            // 
            btUpdate.Location           = new System.Drawing.Point(340, 23);
            btUpdate.Name               = "btUpdate";
            btUpdate.Size               = new System.Drawing.Size(55, 21);
            btUpdate.TabIndex           = 4;
            btUpdate.Text               = "Update";
            btUpdate.Click              += btUpdate_Click;
            // 
            // lbNewVersion
            // 
            lbNewVersion.BorderStyle    = System.Windows.Forms.BorderStyle.Fixed3D;
            lbNewVersion.Location       = new System.Drawing.Point(280, 25);
            lbNewVersion.Name           = "lbNewVersion";
            lbNewVersion.Size           = new System.Drawing.Size(39, 19);
            lbNewVersion.TabIndex       = 3;
            lbNewVersion.Text           = "label4";
            lbNewVersion.TextAlign      = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbNew
            // 
            lbNew.AutoSize              = true;
            lbNew.Location              = new System.Drawing.Point(225, 28);
            lbNew.Name                  = "lbNew";
            lbNew.Size                  = new System.Drawing.Size(32, 13);
            lbNew.TabIndex              = 2;
            lbNew.Text                  = "New:";
            // 
            // lbCurrentVersion
            // 
            lbCurrentVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            lbCurrentVersion.Location   = new System.Drawing.Point(170, 25);
            lbCurrentVersion.Name       = "lbCurrentVersion";
            lbCurrentVersion.Size       = new System.Drawing.Size(39, 19);
            lbCurrentVersion.TabIndex   = 1;
            lbCurrentVersion.Text       = "label2";
            lbCurrentVersion.TextAlign  = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbDestination
            // 
            lbDestination.AutoSize      = true;
            lbDestination.Location      = new System.Drawing.Point(6, 27);
            lbDestination.Name          = "lbDestination";
            lbDestination.Size          = new System.Drawing.Size(35, 13);
            lbDestination.TabIndex      = 0;
            lbDestination.Text          = "label1";
            // 
            // progressBar
            // 
            progressBar.Location        = new System.Drawing.Point(12, 32);
            progressBar.Name            = "progressBar";
            progressBar.Size            = new System.Drawing.Size(398, 19);
            progressBar.TabIndex        = 1;
            // 
            // lbStatus
            // 
            lbStatus.BorderStyle        = System.Windows.Forms.BorderStyle.Fixed3D;
            lbStatus.Location           = new System.Drawing.Point(12, 12);
            lbStatus.Name               = "lbStatus";
            lbStatus.Size               = new System.Drawing.Size(398, 17);
            lbStatus.TabIndex           = 2;
            lbStatus.Text               = "label1";
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(btOk);
            panelBottom.Controls.Add(progressBar);
            panelBottom.Controls.Add(lbStatus);
            panelBottom.Location        = new System.Drawing.Point(0, 181);
            panelBottom.Name            = "panelBottom";
            panelBottom.Size            = new System.Drawing.Size(413, 89);
            panelBottom.TabIndex        = 3;
            // 
            // btOk
            // 
            btOk.DialogResult           = System.Windows.Forms.DialogResult.OK;
            btOk.Location               = new System.Drawing.Point(335, 57);
            btOk.Name                   = "btOk";
            btOk.Size                   = new System.Drawing.Size(75, 23);
            btOk.TabIndex               = 3;
            btOk.Text                   = "OK";
            btOk.UseVisualStyleBackColor = true;
            // 
            // lbText
            // 
            lbText.Font                 = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lbText.Location             = new System.Drawing.Point(9, 9);
            lbText.Name                 = "lbText";
            lbText.Size                 = new System.Drawing.Size(404, 63);
            lbText.TabIndex             = 4;
            lbText.Text                 = "label1";
            // 
            // panelUpdateAll
            // 
            panelUpdateAll.Controls.Add(btUpdateAll);
            panelUpdateAll.Location     = new System.Drawing.Point(0, 149);
            panelUpdateAll.Name         = "panelUpdateAll";
            panelUpdateAll.Size         = new System.Drawing.Size(413, 30);
            panelUpdateAll.TabIndex     = 5;
            // 
            // btUpdateAll
            // 
            btUpdateAll.Location        = new System.Drawing.Point(335, 3);
            btUpdateAll.Name            = "btUpdateAll";
            btUpdateAll.Size            = new System.Drawing.Size(75, 23);
            btUpdateAll.TabIndex        = 4;
            btUpdateAll.Text            = "Update All";
            btUpdateAll.UseVisualStyleBackColor = true;
            btUpdateAll.Click           += btUpdateAll_Click;
            // 
            // UpdateDialog
            // 
            AutoScaleDimensions         = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode               = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize                  = new System.Drawing.Size(425, 272);
            Controls.Add(panelUpdateAll);
            Controls.Add(lbText);
            Controls.Add(panelBottom);
            Controls.Add(gbFirmwareVersions);
            FormBorderStyle             = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox                 = false;
            MinimizeBox                 = false;
            Name                        = "UpdateDialog";
            StartPosition               = System.Windows.Forms.FormStartPosition.CenterParent;
            Text                        = "Firmware Update";
            FormClosing                 += UpdateDialog_FormClosing;
            Shown                       += UpdateDialog_Shown;
            gbFirmwareVersions.ResumeLayout(false);
            gbFirmwareVersions.PerformLayout();
            panelBottom.ResumeLayout(false);
            panelUpdateAll.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private GroupBox        gbFirmwareVersions;
        private Button          btUpdate;
        private Label           lbNewVersion;
        private Label           lbNew;
        private Label           lbCurrentVersion;
        private Label           lbDestination;
        private ProgressBar     progressBar;
        private Label           lbStatus;
        private Label           lbUpdateStatus;
        private Panel           panelBottom;
        private Button          btOk;
        private Label           lbText;
        private Panel           panelUpdateAll;
        private Button          btUpdateAll;
    }
}
