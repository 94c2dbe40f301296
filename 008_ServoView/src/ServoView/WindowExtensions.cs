/*
 * Shows any window modally with the application's main window as its owner and returns the dialog
 * result.
 */
namespace ServoView
{
    using System.Windows;

    internal static class WindowExtensions
    {
        public static bool? ShowDialogWithOwner(this Window dialog)
        {
            dialog.Owner = ViewHelper.MainWindow;
            return dialog.ShowDialog();
        }
    }
}
