/*
 * Runs the connection panel for ProjectManager.Instance.CurrentProject through one shared
 * instance. It drives serial auto-connect, manual serial setup, EtherCAT network scanning and
 * disconnection, and shows the connected device's details. The device-detail properties keep no
 * state of their own and forward to CurrentProject.DeviceInfo, so InitForm has to run after device
 * info is fetched for bindings to refresh. _isConnecting is raised while an auto-connect runs, and
 * CanAutoConnect and Connected are derived from it and the project's IsRunning flag. Background
 * callbacks, the DeviceChanged event, and several methods clear it again; work that ends off the
 * UI thread does so through the application dispatcher.
 */
using CommunityToolkit.Mvvm.Input;
using Conn;
using Conn.Config;
using CustomView;
using Servo.ViewModel.Base;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Servo.Resources.Properties;
using ServoView.View.SerialConnConfig;
using ServoView.View.ProjectViews;
using Servo.BaseTool;
using Servo.Project.Utility;

namespace Servo.ViewModel
{
    public class MainConnectViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor is protected, so outside code uses this instance and only derived
        /// classes can create another.
        /// </summary>
        public static readonly MainConnectViewModel Instance = new MainConnectViewModel();
        protected bool _isConnecting = false;
        /// <summary>
        /// 伺服轴类型
        /// </summary>
        public byte ServoAxisType => (byte)(ProjectManager.Instance.CurrentProject?.ServoAxisType ?? 0);


        /// <summary>
        /// Like the four properties after it, this reads an empty string and ignores writes when no
        /// project is open. It raises no notification itself, so InitForm raises one after
        /// assigning it.
        /// </summary>
        public string ServoType
        {
            get => ProjectManager.Instance.CurrentProject != null ? ProjectManager.Instance.CurrentProject.DeviceInfo.Servotype : string.Empty;
            set
            {
                if (ProjectManager.Instance.CurrentProject != null)
                    ProjectManager.Instance.CurrentProject.DeviceInfo.Servotype = value;
            }
        }

        public string FirmVersion
        {
            get => ProjectManager.Instance.CurrentProject != null ? ProjectManager.Instance.CurrentProject.DeviceInfo.Firmversion : string.Empty;
            set
            {
                if (ProjectManager.Instance.CurrentProject != null)
                    ProjectManager.Instance.CurrentProject.DeviceInfo.Firmversion = value;
            }
        }

        public string HardVersion
        {
            get => ProjectManager.Instance.CurrentProject != null ? ProjectManager.Instance.CurrentProject.DeviceInfo.Hardversion : string.Empty;
            set
            {
                if (ProjectManager.Instance.CurrentProject != null)
                    ProjectManager.Instance.CurrentProject.DeviceInfo.Hardversion = value;
            }
        }

        public string Runtime
        {
            get => ProjectManager.Instance.CurrentProject != null ? ProjectManager.Instance.CurrentProject.DeviceInfo.Runtime : string.Empty;
            set
            {
                if (ProjectManager.Instance.CurrentProject != null)
                    ProjectManager.Instance.CurrentProject.DeviceInfo.Runtime = value;
            }
        }

        public String Powfrequency
        {
            get => ProjectManager.Instance.CurrentProject != null ? ProjectManager.Instance.CurrentProject.DeviceInfo.Powfrequency : string.Empty;
            set
            {
                if (ProjectManager.Instance.CurrentProject != null)
                    ProjectManager.Instance.CurrentProject.DeviceInfo.Powfrequency = value;
            }
        }

        public ObservableCollection<MotorBasicInfo> MotorBaiscInfos
        {
            // Builds a fresh collection from the dictionary values on every read, and the setter
            // discards its value. Bindings only see new data when InitForm raises the change
            // notification.
            get => ProjectManager.Instance.CurrentProject?.DeviceInfo.MotorBaiscInfos != null ? new ObservableCollection<MotorBasicInfo>(ProjectManager.Instance.CurrentProject.DeviceInfo.MotorBaiscInfos.Values) : new ObservableCollection<MotorBasicInfo>();
            set => _ = value;
        }

        string _tip = string.Empty;
        public string TipInfo
        {
            get => _tip;
            set
            {
                _tip = value;
                this.RaisePropertyChanged("TipInfo");
            }
        }

