/*
 * Drives the main window through its pattern grid, menus and dialogs, then checks the pattern
 * model's rules directly. The UI tests find controls and private members by name through the
 * TestSupport helpers. They simulate clicks and key presses by calling the controls' protected
 * handlers, and after each step they pump the message loop with Application.DoEvents so the
 * handlers finish before the asserts. Patterns are built in memory with Row, written as JSON by
 * Save or WritePattern and loaded through the form's DeSerializeStm3; the device tests then read
 * back what reached the simulated device. Form1.UserSettings is static, so the model tests reset
 * it with Fresh before building data.
 */
using Branelor.Usb;
using BrightIdeasSoftware;
using Newtonsoft.Json;
using static PeltaTix.Tests.TestSupport;
using D = PeltaTix.DurationUnitEnum;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The jobs that run through the pattern model, then the rules they rest on.
    /// </summary>
    public class PatternTests
    {
        /// <summary>
        /// Device name that the hardware tests connect to and that Sim looks up; it must match
        /// exactly one simulated device.
        /// </summary>
        private const string Stg3008 = "STG 3008-FA Sim";

        /// <summary>
        /// Reads the form's stmFileData member afresh on each call, so tests call it again after
        /// New, open or import instead of keeping an old reference.
        /// </summary>
        private static StmFileData Data(Form1 form) => Get<StmFileData>(form, "stmFileData");

        /// <summary>
        /// One pattern list serves every channel and sync tab, so a reference taken before
        /// SelectTab shows the newly chosen tab afterwards, as the clone and paste tests rely on.
        /// </summary>
        private static ObjectListView Grid(Form1 form) =>
            Get<ObjectListView>(Get<OlvPatternGridControl>(form, "olvPatternGridControl"), "olvStgPattern");

        /// <summary>
        /// UserSettings is static and shared by every test, so the model tests start from a new
        /// instance rather than whatever an earlier test left behind.
        /// </summary>
        private static void Fresh() => Form1.UserSettings = new UserSettings();

        /// <summary>
        /// Single throws unless exactly one simulated device carries this name, so a missing or
        /// duplicated simulator fails the test here.
        /// </summary>
        private static SimulatedStg Sim() => SimulatedDevice.All.OfType<SimulatedStg>().Single(d => d.DeviceName == Stg3008);

        private static void SelectTab(Form1 form, string caption)
        {
            var tabs = Get<TabControl>(form, "tcOlvChannels");
            // Single throws when no tab, or more than one, has this caption.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == caption);
            // Lets the tab-change handlers run so the grid is bound to the chosen channel before
            // the next call touches it.
            Application.DoEvents();
        }

        /// <summary>
        /// Uses the named column's position in display order as the subitem index; a name that
        /// matches no column gives -1, which is out of range.
        /// </summary>
        private static ListViewItem.ListViewSubItem Cell(ObjectListView list, int row, string column) =>
            list.Items[row].SubItems[list.ColumnsInDisplayOrder.FindIndex(c => c.Name == column)];

        // Releases the mouse button over the cell, where the list acts on a click.
        private static void ClickCell(ObjectListView list, int row, string column, MouseButtons button = MouseButtons.Left)
        {
            var columns = list.ColumnsInDisplayOrder;
            var bounds = list.Items[row].GetBounds(ItemBoundsPortion.Entire);
            // The point sums the widths of every column shown before the target and adds 3 pixels,
            // and sits 2 pixels below the row's top, so it lands just inside the cell. Example:
            // two 40 and 60 pixel columns before the target, on a row whose left edge is 0, give x
            // = 103.
            var x = bounds.Left + columns.TakeWhile(c => c.Name != column).Sum(c => c.Width) + 3;
            // OnMouseUp is called directly with a click count of 1, so no real mouse or window
            // focus is needed.
            Call(list, "OnMouseUp", new MouseEventArgs(button, 1, x, bounds.Top + 2, 0));
            // Pumps messages so that an editor or menu opened by the click exists before the
            // caller looks for it.
            Application.DoEvents();
        }

        /// <summary>
        /// An active cell editor is hosted as a child control of the list. Null means no edit
        /// started, as for a read-only cell; two such children would throw.
        /// </summary>
        private static Control Editor(ObjectListView list) => list.Controls.Cast<Control>().SingleOrDefault(c => c is TextBox || c is ComboBox);

        // Clicks the cell, types the text into its editor (or picks that entry) and presses Enter.
        private static void Type(ObjectListView list, int row, string column, string text)
        {
            ClickCell(list, row, column);
            // Clicking a cell that opens no editor leaves this null, and the lines below then
            // throw.
            var editor = Editor(list);
            // FindStringExact returns -1 when no entry matches, which leaves the drop-down with
            // nothing selected instead of failing.
            if (editor is ComboBox box)
                box.SelectedIndex = box.FindStringExact(text);
            else
                editor.Text = text;
            // Enter ends the edit, so the model holds the new value only after this call and the
            // DoEvents that follows.
            Call(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        internal static void RightClickMenu(ObjectListView list, int row, string column, string item)
        {
            ContextMenuStrip menu = null;
            // The list passes the context menu it built for the cell in the event arguments; the
            // handler keeps it so one of its items can be clicked.
            EventHandler<CellRightClickEventArgs> grab = (_, e) => menu = e.MenuStrip;
            list.CellRightClick += grab;
            ClickCell(list, row, column, MouseButtons.Right);
            // Unsubscribes at once so later right-clicks don't replace the captured menu; if no
            // menu was offered, menu stays null and the next line throws.
            list.CellRightClick -= grab;
            // Single needs exactly one item with this text.
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            // Closes the menu after the click so it doesn't stay open into the next step.
            menu.Close();
            Application.DoEvents();
        }

        internal static void Select(ObjectListView list, params int[] rows)
        {
            // Selects exactly the listed indexes and clears every other row, so each call replaces
            // the previous selection; indexes past the list's end select nothing.
            foreach (ListViewItem item in list.Items)
                item.Selected = rows.Contains(item.Index);
            Application.DoEvents();
        }

        /// <summary>
        /// The three-element arrays hold one entry per phase. Only phase 0 is set; phases 1 and 2
        /// get value 0, unit 0 and the enum's zero member as time unit.
        /// </summary>
        private static PatternRow Row(ChannelOrSyncoutData channel, decimal amplitude, int unit, decimal duration, D durationUnit) =>
            new(channel) { Amplitude = [amplitude, 0, 0], AmplitudeUnit = [unit, 0, 0], Duration = [duration, 0, 0], DurationUnit = [durationUnit, 0, 0] };

        // A .stm3 file: channel 1 plays each step (mV, ms), sync 1 is on during the first.
        private static string WritePattern(string name, params (decimal mV, decimal ms)[] steps)
        {
            var data = new StmFileData();
            var channel = data.ChannelData[0];
            // A new StmFileData already holds rows, so channel 1 is cleared before the steps are
            // added, while sync 1's first row is replaced rather than added to.
            channel.PatternRows.Clear();
            foreach (var (mV, ms) in steps)
                channel.PatternRows.Add(Row(channel, mV, 0, ms, D.ms));
            // steps[0] needs at least one step, so an empty call throws here. Example: steps (1,
            // 1000) and (2, 500) give channel rows of 1 mV for 1000 ms and 2 mV for 500 ms, plus a
            // sync row that is on for 1000 ms.
            data.SyncoutData[0].PatternRows[0] = Row(data.SyncoutData[0], 1, 0, steps[0].ms, D.ms);
            return Save(data, name);
        }

        private static string Save(StmFileData data, string name)
        {
            var path = TempFile(name);
            // The file is the model as plain JSON, the form that DeSerializeStm3 reads back in the
            // loading tests.
            File.WriteAllText(path, JsonConvert.SerializeObject(data));
            return path;
        }

        /// <summary>
        /// Each point becomes its rounded amplitude in device units and its duration. For example,
        /// 1.5 V held for 2 ms gives "1500000:2000".
        /// </summary>
        private static string Points(ChannelOrSyncoutData channel) =>
            string.Join(",", channel.MakeDataPointsFromGrid(false).Select(p => Math.Round(p.Amplitude) + ":" + p.Duration));

        /// <summary>
        /// Edits go through the grid's cell editors and context menus, and each step is checked
        /// against the channel model behind the grid.
        /// </summary>
        [Fact]
        public void EditingTheGridTypesValuesUnitsTimesPulseFormsAndGroups()
        {
            using var form = StartForm1();
            var grid = Grid(form);
            var channel = Data(form).ChannelData[0];

            // Typed with a comma, the amplitude reaches the model as 1.5, as the first expected
            // point shows.
            Type(grid, 0, "AmplitudeValue0", "1,5");
            Type(grid, 0, "AmplitudeUnit0", "V");
            Type(grid, 0, "DurationValue0", "2");
            Type(grid, 0, "DurationUnit0", "ms");
            Type(grid, 1, "AmplitudeValue0", "-250");
            Type(grid, 1, "DurationValue0", "510");
            // A time of 510 in the second row's cell is flagged with a yellow background before it
            // is replaced by 500.
            Assert.Equal(Color.Yellow, Cell(grid, 1, "DurationValue0").BackColor);
            Type(grid, 1, "DurationValue0", "500");

            // Row 0 is 1.5 V for 2 ms, giving 1500000 for 2000. Row 1's -250 and 500 use the
            // default units, which give -250000 and 500, so a bare typed time is already in the
            // points' time unit.
            Assert.Equal("1500000:2000,-250000:500", Points(channel));
            // Filling the second row adds a third, empty row, and the total becomes 2000 + 500 =
            // 2500.
            Assert.Equal(3, grid.Items.Count);
            Assert.True(channel.PatternRows[2].IsEmpty());
            Assert.Equal(2500, channel.TotalTime);
            Assert.Equal((-250000m, 1500000m), (channel.MinChannelAmplitude, channel.MaxChannelAmplitude));
            // A trailing star in the title marks unsaved changes.
            Assert.EndsWith(" *", form.Text);

            // A sine greys all but its first phase, a ramp only the time of its second.
            Type(grid, 1, "PulseForm", "Sine");
            // The sine's second amplitude cell is blank and greyed, while a ramp shows it as 0 and
            // greys only its second time.
            Assert.Equal(("", Color.WhiteSmoke), (Cell(grid, 1, "AmplitudeValue1").Text, Cell(grid, 1, "AmplitudeValue1").BackColor));
            Type(grid, 1, "PulseForm", "Ramp");
            Assert.Equal("0", Cell(grid, 1, "AmplitudeValue1").Text);
            Assert.Equal(Color.WhiteSmoke, Cell(grid, 1, "DurationValue1").BackColor);
            Type(grid, 1, "PulseForm", "Rectangular");
            SelectTab(form, "Sync 1");
            // On a sync tab the amplitude cell takes On, which the model stores as 1.
            Type(grid, 0, "AmplitudeValue0", "On");
            Assert.Equal(1m, Data(form).SyncoutData[0].PatternRows[0].Amplitude[0]);
            SelectTab(form, "Channel 1");

            Select(grid, 0, 1);
            RightClickMenu(grid, 1, "GroupRepeat", "Group");
            // Grouping marks the first selected row with -1 and gives the last one the group
            // count, which is 0 until a count is typed.
            Assert.Equal(new[] { -1, 0 }, channel.PatternRows.Take(2).Select(r => r.GroupRepeat));
            Type(grid, 1, "GroupRepeat", "3");
            Type(grid, 0, "RowRepeat", "2");
            // Row 0 plays twice, and the group of rows 0 and 1 plays three times: (2000 × 2 + 500)
            // × 3 = 13500.
            Assert.Equal((2000 * 2 + 500) * 3, channel.TotalTime);
            Select(grid, 0, 1);
            // Ungrouping drops the group count, while row 0's repeat of 2 stays: 4500.
            RightClickMenu(grid, 0, "GroupRepeat", "Ungroup");
            Assert.Equal(2000 * 2 + 500, channel.TotalTime);
            // The unit menu changes only the unit, so the value 1.5 stays and the maximum falls
            // from 1.5 V to 1.5 mV, which is 1500 device units.
            RightClickMenu(grid, 0, "AmplitudeUnit0", "mV");
            Assert.Equal(1500m, channel.MaxChannelAmplitude);
        }

        /// <summary>
        /// Each menu action acts on the selected grid rows; the final value of each row's first
        /// amplitude is checked after every action.
        /// </summary>
        [Fact]
        public void CutCopyPasteAndDeleteRowsThroughTheEditMenu()
        {
            using var form = StartForm1();
            var grid = Grid(form);
            var data = Data(form);
            Type(grid, 0, "AmplitudeValue0", "1");
            // The grid now holds 1, 2 and the empty row that follows the last filled one.
            Type(grid, 1, "AmplitudeValue0", "2");

            Select(grid, 0);
            Click(form, "copyToolStripMenuItem");
            Select(grid, 2);
            // Paste inserts the copied row in front of the selected row, so the list becomes 1, 2,
            // 1, 0.
            Click(form, "pasteToolStripMenuItem");
            // Changing the original afterwards leaves the pasted copy at 1, so paste inserts a
            // separate row rather than the same object.
            data.ChannelData[0].PatternRows[0].Amplitude[0] = 9;
            Assert.Equal(new[] { 9m, 2, 1, 0 }, data.ChannelData[0].PatternRows.Select(r => r.Amplitude[0]));

            Select(grid, 1);
            Click(form, "cutToolStripMenuItem");
            Select(grid, 0);
            // Cut removes the 2, and pasting with row 0 selected puts it first: 2, 9, 1, 0.
            Click(form, "pasteToolStripMenuItem");
            Assert.Equal(new[] { 2m, 9, 1, 0 }, data.ChannelData[0].PatternRows.Select(r => r.Amplitude[0]));

            Select(grid, 1);
            Click(form, "deleteToolStripMenuItem");
            // Delete removes the selected row and leaves the clipboard alone, as the later paste
            // of the cut 2 shows.
            Assert.Equal(new[] { 2m, 1, 0 }, data.ChannelData[0].PatternRows.Select(r => r.Amplitude[0]));

            SelectTab(form, "Channel 2");
            Select(grid, 0);
            // Pasting on another channel reuses the row that was last cut.
            Click(form, "pasteToolStripMenuItem");
            var pasted = data.ChannelData[1].PatternRows[0];
            Assert.Equal(2m, pasted.Amplitude[0]);
            // The pasted row's owner becomes the channel it was pasted into, not the channel it
            // was cut from.
            Assert.Same(data.ChannelData[1], pasted.ChannelOrSyncoutData);
            // Channel 2 then shows the pasted row and an empty row after it.
            Assert.Equal(2, grid.Items.Count);
            Assert.EndsWith(" *", form.Text);

            // Deleting every row leaves the empty row to type into.
            Select(grid, 0, 1);
            Click(form, "deleteToolStripMenuItem");
            Assert.True(data.ChannelData[1].PatternRows.Single().IsEmpty());
        }

        [Fact]
        public void NewSaveAsRecentFilesOpenAndLoadFailed()
        {
            using var form = StartForm1();
            Type(Grid(form), 0, "AmplitudeValue0", "3");
            Type(Grid(form), 0, "DurationValue0", "40");
            var path = TempFile("first.stm3");

            // Saving puts the path in the title after " - ", without a star.
            Call(form, "SerializeStm3", path);
            Assert.EndsWith(" - " + path, form.Text);
            Get<TextBox>(form, "tbComment").Text = "old";
            // New clears the pattern, the comment box and the star.
            Click(form, "newToolStripMenuItem");
            Assert.False(Data(form).HasData());
            Assert.Equal(("", false), (Get<TextBox>(form, "tbComment").Text, form.Text.EndsWith(" *")));

            // Saving added the file to the recent list as "&1 first.stm3", where the & marks the
            // menu item's access key.
            var recent = Get<ToolStripMenuItem>(form, "fileToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&1 first.stm3");
            recent.PerformClick();
            // Reopening restores the saved row of 3 mV, shown in device units as 3000 for 40.
            Assert.Equal("3000:40", Points(Data(form).ChannelData[0]));
            Assert.Equal(2, Grid(form).Items.Count);
            Assert.False(form.Text.EndsWith(" *"));

            var bad = TempFile("bad.stm3");
            File.WriteAllText(bad, "not a pattern");
            string message = null;
            // The next message box is answered OK, and its text is recorded.
            AnswerMessageBox(DialogResult.OK, text => message = text);
            // A file that is not JSON fails to load with a "Load failed" message, and the title
            // keeps the last file that did load.
            Call(form, "DeSerializeStm3", bad);
            Assert.Contains("Load failed", message);
            Assert.EndsWith(" - " + path, form.Text);
        }

        /// <summary>
        /// SerializeVersion is set by hand. In current mode a file older than 259 has its amplitude
        /// unit raised one step, so 5 in unit 0 reads as 5000 nA; version 259 keeps it at 5 nA.
        /// </summary>
        [Theory]
        [InlineData(258, 5000)]
        [InlineData(259, 5)]
        public void CurrentModeFilesOlderThan259GetTheirUnitsRaised(int version, int nA)
        {
            using var form = StartForm1();
            var old = new StmFileData { OutputMode = OutputModeEnum.CurrentMode, SerializeVersion = version };
            old.ChannelData[0].PatternRows[0] = Row(old.ChannelData[0], 5, 0, 1, D.ms);
            old.SyncoutData[0].PatternRows[0] = Row(old.SyncoutData[0], 1, 0, 1, D.ms);
            Call(form, "DeSerializeStm3", Save(old, "old.stm3"));

            Assert.True(Get<RadioButton>(form, "rbOutputModeCurrent").Checked);
            Assert.Equal(nA, Data(form).ChannelData[0].PatternRows[0].AmplitudeInnAuV(0));
            // The sync row's unit is not raised.
            Assert.Equal(0, Data(form).SyncoutData[0].PatternRows[0].AmplitudeUnit[0]);
        }

        [Fact]
        public void ImportAsciiWithoutHeaderThroughThePreviewDialog()
        {
            using var form = StartForm1();
            var channel = Data(form).ChannelData[1];
            // Channel 2 gets rows of 5, 6 and 7 mV in front of its empty row, so that replacing
            // them on import can be seen.
            channel.PatternRows.InsertRange(0, [Row(channel, 5, 0, 1, D.ms), Row(channel, 6, 0, 1, D.ms), Row(channel, 7, 0, 1, D.ms)]);
            var path = TempFile("plain.txt");
            // A comment line, then absolute times in seconds with one value each.
            File.WriteAllText(path, "# absolute time [s], value [µV]\n0.001 100\n0.003 -200\n0.004 300\n");
            // Queues the path as the answer to the next file dialog.
            AnswerFileDialog(path);
            Answer<ImportSettings>(dialog =>
            {
                // The dialog imports into the second channel, doubles each value and begins at
                // file row 3.
                Get<ComboBox>(dialog, "cbImportIntoChannel").SelectedIndex = 1;
                Get<TextBox>(dialog, "tbAmplification").Text = "2";
                Get<TextBox>(dialog, "tbFirstRow").Text = "3";
                Assert.Equal(3, Get<ObjectListView>(dialog, "olvImportPreview").Items.Count);
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            // The menu runs the queued file and settings answers. Starting at row 3 keeps the data
            // lines at 0.003 s and 0.004 s; doubled, they give -400 and 600, and each value lasts
            // up to its absolute time: 3000 and then 1000.
            Click(form, "importASCIIToolStripMenuItem");

            // The imported rows replace the old ones, and the window takes the import's output mode, Current.
            Assert.Equal("-400:3000,600:1000", Points(channel));
            Assert.True(channel.PatternRows[2].IsEmpty());
            Assert.False(Data(form).ChannelData[0].HasData());
            Assert.True(Get<RadioButton>(form, "rbOutputModeCurrent").Checked);
            Assert.EndsWith(" *", form.Text);
            // A cancelled settings dialog makes Import return false, with "Import Canceled" as the
            // error.
            Answer<ImportSettings>(dialog => Get<Button>(dialog, "btnCancel").PerformClick());
            var ascii = new StmAscii(Data(form));
            Assert.False(ascii.Import(path));
            Assert.Equal("Import Canceled", ascii.ErrorMessage);
        }

        /// <summary>
        /// The channel 3 pattern mixes µA and mA units, all three pulse forms and a sync row, so
        /// every row kind must survive export and re-import.
        /// </summary>
        [Fact]
        public void ExportedAsciiImportsBackToTheSamePattern()
        {
            using var form = StartForm1();
            var source = new StmFileData { OutputMode = OutputModeEnum.CurrentMode };
            var rows = source.ChannelData[2].PatternRows;
            rows[0] = Row(source.ChannelData[2], 1.5m, 1, 100, D.us);
            (rows[0].Amplitude[1], rows[0].Duration[1], rows[0].DurationUnit[1]) = (-3, 0.2m, D.ms);
            rows.Add(Row(source.ChannelData[2], 2, 2, 1, D.ms));
            rows[1].PulseForm = PulseFormEnum.Sine;
            rows.Add(Row(source.ChannelData[2], 100, 0, 500, D.us));
            (rows[2].PulseForm, rows[2].Amplitude[1]) = (PulseFormEnum.Ramp, 700);
            source.SyncoutData[1].PatternRows[0] = Row(source.SyncoutData[1], 1, 0, 300, D.us);
            Call(form, "DeSerializeStm3", Save(source, "pattern.stm3"));
            var ascii = TempFile("pattern.txt");

            // The pattern is exported, New empties the window, and the re-import is accepted with
            // the dialog's defaults.
            new StmAscii(Data(form)).Export(ascii);
            Click(form, "newToolStripMenuItem");
            Answer<ImportSettings>(dialog => Get<Button>(dialog, "btnOK").PerformClick());
            var import = new StmAscii(Data(form));
            Assert.True(import.Import(ascii), import.ErrorMessage);

            var loaded = Data(form);
            Assert.Equal(OutputModeEnum.CurrentMode, loaded.OutputMode);
            // Channels and sync outputs are compared pairwise by their expanded points, so units
            // may differ as long as the output is the same.
            foreach (var (expected, actual) in source.ChannelData.Concat(source.SyncoutData).Zip(loaded.ChannelData.Concat(loaded.SyncoutData), (a, b) => (a, b)))
                Assert.Equal(Points(expected), Points(actual));
            // Sync 2 keeps its 300 µs on-phase.
            Assert.Equal("1:300", Points(loaded.SyncoutData[1]));
        }

        [Fact]
        public void CloneChannelsCopiesChannel1AndMakesTheOthersReadOnly()
        {
            using var form = StartForm1();
            var grid = Grid(form);
            SelectTab(form, "Channel 3");
            // Channel 3 gets 7 first, so that cloning can be seen to overwrite it.
            Type(grid, 0, "AmplitudeValue0", "7");
            SelectTab(form, "Channel 1");
            Type(grid, 0, "AmplitudeValue0", "4");
            Type(grid, 0, "DurationValue0", "60");
            string warning = null;
            AnswerMessageBox(DialogResult.OK, text => warning = text);

            // Cloning first shows a warning, answered OK above, then copies channel 1 to every
            // channel.
            Click(form, "cloneChannelsToolStripMenuItem");

            Assert.Contains("Warning", warning);
            var data = Data(form);
            Assert.True(Get<ToolStripMenuItem>(form, "cloneChannelsToolStripMenuItem").Checked);
            // Every channel, channel 3 included, now holds channel 1's 4 mV for 60.
            Assert.All(data.ChannelData, c => Assert.Equal("4000:60", Points(c)));
            // The clones are separate row objects, not shared ones.
            Assert.NotSame(data.ChannelData[0].PatternRows[0], data.ChannelData[7].PatternRows[0]);
            // The clones are read-only but follow no channel: AutoSync stays off and adds no Pre row.
            data.AutoSyncPreTime = 100;
            data.GenerateAutoSync(0);
            Assert.False(data.ChannelData[0].PatternRows[0].AutoSyncPreTime);

            Type(grid, 0, "DurationValue0", "80");
            // An edit on channel 1 reaches the clones, here channel 6.
            Assert.Equal("4000:80", Points(data.ChannelData[5]));
            SelectTab(form, "Channel 2");
            ClickCell(grid, 0, "AmplitudeValue0");
            // Clicking a clone's cell opens no editor.
            Assert.Null(Editor(grid));
        }

        [Fact]
        public void DisableAutocalibrationReachesTheStg()
        {
            using var form = StartForm1();
            // Connect links the form to the named simulated device.
            Connect(form, Stg3008);

            Click(form, "disableAutocalibrationToolStripMenuItem");
            // The simulator shows autocalibration disabled on every channel, and the setting is
            // stored in the pattern and marks it unsaved.
            Assert.All(Sim().AutocalibrationDisabled, Assert.True);
            Assert.True(Data(form).DisableAutoCalibration);
            Assert.EndsWith(" *", form.Text);

            Click(form, "disableAutocalibrationToolStripMenuItem");
            Assert.All(Sim().AutocalibrationDisabled, Assert.False);
            // Ends with the connect button, as the other device tests do.
            Click(form, "btnConnect");
        }

        /// <summary>
        /// Each mode downloads the same loaded file; the multi-file modes also take both files from
        /// the user settings lists.
        /// </summary>
        [Theory]
        [InlineData("rbFileModeStandard", 1, null)]
        [InlineData("rbFileModeMultiFile", 8, Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmMultiple)]
        [InlineData("rbFileModeExtendedMultiFile", 256, Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmSeries)]
        public void DownloadStartStopInEachFileMode(string fileMode, int segments, Stg200xMultiFileSubmodeEnumNet? submode)
        {
            using var form = StartForm1();
            var first = WritePattern("first.stm3", (1, 1000), (2, 500), (0, 500));
            var second = WritePattern("second.stm3", (3, 50));
            Call(form, "DeSerializeStm3", first);
            Form1.UserSettings.MultiFileFilename[0] = Form1.UserSettings.ExtMfPatternFilename[0] = first;
            // Both multi-file lists name the same two files, so every mode finds them.
            Form1.UserSettings.MultiFileFilename[1] = Form1.UserSettings.ExtMfPatternFilename[1] = second;
            Connect(form, Stg3008);
            Get<RadioButton>(form, fileMode).Checked = true;

            Click(form, "btnDownload");

            var sim = Sim();
            Assert.Equal(submode, sim.MultiFileMode);
            // Standard mode fills 1 segment, multi-file 8 and extended multi-file 256.
            Assert.Equal(segments, sim.Segments.Count);
            Assert.Equal(new[] { 1000, 2000, 0 }, sim.Segments[0].Channels[0].Values);
            // 1 mV becomes 1000 device units, and 1000 ms becomes 1000000 µs.
            Assert.Equal(new ulong[] { 1000000, 500000, 500000 }, sim.Segments[0].Channels[0].Duration);
            Assert.Equal(new[] { 1 }, sim.Segments[0].SyncOutputs[0].Values);
            // The second file's 3 mV appears in exactly one segment in the multi-file modes and in
            // none in standard mode.
            Assert.Equal(submode == null ? 0 : 1, sim.Segments.Count(s => s.Channels.TryGetValue(0, out var c) && c.Values.SequenceEqual(new[] { 3000 })));
            Assert.Equal(0u, sim.SelectedSegment);
            Assert.Equal(SimulatedChannelMode.Voltage, sim.ChannelMode[0]);

            Click(form, "btnStart");
            // WaitFor polls until the run LED turns on, and after Stop until it turns off.
            Assert.True(WaitFor(() => Get<Bulb.LedBulb>(form, "ledBulb1").On));
            Click(form, "stopToolStripMenuItem");
            Assert.True(WaitFor(() => !Get<Bulb.LedBulb>(form, "ledBulb1").On));
            Click(form, "btnConnect");
        }

        [Fact]
        public void DarkModeReachesTheStg()
        {
            using var form = StartForm1();
            Connect(form, Stg3008);

            Click(form, "toolStripMenuItemDarkMode");
            Assert.True(Sim().Darkmode);
            Click(form, "toolStripMenuItemDarkMode");
            Assert.False(Sim().Darkmode);
            Click(form, "btnConnect");
        }

        [Fact]
        public void BatchModeDownloadsAndPlaysEachFileInTurn()
        {
            using var form = StartForm1();
            var first = WritePattern("first.stm3", (1, 1000));
            var second = WritePattern("second.stm3", (2, 1000));
            StgStatusNet ready = null;
            // Keeps the first status the device reports, to replay it later with changed trigger
            // states.
            Get<CStg200xDownloadNet>(form, "stgDevice").Stg200xPollStatusEvent += (_, status, _) => ready ??= status;
            Connect(form, Stg3008);
            Click(form, "batchModeToolStripMenuItem");
            var batch = Get<BatchModeDialog>(form, "batchModeDialog");
            Assert.True(batch.Visible);
            var list = Get<ObjectListView>(batch, "olvBatchModeFiles");
            // The "..." button of the empty row (its column has no name) browses for the file.
            AnswerFileDialog(first);
            ClickCell(list, 0, "");
            Type(list, 1, "Filename", second);
            // The first file's 1000 ms appears as 00:00:01.
            Assert.Equal("00:00:01", list.Items[0].SubItems[3].Text);

            // A status event that finds trigger 0 ready, such as the one after connecting, does not
            // end a file that has not played.
            Assert.True(WaitFor(() => ready != null));
            Click(batch, "btnStart");
            // Calls the status handler directly with trigger 0 already ready, before anything has
            // played.
            Call(form, "StgDeviceOnStg200xPollStatusEvent", 0u, ready, new int[8]);
            Assert.Equal("Download", list.Items[0].SubItems[4].Text);
            // Each file played moves the batch on; a connection change in between keeps its row.
            foreach (var _ in new[] { 1, 2 })
            {
                // Busy followed by ready marks one file as played.
                ready.TiggerStatus[0] = Stg200xTriggerStatusEnumNet.trigger_one_shot_busy;
                Call(form, "StgDeviceOnStg200xPollStatusEvent", 0u, ready, new int[8]);
                ready.TiggerStatus[0] = Stg200xTriggerStatusEnumNet.trigger_ready;
                Call(form, "StgDeviceOnStg200xPollStatusEvent", 0u, ready, new int[8]);
                // A connection check between files must not reset the batch row.
                Call(form, "ConnectionStatus");
            }
            Assert.Equal(("Finished", "Finished", false), (list.Items[0].SubItems[4].Text, list.Items[1].SubItems[4].Text, batch.BatchRunning));
            Click(batch, "btnStop");
            // With this box checked, each download is followed by a start, so the files really
            // play on the simulator.
            Get<CheckBox>(batch, "cbStartAfterDownload").Checked = true;

            var led = Get<Bulb.LedBulb>(form, "ledBulb1");
            var played = new List<int>();
            Click(batch, "btnStart");
            Assert.True(WaitFor(() =>
            {
                // Records channel 1's value only while the LED is on and only when it differs from
                // the last one recorded, so each file counts once while it plays.
                if (led.On && Sim().Segments[0].Channels.TryGetValue(0, out var data) && (played.Count == 0 || played.Last() != data.Values[0]))
                    played.Add(data.Values[0]);
                return !batch.BatchRunning;
            }, 10000));

            // The 1 mV and 2 mV files played in list order.
            Assert.Equal(new[] { 1000, 2000 }, played);
            Assert.Equal("Finished", list.Items[1].SubItems[4].Text);
            Click(batch, "btnClose");
            // Closing the dialog unchecks its menu item.
            Assert.False(Get<ToolStripMenuItem>(form, "batchModeToolStripMenuItem").Checked);
            batch.Dispose();
            Click(form, "btnConnect");
        }

        // The rules they rest on

        [Theory]
        [InlineData(OutputModeEnum.VoltageMode, 1.5, 1, 1500000, 1.5, 1, 1500000, 1.5, D.s)]
        [InlineData(OutputModeEnum.VoltageMode, 1250, 0, 1250000, 1250, 0, 2500, 2.5, D.ms)]
        [InlineData(OutputModeEnum.VoltageMode, -0.5, 0, -500, -0.5, 0, 1250, 1250, D.us)]
        [InlineData(OutputModeEnum.CurrentMode, 2, 2, 2000000, 2, 2, 3000, 3, D.ms)]
        [InlineData(OutputModeEnum.CurrentMode, 1.5, 1, 1500, 1.5, 1, 999, 999, D.us)]
        [InlineData(OutputModeEnum.CurrentMode, -800, 0, -800, -800, 0, 60000000, 60, D.s)]
        public void UnitsConvertToDeviceUnitsAndBackToTheLargestUnitWithOneDecimal(OutputModeEnum mode, double value, int unit, int device,
            double storedValue, int storedUnit, long us, double storedDuration, D storedDurationUnit)
        {
            // Converts to device units, stores the result back into phase 1 in the largest unit
            // that keeps at most one decimal, and does the same for a time in phase 2. Example:
            // 1250000 µV stays 1250 mV because 1.25 V needs two decimals, 1250 µs stays in µs for
            // the same reason, and -800 nA stays in nA.
            Fresh();
            var data = new StmFileData { OutputMode = mode };
            var row = data.ChannelData[0].PatternRows[0];
            (row.Amplitude[0], row.AmplitudeUnit[0]) = ((decimal)value, unit);

            Assert.Equal(device, row.AmplitudeInnAuV(0));
            row.SetAmplitudeInnAuV(1, device, mode);
            Assert.Equal(((decimal)storedValue, storedUnit), (row.Amplitude[1], row.AmplitudeUnit[1]));
            row.SetDurationInus(2, us);
            Assert.Equal(((decimal)storedDuration, storedDurationUnit), (row.Duration[2], row.DurationUnit[2]));
            Assert.Equal(us, row.DurationInus(2));
        }

        /// <summary>
        /// Formats a device value with its exponent in the largest fitting unit.
        /// </summary>
        [Theory]
        [InlineData(-5000000, StgInfo.Exponent.Micro, OutputModeEnum.VoltageMode, "-5 V")]
        [InlineData(2500000000, StgInfo.Exponent.Micro, OutputModeEnum.VoltageMode, "2500 V")]
        [InlineData(1999, StgInfo.Exponent.Nano, OutputModeEnum.CurrentMode, "1999 nA")]
        public void AmplitudesAreShownInTheLargestUnitUpToVoltsAndAmperes(long value, StgInfo.Exponent exponent, OutputModeEnum mode, string shown)
        {
            // 2500 V shows there is no unit above volts, and 1999 nA is not shown as 1.999 µA.
            Assert.Equal(shown, StgInfo.FormatAmplitude(value, exponent, mode));
        }

        /// <summary>
        /// Checks totals for three rows of 100, 200 and 400 µs under different row and group
        /// repeats.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0, 0, 0 }, new[] { 0, 0, 0 }, 700)]
        [InlineData(new[] { 3, 0, 1 }, new[] { 0, 0, 0 }, 900)]
        [InlineData(new[] { 0, 0, 0 }, new[] { -1, 2, 0 }, 1000)]
        [InlineData(new[] { 2, 0, 0 }, new[] { -1, 3, 0 }, 1600)]
        [InlineData(new[] { 0, 0, 2 }, new[] { -1, -1, 2 }, 2200)]
        [InlineData(new[] { 0, 0, 0 }, new[] { 0, -1, -1 }, 700)]
        public void TotalTimeCountsRowAndGroupRepeats(int[] rowRepeats, int[] groupRepeats, long total)
        {
            Fresh();
            var data = new StmFileData();
            var channel = data.ChannelData[3];
            channel.PatternRows.Clear();
            for (var i = 0; i < 3; i++)
            {
                // Row i is i + 1 mV for 100 << i µs: 100, 200, 400.
                channel.PatternRows.Add(Row(channel, i + 1, 0, 100 << i, D.us));
                (channel.PatternRows[i].RowRepeat, channel.PatternRows[i].GroupRepeat) = (rowRepeats[i], groupRepeats[i]);
            }

            // Recomputes the channel's totals before they are read.
            channel.UpdateChannelInfo();
            // Repeats of 0 and 1 both play a row once. Example: row repeats 2, 0, 0 with groups
            // -1, 3, 0 give (100 × 2 + 200) × 3 + 400 = 1600. A group with no closing count, as in
            // 0, -1, -1, repeats nothing: 700.
            Assert.Equal(total, channel.TotalTime);
            Assert.Equal(total, data.TotalTime);
            // The expanded points must add up to the same total.
            Assert.Equal(total, channel.MakeDataPointsFromGrid(false).Sum(p => p.Duration));
        }

        /// <summary>
        /// Each case expands one ramp or sine row into steps and checks the step list and the
        /// channel's amplitude range.
        /// </summary>
        [Theory]
        [InlineData(PulseFormEnum.Ramp, -1, 3, 1000, "-1000:200,0:200,1000:200,2000:200,3000:200", -1000, 3000)]
        [InlineData(PulseFormEnum.Ramp, -1, 3, 50, "-1000:20,3000:30", -1000, 3000)]
        [InlineData(PulseFormEnum.Ramp, 0, 1000, 100, "0:20,250000:20,500000:20,750000:20,1000000:20", 0, 1000000)]
        [InlineData(PulseFormEnum.Sine, 2, 9, 80, "0:20,2000:20,0:20,-2000:20", -2000, 2000)]
        [InlineData(PulseFormEnum.Sine, -1, 9, 30, "0:30", -1000, 1000)]
        public void RampsAndSinesBecomeStepsOnTheTimeAndAmplitudeGrid(PulseFormEnum form, int mV0, int mV1, int us, string points, int min, int max)
        {
            Fresh();
            var channel = new StmFileData { OutputMode = OutputModeEnum.VoltageMode }.ChannelData[0];
            var row = channel.PatternRows[0] = Row(channel, mV0, 0, us, D.us);
            (row.PulseForm, row.Amplitude[1]) = (form, mV1);
            // The later phase times are set but never reach the points, because only the first
            // time counts for these forms.
            row.Duration[1] = row.Duration[2] = 1000;

            channel.UpdateChannelInfo();
            // A ramp from -1 to 3 mV over 1000 µs gives five levels 1 mV apart, held 200 µs each.
            // Over 50 µs, steps of at least 20 µs leave only the two ends, held 20 and 30. An 80
            // µs sine gives one period in four 20 µs steps, and 30 µs leaves a single step at 0.
            Assert.Equal(points, Points(channel));
            // A sine's range is plus and minus its amplitude whatever the sign; a ramp's range is
            // its two ends.
            Assert.Equal(((decimal)min, (decimal)max), (channel.MinChannelAmplitude, channel.MaxChannelAmplitude));
        }

        [Theory]
        [InlineData(0, 0, 0, 0, 0, PulseFormEnum.Rectangular, true)]
        [InlineData(0, 0, 0, 0, 1, PulseFormEnum.Sine, true)]
        [InlineData(1, 0, 0, 0, 0, PulseFormEnum.Rectangular, false)]
        [InlineData(0, 5, 0, 0, 0, PulseFormEnum.Rectangular, false)]
        [InlineData(0, 0, 2, 0, 0, PulseFormEnum.Rectangular, false)]
        [InlineData(0, 0, 0, -1, 0, PulseFormEnum.Rectangular, false)]
        public void IsEmptyOnlyWithoutValuesTimesAndRepeats(int amplitude, int duration, int rowRepeat, int groupRepeat, int unit, PulseFormEnum form, bool empty)
        {
            var channel = new StmFileData().ChannelData[0];
            var row = channel.PatternRows[0];
            (row.Amplitude[2], row.Duration[1], row.RowRepeat, row.GroupRepeat, row.AmplitudeUnit[0], row.PulseForm) =
                (amplitude, duration, rowRepeat, groupRepeat, unit, form);

            // A unit index or the sine form alone still counts as empty, while any amplitude,
            // time, row repeat or group mark gives the row, and so the channel, data.
            Assert.Equal(empty, row.IsEmpty());
            Assert.Equal(!empty, channel.HasData());
        }

        [Fact]
        public void CloneCopiesEverythingAndTakesTheOwnerGiven()
        {
            Fresh();
            var data = new StmFileData();
            var row = Row(data.ChannelData[0], 1, 1, 2, D.ms);
            row.PulseForm = PulseFormEnum.Ramp;
            (row.RowRepeat, row.GroupRepeat, row.AutoSyncPreTime) = (3, -1, true);
            // Snapshot taken before cloning, to compare the clones against.
            var before = JsonConvert.SerializeObject(row);

            var same = row.Clone();
            // The original is changed after both clones are made, so the clones must hold their
            // own arrays.
            var other = row.Clone(data.SyncoutData[2]);
            (row.Amplitude[0], row.Duration[0], row.AmplitudeUnit[0], row.DurationUnit[0]) = (9, 9, 0, D.us);

            Assert.Equal(before, JsonConvert.SerializeObject(same));
            Assert.Equal(before, JsonConvert.SerializeObject(other));
            Assert.Same(data.ChannelData[0], same.ChannelOrSyncoutData);
            Assert.Same(data.SyncoutData[2], other.ChannelOrSyncoutData);
            // The channel clone reads 1 V as 1000000 device units, while the sync clone reads 1,
            // because a sync output does not scale by its unit.
            Assert.Equal((1000000, 1), (same.AmplitudeInnAuV(0), other.AmplitudeInnAuV(0)));
            // A null owner is kept as given.
            Assert.Null(row.Clone(null).ChannelOrSyncoutData);
        }

        [Theory]
        [InlineData(1100, false, "0:900,1:550")]
        [InlineData(1300, false, "0:900,1:750")]
        [InlineData(1400, false, "0:900,1:350,0:50,1:450")]
        [InlineData(0, true, "1:450,0:550,1:350")]
        public void AutoSyncCoversThePulsesOfItsChannelsMergingOverlaps(int gap, bool preRow, string sync)
        {
            // Sync 1 follows channels 1 and 2 and covers each of their pulses from 100 µs before
            // it to 50 µs after it.
            Fresh();
            var data = new StmFileData { AutoSyncPreTime = 100, AutoSyncPostTime = 50 };
            data.AutoSyncMap[0, 0] = data.AutoSyncMap[0, 1] = true;
            var biphasic = data.ChannelData[0].PatternRows[0] = Row(data.ChannelData[0], 0, 0, 1000, D.us);
            (biphasic.Amplitude[1], biphasic.Duration[1], biphasic.Amplitude[2], biphasic.Duration[2]) = (1, 100, -1, 100);
            var pulse = data.ChannelData[1].PatternRows[0] = Row(data.ChannelData[1], 0, 0, gap, D.us);
            (pulse.Amplitude[1], pulse.Duration[1]) = (1, 300);

            // With a gap of 1400 the windows 900–1250 and 1300–1750 stay apart: off 900, on 350,
            // off 50, on 450. With 1100 they merge into 900–1450. A gap of 0 would need sync to
            // start at -100, so a 100 µs Pre row goes in front of every channel and the method
            // returns true.
            Assert.Equal(preRow, data.GenerateAutoSync(0));

            Assert.Equal(sync, Points(data.SyncoutData[0]));
            // All channels get or lack the Pre flag together.
            Assert.All(data.ChannelData, c => Assert.Equal(preRow, c.PatternRows[0].AutoSyncPreTime));
            // A Pre row alone does not give a channel data.
            Assert.False(data.ChannelData[5].HasData());
            // A second run adds no second Pre row and leaves sync unchanged.
            Assert.False(data.GenerateAutoSync(0));
            Assert.Equal(sync, Points(data.SyncoutData[0]));
            // The sync output's maximum stays 1.
            Assert.Equal(1, data.SyncoutData[0].MaxChannelAmplitude);
        }

        [Fact]
        public void JsonRoundTripKeepsRowsAndRestoresBackReferences()
        {
            Fresh();
            var data = new StmFileData { OutputMode = OutputModeEnum.CurrentMode, Comment = "round trip" };
            var channel = data.ChannelData[1];
            channel.PatternRows[0] = Row(channel, 1.5m, 2, 3, D.s);
            channel.PatternRows[0].PulseForm = PulseFormEnum.Sine;
            channel.PatternRows.Add(Row(channel, -4, 1, 20, D.us));
            (channel.PatternRows[1].RowRepeat, channel.PatternRows[1].GroupRepeat) = (2, 5);
            channel.AutoSyncEntry(true, 250);
            data.SyncoutData[3].PatternRows[0] = Row(data.SyncoutData[3], 1, 0, 7, D.ms);
            var json = JsonConvert.SerializeObject(data);

            var loaded = JsonConvert.DeserializeObject<StmFileData>(json);
            // UpdateReference is called before use; afterwards every channel points to the loaded
            // file and every row to its channel.
            loaded.UpdateReference();

            // The reloaded model serializes to exactly the same JSON.
            Assert.Equal(json, JsonConvert.SerializeObject(loaded));
            Assert.Equal(data.TotalTime, loaded.TotalTime);
            foreach (var c in loaded.ChannelData.Concat(loaded.SyncoutData))
            {
                Assert.Same(loaded, c.StmFileData);
                Assert.All(c.PatternRows, r => Assert.Same(c, r.ChannelOrSyncoutData));
            }
        }

        private const string AsciiHeader = "Example Devices MC_Stimulus II\nASCII import Version 1.10\n\nchannels: 2\noutput mode: voltage\n";

        [Theory]
        [InlineData("format: 5\nchannel: 1\npulse value value time\n0 0 1 100\n# comment\n0 1 100\n", "Line: 11: Wrong number of data items for specified format")]
        [InlineData("format: 5\nchannel: 1\npulse value amp time\n", "Line: 8: Incorrect header item 'amp'")]
        [InlineData("format: 5\nchannel: 1\nvalue time\n", "Line: 8: Wrong number of header items for specified format")]
        [InlineData("channel: 1\npulse value value time\n", "Line: 6: 'format' Parameter(s) missing")]
        [InlineData("format: 5\n0 0 1 100\n", "Line: 7: Invalid Channel number")]
        [InlineData("format: 5\nchannel\npulse value value time\n", "Line: 7: Invalid Channel number")]
        public void ImportErrorsNameTheLine(string body, string error)
        {
            Fresh();
            var path = TempFile("broken.txt");
            File.WriteAllText(path, AsciiHeader + body);
            var ascii = new StmAscii(new StmFileData());

            Assert.False(ascii.Import(path));
            Assert.Equal(error, ascii.ErrorMessage);
        }

        [Fact]
        public void DownloadInCurrentModeSendsNanoampsAndTheConnectionLedClearsAnOvercurrent()
        {
            using var form = StartForm1();
            var data = new StmFileData { OutputMode = OutputModeEnum.CurrentMode };
            data.ChannelData[0].PatternRows[0] = Row(data.ChannelData[0], 3, 2, 2, D.s);
            // 3 mA for 2 s, then -1.5 µA for 1 ms.
            data.ChannelData[0].PatternRows.Add(Row(data.ChannelData[0], -1.5m, 1, 1, D.ms));
            Call(form, "DeSerializeStm3", Save(data, "current.stm3"));
            Connect(form, Stg3008);

            Click(form, "downloadAndStartToolStripMenuItem");

            var sim = Sim();
            Assert.Equal(SimulatedChannelMode.Current, sim.ChannelMode[0]);
            // Current mode sends nanoamps: 3000000 and -1500.
            Assert.Equal(new[] { 3000000, -1500 }, sim.Segments[0].Channels[0].Values);
            var connected = Get<Bulb.LedBulb>(form, "ledConnected");
            // Waits until the simulator reports overcurrent and the connection LED shows the
            // colour for it.
            Assert.True(WaitFor(() => sim.Overcurrent && connected.Color == Color.FromArgb(255, 100, 50)));
            // Clicking the LED clears the overcurrent on the device.
            Call(connected, "OnClick", EventArgs.Empty);
            Assert.False(sim.Overcurrent);
            Click(form, "btnStop");
            Click(form, "btnConnect");
        }
    }
}
