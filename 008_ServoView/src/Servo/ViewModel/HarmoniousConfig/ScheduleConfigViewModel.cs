/*
 * Drives the travel-setup step of the tuning wizard in one of two ways. In the jog path, ServoOn
 * records a baseline position. The user then jogs with the mouse-down and mouse-up handlers while
 * a 100 ms timer samples position feedback, and fixes the reverse and then the forward limit.
 * Fixing the forward limit computes the turn count and unlocks the return group. In the manual
 * path, ConfirmCircle writes a typed turn count and sets ScheduleConfigItems.IsManual. Return
 * picks the path from that flag, drives the axis back to a safe position, stores the limits in
 * ScheduleConfigItems.PN and PP, and advances the wizard through the injected index callback.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.Project.Common;
using ServoView;
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Servo.BaseTool.Enum;
using Servo.Project;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class ScheduleConfigViewModel : BaseViewModel
    {
        #region private param
        /// <summary>
        /// Turn count for the manual path, rounded to two decimals by its property setter.
        /// </summary>
        double _circlValue = 0.01;
        bool _forwardChecked = true;
        /// <summary>
        /// Feedback baseline captured by ServoOn. Jog readings of CurrentPos are the feedback minus
        /// this value.
        /// </summary>
        private long _position = 0;
        /// <summary>
        /// Slider position, kept within 0..100 by the timer and reset to the middle value 50.
        /// </summary>
        int _slideValue = 50;
        ushort _speedValue = 100;
        ushort _returnSpeed = 500;
        ushort _returnAccSpeed = 100;
        /// <summary>
        /// Filled by JudgeCycle through ref. Values of -1 or below select an error text from
        /// GetErrorState.
        /// </summary>
        private int _attstate;
        /// <summary>
        /// Set false at the start of Return and set true only by a success branch, so Return
        /// advances the wizard only after a confirmed return.
        /// </summary>
        private bool _returnSucceeded;
        /// <summary>
        /// Jog direction last started. The timer reads it to move the slider.
        /// </summary>
        private Limitbtn _btnstatus;
        private DispatcherTimer _timer1;
        bool _reverseChecked;
        long _currentPos;
        private long _reverseLimit;
        long _forwardLimit = 0;
        bool _forwardEnabled = false;

        bool _groupSafeEnabled;
        private bool _enableState;
        private bool _reverseEnabled;
        /// <summary>
        /// Callback that moves the wizard to a step index. It is called with 1 once the travel is
        /// configured.
        /// </summary>
        private Func<int, bool> JumpToNext;
        #endregion
        #region private method

        #endregion
        #region public method
        public ScheduleConfigViewModel(Func<int, bool> updateIndex)
        {
            JumpToNext = updateIndex;
            // Created stopped. It runs only between a jog mouse-down and MouseUp, or until a tick
            // fails.
            _timer1 = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
            _timer1.Tick += timer1_Tick;
            // This handler is attached once per instance and DisposeData does not detach it. It
            // therefore keeps updating EnableState and IsViewEnabled for the instance's lifetime.
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                EnableState = ProjectManager.Instance.States.Current?.IsRun ?? false;
                IsViewEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
                RaisePropertyChanged(nameof(IsViewEnabled));
            };
        }

        /// <summary>
        /// Resets the jog controls so the sequence has to start again from ServoOn. It clears the
        /// return group, the enable toggle, both limit buttons, the limits and the position, and
        /// puts the slider back to 50.
        /// </summary>
        public void InitFormShow()
        {
            try
            {
                GroupSafeEnabled = false;
                EnableState = false;
                ReverseEnabled = false;
                ForwardEnabled = false;
                ReverseLimit = 0;
                ForwardLimit = 0;
                CurrentPos = 0;
                SlideValue = 50;

            }
            catch
            {
                throw;
            }
        }
        public void InitForm()
        {
            // Loads the stored turn count. CircleMax changes only when the stored maximum is
            // positive; otherwise the previous value (0 at first) stays.
            CirclValue = TuningConfiguration.GetInertiaTrip();
            var maxIncr = TuningConfiguration.GetMaxInterTrip();
            if (maxIncr > 0)
            {
                CircleMax = maxIncr;
            }
            // CircleMax is a plain auto-property, so its change has to be raised by hand.
            RaisePropertyChanged(nameof(CircleMax));
            SlideValue = 50;
        }


        #endregion

        public double CirclValue { get => _circlValue; set { _circlValue = Math.Round(value, 2); RaisePropertyChanged(nameof(CirclValue)); } }
        public double CircleMax { get; set; }

        /// <summary>
        /// ForwardChecked and ReverseChecked exclude each other. Setting one true clears the other,
        /// and that setter stops there because it receives false. Setting one false leaves both
        /// false.
        /// </summary>
        public bool ForwardChecked
        {
            get => _forwardChecked;
            set
            {
                _forwardChecked = value;
                RaisePropertyChanged(nameof(ForwardChecked));
                if (_forwardChecked)
                {
                    ReverseChecked = false;
                }
            }
        }

        public bool ReverseChecked
        {
            get => _reverseChecked;
            set
            {
                _reverseChecked = value;
                RaisePropertyChanged(nameof(ReverseChecked));
                if (_reverseChecked)
                {
                    ForwardChecked = false;
                }
            }
        }


        public int SlideValue { get => _slideValue; set { _slideValue = value; RaisePropertyChanged(nameof(SlideValue)); } }
        public long CurrentPos { get => _currentPos; set { _currentPos = value; RaisePropertyChanged(nameof(CurrentPos)); } }
        public long ReverseLimit { get => _reverseLimit; set { _reverseLimit = value; RaisePropertyChanged(nameof(ReverseLimit)); } }

        public long ForwardLimit { get => _forwardLimit; set { _forwardLimit = value; RaisePropertyChanged(nameof(ForwardLimit)); } }

        public bool ForwardEnabled { get => _forwardEnabled; set { _forwardEnabled = value; RaisePropertyChanged(nameof(ForwardEnabled)); } }

        public bool GroupSafeEnabled { get => _groupSafeEnabled; set { _groupSafeEnabled = value; RaisePropertyChanged(nameof(GroupSafeEnabled)); } }

        public bool EnableState { get => _enableState; set { _enableState = value; RaisePropertyChanged(nameof(EnableState)); } }
        public ushort SpeedValue { get => _speedValue; set { _speedValue = value; RaisePropertyChanged(nameof(SpeedValue)); } }
        public bool ReverseEnabled { get => _reverseEnabled; set { _reverseEnabled = value; RaisePropertyChanged(nameof(ReverseEnabled)); } }

        public ushort ReturnSpeed { get => _returnSpeed; set { _returnSpeed = value; RaisePropertyChanged(nameof(ReturnSpeed)); } }
        public ushort ReturnAccSpeed { get => _returnAccSpeed; set { _returnAccSpeed = value; RaisePropertyChanged(nameof(ReturnAccSpeed)); } }

        public bool IsViewEnabled { get; set; }


        public ICommand ServoOnCommand => new RelayCommand(ServoOn);

        public ICommand ReverseLimitCommand => new RelayCommand(ReverseLimitClick);

        public ICommand ForwardLimitCommand => new RelayCommand(ForwardLimitClick);

        public ICommand ConfirmCircleCommand => new RelayCommand(ConfirmCircle);

        public ICommand ReturnCommand => new RelayCommand(Return);

        #region public method
        /// <summary>
        /// 在界面显示初始化
        /// </summary>
        public virtual void InitData()
        {
            IsViewEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            RaisePropertyChanged(nameof(IsViewEnabled));
            // Must be balanced by DisposeData. ReLoadParams then runs once to set EnableState from
            // the current state.
            ServoEvents.ParamsLoaded += ReLoadParams;
            ReLoadParams(null, null);
            // InitForm runs first to load the turn count, then InitFormShow clears the jog state.
            InitForm();
            InitFormShow();
        }


        public void DisposeData()
        {
            ServoEvents.ParamsLoaded -= ReLoadParams;
        }

        private void ReLoadParams(object s, EventArgs e)
        {
            EnableState = ProjectManager.Instance.States.Current?.IsRun ?? false;
        }

        /// <summary>
        /// Treats EnableState as the requested state. Off leaves enable mode and inch mode. On
        /// works only when the current state reports IsBb: it sets the jog speed and inch mode, and
        /// if the axis allows manual adjustment it enables the mode, unlocks the reverse-limit
        /// button and records the baseline. Without IsBb the toggle is forced back off.
        /// </summary>
        private void ServoOn()
        {
            byte num = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            if (!EnableState)
            {
                TuningConfiguration.EnableMode(false);
                TuningConfiguration.OldInchModel(num, 0);
                return;
            }

            if (EnableState && ProjectManager.Instance.States.Current.IsBb)
            {
                TuningConfiguration.InchingSpeed(num,SpeedValue);
                TuningConfiguration.OldInchModel(num, 1);
                if (ProjectManager.Instance.CurrentProject.IsManualAdjust(num))
                {
                    TuningConfiguration.EnableMode(true);
                    ReverseEnabled = true;
                    _position = TuningConfiguration.PositionFeedback(num);
                }
            }
            else
            {
                EnableState = false;
            }
        }
        /// <summary>
        /// 反向限位
        /// </summary>
        private void ReverseLimitClick()
        {
            // Takes the current jog position as the reverse limit and unlocks the forward-limit
            // button.
            ReverseLimit = CurrentPos;
            ForwardEnabled = true;
        }
        /// <summary>
        /// 正向限位
        /// </summary>
        private void ForwardLimitClick()
        {
            // The value is stored before the check. An equal reading therefore keeps ForwardLimit,
            // but the return group stays locked until a different position is taken.
            ForwardLimit = CurrentPos;
            if (ForwardLimit == ReverseLimit)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("正反限位不能相同！"));
                return;
            }
            TuningConfiguration.EnableMode(false);
            ProjectManager.Instance.CurrentProject.OldInchModel(0);
            GroupSafeEnabled = true;
            // Marks the jog path, so Return uses JogRunConfiguration.
            ScheduleConfigItems.IsManual = false;
            var param = ProjectManager.Instance.CurrentProject.GetParamInfo("P2-15");
            double num = TuningConfiguration.ConfigCircle((byte)ProjectManager.Instance.CurrentProject.CurrentAxis, ForwardLimit, ReverseLimit);


            var showstr = $"{LanguageManager.Instance.GetResoucesString("行程配置完成！")}\r\n{LanguageManager.Instance.GetResoucesString("配置圈数：")}{num}{LanguageManager.Instance.GetResoucesString("圈")}。\r\n";
            //超出最大行程30圈，伺服以30圈
            if (num * 100 > param.Max)
            {
                // P2-15's Max is compared in hundredths of a turn. With Max 3000 and 35 computed
                // turns, 3500 > 3000, so the message names 30 and the capped 30 turns are what
                // gets written.
                showstr += LanguageManager.Instance.GetResoucesString("已超出最大行程30圈，伺服以30圈进行惯量辨识").Replace("30",(param.Max/100d).ToString(System.Globalization.CultureInfo.CurrentCulture));
                num = param.Max / 100d;
            }
            Message.Show(showstr);
            TuningConfiguration.WriteCircle(num);


        }
        #endregion
        /// <summary>
        /// 反转点动
        /// </summary>
        public void R_MouseDown()
        {
            // Records the direction for the timer, sends this button's rotation code and starts
            // sampling until MouseUp.
            _btnstatus = Limitbtn.Reverse;
            TuningConfiguration.MotorRotation(3);
            _timer1.Start();
        }

        public void MouseUp()
        {
            // The timer stops before the stop code is sent, so no tick samples after that. One
            // final reading then sets CurrentPos.
            _timer1.Stop();
            TuningConfiguration.MotorRotation(4);
            var feedpos = TuningConfiguration.PositionFeedback((byte)ProjectManager.Instance.CurrentProject.CurrentAxis);
            CurrentPos = feedpos - _position;
        }

        /// <summary>
        /// 正转点动
        /// </summary>
        public void F_MouseDown()
        {
            // Same as the reverse jog, but with the forward rotation code.
            _btnstatus = Limitbtn.Positive;
            TuningConfiguration.MotorRotation(2);
            _timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                var feedpos = TuningConfiguration.PositionFeedback((byte)ProjectManager.Instance.CurrentProject.CurrentAxis);
                CurrentPos = feedpos - _position;
                if (_btnstatus == Limitbtn.Reverse)
                {
                    // Each 100 ms tick moves the slider by 10 within 0..100. From 50, five reverse
                    // ticks reach 0, and further ticks leave it there.
                    SlideValue = Math.Max(0, SlideValue - 10);
                }
                if (_btnstatus == Limitbtn.Positive)
                {
                    SlideValue = Math.Min(100, SlideValue + 10);
                }
            }
            catch
            {
                // Any failure while reading feedback stops jogging and clears the enable state,
                // both limits and the position, so setup restarts from ServoOn.
                _timer1.Stop();
                EnableState = false;
                ReverseEnabled = false;
                ForwardEnabled = false;
                ForwardLimit = 0;
                ReverseLimit = 0;
                CurrentPos = 0;

            }

        }


        /// <summary>
        /// 设置行程值
        /// </summary>
        protected virtual void ConfirmCircle()
        {
            LogHelper.Info("circle\n");
            // Sets the manual flag, so the following Return uses ManualConfiguration with
            // CirclValue and ForwardChecked.
            ScheduleConfigItems.IsManual = true;
            TuningConfiguration.SetInterialTrip(CirclValue);
            TuningConfiguration.MoveDirection((byte)ProjectManager.Instance.CurrentProject.CurrentAxis, ForwardChecked);
            Message.Show($"{LanguageManager.Instance.GetResoucesString("行程配置完成！")}\r\n{LanguageManager.Instance.GetResoucesString("配置圈数：")}{CirclValue}{LanguageManager.Instance.GetResoucesString("圈")}");
            TuningConfiguration.WriteCircle(CirclValue);
            // Moves the wizard to step index 1 right after writing the turn count.
            JumpToNext?.Invoke(1);
        }
        /// <summary>
        /// 回到安全位置
        /// </summary>
        protected virtual void Return()
        {
            LogHelper.Info("return safe pos");
            // Refreshes the shared gear ratio that ManualConfiguration divides by.
            TuningConfiguration.gearRatio = TuningConfiguration.ReadGearRatio((byte)ProjectManager.Instance.CurrentProject.CurrentAxis);
            _returnSucceeded = false;
            try
            {
                if (!ScheduleConfigItems.IsManual)
                {
                    JogRunConfiguration();
                }
                else
                {
                    ManualConfiguration();
                    // The flag is cleared after a manual return, so a later Return without a new
                    // ConfirmCircle takes the jog path.
                    ScheduleConfigItems.IsManual = false;
                }
                // Advances only when JudgeCycle succeeds, because failure is reported without
                // throwing.
                if (_returnSucceeded)
                    JumpToNext?.Invoke(1);
            }
            catch
            {
                // Any exception from either path lands here. The return group is locked again and
                // ExitState writes its stop sequence.
                Message.Show(LanguageManager.Instance.GetResoucesString("回归错误，重新配置行程！"));
                GroupSafeEnabled = false;
                ExitState();
            }
        }

        private void ExitState()
        {
            // Does nothing unless the project is running.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                return;
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2105, 0);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, new short[1]);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2101, new short[1]);
            // Blocks the calling thread for about one second between writes. The writes keep this
            // order and spacing.
            System.Threading.Thread.Sleep((int)TimeSpan.FromSeconds(1).TotalMilliseconds);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2107, new short[] { 0x0A00 });
            System.Threading.Thread.Sleep(10);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2112, 2);
        }

        private void JogRunConfiguration()
        {
            byte num = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            TuningConfiguration.InchCycleTimes(num);
            // The stroke is 5% of the distance between the limits. A reverse limit of -2000 and a
            // forward limit of 6000 give 8000 × 0.05 = 400. The direction is forward when the
            // forward limit is the larger one.
            TuningConfiguration.InchStroke(num, Math.Abs(_reverseLimit - _forwardLimit) * 0.05);
            TuningConfiguration.MoveDirection(num, (_forwardLimit > _reverseLimit));
            EnableOperation();
            if (TuningConfiguration.JudgeCycle(num, ref _attstate))
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("成功回归安全位置！"));
                // Only a confirmed return stores the limits, reverse as PN and forward as PP.
                ScheduleConfigItems.PN = ReverseLimit;
                ScheduleConfigItems.PP = ForwardLimit;
                _returnSucceeded = true;
            }
            else
            {
                var errStr = _attstate <= -1 ? TuningConfiguration.GetErrorState(num, _attstate) : "";
                Message.Show($"{LanguageManager.Instance.GetResoucesString("回归错误，重新配置行程！")}\n{errStr}");
                ExitState();
            }
            // Locked whatever the outcome, so another jog-path return needs a new forward limit.
            GroupSafeEnabled = false;
        }

        private void ManualConfiguration()
        {
            byte num = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            TuningConfiguration.InchCycleTimes(num);
            // Turns are converted to counts as 2^26 per turn divided by the gear ratio. 2 turns
            // with a ratio of 65536 give 2 × 1024 = 2048, and the stroke is 2048 × 0.05 = 102.4.
            var totalStroke = CirclValue * (Math.Pow(2, 26) / Servo.Project.Common.TuningConfiguration.gearRatio);
            double stroke = totalStroke * 0.05;
            TuningConfiguration.InchStroke(num, stroke);
            TuningConfiguration.MoveDirection(num, ForwardChecked);
            EnableOperation();
            if (TuningConfiguration.JudgeCycle(num, ref _attstate))
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("成功回归安全位置！"));
                // stroke / 0.05 turns the stroke back into total counts, cast to int. The side in
                // the chosen direction gets that count and the other side gets 0, so a forward
                // move sets PN to 0 and PP to the count.
                ScheduleConfigItems.PN = ForwardChecked ? 0 : (int)(stroke / 0.05);
                ScheduleConfigItems.PP = ForwardChecked ? (int)(stroke / 0.05) : 0;
                _returnSucceeded = true;
            }
            else
            {
                var errStr = _attstate <= -1 ? TuningConfiguration.GetErrorState(num, _attstate) : "";
                Message.Show($"{LanguageManager.Instance.GetResoucesString("回归错误，重新配置行程！")}\n{errStr}");
                ExitState();
            }
            GroupSafeEnabled = false;
            // Unlike the jog path, the manual path also leaves enable mode afterwards.
            TuningConfiguration.EnableMode(false);
        }

        private void EnableOperation()
        {
            byte num = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            // Applies the return speed and acceleration before any motion command. The motion
            // steps run only when the state reports IsBb. The last one is sent only while running
            // and is followed by a one-second blocking wait.
            TuningConfiguration.SpeedSet(num, ReturnSpeed, ReturnAccSpeed);
            if (ProjectManager.Instance.States.Current.IsBb)
            {
                TuningConfiguration.InchMotion(num, 2560);
                TuningConfiguration.InchMotion(num, 1);
                if (ProjectManager.Instance.CurrentProject.IsManualAdjust(num))
                {
                    TuningConfiguration.EnableMode(true);
                    if (ProjectManager.Instance.States.Current.IsRun)
                    {
                        TuningConfiguration.InchMotion(num, 512);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
        }

    }
}
