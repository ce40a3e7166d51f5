/*
 * Shows an editable list of files, runs them one after another as a batch, and saves or loads the
 * list as an INI file with a "Filenames" section. The list always ends in one placeholder row,
 * marked by an empty LineNumber, which the user fills in to add a file, so counts and loops stop
 * one short of GetItemCount. Start raises Download for the first row and, if the box is checked,
 * StartTrigger. The owner then reports progress through TriggerStarted and TriggerFinished, which
 * time the row, mark it Finished, and either download the next row or end the batch. A 100 ms
 * timer writes the elapsed time of the running row into its Status cell, and the BatchRunning
 * setter updates the buttons, resets the active row and raises BatchRunningChanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Branelor.UsbUpdateNetDll;
using Newtonsoft.Json;
using BrightIdeasSoftware;

namespace PeltaTix
{
    public partial class BatchModeDialog : Form
    {
        public delegate void EventVisibleStatus(bool show);

        /// <summary>
        /// Raised from VisibleChanged with the form's new visibility, including when a close only
        /// hides the form.
        /// </summary>
        public event EventVisibleStatus? VisibleStatus;


        public delegate bool EventDownload(string filename);

        /// <summary>
        /// The handler gets the row's filename and returns false on failure; if no handler is
        /// attached, DownloadObject treats the download as successful.
        /// </summary>
        public event EventDownload? Download;


        public delegate void EventStartTrigger();

        /// <summary>
        /// Raised after a successful download, and only when "Start STG after download" is checked.
        /// </summary>
        public event EventStartTrigger? StartTrigger;


        public delegate void EventStopTrigger();

        /// <summary>
        /// Raised only by the Stop button; closing the dialog ends a batch without raising it.
        /// </summary>
        public event EventStopTrigger? StopTrigger;


        public delegate void EventBatchRunningChanged();

        /// <summary>
        /// Raised on every assignment to BatchRunning, even when the value does not change.
        /// </summary>
        public event EventBatchRunningChanged? BatchRunningChanged;


        private bool batchRunning;

        public bool BatchRunning
        {
            get { return batchRunning; }
            private set
            {
                // The field must be set before EnableButtons runs, because EnableButtons reads it
                // to set activeFileIndex to 0 on start or -1 on stop.
                batchRunning = value;
                EnableButtons();

                BatchRunningChanged?.Invoke();
            }
        }


        /// <summary>
        /// Last value passed to ConnectionStatus; Start is enabled only while it is true.
        /// </summary>
        private bool connectionStatus;
        /// <summary>
        /// Built in code rather than by the designer, and added to the group box in
        /// BatchModeDialog_Load.
        /// </summary>
        private readonly ObjectListView olvBatchModeFiles = new ObjectListView();
        /// <summary>
        /// Path of the last loaded batch file, offered as the default name when saving.
        /// </summary>
        private string currentBatchFileName = string.Empty;
        /// <summary>
        /// Row of the file being run, or -1 while no batch runs. EnableButtons sets it to 0 when a
        /// batch starts and to -1 when it ends; while a batch runs, it keeps its row.
        /// </summary>
        private int activeFileIndex = -1;
        /// <summary>
        /// Ticks every 100 ms from form load onward to refresh the running row's elapsed time.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Times the running file from TriggerStarted until TriggerFinished, Stop or close; whether
        /// it is running also decides whether TriggerFinished counts.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();


        public BatchModeDialog()
        {
            InitializeComponent();
        }

        private void BatchModeDialog_Load(object? sender, EventArgs e)
        {
            timer.Interval = 100;
            timer.Tick += timerOnTick;
            timer.Start();

            olvBatchModeFiles.ShowGroups = false;
            olvBatchModeFiles.GridLines = true;
            olvBatchModeFiles.CellEditActivation = ObjectListView.CellEditActivateMode.SingleClick;
            olvBatchModeFiles.CellEditUseWholeCell = true;

            // Clears any default columns so that only the five defined below exist.
            olvBatchModeFiles.AllColumns.Clear();

            OLVColumn colLineNumber = new OLVColumn();
            OLVColumn colFilename = new OLVColumn();
            OLVColumn colButton = new OLVColumn();
            OLVColumn colDuration = new OLVColumn();
            OLVColumn colStatus = new OLVColumn();

            colLineNumber.Name = "LineNumber";
            colLineNumber.AspectName = "LineNumber";
            colLineNumber.Text = "";
            colLineNumber.Width = ScaleForm.ScaleWidth(30);
            // Setting minimum and maximum to the width keeps the column from being resized; the
            // button, Duration and Status columns do the same.
            colLineNumber.MinimumWidth = colLineNumber.Width;
            colLineNumber.MaximumWidth = colLineNumber.Width;
            colLineNumber.IsEditable = false;
            colLineNumber.Sortable = false;
            colLineNumber.TextAlign = HorizontalAlignment.Right;

            colFilename.Name = "Filename";
            colFilename.AspectName = "Filename";
            colFilename.Text = "Filename";
            colFilename.Width = ScaleForm.ScaleWidth(500);
            colFilename.IsEditable = true;
            colFilename.Sortable = false;
            colFilename.HeaderTextAlign = HorizontalAlignment.Left;
            // Runs when the user edits a filename cell. The row is renumbered from its position
            // and its duration is read from the file. If the edited row was the placeholder, a new
            // placeholder is appended, so the list still ends in an empty row.
            colFilename.AspectPutter = (rowObject, value) =>
            {
                var index = olvBatchModeFiles.IndexOf(rowObject);
                UpdateEntry((BatchFileItem)rowObject, index + 1, (string)value);
                AddEmptyEntry();
                EnableButtons();
            };

            colButton.Name = "";
            // Every row, the placeholder included, shows a "..." button in this column.
            colButton.AspectToStringConverter = _ =>
            {
                return "...";
            };
            colButton.IsButton = true;
            colButton.Text = "";
            colButton.Width = ScaleForm.ScaleWidth(30);
            colButton.MinimumWidth = colButton.Width;
            colButton.MaximumWidth = colButton.Width;
            colButton.IsEditable = false;
            colButton.Sortable = false;
            colButton.TextAlign = HorizontalAlignment.Center;
            colButton.ButtonSizing = OLVColumn.ButtonSizingMode.FitToCell;

            colDuration.Name = "Duration";
            colDuration.AspectName = "Duration";
            colDuration.Text = "Duration";
            colDuration.Width = ScaleForm.ScaleWidth(100);
            colDuration.MinimumWidth = colDuration.Width;
            colDuration.MaximumWidth = colDuration.Width;
            colDuration.IsEditable = false;
            colDuration.Sortable = false;
            colDuration.HeaderTextAlign = HorizontalAlignment.Center;
            colDuration.TextAlign = HorizontalAlignment.Center;

            colStatus.Name = "Status";
            colStatus.AspectName = "Status";
            colStatus.Text = "Status";
            colStatus.Width = ScaleForm.ScaleWidth(100);
            colStatus.MinimumWidth = colStatus.Width;
            colStatus.MaximumWidth = colStatus.Width;
            colStatus.IsEditable = false;
            colStatus.Sortable = false;
            colStatus.HeaderTextAlign = HorizontalAlignment.Center;
            colStatus.TextAlign = HorizontalAlignment.Center;

            olvBatchModeFiles.AllColumns.Add(colLineNumber);
            olvBatchModeFiles.AllColumns.Add(colFilename);
            olvBatchModeFiles.AllColumns.Add(colButton);
            olvBatchModeFiles.AllColumns.Add(colDuration);
            olvBatchModeFiles.AllColumns.Add(colStatus);

            olvBatchModeFiles.RebuildColumns();
            // Sized 30 and 60 pixels smaller than the group box and anchored on all sides, so it
            // grows and shrinks with the box.
            olvBatchModeFiles.Width = gbBatchModeFiles.Width - 30;
            olvBatchModeFiles.Height = gbBatchModeFiles.Height - 60;
            olvBatchModeFiles.Location = ScaleForm.ScalePoint(10, 20);
            olvBatchModeFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            olvBatchModeFiles.FullRowSelect = true;
            // Lets the user pick a file for the clicked row, starting in the folder of its current
            // file; a chosen file is handled the same way as a typed one.
            olvBatchModeFiles.ButtonClick += (_, clickEventArgs) =>
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    var item = (BatchFileItem)clickEventArgs.Model;
                    openFileDialog.InitialDirectory = string.IsNullOrEmpty(item.Filename) ? null : Path.GetDirectoryName(item.Filename);
                    openFileDialog.Filter = Constants.FileFilter;
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        UpdateEntry(item, clickEventArgs.RowIndex + 1, openFileDialog.FileName);
                        AddEmptyEntry();
                        EnableButtons();
                    }
                }

                // Refreshes the row even when the dialog was cancelled.
                olvBatchModeFiles.RefreshObject(clickEventArgs.Model);
            };
            olvBatchModeFiles.CellRightClick += (_, cellRightClickEventArgs) =>
            {
                // The Delete menu appears only on file rows, not on the placeholder, and only in
                // the line-number or filename column.
                if ((cellRightClickEventArgs.RowIndex >= 0) &&
                    (cellRightClickEventArgs.RowIndex < (olvBatchModeFiles.GetItemCount() - 1)) &&
                    (cellRightClickEventArgs.Column.Index < 2))
                {
                    ContextMenuStrip menu = new ContextMenuStrip();
                    menu.Items.Add(new ToolStripMenuItem("Delete", null, MenuItemDelete));
                    cellRightClickEventArgs.MenuStrip = menu;
                }
            };

            gbBatchModeFiles.Controls.Add(olvBatchModeFiles);

            AddEmptyEntry();
            // Sets the first button states and the active row through the setter, and raises
            // BatchRunningChanged.
            BatchRunning = false;
        }

        /// <summary>
        /// Removes every selected row, then puts the placeholder back if it was among them.
        /// </summary>
        private void MenuItemDelete(object? sender, EventArgs e)
        {
            foreach (var selectedItem in olvBatchModeFiles.SelectedItems)
            {
                olvBatchModeFiles.RemoveObject(((OLVListItem)selectedItem).RowObject);
            }

            AddEmptyEntry();

            // Renumbers the remaining rows 1..n, because line numbers become INI keys on save; the
            // placeholder keeps its empty number. For example, deleting row 2 of 3 leaves rows
            // numbered 1 and 2.
            for (var i = 0; i < (olvBatchModeFiles.GetItemCount() - 1); i++)
            {
                var item = (BatchFileItem)olvBatchModeFiles.GetModelObject(i);
                item.LineNumber = (i + 1).ToString();
                olvBatchModeFiles.RefreshObject(item);
            }

            EnableButtons();
        }


        /// <summary>
        /// Only updates the button states; a running batch keeps running when the connection drops.
        /// </summary>
        public void ConnectionStatus(bool status)
        {
            connectionStatus = status;

            EnableButtons();
        }


        /// <summary>
        /// Ignored when no batch runs; otherwise restarts the stopwatch from zero, so each file's
        /// time starts at 00:00:00.
        /// </summary>
        public void TriggerStarted()
        {
            if (activeFileIndex < 0)
            {
                return;
            }

            stopwatch.Reset();
            stopwatch.Start();
        }


        /// <summary>
        /// May be called off the UI thread, so it is re-run on the UI thread, where Stop cannot
        /// change the row in between. Only a file that TriggerStarted saw start (the stopwatch
        /// runs) counts as finished.
        /// </summary>
        public void TriggerFinished()
        {
            // This check runs before the thread check. A finish that arrives after Stop or close
            // is dropped, because both stop the stopwatch and reset the row.
            if (activeFileIndex < 0 || !stopwatch.IsRunning)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(TriggerFinished));
                return;
            }

            // Stopping the stopwatch first keeps the timer from overwriting "Finished" with an
            // elapsed time.
            stopwatch.Stop();

            UpdateStatus(activeFileIndex, "Finished");

            // The last file row is GetItemCount() - 2 because of the placeholder. With 3 files
            // there are 4 rows: rows 0 and 1 advance, and row 2 either wraps to 0 or ends the
            // batch.
            if (activeFileIndex < (olvBatchModeFiles.GetItemCount() - 2))
            {
                activeFileIndex += 1;
            }
            else
            {
                if (cbAutoRepeat.Checked)
                {
                    activeFileIndex = 0;
                }
                else
                {
                    // Setting BatchRunning to false resets the active row to -1 and enables the
                    // controls again.
                    Invoke(new MethodInvoker(() =>
                    {
                        BatchRunning = false;
                    }));

                    return;
                }
            }

            // Downloads the new active row; an empty filename or a failed download marks that row
            // Error and ends the batch.
            olvBatchModeFiles.Invoke(new MethodInvoker(() =>
            {
                if (!DownloadObject(activeFileIndex))
                {
                    StopWithError();
                }
            }));
        }

        /// <summary>
        /// The status is written before BatchRunning is cleared, because clearing it sets
        /// activeFileIndex to -1 and UpdateStatus ignores negative rows.
        /// </summary>
        private void StopWithError()
        {
            UpdateStatus(activeFileIndex, "Error");

            BatchRunning = false;
        }

        /// <summary>
        /// Replaces the list with the non-empty values of the file's "Filenames" section, numbered
        /// 1..n in the order KeyNames returns them. If the section is missing, the list stays as it
        /// was and only the remembered file name changes.
        /// </summary>
        private void btnLoad_Click(object? sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = Constants.BatchFilter;
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    currentBatchFileName = openFileDialog.FileName;

                    var iniFileHandler = new IniFileHandler(openFileDialog.FileName);
                    var sectionName = "Filenames";

                    if (iniFileHandler.HasSection(sectionName))
                    {
                        olvBatchModeFiles.ClearObjects();

                        int lineNumber = 0;

                        foreach (var key in iniFileHandler.KeyNames(sectionName))
                        {
                            if (!string.IsNullOrEmpty(iniFileHandler[sectionName][key]))
                            {
                                var item = new BatchFileItem();
                                UpdateEntry(item, ++lineNumber, iniFileHandler[sectionName][key]);
                                olvBatchModeFiles.AddObject(item);
                            }
                        }

                        AddEmptyEntry();
                    }

                    EnableButtons();
                }
            }
        }

        /// <summary>
        /// Appends a placeholder unless the last row already is one. On an empty list, lastEntry is
        /// null, the comparison is false, and a row is added.
        /// </summary>
        private void AddEmptyEntry()
        {
            BatchFileItem? lastEntry = null;
            var itemCount = olvBatchModeFiles.GetItemCount();

            if (itemCount > 0)
            {
                lastEntry = (BatchFileItem)olvBatchModeFiles.GetModelObject(itemCount - 1);
            }

            if (lastEntry?.LineNumber == string.Empty)
            {
                return;
            }

            var newItem = new BatchFileItem
            {
                LineNumber = string.Empty,
                Filename = string.Empty,
                Duration = string.Empty,
                Status = string.Empty
            };

            olvBatchModeFiles.AddObject(newItem);
        }

        /// <summary>
        /// Fills a row for the given file: its TotalTime, read from JSON StmFileData and divided by
        /// 1,000,000, gives seconds, so 5,400,000,000 shows as 01:30:00. A missing file shows "not
        /// found"; any other failure, or an empty name, leaves "-". The status is reset to "-" in
        /// every case.
        /// </summary>
        private void UpdateEntry(BatchFileItem entry, int lineNumber, string filename)
        {
            entry.Duration = "-";
            entry.Status = "-";

            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(filename))
                    {
                        var json = reader.ReadToEnd();
                        var data = JsonConvert.DeserializeObject<StmFileData>(json);

                        if (data != null)
                        {
                            data.UpdateReference();

                            var timeSpan = TimeSpan.FromSeconds(data.TotalTime / 1000000.0);
                            // The hh format shows only the hours component, so whole days do not
                            // appear.
                            entry.Duration = timeSpan.ToString(@"hh\:mm\:ss");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any other exception is swallowed and leaves Duration as "-".
                    if (e is FileNotFoundException)
                    {
                        entry.Duration = "not found";
                    }
                }
            }
            else
            {
                entry.Status = "-";
            }

            // LineNumber is set last; once it is non-empty, AddEmptyEntry no longer treats this
            // row as the placeholder.
            entry.LineNumber = lineNumber.ToString();
            entry.Filename = filename;
        }

        /// <summary>
        /// Negative indexes, meaning no active row, are ignored, and calls from other threads are
        /// re-run on the list's UI thread.
        /// </summary>
        private void UpdateStatus(int index, string status)
        {
            if (index < 0)
            {
                return;
            }

            if (olvBatchModeFiles.InvokeRequired)
            {
                olvBatchModeFiles.Invoke(new MethodInvoker(() =>
                {
                    UpdateStatus(index, status);
                }));

                return;
            }

            var item = (BatchFileItem)olvBatchModeFiles.GetModelObject(index);
            item.Status = status;

            olvBatchModeFiles.RefreshObject(item);
        }

        /// <summary>
        /// Writes each row that has a filename under the key "File" plus its line number, such as
        /// File1 and File2; the placeholder and rows with empty filenames are skipped.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            using SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Constants.BatchFilter;
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = currentBatchFileName;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                var iniFileHandler = new IniFileHandler();
                var sectionName = "Filenames";
                iniFileHandler.AddSection(sectionName);

                foreach (BatchFileItem batchItem in olvBatchModeFiles.Objects)
                {
                    if (!string.IsNullOrEmpty(batchItem.Filename))
                    {
                        iniFileHandler[sectionName]["File" + batchItem.LineNumber] = batchItem.Filename;
                    }
                }

                iniFileHandler.Save(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Setting BatchRunning to true makes EnableButtons move activeFileIndex from -1 to 0, so
        /// the batch starts at the first row.
        /// </summary>
        private void btnStart_Click(object? sender, EventArgs e)
        {
            ClearStatus();
            BatchRunning = true;

            if (!DownloadObject(activeFileIndex))
            {
                StopWithError();
            }
        }

        /// <summary>
        /// Stopping the stopwatch freezes the timer display and makes a later TriggerFinished
        /// return without effect.
        /// </summary>
        private void btnStop_Click(object? sender, EventArgs e)
        {
            stopwatch.Stop();

            // This must come before BatchRunning = false, which sets activeFileIndex to -1 and
            // would turn this call into a no-op.
            UpdateStatus(activeFileIndex, "Stopped");

            BatchRunning = false;

            StopTrigger?.Invoke();
        }

        /// <summary>
        /// Resets Status to "-" on every row except the placeholder; durations are kept.
        /// </summary>
        private void ClearStatus()
        {
            for (var i = 0; i < (olvBatchModeFiles.GetItemCount() - 1); i++)
            {
                UpdateStatus(i, "-");
            }
        }

        /// <summary>
        /// Returns false for a row with no filename or when the Download handler returns false.
        /// Otherwise it marks the row "Download" and, if the box is checked, raises StartTrigger.
        /// </summary>
        private bool DownloadObject(int index)
        {
            var item = (BatchFileItem)olvBatchModeFiles.GetModelObject(index);

            if (string.IsNullOrEmpty(item.Filename))
            {
                return false;
            }

            // With no handler, the invoke yields null, and null == false is false, so the download
            // counts as done.
            if (Download?.Invoke(item.Filename) == false)
            {
                return false;
            }

            UpdateStatus(index, "Download");

            if (cbStartAfterDownload.Checked)
            {
                StartTrigger?.Invoke();
            }

            return true;
        }

        private void EnableButtons()
        {
            // While a batch runs, the active row is kept and is at least 0; otherwise it is -1.
            activeFileIndex = batchRunning ? Math.Max(activeFileIndex, 0) : -1;

            btnLoad.Enabled = !BatchRunning;
            btnSave.Enabled = !BatchRunning;
            // Start needs a connection and at least one row besides the placeholder.
            btnStart.Enabled = !BatchRunning && connectionStatus && (olvBatchModeFiles.GetItemCount() > 1);
            btnStop.Enabled = BatchRunning;
            cbStartAfterDownload.Enabled = !BatchRunning;
            cbAutoRepeat.Enabled = !BatchRunning;
        }

        private void btnClose_Click(object? sender, EventArgs e)
        {
            CloseBatch();
        }

        private void BatchModeDialog_VisibleChanged(object? sender, EventArgs e)
        {
            VisibleStatus?.Invoke(((BatchModeDialog)sender!).Visible);
        }

        /// <summary>
        /// Cancels the close and hides the form instead, so the same instance and its list can be
        /// shown again.
        /// </summary>
        private void BatchModeDialog_FormClosing(object? sender, FormClosingEventArgs e)
        {
            e.Cancel = true;

            CloseBatch();
        }

        /// <summary>
        /// Ends any batch without updating the row's status or raising StopTrigger, then hides the
        /// form.
        /// </summary>
        private void CloseBatch()
        {
            stopwatch.Stop();
            BatchRunning = false;
            Hide();
        }

        /// <summary>
        /// Runs only while the stopwatch runs, so the Status cell counts up after TriggerStarted
        /// and stops at Finished, Stopped or close; 75 seconds shows as 00:01:15.
        /// </summary>
        private void timerOnTick(Object? sender, EventArgs e)
        {
            if (stopwatch.IsRunning)
            {
                TimeSpan ts = stopwatch.Elapsed;
                var elapsedTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}";
                UpdateStatus(activeFileIndex, elapsedTime);
            }
        }


        /// <summary>
        /// Row model that the columns read through their AspectName values; an empty LineNumber
        /// marks the placeholder row.
        /// </summary>
        private class BatchFileItem
        {
            public string LineNumber;
            public string Filename;
            public string Duration;
            public string Status;
        }
    }
}
