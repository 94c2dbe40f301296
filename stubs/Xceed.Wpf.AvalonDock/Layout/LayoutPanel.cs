// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutPanel (package Xceed.Wpf.AvalonDock, not served):
// lays its panes side by side.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutPanelElement
    {
        FrameworkElement CreateView(LayoutRoot root);
    }

    [ContentProperty(nameof(Children))]
    public class LayoutPanel : ILayoutPanelElement
    {
        public ObservableCollection<ILayoutPanelElement> Children { get; } = new ObservableCollection<ILayoutPanelElement>();

        public FrameworkElement CreateView(LayoutRoot root)
        {
            var grid = new Grid();
            // Children always get equal columns with no splitters; AvalonDock's LayoutPanel
            // follows its Orientation and the children's dock sizes.
            for (int i = 0; i < Children.Count; i++)
            {
                var view = Children[i].CreateView(root);
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetColumn(view, i);
                grid.Children.Add(view);
            }
            return grid;
        }
    }
}
