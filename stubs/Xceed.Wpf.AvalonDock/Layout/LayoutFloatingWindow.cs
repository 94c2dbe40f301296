// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutFloatingWindow / LayoutDocumentFloatingWindow
// (package Xceed.Wpf.AvalonDock, not served): a document shown in a window of its own.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutFloatingWindow
    {
        public abstract IEnumerable<LayoutContent> Children { get; }

        public abstract int ChildrenCount { get; }
    }

    public class LayoutDocumentFloatingWindow : LayoutFloatingWindow
    {
        private readonly LayoutContent _content;
        private readonly Window _window;
        private bool _removing;
        private bool _inClosing;

        internal LayoutDocumentFloatingWindow(LayoutContent content, LayoutRoot root)
        {
            _content = content;
            Root = root;
            content.FloatingWindow = this;
            // Every floating window opens at a fixed 800 by 600; in AvalonDock the size comes from
            // the content's FloatingWidth and FloatingHeight, which this stub's content does not
            // have.
            _window = new Window { Width = 800, Height = 600, Owner = Application.Current?.MainWindow };
            _window.SetBinding(Window.TitleProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
            _window.SetBinding(ContentControlContent, new Binding(nameof(LayoutContent.Content)) { Source = content });
            _window.Activated += (s, e) => content.SetSelected(true);
            _window.Closing += (s, e) =>
            {
                if (_removing) return;
                _inClosing = true;
                bool close = _content.RaiseClosing();
                _inClosing = false;
                // A Closing handler may have docked the content back: the window then just closes.
                if (_content.FloatingWindow != this) return;
                if (!close)
                {
                    e.Cancel = true;
                    return;
                }
                Detach();
                _content.RaiseClosed();
            };
            _window.Show();
        }

        private static DependencyProperty ContentControlContent => System.Windows.Controls.ContentControl.ContentProperty;

        internal LayoutRoot Root { get; }

        public override IEnumerable<LayoutContent> Children
        {
            get { if (_content.FloatingWindow == this) yield return _content; }
        }

        public override int ChildrenCount => _content.FloatingWindow == this ? 1 : 0;

        internal void Activate() => _window.Activate();

        /// <summary>
        /// Closes the window without asking the content.
        /// </summary>
        internal void Remove()
        {
            if (_content.FloatingWindow != this) return;
            Detach();
            if (_inClosing) return;
            _removing = true;
            _window.Close();
        }

        private void Detach()
        {
            BindingOperations.ClearBinding(_window, ContentControlContent);
            _window.Content = null;
            _content.FloatingWindow = null;
            Root.FloatingWindows.Remove(this);
        }
    }
}
