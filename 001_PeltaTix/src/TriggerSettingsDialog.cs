/*
 * A modal dialog for editing trigger settings, laid out in one of three ways chosen by
 * Form1.UserSettings.FileMode. The constructor builds the fixed controls, checks the stored
 * retrigger choices, then adds the mode's own controls into gbSettings at run time. Standard mode
 * builds eight-by-eight radio-button grids for channels and sync outputs plus a repeat box per
 * trigger, read back through GetTriggerSettings. MultiFile shows one filename box per trigger, and
 * ExtendedMultiFile shows a 256-row ObjectListView of pattern filenames. OK copies filenames into
 * UserSettings and saves them, while Load and Save exchange a "Filenames" INI section with keys
 * File000 upward.
 */
using System.IO;

using BrightIdeasSoftware;
using Branelor.UsbUpdateNetDll;
using Branelor.Usb;

namespace PeltaTix
{
    public class TriggerSettingsDialog: Form
    {
        /// <summary>
        /// One row of the extended table: a pattern index from 0 to 255 and the file assigned to
        /// it. The columns find these two fields through their AspectName, so renaming a field
        /// means changing the matching AspectName as well.
        /// </summary>
        internal class EmfRow
        {
            internal EmfRow(int pattern, string filename)
            {
                Pattern = pattern;
                Filename = filename;
            }

            public int Pattern;
            public string Filename;
        }

        /// <summary>
        /// Grid for ExtendedMultiFile mode; it is configured and added to gbSettings only by
        /// ExtendedFileModeMultiFile.
        /// </summary>
        private readonly ObjectListView olvExtended = new();
        /// <summary>
        /// Repeat boxes and the two radio grids below are indexed [trigger] or [trigger, column].
        /// They stay null unless FileModeStandard builds them.
        /// </summary>
        private readonly TextBox[] tbRepeat = new TextBox[8];
        private readonly RadioButton[,] channelRadioButtons = new RadioButton[8, 8];
        private readonly RadioButton[,] syncoutRadioButtons = new RadioButton[8, 8];
        /// <summary>
        /// One filename box per trigger, created only in MultiFile mode and read by btnOK_Click,
        /// btnLoad_Click and btnSave_Click.
        /// </summary>
        private readonly TextBox[] tbMultiFileFile = new TextBox[8];

        /// <summary>
        /// Pair each retrigger value with its designer radio button, so the stored value can be
        /// checked at start-up and the chosen value read back. The same-segment set has five
        /// choices and the other-segment set has three.
        /// </summary>
        private readonly RadioButtonDict<RetriggerActionEnumNet> retriggerSameDict;
        private readonly RadioButtonDict<RetriggerActionEnumNet> retriggerOtherDict;

        /// <summary>
        /// Backing rows for olvExtended, one per 8-bit pattern. Cell edits and browsing change
        /// these objects in place, and OK, Load and Save read or write them by pattern index.
        /// </summary>
        private readonly EmfRow[] emfRows = new EmfRow[256];
        /// <summary>
        /// Path of the last INI file loaded, offered as the default name when saving; it stays
        /// empty until Load succeeds.
        /// </summary>
        private string currentMf2Name = string.Empty;

