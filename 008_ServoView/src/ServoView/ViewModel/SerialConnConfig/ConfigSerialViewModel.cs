/*
 * Edits the serial-port connection settings and, on OK, applies them to the current project and
 * connects. The constructor scans COM ports and fills the option lists for baud rate, parity, stop
 * bits and axis. It then preloads the fields from the project's SerialPortConfig if there is one,
 * or from fixed defaults (115200, 8 data bits, even parity, two stop bits, Axis_1). Baud rates
 * travel as display text, and the BaudRate setter keeps the integer in _baudRateVal for OK to
 * write. OK creates a project if none exists, copies the fields into the config, connects, and
 * reads device info once the link is up.
 */
using Conn.Config;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Windows.Input;

namespace ServoView.ViewModel.SerialConnConfig
{
    public class ConfigSerialViewModel : BaseViewModel
    {
        public ConfigSerialViewModel()
        {
            // The scanned list goes to CheckPorts before it is copied into Ports.
            List<string> portnames = USBScanHelper.ScanCom();
            ProjectManager.Instance.CheckPorts(portnames);
            this.Ports = new ObservableCollection<string>(portnames);
            BaudRates.Clear();
            // Rates below one million are shown as plain integers, and larger ones as millions
            // with an M suffix; for example, 2000000 becomes "2 M".
            foreach (var baud in ConstValue.DefBaudRates)
            {
                if (baud < Math.Pow(10, 6))
                {
                    BaudRates.Add(baud.ToString());
                }
                else
                {
                    BaudRates.Add($"{baud / Math.Pow(10, 6)} M");
                }
            }
            this.Paritys = new ObservableCollection<string>(Enum.GetNames<Parity>());
            this.StopBits = new ObservableCollection<string>(Enum.GetNames<StopBits>());
            this.AxisType = new ObservableCollection<string>(Enum.GetNames<ServoAxis>());
            // The config is read only when it is a SerialPortConfig. Any other config type falls
            // through to the defaults.
            if (ProjectManager.Instance.CurrentProject?.ConnectionConfig != null
                && ProjectManager.Instance.CurrentProject?.ConnectionConfig is SerialPortConfig cfg)
            {
                // If no ports are found, PortName is left unset.
                if (Ports.Count > 0)
                {
                    // 旧端口仍然存在，改变当前端口为旧端口
                    if (Ports.Contains(cfg.PortName))
                        PortName = cfg.PortName;
                    else
                        PortName = Ports.First();
                }
                // Formats the saved rate the same way as the list so the text matches an entry.
                // The BaudRate setter then turns it back into _baudRateVal.
                if (cfg.BaudRate < Math.Pow(10, 6))
                {
                    BaudRate = cfg.BaudRate.ToString();
                }
                else
                {
                    BaudRate = $"{cfg.BaudRate / Math.Pow(10, 6)} M";
                }
                DataBits = cfg.DataBits;
                Parity = cfg.Parity.ToString();
                StopBit = cfg.StopBits.ToString();
                // Falls back to the Axis_1 text only when the project is null.
                Axis = ProjectManager.Instance.CurrentProject?.ServoAxisType.ToString() ?? ServoAxis.Axis_1.ToString();
                StaNos.Clear();
                cfg.StationNo.ForEach(x => { StaNos.Add(x); });
                // Pads the saved station numbers up to the number of ServoAxis values, each added
                // entry being its 1-based position; a saved [5] becomes [5, 2, 3, ...]. Without a
                // saved config, StaNos keeps its initial 1 to 4.
                while (StaNos.Count < Enum.GetValues<ServoAxis>().Length)
                {
                    StaNos.Add(StaNos.Count + 1);
                }
            }
            else
            {
                if (Ports.Count > 0)
                {
                    PortName = Ports.First();
                }
                BaudRate = "115200";
                DataBits = 8;
                Parity = System.IO.Ports.Parity.Even.ToString();
                StopBit = System.IO.Ports.StopBits.Two.ToString();
                Axis = ServoAxis.Axis_1.ToString();
            }
            // Raises change notices for the lists and fields once all are set. Parity is raised by
            // its own setter.
            RaisePropertyChanged("Ports");
            RaisePropertyChanged("BaudRates");
            RaisePropertyChanged("Paritys");
            RaisePropertyChanged("StopBits");
            RaisePropertyChanged("AxisType");
            RaisePropertyChanged("PortName");
            RaisePropertyChanged("BaudRate");
            RaisePropertyChanged("DataBits");
            RaisePropertyChanged("StopBit");
            RaisePropertyChanged("Axis");
        }
        private string _port;

