/*
 * Shows the firmware version of each device destination and runs firmware updates through a USB
 * factory object. The IUpdateHandler supplies the entry dictionary, the device, the file path and
 * the callbacks, and the dialog reloads that dictionary and redraws its rows with SetFirmwares
 * after every device event and every update. Rows are the designer's controls plus copies stacked
 * below them, and the dialog grows by one line height per extra row. Updates run on the UI thread,
 * with status and progress callbacks pumping messages, and runningupdate blocks closing meanwhile.
 * In automatic mode every needed update runs in turn once the dialog is shown, and each result is
 * checked.
 */
namespace Branelor.UsbUpdateNetDll
{
    using Branelor.Usb;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Windows.Forms;
    using System;
    using System.IO;


    public partial class UpdateDialog : Form
    {
        /// <summary>
        /// Subscribes to the handler's events before the controls exist; Dispose removes the
        /// subscription. The original sizes must be read after InitializeComponent, because the
        /// designer code sets them.
        /// </summary>
        public UpdateDialog(IUpdateHandler updateHandler)
        {
            this.updateHandler = updateHandler;
            updateHandler.UpdateEvent += updateHandler_UpdateEvent;

            InitializeComponent();
            lbText.Text = "";
            lbStatus.Text = "";

            // These are the one-row sizes. SetFirmwares always adds to these bases rather than to
            // the current sizes, so repeated redraws do not make the dialog keep growing.
            gbFirmwareVersions_Size_Height_orig = gbFirmwareVersions.Size.Height;
            panelBottom_Location_Y_orig = panelBottom.Location.Y;
            panelUpdateAll_Location_Y_orig = panelUpdateAll.Location.Y;
            ClientSize_Height_orig = ClientSize.Height;

            // The default button colour is kept for the version labels of entries that get no
            // yellow or lime marking.
            btUpdate_BackColor = btUpdate.BackColor;

            blinkTimer.Tick += blinkTimer_Tick;
            blinkTimer.Interval = 200;
        }

        private void updateHandler_UpdateEvent()
        {
            // The dictionary is reloaded before the rows are redrawn from it. In automatic mode OK
            // keeps its state, so it stays enabled once the updates have run.
            bool okEnabled = btOk.Enabled;
            updateHandler.UpdateDictionary();
            SetFirmwares();
            if (automatic)
                btOk.Enabled = okEnabled;
        }

