// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane (package Xceed.Wpf.AvalonDock, not served):
// shows its documents as tabs; a double click on a tab floats it when it may float.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(Children))]
    public class LayoutDocumentPane : ILayoutPanelElement
    {
        private TabControl _tabs;
        private bool _syncing;

        public LayoutDocumentPane()
        {
            Children.CollectionChanged += Children_CollectionChanged;
        }

        public ObservableCollection<LayoutContent> Children { get; } = new ObservableCollection<LayoutContent>();

        public int ChildrenCount => Children.Count;

        internal LayoutRoot Root { get; private set; }

        public void InsertChildAt(int index, LayoutContent element)
        {
            Children.Insert(index, element);
        }

        public FrameworkElement CreateView(LayoutRoot root)
        {
            Root = root;
            _tabs = new TabControl();
            _tabs.SelectionChanged += (s, e) =>
            {
                if (_syncing || e.OriginalSource != _tabs) return;
                foreach (var c in Children)
                    c.SetSelected(c.Tab != null && c.Tab == _tabs.SelectedItem);
            };
            foreach (var c in Children)
                AddTab(c, _tabs.Items.Count);
            return _tabs;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (LayoutContent c in e.OldItems)
                    RemoveTab(c);
            if (e.NewItems != null)
            {
                int i = e.NewStartingIndex < 0 ? Children.Count - e.NewItems.Count : e.NewStartingIndex;
                foreach (LayoutContent c in e.NewItems)
                    AddTab(c, i++);
            }
            if (e.Action == NotifyCollectionChangedAction.Reset && _tabs != null)
            {
                foreach (var tab in _tabs.Items.OfType<TabItem>().ToList())
                    RemoveTab(tab.Tag as LayoutContent);
            }
        }

        private void AddTab(LayoutContent content, int index)
        {
            content.Pane = this;
            if (_tabs == null) return;
            var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
            var close = new Button { Content = "×", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), BorderThickness = new Thickness(0), Background = null };
            close.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(LayoutContent.CanClose)) { Source = content, Converter = new BooleanToVisibilityConverter() });
            close.Click += (s, e) => content.Close();
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(title);
            header.Children.Add(close);
            var tab = new TabItem { Header = header, Tag = content };
            tab.SetBinding(ContentControl.ContentProperty, new Binding(nameof(LayoutContent.Content)) { Source = content });
            header.MouseLeftButtonDown += (s, e) =>
            {
                if (e.ClickCount == 2 && content.CanFloat)
                    content.Float();
            };
            content.Tab = tab;
            _syncing = true;
            _tabs.Items.Insert(System.Math.Min(index, _tabs.Items.Count), tab);
            _syncing = false;
            if (content.IsSelected)
                Select(content);
        }

        private void RemoveTab(LayoutContent content)
        {
            if (content?.Tab == null) return;
            var tab = content.Tab;
            content.Tab = null;
            BindingOperations.ClearBinding(tab, ContentControl.ContentProperty);
            tab.Content = null;
            _syncing = true;
            _tabs?.Items.Remove(tab);
            _syncing = false;
        }

        /// <summary>
        /// Selection is kept only in the tab control and in each content's IsSelected flag;
        /// AvalonDock's document pane also exposes it as SelectedContentIndex and SelectedContent,
        /// which this stub does not have.
        /// </summary>
        internal void Select(LayoutContent content)
        {
            if (_tabs == null || content.Tab == null) return;
            _syncing = true;
            _tabs.SelectedItem = content.Tab;
            _syncing = false;
            foreach (var c in Children)
                c.SetSelected(c == content);
        }
    }
}
