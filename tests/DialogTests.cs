/*
 * Drives the main window's settings dialogs and its channel chart through xUnit tests. Each test
 * starts a fresh Form1, puts channel or sync-output patterns straight into its data, then acts as
 * a user would by checking radio buttons or clicking menu items. Dialogs that appear during such
 * an action are answered by handlers registered beforehand with Answer, so each Answer call must
 * come before the click that shows its dialog. Results are read back from the data points the
 * channels produce, the grid's cell text, saved user settings, the simulated devices and the
 * chart's pixels.
 */
using Branelor.Usb;
using Branelor.UsbUpdateNetDll;
using BrightIdeasSoftware;
using static PeltaTix.Tests.TestSupport;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The settings dialogs opened from the main window, and the charts.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Fetched again on every call rather than cached, so asserts always read the form's
        /// current data object.
        /// </summary>
        private static StmFileData Data(Form1 form) => Get<StmFileData>(form, "stmFileData");

        private static ObjectListView Grid(Form1 form) =>
            Get<ObjectListView>(Get<OlvPatternGridControl>(form, "olvPatternGridControl"), "olvStgPattern");

        /// <summary>
        /// Single throws unless exactly one simulated device of this type carries the name.
        /// </summary>
        private static SimulatedStg Sim(string name) => SimulatedDevice.All.OfType<SimulatedStg>().Single(d => d.DeviceName == name);

        // Puts steps of (amplitude, unit, ms) before the empty row of a channel or sync output.
        private static ChannelOrSyncoutData Pattern(ChannelOrSyncoutData channel, params (decimal Amplitude, int Unit, decimal Ms)[] steps)
        {
            // Only index 0 of each per-row array is set and the rest stay 0; InsertRange at 0
            // keeps the given order ahead of the existing rows.
            channel.PatternRows.InsertRange(0, steps.Select(s => new PatternRow(channel)
            {
                Amplitude = [s.Amplitude, 0, 0],
                AmplitudeUnit = [s.Unit, 0, 0],
                Duration = [s.Ms, 0, 0],
                DurationUnit = [DurationUnitEnum.ms, 0, 0]
            }));
            channel.UpdateChannelInfo();
            return channel;
        }

        /// <summary>
        /// Formats with the invariant culture and at most three decimals so the expected strings
        /// hold on any machine; the asserts show amplitudes a thousand times the mV or µA grid
        /// value and durations in µs, e.g. 5 mV for 1 ms gives "5000:1000". A channel with no steps
        /// gives "".
        /// </summary>
        private static string Points(ChannelOrSyncoutData channel) =>
            string.Join(",", channel.MakeDataPointsFromGrid(false).Select(p => p.Amplitude.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) + ":" + p.Duration));

        /// <summary>
        /// The column is found by Name in display order, so the index matches the sub-item however
        /// the columns are arranged.
        /// </summary>
        private static string CellText(ObjectListView list, int row, string column) =>
            list.Items[row].SubItems[list.ColumnsInDisplayOrder.FindIndex(c => c.Name == column)].Text;

        private static void SelectTab(Form1 form, string caption)
        {
            var tabs = Get<TabControl>(form, "tcOlvChannels");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == caption);
            // Lets pending window messages run so the grid has switched to the tab's rows before
            // the caller reads it.
            Application.DoEvents();
        }

        // Switches the output mode with the radio button, answering the convert dialog if it shows.
        private static void SwitchMode(Form1 form, OutputModeEnum mode, Action<ConvertVoltageCurrentMode> answer = null)
        {
            // The handler must be in place before the radio button changes, because the dialog
            // appears during that change.
            if (answer != null)
                Answer(answer);
            Get<RadioButton>(form, mode == OutputModeEnum.CurrentMode ? "rbOutputModeCurrent" : "rbOutputModeVoltage").Checked = true;
            Application.DoEvents();
        }

        // Clicks the first row's amplitude (or state) cell of the tab, where the grid starts editing.
        private static bool OpensEditor(Form1 form, string tab)
        {
            SelectTab(form, tab);
            var grid = Grid(form);
            var bounds = grid.Items[0].GetBounds(ItemBoundsPortion.Entire);
            // The click point lies 3 px inside the amplitude column, its left edge found by adding
            // up the widths of the columns shown before it, and 2 px below the row's top.
            var x = bounds.Left + grid.ColumnsInDisplayOrder.TakeWhile(c => c.Name != "AmplitudeValue0").Sum(c => c.Width) + 3;
            Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, bounds.Top + 2, 0));
            Application.DoEvents();
            // An editor shows as a TextBox or ComboBox child of the grid; none means the cell is
            // read-only.
            return grid.Controls.Cast<Control>().Any(c => c is TextBox || c is ComboBox);
        }

        private static void Ok(Form dialog) => Get<Button>(dialog, "btnOK").PerformClick();

        [Fact]
        public void SwitchingToCurrentWithDataGoesBackOnCancelAndScalesOnKeep()
        {
            using var form = StartForm1();
            // One step of 5 mV for 1 ms in voltage mode.
            var channel = Pattern(Data(form).ChannelData[0], (5, 0, 1));

            // Cancelling must restore the voltage radio button and leave the values untouched.
            SwitchMode(form, OutputModeEnum.CurrentMode, dialog => Get<Button>(dialog, "btnCancel").PerformClick());

            Assert.True(Get<RadioButton>(form, "rbOutputModeVoltage").Checked);
            Assert.Equal(OutputModeEnum.VoltageMode, Data(form).OutputMode);
            Assert.Equal("5000:1000", Points(channel));

            // Switched while a sync output is shown; the channel's grid must then show current units.
            SelectTab(form, "Sync 1");
            // Ok passed as the answer accepts the values the dialog offers.
            SwitchMode(form, OutputModeEnum.CurrentMode, Ok);
            SelectTab(form, "Channel 1");

            // The dialog offers 8000 mV -> 16000 µA: 5 mV become 10 µA.
            Assert.Equal(OutputModeEnum.CurrentMode, Data(form).OutputMode);
            // Worked: the offered 8000 mV to 16000 µA is a factor of 2, so 5 becomes 10 and unit
            // index 0 (mV) becomes 1 (µA).
            Assert.Equal((10m, 1), (channel.PatternRows[0].Amplitude[0], channel.PatternRows[0].AmplitudeUnit[0]));
            Assert.Equal("10000:1000", Points(channel));
            Assert.Equal(("10", "µA"), (CellText(Grid(form), 0, "AmplitudeValue0"), CellText(Grid(form), 0, "AmplitudeUnit0")));
            // The new mode is also written to the user settings file.
            Assert.Equal(OutputModeEnum.CurrentMode, UserSettings.LoadFromFile().OutputMode);
        }

        [Fact]
        public void ScaleFactorIsToValueOverFromValueInBothDirections()
        {
            using var form = StartForm1();
            // 6 mV and 2 V; unit index 1 is V in voltage mode.
            var channel = Pattern(Data(form).ChannelData[0], (6, 0, 1), (2, 1, 1));
            var offered = new List<string>();
            // Records what the dialog offers, as "from fromUnit|toUnit to", then overrides both
            // values before accepting, so the factor is to over from.
            Action<ConvertVoltageCurrentMode> answer(decimal from, decimal to) => dialog =>
            {
                offered.Add($"{dialog.FromValue} {Get<Label>(dialog, "lblFromUnit").Text}|{Get<Label>(dialog, "lblToUnit").Text} {dialog.ToValue}");
                dialog.FromValue = from;
                dialog.ToValue = to;
                Ok(dialog);
            };

            SwitchMode(form, OutputModeEnum.CurrentMode, answer(3, 1));

            // mV become µA, V become mA, each times 1/3.
            Assert.Equal("2000:1000,666666.667:1000", Points(channel));
            Assert.Equal(new[] { 1, 2 }, channel.PatternRows.Take(2).Select(r => r.AmplitudeUnit[0]));

            // The row leaves its unit at the default; the comment below reads it as 500 nA.
            channel.PatternRows.Insert(0, new PatternRow(channel) { Amplitude = [500, 0, 0], Duration = [1, 0, 0], DurationUnit = [DurationUnitEnum.ms, 0, 0] });
            SwitchMode(form, OutputModeEnum.VoltageMode, answer(1, 4));

            // Back: 500 nA become 0.5 mV, µA become mV, mA become V, each times 4.
            Assert.Equal("2000:1000,8000:1000,2666666.667:1000", Points(channel));
            // Worked: 500 nA to 500 µV times 4 is 2 mV (0); 2 µA times 4 is 8 mV (0); 0.667 mA
            // times 4 is 2.667 V (1).
            Assert.Equal(new[] { 0, 0, 1 }, channel.PatternRows.Take(3).Select(r => r.AmplitudeUnit[0]));
            // Both switches showed the dialog, and each time it offered the same 8000 mV to 16000
            // µA pair, only reversed.
            Assert.Equal(2, offered.Count);
            Assert.StartsWith("8000 mV", offered[0]);
            Assert.EndsWith("|µA 16000", offered[0]);
            Assert.StartsWith("16000 µA", offered[1]);
            Assert.EndsWith("|mV 8000", offered[1]);
        }

        [Fact]
        public void ClearEmptiesThePatternAndAnEmptyPatternSwitchesWithoutAsking()
        {
            using var form = StartForm1();
            Pattern(Data(form).ChannelData[0], (5, 0, 1));
            Pattern(Data(form).SyncoutData[0], (1, 0, 1));
            // A non-zero value, so the check below shows that clearing also resets it.
            Data(form).AutoSyncPreTime = 300;

            SwitchMode(form, OutputModeEnum.CurrentMode, dialog =>
            {
                Get<RadioButton>(dialog, "rbClearData").Checked = true;
                Ok(dialog);
            });

            // Clearing empties channels and sync outputs alike, so nothing is left to convert on
            // the next switch.
            Assert.False(Data(form).HasData());
            Assert.Equal(0, Data(form).AutoSyncPreTime);
            Assert.Equal(OutputModeEnum.CurrentMode, Data(form).OutputMode);
            // The grid keeps only its single empty row.
            Assert.Single(Grid(form).Items);

            // Nothing to convert: no dialog (an unanswered one would be cancelled and undo the switch).
            SwitchMode(form, OutputModeEnum.VoltageMode);

            Assert.Equal(OutputModeEnum.VoltageMode, Data(form).OutputMode);
            Assert.True(Get<RadioButton>(form, "rbOutputModeVoltage").Checked);
        }

        [Fact]
        public void AutoSyncMakesTheSyncOutputFollowChannel1AndLocksIt()
        {
            using var form = StartForm1();
            Pattern(Data(form).ChannelData[0], (0, 0, 1), (5, 0, 2));
            // The map is indexed [sync output, channel]; [0, 0] makes sync 1 follow channel 1.
            Answer<AutoSyncSettings>(dialog =>
            {
                Get<NumericUpDown>(dialog, "nudPreTime").Value = 100;
                Get<NumericUpDown>(dialog, "nudPostTime").Value = 200;
                Get<CheckBox[,]>(dialog, "cbMap")[0, 0].Checked = true;
                Ok(dialog);
            });

            Click(form, "autosyncToolStripMenuItem");

            // High from 100 µs before the pulse (1 ms) to 200 µs after it (3 ms).
            Assert.Equal("0:900,1:2300", Points(Data(form).SyncoutData[0]));
            // Sync 2 is not mapped and stays empty.
            Assert.Equal("", Points(Data(form).SyncoutData[1]));
            Assert.True(Get<ToolStripMenuItem>(form, "autosyncToolStripMenuItem").Checked);
            // The locked output's cells open no editor.
            Assert.False(OpensEditor(form, "Sync 1"));
            // Neither a state from the right-click menu nor Delete changes the locked output.
            PatternTests.RightClickMenu(Grid(form), 0, "AmplitudeValue1", "Off");
            PatternTests.Select(Grid(form), 0);
            Click(form, "deleteToolStripMenuItem");
            Assert.Equal("0:900,1:2300", Points(Data(form).SyncoutData[0]));
        }

        [Fact]
        public void AutoSyncMapCoversOnlyTheDevicesChannelsAndSyncOutputs()
        {
            using var form = StartForm1();
            // Closes an update dialog, should connecting to the device show one.
            Answer<UpdateDialog>(d => d.Close());
            Connect(form, "STG 2004 Sim");
            // Set before the dialog opens, outside the device's range of sync outputs and
            // channels, to show such entries survive the dialog.
            Data(form).AutoSyncMap[5, 6] = true;
            Pattern(Data(form).ChannelData[3], (5, 0, 1));
            CheckBox[,] boxes = null;
            Answer<AutoSyncSettings>(dialog =>
            {
                boxes = Get<CheckBox[,]>(dialog, "cbMap");
                Get<NumericUpDown>(dialog, "nudPreTime").Value = 0;
                Get<NumericUpDown>(dialog, "nudPostTime").Value = 0;
                // Sync 2 follows channel 4, with zero pre and post time.
                boxes[1, 3].Checked = true;
                Ok(dialog);
            });

            Click(form, "autosyncToolStripMenuItem");

            Assert.Equal(8, boxes.Cast<CheckBox>().Count(b => b != null)); // 2 sync outputs x 4 channels
            // Indices past the device's sync outputs or channels have no box.
            Assert.Null(boxes[2, 0]);
            Assert.Null(boxes[0, 4]);
            Assert.True(Data(form).AutoSyncMap[1, 3]);
            Assert.True(Data(form).AutoSyncMap[5, 6]);
            // Worked: channel 4's 5 mV for 1 ms with no pre or post time makes sync 2 high for
            // exactly 1000 µs.
            Assert.Equal("1:1000", Points(Data(form).SyncoutData[1]));
        }

        [Fact]
        public void AmplitudeScalesTheChannelsAndSwitchesTheMode()
        {
            using var form = StartForm1();
            var channel = Pattern(Data(form).ChannelData[0], (4, 0, 1));
            var sync = Pattern(Data(form).SyncoutData[0], (1, 0, 1));
            Answer<AmplitudeControl>(dialog =>
            {
                // Worked: a scale of 50 turns 4 mV into 2 mV, i.e. 2000 in the points below.
                Get<NumericUpDown>(dialog, "nudScale").Value = 50;
                Get<RadioButton>(dialog, "rbCurrentMode").Checked = true;
                Ok(dialog);
            });

            Click(form, "amplitudeToolStripMenuItem");

            Assert.Equal("2000:1000", Points(channel));
            // The sync output's state is not scaled.
            Assert.Equal("1:1000", Points(sync));
            Assert.True(Get<RadioButton>(form, "rbOutputModeCurrent").Checked);
            Assert.Equal(OutputModeEnum.CurrentMode, Data(form).OutputMode);
            // The grid shows the scaled 2 under the current unit, with no factor from the convert
            // dialog applied on top.
            Assert.Equal(("2", "µA"), (CellText(Grid(form), 0, "AmplitudeValue0"), CellText(Grid(form), 0, "AmplitudeUnit0")));
        }

        [Fact]
        public void FilterAmplifierIsOfferedForTheFaStgAndSendsGainAndMeasurement()
        {
            using var form = StartForm1();
            var menu = Get<ToolStripMenuItem>(form, "filterAmplifierControlToolStripMenuItem");
            Answer<UpdateDialog>(d => d.Close());
            Connect(form, "STG 2004 Sim");
            // The menu stays disabled for the first simulated device.
            Assert.False(menu.Enabled);
            // The connect button is clicked again before connecting the second simulated device.
            Click(form, "btnConnect");
            Connect(form, "STG 3008-FA Sim");
            Assert.True(menu.Enabled);
            Answer<FilterAmplifierGain>(dialog =>
            {
                var gain = Get<ComboBox>(dialog, "cbGain");
                // FindStringExact picks the gain by its shown text rather than by a fixed index.
                gain.SelectedIndex = gain.FindStringExact("x 100");
                // Only the third channel's box is checked, so only that channel switches to
                // measurement.
                Get<CheckBox[]>(dialog, "cbMeasurement")[2].Checked = true;
                Ok(dialog);
            });

            Click(form, "filterAmplifierControlToolStripMenuItem");

            var stg = Sim("STG 3008-FA Sim");
            Assert.Equal(Stg3008FilterAmpAmplificationEnumNet.FA_GAIN_100, stg.FilterAmpGain);
            Assert.Equal(SimulatedChannelMode.Measurement, stg.ChannelMode[2]);
            Assert.Equal(SimulatedChannelMode.Voltage, stg.ChannelMode[1]);
            Assert.True(Data(form).FilterAmpEnableMeasurement[2]);
        }

        [Fact]
        public void AboutShowsVersionAndCopyright()
        {
            using var form = StartForm1();
            string version = null, copyright = null;
            Answer<About>(dialog =>
            {
                version = dialog.lblVersion.Text;
                copyright = dialog.lblCopyright.Text;
                dialog.Close();
            });

            Click(form, "aboutToolStripMenuItem");

            // Three dotted numbers, nothing before or after.
            Assert.Matches(@"^Version \d+\.\d+\.\d+$", version);
            // The window title ends with the same version text.
            Assert.EndsWith(version, form.Text);
            Assert.Contains("Copyright", copyright);
        }

        [Fact]
        public void ChannelChartDrawsThePulseWhereItIsAndNotTheHiddenChannel()
        {
            using var form = StartForm1();
            // Channel 1: 0 for 1 ms, then 5 mV for 1 ms. Channel 5, hidden on the STG 2004, is longer.
            Pattern(Data(form).ChannelData[0], (0, 0, 1), (5, 0, 1));
            // If channel 5 were drawn, its 8 ms would stretch the time axis and move the step away
            // from the middle asserted below.
            Pattern(Data(form).ChannelData[4], (9, 0, 8));
            Answer<UpdateDialog>(d => d.Close());
            Connect(form, "STG 2004 Sim");
            var chart = Get<ChartControl>(form, "channelChartControl");
            // Renders the chart into an off-screen bitmap so its pixels can be read.
            using var bitmap = new Bitmap(chart.Width, chart.Height);
            chart.DrawToBitmap(bitmap, new Rectangle(Point.Empty, chart.Size));

            // The summed RGB difference under 60 lets anti-aliased edge pixels still count as the
            // line's colour.
            bool Near(Color c, Color to) => Math.Abs(c.R - to.R) + Math.Abs(c.G - to.G) + Math.Abs(c.B - to.B) < 60;
            // Skips a band at the top one text line plus 6 px high, so only the plot area is
            // searched.
            List<Point> Pixels(Color colour) =>
                (from x in Enumerable.Range(0, bitmap.Width)
                 from y in Enumerable.Range(chart.Font.Height + 6, bitmap.Height - chart.Font.Height - 6)
                 where Near(bitmap.GetPixel(x, y), colour)
                 select new Point(x, y)).ToList();
            // Pixels in the colour used for channel 1's line.
            var line = Pixels(Color.FromArgb(31, 119, 180));
            // The plot is taken to span from x = 56 to 16 px short of the right edge; the pattern
            // lasts 2 ms and the step comes at 1 ms, so it should fall at the midpoint.
            int left = 56, right = chart.Width - 16, middle = (left + right) / 2;

            // Before the pulse the line lies at 0; the high level lies only over the second half.
            var zero = line.Where(p => p.X > left + 3 && p.X < middle - 3).Select(p => p.Y).ToList();
            Assert.NotEmpty(zero);
            Assert.True(zero.Max() - zero.Min() <= 2, "flat before the pulse");
            // Screen Y grows downward, so the high level lies more than 5 px above the flat zero
            // line.
            var high = line.Where(p => p.Y < zero.Min() - 5).ToList();
            Assert.NotEmpty(high);
            Assert.InRange(high.Min(p => p.X), middle - 3, middle + 3);
            Assert.InRange(high.Max(p => p.X), right - 3, right + 3);
            // Pixels in channel 5's colour would mean the hidden channel was drawn.
            Assert.True(Pixels(Color.FromArgb(148, 103, 189)).Count == 0, "hidden channel 5 drawn");
        }
    }
}
