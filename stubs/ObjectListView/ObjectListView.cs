// Stands in for the ObjectListView list control (BrightIdeasSoftware): a small stand-in written from
// its callers. This file: the list itself, a ListView in Details view.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A ListView whose rows are model objects and whose columns (OLVColumn) get their cell text
    /// from the models. Cells are edited in place by a single click, and drawn by the list itself
    /// so that renderers, buttons and header styles work.
    /// </summary>
    public class ObjectListView : ListView, ISupportInitialize
    {
        /// <summary>
        /// Only None and SingleClick exist here; ObjectListView also offers DoubleClick and F2Only.
        /// </summary>
        public enum CellEditActivateMode
        {
            None,
            SingleClick
        }

        /// <summary>
        /// Only None exists here; ObjectListView also offers InlineMenu, Submenu and ModelDialog
        /// for choosing columns from a right-click on the header.
        /// </summary>
        public enum ColumnSelectBehaviour
        {
            None
        }

        private List<object> objects = new();
        private ModelFilter modelFilter;
        private bool useFiltering;
        private int rowHeight = -1;
        private Control editor;
        private CellEditEventArgs editArgs;
        private bool editorIsText;
        private readonly BaseRenderer textRenderer = new();
        private readonly ColumnButtonRenderer buttonRenderer = new();

        public ObjectListView()
        {
            View = View.Details;
            base.OwnerDraw = true;
        }

        public static EditorRegistry EditorRegistry { get; } = new();

        public event EventHandler<CellEditEventArgs> CellEditStarting;
        public event EventHandler<CellEditEventArgs> CellEditFinished;
        public event EventHandler<CellClickEventArgs> CellClick;
        public event EventHandler<CellRightClickEventArgs> CellRightClick;
        public event EventHandler<CellClickEventArgs> ButtonClick;
        public event EventHandler<FormatRowEventArgs> FormatRow;
        public event EventHandler<FormatCellEventArgs> FormatCell;

        public List<OLVColumn> AllColumns { get; } = new();
        public List<OLVColumn> ColumnsInDisplayOrder => Columns.OfType<OLVColumn>().ToList();
        public CellEditActivateMode CellEditActivation { get; set; }
        /// <summary>
        /// This and the next four settings are only stored and never read in this stub. The editor
        /// always covers the whole cell, Tab just moves focus on (which commits the edit), Ctrl+C
        /// copies nothing and a header right-click shows no column menu. ObjectListView honours all
        /// of them.
        /// </summary>
        public bool CellEditUseWholeCell { get; set; }
        public bool CellEditTabChangesRows { get; set; }
        public bool CopySelectionOnControlC { get; set; }
        public bool SelectColumnsOnRightClick { get; set; }
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }
        public bool UseCellFormatEvents { get; set; }

        /// <summary>
        /// Whether columns with a Renderer draw through it. The list always owner-draws underneath.
        /// </summary>
        public new bool OwnerDraw { get; set; }

        /// <summary>
        /// Drawn by the list with each cell, since the base list would draw them over the cells.
        /// </summary>
        public new bool GridLines { get; set; }

        public bool UseFiltering
        {
            get => useFiltering;
            set
            {
                useFiltering = value;
                BuildList();
            }
        }

        public ModelFilter ModelFilter
        {
            get => modelFilter;
            set
            {
                modelFilter = value;
                if (useFiltering)
                    BuildList();
            }
        }

        /// <summary>
        /// Row height in pixels, made by a small image list of that height.
        /// </summary>
        public int RowHeight
        {
            get => rowHeight;
            set
            {
                rowHeight = value;
                SmallImageList = value > 0 ? new ImageList { ImageSize = new Size(1, Math.Min(value, 256)) } : null;
            }
        }

        public IEnumerable Objects
        {
            get => objects;
            set => SetObjects(value);
        }

        public ArrayList SelectedObjects => new(SelectedItems.Cast<OLVListItem>().Select(i => i.RowObject).ToList());

        public void SetObjects(IEnumerable collection)
        {
            objects = collection?.Cast<object>().ToList() ?? new List<object>();
            BuildList();
        }

        public void ClearObjects() => SetObjects(null);

        public void AddObject(object modelObject)
        {
            objects.Add(modelObject);
            if (IsShown(modelObject))
                Items.Add(MakeItem(modelObject));
        }

        public void RemoveObject(object modelObject)
        {
            CancelEdit();
            objects.Remove(modelObject);
            var index = IndexOf(modelObject);
            if (index >= 0)
                Items.RemoveAt(index);
        }

        /// <summary>
        /// Makes the rows again from the model objects, through the filter when it is on.
        /// </summary>
        public void BuildList()
        {
            CancelEdit();
            BeginUpdate();
            Items.Clear();
            Items.AddRange(objects.Where(IsShown).Select(MakeItem).ToArray());
            EndUpdate();
        }

        /// <summary>
        /// Shows the visible columns of AllColumns, in their order, and makes the rows again.
        /// </summary>
        public void RebuildColumns()
        {
            CancelEdit();
            BeginUpdate();
            Items.Clear();
            Columns.Clear();
            Columns.AddRange(AllColumns.Where(c => c.IsVisible).ToArray());
            EndUpdate();
            BuildList();
        }

        public void RefreshObject(object modelObject)
        {
            var index = IndexOf(modelObject);
            if (index >= 0)
            {
                FillItem((OLVListItem)Items[index]);
                Invalidate();
            }
        }

        public void RefreshSelectedObjects()
        {
            foreach (OLVListItem item in SelectedItems)
                FillItem(item);
            Invalidate();
        }

        public int GetItemCount() => Items.Count;

        public object GetModelObject(int index) => index >= 0 && index < Items.Count ? ((OLVListItem)Items[index]).RowObject : null;

        public int IndexOf(object modelObject)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (Equals(((OLVListItem)Items[i]).RowObject, modelObject))
                    return i;
            }
            return -1;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private bool IsShown(object model) => !useFiltering || modelFilter == null || modelFilter.Filter(model);

        private OLVListItem MakeItem(object model)
        {
            var item = new OLVListItem(model);
            FillItem(item);
            return item;
        }

        /// <summary>
        /// Sets the cell texts and colours of a row, then lets FormatRow and FormatCell colour it.
        /// </summary>
        private void FillItem(OLVListItem item)
        {
            var columns = ColumnsInDisplayOrder;
            while (item.SubItems.Count < columns.Count)
                item.SubItems.Add(string.Empty);
            while (item.SubItems.Count > Math.Max(1, columns.Count))
                item.SubItems.RemoveAt(item.SubItems.Count - 1);

            item.BackColor = BackColor;
            item.ForeColor = ForeColor;
            if (UseCellFormatEvents)
                FormatRow?.Invoke(this, new FormatRowEventArgs { Model = item.RowObject, Item = item });

            for (var i = 0; i < columns.Count; i++)
            {
                var subItem = item.SubItems[i];
                subItem.Text = columns[i].GetStringValue(item.RowObject);
                if (i > 0)
                {
                    subItem.BackColor = item.BackColor;
                    subItem.ForeColor = item.ForeColor;
                }
            }

            if (!UseCellFormatEvents)
                return;

            for (var i = 0; i < columns.Count; i++)
            {
                FormatCell?.Invoke(this, new FormatCellEventArgs
                {
                    Model = item.RowObject, Item = item, Column = columns[i], ColumnIndex = i, SubItem = item.SubItems[i]
                });
            }
        }

        #region Drawing
        /// <summary>
        /// Headers are only drawn here: nothing in this stub handles a header click, so columns
        /// never sort, whereas ObjectListView sorts by the clicked column.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            var column = e.Header as OLVColumn;
            var style = column?.HeaderFormatStyle;
            var back = style == null || style.BackColor.IsEmpty ? SystemColors.Control : style.BackColor;
            var fore = style == null || style.ForeColor.IsEmpty ? SystemColors.ControlText : style.ForeColor;
            using (var brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, e.Bounds);
            using (var pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawLine(pen, e.Bounds.Right - 1, e.Bounds.Top, e.Bounds.Right - 1, e.Bounds.Bottom - 1);
                e.Graphics.DrawLine(pen, e.Bounds.Left, e.Bounds.Bottom - 1, e.Bounds.Right - 1, e.Bounds.Bottom - 1);
            }

            var align = column?.HeaderTextAlign ?? e.Header.TextAlign;
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | (align switch
            {
                HorizontalAlignment.Center => TextFormatFlags.HorizontalCenter,
                HorizontalAlignment.Right => TextFormatFlags.Right,
                _ => TextFormatFlags.Left
            });
            var text = e.Bounds;
            text.Inflate(-3, 0);
            TextRenderer.DrawText(e.Graphics, e.Header.Text, Font, text, fore, flags);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = View != View.Details;
        }

        /// <summary>
        /// Every cell is drawn here: a button for IsButton columns, the column's Renderer under
        /// OwnerDraw, plain text otherwise; then the grid lines, so that they do not cover what the
        /// renderer drew.
        /// </summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            var column = e.ColumnIndex < Columns.Count ? Columns[e.ColumnIndex] as OLVColumn : null;
            if (column == null || e.Item is not OLVListItem item)
            {
                e.DrawDefault = true;
                return;
            }

            var renderer = column.IsButton ? column.Renderer as ColumnButtonRenderer ?? buttonRenderer
                : OwnerDraw && column.Renderer != null ? column.Renderer : textRenderer;
            var cell = CellBounds(item, e.ColumnIndex);
            renderer.Setup(this, item, column, e.SubItem);
            renderer.Render(e.Graphics, GridLines ? new Rectangle(cell.X, cell.Y, cell.Width - 1, cell.Height - 1) : cell);

            if (GridLines)
            {
                using var pen = new Pen(SystemColors.ControlLight);
                e.Graphics.DrawLine(pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                e.Graphics.DrawLine(pen, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
            }
        }
        #endregion

        #region Clicks and cell editing
        /// <summary>
        /// The bounds of a cell, worked out from the row's bounds and the column widths.
        /// </summary>
        private Rectangle CellBounds(ListViewItem item, int columnIndex)
        {
            var row = item.GetBounds(ItemBoundsPortion.Entire);
            var left = row.Left;
            for (var i = 0; i < columnIndex; i++)
                left += Columns[i].Width;
            return new Rectangle(left, row.Top, Columns[columnIndex].Width, row.Height);
        }

        private (OLVListItem item, int columnIndex) HitCell(Point point)
        {
            OLVListItem hit = null;
            foreach (OLVListItem item in Items)
            {
                var row = item.GetBounds(ItemBoundsPortion.Entire);
                if (point.Y >= row.Top && point.Y < row.Bottom)
                {
                    hit = item;
                    break;
                }
            }

            var left = hit?.GetBounds(ItemBoundsPortion.Entire).Left ?? (Items.Count > 0 ? Items[0].GetBounds(ItemBoundsPortion.Entire).Left : 0);
            for (var i = 0; i < Columns.Count; i++)
            {
                if (point.X >= left && point.X < left + Columns[i].Width)
                    return (hit, i);
                left += Columns[i].Width;
            }
            return (hit, -1);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            var (item, columnIndex) = HitCell(e.Location);
            var column = columnIndex >= 0 ? Columns[columnIndex] as OLVColumn : null;

            if (e.Button == MouseButtons.Right)
            {
                var args = new CellRightClickEventArgs { Model = item?.RowObject, RowIndex = item?.Index ?? -1, Column = column };
                CellRightClick?.Invoke(this, args);
                args.MenuStrip?.Show(this, e.Location);
                return;
            }

            if (e.Button != MouseButtons.Left || item == null)
                return;

            CellClick?.Invoke(this, new CellClickEventArgs { Model = item.RowObject, RowIndex = item.Index });
            if (column == null)
                return;

            if (column.IsButton)
                ButtonClick?.Invoke(this, new CellClickEventArgs { Model = item.RowObject, RowIndex = item.Index });
            else if (CellEditActivation == CellEditActivateMode.SingleClick && column.IsEditable)
                StartCellEdit(item, columnIndex);
        }

        /// <summary>
        /// Puts an editor over the cell: the registered editor for the value's type, a drop-down of
        /// the values for other enums, a text box otherwise.
        /// </summary>
        private void StartCellEdit(OLVListItem item, int columnIndex)
        {
            CancelEdit();

            var column = (OLVColumn)Columns[columnIndex];
            var value = column.GetValue(item.RowObject);
            var control = EditorRegistry.GetEditor(value);
            if (control == null && value is Enum)
            {
                var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                foreach (var enumValue in Enum.GetValues(value.GetType()))
                    comboBox.Items.Add(new Choice(enumValue, column.AspectToStringConverter?.Invoke(enumValue) ?? enumValue.ToString()));
                control = comboBox;
            }
            control ??= new TextBox { TextAlign = column.TextAlign };

            var args = new CellEditEventArgs { RowObject = item.RowObject, Column = column, Control = control };
            CellEditStarting?.Invoke(this, args);
            if (args.Cancel || args.Control == null)
            {
                control.Dispose();
                return;
            }
            if (args.Control != control)
                control.Dispose();

            editArgs = args;
            editor = args.Control;
            editorIsText = editor is TextBox;
            editor.Bounds = CellBounds(item, columnIndex);
            editor.Font = Font;
            Controls.Add(editor);
            editor.BringToFront();
            SetEditorValue(editor, value, item.SubItems[columnIndex].Text);

            editor.KeyDown += Editor_KeyDown;
            editor.Leave += (_, _) => FinishEdit(true);
            if (editor is ComboBox box)
                box.DropDownClosed += (_, _) => BeginInvoke(new MethodInvoker(() =>
                {
                    if (editor == box)
                        FinishEdit(true);
                }));
            editor.Focus();
            (editor as TextBox)?.SelectAll();
        }

        /// <summary>
        /// Enter and Escape in the editor end the edit here, before the form's AcceptButton or
        /// CancelButton get them, so the dialog stays open.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (editor == null || (keyData != Keys.Enter && keyData != Keys.Escape))
                return base.ProcessDialogKey(keyData);
            Editor_KeyDown(editor, new KeyEventArgs(keyData));
            return true;
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                FinishEdit(e.KeyCode == Keys.Enter);
                Focus();
            }
        }

        private void CancelEdit() => FinishEdit(false);

        /// <summary>
        /// Ends the edit in progress. On commit the editor's value goes to the column (AspectPutter
        /// or AspectName), the row is refreshed and CellEditFinished is raised.
        /// </summary>
        private void FinishEdit(bool commit)
        {
            var control = editor;
            var args = editArgs;
            var isText = editorIsText;
            if (control == null)
                return;

            editor = null;
            editArgs = null;
            var value = GetEditorValue(control);
            Controls.Remove(control);
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(control.Dispose));
            else
                control.Dispose();
            if (!commit)
                return;

            // Nothing is raised between the editor closing and the value being put.
            // ObjectListView's CellEditFinishing and CellEditValidating events, which can veto or
            // check the new value, have no counterpart here.
            if (args.Column.PutValue(args.RowObject, value, isText))
            {
                RefreshObject(args.RowObject);
                CellEditFinished?.Invoke(this, args);
            }
        }

        private static void SetEditorValue(Control control, object value, string text)
        {
            if (control is ComboBox comboBox)
            {
                if (comboBox.DataSource != null && !string.IsNullOrEmpty(comboBox.ValueMember))
                {
                    comboBox.SelectedValue = value;
                    return;
                }
                for (var i = 0; i < comboBox.Items.Count; i++)
                {
                    if (Equals(comboBox.Items[i] is Choice c ? c.Value : comboBox.Items[i], value))
                        comboBox.SelectedIndex = i;
                }
                return;
            }
            control.Text = text;
        }

        private static object GetEditorValue(Control control)
        {
            if (control is ComboBox comboBox)
            {
                if (comboBox.DataSource != null && !string.IsNullOrEmpty(comboBox.ValueMember))
                    return comboBox.SelectedValue;
                return comboBox.SelectedItem is Choice c ? c.Value : comboBox.SelectedItem;
            }
            return control.Text;
        }

        private sealed class Choice
        {
            public Choice(object value, string text)
            {
                Value = value;
                Text = text;
            }

            public object Value { get; }
            public string Text { get; }

            public override string ToString() => Text;
        }
        #endregion
    }
}
