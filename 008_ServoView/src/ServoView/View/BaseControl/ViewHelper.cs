using System.Windows;
using ServoView.View;

namespace ServoView
{
    /// <summary>
    /// The shell parts, registered by their constructors so pages can reach them.
    /// </summary>
    public static class ViewHelper
    {
        public static Window MainWindow { get; set; }

        public static TopMenu TopMenu { get; set; }

        public static LeftMenu LeftMenu { get; set; }

        public static CenterDoc CenterDoc { get; set; }

        public static RightDoc RightDoc { get; set; }
    }
}
