// Stand-in for Xceed.Wpf.AvalonDock.DockingManager (package Xceed.Wpf.AvalonDock, not served):
// shows its LayoutRoot with plain WPF panels and tab controls.
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty(nameof(Layout))]
    public class DockingManager : Border
    {
        private LayoutRoot _layout;

        public LayoutRoot Layout
        {
            get => _layout;
            set
            {
                _layout = value;
                Child = _layout?.RootPanel?.CreateView(_layout);
            }
        }
    }
}
