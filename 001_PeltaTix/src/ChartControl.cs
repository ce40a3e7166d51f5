using System.Drawing.Drawing2D;

namespace PeltaTix
{
    /// <summary>
    /// Step-line chart of the visible channels or sync outputs of one ChannelType, drawn with
    /// plain GDI+. The time axis runs from 0 to the longest total time of all visible pages, of
    /// either type, so the channel and sync charts above each other share it.
    /// </summary>
    public class ChartControl : UserControl
    {
        /// <summary>
        /// Indexed by channel number, so a channel keeps its colour when others are hidden.
        /// </summary>
        private static readonly Color[] Palette =
        [
            Color.FromArgb(31, 119, 180), Color.FromArgb(214, 39, 40), Color.FromArgb(44, 160, 44),
            Color.FromArgb(255, 127, 14), Color.FromArgb(148, 103, 189), Color.FromArgb(140, 86, 75),
            Color.FromArgb(227, 119, 194), Color.FromArgb(23, 190, 207)
        ];

        private sealed class Series
        {
            public string Name = "";
            public Color Color;
            // Each step holds Value (chart units) from Start for Duration microseconds.
            public readonly List<(long Start, long Duration, double Value)> Steps = [];
        }

        private readonly List<Series> series = [];
        private long totalTime;
        private string unitText = "";

        public string HeaderText { get; set; } = "";

        /// <summary>
        /// Model amplitudes are divided by this to give chart values: 1000 turns the channels'
        /// µV / nA into mV / µA. Sync outputs are 0 or 1 and have no unit: with 0.9 the high level
        /// is drawn at 1.11, still below the top of the padded value axis.
        /// </summary>
        public double ScaleFactor { get; set; } = 1;

        public ChannelTypeEnum ChannelType { get; set; }

        public ChartControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// Takes the waveforms of the given (visible) tab pages of this chart's ChannelType and
        /// redraws. Called by Form1 after every change.
        /// </summary>
        internal void UpdateChart(TabControl.TabPageCollection pages, OutputModeEnum outputMode)
        {
            series.Clear();
            totalTime = 0;
            foreach (TabPage page in pages)
            {
                ChannelOrSyncoutData data = (page.Tag as Form1.DataGetterDelegate)?.Invoke();
                if (data == null)
                {
                    continue;
                }
                // The other chart's outputs only widen the time axis, so both charts line up.
                if (data.ChannelType != ChannelType)
                {
                    totalTime = Math.Max(totalTime, data.TotalTime);
                    continue;
                }

                var s = new Series { Name = data.Name, Color = Palette[data.ChannelNumber % Palette.Length] };
                long time = 0;
                foreach (var point in data.MakeDataPointsFromGrid(false))
                {
                    s.Steps.Add((time, point.Duration, (double)point.Amplitude / ScaleFactor));
                    time += point.Duration;
                }
                totalTime = Math.Max(totalTime, time);
                series.Add(s);
            }

            unitText = ChannelType == ChannelTypeEnum.Channel ? UnitOf(outputMode) : "";
            Invalidate();
        }

