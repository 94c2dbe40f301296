/*
 * Drives a pole-zero filter page. Four frequencies in Hz, two labelled poles and two labelled
 * zeros, feed getAmplitude and GetPhasePosition, which evaluate a frequency response.
 * InitPoleZeroDiagram draws that response and four markers on LogChart. A single shared instance
 * exists, and InitForm must run after LogChart is assigned: it wires the chart's Calc and Update
 * callbacks, reads the torque-filter, speed-filter and enable parameters, and replays any saved
 * band-width point. Edits from the chart come back through Update, every frequency setter redraws,
 * and the command handlers check that the project is running before writing parameters or the four
 * frequency registers.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView.View.Controls;
using ServoView.ViewModel.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ServoView.ViewModel.HarmoniousConfig
{
    public class PoleZeroViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by CheckEnabled, which raises the change itself because this auto-property does
        /// not notify; SetParams reads it to decide whether to query the drive at all.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Must be assigned before InitForm runs; InitForm, InitPoleZeroDiagram and
        /// Instance_LanguageChanged all dereference it.
        /// </summary>
        public PointLogChart LogChart { get; set; }
        /// <summary>
        /// Slave address of the axis, taken from CurrentAxis in InitForm and refreshed on each
        /// DeviceChanged event; the speed, enable and register writes target it.
        /// </summary>
        private byte _slaveAdd;

        private double _bandWidth;

        /// <summary>
        /// Frequency in Hz of the shared band-width point; BandWidthEvent accepts it only within
        /// 0..5000.
        /// </summary>
        public double BandWidth
        {
            get { return _bandWidth; }
            set
            {
                _bandWidth = value;
                RaisePropertyChanged(nameof(BandWidth));
            }
        }
        private double _phaseLag;
        /// <summary>
        /// Phase from GetPhasePosition at BandWidth, rounded to whole degrees; since it comes from
        /// Math.Atan it stays within -90..90.
        /// </summary>
        public double PhaseLag
        {
            get { return _phaseLag; }
            set
            {
                _phaseLag = value;
                RaisePropertyChanged(nameof(PhaseLag));
            }
        }
        private double _torque;
        /// <summary>
        /// Holds P2-35 as parsed by SetParams; TorqueEvent truncates it to int and range-checks it
        /// before writing.
        /// </summary>
        public double Torque
        {
            get { return _torque; }
            set
            {
                _torque = value;
                RaisePropertyChanged(nameof(Torque));
            }
        }
        private double _speed;
        /// <summary>
        /// Holds P1-12 as parsed by SetParams; SpeedEvent truncates it to int and range-checks it
        /// before writing.
        /// </summary>
        public double Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                RaisePropertyChanged(nameof(Speed));
            }
        }

        private bool _enableState;
        /// <summary>
        /// Mirrors PE-01.2 after SetParams (1 means true); OpenEvent writes 1 or 0 according to it
        /// and forces it false when offline.
        /// </summary>
        public bool EnableState
        {
            get { return _enableState; }
            set
            {
                _enableState = value;
                RaisePropertyChanged(nameof(EnableState));
            }
        }

        private bool _writeEnabled;
        /// <summary>
        /// Kept equal to EnableState by both SetParams and OpenEvent.
        /// </summary>
        public bool WriteEnabled
        {
            get { return _writeEnabled; }
            set
            {
                _writeEnabled = value;
                RaisePropertyChanged(nameof(WriteEnabled));
            }
        }

        //极点零点参数地址定义
        private readonly string P2_35 = "P2-35";
        /// <summary>
        /// Parameter name for the speed filter; CheckEnabled requires both this and P2_35 to exist
        /// in the project.
        /// </summary>
        private readonly string P1_12 = "P1-12";
        /// <summary>
        /// Register addresses for the four frequencies: PE_48 to PE_51 are consecutive and receive
        /// W0 to W3 in that order in WriteEvent and RestorationEvent.
        /// </summary>
        private enum PoleZeroAssignment
        {
            PE_48 = 0xE30,
            PE_49 = 0xE31,
            PE_50 = 0xE32,
            PE_51 = 0xE33,
            PE_01_2 = 0xE01
        }
        /// <summary>
        /// The constructor is private, so all callers share this one object and its state.
        /// </summary>
        public static PoleZeroViewModel Instance = new PoleZeroViewModel();
        /// <summary>
        /// 2π; every Hz input is multiplied by it to get rad/s before the response is evaluated.
        /// </summary>
        public static double pi2 = 2 * Math.PI;
        /// <summary>
        /// Band-width point kept static so it survives between InitForm calls; an Item1 of 0 means
        /// no point has been set yet.
        /// </summary>
        public static (double, double) _pointPair = (0.0, 0.0);
        private PoleZeroViewModel()
        {
            // Subscribed once for the lifetime of the singleton, so marker labels follow language
            // changes.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        public void InitForm()
        {
            // Without a project nothing is wired or drawn.
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return;
            }
            // Removing each handler before adding it keeps exactly one Calc and one Update
            // subscription however many times InitForm runs.
            LogChart.Calc -= getAmplitude;
            LogChart.Calc += getAmplitude;
            LogChart.Update -= Update;
            LogChart.Update += Update;
            _slaveAdd = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;

            ServoEvents.DeviceChanged += (s, e) =>
            {
                _slaveAdd = (byte)ProjectManager.Instance.CurrentProject.CurrentAxis;
            };
            // The chart is drawn before the drive is queried, so it shows the current frequencies
            // even if the reads fail.
            InitPoleZeroDiagram();
            CheckEnabled();
            // A nonzero saved frequency means SetPointPairData ran earlier; replaying it restores
            // BandWidth and PhaseLag.
            if(_pointPair.Item1!=0)
            {
                SetPointPairData(_pointPair);
            }
            // Check state is off during the parameter reads and is turned back on in finally even
            // if SetParams throws.
            try
            {
                ProjectManager.Instance.SetCheckState(false);
                SetParams();
            }
            finally
            {
                ProjectManager.Instance.SetCheckState(true);
            }
        }

        /// <summary>
        /// Scratch list reused on every redraw; it holds sorted copies of the four frequencies.
        /// </summary>
        List<double> listPole = new List<double>();
        private void InitPoleZeroDiagram()   //初始化极点零点图表
        {
            listPole.Clear();
            listPole.Add(_poleZeroW0);
            listPole.Add(_poleZeroW1);
            listPole.Add(_poleZeroW2);
            listPole.Add(_poleZeroW3);
            // Sorting lets the curve run left to right even when frequencies cross, e.g. W0=500
            // and W1=400 give the order 400, 500, 1000, 2000.
            listPole.Sort();
            ValuePair valuePairTmp = new ValuePair();
            // The 0.1 Hz start gets 0 dB set directly rather than through getAmplitude.
            valuePairTmp.Add(0.1, 0);
            AddPointf(0.1, listPole[0], 200, ref valuePairTmp);
            valuePairTmp.Add(listPole[0], getAmplitude(listPole[0]));

            AddPointf(listPole[0], listPole[1], 200, ref valuePairTmp);
            valuePairTmp.Add(listPole[1], getAmplitude(listPole[1]));

            AddPointf(listPole[1], listPole[2], 200, ref valuePairTmp);
            valuePairTmp.Add(listPole[2], getAmplitude(listPole[2]));

            AddPointf(listPole[2], listPole[3], 200, ref valuePairTmp);
            valuePairTmp.Add(listPole[3], getAmplitude(listPole[3]));

            // The last gap runs from the highest frequency up to 65536 Hz; each gap gets 199
            // points plus the exact frequency added after it.
            AddPointf(listPole[3], 1024 * 64, 200, ref valuePairTmp);

            LogChart.Clear(false);
            LogChart.HandlleLogData(valuePairTmp.Xs, valuePairTmp.Ys, "", System.Drawing.Color.White, false);

            // Markers are added in field order, not sorted order, so chart index 0..3 stays W0..W3
            // for Update and Instance_LanguageChanged; x is passed as log10 of the frequency.
            LogChart.AddPoint(Math.Log10(_poleZeroW0), getAmplitude(_poleZeroW0), System.Drawing.Color.Yellow, P1Text + "1");
            LogChart.AddPoint(Math.Log10(_poleZeroW1), getAmplitude(_poleZeroW1), System.Drawing.Color.Yellow, P2Text + "1");
            LogChart.AddPoint(Math.Log10(_poleZeroW2), getAmplitude(_poleZeroW2), System.Drawing.Color.Yellow, P1Text + "2");
            LogChart.AddPoint(Math.Log10(_poleZeroW3), getAmplitude(_poleZeroW3), System.Drawing.Color.Yellow, P2Text + "2");
            // Null-safe on both project and device info; a positive natural frequency becomes the
            // x limit, otherwise 20000 is used.
            if (ProjectManager.Instance.CurrentProject?.DeviceInfo?.NaturalFrequency > 0)
                LogChart.XLimit = ProjectManager.Instance.CurrentProject.DeviceInfo.NaturalFrequency;
            else
                LogChart.XLimit = 20000;
            LogChart.RefreshUI();
        }

        /// <summary>
        /// Localized label for the markers at W0 and W2, suffixed 1 and 2.
        /// </summary>
        public string P1Text
        {
            get
            {
                return LanguageManager.Instance.GetResoucesString("极点");
            }
        }
        /// <summary>
        /// Localized label for the markers at W1 and W3, suffixed 1 and 2.
        /// </summary>
        public string P2Text
        {
            get
            {
                return LanguageManager.Instance.GetResoucesString("零点");
            }
        }
        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            // Relabels by marker index, relying on the order the markers were added in
            // InitPoleZeroDiagram.
            LogChart.UpdateText(0, P1Text + "1");
            LogChart.UpdateText(1, P2Text + "1");
            LogChart.UpdateText(2, P1Text + "2");
            LogChart.UpdateText(3, P2Text + "2");
        }
        /// <summary>
        /// Appends index-1 points strictly between data1 and data2, spaced linearly in Hz, each
        /// with its amplitude; the end points themselves are not added. With data1=100, data2=400
        /// and index=200 the step is 1.5, giving 101.5, 103, and so on up to 398.5. A gap of 1 Hz
        /// or less adds nothing.
        /// </summary>
        private void AddPointf(double data1, double data2, int index, ref ValuePair list)
        {
            //在两个值之间近似的插入几个值
            if (Math.Abs(data2 - data1) <= 1)
                return;

            double w = 0;
            for (int i = 1; i < index; i++)
            {
                w = data1 + (data2 - data1) / index * i;
                list.Add(w, getAmplitude(w));
            }
        }

        /// <summary>
        /// Defaults are 100, 400, 1000 and 2000 Hz, the same values RestorationEvent restores; each
        /// setter notifies and then redraws the whole chart.
        /// </summary>
        private double _poleZeroW0 = 100;
        public double PoleZeroW0
        {
            get { return _poleZeroW0; }
            set
            {
                _poleZeroW0 = value;
                RaisePropertyChanged(nameof(PoleZeroW0));
                InitPoleZeroDiagram();
            }
        }
        private double _poleZeroW1 = 400;
        public double PoleZeroW1
        {
            get { return _poleZeroW1; }
            set
            {
                _poleZeroW1 = value;
                RaisePropertyChanged(nameof(PoleZeroW1));
                InitPoleZeroDiagram();
            }
        }
        private double _poleZeroW2 = 1000;
        public double PoleZeroW2
        {
            get { return _poleZeroW2; }
            set
            {
                _poleZeroW2 = value;
                RaisePropertyChanged(nameof(PoleZeroW2));
                InitPoleZeroDiagram();
            }
        }
        private double _poleZeroW3 = 2000;
        public double PoleZeroW3
        {
            get { return _poleZeroW3; }
            set
            {
                _poleZeroW3 = value;
                RaisePropertyChanged(nameof(PoleZeroW3));
                InitPoleZeroDiagram();
            }
        }
        private void SetParams()
        {
            // Without both parameters or a running connection the displayed values are cleared and
            // nothing is read.
            if (!IsEnabled || ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Torque = 0; Speed = 0;
                WriteEnabled = false;
                EnableState = false;
                return;
            }

            try
            {
                // Before reading, the InitForm of ResonanceSupFilterViewModel.Instance is called.
                ResonanceSupFilterViewModel.Instance.InitForm();
                ServoParaVal param = new ServoParaVal(P2_35, 0);
                var res = ProjectManager.Instance.CurrentProject.Read(param);
                // int.Parse throws on non-integer text; the empty catch then keeps whatever
                // earlier steps had already set.
                Torque = int.Parse(res.ShowValue);

                param = new ServoParaVal(P1_12, 0);
                res = ProjectManager.Instance.CurrentProject.Read(param);
                Speed = int.Parse(res.ShowValue);
                param = new ServoParaVal("PE-01.2", 0);
                res = ProjectManager.Instance.CurrentProject.Read(param);
                // Only 1 turns both flags on; any other integer turns them off.
                if (int.Parse(res.ShowValue) == 1)
                {
                    WriteEnabled = true;
                    EnableState = true;
                }
                else
                {
                    WriteEnabled = false;
                    EnableState = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the same real part (value1) and imaginary part as getAmplitude and returns
        /// atan(imaginary/real) in degrees. Math.Atan keeps the result within -90..90, so a
        /// negative real part folds into that range. At w = 0 the imaginary part is 0 and the real
        /// part is 1, giving 0°.
        /// </summary>
        public double GetPhasePosition(double w)
        {
            w = w * pi2;//hz转弧度
            double w0 = _poleZeroW0 * pi2;
            double w1 = _poleZeroW1 * pi2;
            double w2 = _poleZeroW2 * pi2;
            double w3 = _poleZeroW3 * pi2;

            double value1 = (Math.Pow(w0, 2) * Math.Pow(w2, 2)
                                        - (Math.Pow(w, 2) * w0 * w2)
                                        + (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / w1)
                                        + (Math.Pow(w, 2) * Math.Pow(w0, 2) * w2 / w1)
                                        + (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / w3)
                                        + (Math.Pow(w, 2) * Math.Pow(w0, 2) * w2 / w3)
                                        + (Math.Pow(w, 4) * w0 * w2 / (w1 * w3))
                                        - (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / (w1 * w3)))
                            / ((Math.Pow(w, 2) + Math.Pow(w0, 2)) * (Math.Pow(w, 2) + Math.Pow(w2, 2)));

            return Math.Atan(((w * w0 * Math.Pow(w2, 2)) + (w * Math.Pow(w0, 2) * w2) + (Math.Pow(w, 3) * w0 * w2 / w1) + (Math.Pow(w, 3) * w0 * w2 / w3)
                             - (w * Math.Pow(w0, 2) * Math.Pow(w2, 2) / w3) - (w * Math.Pow(w0, 2) * Math.Pow(w2, 2) / w1) - (Math.Pow(w, 3) * w0 * Math.Pow(w2, 2) / (w1 * w3))
                             - (Math.Pow(w, 3) * Math.Pow(w0, 2) * w2 / (w1 * w3)))
                            / ((Math.Pow(w, 2) + Math.Pow(w0, 2)) * (Math.Pow(w, 2) + Math.Pow(w2, 2))) / value1) * 180 / Math.PI;
        }
        /// <summary>
        /// Converts w and the four frequencies to rad/s, forms value1 and value2 over the shared
        /// denominator (w²+w0²)(w²+w2²), and returns 20·log10 of their magnitude in dB. At w = 0,
        /// value1 is w0²w2²/(w0²w2²) = 1 and value2 is 0, so the result is 0 dB. InitForm also
        /// registers it as LogChart.Calc.
        /// </summary>
        public double getAmplitude(double w)
        {
            w = w * pi2;//hz转弧度
            double w0 = _poleZeroW0 * pi2;
            double w1 = _poleZeroW1 * pi2;
            double w2 = _poleZeroW2 * pi2;
            double w3 = _poleZeroW3 * pi2;

            double value1 = (Math.Pow(w0, 2) * Math.Pow(w2, 2)
                                        - (Math.Pow(w, 2) * w0 * w2)
                                        + (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / w1)
                                        + (Math.Pow(w, 2) * Math.Pow(w0, 2) * w2 / w1)
                                        + (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / w3)
                                        + (Math.Pow(w, 2) * Math.Pow(w0, 2) * w2 / w3)
                                        + (Math.Pow(w, 4) * w0 * w2 / (w1 * w3))
                                        - (Math.Pow(w, 2) * w0 * Math.Pow(w2, 2) / (w1 * w3)))
                            / ((Math.Pow(w, 2) + Math.Pow(w0, 2)) * (Math.Pow(w, 2) + Math.Pow(w2, 2)));

            double value2 = ((w * w0 * Math.Pow(w2, 2)) + (w * Math.Pow(w0, 2) * w2) + (Math.Pow(w, 3) * w0 * w2 / w1) + (Math.Pow(w, 3) * w0 * w2 / w3)
                             - (w * Math.Pow(w0, 2) * Math.Pow(w2, 2) / w3) - (w * Math.Pow(w0, 2) * Math.Pow(w2, 2) / w1) - (Math.Pow(w, 3) * w0 * Math.Pow(w2, 2) / (w1 * w3))
                             - (Math.Pow(w, 3) * Math.Pow(w0, 2) * w2 / (w1 * w3)))
                            / ((Math.Pow(w, 2) + Math.Pow(w0, 2)) * (Math.Pow(w, 2) + Math.Pow(w2, 2)));

            return 20 * (Math.Log10(Math.Sqrt(Math.Pow(value1, 2) + (Math.Pow(value2, 2)))));
        }
        private void Update(int index, double value)
        {
            // Chart callback carrying a marker index and a new frequency, rounded to one decimal,
            // e.g. 123.456 becomes 123.5.
            var res = Math.Round(value, 1);   //保留一位小数
            if (index == 0)
                PoleZeroW0 = res;
            if (index == 1)
                PoleZeroW1 = res;
            if (index == 2)
                PoleZeroW2 = res;
            if (index == 3)
                PoleZeroW3 = res;
            // The matching setter has already redrawn; this redraws again, and it is the only
            // effect when the index is outside 0..3.
            InitPoleZeroDiagram();
        }

        private void CheckEnabled()
        {
            // Needs CurrentProject non-null, which InitForm has checked; IsEnabled is true only if
            // both P2-35 and P1-12 exist.
            IsEnabled = ProjectManager.Instance.CurrentProject.IsExistParam(P2_35) && ProjectManager.Instance.CurrentProject.IsExistParam(P1_12);
            RaisePropertyChanged(nameof(IsEnabled));
        }

        /// <summary>
        /// 将调谐陷波器频带宽度界面的滤波器带宽和滤波器相位遗传参数传递给本界面
        /// </summary>
        public void SetPointPairData((double, double) pointPair)
        {
            // Stored in the static pair so a later InitForm can replay it; only Item1 drives the
            // display, as the band width and the phase at that frequency.
            _pointPair.Item1 = pointPair.Item1;
            _pointPair.Item2 = pointPair.Item2;
            BandWidth = _pointPair.Item1;
            var phaseLag = GetPhasePosition(_pointPair.Item1);
            PhaseLag = Math.Round(phaseLag);
        }

        public ICommand TorqueCommand
        {
            // Each read builds a new RelayCommand around the handler, and the other command
            // properties work the same way.
            get { return new RelayCommand(TorqueEvent); }
        }
        private void TorqueEvent()
        {
            // Needs a running connection. Torque is truncated to int (12.9 becomes 12) before the
            // check against the parameter's Min and Max.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamInfo(P2_35);
                int value = (int)Torque;
                if (value > para.Max || value < para.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("转矩指令滤波器时间常数设置值超出范围！！！"));
                    return;
                }
                else
                {
                    ServoParaVal val = new ServoParaVal(P2_35, value);
                    // This write passes no axis, unlike SpeedEvent; any exception is printed to
                    // the console and rethrown to the caller.
                    ProjectManager.Instance.CurrentProject.WriteSingle(val, true);
                    Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public ICommand SpeedCommand
        {
            get { return new RelayCommand(SpeedEvent); }
        }
        private void SpeedEvent()
        {
            // Same flow as TorqueEvent, but for P1-12 and with the write sent to the axis in
            // _slaveAdd.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamInfo(P1_12);
                int value = (int)Speed;
                if (value > para.Max || value < para.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("速度检测滤波值超出范围！！！"));
                    return;
                }
                else
                {
                    ServoParaVal val = new ServoParaVal(P1_12, value);
                    ProjectManager.Instance.CurrentProject.WriteSingle(val, (ServoAxis)_slaveAdd, true);
                    Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
        public ICommand BandWidthCommand
        {
            get { return new RelayCommand(BandWidthEvent); }
        }
        private void BandWidthEvent()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                double value = BandWidth;
                // Accepts 0 to 5000 inclusive.
                if (value > 5000 || value < 0)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("带宽设置值超出范围！！！"));
                    return;
                }
                else
                {
                    // No device write happens: the value goes into the shared pair and PhaseLag is
                    // recomputed, so the next InitForm shows it again.
                    _pointPair.Item1 = value;
                    var phaseLag = GetPhasePosition(_pointPair.Item1);
                    PhaseLag = Math.Round(phaseLag);

                    Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public ICommand RestorationCommand
        {
            get { return new RelayCommand(RestorationEvent); }
        }
        private void RestorationEvent()
        {
            // Unlike WriteEvent, no device-kind check is made before writing the defaults.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            // The fields are set directly, so the setters neither notify nor redraw. Notification
            // and redraw happen only after all four writes succeed; on failure the previous values
            // are put back. These values match the field initializers.
            double oldW0 = _poleZeroW0, oldW1 = _poleZeroW1, oldW2 = _poleZeroW2, oldW3 = _poleZeroW3;
            _poleZeroW0 = 100;
            _poleZeroW1 = 400;
            _poleZeroW2 = 1000;
            _poleZeroW3 = 2000;
            try
            {
                //驱动器复位回设计数值
                ushort value1 = (ushort)Math.Round(_poleZeroW0);
                ushort value2 = (ushort)Math.Round(_poleZeroW1);
                ushort value3 = (ushort)Math.Round(_poleZeroW2);
                ushort value4 = (ushort)Math.Round(_poleZeroW3);
                // Defaults are whole numbers, so rounding leaves them unchanged; each one goes to
                // the register for its position, W0 to PE_48 through W3 to PE_51.
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_48, value1);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_49, value2);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_50, value3);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_51, value4);
                Message.Show(LanguageManager.Instance.GetResoucesString("复位成功"));
                RaisePropertyChanged(nameof(PoleZeroW0));
                RaisePropertyChanged(nameof(PoleZeroW1));
                RaisePropertyChanged(nameof(PoleZeroW2));
                RaisePropertyChanged(nameof(PoleZeroW3));
                InitPoleZeroDiagram();
            }
            catch (Exception e)
            {
                _poleZeroW0 = oldW0;
                _poleZeroW1 = oldW1;
                _poleZeroW2 = oldW2;
                _poleZeroW3 = oldW3;
                Message.Show("复位失败：" + e.Message);
            }
        }

        public ICommand OpenCommand
        {
            get { return new RelayCommand(OpenEvent); }
        }
        private void OpenEvent()
        {
            // Offline, the flag is forced back to false so the toggle does not show a state that
            // was never written.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                EnableState = false;
                return;
            }
            // EnableState selects the value written to PE-01.2 on the current axis, 0 for false
            // and 1 for true, and WriteEnabled follows it.
            if (!EnableState)
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("PE-01.2", 0), (ServoAxis)_slaveAdd, false);
                WriteEnabled = false;
            }
            else
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(new ServoParaVal("PE-01.2", 1), (ServoAxis)_slaveAdd, false);
                WriteEnabled = true;
            }
             
        }

        public ICommand WriteCommand
        {
            get { return new RelayCommand(WriteEvent); }
        }
        private void WriteEvent()
        {
            // Needs a running connection and a device whose IsDS5C2OfTheSameKind flag is set.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            if (!ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C2OfTheSameKind)   //判断是否是DS2和DS5系列
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("当前只有DS5C2/DS5C5系列支持该功能。"));
                return;
            }
            try
            {
                // Each frequency is rounded to the nearest integer (1234.56 becomes 1235) and cast
                // to ushort before going to registers 0xE30..0xE33 in order W0..W3.
                ushort value1 = (ushort)Math.Round(_poleZeroW0);
                ushort value2 = (ushort)Math.Round(_poleZeroW1);
                ushort value3 = (ushort)Math.Round(_poleZeroW2);
                ushort value4 = (ushort)Math.Round(_poleZeroW3);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_48, value1);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_49, value2);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_50, value3);
                ProjectManager.Instance.CurrentProject.WriteSingle(_slaveAdd, (ushort)PoleZeroAssignment.PE_51, value4);
                Message.Show(LanguageManager.Instance.GetResoucesString("写入参数成功"));
            }
            catch (Exception ex)
            {
                // Any exception is shown as its message and is not rethrown.
                Message.Show(ex.Message);
            }
        }
    }
}
