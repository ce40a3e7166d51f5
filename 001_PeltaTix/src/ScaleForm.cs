/*
 * Turns pixel values laid out at 96 dpi into screen pixels, each axis by its own factor, both read
 * once from the desktop's dpi on first use.
 */
namespace PeltaTix
{
    /// <summary>
    /// Scales sizes laid out for 96 dpi to the screen's resolution.
    /// </summary>
    internal static class ScaleForm
    {
        private static readonly float scaleX, scaleY;

        static ScaleForm()
        {
            using var graphics = Graphics.FromHwnd(IntPtr.Zero);
            scaleX = graphics.DpiX / 96f;
            scaleY = graphics.DpiY / 96f;
        }

        public static int ScaleWidth(int width)
        {
            // At 144 dpi the factor is 1.5, so 75 gives 112.5, which Math.Round's default rounds
            // to the even 112.
            return (int)Math.Round(width * scaleX);
        }

        public static int ScaleHeight(int height)
        {
            return (int)Math.Round(height * scaleY);
        }

        public static Point ScalePoint(int x, int y)
        {
            return new Point(ScaleWidth(x), ScaleHeight(y));
        }

        public static Size ScaleSize(Size size)
        {
            return new Size(ScaleWidth(size.Width), ScaleHeight(size.Height));
        }
    }
}
