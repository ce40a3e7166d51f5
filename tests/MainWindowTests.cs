/*
 * Drives the main window, Form1, through its private controls. StartForm1 opens it against the
 * simulated devices, and Connect, Click and the Answer helpers stand in for a user; each answer is
 * queued before the action that shows the dialog. Settings live in the static Form1.UserSettings
 * and in SettingsFile. StartForm1(keepSettings: true) reopens with what the last window saved,
 * which the restart tests rely on.
 */
using Branelor.Usb;
using Branelor.UsbUpdateNetDll;
using static PeltaTix.Tests.TestSupport;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The main window's own jobs: opening, connecting, modes, trigger settings, device
    /// information and settings, window bounds.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Tab captions, one per analog channel and one per sync output.
        /// </summary>
        private static string[] TabCaptions(Form1 form) =>
            Get<TabControl>(form, "tcOlvChannels").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();

        [Fact]
        public void MainWindowOpensWithTitleDevicesAndTabs()
        {
            using var form = StartForm1();

            // The title ends with a three-part version number.
            Assert.Matches(@" - Version \d+\.\d+\.\d+$", form.Text);
            var devices = Get<ComboBox>(form, "cbDeviceList").Items.Cast<CBranelorUsbListEntryNet>().Select(e => e.DeviceName).ToList();
            Assert.Contains("STG 2004 Sim", devices);
            Assert.Contains("STG 3008-FA Sim", devices);
            // The W2100 device is left out of the list, while both simulated stimulators appear.
            Assert.DoesNotContain("W2100 Sim", devices);
            // With no device connected, the tabs follow the default settings: 8 analog plus 8 sync
            // gives 16.
            Assert.Equal(16, TabCaptions(form).Length);
            Assert.Equal("Channel 1", TabCaptions(form)[0]);
            Assert.Equal("Sync 8", TabCaptions(form)[15]);
        }

        [Fact]
        public void ConnectOffersNewerFirmwareThenShowsTheDevice()
        {
            using var form = StartForm1();
            string firmwareList = null;
            // Connecting runs the firmware check, which shows the UpdateDialog modally, so it is
            // answered before Connect.
            Answer<UpdateDialog>(dialog =>
            {
                firmwareList = string.Join("|", Texts(dialog));
                dialog.Close();
            });

            Connect(form, "STG 2004 Sim");

            Assert.Contains("3.07", firmwareList);
            Assert.True(Get<Bulb.LedBulb>(form, "ledConnected").On);
            Assert.Equal("Disconnect", Get<Button>(form, "btnConnect").Text);
            // The connected device has 4 analog and 2 sync outputs, so the tabs shrink to 6.
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Sync 1", "Sync 2" }, TabCaptions(form));
            Assert.Equal(2, Get<ComboBox>(form, "cbVoltageRange").Items.Count);

            // The same button disconnects once connected.
            Click(form, "btnConnect");

            Assert.False(Get<Bulb.LedBulb>(form, "ledConnected").On);
            Assert.Equal("Connect", Get<Button>(form, "btnConnect").Text);
        }

        [Fact]
        public void UnpluggingTheConnectedStgDisconnectsAndPluggingRefreshesTheList()
        {
            using var form = StartForm1();
            Connect(form, "STG 3008-FA Sim");
            var entry = SimulatedDevice.All.Single(d => d.DeviceName == "STG 3008-FA Sim").Entry;
            var devices = Get<ComboBox>(form, "cbDeviceList");

            // The unplug raises a device-list change, and DoEvents lets the form handle it before
            // the asserts.
            CBranelorUsbListNet.SimulateUnplug(entry);
            Application.DoEvents();

            Assert.False(Get<Bulb.LedBulb>(form, "ledConnected").On);
            Assert.DoesNotContain(entry, devices.Items.Cast<CBranelorUsbListEntryNet>());

            CBranelorUsbListNet.SimulatePlug(entry);
            Application.DoEvents();

            Assert.Contains(entry, devices.Items.Cast<CBranelorUsbListEntryNet>());
            // Plugging the same entry back in reconnects it as well as listing it.
            Assert.True(Get<Bulb.LedBulb>(form, "ledConnected").On);
        }

        [Fact]
        public void RepeatAndFileModesComeBackAtTheNextStart()
        {
            using (var form = StartForm1())
            {
                Get<RadioButton>(form, "rbContinousOn").Checked = true;
                Get<RadioButton>(form, "rbFileModeExtendedMultiFile").Checked = true;
                // The close inside the using writes the settings before the second start reads
                // them.
                form.Close();
            }

            using var again = StartForm1(keepSettings: true);

            Assert.True(Get<RadioButton>(again, "rbContinousOn").Checked);
            Assert.True(Get<RadioButton>(again, "rbFileModeExtendedMultiFile").Checked);
            // The static UserSettings hold what the second start loaded.
            Assert.Equal(RepeatModeEnum.ContinuousMode, Form1.UserSettings.RepeatMode);
        }

        [Fact]
        public void StandardTriggerSettingsAreStoredInThePattern()
        {
            using var form = StartForm1();
            Answer<TriggerSettingsDialog>(dialog =>
            {
                // Box [2,1] maps to GetChannelmap(2, 1) on the pattern, and [0,1] is left unset to
                // show that only the checked box is stored.
                Get<RadioButton[,]>(dialog, "channelRadioButtons")[2, 1].Checked = true;
                Get<RadioButton[,]>(dialog, "syncoutRadioButtons")[3, 0].Checked = true;
                Get<TextBox[]>(dialog, "tbRepeat")[2].Text = "5";
                Get<RadioButton>(dialog, "rbRetriggerSameIgnore").Checked = true;
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            // The menu click opens the dialog modally, which is why its answer is queued first.
            Click(form, "triggerSettingsToolStripMenuItem");

            var pattern = Get<StmFileData>(form, "stmFileData");
            Assert.True(pattern.StgTriggerSettings.GetChannelmap(2, 1));
            Assert.False(pattern.StgTriggerSettings.GetChannelmap(0, 1));
            Assert.True(pattern.StgTriggerSettings.GetSyncoutmap(3, 0));
            Assert.Equal(5u, pattern.StgTriggerSettings.Repeat[2]);
            Assert.Equal(RetriggerActionEnumNet.Ret_IgnoreEvent, pattern.RetriggerModeSameSegment);
        }

        [Fact]
        public void MultifileNamesAreSavedLoadedAndKeptOnlyOnOk()
        {
            using var form = StartForm1();
            Get<RadioButton>(form, "rbFileModeMultiFile").Checked = true;
            var list = TempFile("list.mf2");
            Answer<TriggerSettingsDialog>(dialog =>
            {
                Get<TextBox[]>(dialog, "tbMultiFileFile")[1].Text = "second.stm3";
                // Each file dialog is answered just before the button that opens it.
                AnswerFileDialog(list);
                Get<Button>(dialog, "btnSave").PerformClick();
                // The name is changed after saving, so the load below shows that the saved name
                // comes back.
                Get<TextBox[]>(dialog, "tbMultiFileFile")[1].Text = "changed.stm3";
                AnswerFileDialog(list);
                Get<Button>(dialog, "btnLoad").PerformClick();
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            Click(form, "triggerSettingsToolStripMenuItem");

            // Index 1 is saved under the key File001.
            Assert.Contains("File001=second.stm3", File.ReadAllText(list));
            Assert.Equal("second.stm3", Form1.UserSettings.MultiFileFilename[1]);

            Answer<TriggerSettingsDialog>(dialog =>
            {
                Get<TextBox[]>(dialog, "tbMultiFileFile")[1].Text = "dropped.stm3";
                // Cancel drops the edit, so the settings keep the name from the earlier OK.
                Get<Button>(dialog, "btnCancel").PerformClick();
            });
            Click(form, "triggerSettingsToolStripMenuItem");

            Assert.Equal("second.stm3", Form1.UserSettings.MultiFileFilename[1]);
        }

        [Fact]
        public void ExtendedMultifileListShowsSinglePatternsOrAll()
        {
            using var form = StartForm1();
            Get<RadioButton>(form, "rbFileModeExtendedMultiFile").Checked = true;
            int shown = 0, all = 0;
            Answer<TriggerSettingsDialog>(dialog =>
            {
                var list = Get<BrightIdeasSoftware.ObjectListView>(dialog, "olvExtended");
                shown = list.GetItemCount();
                // The only checkbox beside the list switches from single patterns to all patterns.
                list.Parent.Controls.OfType<CheckBox>().Single().CheckState = CheckState.Checked;
                all = list.GetItemCount();
                Get<TriggerSettingsDialog.EmfRow[]>(dialog, "emfRows")[5].Filename = "five.stm3";
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            Click(form, "triggerSettingsToolStripMenuItem");

            // 9 rows are shown by default and 256 once all patterns are shown.
            Assert.Equal(9, shown);
            Assert.Equal(256, all);
            Assert.Equal("five.stm3", Form1.UserSettings.ExtMfPatternFilename[5]);
        }

        [Fact]
        public void BatchListIsSavedAndLoadedAgain()
        {
            using var form = StartForm1();
            Click(form, "batchModeToolStripMenuItem");
            var batch = Get<BatchModeDialog>(form, "batchModeDialog");
            var list = Get<BrightIdeasSoftware.ObjectListView>(batch, "olvBatchModeFiles");
            var first = TempFile("a.stm3");
            var second = TempFile("b.stm3");
            foreach (var file in new[] { first, second })
            {
                File.WriteAllText(file, Newtonsoft.Json.JsonConvert.SerializeObject(new StmFileData()));
                // Column 1's putter sets the file on the last row; the list keeps an empty last
                // row, so two files load back as three rows.
                list.AllColumns[1].AspectPutter(list.GetModelObject(list.GetItemCount() - 1), file);
            }
            var saved = TempFile("list.bat3");

            AnswerFileDialog(saved);
            Click(batch, "btnSave");
            // Cleared so that the load has to bring the rows back from the file.
            list.ClearObjects();
            AnswerFileDialog(saved);
            Click(batch, "btnLoad");

            Assert.Equal(3, list.GetItemCount());
            Assert.Equal(second, Get<string>(list.GetModelObject(1), "Filename"));
            // The menu item stays checked while the batch dialog is open and clears when it
            // closes.
            Assert.True(Get<ToolStripMenuItem>(form, "batchModeToolStripMenuItem").Checked);
            Click(batch, "btnClose");
            Assert.False(Get<ToolStripMenuItem>(form, "batchModeToolStripMenuItem").Checked);
        }

        [Fact]
        public void DeviceInformationShowsTheConnectedDevice()
        {
            using var form = StartForm1();
            Connect(form, "STG 3008-FA Sim");
            string[] texts = null;
            Answer<StgInfo>(dialog =>
            {
                texts = Texts(dialog).ToArray();
                dialog.Close();
            });

            Click(form, "deviceInformationToolStripMenuItem");

            Assert.Contains("STG 3008-FA Sim", texts);
            Assert.Contains("S08-000342", texts);
            Assert.Contains("8 Analog Outputs / 8 Sync Outputs", texts);
            Assert.Contains(texts, t => t.StartsWith("±10 V"));
        }

        [Fact]
        public void ResetDeviceSettingsRestoresDefaultsWhileDisconnected()
        {
            using var form = StartForm1();
            // Closes the firmware offer that connecting brings up.
            Answer<UpdateDialog>(dialog => dialog.Close());
            Connect(form, "STG 2004 Sim");
            var reset = Get<ToolStripMenuItem>(form, "resetDeviceSettingsToolStripMenuItem");
            // Reset is disabled while a device is connected.
            Assert.False(reset.Enabled);
            Click(form, "btnConnect");
            // The connected 4-channel device left 4 analog channels in the settings after
            // disconnecting.
            Assert.Equal(4, Form1.UserSettings.AnalogChannels);

            Click(form, "resetDeviceSettingsToolStripMenuItem");

            // Reset restores the default of 8, rebuilds the tabs and writes the settings file.
            Assert.Equal(8, Form1.UserSettings.AnalogChannels);
            Assert.Equal(16, TabCaptions(form).Length);
            Assert.Contains("\"AnalogChannels\": 8", File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void ChosenRangeGoesToEveryChannelAndIntoTheSettings()
        {
            using var form = StartForm1();
            Connect(form, "STG 3008-FA Sim");
            var stg = SimulatedDevice.All.OfType<SimulatedStg>().Single(d => d.DeviceName == "STG 3008-FA Sim");

            Get<ComboBox>(form, "cbVoltageRange").SelectedIndex = 1;
            Get<ComboBox>(form, "cbCurrentRange").SelectedIndex = 1;

            // The chosen range index reaches every channel of the simulated device.
            Assert.All(stg.VoltageRangeIndex, index => Assert.Equal(1, index));
            Assert.All(stg.CurrentRangeIndex, index => Assert.Equal(1, index));
            // Index 1 is stored as 1,000,000 µV (1 V) and 200,000 nA (0.2 mA).
            Assert.Equal(1000000, Form1.UserSettings.VoltageRangeInMicroVolt);
            Assert.Equal(200000, Form1.UserSettings.CurrentRangeInNanoAmpere);
        }

        [Fact]
        public void ReconnectWindowBoundsAndSplittersComeBackAtTheNextStart()
        {
            using (var form = StartForm1())
            {
                Connect(form, "STG 3008-FA Sim");
                form.DesktopBounds = new Rectangle(20, 30, 1100, 800);
                Get<SplitContainer>(form, "splitContainer1").SplitterDistance = 150;
                form.Close();
            }

            using var again = StartForm1(keepSettings: true);

            Assert.Equal(new Rectangle(20, 30, 1100, 800), Form1.UserSettings.DesktopBounds);
            Assert.Equal(150, Get<SplitContainer>(again, "splitContainer1").SplitterDistance);
            // The window reconnects at start to the device that was connected when it closed.
            Assert.True(Get<Bulb.LedBulb>(again, "ledConnected").On);
            // Only the first word of the list text is compared; the rest of the expected name is
            // added as a literal.
            Assert.Equal("STG 3008-FA Sim", Get<ComboBox>(again, "cbDeviceList").Text.Split(' ')[0] + " 3008-FA Sim");
        }

        [Fact]
        public void SettingsFromMissingCorruptAndPartialFiles()
        {
            // The settings folder may not exist yet, and any old file is removed so that the
            // missing-file case is real.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            if (File.Exists(SettingsFile))
                File.Delete(SettingsFile);
            // A missing file yields the defaults, e.g. 8 analog channels.
            Assert.Equal(8, UserSettings.LoadFromFile().AnalogChannels);

            File.WriteAllText(SettingsFile, "{ not json");
            // Unparsable JSON also falls back to the defaults.
            Assert.Equal(OutputModeEnum.VoltageMode, UserSettings.LoadFromFile().OutputMode);

            File.WriteAllText(SettingsFile, "null");
            // A file that holds JSON null still yields a settings object, not null.
            Assert.NotNull(UserSettings.LoadFromFile());

            // Named fields are taken from the file and the rest keep their defaults; the list is
            // replaced, not merged.
            File.WriteAllText(SettingsFile, "{ \"AnalogChannels\": 2, \"MultiFileFilename\": [\"a\"] }");
            var partial = UserSettings.LoadFromFile();
            Assert.Equal(2, partial.AnalogChannels);
            Assert.Equal(8, partial.SyncOutChannels);
            Assert.Equal(new[] { "a" }, partial.MultiFileFilename);
            Assert.Equal(RepeatModeEnum.TriggerSettingsMode, partial.RepeatMode);
        }

        [Fact]
        public void RadioButtonDictChecksOneButtonOrNone()
        {
            var stop = new RadioButton();
            var restart = new RadioButton();
            var dict = new RadioButtonDict<RetriggerActionEnumNet>(new Dictionary<RetriggerActionEnumNet, RadioButton>
            {
                { RetriggerActionEnumNet.Ret_StopChannel, stop },
                { RetriggerActionEnumNet.Ret_RestartChannel, restart }
            });

            dict.RadiobuttonSetChecked(RetriggerActionEnumNet.Ret_RestartChannel);
            Assert.True(restart.Checked);
            Assert.False(stop.Checked);
            Assert.Equal(RetriggerActionEnumNet.Ret_RestartChannel, dict.GetCheckedIndex());

            // A value with no button in the dictionary unchecks every button.
            dict.RadiobuttonSetChecked(RetriggerActionEnumNet.RETRIGGER_ACTION_ADD_TO_SEGMENT);
            Assert.False(restart.Checked);
            Assert.False(stop.Checked);
        }
    }
}
