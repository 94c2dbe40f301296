/*
 * Drives servo jogging from a WPF view. Bound properties write to drive registers and named
 * parameters through ProjectManager.Instance.CurrentProject as soon as they change. A host calls
 * InitEvents and InitData when the view opens and DisposeEvents or Dispose when it closes;
 * InitData snapshots a parameter list that Dispose writes back. Starting turns a jog register on
 * and then register 8453, stopping reverses that order, and the direction toggles start either a
 * repeating move through register 1315 or a single move through 8713. A 100 ms DispatcherTimer
 * polls one value into the last monitored parameter, and most setters first check that the project
 * is running.
 */
using CustomView;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Servo.BaseTool;
using Servo.Project;
using Servo.Project.Common;
using Servo.Project.Utility;
using Servo.ViewModel;

namespace ServoView.ViewModel.MotionConfig
{
    /// <summary>
    /// Every setter below writes to the device or re-derives other flags, so assigning a property
    /// from code has the same side effects as a user changing it in the view.
    /// </summary>
    public class DottingViewModel : BaseViewModel
    {
        /// <summary>
        /// True sends jog commands to register 0x2100 and false sends them to 0x2101; TestRun,
        /// EnableJog, ExitJog and JogCheckedChanged all read it to pick the register.
        /// </summary>
        private bool _isCheckedJog = true;

        /// <summary>
        /// Cleared by ReloadParams when parameter P0-00 reads 1. It raises no notification itself,
        /// so ReloadParams raises it by name.
        /// </summary>
        public bool PosDottingEnabled { get; set; } = true;

        /// <summary>
        /// Names of the monitored parameters. ReloadParams builds Parameters from it in this order,
        /// so its last entry becomes the item the timer updates.
        /// </summary>
        private string[] _str;
        private bool _isStarted;
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }


