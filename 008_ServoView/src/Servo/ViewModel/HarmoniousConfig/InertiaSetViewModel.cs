/*
 * Runs the inertia step of a servo tuning wizard for the current axis: the user either has the
 * drive identify the inertia or enters it by hand, and the value ends up in drive parameter P0-07.
 * InitInfo and InitData prepare the view. InitData subscribes to the parameter-loaded event, and
 * DisposeData must remove that subscription later. SelectInertiaModel reloads ranges and starting
 * values from the drive whenever the mode or the parameters change. Confirm runs on a pool task,
 * checks conditions, writes speed and gain settings, then starts a thread that polls the drive's
 * tuning state for up to 30 seconds. IsIdentification blocks a second start, and IsEnableChange
 * lets the polling loop be abandoned from outside.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project.Common;
using Servo.Project.Utility;
using ServoView;

namespace Servo.ViewModel.HarmoniousConfig
{
    /// <summary>
    /// 驱动器整定
    /// </summary>
    public class InertiaSetViewModel : BaseViewModel
    {

        #region 统参数配置

        #region 控制参数组=============================================
        /// <summary>
        /// Snapshot of P2-01.0, refreshed from the drive in InertiaIdentification before the tuning
        /// parameters are written.
        /// </summary>
        private ServoParaVal _p2010 = new ServoParaVal("P2-01.0", new short[1]); //战胜阻力增益启用开关。
        #endregion

        #region gtabControl-1-9-2.1 点动参数
               
        /// <summary>
        /// Holds P1-00 as read in InternalInertia, before InertiaIdentification overwrites it with
        /// SpeedGain. UpdataP0_07 writes this snapshot back after a successful identification, so
        /// the drive ends with its earlier speed gain.
        /// </summary>
        private ServoParaVal P1_00 = new ServoParaVal("P1-00", new short[1]);
        #endregion

        /// <summary>
        /// Becomes true only after UpdateInertiaParameters finishes without an exception. The catch
        /// in SelftuningModeOne uses it to decide whether to clear the tip text.
        /// </summary>
        private bool _isSecand;

        /// <summary>
        /// True when InternalInertia found P1-14.0 on and wrote 0 to it; UpdataP0_07 then calls
        /// ReWriteGainSwitch.
        /// </summary>
        private bool _isModifyGainSwitch;
        /// <summary>
        /// 是否点击了惯量辨识
        /// </summary>
        private bool _isIdentification;

        /// <summary>
        /// 报警button
        /// </summary>
        private Servo.BaseTool.Enum.Limitbtn _btnstatus;

        /// <summary>
        /// 计时器
        /// </summary>
        DispatcherTimer _timer1;

        /// <summary>
        /// 整定模式一线程
        /// </summary>
        private System.Threading.Thread _thread;

        /// <summary>
        /// 是否允许执行换挡
        /// </summary>
        bool _isEnableChange;

        #region gtabControl-1-9-2.1 点动参数
        /// <summary>
        /// Inertia shown for editing. In identification mode it is written as P2-18, in manual mode
        /// as P0-07. The Max and Min fields hold the range of whichever parameter the mode uses.
        /// </summary>
        private int _uDInertia;
        private int _uDInertiaMax;
        private int _uDInertiaMin;
        /// <summary>
        /// Last identified or manually set inertia. Its property setter writes to the drive, so
        /// internal refreshes assign this field directly.
        /// </summary>
        private int _uDInertiaResult;

        /// <summary>
        /// Highest jog and identification speed, written as P2-17. The setter refuses 0.
        /// </summary>
        private int _highSpeed;
        /// <summary>
        /// Speed gain written as P1-00 during identification. It is reset to P1-00's default each
        /// time SelectInertiaModel runs.
        /// </summary>
        private int _speedGain;
        private int _speedGainMax;
        private int _speedGainMin;

        #endregion


        /// <summary>
        /// 0 selects identification and 1 selects manual setting, matching the values of the two
        /// items the constructor adds to InertiaModels.
        /// </summary>
        int _inertiaIndex;
        public bool IsIdentification
        {
            get => _isIdentification;
            set
            {
                _isIdentification = value;
                RaisePropertyChanged("IsIdentification");
            }
        }

        /// <summary>
        /// 惯量模式
        /// </summary>
        public ObservableCollection<ItemStruct> InertiaModels
        {
            get => _inertiaModels;
            set
            {
                _inertiaModels = value;
                RaisePropertyChanged("InertiaModels");
            }
        }


        /// <summary>
        /// 龙门侧慣量辨識
        /// </summary>
        public int InertiaIndex
        {
            get => _inertiaIndex;
            set
            {
                _inertiaIndex = value;
                RaisePropertyChanged("InertiaIndex");
                // With no project open, the reload is skipped, so InitInfo can set the index
                // before a connection exists. Otherwise every change rereads limits and values
                // from the drive.
                if (ProjectManager.Instance.CurrentProject is null)
                    return;

                SelectInertiaModel();
            }
        }

        /// <summary>
        /// 是否允许执行
        /// </summary>
        public bool IsEnableChange
        {
            get => _isEnableChange;
            set
            {
                _isEnableChange = value;
                RaisePropertyChanged("IsEnableChange");
            }
        }

        public string InertiaShowTip
        {
            get => _inertiaShowTip;
            set
            {
                _inertiaShowTip = value;
                RaisePropertyChanged("InertiaShowTip");
            }
        }


        #region gtabControl-1-9-2.1 点动参数

        public int UDInertia
        {
            get => _uDInertia;
            set
            {
                _uDInertia = value;
                RaisePropertyChanged("UDInertia");
            }
        }

        public int UDInertiaMax
        {
            get => _uDInertiaMax;
            set
            {
                _uDInertiaMax = value;
                RaisePropertyChanged("UDInertiaMax");
            }
        }

        public int UDInertiaMin
        {
            get => _uDInertiaMin;
            set
            {
                _uDInertiaMin = value;
                RaisePropertyChanged("UDInertiaMin");
            }
        }

        public int HighSpeed
        {
            get => _highSpeed;
            set
            {
                // A speed of 0 is refused with a message and the previous value stays.
                // CheckConfiguration repeats this check before a run.
                if (value == 0)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("最高速度不能为0，请重新设置！"));
                    return;
                }
                _highSpeed = value;
                RaisePropertyChanged("HighSpeed");
            }
        }

        public int SpeedGain
        {
            get => _speedGain;
            set
            {
                _speedGain = value;
                RaisePropertyChanged("SpeedGain");
            }
        }

        public int SpeedGainMax
        {
            get => _speedGainMax;
            set
            {
                _speedGainMax = value;
                RaisePropertyChanged("SpeedGainMax");
            }
        }

        public int SpeedGainMin
        {
            get => _speedGainMin;
            set
            {
                _speedGainMin = value;
                RaisePropertyChanged("SpeedGainMin");
            }
        }
        #endregion
        #region gtabControl-1-9-2.3 辨识结果

        public int UDInertiaResult
        {
            get => _uDInertiaResult;
            set
            {
                _uDInertiaResult = value;
                RaisePropertyChanged("UDInertiaResult");
                // Every assignment through this property writes P0-07 and shows the completion
                // message, which is why UpdataP0_07 sets the backing field instead.
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-07", _uDInertiaResult), true);
                Message.Show(LanguageManager.Instance.GetResoucesString("手动设置完成！"));
            }
        }

        /// <summary>
        /// Auto-properties raise no change notification, so each assignment to these two is
        /// followed by an explicit RaisePropertyChanged.
        /// </summary>
        public Visibility NextVisibility { get; set; } = Visibility.Collapsed;

        public Visibility SpeedGainEnabled { get; set; }


        #endregion

        public InertiaSetViewModel()
        {
            InitcmbInertiaModel();
        }

        string _groupTip;

        private ObservableCollection<ItemStruct> _inertiaModels = new ObservableCollection<ItemStruct>();
        private string _inertiaShowTip = LanguageManager.Instance.GetResoucesString("初始惯量：");

        public string TipMsg
        {
            get => _groupTip;
            set
            {
                _groupTip = value;
                RaisePropertyChanged("TipMsg");
            }
        }


        /// <summary>
        /// 操作启动按钮
        /// </summary>
        public ICommand ComfirmCommand => new RelayCommand(InertiaComfirm);
        /// <summary>
        /// A new RelayCommand is built on every read. NextStep and a completed manual setting both
        /// request wizard step 2 through JumpToNext and ignore its bool result.
        /// </summary>
        public ICommand NextCommand => new RelayCommand(NextStep);

        /// <summary>
        /// Step callback supplied by InitInfo. It stays null until InitInfo runs, hence the
        /// null-conditional calls.
        /// </summary>
        private Func<int, bool> JumpToNext;

        /// <summary>
        /// When greater than 2, a finished identification run shows the Next button.
        /// </summary>
        private int MaxStep;

        public void InitInfo(Func<int, bool> updateIndex, int maxStep)
        {
            JumpToNext = updateIndex;

            MaxStep = maxStep;
            // Resetting to identification mode also reloads limits from the drive if a project is
            // open.
            InertiaIndex = 0;
            NextVisibility = Visibility.Collapsed;
            RaisePropertyChanged(nameof(NextVisibility));
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        public void InitFormShow()
        {
            try
            {
                TipMsg = "";
            }
            catch
            {
                throw;
            }
        }

        public virtual void InitData()
        {
            // Each InitData call adds one handler. DisposeData must be called once per InitData,
            // or ParamsLoaded keeps calling ReLoadParams on this instance.
            ServoEvents.ParamsLoaded += ReLoadParams;
            // Called directly once so the view is filled without waiting for the next
            // ParamsLoaded.
            ReLoadParams(null, null);
            InitFormShow();

            NextVisibility = Visibility.Collapsed;
            RaisePropertyChanged(nameof(NextVisibility));
        }

        public void DisposeData()
        {
            ServoEvents.ParamsLoaded -= ReLoadParams;
        }

        private void ReLoadParams(object s, EventArgs e)
        {
            // Does nothing unless the project reports it is running, since SelectInertiaModel
            // reads and writes the drive.
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
            {
                // Property updates go through the dispatcher, so a call from a worker thread still
                // changes bound values on the UI thread. InitStatusInfo then runs on the calling
                // thread.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    HighSpeed = TuningConfiguration.MaxSpeed();
                    InitFormShow();
                    SelectInertiaModel();
                });
                TuningConfiguration.InitStatusInfo();
            }
        }

        /// <summary>
        /// 初始化龙门侧惯量模式
        /// </summary>
        void InitcmbInertiaModel()
        {
            // Clearing the existing collection keeps the same instance bound. The numbers 0 and 1
            // are the values InertiaIndex is compared against.
            _inertiaModels.Clear();
            InertiaModels.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("惯量辨识"), 0));
            InertiaModels.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("手动设定"), 1));
            RaisePropertyChanged("InertiaModels");
        }

        /// <summary>
        /// 选择不同的龙门侧惯量模式
        /// </summary>
        void SelectInertiaModel()
        {
            // Writes the fixed value 11780 to P2-18's Modbus address on this axis. It then reads
            // one word at address 7945 and converts it as signed or unsigned according to P2-18's
            // IsUnsigned flag.
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            var p2018 = ProjectManager.Instance.CurrentProject.GetParamInfo("P2-18");
            var p0007 = ProjectManager.Instance.CurrentProject.GetParamInfo("P0-07");
            var p1_00 = ProjectManager.Instance.CurrentProject.GetParamInfo("P1-00");
            ProjectManager.Instance.CurrentProject.WriteSingle(axis, (ushort)11780, p2018.ModbusAddress);
            var p0007Data = Servo.BaseTool.Tools.WordsHelper.TypeConversion(
                ProjectManager.Instance.CurrentProject.ReadVals(axis, (ushort)7945, (ushort)1)[0], p2018.IsUnsigned);

            //惯量辨识
            if (InertiaIndex != 1)
            {
                // Identification mode (any index but 1): the edit range is P2-18's, and the start
                // value is the word just read.
                UDInertiaMax = (int)p2018.Max;
                UDInertiaMin = (int)p2018.Min;
                InertiaShowTip = LanguageManager.Instance.GetResoucesString("初始惯量：");
                var udInertia = ProjectManager.Instance.CurrentProject.GetParamVal(axis, "P0-07");
                UDInertia = p0007Data;
            }
            else
            {
                // Manual mode: the range comes from P0-07. The value is the project's P0-07 unless
                // that is 0, in which case the read word is used; for example, P0-07 = 0 and a
                // read word of 250 give UDInertia 250.
                UDInertiaMax = (int)p0007.Max;
                UDInertiaMin = (int)p0007.Min;
                InertiaShowTip = LanguageManager.Instance.GetResoucesString("惯量设定：");
                var udInertia = ProjectManager.Instance.CurrentProject.GetParamVal(axis, "P0-07");
                UDInertia = udInertia.Value != 0 ? udInertia.Value : p0007Data;
            }
            SpeedGainMax = (int)p1_00.Max;
            SpeedGainMin = (int)p1_00.Min;
            // Speed gain starts at P1-00's default on every reload, not at the drive's current
            // value. The gain field is visible only in identification mode.
            SpeedGain = p1_00.DefaultValue;

            SpeedGainEnabled = _inertiaIndex != 1 ? Visibility.Visible : Visibility.Collapsed;
            RaisePropertyChanged("SpeedGainEnabled");
        }

        /// <summary>
        /// 执行龙门侧惯量辨识指令
        /// </summary>
        void InertiaComfirm()
        {
            // The work runs on a pool thread, so the drive I/O below does not occupy the UI
            // thread. Tip updates are marshalled back through the dispatcher.
            Task.Factory.StartNew(() =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    TipMsg = LanguageManager.Instance.GetResoucesString("惯量识别条件判定中");
                });

                //执行惯量识别-LMC
                if (IsIdentification) return;
                // Reached only when no identification is in progress.
                InternalInertia();
            });
        }

        void InternalInertia()
        {
            // Marks the run as busy before any check, so a second confirm returns early in
            // InertiaComfirm.
            IsIdentification = true;
            _isSecand = false;
            // CheckConfiguration returns true when the run must not start.
            if (CheckConfiguration())
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    TipMsg = LanguageManager.Instance.GetResoucesString("条件判定失败");
                });
                IsIdentification = false;
                return;
            }

            _isModifyGainSwitch = false;
            // If the gain switch P1-14.0 is on, it is set to 0 for the run, and the flag tells
            // UpdataP0_07 to restore it afterwards.
            var gainswitch = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P1-14.0"));
            if (gainswitch.Value != 0)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("增益切换功能开关处于打开状态，不能进行惯量辨识。\r\n点击确定后将自动关闭，并于惯量推定结束后，重新打开。"));
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P1-14.0", 0), false);
                _isModifyGainSwitch = true;
            }
            // P2-17 is written here in both modes. Identification writes it again together with
            // its other settings.
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P2-17", HighSpeed));
            // Read before InertiaIdentification writes SpeedGain to P1-00, so this holds the
            // drive's earlier gain.
            P1_00 = ProjectManager.Instance.CurrentProject.ReadParam(P1_00);
            if (InertiaIndex == 0)
            {
                try
                {
                    InertiaIdentification();
                }
                catch (Exception)
                {
                    // The busy flag is cleared before rethrowing so that a later confirm can start
                    // again.
                    IsIdentification = false;
                    throw;
                }
            }
            // For identification, the worker thread owns the busy flag. It is cleared here only
            // when no thread was started or the thread has already ended; otherwise the finally
            // block in SelftuningModeOne clears it.
            if (InertiaIndex != 1)
            {
                if (_thread == null || !_thread.IsAlive)
                    IsIdentification = false;
                return;
            }

            // Manual mode writes the entered value directly as P0-07, then moves the wizard to
            // step 2.
            ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P0-07", UDInertia));

            Message.Show(LanguageManager.Instance.GetResoucesString("手动设置完成！"));
            IsIdentification = false;
            TipMsg = LanguageManager.Instance.GetResoucesString("手动设置完成！");
            JumpToNext?.Invoke(2);
        }

        void NextStep()
        {
            JumpToNext?.Invoke(2);
        }

        /// <summary>
        /// Returns true to block the run in gantry mode, with a maximum speed of 0, or when
        /// IsAllowOperating refuses. Each case clears IsIdentification.
        /// </summary>
        bool CheckConfiguration()
        {
            var curPro = ProjectManager.Instance.CurrentProject;
            if (curPro?.IsOpenGate == true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
                IsIdentification = false;
                return true;
            }
            if (HighSpeed == 0)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("最高速度不能为0，请重新设置！"));
                IsIdentification = false;
                return true;
            }
            if (!curPro.IsAllowOperating())
            {
                IsIdentification = false;
                return true;
            }
            return false;
        }

        void InertiaIdentification()
        {
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            Application.Current?.Dispatcher.Invoke(() =>
            {
                TipMsg = LanguageManager.Instance.GetResoucesString("配置整定条件");
            });
            // If the self-tuning preconditions fail, nothing is written to the drive.
            if (!TuningConfiguration.ServoSelftuningCondition(axis))
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    TipMsg = LanguageManager.Instance.GetResoucesString("配置整定条件失败");
                });
                IsIdentification = false;
                return;
            }
            _p2010 = ProjectManager.Instance.CurrentProject.ReadParam(_p2010);  //战胜阻力增益启用开关
            // Identification settings go in one batch: P2-17 from HighSpeed, the starting inertia
            // P2-18 from UDInertia, and P1-00 from SpeedGain.
            ProjectManager.Instance.CurrentProject.WriteParams(new List<ServoParaVal>() {
                new ServoParaVal("P2-17", HighSpeed),//最高点动/惯量辨识速度
                new ServoParaVal("P2-18", UDInertia),
                new ServoParaVal("P1-00", SpeedGain)
            });
            // Unless manual mode is set in ScheduleConfigItems, SetLimit fills its PN and PP
            // fields through ref before SetSelftuningMode receives them.
            if (!ScheduleConfigItems.IsManual)
            {
                TuningConfiguration.SetLimit(axis, ref ScheduleConfigItems.PN, ref ScheduleConfigItems.PP);
            }
            Application.Current?.Dispatcher.Invoke(() =>
            {
                TipMsg = LanguageManager.Instance.GetResoucesString("惯量辨识中");
            });
            StartInertiaIdentification();

        }

        void StartInertiaIdentification()
        {
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            // Switches the drive into inertia self-tuning, then pauses 100 ms before the status
            // check and again before starting, spacing the commands out.
            TuningConfiguration.configuration_setting_mode(axis, (short)SelfTuningMode.Inertia);
            Thread.Sleep(100);
            if (!JudgeStatus())
            {
                InitFormShow();
                return;
            }
            Thread.Sleep(100);
            TuningConfiguration.SetSelftuningMode(axis, ScheduleConfigItems.PP, ScheduleConfigItems.PN, ScheduleConfigItems.IsManual);
            // Polling runs on its own thread. InternalInertia checks this field's IsAlive to
            // decide who clears IsIdentification.
            _thread = new Thread(SelftuningModeOne);
            _thread.Start();

        }

        bool JudgeStatus()
        {
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            // ReadStatus and SetServoEnable each return true on failure. Either failure shows a
            // message, stops the motor and returns false.
            LogHelper.Info("判断整定模式与使能状态\n");
            // 判断当前状态是否可以进入整定模式
            if (TuningConfiguration.ReadStatus(axis)) return ErrorStatus(true);

            //伺服使能
            if (TuningConfiguration.SetServoEnable(axis)) return ErrorStatus(false);
            return true;
        }

        bool ErrorStatus(bool isstatus)
        {
            Message.Show(isstatus ? LanguageManager.Instance.GetResoucesString("辨识状态进入失败，请重新配置！") : LanguageManager.Instance.GetResoucesString("使能状态错误，请重新配置！"));
            IsIdentification = false;
            // Stops the motor and clears IsEnableChange, which also makes any running poll loop in
            // SelftuningModeOne break.
            AbortorEndSelftuning(true, false);
            return false;
        }

        void AbortorEndSelftuning(bool status, bool settingstatus)
        {
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            // Stops the axis in every case; status only selects the log text.
            ProjectManager.Instance.CurrentProject.MotorStop(axis);
            LogHelper.Info(status ? "自整定失败" : "自整定成功");
            IsEnableChange = false;
        }

        /// <summary>
        /// 执行整定模式1
        /// </summary>
        protected virtual void SelftuningModeOne()
        {
            var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            try
            {
                // IsEnableChange is the run's keep-going flag; AbortorEndSelftuning clearing it
                // makes the loop break.
                IsEnableChange = true;
                LogHelper.Info("start while");
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var lastErr = 0;    //调谐ERROR情况
                var mode = 0;
                var estate = 0;
                // Polls IIDAndAATState without delay until one of these happens: the small-range
                // identification completes, 30 seconds pass, the mode turns nonzero, or the error
                // code goes negative.
                while ((estate != (int)SelfTuningState.SmallOperationCompleted)//小范围辨识完成
                      && stopwatch.ElapsedMilliseconds <= 30000 && mode == 0 && lastErr >= 0)
                {
                    // As assigned here, res[0] is the error code, res[1] the tuning state and
                    // res[2] the mode.
                    var res = TuningConfiguration.IIDAndAATState(axis);
                    estate = res[1];
                    lastErr = res[0];
                    mode = res[2];
                    // ServoAndBreakNotDone with mode 0 ends polling early, and the checks below
                    // then judge the last values read.
                    if ((estate == (int)SelfTuningState.ServoAndBreakNotDone && mode == 0))
                    {
                        break;
                    }

                    if (!IsEnableChange)
                    {
                        LogHelper.Info("break retry");
                        break;
                    }
                }
                stopwatch.Stop();

                // Timeout is judged from the stopped stopwatch. A loop that exits at 30001 ms
                // takes this branch, stops the motor and returns before the success check. Error
                // text is added only for a negative error code.
                if (stopwatch.ElapsedMilliseconds > 30000)
                {

                    string message = lastErr <= -1 ? TuningConfiguration.GetErrorState(axis, lastErr) : "";
                    Message.Show(
                        $"{LanguageManager.Instance.GetResoucesString("惯量推定超时。")}\n{message}");
                    IsIdentification = false;
                    _isSecand = false;
                    ProjectManager.Instance.CurrentProject.MotorStop(axis);
                    InitFormShow();
                    return;
                }
                // A state of 0 with mode 0 is reported as tuning started from outside. Otherwise,
                // a negative error code adds the drive's error text. There is no return here, so
                // the motor stop below still runs.
                if (estate == 0 || mode != 0 || lastErr <= -1)
                {
                    var messages = estate == 0 && mode == 0 ? LanguageManager.Instance.GetResoucesString("外部进行整定操作") :
                        lastErr <= -1 ? TuningConfiguration.GetErrorState(axis, lastErr) : "";
                    Message.Show(
                        $"{LanguageManager.Instance.GetResoucesString("惯量推定失败，请重新配置行程！")}\n{messages}");
                    IsIdentification = false;
                    _isSecand = false;
                    InitFormShow();
                }
                ProjectManager.Instance.CurrentProject.MotorStop(axis);
                // Parameters are updated only for mode 0 together with the completed state.
                if (mode == 0 && estate == (int)SelfTuningState.SmallOperationCompleted)
                {
                    LogHelper.Info("success,update07");
                    UpdateInertiaParameters();
                }
                // Next is shown after any exit that is not a timeout when the wizard has more than
                // two steps, whether or not identification succeeded.
                if (MaxStep > 2)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NextVisibility = Visibility.Visible;
                        RaisePropertyChanged(nameof(NextVisibility));


                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info($"{ex.Message}\n{ex.StackTrace}");
                // An exception after a successful parameter update clears the tip text.
                // IsEnableChange is reset either way.
                if (_isSecand)
                {
                    InitFormShow();
                }
                IsEnableChange = false;
            }
            finally
            {
                // Clearing the flag in finally makes the busy flag drop whenever this thread ends,
                // which InternalInertia relies on.
                IsIdentification = false;
            }
        }

        /// <summary>
        /// 惯量辨识成功改写P0-07 P1-00 
        /// </summary>
        void UpdateInertiaParameters()
        {
            try
            {
                var axis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
                // Exceptions from UpdataP0_07 are swallowed, which leaves _isSecand false.
                UpdataP0_07();
                _isSecand = true;
            }
            catch
            {

            }
        }

        void UpdataP0_07()
        {
            IsIdentification = false;
            // Restores the P1-00 value read in InternalInertia before SpeedGain was written. It
            // then reads P0-07 from the drive as the identified inertia.
            ProjectManager.Instance.CurrentProject.WriteSingle(P1_00);
            var p0_07 = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P0-07"));
            LogHelper.Info("read P0-07,ready!");
            Message.Show($"{LanguageManager.Instance.GetResoucesString("惯量辨识成功!")}\r\n{LanguageManager.Instance.GetResoucesString("惯量值为：")}{p0_07.Value}");

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Sets the backing field directly so the UDInertiaResult setter neither writes
                // P0-07 again nor shows its manual-set message.
                _uDInertiaResult = p0_07.Value;
                RaisePropertyChanged("UDInertiaResult");
                TipMsg = LanguageManager.Instance.GetResoucesString("惯量辨识成功!");
            });
            if (_isModifyGainSwitch)
            {
                ReWriteGainSwitch();
            }
        }
        void ReWriteGainSwitch()
        {
            // Writes the value that GetParamVal returns for P1-14.0 back to the drive. It is
            // called only when InternalInertia had switched the gain switch off.
            var p1_14_0 = ProjectManager.Instance.CurrentProject.GetParamVal("P1-14.0");
            ProjectManager.Instance.CurrentProject.WriteSingle(p1_14_0, false);
        }
    }
    #endregion
}
