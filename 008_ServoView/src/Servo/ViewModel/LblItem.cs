/*
 * Represents one curve label with its brush, text, curve index and checked state. The IsChecked
 * setter both notifies bindings and raises LblItemChanged, while UpdateChecked only notifies
 * bindings.
 */
using System;

namespace Servo.ViewModel
{
    public class LblItem : BaseViewModel
    {
        bool _isChekced = false; 

        public EventHandler<LblItem> LblItemChanged;

        public System.Windows.Media.SolidColorBrush Brush { get; set; }

        public string Text { get; set; }

        public int Index { get; set; }

        public LblItem(System.Windows.Media.SolidColorBrush brush, string text, int index, bool isDisplay)
        {
            this.Brush = brush;
            this.Text = text;
            this.Index = index;
            // This goes through the setter, but LblItemChanged has no subscribers yet during
            // construction.
            this.IsChecked = isDisplay;
        }

        public bool IsChecked
        {
            get { return _isChekced; }
            set
            {
                 _isChekced =value;
                // The sender is null; the label itself is the event argument.
                LblItemChanged?.Invoke(null, this);
                RaisePropertyChanged("IsChecked");
            }
        }

        public void UpdateChecked(bool val)
        {
            _isChekced = val;
            RaisePropertyChanged("IsChecked");
        }
    }
}
