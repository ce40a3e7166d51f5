/*
 * Runs the firmware-update library against simulated USB devices. Each test connects through
 * Check, which builds a CheckForFirmwareUpdate on a firmware folder and loads that folder's ini
 * list. It then drives the UpdateDialog or the headstage prep dialog through the Answer helpers,
 * which act on a dialog once a readiness predicate holds. Private dialog state is read by field
 * name with Get, so renaming a control field breaks these tests. The IniFileHandler tests work on
 * temp files alone.
 */
using System.Globalization;
using Branelor.Usb;
using Branelor.UsbUpdateNetDll;
using static Branelor.UsbUpdateNetDll.BranelorUsbUpdateTools;
using static PeltaTix.Tests.TestSupport;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The firmware-update library: CheckForFirmwareUpdate with its UpdateDialog, the W2100
    /// headstage dialog, IniFileHandler, then the rules they rest on.
    /// </summary>
    public class LibraryTests
    {
        public LibraryTests()
        {
            // The simulated devices are static, so each test starts from reset versions; otherwise
            // a flash in one test would change what the next one reads.
            SimulatedDevice.Reset();
            StartWatchdog();
        }

        /// <summary>
        /// Single throws when no device, or more than one device, carries the name, so a mistyped
        /// name fails at once.
        /// </summary>
        private static SimulatedDevice Sim(string name) => SimulatedDevice.All.Single(d => d.DeviceName == name);

        /// <summary>
        /// Connects to the simulated device and reads the folder's firmware list, as a caller does.
        /// </summary>
        private static CheckForFirmwareUpdate Check(string name, string folder = null)
        {
            // W2100 names get the CMeaUSBDeviceNet subclass because the headstage tests cast
            // GetDevice() to that type; every other name uses the base class.
            CBranelorUsbNet device = name.StartsWith("W2100") ? new CMeaUSBDeviceNet() : new CBranelorUsbNet();
            // The test expects 0 from Connect, so a failed connection stops here before any
            // version is read.
            Assert.Equal(0u, device.Connect(Sim(name).Entry));
            var check = new CheckForFirmwareUpdate(device);
            // The path must be set before GetNewFirmwareFromIniFile, since the list is read from
            // this folder; when no folder is given, the shared FirmwareFolder is used.
            check.SetFirmwarePath(folder ?? FirmwareFolder);
            check.GetNewFirmwareFromIniFile();
            return check;
        }

        /// <summary>
        /// A firmware folder of the test's own: BranelorUsbUpdate.ini and the named files.
        /// </summary>
        private static string Folder(string ini, params (string Name, string Text)[] files)
        {
            // The folder is taken from a fresh temp file path, and the ini and every image file
            // are written side by side in it.
            var folder = Path.GetDirectoryName(TempFile("BranelorUsbUpdate.ini"));
            File.WriteAllText(Path.Combine(folder, "BranelorUsbUpdate.ini"), ini);
            foreach (var (name, text) in files)
                File.WriteAllText(Path.Combine(folder, name), text);
            return folder;
        }

        /// <summary>
        /// Builds a minimal image: a header line, then destination and version keys, e.g.
        /// destination FIRM_USB_MAIN and version "3.08".
        /// </summary>
        private static string Image(string destination, string version) =>
            "BranelorFirmware\ndestination = " + destination + "\nversion = " + version + "\n";

        /// <summary>
        /// Used as a readiness predicate: the dialog counts as ready once its private firmwareLines
        /// array exists.
        /// </summary>
        private static bool Listed(UpdateDialog dialog) => Get<Array>(dialog, "firmwareLines") != null;

        private static object[] Rows(UpdateDialog dialog) => Get<Array>(dialog, "firmwareLines").Cast<object>().ToArray();

        /// <summary>
        /// Joins only the visible, non-empty labels in a fixed order, e.g. "Main firmware 3.05 New:
        /// 3.07". Labels that are hidden after a flash drop out, which gives "Main firmware 3.07 Up
        /// to date!".
        /// </summary>
        private static string RowText(object row) =>
            string.Join(" ", new[] { "lbDestination", "lbCurrentVersion", "lbNew", "lbNewVersion", "lbUpdateStatus" }
                .Select(name => Get<Label>(row, name)).Where(l => l.Visible && l.Text != "").Select(l => l.Text));

        /// <summary>
        /// A row is found by its destination label, which shows the ini description ("Main" in
        /// lists built by Folder).
        /// </summary>
        private static object Row(UpdateDialog dialog, string destination) =>
            Rows(dialog).Single(r => Get<Label>(r, "lbDestination").Text == destination);

        [Fact]
        public void OutdatedFirmwareIsFlashedFromItsRowOrAutomatically()
        {
            string before = null, after = null, refusal = null;
            bool openDuringUpdate = false;
            using (var check = Check("STG 2004 Sim"))
            {
                // The simulated main firmware is 3.05 and the folder offers 3.07, so an update is
                // needed.
                Assert.True(check.CheckFirmwareUpdateNeeded());
                Answer<UpdateDialog>(dialog =>
                {
                    var main = Row(dialog, "Main firmware");
                    before = RowText(main);
                    // The flash reports its first status while it runs: closing is refused then.
                    var status = Get<Label>(dialog, "lbStatus");
                    // The handler removes itself first, so only the first status change tries to
                    // close; later status updates during the flash leave the dialog alone.
                    EventHandler closeOnce = null;
                    closeOnce = (_, _) =>
                    {
                        status.TextChanged -= closeOnce;
                        // The answer to the refusal box is queued before Close, because that box
                        // is shown modally inside Close.
                        AnswerMessageBox(DialogResult.OK, text => refusal = text);
                        dialog.Close();
                        // Read right after Close: the dialog still being visible shows that the
                        // close was refused while the flash ran.
                        openDuringUpdate = dialog.Visible;
                    };
                    status.TextChanged += closeOnce;
                    Get<Button>(main, "btUpdate").PerformClick();
                    // WaitFor blocks until the row reads "Up to date!", so the after text is taken
                    // only once the flash is done.
                    WaitFor(() => Get<Label>(main, "lbNew").Text == "Up to date!");
                    after = RowText(main);
                    Get<Button>(dialog, "btOk").PerformClick();
                }, Listed);

                // DoFirmwareUpdate shows the dialog modally and returns only when btOk closes it,
                // so the Answer above must be registered first. With false, a row is flashed only
                // when its button is clicked.
                check.DoFirmwareUpdate(false);
            }

            Assert.Equal("Main firmware 3.05 New: 3.07", before);
            Assert.Equal("Main firmware 3.07 Up to date!", after);
            // The simulated device's stored version shows that the flash reached the device, not
            // just the row label.
            Assert.Equal(SimulatedDevice.Version(3, 7), Sim("STG 2004 Sim").Firmware[CFirmwareDestinationNet.FIRM_USB_MAIN]);
            Assert.Contains("could not be closed during running update", refusal);
            Assert.True(openDuringUpdate);

            // Automatic mode flashes every outdated part, here two, without a click.
            var folder = Folder("[0x2004]\nname=STG 2004 Sim\nFIRM_USB_MAIN=main.bfw,Main\nFIRM_FPGA=fpga.bfw,FPGA\n",
                ("main.bfw", Image("FIRM_USB_MAIN", "3.08")), ("fpga.bfw", Image("FIRM_FPGA", "2.02")));
            string status = null, rows = null;
            using (var check = Check("STG 2004 Sim", folder))
            {
                Answer<UpdateDialog>(dialog =>
                {
                    status = Get<Label>(dialog, "lbStatus").Text;
                    rows = string.Join("|", new[] { "Main", "FPGA" }.Select(d => RowText(Row(dialog, d))));
                    Get<Button>(dialog, "btOk").PerformClick();
                }, dialog => Get<Label>(dialog, "lbStatus").Text == "Upgrade finished" || Get<Button>(dialog, "btOk").DialogResult == DialogResult.Cancel);

                // With true, every outdated row is flashed without a click.
                check.DoFirmwareUpdate(true);
            }

            Assert.Equal("Upgrade finished", status);
            // After an automatic flash, each row shows its new version, "Up to date!" and the
            // status "OK".
            Assert.Equal("Main 3.08 Up to date! OK|FPGA 2.02 Up to date! OK", rows);
            Assert.Equal(SimulatedDevice.Version(2, 2), Sim("STG 2004 Sim").Firmware[CFirmwareDestinationNet.FIRM_FPGA]);
        }

        [Fact]
        public void HeadstageDialogListsStatesAndUpdatesOnlyTheSelectedHeadstage()
        {
            string[] listed = null, offered = null;
            Color[] colors = null;
            string afterUpdate = null, noneSelected = null;
            // The check itself is handed to the dialog as its update handler.
            using (var check = Check("W2100 Sim"))
            using (var dialog = new W2100HSFirmwareUpdatePrepDlg(check))
            {
                Answer<W2100HSFirmwareUpdatePrepDlg>(shown =>
                {
                    try
                    {
                        var list = Get<ListBox>(shown, "lbHeadstages");
                        listed = list.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                        // ListColors runs parallel to the list items, one color per headstage.
                        colors = Get<List<Color>>(shown, "ListColors").ToArray();
                        // ID 0078 is the headstage whose only offered row is the headstage
                        // firmware, 1.02 to 1.06.
                        int index = Array.FindIndex(listed, t => t.StartsWith("ID 0078"));
                        list.SetSelected(index, true);
                        // Selecting a headstage and clicking Ok opens an UpdateDialog for that
                        // headstage alone, so its answer is queued before the click.
                        Answer<UpdateDialog>(update =>
                        {
                            offered = Rows(update).Select(RowText).ToArray();
                            Get<Button>(Rows(update)[0], "btUpdate").PerformClick();
                            Get<Button>(update, "btOk").PerformClick();
                        }, Listed);
                        Click(shown, "btFirmwareUpdateOk");
                        // The item text is read again after the update to show that its state was
                        // refreshed.
                        afterUpdate = list.Items[index].ToString();

                        // The selection is not kept after the update, so a second Ok shows the
                        // no-selection message, which is answered here.
                        AnswerMessageBox(DialogResult.OK, text => noneSelected = text);
                        Click(shown, "btFirmwareUpdateOk");
                    }
                    finally
                    {
                        // Closing in finally lets ShowDialog return even when a step above throws,
                        // so no modal dialog is left open.
                        shown.Close();
                    }
                }, shown => Get<ListBox>(shown, "lbHeadstages").Items.Count > 0 && Get<Button>(shown, "btFirmwareUpdateOk").Enabled);

                dialog.ShowDialog();
            }

            // One line per simulated headstage, in ID order, each with its state in parentheses.
            Assert.Equal(new[]
            {
                "ID 0011 Type 0100 (firmware update needed)",
                "ID 0023 Type 0500 (wrong firmware type, update needed)",
                "ID 0034 Type 0002 (firmware update needed)",
                "ID 0045 Type 0402 (firmware up to date)",
                "ID 0056 Type 6000 (unknown)",
                "ID 0067 Type 0502 (firmware update needed)",
                "ID 0078 Type 0103 (firmware update needed)",
                "ID 0089 Type 6100 (wrong firmware type, update needed)",
            }, listed);
            // Colors follow the states: update needed is yellow, wrong type is orange, up to date
            // is lime; the unknown entry's color is not checked.
            Assert.Equal(new[] { Color.Yellow, Color.Orange, Color.Lime }, new[] { colors[0], colors[1], colors[3] });
            Assert.Equal(new[] { "Headstage 1.02 New: 1.06" }, offered);
            Assert.Equal("ID 0078 Type 0103 (firmware up to date)", afterUpdate);
            // The headstage with ID 0x78 now holds 1.06, so the flash reached the selected
            // headstage only.
            Assert.Equal(SimulatedDevice.Version(1, 6), ((SimulatedW2100)Sim("W2100 Sim")).Headstages.Single(h => h.IdType.ID == 0x78).Firmware[CFirmwareDestinationNet.FIRM_HEADSTAGE]);
            Assert.Contains("No headstage selected or headstage does not respond!", noneSelected);
        }

        /// <summary>
        /// Hands the headstage dialog the check's device and folder, noting each time the dialog
        /// looks up the folder, in the middle of filling its list, whether a click could reach
        /// Refresh or Cancel.
        /// </summary>
        private class FillWatcher(CheckForFirmwareUpdate check, Func<bool> clickable) : IUpdateHandler
        {
            /// <summary>
            /// Once any lookup saw a button enabled, this stays true.
            /// </summary>
            public bool Clickable;
            public event PrepareForFirmwareUpdate PrepareForFirmwareUpdateEvent;
            public event Update UpdateEvent;
            public event PrepareDialog PrepareDialogEvent;
            public event OverwriteFirmwareEntry OverwriteFirmwareEntryEvent;
            /// <summary>
            /// GetPath serves as a probe: each time the dialog asks for the folder, the Refresh and
            /// Cancel buttons are sampled.
            /// </summary>
            public string GetPath() { Clickable |= clickable(); return check.GetPath(); }
            public CBranelorUsbNet GetDevice() => check.GetDevice();
            public FirmwareCodeListDictionary GetFirmwareListDictionary() => check.GetFirmwareListDictionary();
            /// <summary>
            /// The remaining members do nothing, because only the folder lookups are watched here.
            /// </summary>
            public void PrepareForFirmwareUpdateEventHandler(bool prepare) { }
            public void PrepareDialogEventHandler(Form dlg) { }
            public void UpdateDictionary() { }
            public void UpdateNewFirmwareFromIniFile() { }
        }

        [Fact]
        public void HeadstageListCannotBeRefreshedOrClosedWhileItFills()
        {
            using var check = Check("W2100 Sim");
            W2100HSFirmwareUpdatePrepDlg dialog = null;
            // The lambda captures the variable dialog, which is assigned in the using below, so at
            // call time it reads the constructed dialog.
            var watcher = new FillWatcher(check, () => Get<Button>(dialog, "btRefresh").Enabled || Get<Button>(dialog, "btFirmwareUpdateCancel").Enabled);
            using (dialog = new W2100HSFirmwareUpdatePrepDlg(watcher))
            {
                Answer<W2100HSFirmwareUpdatePrepDlg>(shown =>
                {
                    // Refresh fills the list again, giving a second fill to watch.
                    Click(shown, "btRefresh");
                    shown.Close();
                }, shown => Get<Button>(shown, "btFirmwareUpdateOk").Enabled);
                dialog.ShowDialog();
            }

            Assert.False(watcher.Clickable);
        }

        [Fact]
        public void IniFileIsWrittenAndReadBack()
        {
            var path = TempFile("settings.ini");
            var ini = new IniFileHandler(path);
            ini.SetValue("Device", "Name", "STG 2004");
            ini.SetInt("Device", "Channels", 4);
            ini.SetBool("Options", "Dark", true);
            ini.SetValue("Options", "Unit", "µA");
            ini.Save();
            var latin = TempFile("latin.ini");
            // A second copy is saved in ISO-8859-1, to check that µ is written in the encoding
            // asked for.
            ini.Save(latin, System.Text.Encoding.GetEncoding(28591));

            // A new handler reads the file back from disk, not from the first handler's memory.
            var again = new IniFileHandler(path);

            // Sections come back in the order they were first set.
            Assert.Equal(new[] { "Device", "Options" }, again.SectionNames);
            Assert.Equal("STG 2004", again.GetString("Device", "Name", null));
            Assert.Equal(4, again.GetInt("Device", "Channels", 0));
            Assert.True(again.GetBool("Options", "Dark", false));
            Assert.Equal("µA", again.GetString("Options", "Unit", null));
            Assert.Contains("Unit=µA", File.ReadAllText(latin, System.Text.Encoding.GetEncoding(28591)));
        }

        [Theory]
        [InlineData("3.07", true, true)]
        [InlineData("3.05", true, false)]   // the device is not older
        [InlineData(null, true, false)]     // not a firmware file
        [InlineData("3.07", false, false)]  // the device's version cannot be read
        public void UpdateIsNeededOnlyForAValidFileNewerThanTheReadableVersion(string fileVersion, bool connected, bool needed)
        {
            var folder = Folder("[0x2004]\nname=STG 2004 Sim\nFIRM_USB_MAIN=main.bfw\n",
                ("main.bfw", fileVersion == null ? "not a firmware file" : Image("FIRM_USB_MAIN", fileVersion)));
            using var check = Check("STG 2004 Sim", folder);
            // The first call runs while still connected, so the disconnected row shows that a
            // version read earlier does not carry over.
            check.CheckFirmwareUpdateNeeded();
            if (!connected)
                check.GetDevice().Disconnect();

            Assert.Equal(needed, check.CheckFirmwareUpdateNeeded());
        }

        [Fact]
        public void EntriesHiddenByTheOverwriteEventAreNotCountedAndNeedNoUpdate()
        {
            using var check = Check("STG 2004 Sim");
            // The handler clears show for the main entry only; the check raises this event for
            // each entry it lists.
            OverwriteFirmwareEntry hideMain = (handler, entry) =>
            {
                if (entry.destinationcode == CFirmwareDestinationNet.FIRM_USB_MAIN)
                    entry.show = false;
            };
            check.OverwriteFirmwareEntryEvent += hideMain;
            var list = check.GetFirmwareListDictionary();

            Assert.False(check.CheckFirmwareUpdateNeeded());
            // ShowCount counts only the shown entries, so hiding one drops it by 1.
            Assert.Equal(list.Count - 1, list.ShowCount);

            check.OverwriteFirmwareEntryEvent -= hideMain;

            // Once the handler is removed, main is shown and counted again, so the entries are
            // evaluated afresh on each call.
            Assert.True(check.CheckFirmwareUpdateNeeded());
            Assert.Equal(list.Count, list.ShowCount);
        }

        [Theory]
        [InlineData("STG 2004 Sim", "stg2004_main_3_07.bfw")]  // [0x2004#0x0200] before [0x2004]
        [InlineData("STG 3008-FA Sim", "stg3008_main_4_02.bfw")] // revision 0x0100 has no section: [0x3008]
        public void TheSectionOfProductAndRevisionComesBeforeThatOfTheProduct(string device, string mainFile)
        {
            using var check = Check(device);

            // For the 2004 device, the product-and-revision section wins; the 3008 device falls
            // back to the product section.
            Assert.Equal(mainFile, check.GetFirmwareListDictionary()[CFirmwareDestinationNet.FIRM_USB_MAIN].filename);
        }

        [Theory]
        [InlineData(0x0034u, "FIRM_POWERSTAGE 1.00/1.02 update", FirmwareHSUpdateNeededEnum.UpdateNeeded)]  // PIC type 0: power stage
        [InlineData(0x0067u, "FIRM_PUMPMODULE 1.08/2.00 update", FirmwareHSUpdateNeededEnum.UpdateNeeded)]  // PIC type 0: pump module
        [InlineData(0x0078u, "FIRM_HEADSTAGE 1.02/1.06 update", FirmwareHSUpdateNeededEnum.UpdateNeeded)]   // PIC type 0: headstage
        [InlineData(0x0011u, "FIRM_HEADSTAGE 1.04/1.06 update|FIRM_HEADSTAGE_WRITE 2.01/2.01", FirmwareHSUpdateNeededEnum.UpdateNeeded)]  // PIC type 1, FPGA type matches
        [InlineData(0x0023u, "FIRM_HEADSTAGE 1.05/1.06 update|FIRM_HEADSTAGE_WRITE 2.01/0.00 overwrite|FIRM_HSCLOUD 0.00/3.00 update", FirmwareHSUpdateNeededEnum.WrongFirmwareType)]  // PIC type 1, FPGA type does not match
        [InlineData(0x0045u, "FIRM_PUMPMODULE 2.00/2.00", FirmwareHSUpdateNeededEnum.UpToDate)]  // PIC type 3 matches
        [InlineData(0x0089u, "FIRM_POWERSTAGE 1.00/0.00 overwrite|FIRM_IC 0.00/1.01 update", FirmwareHSUpdateNeededEnum.WrongFirmwareType)]  // PIC type 2 does not match
        public void HeadstageFirmwareIsChosenByPicAndFpgaType(uint id, string shown, FirmwareHSUpdateNeededEnum state)
        {
            using var check = Check("W2100 Sim");
            var device = (CMeaUSBDeviceNet)check.GetDevice();
            // SelectHeadstage chooses which headstage the following reads address.
            new CW2100_FunctionNet(device).SelectHeadstage(id);

            // The static tool reports the state for the selected headstage from the folder's
            // images.
            Assert.Equal(state, GetFirmwareHSUpdateNeeded(device, FirmwareFolder));

            // The dialog's static handler rewrites the entries for the selected headstage's type,
            // and UpdateDictionary applies it to the list.
            check.OverwriteFirmwareEntryEvent += W2100HSFirmwareUpdatePrepDlg.Update_OverwriteFirmwareEntryEvent;
            check.UpdateDictionary();
            // Each shown entry is printed as destination, device/file version and a flag;
            // overwrite is reported ahead of update.
            Assert.Equal(shown, string.Join("|", check.GetFirmwareListDictionary().Values.Where(e => e.show).OrderBy(e => e.destinationcode)
                .Select(e => e.destinationcode + " " + DriverVersionNet.FormatVersion(e.version) + "/" + DriverVersionNet.FormatVersion(e.fileversion)
                    + (e.overwrite_updateneeded ? " overwrite" : e.updateneeded ? " update" : ""))));
        }

        [Fact]
        public void CommentsBlankLinesKeysBeforeTheFirstHeaderAndRepeatedKeysAreRead()
        {
            var path = TempFile("list.ini");
            // CRLF lines with comments (including indented ones), a key before any header, blank
            // lines, a repeated key, a commented-out copy and a value containing a semicolon.
            File.WriteAllText(path, "; list\r\nloose=1\r\n\r\n  ; indented\r\n[Main]\r\n\r\nfile = a.bfw\r\n;file=hidden.bfw\r\nfile=b.bfw\r\nname=x;y\r\n");

            var ini = new IniFileHandler(path);

            // A key that comes before the first header lands in the section named "".
            Assert.Equal(new[] { "", "Main" }, ini.SectionNames);
            Assert.Equal("1", ini.GetString("", "loose", null));
            Assert.Equal(new[] { "file", "name" }, ini.KeyNames("Main"));
            // Repeated keys are joined with commas, the commented copy is skipped, and spaces
            // around = are trimmed.
            Assert.Equal("a.bfw,b.bfw", ini.GetString("Main", "file", null));
            // A semicolon inside a value is kept as part of the value.
            Assert.Equal("x;y", ini.GetString("Main", "name", null));
        }

        [Fact]
        public void EmptyValuesAreNotSaved()
        {
            var path = TempFile("empty.ini");
            var ini = new IniFileHandler(path);
            ini.SetValue("S", "kept", "1");
            ini.SetValue("S", "empty", "");
            ini.SetValue("S", "none", null);

            ini.Save();

            // Empty and null values are both left out of the file; line endings are normalized
            // before comparing.
            Assert.Equal("[S]\nkept=1\n", File.ReadAllText(path).Replace("\r\n", "\n"));
        }

        [Theory]
        [InlineData("en-US", "13,5")]
        [InlineData("de-DE", "13.5")]
        public void ADoubleWithTheOtherDecimalSeparatorIsRead(string culture, string text)
        {
            var path = TempFile("double.ini");
            File.WriteAllText(path, "[S]\nx=" + text + "\n");
            var saved = CultureInfo.CurrentCulture;
            try
            {
                // Each culture reads the separator it does not use itself: a comma under en-US and
                // a dot under de-DE both give 13.5.
                CultureInfo.CurrentCulture = new CultureInfo(culture);
                Assert.Equal(13.5, new IniFileHandler(path).GetDouble("S", "x", 0));
            }
            finally
            {
                // CurrentCulture is set per thread, so it is restored for the tests that run next
                // on this thread.
                CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