        /// <summary>
        /// The flag is read in UpdateDialog_Shown, so it must be set before the dialog is shown for
        /// the automatic run to start.
        /// </summary>
        public void SetAutomatic()
        {
            automatic=true;
        }
        public void SetCaption(string caption)
        {
            this.Text = caption;
        }
        public void SetText(string text)
        {
            lbText.Text = text;
        }
        /// <summary>
        /// Locks OK, every row button and Update All before an update starts; the next SetFirmwares
        /// call enables them again from the reloaded dictionary.
        /// </summary>
        private void DisableUpdate()
        {
            btOk.Enabled = false;
            foreach (var fw in firmwareLines)
                fw.btUpdate.Enabled = false;
            btUpdateAll.Enabled = false;
        }
        /// <summary>
        /// Fills one row per entry whose show flag is set, in the dictionary's enumeration order,
        /// and records which row each destination code went to.
        /// </summary>
        private void SetFirmwares()
        {
            // Line height is the button height times 1.2 in integer arithmetic; with the designer
            // height of 21 this gives 126 / 5 = 25 pixels.
            int lineDistance = btUpdate.Size.Height * 6 / 5;

            FirmwareCodeListDictionary structDic = updateHandler.GetFirmwareListDictionary();
            int updatecount = 0;

            if (structDic.ShowCount>0)
            { 
                // Row 0 is the designer's own controls and is never removed, so removal starts at
                // 1. Rows are rebuilt only when the shown count changes. Disposing a copied control
                // also removes it from the group box.
                if ((firmwareLines!=null) && ((firmwareLines.Length != structDic.ShowCount) ))
                {
                    for (int i = 1; i < firmwareLines.Length; i++)
                    {
                        FirmwareEntryLine fw = firmwareLines[i];
                        fw.lbDestination.Dispose();
                        fw.lbCurrentVersion.Dispose();
                        fw.lbNew.Dispose();
                        fw.lbNewVersion.Dispose();
                        fw.btUpdate.Dispose();
                        fw.lbUpdateStatus.Dispose();
                    }
                    firmwareLines = null;
                }
                // True on the first call and after the old rows were disposed above.
                if ((firmwareLines==null) || (firmwareLines.Length!=structDic.ShowCount))
                { 
                    // Row 0 reuses the designer controls; row i gets copies moved down by i line
                    // heights.
                    firmwareLines = new FirmwareEntryLine[structDic.ShowCount];
                    FirmwareEntryLine fw = new FirmwareEntryLine();
                    fw.lbDestination = lbDestination;
                    fw.lbCurrentVersion = lbCurrentVersion;
                    fw.lbNew = lbNew;
                    fw.lbNewVersion = lbNewVersion;
                    fw.btUpdate = btUpdate;
                    fw.lbUpdateStatus = lbUpdateStatus;
                    firmwareLines[0] = fw;
                    for (int i = 1; i < structDic.ShowCount; i++)
                    {
                        fw = new FirmwareEntryLine();
                        fw.lbDestination = CopyLabel(lbDestination, i, lineDistance);
                        fw.lbCurrentVersion = CopyLabel(lbCurrentVersion, i, lineDistance);
                        fw.lbNew = CopyLabel(lbNew, i, lineDistance);
                        fw.lbNewVersion = CopyLabel(lbNewVersion, i, lineDistance);
                        fw.btUpdate = CopyButton(btUpdate, i, lineDistance);
                        fw.lbUpdateStatus = CopyLabel(lbUpdateStatus, i, lineDistance);
                        firmwareLines[i] = fw;
                    }
                }
                // Rebuilt on every redraw so that DoAllUpdates can find the row of a destination
                // code.
                EntryToLine.Clear();
                int count = 0;
                foreach (KeyValuePair<CFirmwareDestinationNet, FirmwareCodeEntry> entry in structDic)
                {
                    if (entry.Value.show)
                    {
                        FirmwareEntryLine fw = firmwareLines[count];
                        FirmwareCodeEntry fwEntry=entry.Value;
                        EntryToLine.Add(fwEntry.destinationcode, count);
                        Color backColor = this.btUpdate_BackColor;
                        // Colour marks only comparable entries: a valid file, version status 0 and
                        // a nonzero file version. For example, device version 3 and file version 5
                        // gives yellow; 5 and 5 gives lime.
                        if (fwEntry.filevalid && (fwEntry.versionstatus==0) && (fwEntry.fileversion!=0))
                        {
                            if (fwEntry.version < fwEntry.fileversion)
                                backColor = Color.Yellow;
                            else
                                backColor = Color.Lime;
                        }
                        // The clicked button's Tag tells btUpdate_Click which entry to flash.
                        fw.btUpdate.Tag = fwEntry;
                        if ((fwEntry.nice_destinationname != null) && (fwEntry.nice_destinationname!=""))
                            fw.lbDestination.Text = fwEntry.nice_destinationname;
                        else
                            fw.lbDestination.Text = fwEntry.destinationname;
                        if (fwEntry.versionstatus == 0)
                            fw.lbCurrentVersion.Text = DriverVersionNet.FormatVersion(fwEntry.version);
                        else
                            fw.lbCurrentVersion.Text = "N/A";
                        fw.lbCurrentVersion.BackColor = backColor;
                        // Entries without a readable version or without a file version are set to
                        // version status 1 in the shared entry object itself, and their row shows
                        // no new version.
                        if ((fwEntry.versionstatus != 0) || (fwEntry.fileversion==0))
                        {
                            fwEntry.versionstatus = 1;
                            if (fwEntry.version==0)
                                fw.lbCurrentVersion.Text = "N/A";
                            fw.lbNew.Text = "";
                            fw.lbNewVersion.Visible = false;
                        }
                        else if (fwEntry.version >= fwEntry.fileversion)
                        {
                            fw.lbNew.Text = "Up to date!";
                            fw.lbNewVersion.Visible = false;
                        }
                        else
                        {
                            fw.lbNew.Text = "New:";
                            fw.lbNewVersion.Visible = true;
                            fw.lbNewVersion.Text = DriverVersionNet.FormatVersion(fwEntry.fileversion);
                            fw.lbNewVersion.BackColor = backColor;
                        }
                        // Row buttons stay disabled while Update All runs, and updatecount counts
                        // only the enabled ones, which decides whether Update All is enabled.
                        if ((fwEntry.updateneeded==false) || (allupdates))
                            fw.btUpdate.Enabled = false;
                        else
                        {
                            fw.btUpdate.Enabled = true;
                            updatecount++;
                        }
                        // In automatic mode the row buttons are hidden; "OK" appears only for rows
                        // that need no update, have version status 0 and a valid file.
                        if (automatic)
                        {
                            fw.btUpdate.Visible = false;
                            if ((fwEntry.updateneeded) || (fwEntry.versionstatus!=0) || (!fwEntry.filevalid))
                                fw.lbUpdateStatus.Text = "";
                            else
                                fw.lbUpdateStatus.Text = "OK";
                        }
                        else
                        {
                            fw.btUpdate.Visible = true;
                            fw.lbUpdateStatus.Text = "";
                        }
                        count++;
                    }
                }
            }
            if ((updatecount > 0))
                btUpdateAll.Enabled = true;
            else
                btUpdateAll.Enabled = false;

            // recalc dialog window size
            gbFirmwareVersions.Size = new Size(gbFirmwareVersions.Size.Width, gbFirmwareVersions_Size_Height_orig + (structDic.ShowCount - 1) * lineDistance);
            // Example: with three shown rows and a line height of 25 everything below moves down
            // by 50 pixels, so the group box goes from 64 to 114 and the client height from 272 to
            // 322.
            panelUpdateAll.Location = new Point(panelUpdateAll.Location.X, panelUpdateAll_Location_Y_orig + (structDic.ShowCount - 1) * lineDistance);
            panelBottom.Location = new Point(panelBottom.Location.X, panelBottom_Location_Y_orig + (structDic.ShowCount - 1) * lineDistance);
            ClientSize = new Size(ClientSize.Width, ClientSize_Height_orig + (structDic.ShowCount - 1) * lineDistance);
            // ShowAllButton is read here on every redraw, so changing it takes effect at the next
            // SetFirmwares call.
            if (ShowAllButton)
                panelUpdateAll.Visible=true;
            else
                panelUpdateAll.Visible=false;

            // OK stays disabled while Update All runs and throughout automatic mode; DoAllUpdates
            // enables it again when it finishes or stops.
            if (allupdates)
                btOk.Enabled = false;
            else
            {
                if (automatic)
                {
                    btOk.Enabled = false;
                    panelUpdateAll.Visible=false;
                }
                else
                    btOk.Enabled = true;
            }
            // The handler receives the dialog after each redraw.
            updateHandler.PrepareDialogEventHandler(this);
        }

