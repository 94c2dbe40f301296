/*
 * A bindable alarm row: each setter stores its value and raises PropertyChanged with the
 * property's name, so views bound to a row update when it is edited.
 */
using System.ComponentModel;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// One row of the alarm lists: code, description and the tip from the alarm table.
    /// </summary>
    public class AlarmInfos : INotifyPropertyChanged
    {
        private string _errorCode;
        private string _describe;
        private string _tipInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ErrorCode
        {
            get => _errorCode;
            // The event is raised on every set, even when the value does not change.
            set { _errorCode = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ErrorCode))); }
        }

        public string Describe
        {
            get => _describe;
            set { _describe = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Describe))); }
        }

        public string TipInfo
        {
            get => _tipInfo;
            set { _tipInfo = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TipInfo))); }
        }
    }
}
