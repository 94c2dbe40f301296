/*
 * Drives a servo auto-gain tuning dialog as a three-tab flow, using _modeFlag to record how far
 * the user has got. Tab 0 belongs to ConfigModel, whose TabFinished events advance the flow.
 * ParamConfirm writes the tuning choices and saves P0-01/P0-03, then moves to tab 2. StartAdjust
 * runs either instruction-free tuning (value 3) or commanded tuning (value 5): it prepares the
 * drive, then starts a worker thread that polls two status values until the first reads 9 or the
 * run fails. Meanwhile _stateTimer refreshes the displayed values, and _checkTimer waits for
 * _tuneresult to be set, shows it and restores the saved modes. StopAdjust ends a run from the UI
 * side.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Utility;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class AutoGainAdjustViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies PN/PP travel limits, IsManualConfig and TabFinished. InstructionFreeTuning
        /// reads it directly, so it must be assigned before a mode 3 run starts.
        /// </summary>
        public InertiaIdentifyViewModel ConfigModel;

        /// <summary>
        /// Raised after a successful run, and in ParamConfirm when commanded mode fails
        /// JudgeControlAndEnableMode.
        /// </summary>
        public EventHandler CloseForm;

        private Func<string, string> LangTr = LanguageManager.Instance.Tr;
        /// <summary>
        /// Refreshes the status text and tuned values every 200 ms during a run, and stops itself
        /// once _threadFlag is false.
        /// </summary>
        private DispatcherTimer _stateTimer = new DispatcherTimer();

        /// <summary>
        /// Polls _tuneresult every 100 ms and finishes the run on the UI thread once it is
        /// non-empty.
        /// </summary>
        private DispatcherTimer _checkTimer = new DispatcherTimer();

        private Thread _thread;

        /// <summary>
        /// Cleared by failure, success or StopAdjust. It is read by both the worker loop and
        /// _stateTimer.
        /// </summary>
        private bool _threadFlag;

        private int _setModeIndex;

        private int _tuneModeIndex;

        private int _rigidityLevelIndex;

        private int _maxSpeed;

        private bool _paramsEnabled;

        private bool _groupSetEnabled;

        /// <summary>
        /// P0-01 and P0-03 as read at the end of ParamConfirm, handed to ResetControlAndEnableMode
        /// when a run ends or is stopped. It is null until ParamConfirm has run.
        /// </summary>
        private List<ServoParaVal> _enableAndModel;

        private bool _isChecked;

        private string _statesText;

        private string _statesValue;

        private bool _startBtnEnabled;

        /// <summary>
        /// Stays empty while a run is in progress. Any non-empty text is the signal _checkTimer
        /// acts on, after which it is reset to "".
        /// </summary>
        private string _tuneresult;
        /// <summary>
        /// Progress through the tabs: 0 at the start, 1 after TabFinished(0), 2 after
        /// TabFinished(1), 3 after ParamConfirm. TipTabChange checks it.
        /// </summary>
        public int _modeFlag;
        /// <summary>
        /// Must be set by the view before the TabFinished handler, ParamConfirm, CheckTimer_Tick or
        /// StopAdjust run.
        /// </summary>
        public TabControl _TabControl;

        /// <summary>
        /// Set true by ProphaseSetting and false when a run ends or cannot start.
        /// </summary>
        public bool MonitorThread;

        public ObservableCollection<ItemStruct> SetModes { get; set; } = new ObservableCollection<ItemStruct>();

        public ObservableCollection<ItemStruct> TuneModes { get; set; } = new ObservableCollection<ItemStruct>();

        public ObservableCollection<ItemStruct> RigidityLevels { get; set; } = new ObservableCollection<ItemStruct>();

        public ObservableCollection<AutoGainDisplay> TuneValues { get; set; } = new ObservableCollection<AutoGainDisplay>();

        public Visibility ShowMaxSpeed { get; set; }

        public int SetModeIndex
        {
            get
            {
                return this._setModeIndex;
            }
            set
            {
                this._setModeIndex = value;
                this.RaisePropertyChanged("SetModeIndex");
                // An out-of-range index, such as -1, is stored and raised but leaves ShowMaxSpeed
                // unchanged. Index 0 has value 3, giving Visible; index 1 has value 5, giving
                // Collapsed.
                if (_setModeIndex >= 0 && _setModeIndex <= SetModes.Count - 1)
                {
                    int mode = Int32.Parse(SetModes[_setModeIndex].Value.ToString());
                    this.ShowMaxSpeed = mode == 3 ? Visibility.Visible : Visibility.Collapsed;
                    this.RaisePropertyChanged("ShowMaxSpeed");
                }
            }
        }

        public int TuneModeIndex
        {
            get
            {
                return this._tuneModeIndex;
            }
            set
            {
                this._tuneModeIndex = value;
                this.RaisePropertyChanged("TuneModeIndex");
            }
        }

        public int RigidityLevelIndex
        {
            get
            {
                return this._rigidityLevelIndex;
            }
            set
            {
                this._rigidityLevelIndex = value;
                this.RaisePropertyChanged("RigidityLevelIndex");
            }
        }

        public int MaxSpeed
        {
            get
            {
                return this._maxSpeed;
            }
            set
            {
                this._maxSpeed = value;
                this.RaisePropertyChanged("MaxSpeed");
            }
        }

        public bool ParamsEnabled
        {
            get
            {
                return this._paramsEnabled;
            }
            set
            {
                this._paramsEnabled = value;
                base.RaisePropertyChanged("ParamsEnabled");
            }
        }

        public bool GroupSetEnabled
        {
            get { return this._groupSetEnabled; }
            set
            {
                this._groupSetEnabled = value;
                base.RaisePropertyChanged("GroupSetEnabled");
            }
        }

        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        public string StatesText
        {
            get
            {
                return this._statesText;
            }
            set
            {
                this._statesText = value;
                this.RaisePropertyChanged("StatesText");
            }
        }

        public string StatesValue
        {
            get
            {
                return this._statesValue;
            }
            set
            {
                this._statesValue = value;
                this.RaisePropertyChanged("StatesValue");
            }
        }

        public bool StartBtnEnabled
        {
            get
            {
                return this._startBtnEnabled;
            }
            set
            {
                this._startBtnEnabled = value;
                this.RaisePropertyChanged("StartBtnEnabled");
            }
        }

        /// <summary>
        /// Each read of these properties creates a new RelayCommand.
        /// </summary>
        public ICommand ParamConfirmCommand => new RelayCommand(this.ParamConfirm);

        public ICommand StartAdjustCommand => new RelayCommand(this.StartAdjust);

        public ICommand StopAdjustCommand => new RelayCommand(this.StopAdjust);

        /// <summary>
        /// InitSetMode sets SetModeIndex to 0, so SetModes must be filled first. TuneValues gets
        /// one row per name from InitupdatedParaDg, in the same order, and StateTimer_Tick fills
        /// those rows by position.
        /// </summary>
        private AutoGainAdjustViewModel()
        {
            TuningConfiguration.InitStatusInfo();
            this.InitSetMode();
            this.InitTuneMode();
            this.InitRigidityLevel();
            this.StatesText = TuningConfiguration.InitstatusRegDg();
            this.TuneValues.Clear();
            TuningConfiguration.InitupdatedParaDg().ForEach(delegate (string x)
            {
                // When there is no project or no parameter info, GetResoucesString receives null
                // and the row name is x, "_" and whatever that returns.
                RealParaItem paramInfo = ProjectManager.Instance.CurrentProject?.GetParamInfo(x);
                this.TuneValues.Add(new AutoGainDisplay
                {
                    Name = x + "_" + LanguageManager.Instance.GetResoucesString(paramInfo?.Name)
                });
            });
            // The timers are only configured here; the tuning methods start them.
            this._stateTimer.Interval = TimeSpan.FromMilliseconds(200.0);
            this._stateTimer.Tick += this.StateTimer_Tick;
            this._checkTimer.Interval = TimeSpan.FromMilliseconds(100.0);
            this._checkTimer.Tick += this.CheckTimer_Tick;
        }

        /// <summary>
        /// Returns true when moving to targetTab is allowed, and otherwise shows the reason.
        /// Example: targetTab 2 with _modeFlag 1 shows the inertia-setting message and returns
        /// false. Tab 1 or 2 with _modeFlag 0 asks for travel configuration.
        /// </summary>
        private bool TipTabChange(int targetTab)
        {
            string text = string.Empty;
            if (targetTab == 1 && _modeFlag <= 0)
            {
                text = LanguageManager.Instance.GetResoucesString("请配置行程！");
            }
            else if (targetTab == 2 && _modeFlag <= 0)
            {
                text = LanguageManager.Instance.GetResoucesString("请配置行程！");
            }
            else if (targetTab == 2 && _modeFlag <= 0)
            {
                text = LanguageManager.Instance.GetResoucesString("请配置行程！");
            }
            else if (targetTab == 2 && _modeFlag <= 1)
            {
                text = LanguageManager.Instance.GetResoucesString("请进行惯量设定。");
            }
            else if (targetTab == 2 && _modeFlag <= 2)
            {
                text = LanguageManager.Instance.GetResoucesString("请进行整定配置。");
            }

            // Moving to tab 0 is always allowed and restarts the flow: progress resets, the config
            // form is reinitialised and the parameters are locked.
            if (targetTab == 0)
            {
                _modeFlag = 0;
                ConfigModel?.InitFormShow();
                ParamsEnabled = false;
            }

            if (!string.IsNullOrEmpty(text))
            {
                CustomView.Message.Show(text);
            }

            return string.IsNullOrEmpty(text);
        }
        private void InitSetMode()
        {
            this.SetModes.Clear();
            // The values 3 and 5 are the setting-mode codes compared throughout and passed to
            // configuration_setting_mode.
            this.SetModes.Add(new ItemStruct(this.LangTr("无指令整定（不包含惯量辨识)"), 3));
            this.SetModes.Add(new ItemStruct(this.LangTr("有指令整定（不包含惯量辨识)"), 5));
            this.RaisePropertyChanged("SetModes");
            this.SetModeIndex = 0;
        }

        private void InitTuneMode()
        {
            this.TuneModes.Clear();
            // Each item value is its index plus one. InitData and ParamConfirm rely on this to
            // convert between parameter values and indexes.
            this.TuneModes.Add(new ItemStruct(this.LangTr("柔和"), 1));
            this.TuneModes.Add(new ItemStruct(this.LangTr("快速定位"), 2));
            this.TuneModes.Add(new ItemStruct(this.LangTr("快速定位(控制超调)"), 3));
            this.RaisePropertyChanged("TuneModes");
            this.TuneModeIndex = 0;
        }

        private void InitRigidityLevel()
        {
            this.RigidityLevels.Clear();
            // RigidityLevelIndex is not set here, so it keeps its value until InitData reads
            // P2-02.2.
            this.RigidityLevels.Add(new ItemStruct(this.LangTr("同步带"), 1));
            this.RigidityLevels.Add(new ItemStruct(this.LangTr("丝杆"), 2));
            this.RigidityLevels.Add(new ItemStruct(this.LangTr("刚性连接"), 3));
            this.RaisePropertyChanged("RigidityLevels");
        }

        /// <summary>
        /// Does nothing unless a project is running. A parameter value v becomes index v - 1, and
        /// values of 0 or below become 0. Example: P2-02.0 = 3 gives TuneModeIndex 2.
        /// </summary>
        public void InitData()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }

            this.MaxSpeed = TuningConfiguration.MaxSpeed();
            ServoParaVal servoParaVal = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P2-02.0"));
            this.TuneModeIndex = servoParaVal.Value > 0 ? servoParaVal.Value - 1 : 0;
            ServoParaVal servoParaVal2 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P2-02.2"));
            this.RigidityLevelIndex = servoParaVal2.Value > 0 ? servoParaVal2.Value - 1 : 0;
            if (this.ConfigModel != null)
            {
                // The handler runs its work through the dispatcher, so tab and property changes
                // happen on the UI thread. A new handler is attached on each call.
                this.ConfigModel.TabFinished += delegate (object s, IntEventArgs e)
                {
                    (Application.Current)?.Dispatcher.Invoke(() =>
                    {
                        // Value 0 marks the configuration step done and opens tab 1. Value 1 marks
                        // the next step done and unlocks the tuning parameters. Other values are
                        // ignored.
                        if (e.Value == 0)
                        {
                            _modeFlag = 1;
                            _TabControl.SelectedIndex = 1;
                        }
                        else if (e.Value == 1)
                        {
                            _modeFlag = 2;
                            ParamsEnabled = true;

                        }
                    });
                };
            }
        }

        /// <summary>
        /// In commanded mode (5), it first writes 0 to P2-01.0 and calls SoftStart(false). When
        /// JudgeControlAndEnableMode then fails, CloseForm is raised, yet the method still moves on
        /// to tab 2.
        /// </summary>
        private void ParamConfirm()
        {
            if (!ProjectManager.Instance.CurrentProject.IsAllowOperating())
            {
                return;
            }

            // Indexes become item values. Example: rigidity index 1 and tune index 2 are written
            // as 2 and 3.
            TuningConfiguration.SetTuneParas(this.RigidityLevelIndex + 1, this.TuneModeIndex + 1);
            if (Convert.ToInt16(this.SetModes[this.SetModeIndex].Value.ToString()) == 5)
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P2-01.0", 0), false);
                TuningConfiguration.SoftStart(false);
                if (!TuningConfiguration.JudgeControlAndEnableMode())
                {
                    this.CloseForm?.Invoke(this, EventArgs.Empty);
                }
            }

            this._modeFlag = 3;
            this._TabControl.SelectedIndex = 2;
            this.ParamsEnabled = false;
            this.StartBtnEnabled = true;
            // This snapshot is taken after the mode 5 writes above, and must exist before a run so
            // the modes can be restored when it ends or stops.
            this._enableAndModel = ProjectManager.Instance.CurrentProject.ReadParams(new List<ServoParaVal>
        {
            new ServoParaVal("P0-01", 0),
            new ServoParaVal("P0-03", 0)
        });
        }
        /// <summary>
        /// Refused in gantry mode. Both modes also need IsBb to be true; otherwise nothing happens
        /// and no message is shown. Clearing _tuneresult first keeps _checkTimer from acting on a
        /// previous result.
        /// </summary>
        private void StartAdjust()
        {
            if (ProjectManager.Instance.CurrentProject?.IsOpenGate ?? false)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
                return;
            }
            this._tuneresult = "";
            int mode = int.Parse(this.SetModes[this.SetModeIndex].Value.ToString());
            if (mode == 3)
            {
                if (!ProjectManager.Instance.States.Current.IsBb)
                {
                    return;
                }

                this.InstructionFreeTuning();
            }

            if (mode == 5 && ProjectManager.Instance.States.Current.IsBb)
            {
                this.InstructionSetting();
            }
        }
        /// <summary>
        /// Order of steps: lock Start, write MaxSpeed to P2-17, check the self-tuning condition,
        /// start the status timer, write defaults, set limits, set the mode, verify status and
        /// enable, start the check timer, start self-tuning, then launch the worker.
        /// </summary>
        private void InstructionFreeTuning()
        {
            if (!ProjectManager.Instance.CurrentProject.IsAllowOperating())
            {
                return;
            }

            this.ProphaseSetting();
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P2-17", this.MaxSpeed), true);
            if (!TuningConfiguration.ServoSelftuningCondition(axisIndex))
            {
                this.MonitorThread = false;
                this.StartBtnEnabled = true;
                return;
            }

            this._stateTimer.Start();
            // The limits are copied into locals so SetLimit can overwrite them by ref in automatic
            // configuration. Manual configuration uses ConfigModel's values unchanged.
            long negativeLimit = this.ConfigModel.PN;
            long positiveLimit = this.ConfigModel.PP;
            TuningConfiguration.DefaultValWrite(axisIndex, this.IsChecked, isSetting: false);
            if (!this.ConfigModel.IsManualConfig)
            {
                TuningConfiguration.SetLimit(axisIndex, ref negativeLimit, ref positiveLimit);
            }

            short settingMode = Convert.ToInt16(this.SetModes[this.SetModeIndex].Value.ToString());
            TuningConfiguration.configuration_setting_mode(axisIndex, settingMode);
            // On failure JudgeStatus has already shown a message, stopped the motor and state
            // timer and re-enabled Start.
            if (!this.JudgeStatus(true))
            {
                return;
            }

            this._checkTimer.Start();
            TuningConfiguration.SetSelftuningMode(axisIndex, positiveLimit, negativeLimit, this.ConfigModel.IsManualConfig);
            this.DifferentSettingModeConfiguration(settingMode);
        }

        /// <summary>
        /// Mode 3 runs Judge(false) and mode 5 runs Judge(true) on a new thread.
        /// </summary>
        private void DifferentSettingModeConfiguration(int val)
        {
            switch (val)
            {
                case 3:
                    this._thread = new Thread(this.SelftuningModeThree);
                    break;
                case 5:
                    this._thread = new Thread(this.SelftuningModeFive);
                    break;
            }

            this._thread.Start();
        }

        private void SelftuningModeThree()
        {
            // settingstatus false makes AbortorEndSelftuning also undo the soft start, which only
            // mode 3 does.
            this.Judge(false);
        }

        private void SelftuningModeFive()
        {
            this.Judge(true);
        }

        /// <summary>
        /// Runs on the worker thread and polls until the status word reads 9 or _threadFlag is
        /// cleared by StopAdjust or a failure. Only a loop that ends with the flag still set goes
        /// through AbortorEndSelftuning(false, ...), which writes the success text to _tuneresult.
        /// </summary>
        private void Judge(bool settingstatus)
        {
            try
            {
                this._threadFlag = true;
                // Each check sleeps for 1 s, so the status is polled about once a second. A
                // failure inside CheckAutoStatus clears _threadFlag, so the loop exits even when
                // the returned value is not 9.
                while (this.CheckAutoStatus(settingstatus) != 9)
                {
                    if (!this._threadFlag)
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort only clears the flag, so no end-of-run handling follows.
                this._threadFlag = false;
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed read, is logged and ends the run as a
                // failure. _threadFlag is then false, so the success path below is skipped.
                LogHelper.Info($"{ex.Message}{ex.StackTrace}");
                this.AbortorEndSelftuning(true, settingstatus);
            }

            // The flag is still true only when the status reached 9 without a failure or stop.
            if (this._threadFlag)
            {
                this.AbortorEndSelftuning(false, settingstatus);
            }
        }

        /// <summary>
        /// Waits 1 s, then reads two values at 7960. The first value is returned while the second
        /// is above -1 and the first is non-zero. Example: (9, 0) returns 9 and ends Judge's loop.
        /// (0, 0) records the external-operation text. A second value of -1 or lower records
        /// GetErrorState's text.
        /// </summary>
        private int CheckAutoStatus(bool settingstatus)
        {
            Thread.Sleep(1000);
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            var readVals = ProjectManager.Instance.CurrentProject.ReadVals(7960, 2);
            LogHelper.Info($"UF-24:{readVals[0]}  UF-25:{readVals[1]}");
            if (readVals[1] > -1 && readVals[0] != 0)
            {
                return readVals[0];
            }

            this._threadFlag = false;
            // The detail is written before AbortorEndSelftuning, which puts the failure text on
            // the line above it.
            this._tuneresult = ((readVals[0] == 0 && readVals[1] > -1) ? this.LangTr("外部进行整定操作") : TuningConfiguration.GetErrorState(axisIndex, readVals[1]));
            this.AbortorEndSelftuning(true, settingstatus);
            return readVals[0];
        }

        /// <summary>
        /// status true means failure. The motor is always stopped, and only mode 3 (settingstatus
        /// false) undoes the soft start. Writing _tuneresult is what lets _checkTimer finish the
        /// run. Example: detail "X" becomes the failure text, a newline, then "X". On success any
        /// detail is replaced.
        /// </summary>
        private void AbortorEndSelftuning(bool status, bool settingstatus)
        {
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            ProjectManager.Instance.CurrentProject.MotorStop(axisIndex);
            if (!settingstatus)
            {
                TuningConfiguration.SoftStaringServo(writeValue: false);
            }

            LogHelper.Info(status ? "自整定失败" : "自整定成功");
            _tuneresult = (status ? $"{LangTr("自整定失败")}\n{_tuneresult}" : LangTr("自整定成功"));
            this._threadFlag = false;
        }

        /// <summary>
        /// A true result from ReadStatus is a failed entry into setting mode. With state true (mode
        /// 3), a true result from SetServoEnable goes through ErrorStatus and fails, while false
        /// lets tuning go on. With state false (mode 5), it rechecks the enable bit up to three
        /// times, 2 s apart, on the UI thread.
        /// </summary>
        private bool JudgeStatus(bool state)
        {
            LogHelper.Info("判断整定模式与使能状态\n");
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            if (TuningConfiguration.ReadStatus(axisIndex))
            {
                return this.ErrorStatus(isstatus: true);
            }

            if (state)
            {
                return !TuningConfiguration.SetServoEnable(axisIndex) || this.ErrorStatus(isstatus: false);
            }

            int retryCount = 0;
            short servoStatusWord = ProjectManager.Instance.CurrentProject.GetServoStatusWord(axisIndex);
            while (!WordsHelper.BitsRead(servoStatusWord, 2, 1) && retryCount < 3)
            {
                TuningConfiguration.CheckEnableMode(axisIndex);
                retryCount++;
                Thread.Sleep(2000);
                servoStatusWord = ProjectManager.Instance.CurrentProject.GetServoStatusWord(axisIndex);
            }

            // Once three retries have run, it gives up. Example: the bit is seen after the second
            // retry, so retryCount is 2 and it returns true.
            if (retryCount == 3)
            {
                Message.Show(this.LangTr("用户未设置使能，退出自整定！"));
                this.AbortorEndSelftuning(status: true, settingstatus: false);
                // The failure text just written is cleared because the message was already shown
                // here.
                _tuneresult = "";
                _checkTimer.Stop();
                _stateTimer.Stop();
                StartBtnEnabled = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns false so callers can return its result. _checkTimer has not started yet
        /// at either call point, and the failure text left in _tuneresult is cleared by the next
        /// StartAdjust.
        /// </summary>
        private bool ErrorStatus(bool isstatus)
        {
            Message.Show(isstatus ? this.LangTr("整定模式进入失败，请重新配置！") : this.LangTr("使能状态错误，请重新配置！"));
            this.AbortorEndSelftuning(status: true, settingstatus: false);
            this._stateTimer.Stop();
            this.StartBtnEnabled = true;
            return false;
        }

        /// <summary>
        /// Locks the Start button for the duration of the run.
        /// </summary>
        private void ProphaseSetting()
        {
            TuningConfiguration.ReadStatue();
            this.MonitorThread = true;
            this.StartBtnEnabled = false;
        }

        private void InstructionSetting()
        {
            // Raising the flag before _stateTimer starts keeps the timer from stopping itself on a
            // tick that comes before Judge runs.
            this._threadFlag = true;
            this.ProphaseSetting();
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            if (!ProjectManager.Instance.CurrentProject.IsAllowCommandSetting(axisIndex))
            {
                this.MonitorThread = false;
                this.StartBtnEnabled = true;
                return;
            }

            this._stateTimer.Start();
            short settingMode = Convert.ToInt16(this.SetModes[this.SetModeIndex].Value.ToString());
            TuningConfiguration.DefaultValWrite(axisIndex, this.IsChecked, isSetting: true);
            TuningConfiguration.configuration_setting_mode(axisIndex, settingMode);
            if (!JudgeStatus(false))
            {
                return;
            }
            _checkTimer.Start();
            // Waits 200 ms between confirming enable and the F1-07 write just before the worker
            // starts.
            Thread.Sleep(200);
            LogHelper.Info("写入0x100到F1-07");
            ProjectManager.Instance.CurrentProject.WriteSingle(axisIndex, 8455, new ushort[1] { 256 });
            this.DifferentSettingModeConfiguration(settingMode);
        }

        private void StateTimer_Tick(object sender, EventArgs e)
        {
            int index;
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            try
            {
                // If reading the status text throws, the error is ignored and StatesValue keeps
                // its last value.
                StatesValue = TuningConfiguration.UpDataStatusRegDg(axisIndex);
            }
            catch
            {
            }

            TuningConfiguration.ReadStatue();
            List<ServoParaVal> res = TuningConfiguration.UpdataParaDg();
            if (res.Count > 0)
            {
                index = 0;
                // Values are copied by position, so res must match the order of the names from
                // InitupdatedParaDg and must not be longer than TuneValues. Invoke is synchronous,
                // so the captured index still matches the current pass.
                while (index < res.Count)
                {
                    (Application.Current)?.Dispatcher.Invoke(() =>
                    {
                        TuneValues[index].Value = res[index].Value.ToString();
                    });
                    index++;
                }
            }

            // After _threadFlag drops, the timer does one last refresh and then stops.
            if (!this._threadFlag)
            {
                LogHelper.Info("线程停止，定时器关闭\n");
                this._stateTimer.Stop();
            }
        }

        private void CheckTimer_Tick(object sender, EventArgs e)
        {
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            // StopAdjust stops this timer, but the same tick still goes on to check _tuneresult.
            if (ProjectManager.Instance.States.Current.IsError)
            {
                this.StopAdjust();
            }

            if (!(this._tuneresult == ""))
            {
                _checkTimer.Stop();
                this.MonitorThread = false;
                TuningConfiguration.UpdateAndNotify(axisIndex);
                Message.Show(this._tuneresult);
                TuningConfiguration.ResetControlAndEnableMode(axisIndex, this._enableAndModel);
                this.StartBtnEnabled = true;
                _TabControl.SelectedIndex = 0;
                _modeFlag = 0;
                // Only an exact match closes the form. Success stores just the success text, while
                // failure always adds a newline and a detail.
                if (_tuneresult == LangTr("自整定成功"))
                    this.CloseForm?.Invoke(this, EventArgs.Empty);
                _tuneresult = "";
            }
        }

        /// <summary>
        /// Clearing _threadFlag makes Judge leave its loop after the current poll without calling
        /// AbortorEndSelftuning. _tuneresult stays empty, so only the abort message here is shown.
        /// </summary>
        private void StopAdjust()
        {
            if (this._thread != null)
            {
                this._threadFlag = false;
            }

            this._stateTimer.Stop();
            this._checkTimer.Stop();
            byte axisIndex = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            ProjectManager.Instance.CurrentProject.MotorStop(axisIndex);
            // Mode 3 undoes the soft start, as AbortorEndSelftuning does.
            if (Convert.ToInt16(this.SetModes[this.SetModeIndex].Value.ToString()) == 3)
            {
                TuningConfiguration.SoftStaringServo(writeValue: false);
            }

            TuningConfiguration.UpdateAndNotify(axisIndex);
            TuningConfiguration.ResetControlAndEnableMode(axisIndex, this._enableAndModel);
            this._threadFlag = false;
            this.StartBtnEnabled = true;
            Message.Show(this.LangTr("自整定中止"));
            _TabControl.SelectedIndex = 0;
            _modeFlag = 0;
        }

        /// <summary>
        /// The only instance. It is created when the type is first used; DispatcherTimer binds to
        /// that thread's dispatcher, so first use must be on the UI thread.
        /// </summary>
        public static readonly AutoGainAdjustViewModel Instance = new AutoGainAdjustViewModel();
    }
}
