// Stands in for the ObjectListView list control (BrightIdeasSoftware): a small stand-in written from
// its callers. This file: the cell renderers.
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Draws one cell. The list sets RowObject, ListItem, ListView, Column and SubItem before each
    /// Render call.
    /// </summary>
    public class BaseRenderer
    {
        public ObjectListView ListView { get; private set; }
        public OLVListItem ListItem { get; private set; }
        public OLVColumn Column { get; private set; }
        public ListViewItem.ListViewSubItem SubItem { get; private set; }
        public object RowObject => ListItem?.RowObject;

        protected bool IsItemSelected => ListItem != null && ListItem.Selected;

        internal void Setup(ObjectListView listView, OLVListItem item, OLVColumn column, ListViewItem.ListViewSubItem subItem)
        {
            ListView = listView;
            ListItem = item;
            Column = column;
            SubItem = subItem;
        }

        public virtual void Render(Graphics graphics, Rectangle rectangle)
        {
            DrawBackground(graphics, rectangle);
            DrawAlignedImageAndText(graphics, rectangle);
        }

        protected void DrawBackground(Graphics graphics, Rectangle rectangle)
        {
            var color = IsItemSelected ? SystemColors.Highlight : SubItem?.BackColor ?? ListView.BackColor;
            using var brush = new SolidBrush(color);
            graphics.FillRectangle(brush, rectangle);
        }

        /// <summary>
        /// Draws only the text here; ObjectListView's version also draws the cell's image beside
        /// it.
        /// </summary>
        protected void DrawAlignedImageAndText(Graphics graphics, Rectangle rectangle)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            flags |= Column.TextAlign switch
            {
                HorizontalAlignment.Center => TextFormatFlags.HorizontalCenter,
                HorizontalAlignment.Right => TextFormatFlags.Right,
                _ => TextFormatFlags.Left
            };
            var color = IsItemSelected ? SystemColors.HighlightText : SubItem?.ForeColor ?? ListView.ForeColor;
            rectangle.Inflate(-3, 0);
            TextRenderer.DrawText(graphics, SubItem?.Text, ListView.Font, rectangle, color, flags);
        }
    }

    /// <summary>
    /// Draws the cell as a push button showing the cell text. The list uses it for IsButton
    /// columns.
    /// </summary>
    public class ColumnButtonRenderer : BaseRenderer
    {
        public Size ButtonPadding { get; set; } = new Size(2, 1);

        public override void Render(Graphics graphics, Rectangle rectangle)
        {
            using (var brush = new SolidBrush(SubItem?.BackColor ?? ListView.BackColor))
                graphics.FillRectangle(brush, rectangle);

            var button = rectangle;
            if (Column.ButtonSizing == OLVColumn.ButtonSizingMode.FitToCell)
                button.Inflate(-ButtonPadding.Width, -ButtonPadding.Height);

            // The button is always drawn in the normal state; ObjectListView also draws it hot or
            // pressed as the mouse moves over it or presses it.
            ControlPaint.DrawButton(graphics, button, ButtonState.Normal);
            TextRenderer.DrawText(graphics, SubItem?.Text, ListView.Font, button, SystemColors.ControlText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
        }
    }
}
