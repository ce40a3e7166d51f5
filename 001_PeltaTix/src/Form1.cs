/*
 * Main window of a stimulus-pattern editor: it edits pattern data for eight analog channels and
 * eight sync outputs, loads and saves it as JSON, and downloads it to a USB stimulator to start
 * and stop triggers. The pattern lives in the stmFileData field, which is replaced as a whole when
 * a file is opened, a new one is made or an output-mode switch discards data. Tab pages therefore
 * hold getter delegates that read that field at call time, and the grid, the two charts and the
 * owner-drawn tab headers are refreshed from whichever tab is selected. The static UserSettings
 * holds device and window state and is saved right after most changes. The constructor loads
 * settings, Form1_Load builds the tabs and the device list (which may reconnect), and
 * ConnectionStatus re-evaluates buttons, ranges and visible tabs after every connect or
 * disconnect.
 */
using Bulb;
using Branelor.Usb;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace PeltaTix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Starts as defaults and is replaced in the constructor by the settings loaded from file;
        /// most handlers below write one change into it and call Save at once, so the stored
        /// settings follow the UI.
        /// </summary>
        internal static UserSettings UserSettings = new UserSettings();
        /// <summary>
        /// Replaced, not edited in place, by NewStmFile and by the discard branch of
        /// rbOutputMode_CheckedChanged; code that keeps a reference across such a change would see
        /// stale data, which is why tabs reach it only through DataGetterDelegate.
        /// </summary>
        private StmFileData stmFileData;
        private readonly string baseTitleText;
        /// <summary>
        /// Null or empty until a file is opened or saved; Save then falls back to Save As, and
        /// UpdateTitle leaves the name part out.
        /// </summary>
        private string currentFileName;
        private readonly MruList mruList;
        /// <summary>
        /// True only while RefreshDeviceList rebinds cbDeviceList, so the SelectedIndexChanged
        /// events raised by the rebinding do not overwrite the remembered device with whatever
        /// entry happens to get selected.
        /// </summary>
        private bool dontUpdateSelectedDevice;
        /// <summary>
        /// Each of these three maps an enum value to its radio button, so a mode can be checked by
        /// value and the checked button read back as a value.
        /// </summary>
        private readonly RadioButtonDict<FileModeEnum> rbFileModeDict;
        private readonly RadioButtonDict<RepeatModeEnum> rbRepeatModeDict;
        private readonly RadioButtonDict<OutputModeEnum> rbOutputModeDict;
        private readonly BatchModeDialog batchModeDialog;
        private readonly string versionString;
        /// <summary>
        /// Set only by the -m command-line option; while null, GetFirmwarePath uses the folder next
        /// to the executable.
        /// </summary>
        internal string FirmwarePath;

        public Form1()
        {
            // Runs before InitializeComponent so FirmwarePath is already known before any control
            // or handler exists.
            ParseCommandLine();
            InitializeComponent();

            // Clicking the connection LED asks the device to clear its overcurrent state, the
            // state that the poll handler shows in this LED's colour; while disconnected the click
            // does nothing.
            ledConnected.Click += (sender, args) =>
            {
                if (stgDevice.IsConnected())
                {
                    stgDevice.ResetOvercurrent();
                }
            };

            // Created once for the form's lifetime; its events send downloads and trigger commands
            // back through this form's connection checks, and BatchRunningChanged re-evaluates
            // which start, stop and download controls may be used.
            batchModeDialog = new BatchModeDialog();
            batchModeDialog.Download += BatchModeDialog_Download;
            batchModeDialog.StartTrigger += BatchModeDialog_StartTrigger;
            batchModeDialog.StopTrigger += BatchModeDialog_StopTrigger;
            batchModeDialog.VisibleStatus += BatchModeDialog_VisibleStatus;
            batchModeDialog.BatchRunningChanged += EnableStartStopButtons;

            UserSettings = UserSettings.LoadFromFile();
            // Saved bounds are applied only when some were stored and they still overlap a
            // screen's working area, so a window saved on a monitor that is no longer attached
            // opens at the default position instead.
            if (UserSettings.DesktopBounds != Rectangle.Empty && IsVisibleOnAnyScreen(UserSettings.DesktopBounds))
            {
                StartPosition = FormStartPosition.Manual;
                DesktopBounds = UserSettings.DesktopBounds;
            }

            // The outer container is set first because splitContainer1 sits in splitContainer2's
            // second panel and is resized with it.
            SetSplitterDistance(splitContainer2, UserSettings.Splitter2Distance);
            SetSplitterDistance(splitContainer1, UserSettings.Splitter1Distance);

            stmFileData = new StmFileData();
            rbFileModeDict = new RadioButtonDict<FileModeEnum>(new Dictionary<FileModeEnum, RadioButton>
            {
                { FileModeEnum.Standard, rbFileModeStandard},
                { FileModeEnum.MultiFile, rbFileModeMultiFile},
                { FileModeEnum.ExtendedMultiFile, rbFileModeExtendedMultiFile}
            });

            rbRepeatModeDict = new RadioButtonDict<RepeatModeEnum>(new Dictionary<RepeatModeEnum, RadioButton>
            {
                { RepeatModeEnum.TriggerSettingsMode, rbContinousOff},
                { RepeatModeEnum.ContinuousMode, rbContinousOn}
            });

            rbOutputModeDict = new RadioButtonDict<OutputModeEnum>(new Dictionary<OutputModeEnum, RadioButton>
            {
                { OutputModeEnum.CurrentMode, rbOutputModeCurrent },
                { OutputModeEnum.VoltageMode, rbOutputModeVoltage }
            });

            // Recent files are shown in the File menu at toolStripSeparatorMru; choosing one opens
            // it through MyMruList_FileSelected.
            mruList = new MruList(fileToolStripMenuItem, toolStripSeparatorMru, 4);
            mruList.FileSelected += MyMruList_FileSelected;
            mruList.ShowFiles();

            // Falls back to version 0.0 when the assembly carries no version.
            var version = Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0);
            versionString = $"Version {version.Major}.{version.Minor}.{version.Build}";
            // TitleText still holds the designer caption here, so baseTitleText is that caption
            // plus the version; UpdateTitle later appends the file name and modified mark to it.
            baseTitleText = TitleText + " - " + versionString;
            TitleText = baseTitleText;
        }

        /// <summary>
        /// Builds everything that depends on the created controls, in an order that matters: LEDs,
        /// grid and charts first, then tab pages and overlay buttons, then radio buttons, and only
        /// then the device list, which may connect and start poll events.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            ToolTip tt = new ToolTip();
            tt.SetToolTip(btnDownload, "Download");
            tt.SetToolTip(btnDownloadAndStart, "Download and Start");
            tt.SetToolTip(btnStart, "Start");
            tt.SetToolTip(btnStop, "Stop");

            // The array is filled before RefreshDeviceList can connect, because the poll handler
            // indexes it by trigger number 0 to 7 on every status event.
            triggerLed[0] = ledBulb1;
            triggerLed[1] = ledBulb2;
            triggerLed[2] = ledBulb3;
            triggerLed[3] = ledBulb4;
            triggerLed[4] = ledBulb5;
            triggerLed[5] = ledBulb6;
            triggerLed[6] = ledBulb7;
            triggerLed[7] = ledBulb8;

            // The grid raises CellEditFishished after each edit, which regenerates dependent data
            // and repaints the tabs and charts.
            olvPatternGridControl.InitOlvGrid();
            olvPatternGridControl.CellEditFishished += CellEditFishished;

            channelChartControl.HeaderText = "Channels";
            channelChartControl.ScaleFactor = 1000;
            channelChartControl.ChannelType = ChannelTypeEnum.Channel;

            syncoutChartControl.HeaderText = "Sync Out";
            syncoutChartControl.ScaleFactor = 0.9;
            syncoutChartControl.ChannelType = ChannelTypeEnum.Sync;

            // InitTabControl only builds tabPageList; pages appear in the TabControl once
            // HideUnusedTabs runs, which ConnectionStatus below calls.
            InitTabControl();
            // Must run before ConnectionStatus, which shows or hides these overlay buttons and
            // writes their text.
            InitRangeButtons();

            // Setting a radio button raises its CheckedChanged handler; with stmFileData still
            // empty, the output-mode handler converts without asking, and the handlers store the
            // modes back into UserSettings.
            rbOutputModeDict.RadiobuttonSetChecked(UserSettings.OutputMode);
            rbRepeatModeDict.RadiobuttonSetChecked(UserSettings.RepeatMode);
            rbFileModeDict.RadiobuttonSetChecked(UserSettings.FileMode);

            // The first refresh may reconnect to the remembered device; arrival and removal events
            // are attached only after it.
            RefreshDeviceList();
            usbDeviceList.DeviceArrival += UsbDeviceListOnDeviceArrivalAndRemoval;
            usbDeviceList.DeviceRemoval += UsbDeviceListOnDeviceArrivalAndRemoval;

            // ConnectionStatus sets the LED, buttons and visible tabs, after which the grid and
            // charts show the first visible tab.
            ConnectionStatus();
            UpdateObjectList();
            UpdateChart();
        }

        /// <summary>
        /// Applies a saved splitter position only when it lies between Panel1MinSize and Width
        /// minus Panel2MinSize; any other value, including the 0 of never-saved settings when
        /// Panel1MinSize is above 0, leaves the designer position in place.
        /// </summary>
        private void SetSplitterDistance(SplitContainer splitContainer, int splitterDistance)
        {
            if (splitterDistance >= splitContainer.Panel1MinSize
                && splitterDistance <= splitContainer.Width - splitContainer.Panel2MinSize)
            {
                splitContainer.SplitterDistance = splitterDistance;
            }
        }

        /// <summary>
        /// Handles both arrival and removal of a USB device: if the event concerns the entry chosen
        /// in the list and a connection is open, the connection is closed first, then the list is
        /// rebuilt either way.
        /// </summary>
        private void UsbDeviceListOnDeviceArrivalAndRemoval(CBranelorUsbListEntryNet entry)
        {
            if (InvokeRequired)
            {
                // Device notifications may arrive on another thread; the same handler is re-run on
                // the UI thread and this call ends.
                this.Invoke(new OnDeviceArrivalRemoval(UsbDeviceListOnDeviceArrivalAndRemoval), entry);
                return;
            }
            if (entry.Equals(cbDeviceList.SelectedItem as CBranelorUsbListEntryNet))
            {
                if (stgDevice.IsConnected())
                {
                    // The poll handler is detached before Disconnect, the same order
                    // DisconnectFromStg uses.
                    stgDevice.Stg200xPollStatusEvent -= StgDeviceOnStg200xPollStatusEvent;
                    stgDevice.Disconnect();
                    ConnectionStatus();
                }
            }
            // Rebuilt for every change so that new devices appear and removed ones vanish.
            RefreshDeviceList();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TitleText { get { return Text; } set { Text = value; } }

        /// <summary>
        /// Rebinds the device list from a fresh enumeration and picks an entry, guarded by
        /// dontUpdateSelectedDevice so the stored choice is not overwritten while doing so.
        /// </summary>
        private void RefreshDeviceList()
        {
            dontUpdateSelectedDevice = true;
            cbDeviceList.DataSource = usbDeviceList.GetUsbListEntries();
            // While connected, the selection is left alone, as the list is hidden behind
            // btnConnectedDevice; otherwise the entry matching both the saved name and serial
            // number is chosen, and with Reconnect set a connection is opened straight away.
            if (!stgDevice.IsConnected())
            {
                foreach (CBranelorUsbListEntryNet entry in (CBranelorUsbListEntryNet[])cbDeviceList.DataSource)
                {
                    if (entry.DeviceName == UserSettings.SelectedDeviceName
                        && entry.SerialNumber == UserSettings.SelectedSerialNumber)
                    {
                        cbDeviceList.SelectedItem = entry;
                        if (UserSettings.Reconnect)
                        {
                            ConnectToStg();
                        }
                    }
                }
            }

            // If still no entry is selected, select the first entry
            if (cbDeviceList.SelectedIndex < 0 && cbDeviceList.Items.Count > 0)
            {
                // Falls back to the first device; with an empty list the index stays at -1 and
                // btnConnect_Click returns without connecting.
                cbDeviceList.SelectedIndex = 0;
            }
            dontUpdateSelectedDevice = false;
        }

        private void InitTabControl()
        {
            // Row height for the two-line-plus tab headers is scaled once here, before any page is
            // added.
            tcOlvChannels.ItemSize = ScaleForm.ScaleSize(tcOlvChannels.ItemSize);

            // Eight channel pages and then eight sync-out pages are always created; HideUnusedTabs
            // later shows only as many as UserSettings allows.
            for (int i = 0; i < 8; i++)
            {
                // The loop variable is copied because a C# for-loop variable is a single variable;
                // a lambda capturing i directly would read its final value 8 and index past the
                // array.
                int index = i;
                CreateChannel(() => stmFileData.ChannelData[index]);
            }

            for (int i = 0; i < 8; i++)
            {
                int index = i;
                CreateChannel(() => stmFileData.SyncoutData[index]);
            }
        }
        /// <summary>
        /// Returns the channel or sync-out data a tab stands for, looked up in the current
        /// stmFileData at each call.
        /// </summary>
        internal delegate ChannelOrSyncoutData DataGetterDelegate();
        /// <summary>
        /// All sixteen pages, in creation order; the TabControl holds only the subset currently
        /// shown.
        /// </summary>
        readonly List<TabPage> tabPageList = new List<TabPage>();
        /// <summary>
        /// The page caption is fixed from the data's Name at creation, while the Tag keeps the
        /// getter so later reads follow any replacement of stmFileData.
        /// </summary>
        private void CreateChannel(DataGetterDelegate getterDelegate)
        {
            TabPage page = new TabPage();
            page.Text = getterDelegate().Name;
            page.Tag = getterDelegate;
            tabPageList.Add(page);
        }

        /// <summary>
        /// Runs after each grid edit: refreshes the title, regenerates auto-sync and cloned data
        /// that depend on the edited tab, then repaints tab headers and charts.
        /// </summary>
        internal void CellEditFishished()
        {
            UpdateTitle();

            if (tcOlvChannels.SelectedTab == null)
            {
                return;
            }
            // Throws if the selected tab carries no getter; CreateChannel is the only place pages
            // get made and it always sets one.
            ChannelOrSyncoutData channelSyncoutData = (tcOlvChannels.SelectedTab.Tag as DataGetterDelegate)?.Invoke() ?? throw new InvalidOperationException();
            if (channelSyncoutData.ChannelType == ChannelTypeEnum.Channel)
            {
                bool updateNeeded = false;
                // Each sync output whose AutoSyncMap entry marks the edited channel is
                // regenerated, and the grid reloads once if any reports a change; for example with
                // entries [0,2] and [3,2] set, editing channel number 2 regenerates sync outputs 0
                // and 3.
                for (int i = 0; i < UserSettings.SyncOutChannels; i++)
                {
                    if (stmFileData.AutoSyncMap[i, channelSyncoutData.ChannelNumber])
                    {
                        updateNeeded |= stmFileData.GenerateAutoSync(i);
                    }
                }
                if (updateNeeded)
                {
                    UpdateObjectList();
                }
            }

            // Clone generation runs after every edit, whatever the tab type; the grid reloads only
            // when it reports a change.
            if (stmFileData.GenerateCloneChannel())
            {
                UpdateObjectList();
            }

            // Refresh repaints the owner-drawn headers, whose total time and amplitude lines may
            // have changed.
            tcOlvChannels.Refresh();
            UpdateChart();
        }

        /// <summary>
        /// Toggles the connection: disconnecting by hand clears Reconnect so the next start stays
        /// offline, and connecting sets it and stores the chosen device through
        /// RememberSelectedDevice, which also saves the settings.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            if (stgDevice.IsConnected())
            {
                DisconnectFromStg();
                UserSettings.Reconnect = false;
                UserSettings.Save();
            }
            else
            {
                if (cbDeviceList.SelectedIndex < 0)
                {
                    return;
                }
                ConnectToStg();
                UserSettings.Reconnect = true;
                RememberSelectedDevice();
            }
        }

        private void ConnectToStg()
        {
            // A firmware check runs first over its own short-lived connection, which is closed
            // again before the main connection opens.
            ShowFirmwareUpdateBaseHardware(true);
            // Zero means success; on failure no poll handler is attached and ConnectionStatus
            // shows the disconnected state.
            uint ret = stgDevice.Connect(cbDeviceList.SelectedItem as CBranelorUsbListEntryNet);
            if (ret == 0)
            {
                // The poll handler is attached only on a successful connect, and DisconnectFromStg
                // or the device's removal detaches it again.
                stgDevice.Stg200xPollStatusEvent += StgDeviceOnStg200xPollStatusEvent;
            }
            ConnectionStatus();
        }

        private void DisconnectFromStg()
        {
            stgDevice.Stg200xPollStatusEvent -= StgDeviceOnStg200xPollStatusEvent;
            stgDevice.Disconnect();
            ConnectionStatus();
        }

        /// <summary>
        /// Status poll from the device: lights the eight trigger LEDs by state, reports trigger 0
        /// to the batch dialog and colours the connection LED by overcurrent state.
        /// </summary>
        private void StgDeviceOnStg200xPollStatusEvent(uint status, StgStatusNet stgstatusnet, int[] indexList)
        {
            for (int i = 0; i < 8; i++)
            {
                switch (stgstatusnet.TiggerStatus[i])
                {
                    // Both busy states show green and a pending retrigger shows orange.
                    case Stg200xTriggerStatusEnumNet.trigger_one_shot_busy:
                        triggerLed[i].Color = Color.FromArgb(54, 255, 54);
                        break;
                    case Stg200xTriggerStatusEnumNet.trigger_continuous_busy:
                        triggerLed[i].Color = Color.FromArgb(54, 255, 54);
                        break;
                    case Stg200xTriggerStatusEnumNet.trigger_busy_retrigger:
                        triggerLed[i].Color = Color.FromArgb(255, 100, 50);
                        break;
                }
                // The LED is lit for every state except trigger_ready; a state not listed above
                // keeps the colour set by an earlier poll.
                triggerLed[i].On = stgstatusnet.TiggerStatus[i] != Stg200xTriggerStatusEnumNet.trigger_ready;
            }
            // Only trigger 0 is reported, matching BatchModeDialog_StartTrigger and
            // BatchModeDialog_StopTrigger, which act on mask 1 alone.
            switch (stgstatusnet.TiggerStatus[0])
            {
                case Stg200xTriggerStatusEnumNet.trigger_one_shot_busy:
                    batchModeDialog.TriggerStarted();
                    break;
                case Stg200xTriggerStatusEnumNet.trigger_ready:
                    batchModeDialog.TriggerFinished();
                    break;
            }

            // Green for normal and orange once the overcurrent limit is reached; clicking the LED
            // sends the reset set up in the constructor.
            switch (stgstatusnet.OvercurrentStatus)
            {
                case Stg5OvercurrentStatusEnumNet.overcurrent_ok:
                    ledConnected.Color = Color.FromArgb(54, 255, 54);
                    break;
                case Stg5OvercurrentStatusEnumNet.overcurrent_reached:
                    ledConnected.Color = Color.FromArgb(255, 100, 50);
                    break;
            }
        }

        /// <summary>
        /// Places a button over each range combo box and over the device list, one pixel larger on
        /// every side; ConnectionStatus shows the button instead of the combo box when there is
        /// nothing to choose.
        /// </summary>
        private void InitRangeButtons()
        {
            // Helper to calculate size and location of the button to have 1 pixel space on all sides
            Point LocationWithOffset(Point point)
            {
                // Example: cbVoltageRange at (104, 55) sized 88x23 gets a button at (103, 54)
                // sized 90x25.
                point.Offset(-1, -1);
                return point;
            }

            // VoltageRangeButton
            btnVoltageRange.Location = LocationWithOffset(cbVoltageRange.Location);
            btnVoltageRange.Margin = cbVoltageRange.Margin;
            btnVoltageRange.Name = "btnVoltageRange";
            btnVoltageRange.Size = cbVoltageRange.Size + new Size(2, 2);
            btnVoltageRange.TextAlign = ContentAlignment.MiddleLeft;
            btnVoltageRange.Text = "";
            btnVoltageRange.UseVisualStyleBackColor = true;
            // Added to the same group box as the combo box it covers; once ConnectionStatus has
            // run, one of each pair is visible and the other hidden.
            gbStgDevice.Controls.Add(btnVoltageRange);

            // CurrentRangeButton
            btnCurrentRange.Location = LocationWithOffset(cbCurrentRange.Location);
            btnCurrentRange.Margin = cbCurrentRange.Margin;
            btnCurrentRange.Name = "btnCurrentRange";
            btnCurrentRange.Size = cbCurrentRange.Size + new Size(2, 2);
            btnCurrentRange.TextAlign = ContentAlignment.MiddleLeft;
            btnCurrentRange.Text = "";
            btnCurrentRange.UseVisualStyleBackColor = true;
            gbStgDevice.Controls.Add(btnCurrentRange);

            // ConnectedDevice
            btnConnectedDevice.Location = LocationWithOffset(cbDeviceList.Location);
            btnConnectedDevice.Name = "btnConnectedDevice";
            btnConnectedDevice.Size = cbDeviceList.Size + new Size(2, 2);
            btnConnectedDevice.TextAlign = ContentAlignment.MiddleLeft;
            btnConnectedDevice.Text = "";
            btnConnectedDevice.UseVisualStyleBackColor = true;
            gbStgDevice.Controls.Add(btnConnectedDevice);

        }

        /// <summary>
        /// Download, start and stop need both an open connection, read from ledConnected, and no
        /// batch run in progress; dark mode needs only the connection.
        /// </summary>
        private void EnableStartStopButtons()
        {
            btnDownload.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            btnDownloadAndStart.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            btnStart.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            btnStop.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;

            downloadToolStripMenuItem.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            downloadAndStartToolStripMenuItem.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            startToolStripMenuItem.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            stopToolStripMenuItem.Enabled = ledConnected.On && !batchModeDialog.BatchRunning;
            toolStripMenuItemDarkMode.Enabled = ledConnected.On;
        }

        /// <summary>
        /// Brings every connection-dependent control up to date; called after each connect,
        /// disconnect and device removal.
        /// </summary>
        private void ConnectionStatus()
        {
            // Set first because EnableStartStopButtons and the rest of this method read
            // ledConnected.On as the connection state.
            ledConnected.On = stgDevice.IsConnected();
            EnableStartStopButtons();
            // Resetting device settings is allowed only while disconnected and no batch is
            // running.
            resetDeviceSettingsToolStripMenuItem.Enabled = !(ledConnected.On || batchModeDialog.BatchRunning);

            batchModeDialog.ConnectionStatus(ledConnected.On);

            if (ledConnected.On)
            {
                btnConnect.Text = "Disconnect";
                btnConnectedDevice.Text = cbDeviceList.Text;
                btnConnectedDevice.Visible = true;
                cbDeviceList.Visible = false;

                // Ranges are read for channel 0 only; the range handlers set the same index on all
                // analog channels.
                List<int> voltRanges = stgDevice.GetVoltageRangeListInMicroVolt(0);
                if (voltRanges.Count > 1)
                {
                    // The saved range is looked up before DataSource is set, since binding the
                    // list can select its first item and run cbVoltageRange_SelectedIndexChanged,
                    // which rewrites UserSettings.VoltageRangeInMicroVolt; a range not in the list
                    // gives -1 and the bound default stays.
                    int selectedVoltRange = voltRanges.IndexOf(UserSettings.VoltageRangeInMicroVolt);
                    cbVoltageRange.DataSource = voltRanges.Select(
                        voltageRange => StgInfo.FormatAmplitude(voltageRange, StgInfo.Exponent.Micro, OutputModeEnum.VoltageMode)).ToList();
                    cbVoltageRange.Visible = true;
                    btnVoltageRange.Visible = false;
                    if (selectedVoltRange >= 0)
                    {
                        cbVoltageRange.SelectedIndex = selectedVoltRange;
                    }
                }
                else
                {
                    // With one range or none, the active range is shown as read-only text, or "not
                    // Available" as the fallback text.
                    int activeVoltRange = stgDevice.GetVoltageRangeInMicroVolt(0);
                    btnVoltageRange.Text = StgInfo.FormatAmplitude(activeVoltRange, StgInfo.Exponent.Micro, OutputModeEnum.VoltageMode, "0.##", "not Available");
                    btnVoltageRange.Visible = true;
                    cbVoltageRange.Visible = false;
                }

                List<int> currentRanges = stgDevice.GetCurrentRangeListInNanoAmp(0);
                if (currentRanges.Count > 1)
                {
                    // Same order as for voltage: find the saved index before binding the list.
                    int selectedCurrentRange = currentRanges.IndexOf(UserSettings.CurrentRangeInNanoAmpere);
                    cbCurrentRange.DataSource = currentRanges.Select(
                        currentRange => StgInfo.FormatAmplitude(currentRange, StgInfo.Exponent.Nano, OutputModeEnum.CurrentMode)).ToList();
                    cbCurrentRange.Visible = true;
                    btnCurrentRange.Visible = false;
                    if (selectedCurrentRange >= 0)
                    {
                        cbCurrentRange.SelectedIndex = selectedCurrentRange;
                    }
                }
                else
                {
                    int activeCurrentRange = stgDevice.GetCurrentRangeInNanoAmp(0);
                    btnCurrentRange.Text = StgInfo.FormatAmplitude(activeCurrentRange, StgInfo.Exponent.Nano, OutputModeEnum.CurrentMode, "0.##", "not Available");
                    btnCurrentRange.Visible = true;
                    cbCurrentRange.Visible = false;
                }

                try
                {
                    // A device that cannot report dark mode throws here, and the menu item is
                    // disabled even though EnableStartStopButtons enabled it above.
                    toolStripMenuItemDarkMode.Checked = stgDevice.GetDarkmode();
                }
                catch (Exception)
                {
                    toolStripMenuItemDarkMode.Enabled = false;
                }

                // The device is handed to UserSettings.ReadFromDevice and the settings are saved;
                // CheckOutputMode and HideUnusedTabs then use the range and channel-count values
                // held in UserSettings.
                UserSettings.ReadFromDevice(stgDevice);
                UserSettings.Save();
                CheckOutputMode();
            }
            else
            {
                // Disconnected: the device list returns, range lists are unbound, blank overlay
                // buttons cover them, and both output modes can be picked again.
                btnConnect.Text = "Connect";
                btnConnectedDevice.Visible = false;
                cbDeviceList.Visible = true;
                cbVoltageRange.DataSource = null;
                cbVoltageRange.Visible = false;
                btnVoltageRange.Text = "";
                btnVoltageRange.Visible = true;
                cbCurrentRange.DataSource = null;
                cbCurrentRange.Visible = false;
                btnCurrentRange.Text = "";
                btnCurrentRange.Visible = true;
                toolStripMenuItemDarkMode.Checked = false;
                rbOutputModeVoltage.Enabled = true;
                rbOutputModeCurrent.Enabled = true;
            }
            // Runs in both branches because the channel counts in UserSettings may have just
            // changed.
            HideUnusedTabs();
        }

        /// <summary>
        /// Enables each output mode only when its range is above 0, and moves the selection off a
        /// mode that is not available.
        /// </summary>
        private void CheckOutputMode()
        {
            rbOutputModeVoltage.Enabled = UserSettings.VoltageRangeInMicroVolt > 0;
            rbOutputModeCurrent.Enabled = UserSettings.CurrentRangeInNanoAmpere > 0;
            // Switch to enabled output mode, if currently selected mode is not available.
            if (rbOutputModeVoltage.Checked && !rbOutputModeVoltage.Enabled)
            {
                // Setting Checked raises rbOutputMode_CheckedChanged, which may ask whether to
                // convert or discard the pattern. With both ranges 0, voltage moves to current
                // here and then back to voltage below.
                rbOutputModeCurrent.Checked = true;
            }
            if (rbOutputModeCurrent.Checked && !rbOutputModeCurrent.Enabled)
            {
                rbOutputModeVoltage.Checked = true;
            }
        }

        private void tcOlvChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateObjectList();
        }

        /// <summary>
        /// Loads the grid with the selected tab's data; with no tab shown, the grid keeps its
        /// previous contents.
        /// </summary>
        private void UpdateObjectList()
        {
            if (tcOlvChannels.SelectedTab == null)
            {
                return;
            }
            olvPatternGridControl.UpdateObjectList((tcOlvChannels.SelectedTab.Tag as DataGetterDelegate)?.Invoke() ?? throw new InvalidOperationException());
        }

        /// <summary>
        /// Rebuilds the visible tab set from tabPageList using the channel counts in UserSettings,
        /// then refreshes charts and the settings-menu states.
        /// </summary>
        private void HideUnusedTabs()
        {
            // Pages are cleared and re-added in creation order, so channels always precede sync
            // outputs; for example, with 4 analog channels and 2 sync outputs, channel numbers 0
            // to 3 and sync numbers 0 and 1 are shown, six pages in all.
            tcOlvChannels.TabPages.Clear();

            foreach (TabPage page in tabPageList)
            {
                ChannelOrSyncoutData channelSyncoutData = (page.Tag as DataGetterDelegate)?.Invoke() ?? throw new InvalidOperationException();
                bool visible = false;
                switch (channelSyncoutData.ChannelType)
                {
                    case ChannelTypeEnum.Channel:
                        visible = channelSyncoutData.ChannelNumber < UserSettings.AnalogChannels;
                        break;
                    case ChannelTypeEnum.Sync:
                        visible = channelSyncoutData.ChannelNumber < UserSettings.SyncOutChannels;
                        break;
                }

                if (visible)
                {
                    tcOlvChannels.TabPages.Add(page);
                }
            }

            // The charts and menu checks follow, as both depend on the visible set and the current
            // pattern.
            UpdateChart();
            autosyncToolStripMenuItem.Checked = stmFileData.IsAutoSyncEnabled();
            cloneChannelsToolStripMenuItem.Checked = stmFileData.CloneChannels;
            filterAmplifierControlToolStripMenuItem.Enabled = UserSettings.HasFilterAmplifier;
            disableAutocalibrationToolStripMenuItem.Enabled = UserSettings.CanDisableCalibration;
        }

        private void UpdateChart()
        {
            // Both charts get the visible pages and the pattern's output mode; each is told its
            // ChannelType in Form1_Load.
            channelChartControl.UpdateChart(tcOlvChannels.TabPages, stmFileData.OutputMode);
            syncoutChartControl.UpdateChart(tcOlvChannels.TabPages, stmFileData.OutputMode);
        }

        /// <summary>
        /// Owner draw for a tab header: a background marking selection or overdrive, then the name,
        /// total time and, for analog channels, the minimum and maximum amplitudes on their own
        /// lines.
        /// </summary>
        private void tcOlvChannels_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabControl tc = (TabControl)sender;
            ChannelOrSyncoutData channelSyncoutData = (tc.TabPages[e.Index].Tag as DataGetterDelegate)?.Invoke();

            // The selected tab uses the window colour, the others the control colour.
            Brush backgroundBrush = e.Index == tc.SelectedIndex ? SystemBrushes.Window : SystemBrushes.Control;
            if (channelSyncoutData != null)
            {
                if (stgDevice.IsConnected())
                {
                    // Overdrive is flagged only while connected, when the largest absolute
                    // amplitude exceeds the amplitude range, or when any negative value is present
                    // on unipolar output; for example with AmplitudeRange 8000, a MaxAbsAmplitude
                    // of 9000 is marked.
                    if (channelSyncoutData.MaxAbsAmplitude > UserSettings.AmplitudeRange ||
                        (channelSyncoutData.MinChannelAmplitude < 0 && UserSettings.OutputIsUnipolar))
                    {
                        backgroundBrush = new SolidBrush(Constants.OverdriveColor);
                    }
                }
            }

            e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
            // Only the overdrive brush made above is this method's own to dispose.
            if (backgroundBrush != SystemBrushes.Window && backgroundBrush != SystemBrushes.Control)
                backgroundBrush.Dispose();
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            TabPage page = tc.TabPages[e.Index];

            using Font subFont = new Font(tc.Font.FontFamily, 7, FontStyle.Regular, GraphicsUnit.Point);
            // Text starts 2 px right and 4 px down from the tab corner; each further line sits one
            // font height lower.
            int offsetX = e.Bounds.X + 2;
            int textOffsetY = e.Bounds.Y + 4;
            int fontHeight = tc.Font.Height;
            int subFontHeight = subFont.Height;
            var textBrush = SystemBrushes.ControlText;
            // Read-only channels, as reported by stmFileData, are drawn in gray text.
            if (channelSyncoutData != null && stmFileData.IsChannelReadonly(channelSyncoutData.ChannelType, channelSyncoutData.ChannelNumber))
            {
                textBrush = SystemBrushes.GrayText;
            }
            e.Graphics.DrawString(page.Text, tc.Font, textBrush, new Point(offsetX, textOffsetY));

            if (channelSyncoutData != null)
            {
                string time;
                // Total time in microseconds picks its unit by size: 2500000 prints "2.5 s", 1500
                // prints "1.5 ms" and 800 prints "800 μs"; exactly 1000000 is not above the limit
                // and prints "1000 ms".
                if (channelSyncoutData.TotalTime > 1000000)
                {
                    time = ((double)channelSyncoutData.TotalTime / 1000000).ToString("0.###") + " s";
                }
                else if (channelSyncoutData.TotalTime > 1000)
                {
                    time = ((double)channelSyncoutData.TotalTime / 1000).ToString("0.###") + " ms";
                }
                else
                {
                    time = ((double)channelSyncoutData.TotalTime).ToString("0.#") + " μs";
                }
                e.Graphics.DrawString(time, subFont, textBrush, new Point(offsetX, textOffsetY + fontHeight));
                if (channelSyncoutData.ChannelType == ChannelTypeEnum.Channel)
                {
                    // Current-mode amplitudes are formatted from nano units and voltage-mode
                    // amplitudes from micro units.
                    StgInfo.Exponent exponent = stmFileData.OutputMode == OutputModeEnum.CurrentMode
                        ? StgInfo.Exponent.Nano
                        : StgInfo.Exponent.Micro;
                    // The pattern shows a sign on positive and negative values and a bare "0" for
                    // zero.
                    string minAmplitude = StgInfo.FormatAmplitude(
                        channelSyncoutData.MinChannelAmplitude, exponent, stmFileData.OutputMode, "+#.##;-#.##;0");
                    string maxAmplitude = StgInfo.FormatAmplitude(
                        channelSyncoutData.MaxChannelAmplitude, exponent, stmFileData.OutputMode, "+#.##;-#.##;0");

                    e.Graphics.DrawString(minAmplitude, subFont, textBrush, new Point(offsetX, textOffsetY + fontHeight + subFontHeight));
                    e.Graphics.DrawString(maxAmplitude, subFont, textBrush, new Point(offsetX, textOffsetY + fontHeight + 2 * subFontHeight));
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Opens the trigger dialog on the current pattern; on OK the retrigger modes are always
        /// copied back, but trigger settings only in Standard file mode.
        /// </summary>
        private void triggerSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TriggerSettingsDialog dialog = new TriggerSettingsDialog(stmFileData);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (UserSettings.FileMode == FileModeEnum.Standard)
            {
                stmFileData.StgTriggerSettings = dialog.GetTriggerSettings();
            }
            stmFileData.RetriggerModeSameSegment = dialog.GetRetriggerSame();
            stmFileData.RetriggerModeOtherSegment = dialog.GetRetriggerOther();
        }

        private void rbOutputMode_CheckedChanged(object sender, EventArgs e)
        {
            // A radio group raises CheckedChanged for the button losing its check as well; only
            // the newly checked one is handled.
            if (!((RadioButton)sender).Checked)
            {
                return;
            }

            OutputModeEnum newOutputMode = rbOutputModeDict.GetCheckedIndex();
            if (newOutputMode != stmFileData.OutputMode)
            {
                ConvertVoltageCurrentMode convertVoltageCurrentMode = new ConvertVoltageCurrentMode();
                // Each direction gets its preset From and To values, whose ratio To/From later
                // scales the amplitudes.
                convertVoltageCurrentMode.Direction = newOutputMode;
                switch (newOutputMode)
                {
                    case OutputModeEnum.CurrentMode:
                        convertVoltageCurrentMode.FromValue = 8000;
                        convertVoltageCurrentMode.ToValue = 16000;
                        break;
                    case OutputModeEnum.VoltageMode:
                        convertVoltageCurrentMode.FromValue = 16000;
                        convertVoltageCurrentMode.ToValue = 8000;
                        break;
                }

                DialogResult dialogResult;
                bool keepData;
                // An empty pattern skips the dialog and is handled as OK with discarding, since
                // there is nothing to convert.
                if (stmFileData.HasData())
                {
                    dialogResult = convertVoltageCurrentMode.ShowDialog();
                    keepData = convertVoltageCurrentMode.KeepData;
                }
                else
                {
                    dialogResult = DialogResult.OK;
                    keepData = false;
                }

                if (dialogResult == DialogResult.OK)
                {
                    if (keepData)
                    {
                        // Only analog channel data is scaled and given the new mode; sync-out data
                        // is left as it is.
                        foreach (ChannelOrSyncoutData channelData in stmFileData.ChannelData)
                        {
                            decimal scalar = convertVoltageCurrentMode.ToValue / convertVoltageCurrentMode.FromValue;
                            channelData.ScaleAmplitude(scalar, newOutputMode);
                        }
                        UserSettings.OutputMode = stmFileData.OutputMode = newOutputMode;
                    }
                    else
                    {
                        // Clear channel data
                        UserSettings.OutputMode = newOutputMode;
                        // Discarding replaces the pattern with a fresh empty one.
                        stmFileData = new StmFileData();
                    }
                    UserSettings.Save();
                    RefreshOlvAndChart();
                }
                else
                {
                    // On cancel the radio buttons go back to the pattern's mode; this raises this
                    // handler again, where the modes now match, so only the refresh below runs.
                    rbOutputModeDict.RadiobuttonSetChecked(stmFileData.OutputMode);
                }
            }

            // Runs on every path: the grid's unit column follows the pattern's mode, then grid,
            // tabs and title are refreshed.
            olvPatternGridControl.UpdateAmplitudeUnitColumnGetter(stmFileData.OutputMode);
            UpdateObjectList();
            tcOlvChannels.Refresh();
            UpdateTitle();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            StgStart();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StgStop();
        }

        /// <summary>
        /// The mask 0xff addresses all eight triggers, the bits that ledBulb_Click sets one at a
        /// time.
        /// </summary>
        private void StgStart()
        {
            if (!stgDevice.IsConnected())
            {
                return;
            }
            stgDevice.SendStart(0xff);
        }

        private void StgStop()
        {
            if (!stgDevice.IsConnected())
            {
                return;
            }
            stgDevice.SendStop(0xff);
        }

        private void ledBulb_Click(object sender, EventArgs e)
        {
            if (!stgDevice.IsConnected())
            {
                return;
            }
            // The LED's place in triggerLed gives the trigger bit; for example ledBulb3 is index 2
            // and sends mask 4.
            int index = Array.IndexOf(triggerLed, (LedBulb)sender);
            if (index >= 0)
            {
                stgDevice.SendStart(1u << index);
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            Download();
        }

        /// <summary>
        /// Download and StgStart each return on their own when disconnected, so with no device this
        /// does nothing.
        /// </summary>
        private void btnDownloadAndStart_Click(object sender, EventArgs e)
        {
            Download();
            StgStart();
        }

        /// <summary>
        /// Sends the whole configuration: shared settings first, then the pattern data laid out by
        /// the file mode from UserSettings.
        /// </summary>
        private void Download()
        {
            if (!stgDevice.IsConnected()) { return; }
            // Filter gain, retrigger mode and, for each analog channel, autocalibration and
            // channel mode are sent whatever the file mode.
            stmFileData.SendFilterAmpGain(stgDevice);
            stmFileData.SendRetriggerMode(stgDevice);
            for (int i = 0; i < UserSettings.AnalogChannels; i++)
            {
                stmFileData.SendAutocalibrationDisabled(stgDevice, i);
                stmFileData.SendChannelMode(stgDevice, i);
            }

            switch (UserSettings.FileMode)
            {
                case FileModeEnum.Standard:
                    {
                        stgDevice.DisableMultiFileMode();
                        // Standard mode uses a single segment spanning all device memory, selected
                        // as segment 0 without auto-increment, then the pattern's own trigger
                        // settings and data.
                        SetMultiFileSegmentsEqually(1);
                        stgDevice.SegmentSelect(0, Stg200xSegmentFlagsEnumNet.StmSegmentSelectAutoIncNone);
                        stmFileData.StgTriggerSettings.SendToDevice(stgDevice, UserSettings.RepeatMode);
                        stmFileData.SendChannelData(stgDevice, UserSettings.AnalogChannels, UserSettings.SyncOutChannels);
                        break;
                    }
                case FileModeEnum.MultiFile:
                    {
                        // Multi-file mode gives each listed file its own equal segment.
                        stgDevice.EnableMultiFileMode(Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmMultiple);
                        DownloadFiles(UserSettings.MultiFileFilename);
                        break;
                    }
                case FileModeEnum.ExtendedMultiFile:
                    {
                        stgDevice.EnableMultiFileMode(Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmSeries);
                        // Extended multi-file mode sends default trigger settings instead of the
                        // pattern's before loading the listed files.
                        new StgTriggerSettings().SendToDevice(stgDevice, UserSettings.RepeatMode);
                        DownloadFiles(UserSettings.ExtMfPatternFilename);
                        break;
                    }
            }
        }

        /// <summary>
        /// Loads a pattern file into a given segment; returns false for an empty name or any error,
        /// and true otherwise, including when the file holds no object and nothing is sent.
        /// </summary>
        private bool DeserializeAndSendStmFileData(int segment, string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }

            try
            {
                using (StreamReader file = new StreamReader(filename))
                {
                    // This local hides the field, so the edited pattern is not touched by batch or
                    // multi-file downloads.
                    StmFileData stmFileData = JsonConvert.DeserializeObject<StmFileData>(file.ReadToEnd());
                    if (stmFileData != null)
                    {
                        stmFileData.UpdateReference();
                        // The target segment is selected before sending, and segment 0 is selected
                        // again afterwards.
                        stgDevice.SegmentSelect((uint)segment, Stg200xSegmentFlagsEnumNet.StmSegmentSelectAutoIncSegments);
                        stmFileData.SendChannelData(stgDevice, UserSettings.AnalogChannels, UserSettings.SyncOutChannels);
                        stgDevice.SegmentSelect(0, Stg200xSegmentFlagsEnumNet.StmSegmentSelectAutoIncSegments);
                    }
                }
            }
            catch (Exception exception)
            {
                // A missing file fails quietly; other errors are written to the console before
                // returning false.
                if (exception is not FileNotFoundException)
                {
                    Console.WriteLine(exception);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Recomputes the summary info of every visible tab's data, then repaints headers, charts
        /// and grid; hidden tabs are not updated.
        /// </summary>
        private void RefreshOlvAndChart()
        {
            foreach (var tabPage in tcOlvChannels.TabPages)
            {
                ChannelOrSyncoutData channelSyncoutData = (((TabPage)tabPage).Tag as DataGetterDelegate)?.Invoke();
                channelSyncoutData?.UpdateChannelInfo();
            }
            tcOlvChannels.Refresh();
            UpdateChart();
            UpdateObjectList();
        }

        /// <summary>
        /// With currentFileName "a.stm" and unsaved changes, the title reads the base title, then "
        /// - a.stm", then " *".
        /// </summary>
        private void UpdateTitle()
        {
            TitleText = baseTitleText
                + (string.IsNullOrEmpty(currentFileName) ? string.Empty : " - " + currentFileName)
                + (stmFileData.IsModified() ? " *" : string.Empty);
        }

        /// <summary>
        /// Records the name as current, adds it to the recent-files list and refreshes the title.
        /// </summary>
        private void SetCurrentFilename(string filename)
        {
            currentFileName = filename;
            mruList.AddFile(filename);
            UpdateTitle();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // NewStmFile runs first; SetCurrentFilename then clears the name and refreshes the
            // title, which NewStmFile itself does not do.
            NewStmFile(new StmFileData(), null);
            SetCurrentFilename(null);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Constants.FileFilter;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Read errors are handled inside DeSerializeStm3, which keeps the current pattern
                // on failure.
                DeSerializeStm3(dialog.FileName);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An unnamed pattern goes through Save As instead.
            if (string.IsNullOrEmpty(currentFileName))
            {
                saveAsToolStripMenuItem_Click(sender, e);
                return;
            }

            SerializeStm3(currentFileName);
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = Constants.FileFilter;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.FileName = currentFileName;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                SerializeStm3(dialog.FileName);
            }
        }

        /// <summary>
        /// Reads the header of the binary file format field by field and discards every value;
        /// which fields are present depends on the file version read second.
        /// </summary>
        private void DeSerializeStm2(string filename)
        {
            using FileStream fileStream = File.Open(filename, FileMode.Open);
            using BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.Latin1);

            binaryReader.ReadString(); // programVersionString

            // A build string follows from 0x8400, two extra integers from 0x8100, and a double
            // below 0x8300 or an integer from 0x8300 on.
            ushort fileVersion = binaryReader.ReadUInt16();
            if (fileVersion >= 0x8400) // Build
            {
                binaryReader.ReadString(); // buildSaveStr
            }

            binaryReader.ReadInt32(); // date
            if (fileVersion >= 0x8100) // Varmod
            {
                binaryReader.ReadInt32(); // dummy
                binaryReader.ReadInt32(); // dummy
            }

            if (fileVersion < 0x8300) // Amp Change
            {
                binaryReader.ReadDouble(); // dummy
            }
            else
            {
                binaryReader.ReadInt32(); // Stg200xIntAmplitude
            }

            binaryReader.ReadInt32(); // stgTriggerSettings.dontAcceptRetrigger
            binaryReader.ReadString(); // comment
            if (fileVersion < 400)
            {
                throw new Exception("File Format too old");
            }
        }

        /// <summary>
        /// Opens a JSON pattern file; any read or parse error leaves the result null, which
        /// NewStmFile reports while keeping the current pattern.
        /// </summary>
        private void DeSerializeStm3(string filename)
        {
            StmFileData stmFileData = null;
            try
            {
                using (StreamReader file = new StreamReader(filename))
                {
                    stmFileData = JsonConvert.DeserializeObject<StmFileData>(file.ReadToEnd());
                }
            }
            catch
            {
                // Ignore missing or non readable file
            }

            // Files with SerializeVersion below 259 in current mode have every AmplitudeUnit entry
            // of every analog pattern row raised by one; voltage-mode and newer files are left as
            // read.
            if (stmFileData is { SerializeVersion: < 259, OutputMode: OutputModeEnum.CurrentMode })
            {
                foreach (ChannelOrSyncoutData channelOrSyncoutData in stmFileData.ChannelData)
                {
                    foreach (PatternRow patternRow in channelOrSyncoutData.PatternRows)
                    {
                        for (int i = 0; i < patternRow.AmplitudeUnit.Length; i++)
                        {
                            patternRow.AmplitudeUnit[i]++;
                        }
                    }
                }
            }
            NewStmFile(stmFileData, "Load Failed");
            if (stmFileData != null)
            {
                // The file name is taken only when loading succeeded.
                SetCurrentFilename(filename);
            }
        }

        /// <summary>
        /// Makes the given pattern current and mirrors its comment, modes and menu flags into the
        /// UI and UserSettings; a null pattern only shows errorMessage.
        /// </summary>
        private void NewStmFile(StmFileData newStmFileData, string errorMessage)
        {
            if (newStmFileData == null)
            {
                MessageBox.Show(errorMessage, "Load failed");
                return;
            }
            // Assigned before the radio buttons are set, so their handler finds the mode already
            // matching and shows no conversion dialog.
            stmFileData = newStmFileData;
            stmFileData.UpdateReference();
            // Setting the text raises tbComment_TextChanged, which writes the same comment back
            // into stmFileData.
            tbComment.Text = stmFileData.Comment;
            rbOutputModeDict.RadiobuttonSetChecked(stmFileData.OutputMode);
            rbRepeatModeDict.RadiobuttonSetChecked(stmFileData.RepeatMode);
            UserSettings.OutputMode = stmFileData.OutputMode;
            UserSettings.RepeatMode = stmFileData.RepeatMode;
            RefreshOlvAndChart();
            autosyncToolStripMenuItem.Checked = stmFileData.IsAutoSyncEnabled();
            cloneChannelsToolStripMenuItem.Checked = stmFileData.CloneChannels;
            disableAutocalibrationToolStripMenuItem.Checked = stmFileData.DisableAutoCalibration;
            // Runs last, after every step above that writes into stmFileData, so the pattern's
            // hash is taken from its final loaded state.
            stmFileData.UpdateHashCode();
        }

        /// <summary>
        /// Writes the pattern as indented JSON; an empty name does nothing.
        /// </summary>
        private void SerializeStm3(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            using var file = File.CreateText(filename);
            // Program version, save time and current serialize version are stamped into the data
            // before it is written.
            stmFileData.ProgramVersion = baseTitleText;
            stmFileData.DateAndTime = DateTime.Now;
            stmFileData.SerializeVersion = StmFileData.CurrentSerializeVersion;
            file.WriteLine(JsonConvert.SerializeObject(stmFileData, Formatting.Indented));
            // The hash is renewed after writing, then SetCurrentFilename updates the recent list
            // and title.
            stmFileData.UpdateHashCode();
            SetCurrentFilename(filename);
        }

        private void rbContinous_CheckedChanged(object sender, EventArgs e)
        {
            if (!((RadioButton)sender).Checked)
            {
                return;
            }

            // Repeat mode is stored both in the pattern, where it is saved with the file, and in
            // UserSettings, which Download reads.
            UserSettings.RepeatMode = stmFileData.RepeatMode = rbRepeatModeDict.GetCheckedIndex();
            UserSettings.Save();
            UpdateTitle();
        }
        private void MyMruList_FileSelected(string fileName)
        {
            // Same path as File Open, including the message when the file cannot be read.
            DeSerializeStm3(fileName);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StgStart();
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StgStop();
        }

        private void downloadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Download();
        }

        private void downloadAndStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Download();
            StgStart();
        }

        private void deviceInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StgInfo(stgDevice).ShowDialog();
        }

        private void rbFileMode_CheckedChanged(object sender, EventArgs e)
        {
            // File mode lives only in UserSettings, not in the pattern file.
            if (((RadioButton)sender).Checked)
            {
                UserSettings.FileMode = rbFileModeDict.GetCheckedIndex();
                UserSettings.Save();
            }
        }

        private void cbDeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while RefreshDeviceList rebinds the list, so only the user's own choices are
            // remembered.
            if (cbDeviceList.SelectedItem != null && !dontUpdateSelectedDevice)
            {
                RememberSelectedDevice();
            }
        }

        /// <summary>
        /// Stores the chosen entry's serial number and device name, which RefreshDeviceList matches
        /// on the next start; with no selection both become null.
        /// </summary>
        private void RememberSelectedDevice()
        {
            UserSettings.SelectedSerialNumber = (cbDeviceList.SelectedItem as CBranelorUsbListEntryNet)?.SerialNumber;
            UserSettings.SelectedDeviceName = (cbDeviceList.SelectedItem as CBranelorUsbListEntryNet)?.DeviceName;
            UserSettings.Save();
        }

        private void cbCurrentRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sets the chosen range index on every analog channel, then reads back channel 0's
            // range and resolution into UserSettings.
            if (stgDevice.IsConnected())
            {
                for (int i = 0; i < UserSettings.AnalogChannels; i++)
                {
                    stgDevice.SetCurrentRangeSelectedIndex((uint)i, (uint)cbCurrentRange.SelectedIndex);
                }
                UserSettings.CurrentRangeInNanoAmpere = stgDevice.GetCurrentRangeInNanoAmp(0);
                // The device reports picoamperes, so dividing by 1000 gives nanoamperes: 500 pA
                // becomes 0.5.
                UserSettings.CurrentResoltionInNanoAmpere = (decimal)stgDevice.GetCurrentResolutionInPicoAmp(0) / 1000;
                UserSettings.Save();
                // Repaints tabs, whose overdrive marking uses the amplitude range, and reloads the
                // grid.
                tcOlvChannels.Refresh();
                UpdateObjectList();
            }
        }

        private void cbVoltageRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (stgDevice.IsConnected())
            {
                // Same pattern as for current; the voltage resolution is read in microvolts
                // directly.
                for (int i = 0; i < UserSettings.AnalogChannels; i++)
                {
                    stgDevice.SetVoltageRangeSelectedIndex((uint)i, (uint)cbVoltageRange.SelectedIndex);
                }
                UserSettings.VoltageRangeInMicroVolt = stgDevice.GetVoltageRangeInMicroVolt(0);
                UserSettings.VoltageResoltionInMicroVolt = stgDevice.GetVoltageResolutionInMicroVolt(0);
                UserSettings.Save();
                tcOlvChannels.Refresh();
                UpdateObjectList();
            }
        }

        private void resetDeviceSettingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Only reachable while disconnected; the reset settings may change channel counts, so
            // the tabs are rebuilt.
            UserSettings.Reset();
            UserSettings.Save();
            HideUnusedTabs();
        }

        private void importASCIIToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            using OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Constants.ImportFilter;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The import writes into the current pattern; on failure its error message is shown
            // and nothing is refreshed.
            StmAscii stmAscii = new StmAscii(stmFileData);
            if (!stmAscii.Import(dialog.FileName))
            {
                MessageBox.Show(stmAscii.ErrorMessage, "Import failed");
                return;
            }
            // The import may have switched the output mode; stmFileData already has it, so no
            // conversion dialog is shown.
            rbOutputModeDict.RadiobuttonSetChecked(stmFileData.OutputMode);
            UserSettings.OutputMode = stmFileData.OutputMode;
            RefreshOlvAndChart();
            UpdateTitle();
        }

        private void exportASCIIFileToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = Constants.ImportFilter;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Exports the current pattern to the chosen file, with the same filter as import.
            StmAscii stmAscii = new StmAscii(stmFileData);
            stmAscii.Export(dialog.FileName);
        }

        private void amplitudeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog works on the current pattern and may change its output mode, which is
            // then mirrored into the radio buttons and UserSettings.
            AmplitudeControl dialog = new AmplitudeControl(stmFileData);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                dialog.UpdateAmplitude();
                rbOutputModeDict.RadiobuttonSetChecked(stmFileData.OutputMode);
                UserSettings.OutputMode = stmFileData.OutputMode;
                UserSettings.Save();
                RefreshOlvAndChart();
            }
        }

        private void autosyncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check is refreshed after the dialog closes either way.
            AutoSyncSettings autoSyncSettings = new AutoSyncSettings(stmFileData);
            if (autoSyncSettings.ShowDialog() == DialogResult.OK)
            {
                UpdateObjectList();
                tcOlvChannels.Refresh();
                UpdateChart();
            }
            autosyncToolStripMenuItem.Checked = stmFileData.IsAutoSyncEnabled();
        }

        /// <summary>
        /// Toggles clone mode; before turning it on, asks for confirmation when any analog channel
        /// or sync output above the first already holds data, as cloning overwrites them.
        /// </summary>
        private void cloneChannelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool upperChannelDataExisting = false;

            // Counting starts at 1 because the first channel and first sync output are the clone
            // sources; with 4 analog channels, indices 1 to 3 are checked.
            for (int i = 1; i < UserSettings.AnalogChannels; i++)
            {
                if (stmFileData.ChannelData[i].HasData())
                {
                    upperChannelDataExisting = true;
                }
            }
            for (int i = 1; i < UserSettings.SyncOutChannels; i++)
            {
                if (stmFileData.SyncoutData[i].HasData())
                {
                    upperChannelDataExisting = true;
                }
            }

            if (!cloneChannelsToolStripMenuItem.Checked)
            {
                if (upperChannelDataExisting && MessageBox.Show(
                    "Binding channels will overwrite data in Channel 2 / Sync 2 and upwards",
                    "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return;
                }
            }
            // The check is toggled here by hand, then stored in the pattern and the clones
            // generated.
            cloneChannelsToolStripMenuItem.Checked = !cloneChannelsToolStripMenuItem.Checked;
            stmFileData.CloneChannels = cloneChannelsToolStripMenuItem.Checked;
            stmFileData.GenerateCloneChannel();
            UpdateObjectList();
            tcOlvChannels.Refresh();
            UpdateChart();
        }

        private void filterAmplifierControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog gets both the device and the pattern; the title is refreshed afterwards
            // as it may have changed the pattern.
            new FilterAmplifierGain(stgDevice, stmFileData).ShowDialog();
            UpdateTitle();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            olvPatternGridControl.CutSelectedValuesToClipboard();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            olvPatternGridControl.CopySelectedValuesToClipboard();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            olvPatternGridControl.PasteValuesFromClipboard();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            olvPatternGridControl.DeleteSelectedValues();
        }

        private void disableAutocalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked when Click runs, so the new state is copied
            // into the pattern and sent for each analog channel.
            stmFileData.DisableAutoCalibration = disableAutocalibrationToolStripMenuItem.Checked;
            for (int i = 0; i < UserSettings.AnalogChannels; i++)
            {
                stmFileData.SendAutocalibrationDisabled(stgDevice, i);
            }
            UpdateTitle();
        }

        private void tbComment_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke updates the pattern's comment and the modified mark in the title.
            stmFileData.Comment = tbComment.Text;
            UpdateTitle();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Window bounds and both splitter positions are saved for the constructor to restore
            // next time.
            UserSettings.DesktopBounds = DesktopBounds;
            UserSettings.Splitter1Distance = splitContainer1.SplitterDistance;
            UserSettings.Splitter2Distance = splitContainer2.SplitterDistance;
            UserSettings.Save();
        }

        private bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            // True if the rectangle overlaps any screen's working area, even by a single pixel.
            return Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(rect));
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var about = new About();
            Assembly cur_assembly = Assembly.GetExecutingAssembly();
            object[] cur_CustomAttributes = cur_assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            var version = cur_assembly.GetName().Version;

            if (cur_CustomAttributes.Length > 0)
            {
                var cur_CopyrightAttribute = (AssemblyCopyrightAttribute)cur_CustomAttributes[0];
                about.lblCopyright.Text = cur_CopyrightAttribute.Copyright ?? "";
            }

            if (version != null)
            {
                about.lblVersion.Text = versionString;
            }
            about.ShowDialog();
        }

        private void batchModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check mirrors the dialog's visibility through
            // BatchModeDialog_VisibleStatus, so clicking toggles between hiding and showing it.
            if (batchModeToolStripMenuItem.Checked)
            {
                batchModeDialog.Hide();
            }
            else
            {
                batchModeDialog.Show();
            }
        }

        private bool BatchModeDialog_Download(string filename)
        {
            if (!stgDevice.IsConnected())
            {
                return false;
            }
            // Batch downloads always go to segment 0.
            return DeserializeAndSendStmFileData(0, filename);
        }

        private void BatchModeDialog_StartTrigger()
        {
            if (!stgDevice.IsConnected())
            {
                return;
            }
            // Mask 1 starts trigger 0 alone, the trigger the poll handler reports to the batch
            // dialog.
            stgDevice.SendStart(1);
        }

        private void BatchModeDialog_StopTrigger()
        {
            if (!stgDevice.IsConnected())
            {
                return;
            }
            stgDevice.SendStop(1);
        }

        private void BatchModeDialog_VisibleStatus(bool isVisible)
        {
            batchModeToolStripMenuItem.Checked = isVisible;
        }


        /// <summary>
        /// Opens a separate connection to the chosen device to check for and offer firmware
        /// updates, then closes it; with ifneeded false the update dialog appears whatever the
        /// check would say.
        /// </summary>
        private void ShowFirmwareUpdateBaseHardware(bool ifneeded)
        {
            // This local hides the stgDevice field, which stays unconnected during the check.
            CBranelorUsbNet stgDevice = new CBranelorUsbNet();
            uint ret = stgDevice.Connect(cbDeviceList.SelectedItem as CBranelorUsbListEntryNet, uint.MaxValue);
            if (ret == 0)
            {
                string firmwarePath = GetFirmwarePath();

                using (var firmWareUpdate = new Branelor.UsbUpdateNetDll.CheckForFirmwareUpdate(stgDevice))
                {
                    firmWareUpdate.SetFirmwarePath(firmwarePath);
                    try
                    {
                        firmWareUpdate.GetNewFirmwareFromIniFile();
                        if (!ifneeded || firmWareUpdate.CheckFirmwareUpdateNeeded())
                        {
                            firmWareUpdate.ShowAllButton = true;
                            firmWareUpdate.DoFirmwareUpdate(false);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Check errors are shown as a warning and the caller then goes on to
                        // connect.
                        MessageBox.Show(exception.ToString(), "Firmware update check failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                stgDevice.Disconnect();
            }
            else
            {
                // A failed connect shows the library's error text for the returned code.
                MessageBox.Show(CBranelorUsbNet.GetErrorText(ret));
            }
        }

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        internal string GetFirmwarePath()
        {
            // The default folder is "Firmware" next to the executable; a -m path given on the
            // command line replaces it.
            string exePath = Path.GetDirectoryName(Application.ExecutablePath) ?? "";
            string firmwarePath = Path.Combine(exePath, "Firmware");
            if (FirmwarePath != null)
            {
                firmwarePath = FirmwarePath;
            }
            return firmwarePath;
        }

        private void ParseCommandLine()
        {
            // Index 0 holds the program path and is skipped; "-m" takes the next argument as
            // FirmwarePath, a trailing "-m" with nothing after it is ignored, and any other
            // argument is passed over.
            string[] commandLine = Environment.GetCommandLineArgs();
            for (int i = 1; commandLine.Length > i; i++)
            {
                switch (commandLine[i])
                {
                    case "-m":
                        i++;
                        if (commandLine.Length > i)
                        {
                            FirmwarePath = commandLine[i];
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void toolStripMenuItemDarkMode_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked, so the new state is sent as it stands.
            stgDevice.SetDarkmode(toolStripMenuItemDarkMode.Checked);
        }

        private void SetMultiFileSegmentsEqually(int segments)
        {
            // Splits total device memory into equal segments with integer division, so any
            // remainder is unused; for example 1000003 units over 4 files gives four segments of
            // 250000.
            uint[] segmentList = Enumerable.Repeat(stgDevice.GetTotalMemory() / (uint)segments, segments).ToArray();
            stgDevice.SegmentDefine(segmentList);
        }

        private void DownloadFiles(string[] listOfFiles)
        {
            // One segment per list entry, empty names included, so segment numbers match list
            // positions.
            SetMultiFileSegmentsEqually(listOfFiles.Length);
            string failed = string.Empty;
            for (int i = 0; i < listOfFiles.Length; i++)
            {
                // Only named files that fail are reported; for {"a.stm", "", "b.stm"} three
                // segments are defined and segment 1 is skipped without a message.
                if (!DeserializeAndSendStmFileData(i, listOfFiles[i]) && !string.IsNullOrEmpty(listOfFiles[i]))
                    failed += listOfFiles[i] + "\n";
            }
            // Named files that could not be read or sent are reported together.
            if (failed != string.Empty)
                MessageBox.Show("Not downloaded:\n" + failed, "Download failed");
        }
    }
}
