/*
 * Click handlers for a window template kept in a resource dictionary. Each handler finds the
 * Window containing the clicked element and minimizes, restores, maximizes or closes it. Any
 * window using the template is served, because no window is stored.
 */
using System.Windows;

namespace ServoView.View
{
    public partial class CustomWindow : ResourceDictionary
    {
        private void Minimized(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(sender as FrameworkElement);
            win.WindowState = WindowState.Minimized;
        }
        private void Normal(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(sender as FrameworkElement);
            win.WindowState = WindowState.Normal;
        }
        private void Maximized(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(sender as FrameworkElement);
            win.WindowState = WindowState.Maximized;
        }
        private void Close(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(sender as FrameworkElement);
            win.Close();
        }
    }
}
