// Stands in for the LedBulb control (namespace Bulb): a small stand-in written from its callers.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Bulb
{
    /// <summary>
    /// A round LED, lit in Color when On and dimmed when off. It is clickable like any control.
    /// </summary>
    public class LedBulb : Control
    {
        private Color color = Color.FromArgb(153, 255, 54);
        private bool on = true;

        public LedBulb()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                     | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(20, 20);
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool On
        {
            get => on;
            set
            {
                on = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var size = Math.Min(Width, Height) - 2;
            if (size <= 0)
                return;

            var bounds = new Rectangle((Width - size) / 2, (Height - size) / 2, size, size);
            var fill = on ? color : Blend(color, Color.FromArgb(60, 60, 60), 0.7);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            using (var brush = new SolidBrush(fill))
                e.Graphics.FillEllipse(brush, bounds);

            // A small highlight gives the lit LED some depth.
            if (on)
            {
                var shine = new Rectangle(bounds.X + size / 5, bounds.Y + size / 6, size / 3, size / 4);
                using var brush = new SolidBrush(Color.FromArgb(150, Color.White));
                e.Graphics.FillEllipse(brush, shine);
            }

            using var pen = new Pen(Blend(color, Color.Black, 0.6));
            e.Graphics.DrawEllipse(pen, bounds);
        }

        private static Color Blend(Color from, Color to, double amount)
        {
            int Mix(int a, int b) => (int)(a + (b - a) * amount);
            return Color.FromArgb(Mix(from.R, to.R), Mix(from.G, to.G), Mix(from.B, to.B));
        }
    }
}
