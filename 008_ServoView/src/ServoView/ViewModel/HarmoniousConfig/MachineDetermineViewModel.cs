/*
 * Drives a dialog that sets up and runs a mechanical characteristic frequency sweep on the current
 * servo axis. It builds the sample-interval choices and amplitude limits from the connected
 * device. Each change of interval recomputes the highest allowed stop frequency and the total
 * sampling time. InitData binds a shared MechanicalProConfig and restores the signal-source choice
 * from it. The Enable command copies the UI values into that config, writes temporary parameters
 * and arms the drive, and the Run command then sweeps on a background task and raises CloseEvent.
 * InitHistoryConfig and RestoreHistoryConfig save and write back the two parameters that Enable
 * sets to zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using Servo.ViewModel.OscillogramConfig;

namespace ServoView.ViewModel.HarmoniousConfig
{
    /// <summary>
    /// One shared instance is created through the static Inatance field. The UI is expected to call
    /// InitData before using the Enable or Run commands.
    /// </summary>
    public class MachineDetermineViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned by InitData. UiToData, Enable, Run and ResetForClose all dereference it, so
        /// InitData must run before any of them.
        /// </summary>
        public MechanicalProConfig Config;
        /// <summary>
        /// Invoked from the continuation of Run's background task, so handlers run off the UI
        /// thread. The argument is true only when that task finished without an exception.
        /// </summary>
        public EventHandler<BoolEventArgs> CloseEvent;

        #region Parameter Service
        /// <summary>
        /// Holds the interval choices. InitSampleInterval replaces the whole collection, but
        /// InitData clears and refills the existing one in place.
        /// </summary>
        private ObservableCollection<ItemStruct> _sampleInverts;

        public ObservableCollection<ItemStruct> SampleInverts
        {
            get { return _sampleInverts; }
            set
            {
                _sampleInverts = value;
                RaisePropertyChanged("SampleInverts");
            }
        }

        private ObservableCollection<ItemStruct> _axis;
        private ItemStruct _selectedSample;
        /// <summary>
        /// Holds 3 for rpm or 5 for %. It is set only by ConfigSignUnit and is copied into
        /// Config.SignalUnit by UiToData and GetVal.
        /// </summary>
        private short _signUnit;
        /// <summary>
        /// 采样间隔
        /// </summary>
        public ItemStruct SelectedSample
        {
            get { return _selectedSample; }
            set
            {
                _selectedSample = value;
                RaisePropertyChanged("SelectedSample");
                // A null selection, for example while a binding clears the list, skips the
                // recalculation and leaves the old limits in place.
                if (_selectedSample is null) return;
                // The item's Value is the interval itself, so a selection of "4" gives interval 4.
                // That number feeds both SetMaxStopFreq and SetTotalTime.
                var interval = (int)_selectedSample.Value;
                SetMaxStopFreq(interval);
                SetTotalTime(interval);
            }
        }

        public ObservableCollection<ItemStruct> Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
                RaisePropertyChanged("Axis");
            }
        }

        /// <summary>
        /// Decides which backing field SignValue and SignMax read from. Only ConfigSignUnit changes
        /// it, and it compares it by exact string against "rpm".
        /// </summary>
        public string SignUnitTxt { get; set; } = "rpm";

        /// <summary>
        /// Acts as a lower bound that SetMaxStopFreq applies to the interval. InitData resets it to
        /// 1 and may raise it to a power of two for DL6 devices.
        /// </summary>
        short _minCalcFreq = 1;

        private short _stopFreq;
        private short _stopFreqMax;
        private short _stopFreqMin;

        /// <summary>
        /// SetMaxStopFreq keeps this in the range 1 to StopFreqMax. UiToData copies it into
        /// Config.StopFreq, and Run drops any result frequencies above that value.
        /// </summary>
        public short StopFreq
        {
            get
            {
                return _stopFreq;

            }
            set
            {
                _stopFreq = value;
                RaisePropertyChanged("StopFreq");
            }
        }
        public short StopFreqMax
        {
            get
            {
                return _stopFreqMax;
            }
            set
            {
                _stopFreqMax = value;
                RaisePropertyChanged("StopFreqMax");
            }
        }
        public short StopFreqMin
        {
            get
            {
                return _stopFreqMin;
            }
            set
            {
                _stopFreqMin = value;
                RaisePropertyChanged("StopFreqMin");
            }
        }

        /// <summary>
        /// Keeps one amplitude for rpm (default 100) and one for % (default 30), so switching units
        /// does not overwrite the other unit's value.
        /// </summary>
        double _signValue = 100;
        double _signValue2 = 30;

        /// <summary>
        /// Reads and writes the field that belongs to the active unit. UiToData later truncates the
        /// value to a short amplitude.
        /// </summary>
        public double SignValue
        {
            get
            {
                if (SignUnitTxt == "rpm")
                {
                    return _signValue;
                }
                else
                {
                    return _signValue2;
                }
            }
            set
            {
                if (SignUnitTxt == "rpm")
                {
                    _signValue = value;
                }
                else
                {
                    _signValue2 = value;
                }
                RaisePropertyChanged("SignValue");
            }
        }

        /// <summary>
        /// InitAmplitude fills these. The rpm limit comes from the axis's maximum speed, and the %
        /// limit is fixed at 500.
        /// </summary>
        double _signMax;
        double _signMax2;
        double _signMin;

        public double SignMax
        {
            get
            {
                if (SignUnitTxt == "rpm")
                {
                    return _signMax;
                }
                else
                {
                    return _signMax2;
                }
            }
            set
            {
                _signMax = value;
                RaisePropertyChanged("SignMax");
            }
        }
        public double SignMin
        {
            get
            {
                return _signMin;
            }
            set
            {
                _signMin = value;
                RaisePropertyChanged("SignMin");
            }
        }

        private double _totalTime;

        /// <summary>
        /// Filled by SetTotalTime. UiToData truncates it to a short when writing Config.TotalTime.
        /// </summary>
        public double TotalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                _totalTime = value;
                RaisePropertyChanged("TotalTime");
            }
        }
        

        /// <summary>
        /// These are plain auto-properties that raise no change notification themselves, so every
        /// assignment is followed by an explicit RaisePropertyChanged.
        /// </summary>
        public bool IsRunEnabled { get; set; } = false;
        public bool IsConditionEnable { get; set; } = true;

        private bool _speed = true;
        private bool _electricity = false;
        private bool _machineProp = false;
        private bool _enableState = false;
        public bool BtnEnabled { get; set; } = true;

        /// <summary>
        /// Setting this true switches the unit to rpm. Setting it false leaves the unit as it was,
        /// because only a true value calls ConfigSignUnit.
        /// </summary>
        public bool Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
                if (value)
                {
                    ConfigSignUnit(true);
                }
                RaisePropertyChanged("Speed");
            }
        }

        /// <summary>
        /// Setting this true switches the unit to %. GetVal uses this flag to choose mode 2 and its
        /// sample channels over the mechanical-property ones.
        /// </summary>
        public bool Electricity
        {
            get
            {
                return _electricity;
            }
            set
            {
                _electricity = value;
                if (value)
                {
                    ConfigSignUnit(false);
                }
                RaisePropertyChanged("Electricity");
            }
        }

        /// <summary>
        /// Setting this true also switches the unit to %. When Electricity is false in % mode,
        /// GetVal falls back to mode 3.
        /// </summary>
        public bool MachineProp
        {
            get
            {
                return _machineProp;
            }
            set
            {
                _machineProp = value;
                if (value)
                {
                    ConfigSignUnit(false);
                }
                RaisePropertyChanged("MachineProp");
            }
        }
        /// <summary>
        /// Becomes true when Enable arms the sweep. ResetForClose checks it to decide whether
        /// Config.Reset is needed.
        /// </summary>
        public bool EnableState
        {
            get
            {
                return _enableState;
            }
            set
            {
                _enableState = value;
                RaisePropertyChanged("EnableState");
            }
        }



        #endregion

        #region Command
        /// <summary>
        /// Each read of this property returns a new RelayCommand with no CanExecute, so enabling is
        /// driven only by the bound flags.
        /// </summary>
        public ICommand RunCommand
        {
            get { return new RelayCommand(Run); }
        }


        public ICommand EnableCommand
        {
            get { return new RelayCommand(Enable); }
        }


        #endregion

        #region Implementation
        /// <summary>
        /// Runs once, for the static instance. The ParamsLoaded handler rebuilds the lists through
        /// the dispatcher, because the collections are bound to the UI. If Application.Current is
        /// null, the handler does nothing.
        /// </summary>
        private MachineDetermineViewModel()
        {
            InitSampleInterval();
            InitAmplitude();
            ServoEvents.ParamsLoaded += (_, _) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    InitSampleInterval();
                    InitAmplitude();
                });
            };
        }

        private Action _delFunc;

        /// <summary>
        /// Resets the button states, stops any running oscillogram and stores the config. It
        /// selects the current axis and restores the signal-source flags from Config. On a running
        /// DL6 device it also rebuilds the interval list before recomputing the limits.
        /// </summary>
        public void InitData(ref MechanicalProConfig config, Action clearFunc)
        {
            IsConditionEnable = true;
            IsRunEnabled = false;
            BtnEnabled = true;
            EnableState = false;
            RaisePropertyChanged("BtnEnabled");
            RaisePropertyChanged("IsConditionEnable");
            RaisePropertyChanged("IsRunEnabled");
            RaisePropertyChanged("EnableState");
            _delFunc = clearFunc;

            if (ConOscillogramViewModel.Instance.IsStarted)
            {
                ConOscillogramViewModel.Instance.IsStarted = false;
                ConOscillogramViewModel.Instance.Stop();
            }
            Config = config;

            //初始化通道
            if (ProjectManager.Instance.CurrentProject != null)
            {
                // The list holds only the current axis and is labelled from one, so axis 0 appears
                // as "Axis1" with value 0.
                var axisAdd = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
                Axis = new ObservableCollection<ItemStruct>() { new ItemStruct($"Axis{axisAdd + 1}", (short)axisAdd) };
            }

            //初始化信号源和信号源单位
            Electricity = false;
            MachineProp = false;
            // All three flags are cleared first, and clearing a flag leaves the unit unchanged.
            // Only the single flag set below can then switch the unit.
            Speed = false;

            // This mirrors GetVal in reverse. Unit 5 with Mode 2 restores Electricity and Mode 3
            // restores MachineProp, while any other unit restores Speed only for Mode 5. If none
            // match, all three flags stay false.
            if (Config.SignalUnit == 5) // %
            {
                Electricity = Config.Mode == 2;
                MachineProp = Config.Mode == 3;
            }
            else
            {
                Speed = Config.Mode == 5;
            }

            RaisePropertyChanged("IsConditionEnable");
            RaisePropertyChanged("IsRunEnabled");

            _minCalcFreq = 1; //设置最小计算频率
            if (ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsDL6 == true && (ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
            {
                // Reads one value from the device. Only values 0 to 4 are accepted and turned into
                // 2 raised to that power, so a value of 3 gives a minimum interval of 8.
                var vals = ProjectManager.Instance.CurrentProject.ReadVals(3627, 1);
                if (vals[0] >= 0 && vals[0] <= 4)
                {
                    _minCalcFreq = (short)Math.Pow(2, vals[0]);

                    var rmp = 1; //最小rpm
                    // Remembers the current interval so it can be selected again after the list is
                    // rebuilt.
                    var interval = (int)_selectedSample.Value;

                    List<int> freqs = new List<int> { rmp }; //初始化列表 最小rpm
                    int naturalFreq = ProjectManager.Instance.CurrentProject.DeviceInfo.NaturalFrequency;
                    int r = rmp + 1;
                    if (naturalFreq > 0)
                    {
                        // Starts from 1 and adds each divisor r of naturalFreq from 2 upward while
                        // naturalFreq / r is at least 50, up to 10 entries. For 1000 this gives 1,
                        // 2, 4, 5, 8, 10, 20.
                        while (freqs.Count < 10 && naturalFreq / r >= 50)
                        {
                            if (naturalFreq % r == 0 && r >= rmp)
                            {
                                freqs.Add(r);
                            }
                            r++;
                        }
                    }

                    SampleInverts.Clear();
                    // If the old interval is not in the new list, index stays 0 and the first
                    // entry is selected.
                    var index = 0;
                    for (int i = 0; i < freqs.Count; i++)
                    {
                        SampleInverts.Add(new ItemStruct(freqs[i].ToString(), freqs[i]));
                        if (freqs[i] == interval)
                        {
                            index = i;
                        }
                    }

                    if (index < SampleInverts.Count)
                    {
                        // Going through the property setter recomputes the stop frequency and
                        // total time for the chosen entry.
                        SelectedSample = SampleInverts[index];
                    }
                }
            }

            // No selection exists when the constructor ran without a project, so the limits are
            // left untouched.
            if (_selectedSample is null)
            {
                return;
            }
            var interval2 = (int)_selectedSample.Value;
            SetMaxStopFreq(interval2);
            SetTotalTime(interval2);
        }

        /// <summary>
        /// 初始化采样周期
        /// </summary>
        private void InitSampleInterval()
        {
            // Without a project, SampleInverts is left as it is, which is null if no project
            // existed when the instance was first created.
            if (ProjectManager.Instance.CurrentProject == null) return;
            var list = new List<ItemStruct>();

            DeviceInfo deviceInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
            // The branches are tested in order and the first match decides the list. Each list is
            // fixed except the DS5C2-kind one, which is computed from the natural frequency.
            if (deviceInfo.Servoseries < 51 && deviceInfo.SerialNo == 49)
            {
                //1 kHz 下的频率
                list.Add(new ItemStruct("1", 1));
                list.Add(new ItemStruct("2", 2));
                list.Add(new ItemStruct("4", 4));
                list.Add(new ItemStruct("8", 8));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("20", 20));
                list.Add(new ItemStruct("40", 40));
                list.Add(new ItemStruct("80", 80));
            }
            else if (deviceInfo.Servoseries == 54 && deviceInfo.SerialNo == 49 || deviceInfo.Servoseries == 59 && deviceInfo.SerialNo == 49)
            {
                //2 kHz 下的频率
                list.Add(new ItemStruct("6", 6));
                list.Add(new ItemStruct("9", 9));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("18", 18));
                list.Add(new ItemStruct("36", 36));
                list.Add(new ItemStruct("60", 60));
                list.Add(new ItemStruct("90", 90));
                list.Add(new ItemStruct("180", 180));
                list.Add(new ItemStruct("360", 360));
            }
            else if ((deviceInfo.Servoseries == 60 || deviceInfo.Servoseries == 1) &&
                     Convert.ToInt16(deviceInfo.Firmversion, 16) >= 14225)
            {
                list.Add(new ItemStruct("1", 1));
                list.Add(new ItemStruct("2", 2));
                list.Add(new ItemStruct("3", 3));
                list.Add(new ItemStruct("4", 4));
                list.Add(new ItemStruct("6", 6));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("15", 15));
                list.Add(new ItemStruct("30", 30));
                list.Add(new ItemStruct("60", 60));
                list.Add(new ItemStruct("100", 100));
                list.Add(new ItemStruct("150", 150));
                list.Add(new ItemStruct("300", 300));
            }
            else if (deviceInfo.Servoseries == 61 && deviceInfo.SerialNo == 49)
            {
                list.Add(new ItemStruct("1", 1));
                list.Add(new ItemStruct("2", 2));
                list.Add(new ItemStruct("4", 4));
                list.Add(new ItemStruct("5", 5));
                list.Add(new ItemStruct("20", 20));
                list.Add(new ItemStruct("40", 40));
                list.Add(new ItemStruct("50", 50));
                list.Add(new ItemStruct("100", 100));
                list.Add(new ItemStruct("200", 200));
            }
            else if (deviceInfo.IsDS5C2OfTheSameKind)
            {
                // Uses the same divisor rule as InitData. If an exception occurs, it is logged and
                // the list keeps whatever entries were added before it.
                try
                {
                    //初始化列表 最小1rpm
                    List<int> freqs = new List<int> { 1 };
                    int naturalFreq = deviceInfo.NaturalFrequency;
                    int r = 2;
                    if (naturalFreq > 0)
                    {
                        while (freqs.Count < 10 && naturalFreq / r >= 50)
                        {
                            if (naturalFreq % r == 0)
                            {
                                freqs.Add(r);
                            }
                            r++;
                        }
                    }

                    for (int i = 0; i < freqs.Count; i++)
                    {
                        list.Add(new ItemStruct(freqs[i].ToString(), freqs[i]));
                    }
                }
                catch (Exception exception)
                {
                    LogHelper.Error(exception);
                }
            }
            else if (deviceInfo.IsDS5C1_)
            {
                list.Add(new ItemStruct("1", 1));
                list.Add(new ItemStruct("2", 2));
                list.Add(new ItemStruct("3", 3));
                list.Add(new ItemStruct("4", 4));
                list.Add(new ItemStruct("6", 6));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("15", 15));
                list.Add(new ItemStruct("30", 30));
                list.Add(new ItemStruct("60", 60));
                list.Add(new ItemStruct("100", 100));
                list.Add(new ItemStruct("150", 150));
                list.Add(new ItemStruct("300", 300));
            }
            else if (deviceInfo.Servoseries == 64 && deviceInfo.SerialNo == 49)
            {
                list.Add(new ItemStruct("6", 6));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("15", 15));
                list.Add(new ItemStruct("30", 30));
                list.Add(new ItemStruct("60", 60));
                list.Add(new ItemStruct("100", 100));
                list.Add(new ItemStruct("150", 150));
                list.Add(new ItemStruct("300", 300));
            }
            else
            {
                list.Add(new ItemStruct("1", 1));
                list.Add(new ItemStruct("2", 2));
                list.Add(new ItemStruct("3", 3));
                list.Add(new ItemStruct("4", 4));
                list.Add(new ItemStruct("6", 6));
                list.Add(new ItemStruct("9", 9));
                list.Add(new ItemStruct("10", 10));
                list.Add(new ItemStruct("18", 18));
                list.Add(new ItemStruct("36", 36));
                list.Add(new ItemStruct("60", 60));
                list.Add(new ItemStruct("90", 90));
                list.Add(new ItemStruct("180", 180));
                list.Add(new ItemStruct("360", 360));
            }

            // An empty list leaves the previous choices and selection in place. Otherwise the
            // first entry is selected, which triggers the limit recalculation.
            if (list is { Count: > 0 })
            {
                SampleInverts = new ObservableCollection<ItemStruct>(list);
                SelectedSample = SampleInverts.First();
            }
        }

        /// <summary>
        /// Raises the interval to _minCalcFreq before dividing. On DS5C2-kind and DS5L2 devices the
        /// limit is NaturalFrequency / interval / 2 with no cap, and on other devices the same half
        /// is capped at 2000. For example, 16000 with interval 2 gives 8000 / 2 = 4000, which is
        /// capped to 2000. All division is integer division.
        /// </summary>
        private void SetMaxStopFreq(int interval)
        {
            DeviceInfo devInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
            if (interval < _minCalcFreq)
            {
                interval = _minCalcFreq;
            }
            int maxAmongFreq;
            if (devInfo.IsDS5C2OfTheSameKind || devInfo.IsDS5L2)
            {
                //最大间谐波次数：采样信号中的最大频率是采样频率的一半
                maxAmongFreq = devInfo.NaturalFrequency / interval / 2;
            }
            else
            {
                //最大间谐波次数：采样信号中的最大频率是采样频率的一半
                maxAmongFreq = devInfo.NaturalFrequency / interval;
                //2000：最大间谐波截止频率不超过2000 rpm
                maxAmongFreq = maxAmongFreq / 2 > 2000 ? 2000 : maxAmongFreq / 2;
            }

            StopFreqMax = (short)maxAmongFreq;
            // A previously chosen stop frequency is kept only while it is positive and within the
            // new maximum. Otherwise it snaps to the maximum.
            if (_stopFreq > 0 && _stopFreq <= StopFreqMax)
            {
                StopFreq = _stopFreq;
            }
            else
            {
                StopFreq = (short)maxAmongFreq;
            }
        }

        /// <summary>
        /// Divides the sample count by NaturalFrequency / 1000 / interval and floors the result.
        /// DS5C2-kind devices use 8192 samples and others use 4096. For example, 16000 with
        /// interval 4 gives 16000 / 1000 / 4 = 4, so 4096 / 4 = 1024.
        /// </summary>
        private void SetTotalTime(int interval)
        {
            DeviceInfo devInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
            int totalTime;
            if (devInfo.IsDS5C2OfTheSameKind)
            {
                //采样数8192
                totalTime = (int)Math.Floor(8192 / (devInfo.NaturalFrequency / 1000.0 / interval));
            }
            else
            {
                //采样数4096
                totalTime = (int)Math.Floor(4096 / (devInfo.NaturalFrequency / 1000.0 / interval));
            }

            TotalTime = totalTime;
        }

        /// <summary>
        /// 配置显示单位
        /// </summary>
        /// <param name="isSpeed"></param>
        private void ConfigSignUnit(bool isSpeed)
        {
            if (isSpeed)
            {
                SignUnitTxt = "rpm";
                _signUnit = 3;
            }
            else
            {
                SignUnitTxt = "%";
                _signUnit = 5;
            }

            RaisePropertyChanged("SignUnitTxt");
            RaisePropertyChanged("SignValue");
            RaisePropertyChanged("SignMax");
            RaisePropertyChanged("SignMin");
        }

        /// <summary>
        /// Runs only when a project with device info exists. The rpm limit is read from the device
        /// for the current axis.
        /// </summary>
        private void InitAmplitude()
        {
            if (ProjectManager.Instance.CurrentProject?.DeviceInfo is null) return;
            ServoAxis servoAxis = ProjectManager.Instance.CurrentProject.CurrentAxis;
            _signMax = ProjectManager.Instance.CurrentProject.ReadCurrentMaxSpeed(servoAxis);
            _signMax2 = 500;
        }

        /// <summary>
        /// The register write, button lockout and task start all happen on the calling thread. The
        /// sweep itself runs on a worker thread, reporting progress 0 and 100 through
        /// ProcessChanged.
        /// </summary>
        private void Run()
        {
            var isOk = true;
            try
            {
                var axle = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
                ProjectManager.Instance.CurrentProject.WriteSingle(axle, 0x210E, 6);
                BtnEnabled = false;
                RaisePropertyChanged("BtnEnabled");
                IsConditionEnable = false;
                RaisePropertyChanged("IsConditionEnable");
                IsRunEnabled = false;
                RaisePropertyChanged("IsRunEnabled");
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ServoEvents.ProcessChanged?.Invoke(null, new IntEventArgs(0));
                        IsRunEnabled = false;
                        ProjectManager.Instance.SetCheckState(false);
                        // The sweep fills Config.SamplingData, and DataProcess then works on that
                        // data as the current curve.
                        Config.StartSweepFreq(axle, Config.SamplingData, true, null);
                        Config.DataProcess(true, MechanicalProConfig.CurveDataHandle.NowCurve);
                        // Keeps only the frequencies at or below the configured stop frequency.
                        Config.SamplingData.Frequence = Config.SamplingData.Frequence
                            .Where(x => x <= Config.StopFreq).ToList();
                    }
                    finally
                    {
                        // This runs even if the sweep throws, so the check state and the buttons
                        // are always restored. IsConditionEnable is left false.
                        ProjectManager.Instance.SetCheckState(true);
                        IsRunEnabled = true;
                        BtnEnabled = true;
                        RaisePropertyChanged("BtnEnabled");
                        ServoEvents.ProcessChanged?.Invoke(null, new IntEventArgs(100));
                    }
                }).ContinueWith(x => CloseEvent?.Invoke(null, new BoolEventArgs(isOk && x.Exception == null)));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                isOk = false;
                throw;
            }
        }

        /// <summary>
        /// Acts as a toggle. When the current state reports not running, it clears data through the
        /// callback, copies the UI values into Config, writes the temporary parameters and arms the
        /// sweep. Otherwise it disarms and resets Config.
        /// </summary>
        private void Enable()
        {
            if (ProjectManager.Instance.States.Current.IsRun == false)
            {
                EnableState = true;
                _delFunc?.Invoke();
                UiToData();
                Config.ClearData();
                _p.ShortsValue = new short[] { 100 };
                ProjectManager.Instance.CurrentProject.WriteSingle(_p, false);//修改 P8-23值为 100
                // These two parameters are overwritten with 0. To restore them later,
                // InitHistoryConfig has to read their values before this point.
                List<ServoParaVal> parameters = new List<ServoParaVal>() { new ServoParaVal("P3-09", 0), new ServoParaVal("P3-10", 0) };
                ProjectManager.Instance.CurrentProject.WriteParams(parameters, true);//写入临时参数

                Config.PbChirpSinnalConfig();
                Config.InitAndEnable();
                IsConditionEnable = false;
                RaisePropertyChanged("IsConditionEnable");
                IsRunEnabled = true;
                RaisePropertyChanged("IsRunEnabled");
            }
            else
            {
                EnableState = false;
                IsConditionEnable = true;
                RaisePropertyChanged("IsConditionEnable");
                IsRunEnabled = false;
                RaisePropertyChanged("IsRunEnabled");
                Config.Reset();
            }
        }

        /// <summary>
        /// Does something only when the sweep is armed. It then undoes Enable's state in the same
        /// way as Enable's else branch.
        /// </summary>
        public void ResetForClose()
        {
            if (EnableState)
            {
                EnableState = false;
                IsConditionEnable = true;
                RaisePropertyChanged("IsConditionEnable");
                IsRunEnabled = false;
                RaisePropertyChanged("IsRunEnabled");
                Config.Reset();
            }
        }

        /// <summary>
        /// The interval is parsed back from the string form of the item's Value, and the start
        /// frequency is fixed at 10. Amplitude, mode and channels are then set by GetVal.
        /// </summary>
        private void UiToData()
        {
            Config.SampleInterval = short.Parse(SelectedSample.Value.ToString());
            Config.SignalUnit = _signUnit;
            Config.StartFreq = 10;
            Config.StopFreq = StopFreq;
            Config.TotalTime = (short)TotalTime;

            GetVal(Config);
        }

        /// <summary>
        /// 配置数据
        /// </summary>
        private void GetVal(MechanicalProConfig config)
        {
            // The cast truncates toward zero, so an amplitude of 30.7 is stored as 30.
            config.Amplitude = (short)SignValue;
            config.SignalUnit = _signUnit;
            // Unit 3 maps to mode 5, and unit 5 maps to mode 2 or 3. These are the same pairs that
            // InitData reads back to restore the radio choice.
            if (_signUnit == 3)
            {
                config.Mode = 5;
                config.SamplingData.SampleChannel = new List<short> { 1595, 1576 };
                config.SamplingData.Names[0] = LanguageManager.Instance.GetResoucesString("速度闭环");
            }
            else
            {
                config.Mode = Electricity ? (short)2 : (short)3;
                config.SamplingData.SampleChannel = !Electricity ? new List<short> { 515, 1576 } : new List<short> { 515, 517 };
                config.SamplingData.Names[0] = Electricity ? LanguageManager.Instance.GetResoucesString("电流闭环") : LanguageManager.Instance.GetResoucesString("机械特性");
            }
        }

        private List<ServoParaVal> _historyConfig = new List<ServoParaVal>();
        /// <summary>
        /// Enable sets ShortsValue to 100 before each write, so the value is not affected by
        /// earlier changes to this object.
        /// </summary>
        private ServoParaVal _p = new ServoParaVal("P8-23", 100);//「模式切换」确保结束后速度环

        /// <summary>
        /// The list is cleared first, so a device that is not running leaves it empty and
        /// RestoreHistoryConfig does nothing. ReadParams replaces the list with the values it
        /// returns.
        /// </summary>
        public void InitHistoryConfig()
        {
            _historyConfig.Clear();
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }

            _historyConfig.Add(new ServoParaVal("P3-09", (short)0));
            _historyConfig.Add(new ServoParaVal("P3-10", (short)0));
            _historyConfig = ProjectManager.Instance.CurrentProject.ReadParams(_historyConfig);
        }

        /// <summary>
        /// Writes back only what InitHistoryConfig captured, and only while the project is running.
        /// </summary>
        public void RestoreHistoryConfig()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || _historyConfig.Count == 0)
            {
                return;
            }
            ProjectManager.Instance.CurrentProject.WriteParams(_historyConfig, true);
        }

        /// <summary>
        /// Created when the type is first used. The constructor reads the current project at that
        /// time, so the lists stay unset until ParamsLoaded fires if no project exists yet.
        /// </summary>
        public static MachineDetermineViewModel Inatance = new MachineDetermineViewModel();


        #endregion
    }
}
