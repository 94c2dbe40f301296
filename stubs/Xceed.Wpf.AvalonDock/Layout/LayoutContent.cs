// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutContent / LayoutDocument (package Xceed.Wpf.AvalonDock,
// not served): a document shown as a tab of a pane or in a floating window.
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutContent : INotifyPropertyChanged
    {
        private string _title;
        private object _content;
        private bool _isSelected;
        private bool _canClose = true;
        private bool _canFloat = true;
        private LayoutDocumentPane _lastPane;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        public string Title
        {
            get => _title;
            set { _title = value; OnPropertyChanged(nameof(Title)); }
        }

        public object Content
        {
            get => _content;
            set { _content = value; OnPropertyChanged(nameof(Content)); }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value && Pane != null)
                    Pane.Select(this);
                else if (value && FloatingWindow != null)
                    FloatingWindow.Activate();
                else
                    SetSelected(value);
            }
        }

        public bool CanClose
        {
            get => _canClose;
            set { _canClose = value; OnPropertyChanged(nameof(CanClose)); }
        }

        public bool CanFloat
        {
            get => _canFloat;
            set { _canFloat = value; OnPropertyChanged(nameof(CanFloat)); }
        }

        public bool IsFloating => FloatingWindow != null;

        internal LayoutDocumentPane Pane
        {
            get => _lastPane != null && _lastPane.Children.Contains(this) ? _lastPane : null;
            set => _lastPane = value;
        }

        internal TabItem Tab { get; set; }

        internal LayoutDocumentFloatingWindow FloatingWindow { get; set; }

        internal void SetSelected(bool value)
        {
            if (_isSelected == value) return;
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Closes the content unless a Closing handler cancels.
        /// </summary>
        public void Close()
        {
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            if (args.Cancel)
                return;
            if (FloatingWindow != null)
                FloatingWindow.Remove();
            Pane?.Children.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the content out of its pane into a window of its own.
        /// </summary>
        public void Float()
        {
            var pane = Pane;
            if (pane?.Root == null || FloatingWindow != null) return;
            pane.Children.Remove(this);
            _lastPane = pane;
            var win = new LayoutDocumentFloatingWindow(this, pane.Root);
            pane.Root.FloatingWindows.Add(win);
            OnPropertyChanged(nameof(IsFloating));
        }

        /// <summary>
        /// Puts a floating content back as a tab of the document pane it came from.
        /// </summary>
        public void DockAsDocument()
        {
            if (FloatingWindow == null) return;
            var root = FloatingWindow.Root;
            FloatingWindow.Remove();
            OnPropertyChanged(nameof(IsFloating));
            var pane = _lastPane ?? root.FirstDocumentPane;
            pane.Children.Add(this);
            IsSelected = true;
        }

        internal bool RaiseClosing()
        {
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void RaiseClosed() => Closed?.Invoke(this, EventArgs.Empty);

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public class LayoutDocument : LayoutContent
    {
    }
}
