using Servo.Project.Config;
using Servo.ViewModel;
using System.Globalization;
using System.Windows.Media;

namespace ServoView.ViewModel.OscillogramConfig
{
    /// <summary>
    /// 通道配置: one scope line — the register it samples (picked from Channels or typed as hex
    /// in InputChannel), the axis (drive) it reads, its colour, Y axis and whether it is shown.
    /// </summary>
    public class LineConfigViewModel : BaseViewModel
    {
        private Color _color;
        private List<SingleVal> _channels = new List<SingleVal>();
        private List<string> _motors = new List<string>();
        private int _selectedIndex = -1;
        private string _inputChannel = string.Empty;
        private short _currentValue;
        private byte _motorIndex;
        private byte _axisIndex;
        private bool _isDisPlay = true;
        private int _showScale = 1;

        /// <summary>
        /// The line's number; it also picks its channel parameter P8-0n.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Writes the channel of the line with the given Index to the drive.
        /// </summary>
        public Action<int> SetChannelAction { get; set; }

        public Color Color
        {
            get => _color;
            set { _color = value; RaisePropertyChanged(nameof(Color)); }
        }

        public List<SingleVal> Channels
        {
            get => _channels;
            set { _channels = value ?? new List<SingleVal>(); RaisePropertyChanged(nameof(Channels)); }
        }

        public List<string> Motors
        {
            get => _motors;
            set { _motors = value ?? new List<string>(); RaisePropertyChanged(nameof(Motors)); }
        }

        /// <summary>
        /// Index in Channels; -1 when the register was typed in InputChannel.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
                if (value >= 0 && value < _channels.Count)
                {
                    SetCurrent(ParseHex(_channels[value].Value), _channels[value].Value);
                }
            }
        }

        /// <summary>
        /// The register as hex text (e.g. "63B").
        /// </summary>
        public string InputChannel
        {
            get => _inputChannel;
            set
            {
                var val = ParseHex(value);
                _selectedIndex = _channels.FindIndex(x => ParseHex(x.Value) == val);
                RaisePropertyChanged(nameof(SelectedIndex));
                SetCurrent(val, value);
            }
        }

        public short CurrentValue => _currentValue;

        /// <summary>
        /// The channel's name from the register list, or its hex code.
        /// </summary>
        public string CurrentName
        {
            get
            {
                if (_currentValue == 0)
                    return string.Empty;
                var item = _channels.FirstOrDefault(x => ParseHex(x.Value) == _currentValue);
                return item != null ? GetLineName(item.Name) : _currentValue.ToString("X");
            }
        }

        /// <summary>
        /// A register's name as the current language shows it.
        /// </summary>
        public static string GetLineName(string name)
        {
            return Servo.BaseTool.LanguageManager.Instance.GetResoucesString(name);
        }

        public byte MotorIndex
        {
            get => _motorIndex;
            set { _motorIndex = value; RaisePropertyChanged(nameof(MotorIndex)); }
        }

        public byte AxisIndex
        {
            get => _axisIndex;
            set { _axisIndex = value; RaisePropertyChanged(nameof(AxisIndex)); }
        }

        public bool IsDisPlay
        {
            get => _isDisPlay;
            set { _isDisPlay = value; RaisePropertyChanged(nameof(IsDisPlay)); }
        }

        public int ShowScale
        {
            get => _showScale;
            set { _showScale = value; RaisePropertyChanged(nameof(ShowScale)); }
        }

        public void SetChannelVal()
        {
            SetChannelAction?.Invoke(Index);
        }

        /// <summary>
        /// Takes back the value the drive holds (its shown text) after it refused the one set.
        /// </summary>
        public void Reverse(string showValue)
        {
            var val = ParseHex(showValue);
            _selectedIndex = _channels.FindIndex(x => ParseHex(x.Value) == val);
            _inputChannel = val.ToString("X");
            _currentValue = val;
            RaisePropertyChanged(nameof(SelectedIndex));
            RaisePropertyChanged(nameof(InputChannel));
            RaisePropertyChanged(nameof(CurrentValue));
            RaisePropertyChanged(nameof(CurrentName));
        }

        private void SetCurrent(short val, string text)
        {
            _inputChannel = text ?? string.Empty;
            RaisePropertyChanged(nameof(InputChannel));
            if (_currentValue == val)
                return;
            _currentValue = val;
            RaisePropertyChanged(nameof(CurrentValue));
            RaisePropertyChanged(nameof(CurrentName));
            SetChannelVal();
        }

        private static short ParseHex(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);
            return ushort.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v) ? (short)v : (short)0;
        }
    }
}