        /// <summary>
        /// The model holds nA (current) or µV (voltage); every factor of 1000 in ScaleFactor steps
        /// the prefix up once.
        /// </summary>
        private string UnitOf(OutputModeEnum outputMode)
        {
            string[] prefixes = { "", "m", "µ", "n" };
            int exponent = outputMode == OutputModeEnum.CurrentMode ? 3 : 2;
            exponent -= (int)Math.Round(Math.Log10(ScaleFactor) / 3);
            exponent = Math.Max(0, Math.Min(3, exponent));
            return prefixes[exponent] + (outputMode == OutputModeEnum.CurrentMode ? "A" : "V");
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int lineHeight = Font.Height;

            // Header with unit, then the legend: each channel's name in its colour.
            using var headerFont = new Font(Font, FontStyle.Bold);
            string header = unitText == "" ? HeaderText : HeaderText + " [" + unitText + "]";
            g.DrawString(header, headerFont, Brushes.Black, 4, 2);
            float legendX = 4 + g.MeasureString(header, headerFont).Width + 12;
            foreach (Series s in series)
            {
                using var brush = new SolidBrush(s.Color);
                g.FillRectangle(brush, legendX, 2 + lineHeight / 2 - 1, 14, 3);
                g.DrawString(s.Name, Font, brush, legendX + 16, 2);
                legendX += 16 + g.MeasureString(s.Name, Font).Width + 10;
            }

            var plot = new Rectangle(56, lineHeight + 8, Width - 56 - 16, Height - 2 * lineHeight - 14);
            if (plot.Width < 10 || plot.Height < 10)
            {
                return;
            }
            g.DrawRectangle(Pens.Gray, plot);

            // Value range always includes 0 and gets a margin, so no level lies on the border.
            double min = 0, max = 0;
            foreach (Series s in series)
            {
                foreach (var step in s.Steps)
                {
                    min = Math.Min(min, step.Value);
                    max = Math.Max(max, step.Value);
                }
            }
            if (max - min == 0)
            {
                max = 1;
            }
            double margin = (max - min) * 0.1;
            min -= margin;
            max += margin;
            long timeSpan = Math.Max(totalTime, 1);

            int X(long time) => plot.Left + (int)Math.Round((double)time * plot.Width / timeSpan);
            int Y(double value) => plot.Bottom - (int)Math.Round((value - min) * plot.Height / (max - min));

            // Value axis: numbered grid lines for channels; sync outputs only show their zero line.
            using var gridPen = new Pen(Color.Gainsboro) { DashStyle = DashStyle.Dot };
            if (ChannelType == ChannelTypeEnum.Channel)
            {
                double step = NiceStep((max - min) / Math.Max(1, plot.Height / (2 * lineHeight)));
                for (double v = Math.Ceiling(min / step) * step; v <= max; v += step)
                {
                    int y = Y(v);
                    g.DrawLine(gridPen, plot.Left + 1, y, plot.Right - 1, y);
                    string label = (Math.Abs(v) < step / 2 ? 0 : v).ToString("0.###");
                    SizeF size = g.MeasureString(label, Font);
                    g.DrawString(label, Font, Brushes.Black, plot.Left - size.Width - 2, y - size.Height / 2);
                }
            }
            g.DrawLine(Pens.DarkGray, plot.Left + 1, Y(0), plot.Right - 1, Y(0));

            // Time axis in µs, ms or s, with the same limits as the tab captions.
            (double divisor, string unit) = totalTime > 1000000 ? (1000000.0, "s") : totalTime > 1000 ? (1000.0, "ms") : (1.0, "µs");
            // Steps are whole µs; an empty chart gets no time labels.
            double timeStep = Math.Max(1, NiceStep(timeSpan / Math.Max(1.0, plot.Width / 90.0)));
            for (double t = 0; totalTime > 0 && t <= timeSpan; t += timeStep)
            {
                int x = X((long)Math.Round(t));
                g.DrawLine(gridPen, x, plot.Top + 1, x, plot.Bottom - 1);
                string label = (t / divisor).ToString("0.###") + " " + unit;
                SizeF size = g.MeasureString(label, Font);
                g.DrawString(label, Font, Brushes.Black, Math.Max(0, Math.Min(x - size.Width / 2, Width - size.Width)), plot.Bottom + 2);
            }

            foreach (Series s in series)
            {
                var vertices = new List<Point>();
                foreach (var step in s.Steps)
                {
                    int y = Y(step.Value);
                    vertices.Add(new Point(X(step.Start), y));
                    vertices.Add(new Point(X(step.Start + step.Duration), y));
                }
                // After its pattern the output rests at 0.
                if (vertices.Count > 0)
                {
                    vertices.Add(new Point(vertices[vertices.Count - 1].X, Y(0)));
                }
                List<Point> line = Decimate(vertices);
                if (line.Count > 1)
                {
                    using var pen = new Pen(s.Color, 1.5f);
                    g.DrawLines(pen, line.ToArray());
                }
            }
        }

        /// <summary>
        /// Rounds a raw step up to 1, 2 or 5 times a power of ten.
        /// </summary>
        private static double NiceStep(double raw)
        {
            if (raw <= 0)
            {
                return 1;
            }
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double fraction = raw / power;
            return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * power;
        }

        /// <summary>
        /// Reduces each run of vertices in one pixel column to its first, lowest, highest and last
        /// point, so long patterns draw as fast as short ones and look the same.
        /// </summary>
        private static List<Point> Decimate(List<Point> vertices)
        {
            var result = new List<Point>();
            int i = 0;
            while (i < vertices.Count)
            {
                Point first = vertices[i];
                int low = first.Y, high = first.Y, j = i + 1;
                while (j < vertices.Count && vertices[j].X == first.X)
                {
                    low = Math.Min(low, vertices[j].Y);
                    high = Math.Max(high, vertices[j].Y);
                    j++;
                }
                Point last = vertices[j - 1];
                result.Add(first);
                if (j - i > 1)
                {
                    result.Add(new Point(first.X, low));
                    result.Add(new Point(first.X, high));
                    result.Add(last);
                }
                i = j;
            }
            return result;
        }
    }
}
