/*
 * A WinForms dialog that lists firmware entries from an update handler and flashes a chosen entry
 * to a USB device through the factory. SetFirmwares reads the handler's dictionary and builds one
 * row per entry. Row 0 reuses the designer controls, and each copied row sits 25 pixels lower,
 * with the group box, bottom panel and client area grown to match. UpdateDictionary must run
 * before each SetFirmwares call; the pair runs on Shown, on each handler UpdateEvent and after a
 * manual flash. In automatic mode, Shown keeps flashing the first entry that needs an update until
 * none is left, or stops at the first failure.
 */
namespace JalroVo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;
    using Branelor.Usb;
   
    /// <summary>
    /// Holds one firmware target's data as the handler fills it. SetFirmwares reads these fields,
    /// and it writes versionstatus back as 1 when the versions can't be compared.
    /// </summary>
    public class FirmwareEntry
    {
        /// <summary>
        /// Starts as -1 cast to the enum type, and is passed unchanged to factory.UpdateFirmware as
        /// the target code.
        /// </summary>
        public CFirmwareDestinationNet destinationcode = (CFirmwareDestinationNet)(-1);
        public string destinationname;
        public string nice_destinationname;
        public uint version;
        /// <summary>
        /// Only 0 means the installed version was read. The start value uint.MaxValue counts as not
        /// read, like any other nonzero value.
        /// </summary>
        public uint versionstatus = uint.MaxValue;
        public string filename;
        public bool filevalid;
        public uint fileversion;
        /// <summary>
        /// Turns on the row's Update button, and is the flag the automatic loop in
        /// UpdateDialog_Shown looks for.
        /// </summary>
        public bool updateneeded;
    }

    public class UpdateDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Vertical pixel step between rows. With 3 entries, the group box grows from 64 to 114,
        /// the panel moves from y 147 to 197, and the client height goes from 240 to 290.
        /// </summary>
        private const int LineDistance = 25;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The three baselines are read once in the constructor, so each resize is computed from
        /// the designer layout and never adds up across calls.
        /// </summary>
        private int gbFirmwareVersions_Size_Height_orig;
        private int panelBottom_Location_Y_orig;
        private int ClientSize_Height_orig;
        /// <summary>
        /// The Update button's designer color, used as the neutral row color when the versions
        /// can't be compared.
        /// </summary>
        private System.Drawing.Color btUpdate_BackColor;
        /// <summary>
        /// True only while UpdateFirmware runs; FormClosing refuses to close while it is set.
        /// </summary>
        private bool runningupdate;
        /// <summary>
        /// Read by SetFirmwares and Shown; nothing sets it back to false.
        /// </summary>
        private bool automatic;
        private GroupBox gbFirmwareVersions;
        private Button btUpdate;
        private Label lbNewVersion;
        private Label lbNew;
        private Label lbCurrentVersion;
        private Label lbDestination;
        private ProgressBar progressBar;
        private Label lbStatus;
        private Label lbUpdateStatus;
        private Panel panelBottom;
        private Button btOk;
        private Label lbText;
        private IUpdateHandler updateHandler;
        /// <summary>
        /// Status label of the row being flashed in automatic mode; blinkTimer_Tick writes to it,
        /// so it must be set before the timer is enabled.
        /// </summary>
        private Label blinkLabel;
        /// <summary>
        /// Maps destinationname to row index and is rebuilt on each SetFirmwares call. Add throws
        /// if two entries share a destinationname.
        /// </summary>
        private Dictionary<string, int> EntryToLine = new Dictionary<string, int>();
        private Timer blinkTimer = new Timer();
        private int blink_counter;
        private FirmwareEntryLine[] firmwareLines;

        /// <summary>
        /// The baselines have to be read after InitializeComponent and before any SetFirmwares call
        /// changes the sizes.
        /// </summary>
        public UpdateDialog(IUpdateHandler updateHandler)
        {
            this.updateHandler = updateHandler;
            updateHandler.UpdateEvent += updateHandler_UpdateEvent;
            InitializeComponent();
            lbText.Text = "";
            lbStatus.Text = "";
            gbFirmwareVersions_Size_Height_orig = gbFirmwareVersions.Size.Height;
            panelBottom_Location_Y_orig = panelBottom.Location.Y;
            ClientSize_Height_orig = ClientSize.Height;
            btUpdate_BackColor = btUpdate.BackColor;
            blinkTimer.Tick += blinkTimer_Tick;
            // At 200 ms a tick, the five-step cycle in blinkTimer_Tick shows the text for four
            // ticks (800 ms) and blanks it for one (200 ms).
            blinkTimer.Interval = 200;
        }

        /// <summary>
        /// Runs when the handler raises UpdateEvent, and redraws every row from freshly reloaded
        /// data.
        /// </summary>
        private void updateHandler_UpdateEvent()
        {
            // In automatic mode OK keeps its state, so it stays enabled once the updates have run.
            bool okEnabled = this.btOk.Enabled;
            updateHandler.UpdateDictionary();
            SetFirmwares();
            if (automatic)
                this.btOk.Enabled = okEnabled;
        }

        /// <summary>
        /// Only has an effect if called before the dialog is shown, because the Shown handler
        /// checks the flag once.
        /// </summary>
        public void SetAutomatic()
        {
            this.automatic = true;
        }

        public void SetCaption(string caption)
        {
            this.Text = caption;
        }

        public void SetText(string text)
        {
            this.lbText.Text = text;
        }

        /// <summary>
        /// Brings the rows up to date with the handler's dictionary, reusing the existing rows when
        /// the entry count is unchanged. It also sets OK's enabled state from the mode.
        /// </summary>
        private void SetFirmwares()
        {
            FirmwareListDictionary firmwareDictionary = updateHandler.GetFirmwareListDictionary();

            // With an empty dictionary no row is touched, but the resize below still applies (0 -
            // 1) * 25 = -25 pixels.
            if (firmwareDictionary.Count > 0)
            {
                // Row 0 always uses the designer controls. When the entry count changes, only the
                // copied rows 1..n-1 are disposed, which removes them from the group box, and then
                // the array is rebuilt.
                if (firmwareLines != null && firmwareLines.Length != firmwareDictionary.Count)
                {
                    //Platzhalter entfernen
                    for (int pos = 1; pos < firmwareLines.Length; pos++)
                    {
                        FirmwareEntryLine line = firmwareLines[pos];
                        line.lbDestination.Dispose();
                        line.lbCurrentVersion.Dispose();
                        line.lbNew.Dispose();
                        line.lbNewVersion.Dispose();
                        line.btUpdate.Dispose();
                        line.lbUpdateStatus.Dispose();
                    }
                    firmwareLines = null;
                }
                if (firmwareLines == null)
                {
                    // Row 0 is kept in the designer controls, so only rows 1..n-1 are created
                    // here.
                    firmwareLines = new FirmwareEntryLine[firmwareDictionary.Count];
                    FirmwareEntryLine line = new FirmwareEntryLine();
                    line.lbDestination = this.lbDestination;
                    line.lbCurrentVersion = this.lbCurrentVersion;
                    line.lbNew = this.lbNew;
                    line.lbNewVersion = this.lbNewVersion;
                    line.btUpdate = this.btUpdate;
                    line.lbUpdateStatus = this.lbUpdateStatus;
                    firmwareLines[0] = line;

                    for (int pos = 1; pos < firmwareDictionary.Count; pos++)
                    {
                        line = new FirmwareEntryLine();
                        // Copies are added to the group box at the same X and pos * 25 pixels
                        // lower. For example, row 2's destination label lands at y 27 + 50 = 77.
                        line.lbDestination = this.CopyLabel(this.lbDestination, pos);
                        line.lbCurrentVersion = this.CopyLabel(this.lbCurrentVersion, pos);
                        line.lbNew = this.CopyLabel(this.lbNew, pos);
                        line.lbNewVersion = this.CopyLabel(this.lbNewVersion, pos);
                        line.btUpdate = this.CopyButton(this.btUpdate, pos);
                        line.lbUpdateStatus = this.CopyLabel(this.lbUpdateStatus, pos);
                        firmwareLines[pos] = line;
                    }
                }
                EntryToLine.Clear();
                int entryCount = 0;
                // Rows are filled in the dictionary's enumeration order, so that order sets which
                // row each entry gets.
                foreach (KeyValuePair<string, FirmwareEntry> kvp in firmwareDictionary)
                {
                    FirmwareEntryLine line = firmwareLines[entryCount];
                    FirmwareEntry entry = kvp.Value;
                    EntryToLine.Add(entry.destinationname, entryCount);

                    // Example: valid file, status 0, version 3 and file version 4 give Yellow;
                    // version 4 and file 4 give Lime. If any condition fails, the color stays the
                    // button's original color.
                    Color color = btUpdate_BackColor;
                    if (entry.filevalid && entry.versionstatus == 0 && entry.version != 0 && entry.fileversion != 0)
                    {
                        if (entry.version < entry.fileversion) color = Color.Yellow;
                        else color = Color.Lime;
                    }

                    line.btUpdate.Tag = entry;
                    if (entry.nice_destinationname != null && entry.nice_destinationname != "") line.lbDestination.Text = entry.nice_destinationname; else line.lbDestination.Text = entry.destinationname;
                    if (entry.versionstatus == 0) line.lbCurrentVersion.Text = DriverVersionNet.FormatVersion(entry.version); else line.lbCurrentVersion.Text = "N/A";
                    line.lbCurrentVersion.BackColor = color;
                    // When the versions can't be compared, the entry itself is marked with
                    // versionstatus 1. This changes the handler's object, and automatic mode then
                    // shows an empty status instead of "OK".
                    if (entry.versionstatus != 0 || entry.version == 0 || entry.fileversion == 0)
                    {
                        entry.versionstatus = 1;
                        if (entry.version == 0) line.lbCurrentVersion.Text = "N/A";
                        line.lbNew.Text = "";
                        line.lbNewVersion.Visible = false;
                    }
                    else if (entry.version >= entry.fileversion)
                    {
                        line.lbNew.Text = "Up to date!";
                        line.lbNewVersion.Visible = false;
                    }
                    else
                    {
                        line.lbNew.Text = "New:";
                        line.lbNewVersion.Visible = true;
                        line.lbNewVersion.Text = DriverVersionNet.FormatVersion(entry.fileversion);
                        line.lbNewVersion.BackColor = color;
                    }

                    if (entry.updateneeded) line.btUpdate.Enabled = true; else line.btUpdate.Enabled = false;

                    // In automatic mode the Update buttons are hidden, and "OK" appears only for
                    // an entry that needs no update, has a readable version and a valid file.
                    if (automatic)
                    {
                        line.btUpdate.Visible = false;
                        if (entry.updateneeded || entry.versionstatus != 0 || entry.filevalid == false)
                        {
                            line.lbUpdateStatus.Text = "";
                        }
                        else
                        {
                            line.lbUpdateStatus.Text = "OK";
                        }
                    }
                    else
                    {
                        line.btUpdate.Visible = true;
                        line.lbUpdateStatus.Text = "";
                    }

                    entryCount++;
                }
            }
            // Each control is resized from the baseline plus (count - 1) rows, so row 0 takes up
            // the designer height.
            gbFirmwareVersions.Size = new Size(gbFirmwareVersions.Size.Width, gbFirmwareVersions_Size_Height_orig + (firmwareDictionary.Count - 1) * LineDistance);
            panelBottom.Location = new Point(panelBottom.Location.X, panelBottom_Location_Y_orig + (firmwareDictionary.Count - 1) * LineDistance);
            ClientSize = new Size(ClientSize.Width, ClientSize_Height_orig + (firmwareDictionary.Count - 1) * LineDistance);
            // In automatic mode OK stays disabled until the Shown loop ends or fails; manual mode
            // enables it on every refresh.
            if (automatic)
            {
                btOk.Enabled = false;
            }
            else
            {
                btOk.Enabled = true;
            }
        }

        /// <summary>
        /// Copies only geometry, auto-size, border and alignment. Text, color and visibility are
        /// set afterwards by SetFirmwares.
        /// </summary>
        private Label CopyLabel(Label source, int pos)
        {
            Label lb = new Label();
            lb.Location = new Point(source.Location.X, source.Location.Y + (pos * LineDistance));
            lb.Size = new Size(source.Size.Width, source.Size.Height);
            lb.AutoSize = source.AutoSize;
            lb.BorderStyle = source.BorderStyle;
            lb.TextAlign = source.TextAlign;
            gbFirmwareVersions.Controls.Add(lb);
            return lb;
        }

        /// <summary>
        /// Only copied buttons are wired here; the designer wires row 0's click in
        /// InitializeComponent.
        /// </summary>
        private Button CopyButton(Button source, int pos)
        {
            Button bu = new Button();
            bu.Text = source.Text;
            bu.Location = new Point(source.Location.X, source.Location.Y + (pos * LineDistance));
            bu.Size = new Size(source.Size.Width, source.Size.Height);
            bu.Click += btUpdate_Click;
            gbFirmwareVersions.Controls.Add(bu);
            return bu;
        }

        private void btUpdate_Click(object sender, EventArgs e)
        {
            // OK and every row's Update button are disabled during the flash, because the progress
            // callbacks pump messages; SetFirmwares enables them again in manual mode.
            btOk.Enabled = false;
            foreach (FirmwareEntryLine line in firmwareLines)
                line.btUpdate.Enabled = false;
            // SetFirmwares stored the row's entry in the button's Tag.
            FirmwareEntry entry = (FirmwareEntry)((Button)sender).Tag;
            UpdateFirmware(entry);
            // Reloading and redrawing after the flash brings in the device's new version, and in
            // manual mode enables the buttons again.
            this.progressBar.Value = 0;
            updateHandler.UpdateDictionary();
            SetFirmwares();
        }

        /// <summary>
        /// Flashes one entry and then reconnects. The list entry is fetched before Disconnect
        /// because the reconnect needs it. The first Connect is followed by up to three power-cycle
        /// prompts and retries; if the third retry fails, the application exits and the handler is
        /// still released afterwards.
        /// </summary>
        private void UpdateFirmware(FirmwareEntry entry)
        {
            CBranelorUsbFactoryNet factory = new CBranelorUsbFactoryNet();
            CBranelorUsbNet device = updateHandler.GetDevice();
            CBranelorUsbListEntryNet listEntry = device.GetUsbListEntry();
            updateHandler.PrepareUpdateHandler(true);
            runningupdate = true;
            device.Disconnect();
            // Runs synchronously on the UI thread. Its status and progress callbacks redraw the
            // dialog, and the outcome is checked by reconnecting here and, in automatic mode, by
            // comparing versions.
            factory.UpdateFirmware(Path.Combine(updateHandler.GetPath(), entry.filename), listEntry, entry.destinationcode, OnMyUpdateFirmwareStatusChange, OnMyUpdateFirmwareProgress, false);
            uint ret = device.Connect(listEntry);
            int trycount = 0;
            while (ret != 0)
            {
                if (trycount == 3)
                {
                    MessageBox.Show("Upgrade Failed: Terminating the Application!", "Upgrade Failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    runningupdate = false;
                    Application.Exit();
                    break;
                }
                MessageBox.Show("Please Power-cycle the device and wait until the device has rebooted", "Power-cycle",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                device.Disconnect();
                ret = device.Connect(listEntry);
                trycount++;
            }
            runningupdate = false;
            updateHandler.PrepareUpdateHandler(false);
        }

        private void OnMyUpdateFirmwareStatusChange(string text)
        {
            this.lbStatus.Text = text;
            // DoEvents lets the dialog repaint during the blocking flash. This is why
            // btUpdate_Click disables the buttons first.
            Application.DoEvents();
        }

        private void OnMyUpdateFirmwareProgress(int p)
        {
            // Must lie in the progress bar's range, which the designer leaves at its default of 0
            // to 100; ProgressBar throws on values outside it.
            this.progressBar.Value = p;
            Application.DoEvents();
        }

        /// <summary>
        /// Fills the rows. In automatic mode it then loops, each time taking the first entry whose
        /// updateneeded is set.
        /// </summary>
        private void UpdateDialog_Shown(object sender, EventArgs e)
        {
            updateHandler.UpdateDictionary();
            SetFirmwares();
            if (automatic)
            {
                string lastName = "";

                do
                {
                    FirmwareListDictionary firmwareDictionary = updateHandler.GetFirmwareListDictionary();
                    FirmwareEntry firmwareEntry = null;
                    foreach (KeyValuePair<string, FirmwareEntry> fle in firmwareDictionary)
                    {
                        if (fle.Value.updateneeded)
                        {
                            firmwareEntry = fle.Value;
                            break;
                        }
                    }
                    if (firmwareEntry == null) break; //no more entry with update needed

                    // The same entry picked twice in a row means the last flash did not clear its
                    // updateneeded flag, so the loop stops instead of repeating it forever.
                    if (lastName == firmwareEntry.destinationname)
                    {
                        System.Windows.Forms.MessageBox.Show("Upgrade Failed", "Upgrade Failed",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        progressBar.Value = 0;
                        btOk.Enabled = true;
                        // Sets OK's result to Cancel, so closing with OK reports the failure to
                        // the caller.
                        btOk.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    lastName = firmwareEntry.destinationname;
                    uint oldversion = firmwareEntry.version;

                    blinkLabel = firmwareLines[EntryToLine[firmwareEntry.destinationname]].lbUpdateStatus;
                    blinkLabel.Text = "In Progress";
                    blink_counter = 0;
                    blinkTimer.Enabled = true;

                    UpdateFirmware(firmwareEntry);
                    blinkTimer.Enabled = false;
                    blinkLabel.Text = "";
                    updateHandler.UpdateDictionary();
                    SetFirmwares();

                    // Looks up the entry using destinationname as the dictionary key. Success
                    // means the version changed and now equals the file version: old 3 and file 4
                    // with new 4 continues; new 3 fails.
                    uint newversion = updateHandler.GetFirmwareListDictionary()[lastName].version;
                    if (oldversion != newversion && updateHandler.GetFirmwareListDictionary()[lastName].fileversion == newversion) continue;
                    System.Windows.Forms.MessageBox.Show("Upgrade Failed", "Upgrade Failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    progressBar.Value = 0;
                    btOk.Enabled = true;
                    btOk.DialogResult = DialogResult.Cancel;
                    return;
                } while (true);
                lbStatus.Text = "Upgrade finished";
                progressBar.Value = 0;
                btOk.Enabled = true;
            }
        }

        /// <summary>
        /// Counter runs 0..4: the text is set at 0 and cleared at 4, then the counter wraps to 0.
        /// </summary>
        private void blinkTimer_Tick(object sender, EventArgs e)
        {
            if (blink_counter == 0) blinkLabel.Text = "In Progress";
            if (blink_counter == 4) blinkLabel.Text = "";
            blink_counter++;
            if (blink_counter == 5) blink_counter = 0;
        }

        /// <summary>
        /// Blocks closing while a flash is running, because DoEvents lets the close button be
        /// handled mid-flash.
        /// </summary>
        private void UpdateDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (runningupdate)
            {
                MessageBox.Show("Form could not be closed during running update");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The six controls of one row. Rows 1..n-1 own controls created by CopyLabel and
        /// CopyButton.
        /// </summary>
        internal class FirmwareEntryLine
        {
            internal Label lbDestination;
            internal Label lbCurrentVersion;
            internal Label lbNew;
            internal Label lbNewVersion;
            internal Button btUpdate;
            internal Label lbUpdateStatus;
        }

        /// <summary>
        /// Designer layout for row 0: group box 64 pixels high at y 79, row controls near y 22 to
        /// 27, and the bottom panel at y 147.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbFirmwareVersions = new System.Windows.Forms.GroupBox();
            this.lbUpdateStatus = new System.Windows.Forms.Label();
            this.btUpdate = new System.Windows.Forms.Button();
            this.lbNewVersion = new System.Windows.Forms.Label();
            this.lbNew = new System.Windows.Forms.Label();
            this.lbCurrentVersion = new System.Windows.Forms.Label();
            this.lbDestination = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lbStatus = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btOk = new System.Windows.Forms.Button();
            this.lbText = new System.Windows.Forms.Label();
            this.gbFirmwareVersions.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbFirmwareVersions
            // 
            this.gbFirmwareVersions.Controls.Add(this.lbUpdateStatus);
            this.gbFirmwareVersions.Controls.Add(this.btUpdate);
            this.gbFirmwareVersions.Controls.Add(this.lbNewVersion);
            this.gbFirmwareVersions.Controls.Add(this.lbNew);
            this.gbFirmwareVersions.Controls.Add(this.lbCurrentVersion);
            this.gbFirmwareVersions.Controls.Add(this.lbDestination);
            this.gbFirmwareVersions.Location = new System.Drawing.Point(12, 79);
            this.gbFirmwareVersions.Name = "gbFirmwareVersions";
            this.gbFirmwareVersions.Size = new System.Drawing.Size(309, 64);
            this.gbFirmwareVersions.TabIndex = 0;
            this.gbFirmwareVersions.TabStop = false;
            this.gbFirmwareVersions.Text = "Firmware";
            // 
            // lbUpdateStatus
            // 
            this.lbUpdateStatus.AutoSize = true;
            this.lbUpdateStatus.Location = new System.Drawing.Point(243, 27);
            this.lbUpdateStatus.Name = "lbUpdateStatus";
            this.lbUpdateStatus.Size = new System.Drawing.Size(35, 13);
            this.lbUpdateStatus.TabIndex = 5;
            this.lbUpdateStatus.Text = "label1";
            // 
            // btUpdate
            // 
            this.btUpdate.Location = new System.Drawing.Point(246, 22);
            this.btUpdate.Name = "btUpdate";
            this.btUpdate.Size = new System.Drawing.Size(55, 21);
            this.btUpdate.TabIndex = 4;
            this.btUpdate.Text = "Update";
            this.btUpdate.Click += new System.EventHandler(this.btUpdate_Click);
            // 
            // lbNewVersion
            // 
            this.lbNewVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbNewVersion.Location = new System.Drawing.Point(186, 24);
            this.lbNewVersion.Name = "lbNewVersion";
            this.lbNewVersion.Size = new System.Drawing.Size(39, 19);
            this.lbNewVersion.TabIndex = 3;
            this.lbNewVersion.Text = "label4";
            this.lbNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbNew
            // 
            this.lbNew.AutoSize = true;
            this.lbNew.Location = new System.Drawing.Point(124, 27);
            this.lbNew.Name = "lbNew";
            this.lbNew.Size = new System.Drawing.Size(32, 13);
            this.lbNew.TabIndex = 2;
            this.lbNew.Text = "New:";
            // 
            // lbCurrentVersion
            // 
            this.lbCurrentVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbCurrentVersion.Location = new System.Drawing.Point(67, 24);
            this.lbCurrentVersion.Name = "lbCurrentVersion";
            this.lbCurrentVersion.Size = new System.Drawing.Size(39, 19);
            this.lbCurrentVersion.TabIndex = 1;
            this.lbCurrentVersion.Text = "label2";
            this.lbCurrentVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbDestination
            // 
            this.lbDestination.AutoSize = true;
            this.lbDestination.Location = new System.Drawing.Point(6, 27);
            this.lbDestination.Name = "lbDestination";
            this.lbDestination.Size = new System.Drawing.Size(35, 13);
            this.lbDestination.TabIndex = 0;
            this.lbDestination.Text = "label1";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 32);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(309, 19);
            this.progressBar.TabIndex = 1;
            // 
            // lbStatus
            // 
            this.lbStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbStatus.Location = new System.Drawing.Point(12, 12);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(309, 17);
            this.lbStatus.TabIndex = 2;
            this.lbStatus.Text = "label1";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btOk);
            this.panelBottom.Controls.Add(this.progressBar);
            this.panelBottom.Controls.Add(this.lbStatus);
            this.panelBottom.Location = new System.Drawing.Point(0, 147);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(332, 89);
            this.panelBottom.TabIndex = 3;
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(246, 57);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 3;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // lbText
            // 
            this.lbText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbText.Location = new System.Drawing.Point(9, 9);
            this.lbText.Name = "lbText";
            this.lbText.Size = new System.Drawing.Size(312, 63);
            this.lbText.TabIndex = 4;
            this.lbText.Text = "label1";
            // 
            // UpdateDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(333, 240);
            this.Controls.Add(this.lbText);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.gbFirmwareVersions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Firmware Update";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateDialog_FormClosing);
            this.Shown += new System.EventHandler(this.UpdateDialog_Shown);
            this.gbFirmwareVersions.ResumeLayout(false);
            this.gbFirmwareVersions.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // A disposed dialog no longer follows the handler's device events.
            if (disposing)
                updateHandler.UpdateEvent -= updateHandler_UpdateEvent;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Maps string keys to entries; SetFirmwares lays out rows in this dictionary's enumeration
    /// order.
    /// </summary>
    public class FirmwareListDictionary : System.Collections.Generic.Dictionary<string, FirmwareEntry>
    {
    }
}
