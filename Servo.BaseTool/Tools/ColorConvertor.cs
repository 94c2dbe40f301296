namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Between System.Drawing colours (charts) and WPF colours (brushes).
    /// </summary>
    public static class ColorConvertor
    {
        public static System.Windows.Media.Color MediaColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Opaque colour from red, green and blue (0-255, as System.Drawing.Color.FromArgb).
        /// </summary>
        public static System.Windows.Media.Color MediaFromArgb(int r, int g, int b)
        {
            return MediaColor(System.Drawing.Color.FromArgb(r, g, b));
        }

        public static System.Drawing.Color DrawingColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