        /// <summary>
        /// Set by qr from the trial-run state. True writes 0 to register 1315 and, after a 50 ms
        /// pause of the calling thread, 1 to register 8453. False runs Stop, and does so on every
        /// false assignment, even when the value was already false.
        /// </summary>
        public bool StartEnable
        {
            get => _startEnable;
            set
            {
                _startEnable = value;
                RaisePropertyChanged("StartEnable");
                if (value)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(1315, 0);
                    System.Threading.Thread.Sleep(50);
                    ProjectManager.Instance.CurrentProject.WriteSingle(8453, 1);
                }
                else
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// CanEdit changes before the jog writes, so editing is already locked while EnableJog or
        /// ExitJog talks to the drive.
        /// </summary>
        public bool IsStarted
        {
            get => _isStarted;
            set
            {
                _isStarted = value;
                RaisePropertyChanged("IsStarted");
                CanEdit = !_isStarted;
                RaisePropertyChanged("CanEdit");
                if (_isStarted)
                {
                    EnableJog();
                }
                else
                {
                    ExitJog();
                }
            }
        }

        /// <summary>
        /// While started, switching re-issues the jog sequence through JogCheckedChanged; while
        /// stopped it only changes which register later calls use.
        /// </summary>
        public bool IsCheckedJog
        {
            get => _isCheckedJog;
            set
            {
                _isCheckedJog = value;
                RaisePropertyChanged("IsCheckedJog");
                JogCheckedChanged();
            }
        }

        /// <summary>
        /// Raises no notification of its own; the IsStarted setter raises CanEdit after changing
        /// it.
        /// </summary>
        public bool CanEdit { get; set; } = true;


        /// <summary>
        /// 加入监控参数的实时值
        /// </summary>
        public ObservableCollection<RealParaItem> Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                RaisePropertyChanged("Parameters");
            }
        }

        private ObservableCollection<RealParaItem> _parameters = new ObservableCollection<RealParaItem>();


        /// <summary>
        /// Snapshot of the parameters this view changes. InitData replaces it with values read from
        /// the drive and Dispose writes them back. Until that read happens the entries hold only
        /// names, and Dispose skips the write because _inited stays false.
        /// </summary>
        private List<ServoParaVal> _saveParameter = new List<ServoParaVal> {
            new ServoParaVal("P4-10～P4-11"),
            new ServoParaVal("P4-17～P4-18"),
            new ServoParaVal("P0-00"),
            new ServoParaVal("P0-01"),
            new ServoParaVal("P0-03"),
            new ServoParaVal("P4-03.0"),
            new ServoParaVal("P4-03.1"),
            new ServoParaVal("P4-03.2"),
            new ServoParaVal("P4-04"),
            new ServoParaVal("P4-08"),
            new ServoParaVal("P4-12"),
            new ServoParaVal("P4-13"),
            new ServoParaVal("P4-14"),
            new ServoParaVal("P4-16"),
            new ServoParaVal("P4-19"),
            new ServoParaVal("P4-20"),
            new ServoParaVal("P4-21"),
            new ServoParaVal("P4-23"),
            new ServoParaVal("P5-35.0～1"),
            new ServoParaVal("P5-35.2"),
            new ServoParaVal("P5-35.3")
        };

        /// <summary>
        /// Four direction patterns indexed by ModeIndex: 0 CW then CCW, 1 CW then CW, 2 CCW then
        /// CW, 3 CCW then CCW. LocationDistance_ValueChanged and JudgmentReversalWhetherNeedEnabled
        /// depend on this order.
        /// </summary>
        public ObservableCollection<string> ComboItems { get; set; } = new ObservableCollection<string>();

        private int _modeIndex;
        public int ModeIndex
        {
            get => _modeIndex;
            set
            {
                _modeIndex = value;
                RaisePropertyChanged("ModeIndex");
                SelectedIndexChanged();
            }
        }
        /// <summary>
        /// Holds the last word the timer read from address 0x1000.
        /// </summary>
        private short _speedVal;

        private int _speed = 100;
        public int Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                RaisePropertyChanged("Speed");
                MotorSpeedValueChanged();
            }
        }
        private int _timeConst = 1000;
        public int TimeConst
        {
            get => _timeConst;
            set
            {
                _timeConst = value;
                RaisePropertyChanged("TimeConst");
                TimeConstValueChanged();
            }
        }

        /// <summary>
        /// Magnitude used for both position targets; the direction pattern supplies the sign of
        /// each.
        /// </summary>
        private int _posMove = 24000;

        public int PosMove
        {
            get => _posMove;
            set
            {
                _posMove = value;
                RaisePropertyChanged("PosMove");
                LocationDistance_ValueChanged();
            }
        }

        private double _adjustTime = 2;

        /// <summary>
        /// Stored rounded to one decimal, so 2.34 becomes 2.3, which AdjustTimeValueChanged later
        /// writes as 2300.
        /// </summary>
        public double AdjustTime
        {
            get => _adjustTime;
            set
            {
                _adjustTime = Math.Round(value, 1);
                RaisePropertyChanged("AdjustTime");
                AdjustTimeValueChanged();
            }
        }

        /// <summary>
        /// Ticks every 100 ms on the UI thread. Started by InitData, the mouse-down handlers and
        /// single moves; stopped by TestRunClose, by Stop outside repeat mode, and by Dispose.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Set only after InitData has read the snapshot; Dispose restores the snapshot only when
        /// this is true.
        /// </summary>
        private bool _inited;
        private bool _isRepet;

        /// <summary>
        /// Switching repeat mode rewrites the position targets, the direction buttons, the dwell
        /// time and register 1027 through IsRepetChanged.
        /// </summary>
        public bool IsRepet
        {
            get => _isRepet;
            set
            {
                _isRepet = value;
                RaisePropertyChanged("IsRepet");
                IsRepetChanged();
            }
        }

        private bool _isStop = true;

        /// <summary>
        /// CanStop is always set to the inverse of this flag.
        /// </summary>
        public bool IsStop
        {
            get => _isStop;
            set
            {
                _isStop = value;
                RaisePropertyChanged("IsStop");
                CanStop = !_isStop;
            }
        }

        private bool _canStop;

        public bool CanStop
        {
            get => _canStop;
            set
            {
                _canStop = value;
                RaisePropertyChanged("CanStop");
            }
        }

        private bool _isForward;

        /// <summary>
        /// Only a true assignment starts a move. Outside repeat mode ForwardClick sets this back to
        /// false, which re-enters the setter without calling ForwardClick again.
        /// </summary>
        public bool IsForward
        {
            get => _isForward;
            set
            {
                _isForward = value;
                RaisePropertyChanged("IsForward");
                if (_isForward)
                {
                    ForwardClick();
                }
            }
        }

        private bool _isReversal;

        /// <summary>
        /// Follows the same pattern as IsForward, calling ReversalClick.
        /// </summary>
        public bool IsReversal
        {
            get => _isReversal;
            set
            {
                _isReversal = value;
                RaisePropertyChanged("IsReversal");
                if (_isReversal)
                {
                    ReversalClick();
                }
            }
        }

        private bool _isEnableRepet;

        public bool IsEnableRepet
        {
            get => _isEnableRepet;
            set
            {
                _isEnableRepet = value;
                RaisePropertyChanged("IsEnableRepet");
            }
        }

        private bool _isEnableF = true;

        public bool IsEnableForward
        {
            get => _isEnableF;
            set
            {
                _isEnableF = value;
                RaisePropertyChanged("IsEnableForward");
            }
        }
        private bool _isEnableR = true;

        public bool IsEnableReversal
        {
            get => _isEnableR;
            set
            {
                _isEnableR = value;
                RaisePropertyChanged("IsEnableReversal");
            }
        }

        /// <summary>
        /// Adds the localized pattern names in the index order the mode logic expects, and creates
        /// the polling timer without starting it.
        /// </summary>
        public DottingViewModel()
        {
            ComboItems.Clear();
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("正转(CW)->反转(CCW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("正转(CW)->正转(CW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("反转(CCW)->正转(CW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("反转(CCW)->反转(CCW)"));

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += _timer_Tick;


            IsEnableForward = true;
            IsEnableReversal = true;
        }
        /// <summary>
        /// With true, Stop is disabled, both directions are enabled and the repeat option follows
        /// IsRepet. With false, Stop is enabled and the repeat option disabled; the direction
        /// buttons stay enabled only outside repeat mode.
        /// </summary>
        private void SetButtonEnabled(bool enabled)
        {
            IsStop = enabled;
            IsEnableReversal = enabled || !IsRepet;
            IsEnableForward = enabled || !IsRepet;
            IsEnableRepet = enabled && IsRepet;
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher, so it can be raised from any thread, and does
        /// nothing when Application.Current is null. Offline, it only disables the view and leaves
        /// Parameters as they were.
        /// </summary>
        private void ReloadParams(object s, EventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                {
                    IsEnabled = false;
                    return;
                }

                IsEnabled = true;
                _str = new[] { "P3-18", "U0-00" };
                // Clearing first keeps the collection at exactly two items, in _str order, after
                // each reload.
                _parameters.Clear();
                for (int i = 0; i < _str.Length; i++)
                {
                    _parameters.Add(ProjectManager.Instance.CurrentProject.Read(new ServoParaVal(_str[i])));
                }
                RaisePropertyChanged("Parameters");

                // A null read leaves position jogging enabled.
                var par0_0 = ProjectManager.Instance.CurrentProject.Read(new ServoParaVal("P0-00"));
                if (par0_0 != null && par0_0.GetNumicValue() == 1)
                {
                    Message.Show(Servo.BaseTool.LanguageManager.Instance.GetResoucesString("总线模式下不允许使用位置点动"));
                    PosDottingEnabled = false;
                }
                else
                {
                    PosDottingEnabled = true;
                }
                RaisePropertyChanged("PosDottingEnabled");
            });
        }


        /// <summary>
        /// Pairs with DisposeEvents; Dispose also removes this handler.
        /// </summary>
        public void InitEvents()
        {
            ServoEvents.ParamsLoaded += ReloadParams;
        }

        public void DisposeEvents()
        {
            ServoEvents.ParamsLoaded -= ReloadParams;
        }

        /// <summary>
        /// The snapshot is read before any register or parameter is written, so Dispose restores
        /// the values from before this view changed them. Offline, the method returns before the
        /// writes and the timer stays stopped. If any write below throws, the error is shown and
        /// the timer still starts.
        /// </summary>
        public void InitData()
        {
            ServoEvents.PrjStatesChanged += StatesChanged;
            if (ProjectManager.Instance.CurrentProject?.IsOpenGate ?? false)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
                IsEnabled = false;
            }
            else
            {
                IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            }

            ReloadParams(null, null);

            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                _saveParameter = ProjectManager.Instance.CurrentProject.ReadParams(_saveParameter);
                _saveParameter = Servo.BaseTool.Tools.Clone.DeepClone<List<ServoParaVal>>(_saveParameter);
                _inited = true;
            }

            // While not started, JogCheckedChanged returns at once, so this only resets the
            // register choice.
            IsCheckedJog = true;
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            try
            {
                SelectedIndexChanged();
                ProjectManager.Instance.CurrentProject.WriteSingle(1, 5);
                ProjectManager.Instance.CurrentProject.WriteSingle(3, 2);
                ProjectManager.Instance.CurrentProject.WriteSingle(1027, 0x130);
                ProjectManager.Instance.CurrentProject.WriteSingle(1032, 1);
                // IsRepetChanged writes 0x130 to register 1027 again, together with register 1028.
                IsRepet = false;
                MotorSpeedValueChanged();
                TimeConstValueChanged();
                LocationDistance_ValueChanged();
                // Writes nothing here, because IsRepet was just set to false.
                AdjustTimeValueChanged();
            }
            catch (Exception e)
            {
                Message.Show(e.Message.ToString());
            }

            _timer.Start();
        }

        /// <summary>
        /// Setting IsStarted to false runs ExitJog first. Without a snapshot, only the timer is
        /// stopped. Offline, the method shows a message and returns before Stop, the restore and
        /// stopping the timer. A failed restore is logged, not shown.
        /// </summary>
        public void Dispose()
        {
            ServoEvents.ParamsLoaded -= ReloadParams;
            ServoEvents.PrjStatesChanged -= StatesChanged;
            IsStarted = false;
            if (!_inited)
            {
                _timer.Stop();
                return;
            }

            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            Stop();
            try
            {
                ProjectManager.Instance.CurrentProject.WriteParams(_saveParameter, true);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            _timer.Stop();
        }


        /// <summary>
        /// Each read creates a new RelayCommand around Stop.
        /// </summary>
        public ICommand StopCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(Stop);

        /// <summary>
        /// Also routes to Stop; there is no separate enable action.
        /// </summary>
        public ICommand EnabledCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(EnableClick);

        private void EnableClick()
        {
            Stop();
        }

        /// <summary>
        /// Writes 0 to register 8453, then clears 1315 in repeat mode or stops the polling timer
        /// outside it. IsStarted = false then runs ExitJog, which writes 0 to 8453 again before
        /// clearing the jog register. The button reset below still runs when a write throws, but
        /// not when offline.
        /// </summary>
        public void Stop()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);

                if (IsRepet)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(1315, 0);
                }
                else
                {
                    _timer.Stop();
                }

                IsStarted = false;
            }
            catch (Exception e)
            {
                Message.Show(e.Message.ToString());
            }

            // False assignments do not call ForwardClick or ReversalClick; they only clear the
            // toggles.
            IsForward = false;
            IsReversal = false;
            SetButtonEnabled(true);
            // Must follow SetButtonEnabled(true): in repeat mode it narrows the buttons so only
            // the first direction of the selected pattern stays enabled.
            JudgmentReversalWhetherNeedEnabled();
        }

        /// <summary>
        /// Pairs with DisposeParams and is independent of InitEvents.
        /// </summary>
        public void InitParams()
        {
            ServoEvents.ParamsModified += UpdateParams;
        }

        public void DisposeParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }

        /// <summary>
        /// Writes back only the monitored items whose SerialNumber is in the event's list. An empty
        /// list returns at once, and a list that matches nothing writes nothing.
        /// </summary>
        private void UpdateParams(object sender, Servo.BaseTool.Events.ListEventArgs e)
        {
            if (e?.Values?.Count <= 0) return;
            var paras = _parameters.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (paras.Count > 0)
            {
                ProjectManager.Instance.CurrentProject.WriteParams(paras);
            }
        }

        /// <summary>
        /// Mouse-down sends 0x0002 here and 0x0003 in the counter-clockwise handler to the jog
        /// register chosen by IsCheckedJog, then starts polling. Mouse-up sends 4 through
        /// TestRunClose.
        /// </summary>
        internal void ClockWise_MouseDown()
        {
            var num = new short[] { 0x0002 };
            TestRun(num);
            _timer.Start();
        }

        internal void AntiClockWise_MouseDown()
        {
            var num = new short[] { 0x0003 };
            TestRun(num);
            _timer.Start();
        }

        internal void ClockWise_PreviewMouseUp()
        {
            TestRunClose();
        }

        internal void AntiClockWise_PreviewMouseUp()
        {
            TestRunClose();
        }

        /// <summary>
        /// Errors are shown, not rethrown, so the timer calls after TestRun still run.
        /// </summary>
        private void TestRun(short[] num)
        {
            try
            {
                if (IsCheckedJog)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, num);
                }
                else
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2101, num);
                }
            }
            catch (Exception e)
            {
                Message.Show(e.Message);
            }
        }

        /// <summary>
        /// After sending 4 and stopping the timer, the last monitored item is reset to a single
        /// zero word so the view does not keep the last polled reading. With no monitored items it
        /// stops there.
        /// </summary>
        private void TestRunClose()
        {
            var closeNumShort = new short[] { 4 };
            TestRun(closeNumShort);
            _timer.Stop();

            var p = _parameters.LastOrDefault();
            if (p == null) return;
            p.SetShowValue(new short[1]);
            p.UpdateShow();
            RaisePropertyChanged("Parameters");
        }

        /// <summary>
        /// Does nothing while offline. An empty Parameters collection or a failed read throws
        /// inside the try, and that tick is skipped without a message.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
            try
            {
                var val = ProjectManager.Instance.CurrentProject.ReadVals(0x1000, 1);
                _speedVal = val[0];
                var p = _parameters.LastOrDefault();
                p.SetShowValue(val);
                p.UpdateShow();
                RaisePropertyChanged("Parameters");
            }
            catch
            {
            }
        }

        /// <summary>
        /// 启用JOG方式点动
        /// </summary>
        private void EnableJog()
        {
            // CheckData refuses to start while trial run is on. The order is: jog register set to
            // 1, a 100 ms pause, register 8453 set to 1, then the shared enable state. On failure
            // the enable state is cleared and 0 is written to 8453 before the message.
            try
            {
                if (!CheckData()) return;
                if (IsCheckedJog)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, 1);
                }
                else
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2101, 1);
                }
                System.Threading.Thread.Sleep(100);
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)1);
                ProjectManager.Instance.States.Current.EnableState = true;

            }
            catch (Exception e)
            {
                ProjectManager.Instance.States.Current.EnableState = false;
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);
                Message.Show(e.Message);
            }
        }

        /// <summary>
        /// 退出JOG方式点动
        /// </summary>
        private void ExitJog()
        {
            // Reverses EnableJog: the enable state is cleared and 8453 written 0 first, then after
            // 250 ms the selected jog register is cleared. Offline or on failure it stops without
            // a message.
            try
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
                ProjectManager.Instance.States.Current.EnableState = false;
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);
                System.Threading.Thread.Sleep(250);
                if (IsCheckedJog)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, 0);
                }
                else
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2101, 0);
                }
            }
            catch
            {
            }
        }

        private void JogCheckedChanged()
        {
            // Runs only while started: 8453 goes to 0, the newly selected register to 1, then 8453
            // back to 1, with 150 ms pauses between steps.
            if (!IsStarted) return;
            try
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, 0);
                System.Threading.Thread.Sleep(150);

                if (_isCheckedJog)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, 1);
                }
                else
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(0x2101, 1);
                }
                System.Threading.Thread.Sleep(150);
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, 1);
            }
            catch (Exception e)
            {
                Message.Show(e.Message);
            }
        }

        /// <summary>
        /// A missing States or Current counts as not in trial run.
        /// </summary>
        public bool CheckData()
        {
            if (ProjectManager.Instance.States?.Current?.IsRun == true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭试运行使能"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called by the ModeIndex setter and by InitData. Refreshes the direction buttons and
        /// rewrites both position targets for the new pattern.
        /// </summary>
        private void SelectedIndexChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            JudgmentReversalWhetherNeedEnabled();
            LocationDistance_ValueChanged();
        }

        /// <summary>
        /// Outside repeat mode, or with no pattern selected (-1), both directions are allowed. In
        /// repeat mode, patterns 0 and 1 enable only forward and 2 and 3 only reversal; an index
        /// above 3 enables neither.
        /// </summary>
        private void JudgmentReversalWhetherNeedEnabled()
        {
            if (ModeIndex < 0 || !IsRepet)
            {
                IsEnableForward = true;
                IsEnableReversal = true;
                return;
            }
            IsEnableForward = ModeIndex == 1 || ModeIndex == 0;
            IsEnableReversal = ModeIndex == 3 || ModeIndex == 2 || !IsRepet;
        }

        /// <summary>
        /// Speed is multiplied by ten and cast to ushort, so the default 100 writes 1000 to
        /// registers 1036 and 1043. In the default unchecked context, values above 6553 wrap.
        /// </summary>
        private void MotorSpeedValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                var speed = (ushort)(Speed * 10);
                ProjectManager.Instance.CurrentProject.WriteSingle(1036, speed);
                ProjectManager.Instance.CurrentProject.WriteSingle(1043, speed);
            }
            catch (Exception e)
            {
                Message.Show(e.ToString());
            }
        }

        /// <summary>
        /// The same value goes to registers 1037, 1038, 1044 and 1045; the default 1000 is written
        /// unchanged.
        /// </summary>
        private void TimeConstValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                var TimeConst = (ushort)this.TimeConst;
                ProjectManager.Instance.CurrentProject.WriteSingle(1037, TimeConst);
                ProjectManager.Instance.CurrentProject.WriteSingle(1038, TimeConst);
                ProjectManager.Instance.CurrentProject.WriteSingle(1044, TimeConst);
                ProjectManager.Instance.CurrentProject.WriteSingle(1045, TimeConst);
            }
            catch (Exception e)
            {
                Message.Show(e.ToString());
            }
        }

        /// <summary>
        /// Outside repeat mode the pattern counts as 0. P4-10～P4-11 is positive for patterns 0 and
        /// 1, and P4-17～P4-18 for patterns 1 and 2. With the default 24000, pattern 0 writes +24000
        /// and -24000, and pattern 3 writes -24000 to both. There is no try block, so a failed
        /// write reaches the caller.
        /// </summary>
        private void LocationDistance_ValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            var mode = IsRepet ? ModeIndex : 0;
            var InF1 = mode == 1 || mode == 0 ? PosMove : -PosMove;
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P4-10～P4-11", InF1), true);
            var InR1 = mode == 2 || mode == 1 ? PosMove : -PosMove;
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P4-17～P4-18", InR1), true);
        }

        /// <summary>
        /// Writes nothing outside repeat mode. AdjustTime times 1000 is cast to ushort, so 2 gives
        /// 2000 and 0.5 gives 500, written to 1040 and 1047.
        /// </summary>
        private void AdjustTimeValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            if (!IsRepet) return;
            try
            {
                var dwellTime = (ushort)(AdjustTime * 1000);
                ProjectManager.Instance.CurrentProject.WriteSingle(1040, dwellTime);
                ProjectManager.Instance.CurrentProject.WriteSingle(1047, dwellTime);

            }
            catch (Exception e)
            {
                Message.Show(e.ToString());
            }
        }

        /// <summary>
        /// The targets are rewritten for the new mode first, then the buttons and dwell time.
        /// Register 1027 then gets 0x100 in repeat mode or 0x130 outside it, and 1028 is set to 2
        /// either way.
        /// </summary>
        private void IsRepetChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            LocationDistance_ValueChanged();
            JudgmentReversalWhetherNeedEnabled();
            AdjustTimeValueChanged();
            if (IsRepet)
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(1027, 0x100);
            }
            else
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(1027, 0x130);
            }
            ProjectManager.Instance.CurrentProject.WriteSingle(1028, 2);

            IsEnableRepet = IsRepet;
        }

        /// <summary>
        /// In repeat mode it writes 0x0010 to 1315 and leaves IsForward true. Outside repeat mode
        /// it writes 1 to 8713 with CRC checking off, restores checking in finally even on failure,
        /// starts polling and clears IsForward. SetButtonEnabled(false) then runs in both cases.
        /// </summary>
        private void ForwardClick()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                if (IsRepet)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(1315, 0x0010);
                }
                else
                {
                    try
                    {
                        Servo.BaseTool.Tools.WordsHelper.IsCheckCrc = false;
                        ProjectManager.Instance.CurrentProject.WriteSingle(8713, 1);
                    }
                    catch (Exception ex)
                    {
                        Message.Show(ex.Message.ToString());
                    }
                    finally
                    {
                        Servo.BaseTool.Tools.WordsHelper.IsCheckCrc = true;
                    }

                    if (!_timer.IsEnabled)
                    {
                        _timer.Start();
                    }
                    IsForward = false;
                }
            }
            catch (Exception e)
            {
                Message.Show(e.Message.ToString());
            }
            SetButtonEnabled(false);
        }

        /// <summary>
        /// Mirrors ForwardClick with 2 instead of 1 for register 8713. In repeat mode both
        /// directions write the same 0x0010 to 1315.
        /// </summary>
        private void ReversalClick()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                if (IsRepet)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(1315, 0x0010);
                }
                else
                {
                    try
                    {
                        Servo.BaseTool.Tools.WordsHelper.IsCheckCrc = false;
                        ProjectManager.Instance.CurrentProject.WriteSingle(8713, 2);
                    }
                    catch (Exception ex)
                    {
                        Message.Show(ex.Message.ToString());
                    }
                    finally
                    {
                        Servo.BaseTool.Tools.WordsHelper.IsCheckCrc = true;
                    }

                    if (!_timer.IsEnabled)
                    {
                        _timer.Start();
                    }
                    IsReversal = false;
                }
            }
            catch (Exception e)
            {
                Message.Show(e.Message.ToString());
            }
            SetButtonEnabled(false);
        }

        private bool _isEnabled;

        /// <summary>
        /// Runs qr synchronously on the UI dispatcher; subscribed in InitData and removed in
        /// Dispose.
        /// </summary>
        private void StatesChanged(object sender, EventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(new Action(qr));
        }

        /// <summary>
        /// IsEnabled follows the running state and StartEnable follows trial run, so each state
        /// event either repeats the start writes or runs Stop.
        /// </summary>
        private void qr()
        {
            IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            StartEnable = ProjectManager.Instance.States?.Current?.IsRun == true;
        }

        private bool _startEnable;
    }
}