        public string PortName
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged("PortName");
            }

        }

        private string _baudRate;

        public string BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value;
                RaisePropertyChanged("BaudRate");
                // Parses the display text back to an integer. "2 M" drops the M, trims to "2" and
                // gives 2 * 10^6 = 2000000, while "115200" parses directly. Text that is not an
                // integer, such as "1.5 M", leaves _baudRateVal at 0.
                if (_baudRate.EndsWith("M"))
                {
                    int.TryParse(_baudRate.Replace("M", "").Trim(), out var b);
                    _baudRateVal = (int)(b * Math.Pow(10, 6));
                }
                else
                {
                    int.TryParse(_baudRate.Trim(), out _baudRateVal);
                }
            }
        }
        private int _databits;

        public int DataBits
        {
            get { return _databits; }
            set
            {
                _databits = value;
                RaisePropertyChanged("DataBits");
            }
        }
        private string _stopBit;

        public string StopBit
        {
            get { return _stopBit; }
            set
            {
                _stopBit = value;
                RaisePropertyChanged("StopBit");
            }

        }

        private string _parity;

        public string Parity
        {
            get { return _parity; }
            set
            {
                _parity = value;
                RaisePropertyChanged("Parity");
            }
        }

        private string _axis;

        public string Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
                RaisePropertyChanged("Axis");
            }
        }


        public ObservableCollection<string> Ports { get; set; }

        public ObservableCollection<string> BaudRates { get; set; }= new ObservableCollection<string>();

        public ObservableCollection<string> Paritys { get; set; }

        public ObservableCollection<string> StopBits { get; set; }
        public ObservableCollection<string> AxisType { get; set; }

        /// <summary>
        /// Holds one station number per axis. OK reads entries 0 through the axis value, so the
        /// list must be at least that long.
        /// </summary>
        public ObservableCollection<int> StaNos { get; set; } = new ObservableCollection<int>() { 1, 2, 3, 4 };
        public ICommand OKCommand
        {
            get
            {
                // Built anew on each read and always executable.
                return new RelayCommand(new Action(OK), new Func<bool>(() => { return true; }));
            }
        }
        /// <summary>
        /// Integer form of BaudRate, kept current by its setter and written to the config by OK.
        /// </summary>
        private int _baudRateVal;
        public void OK()
        {
            // Tries to create a project when none exists, and stops if that still yields none.
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return;
            }
            ProjectManager.Instance.CurrentProject.ConnManager.ConnectionType = Conn.ConnectType.SerialPort;
            // Axis, Parity and StopBit must hold enum member names, as the option lists supply;
            // Enum.Parse throws otherwise.
            ProjectManager.Instance.CurrentProject.ServoAxisType = Enum.Parse<ServoAxis>(Axis);
            SerialPortConfig con = ProjectManager.Instance.CurrentProject.ConnectionConfig as SerialPortConfig;
            con.PortName = PortName;
            con.BaudRate = _baudRateVal;
            con.DataBits = DataBits;
            con.Parity = Enum.Parse<Parity>(Parity);

            con.StopBits = Enum.Parse<StopBits>(StopBit);
            // Station numbers are rebuilt from the first (int)ServoAxisType + 1 entries of StaNos.
            // For example, an axis value of 1 copies StaNos[0] and StaNos[1].
            con.StationNo.Clear();
            for (int i = 0; i <= (int)(ProjectManager.Instance.CurrentProject.ServoAxisType); i++)
            {
                con.StationNo.Add(StaNos[i]);
            }
            // Device info is read only if the connection reports IsConnected after Connect
            // returns.
            ProjectManager.Instance.Connect(Conn.ConnectType.SerialPort);
            if (ProjectManager.Instance.CurrentProject?.ConnManager?.Connection?.IsConnected == true)
            {
                ProjectManager.Instance.CurrentProject.GetDeviceInfo();
            }

        }
    }
}
