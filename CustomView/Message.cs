using System.Runtime.CompilerServices;
using System.Windows;

namespace CustomView
{
    /// <summary>
    /// 消息提示框
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// 显示消息框：确定/是 返回 true，取消/否 返回 false，关闭窗口返回 null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool? Show(string text) => Show(text, "");

        // Overloads without WPF types in their signature: code that calls them loads where WPF doesn't.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool? Show(string text, string caption) => Show(text, caption, MessageBoxButton.OK);

        public static bool? Show(string text, string caption, MessageBoxButton button, MessageBoxImage image = MessageBoxImage.None)
        {
            return Invoke(() => new MessageBox(text, caption, button, image).ShowBox());
        }

        /// <summary>
        /// 显示带勾选框的提示，返回勾选框的状态
        /// </summary>
        public static bool ShowChkTip(string text, string chkText, bool isChecked)
        {
            return Invoke(() => new MsgBox(text, chkText, isChecked).ShowBox());
        }

        private static T Invoke<T>(System.Func<T> show)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
                return dispatcher.Invoke(show);
            return show();
        }

        /// <summary>
        /// A message window: sized to its text, centred on the active window of the program.
        /// </summary>
        internal static void AsDialog(Window window)
        {
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowInTaskbar = false;
            window.MinWidth = 300;
            window.MaxWidth = 600;
            window.Owner = ActiveOwner();
            window.WindowStartupLocation = window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }

        private static Window ActiveOwner()
        {
            var app = Application.Current;
            if (app == null) return null;
            foreach (Window w in app.Windows)
                if (w.IsActive) return w;
            return app.MainWindow != null && app.MainWindow.IsVisible ? app.MainWindow : null;
        }
    }
}
