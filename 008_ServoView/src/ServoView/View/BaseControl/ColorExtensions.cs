namespace Servo.BaseTool.Extended
{
    /// <summary>
    /// Between System.Drawing colours (charts) and WPF colours, as extensions.
    /// </summary>
    public static class ColorExtensions
    {
        public static System.Windows.Media.Color MediaColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Drawing.Color DrawingColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }

    public static class NumberExtensions
    {
        /// <summary>
        /// The power of ten nearest to the value on a log scale, with its sign: 154 gives 100,
        /// 0.04 gives 0 (below 1), 0 gives 0.
        /// </summary>
        public static int RoundToNearestPowerOfTen(double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return 0;
            return Math.Sign(value) * (int)Math.Pow(10, Math.Round(Math.Log10(Math.Abs(value))));
        }
    }
}
