// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutRoot (package Xceed.Wpf.AvalonDock, not served):
// the root of a layout: its panel and its floating windows.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot
    {
        public LayoutPanel RootPanel { get; set; }

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; } = new ObservableCollection<LayoutFloatingWindow>();

        internal LayoutDocumentPane FirstDocumentPane => RootPanel?.Children.OfType<LayoutDocumentPane>().FirstOrDefault();
    }
}
