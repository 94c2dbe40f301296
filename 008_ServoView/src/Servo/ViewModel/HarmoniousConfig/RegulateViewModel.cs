/*
 * Drives a servo gain self-tuning wizard step: the user picks a setting mode (3 runs without a
 * command, 5 with one), a tune mode and a rigidity level, and these are written to the drive
 * before tuning starts on a background task. During tuning, a worker thread polls the drive's
 * progress word once a second until it reads 9 or the run fails. Two UI timers run alongside it:
 * one refreshes the status text and parameter rows, the other waits for `_tuneresult` to become
 * non-empty and then shows the outcome. `_threadFlag` and `_tuneresult` are the state that the
 * task, the poll thread, both timers and `StopAdjust` share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Utility;
using CustomView;
using Message = CustomView.Message;
using ServoView;
using ServoView.ViewModel.Tools;

namespace Servo.ViewModel.HarmoniousConfig;

public class RegulateViewModel : BaseViewModel
{
    #region AutoTune

    private readonly Func<string, string> LangTr = str => LanguageManager.Instance.Tr(str);
    /// <summary>
    /// Refreshes the displayed status and gain rows every 200 ms once tuning starts, and stops
    /// itself after `_threadFlag` is cleared.
    /// </summary>
    private DispatcherTimer _stateTimer = new();
    private DispatcherTimer _checkTimer = new();
    private Thread _thread;
    /// <summary>
    /// Set while a tuning run is active. Clearing it ends the `Judge` loop, makes the state timer
    /// stop, and suppresses the success report in `Judge`.
    /// </summary>
    private bool _threadFlag;
    private int _setModeIndex;
    private int _tuneModeIndex;
    private int _rigidityLevelIndex;
    private int _maxSpeed;
    private bool _paramsEnabled;
    private bool _groupSetEnabled;
    private List<ServoParaVal> _enableAndModel;
    private bool _isChecked;
    private string _statesText;
    private string _statesValue;
    private bool _startBtnEnabled;
    /// <summary>
    /// An empty string means no outcome yet. `AbortorEndSelftuning` fills it, and `CheckTimer_Tick`
    /// reacts to it becoming non-empty.
    /// </summary>
    private string _tuneresult;
    private ushort _locationWidth;
    /// <summary>
    /// Created from the P5-00 value in `RegulateSet` and disposed when tuning ends, fails or is
    /// stopped. The null-conditional calls cover runs where `RegulateSet` never created it.
    /// </summary>
    private BackUpParamsHelper BackUpParams;
    /// <summary>
    /// True from `ProphaseSetting` until the check timer sees a result, or until a start-up check
    /// fails.
    /// </summary>
    public bool MonitorThread = false;
    private readonly StringBuilder _output = new();
    /// <summary>
    /// Raised on every `StartBtnEnabled` assignment, even when the value does not change.
    /// </summary>
    public EventHandler<bool> IsStarted;
    public ObservableCollection<ItemStruct> SetModes { get; set; } = [];
    public ObservableCollection<ItemStruct> TuneModes { get; set; } = [];
    public ObservableCollection<ItemStruct> RigidityLevels { get; set; } = [];
    public ObservableCollection<AutoGainDisplay> TuneValues { get; set; } = [];

    /// <summary>
    /// Supplied by the constructor's caller. It receives the page index to move to: 4 after
    /// `RegulateSet`, 3 after `ParamConfirm`.
    /// </summary>
    private Func<int, bool> JumpToNext;
    public Visibility ShowMaxSpeed { get; set; }

    /// <summary>
    /// Besides storing the index, this shows the max-speed field only when the selected item's
    /// value is 3, the mode that writes `MaxSpeed` to P2-17.
    /// </summary>
    public int SetModeIndex
    {
        get => _setModeIndex;
        set
        {
            _setModeIndex = value;
            RaisePropertyChanged("SetModeIndex");
            // The guard lets a cleared selection of -1, or an index past the list, be stored
            // without parsing an item.
            if (_setModeIndex < 0 || _setModeIndex > SetModes.Count - 1) return;
            int index = int.Parse(SetModes[_setModeIndex].Value.ToString());
            ShowMaxSpeed = index == 3 ? Visibility.Visible : Visibility.Collapsed;
            RaisePropertyChanged("ShowMaxSpeed");
        }
    }
    public int TuneModeIndex
    {
        get => _tuneModeIndex;
        set
        {
            _tuneModeIndex = value;
            RaisePropertyChanged("TuneModeIndex");
        }
    }
    public int RigidityLevelIndex
    {
        get => _rigidityLevelIndex;
        set
        {
            _rigidityLevelIndex = value;
            RaisePropertyChanged("RigidityLevelIndex");
        }
    }
    public int MaxSpeed
    {
        get => _maxSpeed;
        set
        {
            _maxSpeed = value;
            RaisePropertyChanged("MaxSpeed");
        }
    }
    public bool ParamsEnabled
    {
        get => _paramsEnabled;
        set
        {
            _paramsEnabled = value;
            RaisePropertyChanged("ParamsEnabled");
        }
    }
    public bool GroupSetEnabled
    {
        get => _groupSetEnabled;
        set
        {
            _groupSetEnabled = value;
            RaisePropertyChanged("GroupSetEnabled");
        }
    }
    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            _isChecked = value;
            RaisePropertyChanged("IsChecked");
        }
    }
    public string StatesText
    {
        get => _statesText;
        set
        {
            _statesText = value;
            RaisePropertyChanged("StatesText");
        }
    }
    public string StatesValue
    {
        get => _statesValue;
        set
        {
            _statesValue = value;
            RaisePropertyChanged("StatesValue");
        }
    }
    /// <summary>
    /// `StartBtnEnabled` is set from worker threads as well as UI commands, so `IsStarted` handlers
    /// may run off the UI thread.
    /// </summary>
    public bool StartBtnEnabled
    {
        get => _startBtnEnabled;
        set
        {
            _startBtnEnabled = value;
            RaisePropertyChanged("StartBtnEnabled");
            IsStarted?.Invoke(this, value);
        }
    }
    public ushort LocationWidth
    {
        get => _locationWidth;
        set
        {
            _locationWidth = value;
            RaisePropertyChanged("LocationWidth");
        }
    }

    public ICommand ParamConfirmCommand => new RelayCommand(ParamConfirm);
    public ICommand RegulateSetCommand => new RelayCommand(RegulateSet);
    public ICommand StartAdjustCommand => new RelayCommand(StartAdjust);
    public ICommand StopAdjustCommand => new RelayCommand(StopAdjust);



    /// <summary>
    /// The timers are only configured here. The tuning paths start them, and `StopAdjust` or the
    /// timers' own checks stop them.
    /// </summary>
    public RegulateViewModel(Func<int, bool> updateIndex)
    {
        JumpToNext = updateIndex;
        TuningConfiguration.InitStatusInfo();
        InitSetMode();
        InitTuneMode();
        InitRigidityLevel();
        _stateTimer.Interval = TimeSpan.FromMilliseconds(200);
        _stateTimer.Tick += StateTimer_Tick;
        _checkTimer.Interval = TimeSpan.FromMilliseconds(100);
        _checkTimer.Tick += CheckTimer_Tick;
    }

    private void InitSetMode()
    {
        SetModes.Clear();
        // Item values 3 and 5 choose the branch in `StartAdjust` and the poll thread in
        // `DifferentSettingModeConfiguration`.
        SetModes.Add(new ItemStruct(LangTr("无指令整定（不包含惯量辨识)"), 3));
        SetModes.Add(new ItemStruct(LangTr("有指令整定（不包含惯量辨识)"), 5));
        RaisePropertyChanged("SetModes");
        SetModeIndex = 0;
    }
    private void InitTuneMode()
    {
        TuneModes.Clear();
        // Values 1 to 3 are the index plus one. `InitData` reads P2-02.0 back by subtracting one,
        // and `ParamConfirm` writes `TuneModeIndex + 1`.
        TuneModes.Add(new ItemStruct(LangTr("柔和"), 1));
        TuneModes.Add(new ItemStruct(LangTr("快速定位"), 2));
        TuneModes.Add(new ItemStruct(LangTr("快速定位(控制超调)"), 3));
        RaisePropertyChanged("TuneModes");
        TuneModeIndex = 0;
    }

    private void InitRigidityLevel()
    {
        RigidityLevels.Clear();
        // Same index-plus-one mapping as the tune modes, paired with P2-02.2 in `InitData` and the
        // first argument of `SetTuneParas`.
        RigidityLevels.Add(new ItemStruct(LangTr("同步带"), 1));
        RigidityLevels.Add(new ItemStruct(LangTr("丝杆"), 2));
        RigidityLevels.Add(new ItemStruct(LangTr("刚性连接"), 3));
        RaisePropertyChanged("RigidityLevels");
    }

    public void InitData()
    {
        if (ProjectManager.Instance.CurrentProject == null) return;
        LocationWidth = 7;
        StatesText = TuningConfiguration.InitstatusRegDg();
        TuneValues.Clear();
        // Builds one `AutoGainDisplay` row per parameter name through `ls`. The state timer later
        // updates these rows by position.
        TuningConfiguration.InitupdatedParaDg().ForEach(ls);
        // The parameter rows and status text are built even offline. The drive readings below need
        // a running project.
        if (ProjectManager.Instance.CurrentProject?.IsRunning != true) return;
        MaxSpeed = TuningConfiguration.MaxSpeed();
        var levelStructA = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P2-02.0"));
        // Example: a P2-02.0 value of 2 selects index 1, the second tune mode (value 2). A value
        // of 0 or less falls back to index 0.
        TuneModeIndex = levelStructA.Value > 0 ? levelStructA.Value - 1 : 0;
        var levelStructB = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P2-02.2"));
        RigidityLevelIndex = levelStructB.Value > 0 ? levelStructB.Value - 1 : 0;
    }

    /// <summary>
    /// Keeps the current P5-00 value in a backup helper before writing `LocationWidth` to the
    /// drive, then advances to page 4 whether or not the project is running.
    /// </summary>
    void RegulateSet()
    {
        if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
        {
            var yuan = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P5-00"));
            BackUpParams = new BackUpParamsHelper(yuan);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x0500, LocationWidth);
        }
        JumpToNext?.Invoke(4);
    }

    /// <summary>
    /// Commits the chosen parameters, then records P0-01 and P0-03 in `_enableAndModel` so
    /// `ResetControlAndEnableMode` can restore them after tuning ends or is stopped.
    /// </summary>
    private void ParamConfirm()
    {
        if (!ProjectManager.Instance.CurrentProject.IsAllowOperating()) return;
        // Only mode 5 must pass the control and enable mode check first. Mode 3 skips it.
        if (Convert.ToInt16(SetModes[SetModeIndex].Value.ToString()) == 5 && !TuningConfiguration.JudgeControlAndEnableMode()) return;
        TuningConfiguration.SetTuneParas(RigidityLevelIndex + 1, TuneModeIndex + 1);
        ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P2-01.0", 0), false);
        ParamsEnabled = false;
        StartBtnEnabled = true;
        _enableAndModel = ProjectManager.Instance.CurrentProject.ReadParams([new ServoParaVal("P0-01", 0), new ServoParaVal("P0-03", 0)]);
        JumpToNext?.Invoke(3);
    }

    /// <summary>
    ///start button，清空上一次的状态
    /// </summary>
    private void StartAdjust()
    {
        // A project that reports `IsOpenGate` is rejected with a message before any state is
        // cleared.
        if (ProjectManager.Instance.CurrentProject?.IsOpenGate == true)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("龙门下暂不支持该功能"));
            return;
        }
        _tuneresult = "";
        // Clearing `_tuneresult` first keeps a previous run's outcome from being picked up by the
        // check timer. Modes other than 3 or 5, or a drive not in the `IsBb` state, start nothing.
        int settingmode = int.Parse(SetModes[_setModeIndex].Value.ToString());
        switch (settingmode)
        {
            case 3:
                if (!ProjectManager.Instance.States.Current.IsBb)
                    return;
                // The tuning sequence runs on a task because it sleeps and waits on drive I/O.
                Task.Factory.StartNew(() =>
                        {
                            InstructionFreeTuning();
                        }
                    );
                break;
            case 5:
                if (!ProjectManager.Instance.States.Current.IsBb)
                    return;
                Task.Factory.StartNew(() =>
                    {
                        InstructionSetting();
                    }
                );
                break;
        }
    }

    /// <summary>
    /// Order matters: the allow check and the start-up state come first, then the P2-17 speed
    /// write, the self-tuning condition, the defaults and limits, the mode configuration, the
    /// enable check, and the selftuning mode write. Only after all of these does the poll thread
    /// start.
    /// </summary>
    private void InstructionFreeTuning()
    {
        _threadFlag = true;
        if (!ProjectManager.Instance.CurrentProject.IsAllowOperating())
        {
            _threadFlag = false;
            return;
        }
        ProphaseSetting();
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("P2-17", MaxSpeed), true);
        if (!TuningConfiguration.ServoSelftuningCondition(currentaxis))
        {
            _threadFlag = false;
            MonitorThread = false;
            StartBtnEnabled = true;
            return;
        }
        _stateTimer.Start();
        TuningConfiguration.DefaultValWrite(currentaxis, IsChecked, false);
        // In automatic limit mode, `SetLimit` fills `PN` and `PP` by reference, and
        // `SetSelftuningMode` then uses them. In manual mode, the stored values are used as they
        // are.
        if (!ScheduleConfigItems.IsManual)
            TuningConfiguration.SetLimit(currentaxis, ref ScheduleConfigItems.PN, ref ScheduleConfigItems.PP);
        short settingmode = Convert.ToInt16(SetModes[SetModeIndex].Value.ToString());
        TuningConfiguration.configuration_setting_mode(currentaxis, settingmode);
        if (!JudgeStatus(true))
        {
            _threadFlag = false;
            return;
        }
        _checkTimer.Start();
        TuningConfiguration.SetSelftuningMode(currentaxis, ScheduleConfigItems.PP, ScheduleConfigItems.PN, ScheduleConfigItems.IsManual);
        DifferentSettingModeConfiguration(settingmode);
    }

    /// <summary>
    /// Mode 3 polls with `settingstatus` false and mode 5 with true. The thread is created on every
    /// run and is started without being joined.
    /// </summary>
    private void DifferentSettingModeConfiguration(int val)
    {
        switch (val)
        {
            case 3:
                _thread = new Thread(SelftuningModeThree);
                break;
            case 5:
                _thread = new Thread(SelftuningModeFive);
                break;
        }
        _thread.Start();
    }

    private void SelftuningModeThree() => Judge(false);

    private void SelftuningModeFive() => Judge(true);

    /// <summary>
    /// Loops until `CheckAutoStatus` returns progress 9 or the flag is cleared, either by
    /// `CheckAutoStatus` on failure or by `StopAdjust`. An unexpected exception is reported as a
    /// failure.
    /// </summary>
    private void Judge(bool settingstatus)
    {
        try
        {
            _threadFlag = true;
            while (CheckAutoStatus(settingstatus) != 9)
            {
                if (!_threadFlag)
                    break;
            }
        }
        catch (ThreadAbortException e)
        {
            _threadFlag = false;
            LogHelper.Info($"{e.Message}{e.StackTrace}");
        }
        catch (Exception e)
        {
            LogHelper.Info($"{e.Message}{e.StackTrace}");
            _threadFlag = false;
            AbortorEndSelftuning(true, settingstatus);
        }
        // This runs only when the loop ended with progress 9 and the flag still set. It marks the
        // result as success and stops the motor.
        if (_threadFlag)
            AbortorEndSelftuning(false, settingstatus);
    }

    //获取状态
    private int CheckAutoStatus(bool settingstatus)
    {
        // The one-second sleep paces the loop in `Judge`, so each iteration is one drive read.
        Thread.Sleep(1000);
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        short[] values = ProjectManager.Instance.CurrentProject.ReadVals((ushort)0x1F18, (ushort)2);
        LogHelper.Info($"UF-24:{values[0]}  UF-25:{values[1]}");
        // Still in progress while the second value is -1 or more and the first is non-zero.
        // Example: 4 and 0 returns 4 and the loop continues.
        if (values[1] > -1 && values[0] != 0) return values[0];
        _threadFlag = false;
        // A first value of 0 with a valid second value gets its own message. A second value below
        // -1's range (negative) is turned into an error description for this axis.
        _tuneresult = values[0] == 0 && values[1] > -1 ? LangTr("外部进行整定操作") : TuningConfiguration.GetErrorState(currentaxis, values[1]);
        // Failure is finished here; with the flag cleared, Judge does not report success after it.
        AbortorEndSelftuning(true, settingstatus);
        return values[0];
    }

    /// <summary>
    /// `status` true means failure. Every path stops the motor and fills `_tuneresult`, which is
    /// the signal `CheckTimer_Tick` waits for.
    /// </summary>
    private void AbortorEndSelftuning(bool status, bool settingstatus)
    {
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        ProjectManager.Instance.CurrentProject.MotorStop(currentaxis);
        LogHelper.Info(!status ? "自整定成功" : "自整定失败");
        // On failure, any detail already in `_tuneresult` is kept on a second line under the
        // failure heading.
        _tuneresult = status ? $"{LangTr("自整定失败")}\n{_tuneresult}" : LangTr("自整定成功");
        _threadFlag = false;
        BackUpParams?.Dispose();
    }

    /// <summary>
    /// `state` true is the path without a command, where the drive is enabled by `SetServoEnable`.
    /// `state` false waits for the user to enable the drive. A return of true means tuning may
    /// continue.
    /// </summary>
    private bool JudgeStatus(bool state)
    {
        LogHelper.Info("判断整定模式与使能状态\n");
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        if (TuningConfiguration.ReadStatus(currentaxis)) return ErrorStatus(true);
        // SetServoEnable returns false once the drive is enabled, so a successful enable returns
        // true and the caller continues. A failed enable reports an enable-state error and returns
        // false.
        if (state) return !TuningConfiguration.SetServoEnable(currentaxis) || ErrorStatus(false);
        int count = 0;
        short status = ProjectManager.Instance.CurrentProject.GetServoStatusWord(currentaxis);
        // Re-reads the status word every 2 s, calling `CheckEnableMode` each time, for up to three
        // attempts, until bit 2 is read as set.
        while (!WordsHelper.BitsRead(status, 2, 1) && count < 3)
        {
            TuningConfiguration.CheckEnableMode(currentaxis);
            count++;
            Thread.Sleep(2000);
            status = ProjectManager.Instance.CurrentProject.GetServoStatusWord(currentaxis);
        }
        // Example: the bit found set after one wait leaves `count` at 1, so the method returns
        // true. Three unsuccessful waits leave `count` at 3, which is the failure path.
        if (count != 3)
            return true;
        Message.Show(LangTr("用户未设置使能，退出自整定！"));
        AbortorEndSelftuning(true, false);
        // Clears the failure text that `AbortorEndSelftuning` just wrote. The message above is the
        // only report, and the check timer is stopped directly.
        _tuneresult = "";
        _checkTimer.Stop();
        _stateTimer.Stop();
        StartBtnEnabled = true;
        return false;
    }
    /// <summary>
    /// Shows the mode-entry or enable-state message, ends the run as failed and re-enables start.
    /// It always returns false so callers can return it directly.
    /// </summary>
    private bool ErrorStatus(bool isstatus)
    {
        Message.Show(isstatus ? LangTr("整定模式进入失败，请重新配置！") : LangTr("使能状态错误，请重新配置！"));
        AbortorEndSelftuning(true, false);
        _stateTimer.Stop();
        StartBtnEnabled = true;
        return false;
    }

    /// <summary>
    /// Called at the start of both tuning paths to disable the start button and mark monitoring
    /// active.
    /// </summary>
    private void ProphaseSetting()
    {
        StartBtnEnabled = false;
        MonitorThread = true;
        TuningConfiguration.ReadStatue();
    }

    // 带指令的整定
    private void InstructionSetting()
    {
        _threadFlag = true;
        ProphaseSetting();
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        // Mode 5 differs from mode 3: no max-speed write, `DefaultValWrite` gets true, the enable
        // check waits for the user, and a value is written to 0x2107 before polling starts.
        if (!ProjectManager.Instance.CurrentProject.IsAllowCommandSetting(currentaxis)) { _threadFlag = false; MonitorThread = false; StartBtnEnabled = true; return; }
        // 启动定时器
        _stateTimer.Start();
        short settingmode = Convert.ToInt16(SetModes[SetModeIndex].Value.ToString());
        TuningConfiguration.DefaultValWrite(currentaxis, IsChecked, true);
        TuningConfiguration.configuration_setting_mode(currentaxis, settingmode);
        // `JudgeStatus(false)` handles its own timers and messages on failure, so only the flag is
        // reset here.
        if (!JudgeStatus(false)) { _threadFlag = false; return; }
        _checkTimer.Start();
        // The short pause separates the enable check from the write below.
        Thread.Sleep(200);
        LogHelper.Info("写入0x100到F1-07");
        ProjectManager.Instance.CurrentProject.WriteSingle(currentaxis, (ushort)0x2107, new ushort[] { 256 });// 写入F1-07 0x100 
        DifferentSettingModeConfiguration(settingmode);
    }

    //定时器，读取硬件返回的反馈值
    void StateTimer_Tick(object sender, EventArgs e)
    {
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        // A failed status read is ignored, so the parameter refresh still runs on this tick.
        try
        {
            StatesValue = TuningConfiguration.UpDataStatusRegDg(currentaxis);
        }
        catch { }
        TuningConfiguration.ReadStatue();
        List<ServoParaVal> res = TuningConfiguration.UpdataParaDg();
        if (res.Count > 0)
        {
            for (int i = 0; i < res.Count; i++)
            {
                // `Invoke` is synchronous, so each row is updated before `i` advances. Rows and
                // results are paired by position, and the bounds check skips extra results.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    if (i >= 0 && i < TuneValues.Count)
                        TuneValues[i].Value = res[i].Value.ToString();
                });
            }
        }
        // The timer stops only after one more refresh, so the final drive values are still shown.
        if (!_threadFlag)
        {
            //线程结束之后，定时器也要结束，防止UI数据还在刷新
            LogHelper.Info($"线程停止，定时器关闭\n");
            _stateTimer.Stop();
        }
    }
    //定时器，检查调整结果（成功 or 失败）
    void CheckTimer_Tick(object sender, EventArgs e)
    {
        var currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        // A drive error during tuning aborts through `StopAdjust`, which also stops this timer.
        if (ProjectManager.Instance.States.Current.IsError) StopAdjust();
        // Returns until a result text appears. Then the outcome is shown once and the saved
        // control and enable mode is restored.
        if (_tuneresult == "") return;
        _checkTimer.Stop();
        MonitorThread = false;
        TuningConfiguration.UpdateAndNotify(currentaxis);
        Message.Show(_tuneresult);
        // `_enableAndModel` is only set by `ParamConfirm`. Without it, the restore receives null.
        TuningConfiguration.ResetControlAndEnableMode(currentaxis, _enableAndModel);
        StartBtnEnabled = true;
        StatesValue = _tuneresult;
        // A success text is left in place, while a failure text is cleared for the next run.
        if (_tuneresult == LangTr("自整定成功")) return;
        _tuneresult = "";
    }


    /// <summary>
    /// Can be called by the user or by the check timer on a drive error. Clearing the flag ends the
    /// poll loop, and the motor is stopped and the mode restored immediately.
    /// </summary>
    private void StopAdjust()
    {
        _threadFlag = false;
        _stateTimer.Stop();
        _checkTimer.Stop();
        byte currentaxis = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
        ProjectManager.Instance.CurrentProject.MotorStop(currentaxis);
        Convert.ToInt16(SetModes[SetModeIndex].Value.ToString());
        TuningConfiguration.UpdateAndNotify(currentaxis);
        TuningConfiguration.ResetControlAndEnableMode(currentaxis, _enableAndModel);
        StartBtnEnabled = true;
        Message.Show(LangTr("自整定中止"));
        StatesValue = LangTr("自整定中止");
        BackUpParams?.Dispose();
    }

    /// <summary>
    /// Adds one display row for parameter `x`. The label is the code plus "_" plus the localized
    /// parameter name.
    /// </summary>
    private void ls(string x)
    {
        var info = ProjectManager.Instance.CurrentProject?.GetParamInfo(x);
        AutoGainDisplay model = new()
        {
            Name = x + "_" + LanguageManager.Instance.GetResoucesString(info?.Name)
        };
        // P0-07 entries show the drive's display value, while every other parameter starts from
        // its default value.
        if (info?.SerialNumber?.StartsWith("P0-07") == true)
            model.Value = info.ShowValue;
        else
            model.Value = info.DefaultValue.ToString();
        TuneValues.Add(model);
    }
    #endregion
}

/// <summary>
/// One row of the gain table, whose `Value` the state timer overwrites on each tick.
/// </summary>
public class AutoGainDisplay : BaseViewModel
{
    private string _name;
    private string _val;
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged("Name");
        }
    }

    public string Value
    {
        get
        {
            return _val;
        }
        set
        {
            // Only real changes are logged with the old and new value, but change notification is
            // raised on every assignment.
            if (_val != value)
            {
                LogHelper.Info($"Name:{Name}--- B:{_val}---N:{value}");
            }
            _val = value;
            RaisePropertyChanged("Value");
        }
    }
}
