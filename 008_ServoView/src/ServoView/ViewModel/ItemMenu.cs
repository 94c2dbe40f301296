/*
 * Supplies the view models behind the main menu and the status bar. ItemMenu and SubItem describe
 * menu entries. A SubItem carries its screen, takes its DataContext from MainWindowModel by name,
 * and closes that screen when it is hidden. StatusController turns the current project's servo
 * state flags into a status text and colour, polls three monitor values once a second, throttles
 * progress updates, and drives the connect and enable buttons. It reacts to project-state, device,
 * axis, process and language events from ServoEvents and LanguageManager, and it reads all device
 * state from the ProjectManager singleton.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MaterialDesignThemes.Wpf;
using Servo.BaseTool.Events;
using Servo.BaseTool;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Servo.Resources.Properties;
using CustomView;
using Servo.ViewModel.ParamConfig;
using Servo.Project;
using Servo.Project.Utility;
using Microsoft.Win32;
using Application = System.Windows.Application;
using System.Windows.Controls.Primitives;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Message = CustomView.Message;

namespace ServoView.ViewModel
{
    /// <summary>
    /// Top-level menu entry with a fixed header, an icon and a list of sub-entries. The list
    /// reference is kept as passed, so later changes to that list appear the next time Items is
    /// read.
    /// </summary>
    public  class ItemMenu : ObservableObject
    {
        private List<SubItem> _subItems;
        /// <summary>
        /// Builds a new ObservableCollection copy on every read, so bindings see the list's current
        /// contents only when they read Items again, which the language-change handler prompts.
        /// </summary>
        public ObservableCollection<SubItem> Items => new ObservableCollection<SubItem>(_subItems);
        /// <summary>
        /// Reads Items twice and so builds two copies; true when the wrapped list has at least one
        /// entry.
        /// </summary>
        public bool HasItems => this.Items != null && this.Items.Count > 0;

        public ItemMenu(string header, List<SubItem> subItems, PackIconKind icon)
        {
            this.Header = header;
            _subItems = subItems;
            this.Icon = icon;
            // Raising change notices for Header and Items makes bound controls read both again
            // after a language switch, even though neither value changes here.
            LanguageManager.Instance.LanguageChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(Header));
                OnPropertyChanged(nameof(Items));
            };
        }

        public string Header { get; private set; }
        public PackIconKind Icon { get; private set; }
    }

    /// <summary>
    /// Menu entry tied to one screen. Separators and entries above level 0 start collapsed, and
    /// outside code shows them by setting IsShow.
    /// </summary>
    public class SubItem : ObservableObject
    {
        private Visibility _isShow;

        public string Name { get; private set; }
        public UserControl Screen { get; private set; }
        /// <summary>
        /// Setting Collapsed while a screen is attached also closes that screen in the central
        /// document host when ViewHelper.CenterDoc is set. Setting Visible only sends the change
        /// notice.
        /// </summary>
        public Visibility IsShow { get => _isShow; set { _isShow = value; OnPropertyChanged("IsShow"); if (_isShow == Visibility.Collapsed && Screen != null) ViewHelper.CenterDoc?.CloseScreen(Screen); } }
        public bool IsLine { get; private set; }

        /// <summary>
        /// 菜单等级[0,1]
        /// </summary>
        public int MenuLevel { get; private set; }
        public SubItem(string name, UserControl screen, bool isLine = false,int level=0)
        {
            this.Name = name;
            this.Screen = screen;
            this.IsLine = isLine;
            this.MenuLevel = level;
            // Goes through the IsShow setter, so an entry that starts collapsed and has a screen
            // asks CenterDoc to close that screen at once. Example: isLine false with level 1
            // gives Collapsed; isLine false with level 0 gives Visible.
            this.IsShow = isLine||level>0 ? Visibility.Collapsed : Visibility.Visible;
            // The entry name doubles as the key into MainWindowModel.Models. When Models is null
            // or lacks the key, the screen keeps whatever DataContext it already has.
            if (MainWindowModel.Instance.Models?.ContainsKey(name)??false)
            {
                (Screen as FrameworkElement).DataContext = MainWindowModel.Instance.Models[name];
            }
        }
    }

    /// <summary>
    /// Status-bar view model. The constructor subscribes to events and starts the one-second poll
    /// timer; ProcessChanged is the only subscription that DisposeEvents removes.
    /// </summary>
    public  class StatusController: BaseViewModel
    {
        /// <summary>
        /// Builds State and StateColor from the flags of States.Current. With no current state it
        /// shows red and the not-connected text. Otherwise each set flag adds its message in a
        /// fixed order, and later colour assignments win: run sets green, USB adds text without
        /// changing the colour, and the others set red. The bb message is kept, and placed first,
        /// only when no later flag cleared it. Example: IsBb with IsUsb gives green and "bb,USB";
        /// IsBb with IsError gives red and the alarm text only. With no flag set, StateColor keeps
        /// its previous brush.
        /// </summary>
        internal void ServoMessage()
        {
            if (ProjectManager.Instance.States.Current==null)
            {
                this.StateColor = _redBrush;
                State = LanguageManager.Instance.GetResoucesString("伺服未连接");
                return;
            }
            List<string> states = new List<string>();
            bool bb = false;
            if (ProjectManager.Instance.States.Current.IsBb)
            {
                bb = true;
                StateColor = _greenBrush;
            }
            if (ProjectManager.Instance.States.Current.IsRun)
            {
                StateColor = _greenBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服处于run状态"));
            }
            if (ProjectManager.Instance.States.Current.IsUsb)
            {
                states.Add(Resources.UsbPower);
            }
            if (ProjectManager.Instance.States.Current.IsNot)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服处于N-OT状态"));
            }
            if (ProjectManager.Instance.States.Current.IsPot)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服处于P-OT状态"));
            }
            if (ProjectManager.Instance.States.Current.IsUnComm)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服未连接"));
            }
            if (ProjectManager.Instance.States.Current.IsRse)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服需要重新上电"));
            }
            if (ProjectManager.Instance.States.Current.IsPowerOff)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服掉电"));
            }
            if (ProjectManager.Instance.States.Current.IsError)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服处于报警状态"));
            }
            if (ProjectManager.Instance.States.Current.IsSTO)
            {
                StateColor = _redBrush;
                bb = false;
                states.Add(LanguageManager.Instance.GetResoucesString("伺服处于STO状态"));
            }
            if (bb)
            {
                states.Insert(0, LanguageManager.Instance.GetResoucesString("伺服处于bb状态"));
            }
            // Several messages are joined with commas, a single message is shown as it is, and no
            // message clears State.
            if (states.Count > 1)
            {
                State = string.Join(",", states).TrimEnd(',');
            }
            else if (states.Count == 1)
            {
                State = states[0];
            }
            else
            { State = string.Empty; }
        }


        /// <summary>
        /// Ticks once a second on the UI thread; see _timer_Tick.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _timer;
        private SolidColorBrush _redBrush = new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromArgb(255, 255, 0, 0));
        private SolidColorBrush _greenBrush = new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromArgb(255, 0, 207, 51));
        private SolidColorBrush _grayBrush = new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromArgb(255, 128, 128, 128));

        /// <summary>
        /// Whether the current axis reports the run flag. InitState and Enable set it, and
        /// BackColor1 shows it.
        /// </summary>
        bool _enabled;

        /// <summary>
        /// Red when there is no project or it is not running, otherwise green. The value is
        /// computed on each read, so the view updates only through the change notices raised in the
        /// timer and event handlers.
        /// </summary>
        public SolidColorBrush BackColor { get => ProjectManager.Instance.CurrentProject == null || !ProjectManager.Instance.CurrentProject.IsRunning ? _redBrush : _greenBrush; }
        /// <summary>
        /// With no project the null-conditional gives null, and ?? true then selects
        /// "DisConnected".
        /// </summary>
        public string ShowStatus { get => !ProjectManager.Instance.CurrentProject?.IsRunning ?? true ? "DisConnected" : "Connected"; }
        public int CommuateStatus { get; set; }
        public SolidColorBrush BackColor1 => _enabled ? _greenBrush : _grayBrush;
        /// <summary>
        /// Conn sets this false while it runs and back to true on every path where it ends; the
        /// setter raises no change notice.
        /// </summary>
        private bool _isExecute = true;


        private string _state;

        // 字符串属性
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                RaisePropertyChanged("State"); // 触发属性变更通知
            }
        }
        private SolidColorBrush _stateColor;

        // 颜色属性
        public SolidColorBrush StateColor
        {
            get => _stateColor;
            set
            {
                _stateColor = value;
                RaisePropertyChanged("StateColor"); // 触发属性变更通知
            }
        }
        public Visibility ProcessShow { get; set; } = Visibility.Hidden;
        private int _currentProcess;
        private DateTime _lastRefreshTime = DateTime.MinValue;
        private Task _refreshTask;
        /// <summary>
        /// Throttles change notices to about one per 30 ms. A value that arrives within 30 ms of
        /// the last immediate notice starts a task, unless one is already pending, that sleeps for
        /// the rest of the window and then raises the notice on the UI thread, so the binding reads
        /// the latest value. Example: last notice at 0 ms; a value at 10 ms sleeps 20 ms; a value
        /// at 25 ms joins that pending notice; a value at 40 ms is raised at once. Only the
        /// immediate branch resets _lastRefreshTime.
        /// </summary>
        public int CurrentProcess
        {
            get => _currentProcess; 
            set
            {
                if (_currentProcess == value)
                    return;
                _currentProcess = value;
                double ts = (DateTime.Now - _lastRefreshTime).TotalMilliseconds;
                if (ts < 30)
                {
                    if (_refreshTask == null || _refreshTask.IsCompleted)
                    {
                        _refreshTask = Task.Factory.StartNew(() =>
                        {
                            Thread.Sleep((int)(30 - ts));
                            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                            {
                                RaisePropertyChanged("CurrentProcess");
                            });
                        });
                    }
                }
                else
                {
                    RaisePropertyChanged("CurrentProcess");
                    _lastRefreshTime = DateTime.Now;
                }
            }
        }
        private string _monitor = "";

        // 字符串属性
        public string ServoMonitor
        {
            get => _monitor;
            set
            {
                _monitor = value;
                RaisePropertyChanged("ServoMonitor"); // 触发属性变更通知
            }
        }

        /// <summary>
        /// Registers ProcessChanged first, then handlers for state, device, axis and language.
        /// PrjStatesChanged gets two handlers: one rebuilds the message and connection bindings
        /// (skipped when the event args are null), and the other refreshes the enable flag.
        /// </summary>
        public StatusController()
        {
            this.InitEvents();
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                if (e == null)
                    return;
                this.ServoMessage();
                RaisePropertyChanged("BackColor");
                RaisePropertyChanged("ShowStatus");
            };
            ServoEvents.DeviceChanged += (s, e) => { Init(); };
            ServoEvents.AxisChanged += (s, e) => { Init(); };
            ServoEvents.PrjStatesChanged += (s, e) => { this.InitState(); };
            LanguageManager.Instance.LanguageChanged += this.Instance_LanguageChanged;

            this._timer = new DispatcherTimer();
            this._timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += _timer_Tick;
            this._timer.Start();
        }

        /// <summary>
        /// Runs once a second. Without a running project whose parameters are loaded, it only
        /// raises the colour and connection bindings again and updates the MainWindowModel states.
        /// Otherwise it first reads the three monitor values shown next to the speed, current and
        /// position labels.
        /// </summary>
        private void _timer_Tick(object? sender, EventArgs e)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || !ProjectManager.Instance.CurrentProject.ParamsLoaded)
            {
                RaisePropertyChanged("StateColor");
                RaisePropertyChanged("BackColor");
                RaisePropertyChanged("ShowStatus");
                MainWindowModel.Instance.UpdateStates();
                return;
            }
            var v1= ProjectManager.Instance.CurrentProject.Read(new ServoParaVal("U0-00"));
            var v2 = ProjectManager.Instance.CurrentProject.Read(new ServoParaVal("U0-07"));
            var v3 = ProjectManager.Instance.CurrentProject.Read(new ServoParaVal("U0-94～U0-97"));
            var speed = Resources.Speed;
            var current = Resources.Electrical;
            var pos = Resources.Position;
            // A failed read leaves both the value and the unit empty in the text. Each unit key is
            // looked up through the language manager.
            var speedUnit = v1?.Unit??"";
            var currentUnit = v2?.Unit ?? "";
            var posUnit = v3?.Unit ?? "";
            this.ServoMonitor = $"{speed} : {v1?.ShowValue}{LanguageManager.Instance.GetResoucesString(speedUnit)}    {current} : {v2?.ShowValue}{LanguageManager.Instance.GetResoucesString(currentUnit)}    {pos} : {v3?.ShowValue}{LanguageManager.Instance.GetResoucesString(posUnit)}";
            RaisePropertyChanged("StateColor");
            RaisePropertyChanged("BackColor");
            RaisePropertyChanged("ShowStatus");
            MainWindowModel.Instance.UpdateStates();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        { this.InitText(); }

        private void InitText()
        {
            this.ServoMessage();
        }

        private void Init()
        {
            this.ServoMessage();
            RaisePropertyChanged("BackColor");
            RaisePropertyChanged("ShowStatus");
            this.InitState();
        }


        public bool IsExecute { get => _isExecute; set { _isExecute = value; } }

        /// <summary>
        /// A value of -1 hides the progress bar and 0 shows it; other values leave visibility
        /// unchanged. Non-negative values are capped at 100 before they go into CurrentProcess.
        /// Only an exact 100 starts a task that waits one second and hides the bar on the UI thread
        /// if progress is still 100, so a new run that starts within that second keeps the bar
        /// visible. Example: 150 sets CurrentProcess to 100 but starts no hide.
        /// </summary>
        private void RefreshProcess(object? sender, IntEventArgs e)
        {
            if (e.Value == -1)
            {
                this.ProcessShow = Visibility.Hidden;
            }
            else if (e.Value == 0)
            {
                this.ProcessShow = Visibility.Visible;
            }
            RaisePropertyChanged("ProcessShow");
            if (e.Value >= 0)
            {
                CurrentProcess = Math.Min(e.Value, 100);
            }
            // At the end of a run, or on a negative value, the connection state may have changed,
            // so the connection bindings are refreshed.
            if (e.Value == 100 || e.Value < 0)
            {
                RaisePropertyChanged("BackColor");
                RaisePropertyChanged("ShowStatus");
            }
            if (e.Value == 100)
            {
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(1000);
                    System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                    {
                        if (CurrentProcess == 100)
                        {
                            this.ProcessShow = Visibility.Hidden;
                            RaisePropertyChanged("ProcessShow");
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Returns a new command on every read. The command can always execute and toggles the
        /// connection through Conn.
        /// </summary>
        public System.Windows.Input.ICommand CommuateCommand
        {
            get
            {
                return new RelayCommand(Conn, () =>
                {
                    return true;
                });
            }
        }
        /// <summary>
        /// Toggles the connection. With a running project it disconnects, unless enable is on, in
        /// which case it only shows a message. Otherwise it connects with the project's last
        /// connection type, or serial when none is known. If no live connection results, it stops
        /// there. If one does, it saves the connection settings and then, on a worker thread, reads
        /// the device info; only when a servo type comes back does it set up and read all
        /// parameters.
        /// </summary>
        private void Conn()
        {
            IsExecute = false;
            if (ProjectManager.Instance.CurrentProject == null)
            {
                ProjectManager.Instance.NewProject();
            }
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
            {
                if (ProjectManager.Instance.States.Current.EnableState)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭试运行使能"));
                }
                else
                {
                    ProjectManager.Instance.DisConnectCurrent();
                }
                IsExecute = true;
                return;
            }
            else
            {
                ProjectManager.Instance.Connect(ProjectManager.Instance.CurrentProject?.ConnManager?.ConnectionType ?? global::Conn.ConnectType.Serial);
            }
            if (ProjectManager.Instance.CurrentProject.ConnManager?.Connection?.IsConnected != true)
            {
                IsExecute = true;
                return;
            }
            ProjectManager.Instance.CurrentProject.ConnectionConfig.WriteXml();
            Task.Factory.StartNew(() =>
            {
                ProjectManager.Instance.CurrentProject?.GetDeviceInfo();
                // A blank servo type means the device info could not be read, so parameter loading
                // is skipped.
                if (string.IsNullOrWhiteSpace(ProjectManager.Instance.CurrentProject?.DeviceInfo.Servotype))
                {
                    System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                    {
                        IsExecute = true;
                    });
                    return;
                }
                ProjectManager.Instance.CurrentProject?.InitCurrentParameter();
                ProjectManager.Instance.CurrentProject?.ReadAllParams();
                System.Windows.Application.Current?.Dispatcher.Invoke(() =>
                {
                    IsExecute = true;
                });
            });
        }


        /// <summary>
        /// Requests a software enable on the current axis, then reads the run flag again through
        /// InitState so the button colour follows the device.
        /// </summary>
        public void Enable()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                _enabled = false;
                RaisePropertyChanged("BackColor1");
                return;
            }
            ProjectManager.Instance?.SoftEnable(ProjectManager.Instance.CurrentProject.CurrentAxis);
            this.InitState();
        }
        /// <summary>
        /// Takes the run flag of the current station and axis from ProjectManager.States; without a
        /// running project the flag is false.
        /// </summary>
        private void InitState()
        {
            if (ProjectManager.Instance.CurrentProject ?. IsRunning != true)
            {
                _enabled = false;
            }
            else
            {
                _enabled = ProjectManager.Instance.States[ProjectManager.Instance.CurrentStationNo, ProjectManager.Instance.CurrentProject.CurrentAxis].IsRun;
            }
            RaisePropertyChanged("BackColor1");
        }
        public System.Windows.Input.ICommand EnableCommand
        {
            get
            {
                return new RelayCommand(Enable);
            }
        }
        /// <summary>
        /// Paired with DisposeEvents; each call adds one more RefreshProcess subscription.
        /// </summary>
        public void InitEvents()
        {
            ServoEvents.ProcessChanged += RefreshProcess;
        }

        public void DisposeEvents()
        {
            ServoEvents.ProcessChanged -= RefreshProcess;
        }
    }
}