        /// <summary>
        /// InitializeComponent has to run first, because the dictionaries below store references to
        /// the designer's radio buttons, which are null before it runs.
        /// </summary>
        public TriggerSettingsDialog(StmFileData stmFileData)
        {
            InitializeComponent();

            // Initialize RadioButtonDict instances
            retriggerSameDict = new RadioButtonDict<RetriggerActionEnumNet>(new Dictionary<RetriggerActionEnumNet, RadioButton>
            {
                { RetriggerActionEnumNet.Ret_StopChannel, rbRetriggerSameStop },
                { RetriggerActionEnumNet.Ret_RestartChannel, rbRetriggerSameRestart },
                { RetriggerActionEnumNet.Ret_IgnoreEvent, rbRetriggerSameIgnore },
                { RetriggerActionEnumNet.Ret_TriggerAsGate, rbRetriggerSameTriggerAsGate },
                { RetriggerActionEnumNet.Ret_TriggerSingle, rbRetriggerSameSingleTrigger }
            });

            retriggerOtherDict = new RadioButtonDict<RetriggerActionEnumNet>(new Dictionary<RetriggerActionEnumNet, RadioButton>
            {
                { RetriggerActionEnumNet.Ret_StopChannel, rbRetriggerOtherStop },
                { RetriggerActionEnumNet.Ret_RestartChannel, rbRetriggerOtherRestart },
                { RetriggerActionEnumNet.Ret_IgnoreEvent, rbRetriggerOtherIgnore }
            });

            retriggerSameDict.RadiobuttonSetChecked(stmFileData.RetriggerModeSameSegment);
            retriggerOtherDict.RadiobuttonSetChecked(stmFileData.RetriggerModeOtherSegment);

            // Only Standard mode hides Load and Save, because the INI format holds filenames only.
            // An unlisted mode builds nothing inside gbSettings and keeps the designer's texts and
            // visibility.
            switch (Form1.UserSettings.FileMode)
            {
                default:
                    break;
                case FileModeEnum.Standard:
                    FileModeStandard(stmFileData.StgTriggerSettings);
                    ShowRetriggerGroupBox(showOtherTrigger: false);
                    btnLoad.Visible = false;
                    btnSave.Visible = false;
                    break;
                case FileModeEnum.MultiFile:
                    FileModeMultiFile();
                    ShowRetriggerGroupBox(showOtherTrigger: true);
                    btnLoad.Visible = true;
                    btnSave.Visible = true;
                    break;
                case FileModeEnum.ExtendedMultiFile:
                    ExtendedFileModeMultiFile();
                    ShowRetriggerGroupBox(showOtherTrigger: false);
                    btnLoad.Visible = true;
                    btnSave.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Reads back whichever same-segment radio button is checked, as its enum value.
        /// </summary>
        public RetriggerActionEnumNet GetRetriggerSame()
        {
            return retriggerSameDict.GetCheckedIndex();
        }

        public RetriggerActionEnumNet GetRetriggerOther()
        {
            return retriggerOtherDict.GetCheckedIndex();
        }

        /// <summary>
        /// Builds fresh settings from the Standard-mode grid and needs the controls that
        /// FileModeStandard created. Hidden rows and columns are still read, so their loaded values
        /// pass through unchanged.
        /// </summary>
        public StgTriggerSettings GetTriggerSettings()
        {
            var stgTriggerSettings = new StgTriggerSettings();
            for (int trigger = 0; trigger < 8; trigger++)
            {
                // Empty or non-numeric text, or a negative number, falls back to a repeat count of
                // 1. For example "abc" gives 1, while "0" parses and is kept as 0.
                stgTriggerSettings.Repeat[trigger] = uint.TryParse(tbRepeat[trigger].Text, out var repeat) ? repeat : 1;
                for (int channel = 0; channel < 8; channel++)
                {
                    stgTriggerSettings.SetChannelmap(trigger, channel, channelRadioButtons[trigger, channel].Checked);
                }

                for (int syncout = 0; syncout < 8; syncout++)
                {
                    stgTriggerSettings.SetSyncoutmap(trigger, syncout, syncoutRadioButtons[trigger, syncout].Checked);
                }
            }

            return stgTriggerSettings;
        }

        /// <summary>
        /// Lays out the Standard-mode grid in unscaled coordinates passed through ScaleForm.
        /// Columns sit 40 apart, starting at x=70 for channels, 70+40*8=390 for sync outputs and
        /// 390+320=710 for Repeat. Rows sit 23+5=28 apart.
        /// </summary>
        private void FileModeStandard(StgTriggerSettings stgTriggerSettings)
        {
            const int labelHight = 23;
            const int labelYOffset = 5;
            const int labelXOffset = 40;
            const int channelXPos = 70;
            const int syncoutXPos = channelXPos + labelXOffset * 8;
            const int repeatXPos = syncoutXPos + labelXOffset * 8;

            var gbChannel = new GroupBox[8];
            var gbSyncOut = new GroupBox[8];
            // This first Label object becomes the "Repeat" header. The header code below runs
            // before any call to the local function, which replaces l, so moving the header after
            // the loops would relabel the last created label instead.
            var l = new Label();

            // Local function to create a label and its parent group box
            GroupBox CreateLabelAndGroupBox(string name, int channel, int offset, RadioButton[,] radioButtons)
            {
                l = new Label();
                l.Text = name + (channel + 1).ToString();
                l.Width = ScaleForm.ScaleWidth(40);
                l.TextAlign = ContentAlignment.MiddleCenter;
                // Example: channel index 2 in the channel area gives x = 70 + 40*2 = 150.
                l.Location = ScaleForm.ScalePoint(offset + labelXOffset * channel, 22);
                gbSettings.Controls.Add(l);

                var gb = new GroupBox();
                gb.Width = ScaleForm.ScaleWidth(30);
                // 10 + 28*8 = 234 units tall, enough for eight rows.
                gb.Height = ScaleForm.ScaleHeight(10 + (labelHight + labelYOffset) * 8);
                gb.Location = ScaleForm.ScalePoint(offset + labelXOffset * channel, 40);
                gbSettings.Controls.Add(gb);

                for (var trigger = 0; trigger < 8; trigger++)
                {
                    radioButtons[trigger, channel] = new RadioButton();
                    radioButtons[trigger, channel].Width = ScaleForm.ScaleWidth(20);
                    // Trigger t sits at y = 10 + 28t inside the box, level with the trigger label
                    // at 54 + 28t once the box's own offset of 40 is added.
                    radioButtons[trigger, channel].Location = ScaleForm.ScalePoint(7, 10 + (labelHight + labelYOffset) * trigger);
                    // Rows beyond the configured number of trigger inputs stay in the array but
                    // are hidden.
                    radioButtons[trigger, channel].Visible = trigger < Form1.UserSettings.TriggerInputs;
                    gb.Controls.Add(radioButtons[trigger, channel]);
                }

                return gb;
            }

            // Add header label "Repeat"
            l.Text = "Repeat";
            l.Width = ScaleForm.ScaleWidth(50);
            l.TextAlign = ContentAlignment.MiddleCenter;
            l.Location = ScaleForm.ScalePoint(repeatXPos, 22);
            gbSettings.Controls.Add(l);

            // Create group boxes and labels for channels 1 to 8
            for (var channel = 0; channel < 8; channel++)
            {
                gbChannel[channel] = CreateLabelAndGroupBox("Ch", channel, channelXPos, channelRadioButtons);
                // Whole columns beyond the configured number of analog channels are hidden.
                gbChannel[channel].Visible = channel < Form1.UserSettings.AnalogChannels;
            }

            // Create group boxes and labels for syncouts 1 to 8
            for (var syncout = 0; syncout < 8; syncout++)
            {
                gbSyncOut[syncout] = CreateLabelAndGroupBox("S", syncout, syncoutXPos, syncoutRadioButtons);
                gbSyncOut[syncout].Visible = syncout < Form1.UserSettings.SyncOutChannels;
            }

            // Add trigger labels and textboxes for "Repeat"
            for (var trigger = 0; trigger < 8; trigger++)
            {
                // Label for each trigger
                l = new Label();
                l.Text = "Trigger" + (trigger + 1).ToString();
                l.Width = ScaleForm.ScaleWidth(60);
                l.Location = ScaleForm.ScalePoint(10, 54 + (labelHight + labelYOffset) * trigger);
                gbSettings.Controls.Add(l);

                // TextBox for repeat settings
                tbRepeat[trigger] = new TextBox();
                tbRepeat[trigger].TextAlign = HorizontalAlignment.Right;
                tbRepeat[trigger].Width = ScaleForm.ScaleWidth(45);
                tbRepeat[trigger].Location = ScaleForm.ScalePoint(repeatXPos + 3, 51 + (labelHight + labelYOffset) * trigger);
                tbRepeat[trigger].Visible = trigger < Form1.UserSettings.TriggerInputs;
                gbSettings.Controls.Add(tbRepeat[trigger]);

                // Checking from stored data can only happen here, after both column loops have
                // filled every grid cell.
                for (int channel = 0; channel < 8; channel++)
                {
                    channelRadioButtons[trigger, channel].Checked = stgTriggerSettings.GetChannelmap(trigger, channel);
                }

                for (int syncout = 0; syncout < 8; syncout++)
                {
                    syncoutRadioButtons[trigger, syncout].Checked = stgTriggerSettings.GetSyncoutmap(trigger, syncout);
                }

                tbRepeat[trigger].Text = stgTriggerSettings.Repeat[trigger].ToString();
            }
        }

        /// <summary>
        /// Builds MultiFile mode, with one row per trigger: a label, a path box filled from
        /// UserSettings.MultiFileFilename, and a Browse button. Rows beyond TriggerInputs are
        /// hidden.
        /// </summary>
        private void FileModeMultiFile()
        {
            const int labelHight = 23;
            const int labelYOffset = 5;

            for (var trigger = 0; trigger < 8; trigger++)
            {
                // Create Label for "Trigger X"
                var l = new Label();
                l.Text = "Trigger" + (trigger + 1).ToString() + ":";
                l.Width = ScaleForm.ScaleWidth(50);
                l.Location = ScaleForm.ScalePoint(10, 44 + (labelHight + labelYOffset) * trigger);
                gbSettings.Controls.Add(l);

                // Create TextBox for displaying the file path
                tbMultiFileFile[trigger] = new TextBox();
                tbMultiFileFile[trigger].TextAlign = HorizontalAlignment.Left;
                tbMultiFileFile[trigger].Width = ScaleForm.ScaleWidth(600);
                tbMultiFileFile[trigger].Location = ScaleForm.ScalePoint(73, 41 + (labelHight + labelYOffset) * trigger);
                tbMultiFileFile[trigger].Text = Form1.UserSettings.MultiFileFilename[trigger];
                tbMultiFileFile[trigger].Visible = trigger < Form1.UserSettings.TriggerInputs;
                gbSettings.Controls.Add(tbMultiFileFile[trigger]);

                // Create Browse Button for each TextBox
                var btnBrowse = new Button();
                btnBrowse.Text = "Browse";
                btnBrowse.Location = ScaleForm.ScalePoint(690, 41 + (labelHight + labelYOffset) * trigger);
                // The shared click handler finds the right path box through this Tag.
                btnBrowse.Tag = tbMultiFileFile[trigger]; // Associate Button with TextBox
                btnBrowse.Click += MultiFileFileselect_Click; // Attach the event handler
                btnBrowse.Visible = trigger < Form1.UserSettings.TriggerInputs;
                gbSettings.Controls.Add(btnBrowse);
            }
        }

        /// <summary>
        /// Lets the user pick a file and writes the path into the box stored in the clicked
        /// button's Tag. Cancelling leaves the text unchanged.
        /// </summary>
        private void MultiFileFileselect_Click(object sender, EventArgs e)
        {
            if (sender == null) return;

            using var openFileDialog = new OpenFileDialog
            {
                Filter = Constants.FileFilter,
                FilterIndex = 1,
                RestoreDirectory = true
            };

            // Show the OpenFileDialog when the button is clicked
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var button = sender as Button;
                // A sender that is not a Button with a TextBox in its Tag throws here.
                var textBox = button?.Tag as TextBox ?? throw new InvalidOperationException();
                textBox.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Sets up the ExtendedMultiFile table with four columns: row number, pattern in binary,
        /// editable filename, and a browse button. It fills the table from
        /// UserSettings.ExtMfPatternFilename and applies the initial row filter.
        /// </summary>
        private void ExtendedFileModeMultiFile()
        {
            olvExtended.ShowGroups = false;
            olvExtended.GridLines = true;
            olvExtended.CellEditActivation = ObjectListView.CellEditActivateMode.SingleClick;
            olvExtended.CellEditUseWholeCell = true;
            olvExtended.UseFiltering = true;
            olvExtended.AllColumns.Clear();

            // "LineNumber"
            var line = new OLVColumn();
            line.Name = "LineNumber";
            // The number column shows the same Pattern field in decimal, so the row number equals
            // the pattern index.
            line.AspectName = "Pattern";
            line.Text = "";
            line.Width = ScaleForm.ScaleWidth(30);
            line.MinimumWidth = line.Width;
            line.MaximumWidth = line.Width;
            line.IsEditable = false;
            line.Sortable = false;
            line.TextAlign = HorizontalAlignment.Right;

            // "Pattern"
            var pattern = new OLVColumn();
            pattern.Name = "Pattern";
            pattern.AspectName = nameof(EmfRow.Pattern);
            // Renders the pattern as eight binary digits. For example 5 becomes "101" and is
            // padded to "00000101".
            pattern.AspectToStringConverter = value => Convert.ToString((int)value, 2).PadLeft(8, '0');
            pattern.Text = "Pattern";
            pattern.Width = ScaleForm.ScaleWidth(70);
            pattern.MinimumWidth = pattern.Width;
            pattern.MaximumWidth = pattern.Width;
            pattern.IsEditable = false;
            pattern.Sortable = false;
            pattern.HeaderTextAlign = HorizontalAlignment.Center;
            pattern.TextAlign = HorizontalAlignment.Center;

            // "Filename"
            var filename = new OLVColumn();
            filename.Name = "Filename";
            filename.AspectName = nameof(EmfRow.Filename);
            filename.Text = "Filename";
            filename.Width = ScaleForm.ScaleWidth(500);
            filename.MinimumWidth = filename.Width;
            filename.MaximumWidth = filename.Width;
            // Single-click editing on the whole cell writes the typed text straight into
            // EmfRow.Filename.
            filename.IsEditable = true;
            filename.Sortable = false;
            filename.HeaderTextAlign = HorizontalAlignment.Center;

            // "Browse"
            var browse = new OLVColumn();
            browse.Name = "";
            // No aspect is bound; every cell in this column just shows "..." as a button.
            browse.AspectToStringConverter = _ => "...";
            browse.IsButton = true;
            browse.Text = "";
            browse.Width = ScaleForm.ScaleWidth(30);
            browse.MinimumWidth = browse.Width;
            browse.MaximumWidth = browse.Width;
            browse.IsEditable = false;
            browse.Sortable = false;
            browse.TextAlign = HorizontalAlignment.Center;
            browse.ButtonSizing = OLVColumn.ButtonSizingMode.CellBounds;

            olvExtended.AllColumns.Add(line);
            olvExtended.AllColumns.Add(pattern);
            olvExtended.AllColumns.Add(filename);
            olvExtended.AllColumns.Add(browse);

            olvExtended.RebuildColumns();

            // Sized from the group box, leaving about 30 units below for the "Show all Patterns"
            // checkbox placed at Height-30.
            olvExtended.Width = gbSettings.Width - 30;
            olvExtended.Height = gbSettings.Height - 60;
            olvExtended.Location = ScaleForm.ScalePoint(10, 20);
            olvExtended.ButtonClick += (sender, e) =>
            {
                using var openFileDialog = new OpenFileDialog();
                var emfRow = (EmfRow)e.Model;
                // The dialog opens in the folder of the current file, or in its default folder
                // when the row has no filename yet.
                openFileDialog.InitialDirectory = string.IsNullOrEmpty(emfRow.Filename) ? null : Path.GetDirectoryName(emfRow.Filename);
                openFileDialog.Filter = Constants.FileFilter;
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    emfRow.Filename = openFileDialog.FileName;
                }
                // Redraws the row so a newly chosen path appears; this also runs after a cancelled
                // dialog, which is harmless.
                olvExtended.RefreshObject(e.Model);
            };

            gbSettings.Controls.Add(olvExtended);

            var cbShowAllPatterns = new CheckBox();
            cbShowAllPatterns.Width = ScaleForm.ScaleWidth(150);
            cbShowAllPatterns.Text = "Show all Patterns";
            cbShowAllPatterns.Location = ScaleForm.ScalePoint(10, gbSettings.Height - 30);
            cbShowAllPatterns.CheckStateChanged += CbShowAllPatterns_CheckStateChanged;
            gbSettings.Controls.Add(cbShowAllPatterns);

            for (var i = 0; i < 256; i++)
            {
                // Row i holds pattern i, so emfRows can be indexed directly by pattern in OK, Load
                // and Save.
                emfRows[i] = new EmfRow(i, Form1.UserSettings.ExtMfPatternFilename[i]);
            }
            // The list shows these same EmfRow objects, so edits made in the grid appear in
            // emfRows with no copy-back step.
            olvExtended.Objects = emfRows;

            // Manually call CbShowAllPatterns_CheckStateChanged to apply changes after init
            CbShowAllPatterns_CheckStateChanged(cbShowAllPatterns, null);
        }

        /// <summary>
        /// Installs a filter that, with the checkbox clear, shows only pattern 0 and the single-bit
        /// patterns 1, 2, 4 … 128, which is nine rows. With the checkbox set, all 256 rows show. A
        /// null sender leaves the current filter in place.
        /// </summary>
        private void CbShowAllPatterns_CheckStateChanged(object? sender, EventArgs? e)
        {
            if (sender == null) return;

            olvExtended.ModelFilter = new ModelFilter(x =>
            {
                var emfRow = (EmfRow)x;
                // The checkbox state is read each time the filter runs.
                var cbAllLines = (CheckBox)sender;

                // IsPow2(0) is false, hence the separate check for 0. For example 8 is shown and 6
                // is hidden.
                return System.Numerics.BitOperations.IsPow2(emfRow.Pattern) || emfRow.Pattern == 0 || cbAllLines.Checked;
            });
        }

        /// <summary>
        /// Resets the same-segment title each time, so the suffix cannot stack. It adds the "same
        /// trigger" wording only when the other-segment group is visible beside it.
        /// </summary>
        private void ShowRetriggerGroupBox(bool showOtherTrigger)
        {
            groupBoxRetriggerOther.Visible = showOtherTrigger;
            groupBoxRetriggerSame.Text = "Trigger event while sweeping";
            if (showOtherTrigger)
            {
                groupBoxRetriggerSame.Text += ": On channel assigned to the same trigger";
            }
        }

        /// <summary>
        /// btnOK has DialogResult.OK, so the form closes after this handler returns. Standard mode
        /// has no case here; its values are read through GetTriggerSettings and the retrigger
        /// getters. UserSettings.Save runs in every mode.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            switch (Form1.UserSettings.FileMode)
            {
                case FileModeEnum.MultiFile:
                    for (int trigger = 0; trigger < 8; trigger++)
                    {
                        Form1.UserSettings.MultiFileFilename[trigger] = tbMultiFileFile[trigger].Text;
                    }
                    break;

                case FileModeEnum.ExtendedMultiFile:
                    for (int pattern = 0; pattern < 256; pattern++)
                    {
                        Form1.UserSettings.ExtMfPatternFilename[pattern] = emfRows[pattern].Filename;
                    }
                    break;
            }
            Form1.UserSettings.Save();
        }

        /// <summary>
        /// Closing is handled by btnCancel's DialogResult.Cancel, and nothing is written back.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads filenames into the visible controls, not into UserSettings; they are kept only if
        /// OK is pressed later. A file without the "Filenames" section changes nothing except the
        /// remembered name.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            using var openFileDialog = new OpenFileDialog
            {
                Filter = Constants.Mf2Filter,
                FilterIndex = 1,
                RestoreDirectory = true
            };

            // Show the OpenFileDialog when the button is clicked
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                currentMf2Name = openFileDialog.FileName;
                var iniFileHandler = new IniFileHandler(openFileDialog.FileName);
                const string section = "Filenames";

                if (iniFileHandler.HasSection(section))
                {
                    switch (Form1.UserSettings.FileMode)
                    {
                        case FileModeEnum.MultiFile:
                            for (var trigger = 0; trigger < 8; trigger++)
                            {
                                // Keys are zero-padded to three digits, so trigger 2 reads
                                // "File002". A missing key gives an empty path.
                                var key = "File" + trigger.ToString("D3");
                                tbMultiFileFile[trigger].Text = iniFileHandler.GetString(section, key, string.Empty);
                            }
                            break;

                        case FileModeEnum.ExtendedMultiFile:
                            for (var pattern = 0; pattern < 256; pattern++)
                            {
                                var key = "File" + pattern.ToString("D3");
                                emfRows[pattern].Filename = iniFileHandler.GetString(section, key, string.Empty);
                            }
                            // The rows were changed outside the list, so it is rebuilt to show the
                            // new paths and re-apply the filter.
                            olvExtended.BuildList();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a new INI file with only the "Filenames" section, taken from the current
        /// controls: File000–File007 in MultiFile mode or File000–File255 in ExtendedMultiFile
        /// mode. The dialog suggests the last loaded file's name.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            using var saveFileDialog = new SaveFileDialog
            {
                Filter = Constants.Mf2Filter,
                FilterIndex = 1,
                RestoreDirectory = true,
                FileName = currentMf2Name,
            };

            // Show the SaveFileDialog when the button is clicked
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                var iniFileHandler = new IniFileHandler();
                const string section = "Filenames";
                iniFileHandler.AddSection(section);

                switch (Form1.UserSettings.FileMode)
                {
                    case FileModeEnum.MultiFile:
                        for (var trigger = 0; trigger < 8; trigger++)
                        {
                            var key = "File" + trigger.ToString("D3");
                            iniFileHandler[section][key] = tbMultiFileFile[trigger].Text;
                        }
                        break;

                    case FileModeEnum.ExtendedMultiFile:
                        for (var pattern = 0; pattern < 256; pattern++)
                        {
                            var key = "File" + pattern.ToString("D3");
                            iniFileHandler[section][key] = emfRows[pattern].Filename;
                        }
                        break;
                }
                iniFileHandler.Save(saveFileDialog.FileName);
            }
        }

        // This function actually assigns the properties of the controls
        private void InitializeComponent()
        {
            groupBoxRetriggerSame = new GroupBox();
            rbRetriggerSameSingleTrigger = new RadioButton();
            rbRetriggerSameTriggerAsGate = new RadioButton();
            rbRetriggerSameIgnore = new RadioButton();
            rbRetriggerSameRestart = new RadioButton();
            rbRetriggerSameStop = new RadioButton();
            groupBoxRetriggerOther = new GroupBox();
            rbRetriggerOtherIgnore = new RadioButton();
            rbRetriggerOtherRestart = new RadioButton();
            rbRetriggerOtherStop = new RadioButton();
            btnOK = new Button();
            btnCancel = new Button();
            btnLoad = new Button();
            btnSave = new Button();
            gbSettings = new GroupBox();
            groupBoxRetriggerSame.SuspendLayout();
            groupBoxRetriggerOther.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxRetriggerSame
            // 
            groupBoxRetriggerSame.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxRetriggerSame.Controls.Add(rbRetriggerSameSingleTrigger);
            groupBoxRetriggerSame.Controls.Add(rbRetriggerSameTriggerAsGate);
            groupBoxRetriggerSame.Controls.Add(rbRetriggerSameIgnore);
            groupBoxRetriggerSame.Controls.Add(rbRetriggerSameRestart);
            groupBoxRetriggerSame.Controls.Add(rbRetriggerSameStop);
            groupBoxRetriggerSame.Location = new System.Drawing.Point(18, 356);
            groupBoxRetriggerSame.Name = "groupBoxRetriggerSame";
            groupBoxRetriggerSame.Size = new System.Drawing.Size(770, 50);
            groupBoxRetriggerSame.TabIndex = 0;
            groupBoxRetriggerSame.TabStop = false;
            groupBoxRetriggerSame.Text = "Trigger event while sweeping: On channel assigned to the same trigger";
            // 
            // rbRetriggerSameSingleTrigger
            // 
            rbRetriggerSameSingleTrigger.AutoSize = true;
            rbRetriggerSameSingleTrigger.Location = new System.Drawing.Point(646, 22);
            rbRetriggerSameSingleTrigger.Name = "rbRetriggerSameSingleTrigger";
            rbRetriggerSameSingleTrigger.Size = new System.Drawing.Size(96, 19);
            rbRetriggerSameSingleTrigger.TabIndex = 4;
            rbRetriggerSameSingleTrigger.TabStop = true;
            rbRetriggerSameSingleTrigger.Text = "Single Trigger";
            rbRetriggerSameSingleTrigger.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerSameTriggerAsGate
            // 
            rbRetriggerSameTriggerAsGate.AutoSize = true;
            rbRetriggerSameTriggerAsGate.Location = new System.Drawing.Point(456, 22);
            rbRetriggerSameTriggerAsGate.Name = "rbRetriggerSameTriggerAsGate";
            rbRetriggerSameTriggerAsGate.Size = new System.Drawing.Size(102, 19);
            rbRetriggerSameTriggerAsGate.TabIndex = 3;
            rbRetriggerSameTriggerAsGate.TabStop = true;
            rbRetriggerSameTriggerAsGate.Text = "Trigger as Gate";
            rbRetriggerSameTriggerAsGate.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerSameIgnore
            // 
            rbRetriggerSameIgnore.AutoSize = true;
            rbRetriggerSameIgnore.Location = new System.Drawing.Point(309, 22);
            rbRetriggerSameIgnore.Name = "rbRetriggerSameIgnore";
            rbRetriggerSameIgnore.Size = new System.Drawing.Size(59, 19);
            rbRetriggerSameIgnore.TabIndex = 2;
            rbRetriggerSameIgnore.TabStop = true;
            rbRetriggerSameIgnore.Text = "Ignore";
            rbRetriggerSameIgnore.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerSameRestart
            // 
            rbRetriggerSameRestart.AutoSize = true;
            rbRetriggerSameRestart.Location = new System.Drawing.Point(160, 22);
            rbRetriggerSameRestart.Name = "rbRetriggerSameRestart";
            rbRetriggerSameRestart.Size = new System.Drawing.Size(61, 19);
            rbRetriggerSameRestart.TabIndex = 1;
            rbRetriggerSameRestart.TabStop = true;
            rbRetriggerSameRestart.Text = "Restart";
            rbRetriggerSameRestart.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerSameStop
            // 
            rbRetriggerSameStop.AutoSize = true;
            rbRetriggerSameStop.Location = new System.Drawing.Point(23, 22);
            rbRetriggerSameStop.Name = "rbRetriggerSameStop";
            rbRetriggerSameStop.Size = new System.Drawing.Size(49, 19);
            rbRetriggerSameStop.TabIndex = 0;
            rbRetriggerSameStop.TabStop = true;
            rbRetriggerSameStop.Text = "Stop";
            rbRetriggerSameStop.UseVisualStyleBackColor = true;
            // 
            // groupBoxRetriggerOther
            // 
            groupBoxRetriggerOther.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxRetriggerOther.Controls.Add(rbRetriggerOtherIgnore);
            groupBoxRetriggerOther.Controls.Add(rbRetriggerOtherRestart);
            groupBoxRetriggerOther.Controls.Add(rbRetriggerOtherStop);
            groupBoxRetriggerOther.Location = new System.Drawing.Point(18, 412);
            groupBoxRetriggerOther.Name = "groupBoxRetriggerOther";
            groupBoxRetriggerOther.Size = new System.Drawing.Size(770, 50);
            groupBoxRetriggerOther.TabIndex = 1;
            groupBoxRetriggerOther.TabStop = false;
            groupBoxRetriggerOther.Text = "Trigger event while sweeping: On channel assigned to other trigger";
            // 
            // rbRetriggerOtherIgnore
            // 
            rbRetriggerOtherIgnore.AutoSize = true;
            rbRetriggerOtherIgnore.Location = new System.Drawing.Point(309, 22);
            rbRetriggerOtherIgnore.Name = "rbRetriggerOtherIgnore";
            rbRetriggerOtherIgnore.Size = new System.Drawing.Size(59, 19);
            rbRetriggerOtherIgnore.TabIndex = 5;
            rbRetriggerOtherIgnore.TabStop = true;
            rbRetriggerOtherIgnore.Text = "Ignore";
            rbRetriggerOtherIgnore.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerOtherRestart
            // 
            rbRetriggerOtherRestart.AutoSize = true;
            rbRetriggerOtherRestart.Location = new System.Drawing.Point(160, 22);
            rbRetriggerOtherRestart.Name = "rbRetriggerOtherRestart";
            rbRetriggerOtherRestart.Size = new System.Drawing.Size(61, 19);
            rbRetriggerOtherRestart.TabIndex = 5;
            rbRetriggerOtherRestart.TabStop = true;
            rbRetriggerOtherRestart.Text = "Restart";
            rbRetriggerOtherRestart.UseVisualStyleBackColor = true;
            // 
            // rbRetriggerOtherStop
            // 
            rbRetriggerOtherStop.AutoSize = true;
            rbRetriggerOtherStop.Location = new System.Drawing.Point(23, 22);
            rbRetriggerOtherStop.Name = "rbRetriggerOtherStop";
            rbRetriggerOtherStop.Size = new System.Drawing.Size(49, 19);
            rbRetriggerOtherStop.TabIndex = 5;
            rbRetriggerOtherStop.TabStop = true;
            rbRetriggerOtherStop.Text = "Stop";
            rbRetriggerOtherStop.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(632, 21);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(713, 21);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnLoad
            // 
            btnLoad.Location = new System.Drawing.Point(41, 21);
            btnLoad.Name = "btnLoad";
            btnLoad.Size = new System.Drawing.Size(75, 23);
            btnLoad.TabIndex = 8;
            btnLoad.Text = "Load";
            btnLoad.UseVisualStyleBackColor = true;
            btnLoad.Click += btnLoad_Click;
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(122, 21);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 9;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // gbSettings
            // 
            gbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbSettings.Location = new System.Drawing.Point(18, 50);
            gbSettings.Name = "gbSettings";
            gbSettings.Size = new System.Drawing.Size(770, 300);
            gbSettings.TabIndex = 10;
            gbSettings.TabStop = false;
            gbSettings.Text = "Settings";
            // 
            // TriggerSettingsDialog
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(800, 474);
            Controls.Add(gbSettings);
            Controls.Add(btnSave);
            Controls.Add(btnLoad);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(groupBoxRetriggerOther);
            Controls.Add(groupBoxRetriggerSame);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TriggerSettingsDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "TriggerSettings";
            groupBoxRetriggerSame.ResumeLayout(false);
            groupBoxRetriggerSame.PerformLayout();
            groupBoxRetriggerOther.ResumeLayout(false);
            groupBoxRetriggerOther.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose relies on the
        /// null-conditional call.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        private System.Windows.Forms.GroupBox groupBoxRetriggerSame;
        private System.Windows.Forms.RadioButton rbRetriggerSameSingleTrigger;
        private System.Windows.Forms.RadioButton rbRetriggerSameTriggerAsGate;
        private System.Windows.Forms.RadioButton rbRetriggerSameIgnore;
        private System.Windows.Forms.RadioButton rbRetriggerSameRestart;
        private System.Windows.Forms.RadioButton rbRetriggerSameStop;
        private System.Windows.Forms.GroupBox groupBoxRetriggerOther;
        private System.Windows.Forms.RadioButton rbRetriggerOtherIgnore;
        private System.Windows.Forms.RadioButton rbRetriggerOtherRestart;
        private System.Windows.Forms.RadioButton rbRetriggerOtherStop;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// Holds the controls each mode builds at run time; its size also drives the extended
        /// table's size and the checkbox position.
        /// </summary>
        private System.Windows.Forms.GroupBox gbSettings;
        /// <summary>
        /// Disposes the container, if any, only on explicit disposal, then lets the Form release
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