        /// <summary>
        /// False while an auto-connect is in progress or while the current project reports
        /// IsRunning; true otherwise, including when no project exists.
        /// </summary>
        public bool CanAutoConnect
        {
            get
            {
                if (_isConnecting)
                {
                    return false;
                }
                else if (ProjectManager.Instance?.CurrentProject?.IsRunning == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// True only when no auto-connect is pending and the current project reports IsRunning.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (_isConnecting)
                {
                    return false;
                }
                else if (ProjectManager.Instance?.CurrentProject?.IsRunning == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public Visibility IsShowMotor { get; set; }
        public Visibility IsShowECat { get; set; }
        protected MainConnectViewModel()
        {
            // Whenever the device changes, the pending-connect flag is cleared and both state
            // properties are re-raised on the UI thread.
            ServoEvents.DeviceChanged += (s, e) =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _isConnecting = false;
                    RaisePropertyChanged("CanAutoConnect");
                    RaisePropertyChanged("Connected");
                });
            };
        }



        /// <summary>
        /// 自动连接
        /// </summary>
        public ICommand AutoConnectCommand => new RelayCommand(AutoConnect);
        /// <summary>
        /// 断开连接
        /// </summary>
        public ICommand DisConnnectCommand => new BaseCommand(DisConnnect);
        /// <summary>
        /// 配置串口
        /// </summary>
        public ICommand ConfigPortCommand => new BaseCommand(ConfigPort);
        /// <summary>
        /// 扫描网口
        /// </summary>
        public ICommand ScanNetCommand => new RelayCommand(ScanNet);

        /// <summary>
        /// 自动连接
        /// </summary>
        public virtual void AutoConnect()
        {
            _isConnecting = true;
            RaisePropertyChanged("CanAutoConnect");
            RaisePropertyChanged("Connected");
            // Makes command CanExecute states re-query right away, so controls bound to them
            // update while the connect runs.
            CommandManager.InvalidateRequerySuggested();
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            
            TipInfo = string.Empty;
            
            // The callback fetches device info and refreshes the form. If no servo type came back,
            // it reports that device info could not be read, and then clears the flag on the UI
            // thread.
            ProjectManager.Instance.AutoConnect(ServoAxisType,() =>
            {
                ProjectManager.Instance.CurrentProject?.GetDeviceInfo();
                InitForm();
                if(string.IsNullOrWhiteSpace(ProjectManager.Instance.CurrentProject?.DeviceInfo.Servotype))
                {
                    Message.Show(Resources.Properties.Resources.GetDeviceInfoFailed);
                }
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _isConnecting = false;
                    RaisePropertyChanged("CanAutoConnect");
                    RaisePropertyChanged("Connected");
                    // Only fills the tip when nothing during the connect set one, and then names
                    // Ethernet or serial from the connection type.
                    if (string.IsNullOrWhiteSpace(TipInfo))
                    {
                        if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                        {
                            TipInfo = ProjectManager.Instance.CurrentProject.ConnManager.ConnectionType == ConnectType.Ethernet ? LanguageManager.Instance.GetResoucesString("网络已连接") : LanguageManager.Instance.GetResoucesString("串口已连接");
                        }
                    }
                });
            });

        }

        /// <summary>
        /// Clears the pending flag as well, so a disconnect during an auto-connect re-enables
        /// CanAutoConnect.
        /// </summary>
        void DisConnnect()
        {
            ProjectManager.Instance.DisConnectCurrent();
            _isConnecting = false;
            RaisePropertyChanged("CanAutoConnect");
            RaisePropertyChanged("Connected");
            TipInfo = LanguageManager.Instance.GetResoucesString("未连接");
        }
       /// <summary>
       /// 初始化相关参数
       /// </summary>
        public void InitParams()
        {
            // Does nothing unless a connection is open and a servo type was read. This line reads
            // CurrentProject without a null check, so a project must already exist.
            if (ProjectManager.Instance.CurrentProject.ConnManager?.Connection?.IsConnected != true)
            {
                return;
            }
            if(string.IsNullOrWhiteSpace(ProjectManager.Instance.CurrentProject?.DeviceInfo.Servotype))
            {
                return;
            }

            // The connection config is written before parameter initialisation and reading start
            // on a worker task; the flag is cleared on the UI thread once both finish.
            ProjectManager.Instance.CurrentProject.ConnectionConfig.WriteXml();
            Task.Factory.StartNew(() =>
            {               
                ProjectManager.Instance.CurrentProject?.InitCurrentParameter();
                ProjectManager.Instance.CurrentProject?.ReadAllParams();

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _isConnecting = false;
                    RaisePropertyChanged("CanAutoConnect");
                    RaisePropertyChanged("Connected");
                });

            });
        }        
        public void Init()
        {
            // Stops any running auto-connect first, then makes sure a project exists and tries a
            // serial connection if none is open.
            ProjectManager.Instance.ForceStopAutoConnect();
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            if (ProjectManager.Instance.CurrentProject.ConnManager?.Connection?.IsConnected != true)
            {
                ProjectManager.Instance.Connect(ConnectType.SerialPort);
            }
            TipInfo = string.Empty;
            bool hasError = false;
            if (ProjectManager.Instance.CurrentProject.ConnManager?.Connection?.IsConnected != true)
            {
                TipInfo = LanguageManager.Instance.GetResoucesString("当前串口不可用，请重新检查并配置串口");
                hasError = true;
            }
            else
            {
                ProjectManager.Instance.CurrentProject.GetDeviceInfo();
                // A Servoseries of 0 after fetching device info is reported as no servo connected
                // or not powered.
                if (ProjectManager.Instance.CurrentProject.DeviceInfo?.Servoseries == 0)
                {
                    TipInfo = LanguageManager.Instance.GetResoucesString("未连接伺服或伺服未上电");
                    hasError = true;
                }
            }
            IsShowECat = IsSupportNetwork() ? Visibility.Visible : Visibility.Collapsed;
            if (hasError)
            {
                // On either error the device info is replaced with an empty DeviceInfo, so
                // InitForm shows blank details instead of values from an earlier device.
                ProjectManager.Instance.CurrentProject.DeviceInfo = new DeviceInfo();
            }
            if (string.IsNullOrWhiteSpace(TipInfo))
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                {
                    TipInfo = ProjectManager.Instance.CurrentProject.ConnManager.ConnectionType == ConnectType.Ethernet ? LanguageManager.Instance.GetResoucesString("网络已连接") : LanguageManager.Instance.GetResoucesString("串口已连接");
                }
            }
            _isConnecting = false;
            InitForm();
        }

        /// <summary>
        /// Calls the adapter search once and frees the returned pointer. Any exception from the
        /// call counts as no network support, which hides the EtherCAT option in Init.
        /// </summary>
        private bool IsSupportNetwork()
        {
            try
            {
                Marshal.FreeHGlobal(SoemDllFunc.ec_find_adapters());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads CurrentProject.DeviceInfo without null checks, so callers need a current project.
        /// It copies each value through the forwarding setters and raises every notification,
        /// including both connection-state properties.
        /// </summary>
        protected void InitForm()
        {
            RaisePropertyChanged("CanAutoConnect");
            RaisePropertyChanged("Connected");
            ServoType = ProjectManager.Instance.CurrentProject.DeviceInfo.Servotype;
            RaisePropertyChanged("ServoType");
            FirmVersion = ProjectManager.Instance.CurrentProject.DeviceInfo.Firmversion;
            RaisePropertyChanged("FirmVersion");
            HardVersion = ProjectManager.Instance.CurrentProject.DeviceInfo.Hardversion;
            RaisePropertyChanged("HardVersion");
            Runtime = ProjectManager.Instance.CurrentProject.DeviceInfo.Runtime;
            RaisePropertyChanged("Runtime");
            Powfrequency = ProjectManager.Instance.CurrentProject.DeviceInfo.Powfrequency;
            RaisePropertyChanged("Powfrequency");
            if (ProjectManager.Instance.CurrentProject.DeviceInfo.MotorBaiscInfos != null)
            {
                MotorBaiscInfos = new ObservableCollection<MotorBasicInfo>(ProjectManager.Instance.CurrentProject.DeviceInfo.MotorBaiscInfos.Values);
            }
            RaisePropertyChanged("MotorBaiscInfos");
            // Motor details are hidden for a linear motor and shown otherwise.
            IsShowMotor = ProjectManager.Instance.CurrentProject.DeviceInfo.IsLinerMotor ? Visibility.Collapsed : Visibility.Visible;
            RaisePropertyChanged("IsShowMotor");
        }

        /// <summary>
        /// The serial settings dialog is modal; Init then reconnects over serial with the new
        /// settings and refreshes the form.
        /// </summary>
        protected virtual void ConfigPort()
        {
            new ConfigSerial().ShowDialogWithOwner();
            _isConnecting = false;
            Init();
            RaisePropertyChanged("CanAutoConnect");
            RaisePropertyChanged("Connected");
        }
        /// <summary>
        /// Returns quietly if the scan dialog closes without a selected adapter.
        /// </summary>
        protected virtual void ScanNet()
        {
            var scan = new NetScanView();
            scan.ShowDialogWithOwner();
            if (scan.SelectedNet == null)
            {
                return;
            }
            NetworkInterface card = scan.SelectedNet;

            // Adapter name handed to ec_init, built from the selected interface's Id.
            var name = "\\Device\\NPF_" + card.Id;
            // Read once before the loop, so projects created inside the loop do not change this
            // value.
            var isRunning = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            var netName = MallocIntPtr(name);
            int state = SoemDllFunc.ec_init(netName);
            // The native string is freed as soon as ec_init returns.
            Marshal.FreeHGlobal(netName);
            if (state == 1)
            {
                // Returns the slave count; zero or less closes the session and tells the user no
                // EtherCAT device was found.
                int numSlave = SoemDllFunc.ec_config_init(0x00);
                if (numSlave <= 0)
                {
                    SoemDllFunc.ec_close();
                    Message.Show(LanguageManager.Instance.GetResoucesString("当前网络无EtherCAT设备"));
                    return;
                }
                // Slaves are numbered from 1, so i is both the loop index and the station number
                // stored below.
                for (ushort i = 1; i <= numSlave; i++)
                {
                    var vendId = SoemDllFunc.EctGetSlaveVendID(i);
                    if (vendId == 1366)
                    {
                        // The first matching slave reuses the current project only when it is
                        // slave 1 and nothing was running. Every other match gets a new project,
                        // so each connected slave has its own.
                        if (isRunning || i != 1)
                        {
                            ProjectManager.Instance.NewProject();
                        }
                        ProjectManager.Instance.CurrentProject.ConnManager.ConnectionType = ConnectType.Ethernet;
                        ProjectManager.Instance.CurrentProject.ConnectionConfig = new EtherNetConfig() { IsPeltaRoServo = vendId == 1366 };
                        ProjectManager.Instance.CurrentProject.ConnectionConfig.StationNo.Clear();
                        // Each project talks to the single station whose number it holds.
                        ProjectManager.Instance.CurrentProject.ConnectionConfig.StationNo = new List<int>() { i };

                        ProjectManager.Instance.Connect(ConnectType.Ethernet);
                        ProjectManager.Instance.CurrentProject.GetDeviceInfo();
                        InitForm();
                        TipInfo = LanguageManager.Instance.GetResoucesString("网络已连接");
                    }
                }
            }
        }

        /// <summary>
        /// 脱机模式启动
        /// </summary>
        internal virtual bool? StartOffline()
        {
            return new NewProject().ShowDialogWithOwner();            
        }

        /// <summary>
        /// Returns unmanaged memory holding the string as Encoding.Default bytes plus a terminating
        /// zero. The caller must free it with Marshal.FreeHGlobal, as ScanNet does.
        /// </summary>
        internal IntPtr MallocIntPtr(string strData)
        {
            byte[] ptr = Encoding.Default.GetBytes(strData); //转换为byte[]
            IntPtr IntStr = Marshal.AllocHGlobal(ptr.Length + 1); //分配byte[].length+1长度的内存空间（含结尾的0），返回分配的内存空间的指针
            byte[] str = new byte[ptr.Length + 1];
            // Zero-fills the whole block first so the extra last byte ends up as the terminator.
            // The text is copied over it afterwards; swapping the two copies would wipe the text.
            Marshal.Copy(str, 0, IntStr, str.Length);
            Marshal.Copy(ptr, 0, IntStr, ptr.Length);

            return IntStr;
        }

    }
}
