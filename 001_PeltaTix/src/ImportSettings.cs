/*
 * Collects raw tokenised data lines per channel, shows them in an editable-settings preview and,
 * on Import, writes them into the pattern rows of the StmFileData passed to the constructor. The
 * caller must call AddChannel before AddDataFileLine, because lines go into the bucket of the most
 * recently added channel. CheckHeaderRow and AddDataFileLine validate against the format selected
 * by DataFormat. While the dialog is shown, the combo box and text box handlers update DataFormat,
 * OutputMode, FirstRow and Amplification and refresh the preview. Import then reads those same
 * fields to scale and place each value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace PeltaTix;

public partial class ImportSettings : Form
{
    /// <summary>
    /// Kinds of token columns. CheckHeaderRow compares header tokens with these names, ignoring
    /// case, and the names also appear in the format combo text and the column headers, so renaming
    /// a member changes which headers are accepted.
    /// </summary>
    private enum EnKeys
    {
        Value,
        Time,
        Repeat,
        Pulse,
        AbsoluteTime
    }

    /// <summary>
    /// The instance Import fills and returns; no copy is made.
    /// </summary>
    private readonly StmFileData stmFileData;

    /// <summary>
    /// Chooses the Load layout: when true, format, output mode, target and first line are fixed and
    /// only the source channel can be picked.
    /// </summary>
    internal bool ValidHeaderFound;
    /// <summary>
    /// Splits channel numbers between ChannelData and SyncoutData in GetChannelOrSyncoutData.
    /// </summary>
    internal int NumChannels;
    internal OutputModeEnum OutputMode;
    /// <summary>
    /// Index into HeadersForFormat and into the cbDataFormat items, so it must stay within 0 to 5.
    /// </summary>
    internal int DataFormat;
    /// <summary>
    /// Lines whose LineNumber is below this are shaded in the preview and skipped by ImportLines.
    /// </summary>
    internal int FirstRow;
    internal decimal Amplification;

    /// <summary>
    /// Key of the bucket AddDataFileLine appends to; -1 until AddChannel is called.
    /// </summary>
    private int activeCannel = -1;

    /// <summary>
    /// Lines per channel number; key -1 holds data without a channel, which is imported into the
    /// channel picked in cbImportIntoChannel.
    /// </summary>
    private readonly Dictionary<int, List<DataFileLine>>
        dataFileDictionary = [];

    private readonly TextBox tbDataFormat = new();
    private readonly TextBox tbOutputMode = new();
    private readonly TextBox tbSourceChannel = new();
    private readonly TextBox tbImportIntoChannel = new();

    /// <summary>
    /// Index of the AbsoluteTime/Value format, which changes the scale factors in ImportLines and
    /// the unit prefixes in Rebuildcolumns.
    /// </summary>
    private const int McRackFormat = 5;

    /// <summary>
    /// One entry per format. The position of a key gives the meaning of the token at that position,
    /// and the entry length is the token count required when lengths are checked.
    /// </summary>
    private static readonly EnKeys[][] HeadersForFormat =
    [
        [EnKeys.Value, EnKeys.Time, EnKeys.Value, EnKeys.Time],
        [EnKeys.Value, EnKeys.Time, EnKeys.Value, EnKeys.Time, EnKeys.Repeat],
        [EnKeys.Value, EnKeys.Time, EnKeys.Value, EnKeys.Time, EnKeys.Value, EnKeys.Time, EnKeys.Repeat],
        [EnKeys.Value, EnKeys.Time],
        [EnKeys.Pulse, EnKeys.Value, EnKeys.Value, EnKeys.Time],
        [EnKeys.AbsoluteTime, EnKeys.Value]
    ];

    public ImportSettings(StmFileData stmFileData)
    {
        InitializeComponent();
        this.stmFileData = stmFileData;

        // Builds texts such as "Format type 4: Value Time", so the combo index equals the
        // HeadersForFormat index.
        for (var i = 0; i < HeadersForFormat.Length; i++)
        {
            var item = "Format type " + (i + 1) + ":";
            item = HeadersForFormat[i].Aggregate(item, (current, header) => current + (" " + header));
            cbDataFormat.Items.Add(item);
        }

        // Items are added in enum order, so the handler can cast SelectedIndex back to
        // OutputModeEnum.
        foreach (OutputModeEnum outputMode in Enum.GetValues(typeof(OutputModeEnum)))
            cbOutputMode.Items.Add(outputMode);

        // Channels come first, then syncouts, and each item keeps the channel object as its key
        // for GetChannelOrSyncoutData.
        foreach (var channel in stmFileData.ChannelData)
        {
            var item = new ComboBoxItem(channel, channel.Name);
            cbImportIntoChannel.Items.Add(item);
        }

        foreach (var channel in stmFileData.SyncoutData)
        {
            var item = new ComboBoxItem(channel, channel.Name);
            cbImportIntoChannel.Items.Add(item);
        }
    }

    /// <summary>
    /// Dictionary.Add throws when the same channel number is added twice.
    /// </summary>
    public void AddChannel(int channelNumber)
    {
        dataFileDictionary.Add(channelNumber, []);
        activeCannel = channelNumber;
    }

    /// <summary>
    /// Needs both the exact count and the exact order. For format index 3, the tokens "time, value"
    /// fail with "Incorrect header item 'time'".
    /// </summary>
    public bool CheckHeaderRow(string[] tokens, out string error)
    {
        error = string.Empty;

        if (tokens.Length != HeadersForFormat[DataFormat].Length)
        {
            error = "Wrong number of header items for specified format";
            return false;
        }

        for (var index = 0; index < tokens.Length; index++)
        {
            if (string.Compare(tokens[index], HeadersForFormat[DataFormat][index].ToString(), StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                error = "Incorrect header item '" + tokens[index] + "'";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// When checkLength is false neither check runs, so lines of any length are stored and
    /// activeCannel must already be a key of the dictionary.
    /// </summary>
    public bool AddDataFileLine(int lineNumer, string[] tokens, bool checkLength, out string error)
    {
        error = string.Empty;
        if (checkLength && tokens.Length != HeadersForFormat[DataFormat].Length)
        {
            error = "Wrong number of data items for specified format";
            return false;
        }

        if (checkLength && activeCannel < 0)
        {
            error = "Invalid Channel number";
            return false;
        }

        dataFileDictionary[activeCannel].Add(new DataFileLine(lineNumer, tokens));
        return true;
    }

    /// <summary>
    /// Buckets whose channel number maps to no target are skipped silently.
    /// </summary>
    public StmFileData Import()
    {
        stmFileData.OutputMode = OutputMode;

        foreach (var (channelNumber, data) in dataFileDictionary)
        {
            var activeChannel = GetChannelOrSyncoutData(channelNumber);
            if (activeChannel != null)
            {
                ImportLines(stmFileData, activeChannel, data);
            }
        }

        return stmFileData;
    }

    /// <summary>
    /// -1 maps to the selected target item; 0 to NumChannels-1 maps to ChannelData; higher numbers
    /// map to SyncoutData after subtracting NumChannels. Only indexes below 8 resolve. With
    /// NumChannels 4, 5 gives SyncoutData[1] and 12 gives null; other negatives also give null.
    /// </summary>
    private ChannelOrSyncoutData? GetChannelOrSyncoutData(int channelNumber)
    {
        if (channelNumber < 0)
        {
            if (channelNumber == -1)
            {
                return (cbImportIntoChannel.SelectedItem as ComboBoxItem)?.Key as ChannelOrSyncoutData;
            }
        }
        else if (channelNumber < NumChannels)
        {
            if (channelNumber < 8)
            {
                return stmFileData.ChannelData[channelNumber];
            }
        }
        else
        {
            channelNumber -= NumChannels;
            if (channelNumber < 8)
            {
                return stmFileData.SyncoutData[channelNumber];
            }
        }

        return null;
    }

    /// <summary>
    /// Each line from FirstRow on fills one pattern row, and the row list always ends with one
    /// empty row. Skipped lines use no row and do not move the absolute-time reference.
    /// </summary>
    private void ImportLines(StmFileData stmFileData, ChannelOrSyncoutData activeChannel, IReadOnlyList<DataFileLine> dataFileLines)
    {
        var patternRowCount = 0;
        var absoluteTime = 0m;
        // The imported rows replace the channel's rows, starting from one empty row.
        activeChannel.PatternRows.Clear();
        activeChannel.PatternRows.Add(new PatternRow(activeChannel));
        foreach (var item in dataFileLines)
        {
            if (item.LineNumber < FirstRow)
                continue;

            // Slot counters per line. Amplitudes and durations go to consecutive slots in token
            // order.
            var amplitudeCounter = 0;
            var repeatCounter = 0;
            var timeCounter = 0;

            var tokens = item.Tokens;

            // The McRack format multiplies times by 1,000,000 and leaves values unscaled. Other
            // formats leave times unscaled and multiply values by 1000.
            var timeMultiplier = DataFormat == McRackFormat ? 1_000_000m : 1m;
            var amplitudeMultiplier = DataFormat == McRackFormat ? 1m : 1000m;

            for (var index = 0; index < tokens.Length; index++)
            {
                // A failed parse is ignored and the token counts as 0.
                decimal.TryParse(tokens[index], NumberStyles.Float, NumberFormatInfo.InvariantInfo, out var decimalValue);
                switch (HeadersForFormat[DataFormat][index])
                {
                    case EnKeys.Value:
                        // After a Sine or Rectangular pulse code the next Value token is dropped
                        // without using a slot. For "2, 0.5, 0.3, 100" with Amplification 1, the
                        // row gets Sine, amplitude slot 0 = 300 and duration slot 0 = 100.
                        if (repeatCounter > 0)
                        {
                            repeatCounter--;
                            continue;
                        }

                        activeChannel.PatternRows[patternRowCount].SetAmplitudeInnAuV(amplitudeCounter++, decimalValue * Amplification * amplitudeMultiplier, OutputMode);
                        break;
                    case EnKeys.Time:
                        activeChannel.PatternRows[patternRowCount].SetDurationInus(timeCounter++, decimalValue * timeMultiplier);
                        break;
                    case EnKeys.AbsoluteTime:
                        // The duration is the difference from the previous imported line's time,
                        // starting at 0. For McRack times 0.001 and 0.003, the durations are 1000
                        // and 2000.
                        activeChannel.PatternRows[patternRowCount].SetDurationInus(timeCounter++, (decimalValue - absoluteTime) * timeMultiplier);
                        absoluteTime = decimalValue;
                        break;
                    case EnKeys.Repeat:
                        // The cast truncates, so 2.7 gives 2.
                        activeChannel.PatternRows[patternRowCount].RowRepeat = (int)decimalValue;
                        break;
                    case EnKeys.Pulse:
                        // Code 1 is Ramp and 2 is Sine; any other value, including 0 or an
                        // unparsable token, is Rectangular.
                        switch ((int)decimalValue)
                        {
                            case 1:
                                activeChannel.PatternRows[patternRowCount].PulseForm = PulseFormEnum.Ramp;
                                break;
                            case 2:
                                activeChannel.PatternRows[patternRowCount].PulseForm = PulseFormEnum.Sine;
                                repeatCounter = 1;
                                break;
                            default:
                                activeChannel.PatternRows[patternRowCount].PulseForm = PulseFormEnum.Rectangular;
                                repeatCounter = 1;
                                break;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            patternRowCount++;

            // Adds the next row only when the filled row was the last one.
            if (activeChannel.PatternRows.Count == patternRowCount)
            {
                activeChannel.PatternRows.Add(new PatternRow(activeChannel));
            }
        }
    }

    private void ImportSettings_Load(object sender, EventArgs e)
    {
        // Keys are shown one-based, so key -1 appears as "Channel 0".
        foreach (var item in dataFileDictionary)
        {
            var comboBoxItem = new ComboBoxItem(item.Key, "Channel " + (item.Key + 1));
            cbSourceChannel.Items.Add(comboBoxItem);
        }

        // Setting these texts fires the TextChanged handlers, which set Amplification and FirstRow
        // to 1.
        tbAmplification.Text = "1";
        tbFirstRow.Text = "1";

        if (ValidHeaderFound)
        {
            cbDataFormat.Visible = false;
            cbOutputMode.Visible = false;
            cbImportIntoChannel.Visible = false;
            lblFirstRow.Visible = false;
            tbFirstRow.Visible = false;

            tbDataFormat.Location = LocationWithOffset(cbDataFormat.Location);
            tbDataFormat.Margin = cbDataFormat.Margin;
            tbDataFormat.Name = "tbDataFormast";
            tbDataFormat.Size = cbDataFormat.Size + new System.Drawing.Size(2, 2);
            tbDataFormat.TextAlign = HorizontalAlignment.Left;
            tbDataFormat.Text = cbDataFormat.Items[DataFormat]?.ToString();
            tbDataFormat.ReadOnly = true;
            tbDataFormat.Visible = true;
            Controls.Add(tbDataFormat);


            tbOutputMode.Location = LocationWithOffset(cbOutputMode.Location);
            tbOutputMode.Margin = cbOutputMode.Margin;
            tbOutputMode.Name = nameof(tbOutputMode);
            tbOutputMode.Size = cbOutputMode.Size + new System.Drawing.Size(2, 2);
            tbOutputMode.TextAlign = HorizontalAlignment.Left;
            tbOutputMode.Text = cbOutputMode.Items[(int)OutputMode]?.ToString();
            tbOutputMode.ReadOnly = true;
            tbOutputMode.Visible = true;
            Controls.Add(tbOutputMode);

            tbImportIntoChannel.Location = LocationWithOffset(cbImportIntoChannel.Location);
            tbImportIntoChannel.Margin = cbImportIntoChannel.Margin;
            tbImportIntoChannel.Name = nameof(tbImportIntoChannel);
            tbImportIntoChannel.Size = cbImportIntoChannel.Size + new System.Drawing.Size(2, 2);
            tbImportIntoChannel.TextAlign = HorizontalAlignment.Left;
            tbImportIntoChannel.ReadOnly = true;
            tbImportIntoChannel.Visible = true;
            Controls.Add(tbImportIntoChannel);

            // Fires cbSourceChannel_SelectedIndexChanged, which loads the preview and shows the
            // target name. This throws when no channel was added.
            cbSourceChannel.SelectedIndex = 0;
        }
        else
        {
            cbSourceChannel.Visible = false;
            tbSourceChannel.Location = LocationWithOffset(cbSourceChannel.Location);
            tbSourceChannel.Margin = cbSourceChannel.Margin;
            tbSourceChannel.Name = nameof(tbSourceChannel);
            tbSourceChannel.Size = cbSourceChannel.Size + new System.Drawing.Size(2, 2);
            tbSourceChannel.TextAlign = HorizontalAlignment.Left;
            tbSourceChannel.Text = "All Data";
            tbSourceChannel.ReadOnly = true;
            tbSourceChannel.Visible = true;
            Controls.Add(tbSourceChannel);

            // These assignments fire their handlers, which rebuild the columns and load the -1
            // bucket, so that bucket must exist on this path.
            cbDataFormat.SelectedIndex = McRackFormat;
            cbOutputMode.SelectedIndex = 0;
            cbImportIntoChannel.SelectedIndex = 0;
        }

        // Runs after the selections above, so columns are rebuilt once more and FormatRow shading
        // is attached only now.
        InitOlv();

        return;

        // Point is a struct, so Offset changes only the local copy that is returned.
        static System.Drawing.Point LocationWithOffset(System.Drawing.Point point)
        {
            point.Offset(-1, -1);
            return point;
        }
    }

    private void InitOlv()
    {
        olvImportPreview.ShowGroups = false;
        olvImportPreview.GridLines = true;
        olvImportPreview.OwnerDraw = true;
        olvImportPreview.UseCellFormatEvents = true;
        olvImportPreview.RowHeight = olvImportPreview.Font.Height + 5;
        // Shades lines that ImportLines would skip. FormatRow fires only because OwnerDraw and
        // UseCellFormatEvents are set.
        olvImportPreview.FormatRow += (_, e) =>
        {
            if (((DataFileLine)e.Model).LineNumber < FirstRow)
                e.Item.BackColor = Color.Lavender;
        };

        Rebuildcolumns();
    }

    /// <summary>
    /// Adds a fixed Line column, then one column per format position.
    /// </summary>
    private void Rebuildcolumns()
    {
        var lineNumberColumn = new OLVColumn
        {
            Name = nameof(DataFileLine.LineNumber),
            AspectName = nameof(DataFileLine.LineNumber),
            Text = "Line",
            IsVisible = true,
            IsEditable = false
        };

        olvImportPreview.AllColumns.Clear();
        olvImportPreview.AllColumns.Add(lineNumberColumn);

        for (var i = 0; i < HeadersForFormat[DataFormat].Length; i++)
        {
            // Copies the loop variable, because a for-loop variable is shared across iterations
            // and every getter would otherwise read its final value.
            var index = i;
            var header = HeadersForFormat[DataFormat][index];

            // Prefix chosen by factor: a voltage Value outside McRack gives "[mV]", a current
            // Value in McRack gives "[nA]", and Time gives "[s]" for McRack or "[µs]" otherwise.
            // Factor -1 gives no unit.
            var units = new[] { "", "m", "µ", "n" };
            string unit;
            int factor;

            switch (header)
            {
                case EnKeys.Value:
                    // Any mode other than VoltageMode is labelled as current.
                    unit = OutputMode == OutputModeEnum.VoltageMode ? "V" : "A";

                    factor = OutputMode == OutputModeEnum.VoltageMode ? 1 : 2;
                    factor = DataFormat == McRackFormat ? factor + 1 : factor;
                    break;
                case EnKeys.Time:
                    unit = "s";

                    factor = DataFormat == McRackFormat ? 0 : 2;
                    break;
                default:
                    unit = string.Empty;
                    factor = -1;
                    break;
            }

            var newColumn = new OLVColumn
            {
                Name = string.Empty,
                AspectGetter = (rowObject) =>
                {
                    var line = (DataFileLine)rowObject;
                    if (index >= line.Tokens.Length)
                        return null;

                    // Preview values are token × Amplification only, without the 1000 factor
                    // ImportLines applies. Unparsable values show the raw token.
                    if (HeadersForFormat[DataFormat][index] == EnKeys.Value &&
                         decimal.TryParse(line.Tokens[index], NumberStyles.Float, NumberFormatInfo.InvariantInfo, out var value))
                    {
                        return value * Amplification;
                    }

                    return line.Tokens[index];
                },
                Text = header + (factor >= 0 ? " [" + units[factor] + unit + "]" : string.Empty),
                Width = ScaleForm.ScaleWidth(100),
                IsVisible = true,
                IsEditable = false
            };

            olvImportPreview.AllColumns.Add(newColumn);
        }

        var headerStyle = new HeaderFormatStyle();
        headerStyle.SetBackColor(Color.WhiteSmoke);
        headerStyle.SetForeColor(Color.Black);

        // Fixed width and no sorting keep the file order and the layout stable.
        foreach (var column in olvImportPreview.AllColumns)
        {
            column.MinimumWidth = column.Width;
            column.MaximumWidth = column.Width;
            column.Sortable = false;
            column.HeaderFormatStyle = headerStyle;
        }

        olvImportPreview.RebuildColumns();
    }

    private void cbSourceChannel_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Source items carry int keys set in Load.
        var item = ((ComboBox)sender).SelectedItem as ComboBoxItem ?? throw new InvalidOperationException();
        olvImportPreview.SetObjects(dataFileDictionary[(int)item.Key]);
        tbImportIntoChannel.Text = GetChannelOrSyncoutData((int)item.Key)?.Name;
    }

    private void cbDataFormat_SelectedIndexChanged(object sender, EventArgs e)
    {
        DataFormat = ((ComboBox)sender).SelectedIndex;
        // Clears the objects before the columns change, then reloads only the -1 bucket.
        olvImportPreview.SetObjects(null);
        Rebuildcolumns();
        olvImportPreview.SetObjects(dataFileDictionary[-1]);
    }

    private void cbOutputMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        OutputMode = (OutputModeEnum)((ComboBox)sender).SelectedIndex;
        olvImportPreview.SetObjects(null);
        Rebuildcolumns();
        olvImportPreview.SetObjects(dataFileDictionary[-1]);
    }

    private void tbFirstRow_TextChanged(object sender, EventArgs e)
    {
        // A failed parse sets FirstRow to 0. Reassigning Objects makes the list redraw, so the
        // shading follows.
        _ = int.TryParse(tbFirstRow.Text, out FirstRow);
        olvImportPreview.SetObjects(olvImportPreview.Objects);
    }

    private void tbAmplification_TextChanged(object sender, EventArgs e)
    {
        // Without AllowThousands, text like "1,5" fails and sets Amplification to 0.
        _ = decimal.TryParse(tbAmplification.Text, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out Amplification);
        olvImportPreview.SetObjects(olvImportPreview.Objects);
    }

    /// <summary>
    /// One source line: its number, used for FirstRow, and its raw tokens, kept as the array passed
    /// in.
    /// </summary>
    public class DataFileLine
    {
        public int LineNumber;
        public string[] Tokens;

        internal DataFileLine(int lineNumber, string[] tokens)
        {
            LineNumber = lineNumber;
            Tokens = tokens;
        }
    }
}
