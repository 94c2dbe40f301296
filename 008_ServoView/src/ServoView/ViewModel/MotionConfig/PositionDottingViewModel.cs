/*
 * Drives a position jog test on a connected servo through a single shared view model. InitData
 * saves a set of drive parameters, writes setup registers and pushes the current speed,
 * acceleration time, distance and dwell values. Afterwards each bound property setter writes its
 * value to the drive at once. Setting IsForward or IsReversal to true starts a move. In
 * single-move mode a 100 ms timer polls a status word and calls Stop when its bit is set; in
 * repeat mode a register write starts and stops the cycle. Dispose stops the motion and writes the
 * saved parameters back, so InitData and Dispose are meant to be called as a pair.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ServoView.ViewModel.MotionConfig
{
    /// <summary>
    /// Only one instance exists, reached through Instance, because the constructor is private;
    /// views share this state and the timer.
    /// </summary>
    public class PositionDottingViewModel : BaseViewModel
    {
        public static readonly PositionDottingViewModel Instance = new();

        private bool _isEnabled;

        private int _modeIndex;

        private bool _isRepet;

        /// <summary>
        /// Kept as the inverse of _isStop by the IsStop setter rather than set on its own.
        /// </summary>
        private bool _canStop = false;

        private bool _isForward = false;

        private bool _isReversal = false;

        private bool _isEnableRepet;

        /// <summary>
        /// Polls the drive every 100 ms during single moves; it is created once in the constructor
        /// and started and stopped many times.
        /// </summary>
        private DispatcherTimer _timer;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public int ModeIndex
        {
            get => _modeIndex;
            // Every write also reruns the mode logic, and when no project is running that shows
            // the offline message.
            set
            {
                _modeIndex = value;
                RaisePropertyChanged(nameof(ModeIndex));
                SelectedIndexChanged();
            }
        }

        /// <summary>
        /// Holds the parameter names read in InitData and replaced there by the values ReadParams
        /// returns, so Dispose can write them back; it includes the two position parameters that
        /// LocationDistance_ValueChanged overwrites.
        /// </summary>
        private List<ServoParaVal> _saveParameter = new() { new ServoParaVal("P4-10～P4-11"), new ServoParaVal("P4-17～P4-18"), new ServoParaVal("P0-00"), new ServoParaVal("P0-01"), new ServoParaVal("P0-03"), new ServoParaVal("P4-03.0"), new ServoParaVal("P4-03.1"), new ServoParaVal("P4-03.2"), new ServoParaVal("P4-04"), new ServoParaVal("P4-08"), new ServoParaVal("P4-12"), new ServoParaVal("P4-13"), new ServoParaVal("P4-14"), new ServoParaVal("P4-16"), new ServoParaVal("P4-19"), new ServoParaVal("P4-20"), new ServoParaVal("P4-21"), new ServoParaVal("P4-23"), new ServoParaVal("P5-35.0～1"), new ServoParaVal("P5-35.2"), new ServoParaVal("P5-35.3") };

        public ObservableCollection<string> ComboItems { get; set; } = new();

        private int _speed = 100;

        public int Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                RaisePropertyChanged(nameof(Speed));
                // Writes the new speed to the drive immediately, or shows the offline message when
                // no project is running.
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
                RaisePropertyChanged(nameof(TimeConst));
                TimeConstValueChanged();
            }
        }

        private int _posMove = 8388608;

        public int PosMove
        {
            get => _posMove;
            set
            {
                _posMove = value;
                RaisePropertyChanged(nameof(PosMove));
                LocationDistance_ValueChanged();
            }
        }

        private double _adjustTime = 2;

        public double AdjustTime
        {
            get => _adjustTime;
            set
            {
                // Rounded to one decimal before storing, so 2.345 becomes 2.3, which
                // AdjustTimeValueChanged then writes as 2300.
                _adjustTime = System.Math.Round(value, 1);
                RaisePropertyChanged(nameof(AdjustTime));
                AdjustTimeValueChanged();
            }
        }

        public bool IsRepet
        {
            get => _isRepet;
            set
            {
                _isRepet = value;
                RaisePropertyChanged(nameof(IsRepet));
                IsRepetChanged();
            }
        }

        private bool _isStop = true;

        public bool IsStop
        {
            get => _isStop;
            set
            {
                _isStop = value;
                RaisePropertyChanged(nameof(IsStop));
                // Setting IsStop to false is how a running move turns the Stop button on.
                CanStop = !_isStop;
            }
        }

        public bool CanStop
        {
            get => _canStop;
            set
            {
                _canStop = value;
                RaisePropertyChanged(nameof(CanStop));
            }
        }

        public bool IsForward
        {
            get => _isForward;
            set
            {
                _isForward = value;
                RaisePropertyChanged(nameof(IsForward));
                // Only a change to true starts motion; Stop clears this flag again without causing
                // a write.
                if (_isForward) ForwardClick();
            }
        }

        public bool IsReversal
        {
            get => _isReversal;
            set
            {
                _isReversal = value;
                RaisePropertyChanged(nameof(IsReversal));
                if (_isReversal) ReversalClick();
            }
        }

        public bool IsEnableRepet
        {
            get => _isEnableRepet;
            set
            {
                _isEnableRepet = value;
                RaisePropertyChanged(nameof(IsEnableRepet));
            }
        }

        private PositionDottingViewModel()
        {
            // The four entries are added in a fixed order, and ModeIndex 0 to 3 refers to that
            // order in LocationDistance_ValueChanged and JudgmentReversalWhetherNeedEnabled.
            ComboItems.Clear();
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("正转(CCW)->反转(CW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("正转(CCW)->正转(CCW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("反转(CW)->正转(CCW)"));
            ComboItems.Add(LanguageManager.Instance.GetResoucesString("反转(CW)->反转(CW)"));
            _timer = new DispatcherTimer();
            _timer.Interval = System.TimeSpan.FromMilliseconds(100);
            _timer.Tick += _timer_Tick;
            // The handler can run off the UI thread, so IsEnabled is set through the dispatcher;
            // when Application.Current is null the update is skipped.
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() => IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false);
            };
            IsEnableForward = true;
            IsEnableReversal = true;
        }

        /// <summary>
        /// Passing false marks a move as running: both direction buttons turn off, IsStop goes
        /// false and so CanStop goes true. The repeat control is enabled only when enabled is true
        /// and repeat mode is on.
        /// </summary>
        private void SetButtonEnabled(bool enabled)
        {
            IsStop = enabled;
            IsEnableReversal = enabled;
            IsEnableForward = enabled;
            IsEnableRepet = enabled && IsRepet;
        }

        /// <summary>
        /// The running-project check comes after IsEnabled and the speed-jog view are updated, so
        /// the screen state changes even when offline. In that case it returns before reading
        /// parameters or starting the timer.
        /// </summary>
        public void InitData()
        {
            IsEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            SpeedDottingViewModel.Instance.IsEnabled = false;
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // Reads the current values before anything is written, so that Dispose can restore
                // the drive to this state.
                _saveParameter = ProjectManager.Instance.CurrentProject.ReadParams(_saveParameter);
                SelectedIndexChanged();
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0001, (short)0x0005);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0003, (short)0X0002);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0403, (short)304);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0408, (short)0x0001);
                // Pushes the property defaults or the values last set, since setters that ran
                // while offline wrote nothing.
                MotorSpeedValueChanged();
                TimeConstValueChanged();
                LocationDistance_ValueChanged();
                AdjustTimeValueChanged();
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
            // Runs even if a write above threw, because the catch only shows the message.
            _timer.Start();
        }

        public void Dispose()
        {
            // The speed-jog view is re-enabled before the offline check, so it comes back even
            // when nothing else here can run.
            SpeedDottingViewModel.Instance.IsEnabled = true;
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // Motion is stopped before the saved parameters are written back.
            Stop();
            try
            {
                ProjectManager.Instance.CurrentProject.WriteParams(_saveParameter, true);
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
            _timer.Stop();
        }

        /// <summary>
        /// Turns off the soft enable. In repeat mode it also writes 0 to register 0x0523, which
        /// ForwardClick and ReversalClick set to 16; otherwise it stops the polling timer.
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
                ProjectManager.Instance.CurrentProject.SoftEnable(false);
                if (IsRepet)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0523, (short)0);
                }
                else
                {
                    _timer.Stop();
                }
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
            // These run even if a drive write failed, so the buttons always return to their idle
            // state.
            IsForward = false;
            IsReversal = false;
            SetButtonEnabled(true);
            JudgmentReversalWhetherNeedEnabled();
        }

        private void _timer_Tick(object? sender, System.EventArgs e)
        {
            // Repeat mode is skipped here; in that mode only a Stop call ends the motion.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || IsStop || IsRepet)
                return;
            try
            {
                // Reads one word from register 0x1017. When bit 0x0002 is set, the single move
                // counts as finished and Stop resets the UI.
                short val = ProjectManager.Instance.CurrentProject.ReadVals((ushort)0x1017, (ushort)1)[0];
                if ((val & 0x0002) == 0x0002)
                    Stop();
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
        }

        private bool _isEnableF = true;

        private bool _isEnableR = true;

        public bool IsEnableForward
        {
            get => _isEnableF;
            set
            {
                _isEnableF = value;
                RaisePropertyChanged(nameof(IsEnableForward));
            }
        }

        public bool IsEnableReversal
        {
            get => _isEnableR;
            set
            {
                _isEnableR = value;
                RaisePropertyChanged(nameof(IsEnableReversal));
            }
        }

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

        private void JudgmentReversalWhetherNeedEnabled()
        {
            // Outside repeat mode, or with no mode selected, both directions are allowed.
            if (ModeIndex < 0 || !IsRepet)
            {
                IsEnableForward = true;
                IsEnableReversal = true;
                return;
            }
            // Modes 0 and 1 allow only forward, and modes 2 and 3 allow only reversal, so a repeat
            // cycle is started from one button.
            IsEnableForward = ModeIndex == 1 || ModeIndex == 0;
            IsEnableReversal = ModeIndex == 3 || ModeIndex == 2 || !IsRepet;
        }

        private void MotorSpeedValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // The drive value is ten times Speed and is written to both 0x040C and 0x0413; the
                // default 100 becomes 1000. Values above 6553 wrap when cast to ushort.
                ushort Value = (ushort)(Speed * 10);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x040C, Value);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0413, Value);
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.ToString());
            }
        }

        private void TimeConstValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // The same value goes into four registers. A negative or oversized TimeConst wraps
                // in the ushort cast.
                ushort Value = (ushort)TimeConst;
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x040D, Value);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x040E, Value);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0414, Value);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0415, Value);
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.ToString());
            }
        }

        private void LocationDistance_ValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // Outside repeat mode the pattern for mode 0 is used, which makes the first position
            // positive.
            int index = IsRepet ? ModeIndex : 0;
            // Sign patterns for modes 0 to 3 are (+,-), (+,+), (-,+) and (-,-). For example, mode
            // 2 with PosMove 1000 writes -1000 to P4-10～P4-11 and +1000 to P4-17～P4-18.
            int postion = index == 1 || index == 0 ? PosMove : -PosMove;
            // There is no catch here, so a failed write propagates to the caller: InitData's
            // catch, or the setter that called this method.
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P4-10～P4-11", postion), true);
            postion = index == 2 || index == 1 ? PosMove : -PosMove;
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P4-17～P4-18", postion), true);

        }

        private void AdjustTimeValueChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // The dwell time only matters in repeat mode, so nothing is written otherwise.
            // IsRepetChanged calls this again when repeat mode turns on.
            if (!IsRepet)
                return;
            try
            {
                // Seconds become thousandths, so the default 2 is written as 2000. Values above
                // 65.5 wrap in the ushort cast.
                ushort Value = (ushort)(AdjustTime * 1000);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0410, Value);
                ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0417, Value);
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.ToString());
            }
        }

        private void IsRepetChanged()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // Rewrites the positions first, because the sign pattern depends on IsRepet.
            LocationDistance_ValueChanged();
            JudgmentReversalWhetherNeedEnabled();
            AdjustTimeValueChanged();
            IsEnableRepet = IsRepet;
        }

        private void ForwardClick()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                // In repeat mode the setup values go to 0x0403 and 0x0404, then the soft enable
                // turns on, then 16 is written to 0x0523. Stop clears 0x0523 to end the cycle.
                if (IsRepet)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0403, (short)0x0100);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0404, (short)0X0002);
                    ProjectManager.Instance.CurrentProject.SoftEnable(true);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0523, (short)16);
                }
                else
                {
                    // For a single move, register 0x0404 holds 1 here and 2 in ReversalClick.
                    // Register 0x2209 gets the same number, with CRC checking off for that one
                    // write.
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0403, (short)304);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0404, (short)0X0001);
                    ProjectManager.Instance.CurrentProject.SoftEnable(true);
                    try
                    {
                        WordsHelper.IsCheckCrc = false;
                        ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2209, (short)1);
                    }
                    catch (System.Exception ex)
                    {
                        Message.Show(ex.Message.ToString());
                    }
                    finally
                    {
                        // Restored in finally, so later writes check the CRC again even when this
                        // write throws.
                        WordsHelper.IsCheckCrc = true;
                    }
                    // Starts polling so that _timer_Tick can call Stop when the move ends.
                    _timer.Start();
                }
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
            // Runs even after a failed write, which leaves the UI in the running state until Stop
            // is called.
            SetButtonEnabled(false);
        }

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
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0403, (short)0x0100);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0404, (short)0X0002);
                    ProjectManager.Instance.CurrentProject.SoftEnable(true);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0523, (short)16);
                }
                else
                {
                    // This mirrors ForwardClick with 2 in place of 1 for registers 0x0404 and
                    // 0x2209. The repeat branch is the same as in ForwardClick, because the
                    // direction comes from ModeIndex through the position signs.
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0403, (short)304);
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x0404, (short)0X0002);
                    ProjectManager.Instance.CurrentProject.SoftEnable(true);
                    try
                    {
                        WordsHelper.IsCheckCrc = false;
                        ProjectManager.Instance.CurrentProject.WriteSingle((ushort)0x2209, (short)2);
                    }
                    catch (System.Exception ex)
                    {
                        Message.Show(ex.Message.ToString());
                    }
                    finally
                    {
                        WordsHelper.IsCheckCrc = true;
                    }
                    _timer.Start();
                }
            }
            catch (System.Exception ex)
            {
                Message.Show(ex.Message.ToString());
            }
            SetButtonEnabled(false);
        }

        /// <summary>
        /// Each read of this property creates a new RelayCommand that calls Stop.
        /// </summary>
        public System.Windows.Input.ICommand StopCommand => new RelayCommand(Stop);
    }
}