        /// <summary>
        /// Copies position, size and border style but not text or font; SetFirmwares fills in the
        /// text. Adding the label to the group box means disposing it later also removes it there.
        /// </summary>
        private Label CopyLabel(Label source, int pos, int lineDistance)
        {
            Label label = new Label();
            label.Location = new Point(source.Location.X, source.Location.Y + pos * lineDistance);
            label.Size = new Size(source.Size.Width, source.Size.Height);
            label.AutoSize = source.AutoSize;
            label.BorderStyle = source.BorderStyle;
            label.TextAlign = source.TextAlign;
            gbFirmwareVersions.Controls.Add((label));
            return label;
        }
        /// <summary>
        /// Copied buttons share the click handler of the designer button and get their Tag in
        /// SetFirmwares.
        /// </summary>
        private Button CopyButton(Button source, int pos, int lineDistance)
        {
            Button button = new Button();
            button.Text=source.Text;
            button.Location = new Point(source.Location.X, source.Location.Y + pos * lineDistance);
            button.Size = new Size(source.Size.Width, source.Size.Height);
            button.Click += btUpdate_Click;
            gbFirmwareVersions.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// After the update the versions are read again, so the redraw shows the new firmware and
        /// enables only buttons that still need updating.
        /// </summary>
        private void btUpdate_Click(object sender, EventArgs e)
        {
            DisableUpdate();
            FirmwareCodeEntry fwentry = (FirmwareCodeEntry)((Button)sender).Tag;
            UpdateFirmware(fwentry);
            // get current fw versions:
            progressBar.Value = 0;
            updateHandler.UpdateDictionary();
            SetFirmwares();
        }

        /// <summary>
        /// The device's list entry is read before disconnecting so the reconnect can target the
        /// same device. The handler is told before and after the update, and runningupdate covers
        /// the whole span, including the reconnect attempts.
        /// </summary>
        private void UpdateFirmware(FirmwareCodeEntry entry)
        {
            CBranelorUsbFactoryNet factory = new CBranelorUsbFactoryNet();
            // save devicename/serialnumber
            CBranelorUsbNet device = updateHandler.GetDevice();
            CBranelorUsbListEntryNet souceListEntry = device.GetUsbListEntry();
            updateHandler.PrepareForFirmwareUpdateEventHandler(true);
            runningupdate = true;
            device.Disconnect();
            factory.UpdateFirmware(Path.Combine(updateHandler.GetPath(), entry.filename), souceListEntry, entry.destinationcode, OnMyUpdateFirmwareStatusChange, OnMyUpdateFirmwareProgress, false);
            // Retry rule: attempts with trycount 0 to 2 retry silently, 3 to 5 ask for a power
            // cycle first unless the status is Status_DeviceLocked, which ends the loop, and at 6
            // the application exits. That is at most one first connect plus six retries.
            Thread.Sleep(100);
            uint ret = device.Connect(souceListEntry);
            int trycount = 0;
            while (ret != 0)
            {
                if (trycount == 6)
                {
                    MessageBox.Show("Upgrade Failed: Terminating the Application!", "Upgrade Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    runningupdate = false;
                    Application.Exit();
                    break;
                }
                else if (trycount >= 3)
                {
                    if (ret == CBranelorUsbNet.Status_DeviceLocked)
                    {
                        MessageBox.Show("The device is permanently locked by another instance");
                        break;
                    }
                    else
                        MessageBox.Show("Please Power-cycle the device and wait until the device has rebooted", "Power-cycle", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                device.Disconnect();
                Thread.Sleep(100);
                ret = device.Connect(souceListEntry);
                trycount++;
            }
            runningupdate = false;
            updateHandler.PrepareForFirmwareUpdateEventHandler(false);
        }

        /// <summary>
        /// DoEvents lets the label and bar repaint during the update, and also lets other input
        /// through, which is why FormClosing checks runningupdate.
        /// </summary>
        private void OnMyUpdateFirmwareStatusChange(string text)
        {
            lbStatus.Text = text;
            Application.DoEvents();
        }
        /// <summary>
        /// ProgressBar throws ArgumentOutOfRangeException if p lies outside its Minimum to Maximum
        /// range, which is 0 to 100 unless changed.
        /// </summary>
        private void OnMyUpdateFirmwareProgress(int p)
        {
            progressBar.Value = p;
            Application.DoEvents();
        }

        /// <summary>
        /// The first fill happens once the dialog is visible, so in automatic mode the updates run
        /// with the rows already on screen.
        /// </summary>
        private void UpdateDialog_Shown(object sender, EventArgs e)
        {
            updateHandler.UpdateDictionary();
            SetFirmwares();
            if (automatic)
                DoAllUpdates();
        }
        /// <summary>
        /// Each pass takes the first entry that needs an update, flashes it, reloads both the ini
        /// file data and the device versions, and checks the result. The loop ends when no entry
        /// needs an update, or on a failure, after which OK closes with Cancel.
        /// </summary>
        private void DoAllUpdates()
        {
            // Holds the destination of the previous pass; the comparison below stops the loop if
            // the same destination still needs an update right after it was flashed.
            CFirmwareDestinationNet lastupdatedestination = unchecked((CFirmwareDestinationNet)(-1));
            for (;;)
            {
                FirmwareCodeListDictionary list = updateHandler.GetFirmwareListDictionary();
                FirmwareCodeEntry updateentry = null;
                foreach (KeyValuePair<CFirmwareDestinationNet, FirmwareCodeEntry> pair in list)
                    if (pair.Value.updateneeded)
                    {
                        updateentry = pair.Value;
                        break;
                    }
                if (updateentry == null) break;
                // avoid infinite updateloop:
                if (lastupdatedestination == updateentry.destinationcode)
                {
                    MessageBox.Show("Upgrade Failed", "Upgrade Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    progressBar.Value = 0;
                    btOk.Enabled = true;
                    btOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
                lastupdatedestination = updateentry.destinationcode;
                // sichern lastversion
                UInt32 lastversion = updateentry.version;
                // hide updatebutton:
                firmwareLines[EntryToLine[updateentry.destinationcode]].btUpdate.Visible = false;
                blinkLabel = firmwareLines[EntryToLine[updateentry.destinationcode]].lbUpdateStatus;
                blinkLabel.Text = "In Progress";
                blink_counter = 0;
                // The Windows Forms timer only ticks while messages are pumped, which here happens
                // through the DoEvents calls in the update callbacks.
                blinkTimer.Enabled = true;
                UpdateFirmware(updateentry);
                blinkTimer.Enabled = false;
                blinkLabel.Text = "";
                updateHandler.UpdateNewFirmwareFromIniFile();
                updateHandler.UpdateDictionary();
                SetFirmwares();
                // prüfung
                UInt32 newversion = updateHandler.GetFirmwareListDictionary()[lastupdatedestination].version;
                // Success needs the version to change and to equal the file version. Example: from
                // 3 with file version 5, a new version of 5 passes, while 3 or 4 fails.
                if ((lastversion == newversion) || (updateHandler.GetFirmwareListDictionary()[lastupdatedestination].fileversion != newversion))
                {
                    // cancel, update did not work:
             
                    MessageBox.Show("Upgrade Failed", "Upgrade Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    progressBar.Value = 0;
                    btOk.Enabled = true;
                    btOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
            }
            lbStatus.Text = "Upgrade finished";
            progressBar.Value = 0;
            btOk.Enabled = true;
        }
        /// <summary>
        /// With 200 ms ticks and a cycle of five, "In Progress" shows for four ticks (800 ms) and
        /// is blank for one (200 ms).
        /// </summary>
        private void blinkTimer_Tick(object sender, EventArgs e)
        {
            if (blink_counter == 0)
                blinkLabel.Text = "In Progress";
            if (blink_counter == 4)
                blinkLabel.Text = "";
            blink_counter++;
            if (blink_counter == 5) blink_counter = 0;
        }
        /// <summary>
        /// Closing is refused only while a firmware transfer or reconnect is under way.
        /// </summary>
        private void UpdateDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (runningupdate)
            {
                MessageBox.Show("Form could not be closed during running update");
                e.Cancel = true;
            }
        }


        public bool                             ShowAllButton = false;
        private int                             blink_counter = 0;
        private int                             gbFirmwareVersions_Size_Height_orig;
        private int                             panelBottom_Location_Y_orig;
        private int                             panelUpdateAll_Location_Y_orig;
        private int                             ClientSize_Height_orig;
        /// <summary>
        /// Maps each shown destination code to its row index in firmwareLines.
        /// </summary>
        private Dictionary<CFirmwareDestinationNet, int> EntryToLine = new Dictionary<CFirmwareDestinationNet, int>();
        private Color                           btUpdate_BackColor;
        private bool                            runningupdate = false;
        private bool                            automatic = false;
        /// <summary>
        /// True only while Update All runs, so redraws made during it keep the row buttons and OK
        /// disabled.
        /// </summary>
        private bool                            allupdates = false;
        Label                                   blinkLabel;
        private FirmwareEntryLine[]             firmwareLines;
        private System.Windows.Forms.Timer      blinkTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Groups the six controls of one row; index 0 always holds the designer's own controls.
        /// </summary>
        internal class FirmwareEntryLine
        {
            internal Label      lbDestination;
            internal Label      lbCurrentVersion;
            internal Label      lbNew;
            internal Label      lbNewVersion;
            internal Button     btUpdate;
            internal Label      lbUpdateStatus;
        }

        /// <summary>
        /// The final redraw runs after allupdates is reset, so it enables the buttons again from
        /// the updated versions.
        /// </summary>
        private void btUpdateAll_Click(object sender, EventArgs e)
        {
            DisableUpdate();
            allupdates=true;
            DoAllUpdates();
            allupdates=false;
            progressBar.Value = 0;
            // get current fw versions:
            updateHandler.UpdateDictionary();
            SetFirmwares();
            return;
        }

        private IUpdateHandler updateHandler;
    }
}
