using System.Windows;

namespace Servo.BaseTool.Extended
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Sets the height only when it is a usable size (positive), so a shrinking dock never
        /// makes WPF throw on a negative height.
        /// </summary>
        public static void SafeHeight(this FrameworkElement element, double height)
        {
            if (element != null && height > 0)
                element.Height = height;
        }

        /// <summary>
        /// Sets the width only when it is a usable size (positive).
        /// </summary>
        public static void SafeWidth(this FrameworkElement element, double width)
        {
            if (element != null && width > 0)
                element.Width = width;
        }
    }
}
