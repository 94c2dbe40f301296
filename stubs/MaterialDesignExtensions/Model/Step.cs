// Stand-in for MaterialDesignExtensions.Model.Step (package MaterialDesignExtensions, not served):
// one step of a stepper: its header, its content and whether it can be entered.
using System.ComponentModel;

namespace MaterialDesignExtensions.Model
{
    public class Step : INotifyPropertyChanged
    {
        private object _header;
        private object _content;
        private bool _isEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public object Header
        {
            get => _header;
            set { _header = value; OnPropertyChanged(nameof(Header)); }
        }

        public object Content
        {
            get => _content;
            set { _content = value; OnPropertyChanged(nameof(Content)); }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
