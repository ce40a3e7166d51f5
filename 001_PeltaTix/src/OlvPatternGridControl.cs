/*
 * A user control that shows the pattern rows of one ChannelOrSyncoutData in an ObjectListView and
 * lets the user edit them in place. InitOlvGrid builds the columns once: a line number, the pulse
 * form, then three phases of amplitude value, amplitude unit, duration value and duration unit,
 * then row and group repeat. UpdateAmplitudeUnitColumnGetter must run before the amplitude unit
 * columns can show anything, because InitOlvGrid gives them no getter. UpdateObjectList retitles
 * and shows or hides columns for the channel type, then binds the rows. The list's Tag holds the
 * bound ChannelOrSyncoutData and is read by every getter, event handler and IsCellDisabled. Each
 * change made through the grid ends with UpdateChannelInfo and the CellEditFishished callback.
 */
using BrightIdeasSoftware;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PeltaTix
{
    /// <summary>
    /// Hosts a single docked ObjectListView. Per-column editability is recomputed for whichever row
    /// is being clicked or edited.
    /// </summary>
    public class OlvPatternGridControl : UserControl
    {
        /// <summary>
        /// Signature of the callback raised after rows change through this control: cell edits,
        /// right-click value picks, group and ungroup, paste, and delete or cut.
        /// </summary>
        internal delegate void OnCellEditFishished();
        /// <summary>
        /// Invoked with a null check everywhere, so leaving it unset is allowed.
        /// </summary>
        internal OnCellEditFishished? CellEditFishished;

        /// <summary>
        /// Only disposed in Dispose; nothing in this control adds to it.
        /// </summary>
        private IContainer? components = null;
        /// <summary>
        /// Created in InitializeComponent, which the constructor runs before anything else can
        /// touch it.
        /// </summary>
        private ObjectListView olvStgPattern = null!;

        /// <summary>
        /// Columns greyed out and made read-only for sync channels. IsCellDisabled matches them
        /// against the column Name strings built in InitOlvGrid, so renaming a column there means
        /// updating these lists.
        /// </summary>
        readonly string[] syncDisableList = ["PulseForm",
                                                     "AmplitudeUnit0",
                                                     "AmplitudeUnit1",
                                                     "AmplitudeUnit2"];
        /// <summary>
        /// For ramp pulses, all of phase 0 stays editable. Of phase 1, only the amplitude value and
        /// unit stay editable; every phase 2 column is disabled.
        /// </summary>
        readonly string[] rampDisableList = ["DurationValue1",
                                                     "DurationUnit1",
                                                     "AmplitudeValue2",
                                                     "AmplitudeUnit2",
                                                     "DurationValue2",
                                                     "DurationUnit2"];
        /// <summary>
        /// For sine pulses only the phase 0 amplitude and duration columns stay editable.
        /// </summary>
        readonly string[] sineDisableList = ["AmplitudeValue1",
                                                     "AmplitudeUnit1",
                                                     "DurationValue1",
                                                     "DurationUnit1",
                                                     "AmplitudeValue2",
                                                     "AmplitudeUnit2",
                                                     "DurationValue2",
                                                     "DurationUnit2"];
        /// <summary>
        /// Private row clipboard, separate from the Windows clipboard. Copy fills it with
        /// Clone(null) copies, and paste inserts a fresh Clone(patternGrid) of each entry. Paste
        /// never clears it, so the same rows can be pasted again.
        /// </summary>
        private readonly List<PatternRow> clipBoard = [];

        public OlvPatternGridControl()
        {
            InitializeComponent();
        }

        #region Init and update stgPattern grid
        /// <summary>
        /// Must run before UpdateObjectList, which indexes AllColumns by the order built here. It
        /// clears AllColumns first, so a second call rebuilds the columns from scratch. The editor
        /// registrations go into ObjectListView's static EditorRegistry, so they apply to every
        /// ObjectListView in the process.
        /// </summary>
        internal void InitOlvGrid()
        {
            olvStgPattern.ShowGroups = false;
            olvStgPattern.GridLines = true;
            olvStgPattern.CellEditActivation = ObjectListView.CellEditActivateMode.SingleClick;
            olvStgPattern.CellEditUseWholeCell = true;
            olvStgPattern.OwnerDraw = true;
            olvStgPattern.AllColumns.Clear();
            // Rows are the font height plus 5 pixels.
            olvStgPattern.RowHeight = olvStgPattern.Font.Height + 5;

            // Maps each unit enum type to the drop-down EnumEditor, so cells holding such a value
            // are edited through a list of the enum's values.
            BrightIdeasSoftware.ObjectListView.EditorRegistry.Register(typeof(DurationUnitEnum), typeof(EnumEditor<DurationUnitEnum>));
            BrightIdeasSoftware.ObjectListView.EditorRegistry.Register(typeof(AmplitudeCurrentUnitEnum), typeof(EnumEditor<AmplitudeCurrentUnitEnum>));
            BrightIdeasSoftware.ObjectListView.EditorRegistry.Register(typeof(AmplitudeVoltageUnitEnum), typeof(EnumEditor<AmplitudeVoltageUnitEnum>));

            OLVColumn idColumn = new();
            OLVColumn pulseColumn = new();
            OLVColumn seperatorColumn = new();

            GroupBoxRenderer renderer = new();

            idColumn.Name = "LineNumber";
            // Shows the row's 1-based position in PatternRows, found with Equals; the third row
            // shows 3. A row missing from the list gives -1 + 1 = 0.
            idColumn.AspectGetter = item => { return (olvStgPattern.Tag as ChannelOrSyncoutData)!.PatternRows.FindIndex(a => a.Equals(item)) + 1; };
            idColumn.Text = "";
            idColumn.Width = ScaleForm.ScaleWidth(40);
            idColumn.TextAlign = HorizontalAlignment.Center;
            idColumn.IsEditable = false;

            pulseColumn.Name = "PulseForm";
            // The AutoSync pre row always shows a fixed label. Other rows show their pulse form
            // only on a Channel; for sync channels or an unbound grid the cell stays empty.
            pulseColumn.AspectGetter = (rowObject) =>
            {
                var patternGrid = (olvStgPattern.Tag as ChannelOrSyncoutData);

                if (((PatternRow)rowObject).AutoSyncPreTime)
                    return "AutoSync Pre";

                if (patternGrid == null || patternGrid.ChannelType != ChannelTypeEnum.Channel)
                    return null;

                return ((PatternRow)rowObject).PulseForm;
            };
            pulseColumn.AspectPutter = (rowObject, value) => ((PatternRow)rowObject).PulseForm = (PulseFormEnum)value!;
            // Displays the enum's Description attribute text when it has one.
            pulseColumn.AspectToStringConverter = GetEnumName;
            pulseColumn.Text = "Pulse";
            pulseColumn.Width = ScaleForm.ScaleWidth(100);
            pulseColumn.IsEditable = true;

            seperatorColumn.Name = "Seperator";
            seperatorColumn.AspectName = "";
            seperatorColumn.Text = "";
            seperatorColumn.Width = ScaleForm.ScaleWidth(10);
            seperatorColumn.IsEditable = false;

            olvStgPattern.AllColumns.Add(idColumn);
            olvStgPattern.AllColumns.Add(pulseColumn);
            olvStgPattern.AllColumns.Add(seperatorColumn);

            // One block of columns per phase, indexes 0 to 2.
            for (int i = 0; i < 3; i++)
            {
                // The for-loop variable is a single variable shared by all iterations, so each
                // lambda below needs its own copy; without it every column would read index 3.
                int phaseIndex = i;
                OLVColumn amplitudeValueColumn = new();
                OLVColumn amplitudeUnitColumn = new();
                OLVColumn durationValueColumn = new();
                OLVColumn durationUnitColumn = new();
                OLVColumn seperator = new();

                amplitudeValueColumn.Name = "AmplitudeValue" + phaseIndex.ToString();
                // The phase index is kept in Tag, and olvStgPattern_FormatCell reads it back.
                amplitudeValueColumn.Tag = phaseIndex;
                // Returns null for disabled cells, so they render empty. Channels show the decimal
                // amplitude. Sync channels show the stored amplitude cast to DigoutOffOnEnum, so
                // the cell holds an enum and is edited through a value list. This uses the row's
                // own ChannelOrSyncoutData rather than the list's Tag.
                amplitudeValueColumn.AspectGetter = (rowObject) =>
                {
                    var patternRow = (PatternRow)rowObject;

                    if (IsCellDisabled(olvStgPattern.Tag as ChannelOrSyncoutData, patternRow, amplitudeValueColumn.Name))
                        return null;

                    if (patternRow.ChannelOrSyncoutData.ChannelType == ChannelTypeEnum.Channel)
                        return patternRow.Amplitude[phaseIndex];
                    else
                        return (DigoutOffOnEnum)(int)patternRow.Amplitude[phaseIndex];
                };
                // On a Channel the typed text is parsed with commas turned into points under the
                // invariant culture, then rounded to one decimal. For example, "1,26" becomes 1.26
                // and is stored as 1.3. A failed parse leaves d at 0, so unreadable input stores
                // 0. On sync channels the value comes from the enum editor and is stored as its
                // integer.
                amplitudeValueColumn.AspectPutter = (rowObject, value) =>
                {
                    if (((PatternRow)rowObject).ChannelOrSyncoutData.ChannelType == ChannelTypeEnum.Channel)
                    {
                        Decimal.TryParse(((string)value!).Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal d);
                        ((PatternRow)rowObject).Amplitude[phaseIndex] = decimal.Round(d, 1);
                    }
                    else
                        ((PatternRow)rowObject).Amplitude[phaseIndex] = (int)value!;
                };
                amplitudeValueColumn.Text = "value";
                amplitudeValueColumn.Width = ScaleForm.ScaleWidth(50);
                amplitudeValueColumn.IsEditable = true;
                amplitudeValueColumn.AutoCompleteEditor = false;
                amplitudeValueColumn.TextAlign = HorizontalAlignment.Right;

                amplitudeUnitColumn.Name = "AmplitudeUnit" + phaseIndex.ToString();
                amplitudeUnitColumn.Tag = phaseIndex;
                // Only the display converter is set here; UpdateAmplitudeUnitColumnGetter supplies
                // the getter and putter for the current output mode.
                amplitudeUnitColumn.AspectToStringConverter = GetEnumName;
                amplitudeUnitColumn.Text = "";
                amplitudeUnitColumn.Width = ScaleForm.ScaleWidth(44);
                amplitudeUnitColumn.IsEditable = true;

                durationValueColumn.Name = "DurationValue" + phaseIndex.ToString();
                durationValueColumn.Tag = phaseIndex;
                // Disabled duration cells return null and show as empty.
                durationValueColumn.AspectGetter = (rowObject) => { if (!IsCellDisabled(olvStgPattern.Tag as ChannelOrSyncoutData, (PatternRow)rowObject, durationValueColumn.Name)) return ((PatternRow)rowObject).Duration[phaseIndex]; else return null; };
                // The "0.#" format shows at most one decimal, so 2.0 shows as "2" and 0.5 as
                // "0.5".
                durationValueColumn.AspectToStringConverter = value =>
                {
                    if (value == null)
                        return string.Empty;
                    return ((decimal)value).ToString("0.#");
                };
                // Parsed and rounded the same way as the amplitude. "abc" fails to parse and
                // stores a duration of 0.
                durationValueColumn.AspectPutter = (rowObject, value) =>
                {
                    Decimal.TryParse(((string)value!).Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal d);
                    ((PatternRow)rowObject).Duration[phaseIndex] = decimal.Round(d, 1);
                };
                durationValueColumn.Text = "time";
                durationValueColumn.Width = ScaleForm.ScaleWidth(50);
                durationValueColumn.IsEditable = true;
                durationValueColumn.AutoCompleteEditor = false;
                durationValueColumn.TextAlign = HorizontalAlignment.Right;

                durationUnitColumn.Name = "DurationUnit" + phaseIndex.ToString();
                durationUnitColumn.Tag = phaseIndex;
                // Disabled cells return null, so the unit is hidden where its duration is
                // disabled.
                durationUnitColumn.AspectGetter = (rowObject) => { if (!IsCellDisabled(olvStgPattern.Tag as ChannelOrSyncoutData, (PatternRow)rowObject, durationUnitColumn.Name)) return ((PatternRow)rowObject).DurationUnit[phaseIndex]; else return null; };
                durationUnitColumn.AspectPutter = (rowObject, value) => ((PatternRow)rowObject).DurationUnit[phaseIndex] = (DurationUnitEnum)value!;
                durationUnitColumn.AspectToStringConverter = GetEnumName;
                durationUnitColumn.Text = "";
                durationUnitColumn.Width = ScaleForm.ScaleWidth(40);
                durationUnitColumn.IsEditable = true;

                // Every separator shares the name "Seperator", which olvStgPattern_FormatCell and
                // UpdateIsEditableForCurrentRow match on.
                seperator.Name = "Seperator";
                seperator.AspectName = "";
                seperator.Text = "";
                seperator.Width = ScaleForm.ScaleWidth(10);
                seperator.IsEditable = false;

                olvStgPattern.AllColumns.Add(amplitudeValueColumn);
                olvStgPattern.AllColumns.Add(amplitudeUnitColumn);
                olvStgPattern.AllColumns.Add(durationValueColumn);
                olvStgPattern.AllColumns.Add(durationUnitColumn);
                olvStgPattern.AllColumns.Add(seperator);
            }

            OLVColumn rowRepeatColumn = new();
            OLVColumn groupRepeatColumn = new();

            rowRepeatColumn.Name = "RowRepeat";
            rowRepeatColumn.AspectName = "RowRepeat";
            // A row repeat of 0 is shown as an empty cell.
            rowRepeatColumn.AspectToStringConverter = value => (int)value! == 0 ? string.Empty : value.ToString()!;
            rowRepeatColumn.Text = "Row repeat";
            rowRepeatColumn.Width = ScaleForm.ScaleWidth(100);
            rowRepeatColumn.IsEditable = false;
            rowRepeatColumn.TextAlign = HorizontalAlignment.Right;

            groupRepeatColumn.Name = "GroupRepeat";
            groupRepeatColumn.AspectName = "GroupRepeat";
            // Only positive group repeats are shown. The negative values that Group gives to rows
            // inside a group are shown empty, and so is 0.
            groupRepeatColumn.AspectToStringConverter = value => (int)value! > 0 ? value.ToString()! : string.Empty;
            groupRepeatColumn.Text = "Group repeat";
            groupRepeatColumn.Width = ScaleForm.ScaleWidth(100);
            groupRepeatColumn.IsEditable = false;
            groupRepeatColumn.TextAlign = HorizontalAlignment.Right;

            olvStgPattern.AllColumns.Add(rowRepeatColumn);
            olvStgPattern.AllColumns.Add(groupRepeatColumn);

            // set format for group with columns
            HeaderFormatStyle headerFormatStyle = new();
            headerFormatStyle.SetBackColor(Color.WhiteSmoke);
            headerFormatStyle.SetForeColor(Color.Black);

            // Every column gets a fixed width (minimum equal to maximum), no sorting, the shared
            // box renderer and the header style. Without sorting, list row indexes stay equal to
            // PatternRows indexes, and PasteValuesFromClipboard depends on that.
            foreach (var column in olvStgPattern.AllColumns)
            {
                column.MinimumWidth = column.Width;
                column.MaximumWidth = column.Width;
                column.Sortable = false;
                column.Renderer = renderer;
                column.HeaderFormatStyle = headerFormatStyle;
            }

            olvStgPattern.RebuildColumns();
        }

        /// <summary>
        /// Clears the shown objects, then adjusts the columns for the channel type. Only Channel
        /// and Sync are handled; any other type leaves the columns as the previous call set them.
        /// </summary>
        internal void UpdateObjectList(ChannelOrSyncoutData patternGrid)
        {
            olvStgPattern.Objects = null;

            switch (patternGrid.ChannelType)
            {
                case ChannelTypeEnum.Channel:
                    // AllColumns[1] is the pulse column, because of the order InitOlvGrid adds the
                    // columns.
                    olvStgPattern.AllColumns[1].Text = "Pulse";

                    foreach (var column in olvStgPattern.AllColumns)
                    {
                        if (column.Name != null)
                        {
                            if (column.Name.Contains("AmplitudeValue"))
                            {
                                column.Text = "value";
                                // Channel amplitudes are decimals shown with at most one decimal.
                                // The Sync branch removes this converter, so its on/off enum
                                // values show their default text.
                                column.AspectToStringConverter = value =>
                                {
                                    if (value == null)
                                        return string.Empty;
                                    return ((decimal)value).ToString("0.#");
                                };
                                column.TextAlign = HorizontalAlignment.Right;
                            }
                            if (column.Name.Contains("AmplitudeUnit"))
                                column.IsVisible = true;
                        }
                    }
                    break;
                case ChannelTypeEnum.Sync:
                    olvStgPattern.AllColumns[1].Text = "      ";

                    foreach (var column in olvStgPattern.AllColumns)
                    {
                        if (column.Name != null)
                        {
                            if (column.Name.Contains("AmplitudeValue"))
                            {
                                column.Text = "state";
                                column.AspectToStringConverter = null;
                                column.TextAlign = HorizontalAlignment.Left;
                            }
                            if (column.Name.Contains("AmplitudeUnit"))
                                column.IsVisible = false;
                        }
                    }
                    break;
            }

            // Tag is set after the columns are rebuilt but before SetObjects. The aspect getters
            // read Tag while the new rows are drawn, so they must see the new grid.
            olvStgPattern.RebuildColumns();
            olvStgPattern.Tag = patternGrid;
            olvStgPattern.SetObjects(patternGrid.PatternRows);
        }

        /// <summary>
        /// Gives the amplitude unit columns a getter and putter for the output mode. The phase
        /// index comes from the last character of the column name, so "AmplitudeUnit2" gives 2. The
        /// stored integer is returned as the current or voltage unit enum, and that enum type
        /// decides how the value is shown and edited. Modes other than these two leave the columns
        /// unchanged. Non-channel grids and disabled cells get null.
        /// </summary>
        internal void UpdateAmplitudeUnitColumnGetter(OutputModeEnum outputMode)
        {
            foreach (var column in olvStgPattern.AllColumns)
            {
                if (column.Name != null && column.Name.StartsWith("AmplitudeUnit"))
                {
                    int phaseIndex;

                    int.TryParse(column.Name[^1..], out phaseIndex);

                    if (outputMode == OutputModeEnum.CurrentMode)
                    {
                        column.AspectGetter = (rowObject) =>
                        {
                            if (!IsCellDisabled(olvStgPattern.Tag as ChannelOrSyncoutData, (PatternRow)rowObject, column.Name))
                            {
                                if ((olvStgPattern.Tag as ChannelOrSyncoutData)!.ChannelType != ChannelTypeEnum.Channel)
                                    return null;

                                return (AmplitudeCurrentUnitEnum)((PatternRow)rowObject).AmplitudeUnit[phaseIndex];
                            }
                            return null;
                        };
                        column.AspectPutter = (rowObject, value) => ((PatternRow)rowObject).AmplitudeUnit[phaseIndex] = (int)value!;
                    }
                    if (outputMode == OutputModeEnum.VoltageMode)
                    {
                        column.AspectGetter = (rowObject) =>
                        {
                            if (!IsCellDisabled(olvStgPattern.Tag as ChannelOrSyncoutData, (PatternRow)rowObject, column.Name))
                            {
                                if ((olvStgPattern.Tag as ChannelOrSyncoutData)!.ChannelType != ChannelTypeEnum.Channel)
                                    return null;

                                return (AmplitudeVoltageUnitEnum)((PatternRow)rowObject).AmplitudeUnit[phaseIndex];
                            }
                            return null;
                        };
                        column.AspectPutter = (rowObject, value) => ((PatternRow)rowObject).AmplitudeUnit[phaseIndex] = (int)value!;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the enum member named by obj.ToString(). If no
        /// member of that name exists, or it has no description, the ToString text itself is
        /// returned. Null, or an empty name, gives an empty string.
        /// </summary>
        private static string GetEnumName(object? obj)
        {
            if (obj == null)
                return string.Empty;

            Type type = obj.GetType()!;
            string? name = obj.ToString();

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            MemberInfo[] memberInfo = type.GetMember(name);
            if (memberInfo.Length > 0)
            {
                object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    name = ((DescriptionAttribute)attributes[0]).Description;
                }
            }
            return name;
        }

        /// <summary>
        /// Drop-down editor offering every value of T, each paired with its GetEnumName text.
        /// DropDownList style allows only listed values. The ValueMember and DisplayMember strings
        /// must match the property names of ComboBoxItem.
        /// </summary>
        public class EnumEditor<T> : ComboBox where T : Enum
        {
            public EnumEditor()
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
                ValueMember = "Key";
                DisplayMember = "description";
                KeyDown += EnumEditor_KeyDown;

                ArrayList comboSource = new ArrayList();

                foreach (var enumValue in Enum.GetValues(typeof(T)))
                {
                    comboSource.Add(new ComboBoxItem(enumValue, GetEnumName(enumValue)));
                }

                DataSource = comboSource;
            }

            /// <summary>
            /// Pressing U selects the first item whose text starts with "µ", if there is one.
            /// </summary>
            private void EnumEditor_KeyDown(object? sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.U)
                {
                    int index = FindString("µ");

                    if (index >= 0)
                        this.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Draws a box around each group of rows. Group gives negative GroupRepeat to the grouped
        /// rows, and the row after them closes the group. The line number column, index 0, is never
        /// boxed. With GroupRepeat values -1, -1, 0 on three rows: the first row gets the top line,
        /// all three get side lines on the pulse column and the last column, and the third gets the
        /// bottom line.
        /// </summary>
        private class GroupBoxRenderer : BaseRenderer
        {
            public override void Render(Graphics graphics, Rectangle rectangle)
            {
                int previousItemGroupRepeat = 0;
                int currentItemGrouprepeat = ((PatternRow)RowObject).GroupRepeat;

                // The first row has no previous row, so it is treated as having a previous
                // GroupRepeat of 0.
                if (ListItem.Index > 0)
                    previousItemGroupRepeat = ((PatternRow)ListView.GetModelObject(ListItem.Index - 1)).GroupRepeat;

                DrawBackground(graphics, rectangle);

                if (previousItemGroupRepeat >= 0 && currentItemGrouprepeat < 0 && Column.Index > 0)
                    graphics.DrawLine(Pens.Black, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top); // draw top line

                if (currentItemGrouprepeat < 0 || previousItemGroupRepeat < 0)
                {
                    if (Column.Index == 1) // draw left line
                        graphics.DrawLine(Pens.Black, rectangle.Left + 1, rectangle.Top, rectangle.Left + 1, rectangle.Bottom);

                    if (Column.Index == ListView!.Columns.Count - 1) // draw right line
                        graphics.DrawLine(Pens.Black, rectangle.Right - 1, rectangle.Top, rectangle.Right - 1, rectangle.Bottom);
                }

                if (previousItemGroupRepeat < 0 && currentItemGrouprepeat >= 0 && Column.Index > 0)
                    graphics.DrawLine(Pens.Black, rectangle.Left, rectangle.Bottom - 2, rectangle.Right, rectangle.Bottom - 2); // draw bottom line

                DrawAlignedImageAndText(graphics, rectangle);
            }
        }

        /// <summary>
        /// These shortcuts work because InitializeComponent turns off the list's own
        /// CopySelectionOnControlC.
        /// </summary>
        private void olvStgPattern_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
                CopySelectedValuesToClipboard();

            if (e.Control && e.KeyCode == Keys.X)
                CutSelectedValuesToClipboard();

            if (e.Control && e.KeyCode == Keys.V)
                PasteValuesFromClipboard();
        }

        /// <summary>
        /// Marks every character key press on the list as handled.
        /// </summary>
        private void olvStgPattern_KeyPress(object? sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// IsEditable is a column-wide flag, but whether a cell is disabled depends on the row's
        /// pulse form. It is therefore recomputed for the clicked row, unless the grid is unbound
        /// or the channel is read-only.
        /// </summary>
        private void olvStgPattern_CellClick(object? sender, CellClickEventArgs e)
        {
            var ol = (ObjectListView)sender!;
            var patternRow = (PatternRow)e.Model;
            var patternGrid = ol.Tag as ChannelOrSyncoutData;

            if (patternGrid == null)
                return;

            if (patternGrid.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber))
                return;

            if (patternRow != null)
                UpdateIsEditableForCurrentRow(ol, patternRow);
        }

        /// <summary>
        /// Adds the new row to both the model list and the view, so the two stay the same without a
        /// full SetObjects.
        /// </summary>
        private void AddRow(ChannelOrSyncoutData patternGrid)
        {
            PatternRow patternRow = new PatternRow(patternGrid);
            patternGrid.PatternRows.Add(patternRow);
            olvStgPattern.AddObject(patternRow);
        }

        /// <summary>
        /// After the channel info is updated and listeners are told, a new blank row is appended if
        /// the edited row is the last one and is not empty. This keeps one trailing row to type
        /// into.
        /// </summary>
        private void olvStgPattern_CellEditFinished(object sender, CellEditEventArgs e)
        {
            var patternRow = (PatternRow)e.RowObject;

            var patternGrid = ((ObjectListView)sender).Tag as ChannelOrSyncoutData;
            patternGrid?.UpdateChannelInfo();
            CellEditFishished?.Invoke();

            if (patternGrid?.PatternRows.Last() == patternRow && !patternRow.IsEmpty())
                AddRow(patternGrid!);
        }

        /// <summary>
        /// Refuses edits on the AutoSync pre row and on read-only channels. It then refreshes
        /// column editability for this row. A GroupRepeat edit is refused on rows inside a group,
        /// which carry a negative value.
        /// </summary>
        private void olvStgPattern_CellEditStarting(object sender, CellEditEventArgs e)
        {
            var patternRow = (PatternRow)e.RowObject;
            var ol = (ObjectListView)sender;
            var patternGrid = ol.Tag as ChannelOrSyncoutData;

            if (patternRow.AutoSyncPreTime)
            {
                e.Cancel = true;
                return;
            }

            if (patternGrid?.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber) == true)
            {
                e.Cancel = true;
                return;
            }

            UpdateIsEditableForCurrentRow(ol, patternRow);

            if (e.Column.Name == "GroupRepeat" && patternRow.GroupRepeat < 0)
                e.Cancel = true;
        }
        #endregion

        /// <summary>
        /// Builds the context menu for the clicked cell. Clicking outside any column offers only
        /// Paste. An enum-typed column lists every value of its enum; the click args are kept in
        /// the menu's Tag for MenuRightClickHandler. The line number column offers Cut, Copy, Paste
        /// and Delete. The group repeat column offers Group and Ungroup, each capturing the
        /// selection as it is when the menu is built.
        /// </summary>
        private void olvStgPattern_CellRightClick(object? sender, CellRightClickEventArgs e)
        {
            if (e.Column == null)
            {
                ContextMenuStrip menuStrip = new ContextMenuStrip();
                menuStrip.Items.Add(new ToolStripMenuItem("Paste", null, MenuItemPaste));
                e.MenuStrip = menuStrip;
                return;
            }

            Type dataType = e.Column.DataType;

            if (dataType != null && dataType.IsEnum)
            {
                ContextMenuStrip rightClickMenu = new ContextMenuStrip();
                rightClickMenu.Tag = e;
                rightClickMenu.ShowCheckMargin = false;
                rightClickMenu.ShowImageMargin = false;

                foreach (var enumValue in Enum.GetValues(e.Column.DataType!))
                {
                    ToolStripMenuItem enumValueItem = new ToolStripMenuItem();
                    enumValueItem.Text = GetEnumName(enumValue);
                    enumValueItem.Tag = enumValue;
                    enumValueItem.Click += MenuRightClickHandler;
                    rightClickMenu.Items.Add(enumValueItem);
                }
                e.MenuStrip = rightClickMenu;
            }

            if (e.Column.Name == "LineNumber")
            {
                ContextMenuStrip menuStrip = new ContextMenuStrip();
                menuStrip.Items.Add(new ToolStripMenuItem("Cut", null, MenuItemCut));
                menuStrip.Items.Add(new ToolStripMenuItem("Copy", null, MenuItemCopy));
                menuStrip.Items.Add(new ToolStripMenuItem("Paste", null, MenuItemPaste));
                menuStrip.Items.Add(new ToolStripMenuItem("Delete", null, MenuItemDelete));

                e.MenuStrip = menuStrip;
            }

            if (e.Column.Name == "GroupRepeat")
            {
                ContextMenuStrip rightClickMenu = new ContextMenuStrip();
                rightClickMenu.Items.Add(new ToolStripMenuItem("Group"));
                rightClickMenu.Items.Add(new ToolStripMenuItem("Ungroup"));
                rightClickMenu.Items[0].Tag = ((ObjectListView)sender!).SelectedObjects;
                rightClickMenu.Items[1].Tag = ((ObjectListView)sender!).SelectedObjects;
                rightClickMenu.Items[0].Click += Group;
                rightClickMenu.Items[1].Click += Ungroup;
                e.MenuStrip = rightClickMenu;
            }
        }

        /// <summary>
        /// Colours each cell. The AutoSync pre row and read-only channels are greyed entirely and
        /// return early, so they never show the warning colours below. Disabled cells, separators
        /// and column 0 are grey. A grouped row's GroupRepeat cell is light grey.
        /// </summary>
        private void olvStgPattern_FormatCell(object? sender, FormatCellEventArgs e)
        {
            var patternRow = (PatternRow)e.Model;
            var patternGrid = ((ObjectListView)sender!).Tag as ChannelOrSyncoutData;

            // Every column must have a Name; InitOlvGrid names each one.
            bool isDisabled = IsCellDisabled(patternGrid, patternRow, e.Column.Name ?? throw new InvalidOperationException());

            // Color auto sync row gray
            if (patternRow.AutoSyncPreTime)
            {
                e.SubItem.BackColor = Color.WhiteSmoke;
                return;
            }

            if (patternGrid != null && patternGrid.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber))
            {
                e.SubItem.BackColor = Color.WhiteSmoke;
                return;
            }

            if (isDisabled) //column not enabled for edit
                e.SubItem.BackColor = Color.WhiteSmoke;

            if (e.Column.Name == "Seperator") //column not enabled for edit
                e.SubItem.BackColor = Color.WhiteSmoke;

            if (e.Column.Name == "GroupRepeat" && patternRow.GroupRepeat < 0)
                e.SubItem.BackColor = Color.LightGray;
 
            // This matches both amplitude value and unit columns. The overdrive colour marks
            // amplitudes above the user's amplitude range, or negative amplitudes when the output
            // is unipolar. Disabled cells are never given this colour.
            if (e.Column.Name.StartsWith("Amplitude"))
            {
                int amplitudeIndex = (int)(e.Column.Tag ?? throw new InvalidOperationException());

                int amplitudeInAuV = patternRow.AmplitudeInnAuV(amplitudeIndex);

                if (amplitudeInAuV > Form1.UserSettings.AmplitudeRange
                    || amplitudeInAuV < 0 && Form1.UserSettings.OutputIsUnipolar)
                {
                    if (!isDisabled)
                        e.SubItem.BackColor = Constants.OverdriveColor;
                }
            }

            // Marks durations that are not a whole multiple of the time resolution, which is
            // converted from ns to µs by integer division. For example, a resolution of 20000 ns
            // gives 20 µs, and a 30 µs duration leaves 30 % 20 = 10, so the cell turns yellow.
            if (e.Column.Name.StartsWith("Duration"))
            {
                int durationIndex = (int)(e.Column.Tag ?? throw new InvalidOperationException());

                if (patternRow.DurationInus(durationIndex) % (Form1.UserSettings.TimeResolutionInNanoSeconds / 1000) != 0)
                {
                    e.SubItem.BackColor = Color.Yellow;
                }
            }

            // Runs last, so the line number column stays grey over any earlier colour.
            if (e.ColumnIndex == 0)
                e.SubItem.BackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// Writes the chosen enum value through the clicked column's AspectPutter. Only that row is
        /// redrawn, then the channel info is updated and listeners are told.
        /// </summary>
        private void MenuRightClickHandler(object? sender, EventArgs e)
        {
            var toolStripItem = sender as ToolStripMenuItem;

            if (toolStripItem == null)
                return;

            var args = (toolStripItem.Owner?.Tag as CellRightClickEventArgs);

            var patternGrid = olvStgPattern.Tag as ChannelOrSyncoutData;

            // As with a cell edit, the AutoSync pre row and read-only channels are left unchanged.
            if (args != null && !((PatternRow)args.Model).AutoSyncPreTime
                && patternGrid?.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber) != true)
            {
                args.Column.AspectPutter(args.Model, toolStripItem.Tag);
                olvStgPattern.RefreshObject(args.Model);
                patternGrid?.UpdateChannelInfo();
                CellEditFishished?.Invoke();
            }
        }

        /// <summary>
        /// Sets IsEditable on each displayed column except the line number and separators, as the
        /// opposite of IsCellDisabled for this row. This also makes the row and group repeat
        /// columns editable, overriding the false set in InitOlvGrid;
        /// olvStgPattern_CellEditStarting still blocks GroupRepeat inside a group. An unbound grid
        /// makes all of these columns editable.
        /// </summary>
        private void UpdateIsEditableForCurrentRow(ObjectListView olv, PatternRow patternRow)
        {
            var patternGrid = olv.Tag as ChannelOrSyncoutData;

            foreach (var column in olv.ColumnsInDisplayOrder)
            {
                if (column?.Name != null && column.Name != "LineNumber" && column.Name != "Seperator")
                    column.IsEditable = !IsCellDisabled(patternGrid, patternRow, column.Name);
            }
        }

        private void MenuItemCut(object? sender, EventArgs e)
        {
            CutSelectedValuesToClipboard();
        }

        private void MenuItemCopy(object? sender, EventArgs e)
        {
            CopySelectedValuesToClipboard();
        }
        private void MenuItemPaste(object? sender, EventArgs e)
        {
            PasteValuesFromClipboard();
        }

        private void MenuItemDelete(object? sender, EventArgs e)
        {
            DeleteSelectedValues();
        }

        /// <summary>
        /// Walks the selected rows in the order of the selection list. Every row but the last gets
        /// GroupRepeat -1 and the last gets 0, so three rows become -1, -1, 0 and the renderer
        /// boxes them. A single selected row just becomes 0.
        /// </summary>
        private void Group(object? sender, EventArgs e)
        {
            if (sender == null)
                return;

            var selectedModels = ((ToolStripMenuItem)sender).Tag as ArrayList;

            if (selectedModels != null)
            {
                for (int i = 0; i < selectedModels.Count; i++)
                {
                    var patternRow = (PatternRow)selectedModels[i]!;

                    if (patternRow != null)
                        patternRow.GroupRepeat = i != selectedModels.Count - 1 ? -1 : 0;
                }
            }
            olvStgPattern.RefreshSelectedObjects();
            (olvStgPattern.Tag as ChannelOrSyncoutData)?.UpdateChannelInfo();
            CellEditFishished?.Invoke();
        }

        /// <summary>
        /// Sets GroupRepeat to 0 on each selected row. Unselected rows of the same group keep their
        /// -1.
        /// </summary>
        private void Ungroup(object? sender, EventArgs e)
        {
            if (sender == null)
                return;

            ArrayList? selectedModels = ((ToolStripMenuItem)sender).Tag as ArrayList;

            if (selectedModels == null)
                return;

            foreach (var model in selectedModels)
            {
                var patternRow = (PatternRow)model!;

                if (patternRow != null)
                    patternRow.GroupRepeat = 0;
            }
            olvStgPattern.RefreshSelectedObjects();
            (olvStgPattern.Tag as ChannelOrSyncoutData)?.UpdateChannelInfo();
            CellEditFishished?.Invoke();
        }

        /// <summary>
        /// An unbound grid disables nothing. On a Channel, rectangular pulses disable nothing,
        /// while ramp and sine use their lists. Sync channels use their fixed list. Any other pulse
        /// form or channel type disables nothing.
        /// </summary>
        private bool IsCellDisabled(ChannelOrSyncoutData? patternGrid, PatternRow patternRow, string columnName)
        {
            if (patternGrid == null)
                return false;

            switch (patternGrid.ChannelType)
            {
                case ChannelTypeEnum.Channel:
                    switch (patternRow.PulseForm)
                    {
                        case PulseFormEnum.Rectangular:
                            return false;
                        case PulseFormEnum.Ramp:
                            return rampDisableList.Contains(columnName);
                        case PulseFormEnum.Sine:
                            return sineDisableList.Contains(columnName);
                    }
                    break;
                case ChannelTypeEnum.Sync:
                    return syncDisableList.Contains(columnName);
            }
            return false;
        }

        /// <summary>
        /// Replaces the clipboard contents with clones of the selected rows, in SelectedItems
        /// order.
        /// </summary>
        internal void CopySelectedValuesToClipboard()
        {
            clipBoard.Clear();
            foreach (OLVListItem selectedItem in olvStgPattern.SelectedItems)
                clipBoard.Add(((PatternRow)selectedItem.RowObject).Clone(null));
        }

        /// <summary>
        /// Copying comes first so the rows are saved before removal. Delete does nothing on
        /// read-only channels, so there Cut only copies.
        /// </summary>
        internal void CutSelectedValuesToClipboard()
        {
            CopySelectedValuesToClipboard();
            DeleteSelectedValues();
        }

        /// <summary>
        /// Inserts at the first selected row's index, pushing that row down, or appends when
        /// nothing is selected. If two rows are on the clipboard and row 3 is selected, they land
        /// at 3 and 4, and the old row 3 moves to 5. Pasting onto the AutoSync pre row or into a
        /// read-only channel does nothing. Listeners are still told when the clipboard is empty.
        /// </summary>
        internal void PasteValuesFromClipboard()
        {
            var patternGrid = olvStgPattern.Tag as ChannelOrSyncoutData;

            if (patternGrid == null)
                return;

            // View indexes are used as PatternRows indexes. Groups and sorting are off, so the two
            // orders match.
            int insertIndex = olvStgPattern.Items.Count;

            if (olvStgPattern.SelectedItems.Count > 0)
            {
                insertIndex = olvStgPattern.SelectedItems[0].Index;

                if (patternGrid.PatternRows[insertIndex].AutoSyncPreTime)
                    return;
            }

            if (patternGrid.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber))
                return;

            foreach (var patternRow in clipBoard)
            {
                patternGrid.PatternRows.Insert(insertIndex++, patternRow.Clone(patternGrid));
            }

            olvStgPattern.SetObjects(patternGrid.PatternRows);
            patternGrid.UpdateChannelInfo();
            CellEditFishished?.Invoke();
        }

        /// <summary>
        /// Removes every selected row except the AutoSync pre row, then rebinds the whole list.
        /// </summary>
        internal void DeleteSelectedValues()
        {
            var patternGrid = olvStgPattern.Tag as ChannelOrSyncoutData;

            // Like paste, deleting is refused on read-only channels, and the AutoSync pre row stays.
            if (patternGrid == null || patternGrid.StmFileData.IsChannelReadonly(patternGrid.ChannelType, patternGrid.ChannelNumber))
                return;

            foreach (OLVListItem selectedItem in olvStgPattern.SelectedItems)
                if (!((PatternRow)selectedItem.RowObject).AutoSyncPreTime)
                    patternGrid.PatternRows.Remove((PatternRow)selectedItem.RowObject);

            olvStgPattern.SetObjects(patternGrid.PatternRows);
            // An empty row is kept to type into when every row was deleted.
            if (patternGrid.PatternRows.Count == 0)
                AddRow(patternGrid);
            patternGrid.UpdateChannelInfo();
            CellEditFishished?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the list and wires its event handlers. InitOlvGrid later overrides
        /// CellEditUseWholeCell to true. CopySelectionOnControlC is off, so olvStgPattern_KeyDown
        /// gets Ctrl+C.
        /// </summary>
        private void InitializeComponent()
        {
            olvStgPattern = new ObjectListView();
            ((ISupportInitialize)olvStgPattern).BeginInit();
            SuspendLayout();

            olvStgPattern.CellEditTabChangesRows = true;
            olvStgPattern.CellEditUseWholeCell = false;
            olvStgPattern.CopySelectionOnControlC = false;
            olvStgPattern.Dock = DockStyle.Fill;
            olvStgPattern.FullRowSelect = true;
            olvStgPattern.Location = new Point(0, 0);
            olvStgPattern.Margin = new Padding(0);
            olvStgPattern.Name = "olvStgPattern";
            olvStgPattern.SelectColumnsOnRightClick = false;
            olvStgPattern.SelectColumnsOnRightClickBehaviour = ObjectListView.ColumnSelectBehaviour.None;
            olvStgPattern.Size = new Size(1179, 150);
            olvStgPattern.TabIndex = 5;
            olvStgPattern.UseCellFormatEvents = true;
            olvStgPattern.UseCompatibleStateImageBehavior = false;
            olvStgPattern.View = View.Details;
            olvStgPattern.CellEditFinished += olvStgPattern_CellEditFinished;
            olvStgPattern.CellEditStarting += olvStgPattern_CellEditStarting;
            olvStgPattern.CellClick += olvStgPattern_CellClick;
            olvStgPattern.CellRightClick += olvStgPattern_CellRightClick;
            olvStgPattern.FormatCell += olvStgPattern_FormatCell;
            olvStgPattern.KeyDown += olvStgPattern_KeyDown;
            olvStgPattern.KeyPress += olvStgPattern_KeyPress;

            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(olvStgPattern);
            Name = "OlvPatternGridControl";
            Size = new Size(1179, 150);
            ((ISupportInitialize)olvStgPattern).EndInit();
            ResumeLayout(false);
        }
    }
}
