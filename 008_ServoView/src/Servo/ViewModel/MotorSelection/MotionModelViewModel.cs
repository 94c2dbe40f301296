/*
 * Backs an editor for a list of motion intervals held in MotionInfos, which can be entered in two
 * modes: index 0 gives each row a time and an end speed, and index 1 gives each row an absolute
 * position with acceleration and deceleration times. Row commands, row edits, unit changes and
 * mode switches end in Refresh, which recomputes running totals, positions, speeds and
 * accelerations, redraws one chart line per row and stores the rows in _dic under the current mode
 * index. Each MotionInfo reads the selected units back through the static GetFunc set in the
 * constructor, and a unit change rewrites the rows' shown values through RefreshModelConfig. A
 * mode switch converts the rows with PositionToSpeed or SpeedToPosition, and it is refused when
 * the rows do not fit the patterns those methods accept. Init loads units, mode and rows from
 * MotorProject.CurProject.
 */
using CommunityToolkit.Mvvm.Input;
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Servo.ViewModel.MotorSelection
{
    public class MotionModelViewModel : BaseViewModel
    {
        #region 属性
        /// <summary>
        /// Chart that RefreshMotionTrack rebuilds on each Refresh. The RowIndex setter recolors its
        /// line i as row i. It must be set before any Refresh runs, so the constructor assigns it
        /// first.
        /// </summary>
        private ServoView.View.Controls.Chart _chart;
        /// <summary>
        /// Rows kept per input mode: key 0 is the speed-based mode (IsSpeedModel) and key 1 the
        /// position-based one. InitInputType and Clear recreate both keys, the conversion methods
        /// fill the target key, and Refresh writes the current rows back under InputTypeIndex.
        /// </summary>
        private Dictionary<int, List<MotionInfo>> _dic = new Dictionary<int, List<MotionInfo>>();

        /// <summary>
        /// 输入类型
        /// </summary>
        public List<string> InputTypes { get; set; } = new List<string>();
        /// <summary>
        /// 时间单位
        /// </summary>
        public List<Unit> Times { get; set; } = new List<Unit>();
        /// <summary>
        /// 电机转速单位
        /// </summary>
        public List<Unit> SpeedRevolutions { get; set; } = new List<Unit>();
        /// <summary>
        /// 电机速度
        /// </summary>
        public List<Unit> Speeds { get; set; } = new List<Unit>();
        /// <summary>
        /// 长度位置
        /// </summary>
        public List<Unit> LengthDistances { get; set; } = new List<Unit>();
        /// <summary>
        /// 量旋转
        /// </summary>
        public List<Unit> AmountRotations { get; set; } = new List<Unit>();
        /// <summary>
        /// 直线加速度
        /// </summary>
        public List<Unit> Accelerations { get; set; } = new List<Unit>();
        /// <summary>
        /// 角加速度
        /// </summary>
        public List<Unit> AngularAccelerations { get; set; } = new List<Unit>();

        private Unit _intervalItem;

        /// <summary>
        /// 区间执行时间
        /// </summary>
        public Unit IntervalItem
        {
            get { return _intervalItem; }
            // A null selection falls back to the first time unit, so GetShowVal is not handed a
            // null unit. Every change rewrites the shown values of all rows in the new unit
            // through RefreshModelConfig.
            set
            {
                if (value == null)
                {
                    _intervalItem = Times.First();
                }
                else
                {
                    _intervalItem = value;
                }
                RaisePropertyChanged("IntervalItem");

                RefreshModelConfig();
            }
        }

        private Unit _speedRevoItem;

        /// <summary>
        /// 电机转速单位
        /// </summary>
        public Unit SpeedRevoItem
        {
            get { return _speedRevoItem; }
            // Same null fallback and row refresh as IntervalItem, using the first entry of
            // SpeedRevolutions.
            set
            {
                if (value == null)
                {
                    _speedRevoItem = SpeedRevolutions.First();
                }
                else
                {
                    _speedRevoItem = value;
                }
                RaisePropertyChanged("SpeedRevoItem");

                RefreshModelConfig();
            }
        }

        private Unit _speedItem;

        /// <summary>
        /// 电机速度(直线)
        /// </summary>
        public Unit SpeedItem
        {
            get { return _speedItem; }
            set
            {
                // The null fallback depends on the project: Speeds for linear motion and
                // SpeedRevolutions otherwise, so the item comes from the unit family the rows are
                // shown in.
                if (value == null)
                {
                    _speedItem = MotorProject.CurProject.IsLinearMotion ? Speeds.First() : SpeedRevolutions.First();
                }
                else
                {
                    _speedItem = value;
                }
                RaisePropertyChanged("SpeedItem");

                RefreshModelConfig();
            }
        }

        private Unit _lenDistanceItem;

        /// <summary>
        /// 绝对位置
        /// </summary>
        public Unit LenDistanceItem
        {
            get
            {
                return _lenDistanceItem;
            }
            set
            {
                if (value == null)
                {
                    // Linear projects fall back to a length unit and rotary projects to a rotation
                    // amount unit.
                    _lenDistanceItem = MotorProject.CurProject.IsLinearMotion ? LengthDistances.First() : AmountRotations.First();
                }
                else
                {
                    _lenDistanceItem = value;
                }
                RaisePropertyChanged("LenDistanceItem");

                RefreshModelConfig();
            }
        }

        private Unit _accelerateItem;

        /// <summary>
        /// 加速时间
        /// </summary>
        public Unit AccelerateItem
        {
            get { return _accelerateItem; }
            set
            {
                if (value == null)
                {
                    _accelerateItem = Times.First();
                }
                else
                {
                    _accelerateItem = value;
                }
                RaisePropertyChanged("AccelerateItem");

                RefreshModelConfig();
            }
        }

        private Unit _moderateItem;

        /// <summary>
        /// 减速时间
        /// </summary>
        public Unit ModerateItem
        {
            get { return _moderateItem; }
            set
            {
                if (value == null)
                {
                    _moderateItem = Times.First();
                }
                else
                {
                    _moderateItem = value;
                }
                RaisePropertyChanged("ModerateItem");

                RefreshModelConfig();
            }
        }

        private Unit _accelerationItem;

        /// <summary>
        /// 加速度(直线)
        /// </summary>
        public Unit AccelerationItem
        {
            get { return _accelerationItem; }
            set
            {
                if (value == null)
                {
                    // Linear projects fall back to a linear acceleration unit and rotary projects
                    // to the first angular one.
                    _accelerationItem = MotorProject.CurProject.IsLinearMotion ? Accelerations.First() : AngularAccelerations.First();
                }
                else
                {
                    _accelerationItem = value;
                }
                RaisePropertyChanged("AccelerationItem");

                RefreshModelConfig();
            }
        }

        private int _inputTypeIndex;

        /// <summary>
        /// 输入类型下标
        /// </summary>
        public int InputTypeIndex
        {
            get
            {
                return _inputTypeIndex;
            }
            set
            {
                // The setter never stores the value itself. InputTypeChanged converts the rows
                // first and updates _inputTypeIndex only if that conversion succeeds.
                InputTypeChanged(value);
            }
        }

        /// <summary>
        /// 是否是速度类型
        /// </summary>
        public bool IsSpeedModel
        {
            get
            {
                // Index 0 is the speed-based mode. The calculations branch on this property rather
                // than on _inputTypeIndex directly.
                return InputTypeIndex == 0;
            }
        }

        private int _rowIndex;

        /// <summary>
        /// 当前行下标
        /// </summary>
        public int RowIndex
        {
            get { return _rowIndex; }
            set
            {
                _rowIndex = value;
                RaisePropertyChanged("RowIndex");

                // Recolors the existing chart lines without rebuilding them. Line i is the one
                // RefreshMotionTrack drew for row i, so the selected row turns red and the others
                // yellow. A RowIndex of -1 leaves every line yellow.
                for (int i = 0; i < MotionInfos.Count; i++)
                {
                    var color = i == _rowIndex ? System.Drawing.Color.Red : System.Drawing.Color.Yellow;
                    _chart.UpdateLineColor(i, color, true);
                }
                _chart.RefreshUI();
            }
        }

        /// <summary>
        /// Localized question that the conversion methods show whenever the rows cannot be
        /// converted to the other input mode.
        /// </summary>
        private string _tipMsg;

        /// <summary>
        /// 添加
        /// </summary>
        public ICommand AddCommand
        {
            // Each get returns a new RelayCommand that wraps the private method with no
            // can-execute check, so each method checks its own preconditions.
            get { return new RelayCommand(Add); }
        }

        /// <summary>
        /// 插入
        /// </summary>
        public ICommand InsertCommand
        {
            get { return new RelayCommand(Insert); }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DelCommand
        {
            get { return new RelayCommand(Del); }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public ICommand ClearCommand
        {
            get { return new RelayCommand(Clear); }
        }

        /// <summary>
        /// 上移
        /// </summary>
        public ICommand MoveUpCommand
        {
            get { return new RelayCommand(MoveUp); }
        }

        /// <summary>
        /// 下移
        /// </summary>
        public ICommand MoveDownCommand
        {
            get { return new RelayCommand(MoveDown); }
        }

        /// <summary>
        /// 剪切
        /// </summary>
        public ICommand CutCommand
        {
            get { return new RelayCommand(Cut); }
        }

        /// <summary>
        /// 复制
        /// </summary>
        public ICommand CopyCommand
        {
            get { return new RelayCommand(Copy); }
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        public ICommand PasteCommand
        {
            get { return new RelayCommand(Paste); }
        }

        /// <summary>
        /// 运动区间
        /// </summary>
        public ObservableCollection<MotionInfo> MotionInfos { get; set; } = new ObservableCollection<MotionInfo>();

        /// <summary>
        /// Clipboard row for Cut, Copy and Paste. It is null until the first Cut or Copy, and Paste
        /// refuses to run while it is null.
        /// </summary>
        private MotionInfo _copyedInfo;

        /// <summary>
        /// Backing field for IsLinear. It starts at the enum default, Visible, so the first
        /// assignment of Collapsed counts as a change and the first assignment of Visible does not.
        /// </summary>
        private Visibility _isliner;

        /// <summary>
        /// 是否是直线单位
        /// </summary>
        public Visibility IsLinear
        {
            get
            {
                return _isliner;
            }
            set
            {
                // The three unit selections are reset only when the visibility actually flips,
                // which happens when the project switches between linear and rotary motion.
                // Assigning the same value again keeps the chosen units. Example: going from
                // Visible to Collapsed makes SpeedItem r/min, LenDistanceItem the unit named by
                // the localized "度" string, and AccelerationItem the first angular unit.
                bool flag = _isliner != value;
                _isliner = value;
                RaisePropertyChanged("IsLinear");

                if (flag)
                {
                    SpeedItem = MotorProject.CurProject.IsLinearMotion ? Speeds.First(x => x.Name == "mm/s") : SpeedRevolutions.First(x => x.Name == "r/min");
                    LenDistanceItem = MotorProject.CurProject.IsLinearMotion ? LengthDistances.First(x => x.Name == "mm") : AmountRotations.First(x => x.Name == LanguageManager.Instance.GetResoucesString("度"));
                    AccelerationItem = MotorProject.CurProject.IsLinearMotion ? Accelerations.First(x => x.Name == "mm/s^2") : AngularAccelerations.First();
                }
            }
        }

        /// <summary>
        /// 是否是旋转单位
        /// </summary>
        public Visibility IsRotate { get; set; }

        /// <summary>
        /// Raised by the IsShowTime setter after every assignment, including assignments that do
        /// not change the value.
        /// </summary>
        public EventHandler ShowTimeChanged;

        private Visibility _isShowTime;

        /// <summary>
        /// 是否显示时间
        /// </summary>
        public Visibility IsShowTime
        {
            get
            {
                return _isShowTime;
            }
            set
            {
                // Collapsed in speed mode and Visible in position mode, as set by
                // InputTypeChanged, RefreshByInstitutional and Init.
                _isShowTime = value;
                RaisePropertyChanged("IsShowTime");

                ShowTimeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 直线/旋转的线条文本说明
        /// </summary>
        public string LineText
        {
            get
            {
                if (!MotorProject.CurProject.IsLinearMotion)
                {
                    return LanguageManager.Instance.GetResoucesString("负载角速度(r/min)");
                }
                return LanguageManager.Instance.GetResoucesString("负载速度(mm/s)");
            }
        }
        #endregion

        #region 构造
        public MotionModelViewModel(ServoView.View.Controls.Chart chart)
        {
            // _chart must be in place before InitInputType, because its mode switch ends in
            // Refresh and draws the chart. InitComboBox must fill the unit lists before that too,
            // because the IsLinear setter and RefreshModelConfig read them.
            _chart = chart;
            _tipMsg = LanguageManager.Instance.GetResoucesString("无法转换，是否继续");

            InitComboBox();
            InitInputType();

            // Static callback through which MotionInfo objects read the selected unit by code 1 to
            // 7; any other code gives null. Assigning it replaces any earlier function, so rows
            // read the units of the most recently constructed view model.
            MotionInfo.GetFunc = index => 
            {
                switch (index)
                {
                    case 1: return IntervalItem;
                    case 2: return SpeedRevoItem;
                    case 3: return SpeedItem;
                    case 4: return LenDistanceItem;
                    case 5: return AccelerateItem;
                    case 6: return ModerateItem;
                    case 7: return AccelerationItem;
                    default: return null;
                }
            };

            // Handler for a static event raised by rows. Dispatcher.Invoke runs it synchronously
            // on the UI thread, where the chart and the bound collection live, and nothing runs
            // when Application.Current is null. It rewrites the sender's shown values, recomputes
            // everything and marks the project as changed.
            MotionInfo.RefreshHandler += (s, e) => 
            {
                Application.Current?.Dispatcher.Invoke(() => 
                {
                    if (s is MotionInfo m)
                    {
                        RefreshByBaseInfo(m);
                    }
                    Refresh();

                    MotorProject.IsChange = true;
                });
            };
        }
        #endregion

        #region 初始化
        private void InitInputType()
        {
            // The two names are added in mode-index order, so the combo box position matches
            // InputTypeIndex: 0 is speed-based and 1 is position-based.
            InputTypes.Clear();
            InputTypes.Add(LanguageManager.Instance.GetResoucesString("速度·转速基准"));
            InputTypes.Add(LanguageManager.Instance.GetResoucesString("绝对位置基准"));
            RaisePropertyChanged("InputTypes");

            // Both mode lists must exist before InputTypeIndex is set, because the conversion
            // writes _dic[0] and InputTypeChanged then loads the rows from _dic[InputTypeIndex].
            // With no rows yet, setting 0 runs PositionToSpeed on an empty table, which succeeds
            // and leaves the table empty.
            _dic.Clear();
            _dic.Add(0, new List<MotionInfo>());
            _dic.Add(1, new List<MotionInfo>());
            InputTypeIndex = 0;

            MotionInfos.Clear();
            _dic[InputTypeIndex].ForEach(x =>
            {
                MotionInfos.Add(x);
            });
            RaisePropertyChanged("MotionInfos");
        }

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        private void InitComboBox()
        {
            // The unit lists are cleared and refilled in place, so the list objects exposed by the
            // properties stay the same instances.
            var times = UnitProcess.InitNuit(UnitProcess.UnitType.T);
            var speedRevos = UnitProcess.InitNuit(UnitProcess.UnitType.S);
            var speeds = UnitProcess.InitNuit(UnitProcess.UnitType.v);
            var lenDistances = UnitProcess.InitNuit(UnitProcess.UnitType.L);
            var amountRotations = UnitProcess.InitNuit(UnitProcess.UnitType.n);
            var accelerations = UnitProcess.InitNuit(UnitProcess.UnitType.a);
            var angularAccelerations = UnitProcess.InitNuit(UnitProcess.UnitType.alpha);

            Times.Clear();
            SpeedRevolutions.Clear();
            Speeds.Clear();
            LengthDistances.Clear();
            AmountRotations.Clear();
            Accelerations.Clear();
            AngularAccelerations.Clear();

            Times.AddRange(times);
            SpeedRevolutions.AddRange(speedRevos);
            Speeds.AddRange(speeds);
            LengthDistances.AddRange(lenDistances);
            AmountRotations.AddRange(amountRotations);
            Accelerations.AddRange(accelerations);
            AngularAccelerations.AddRange(angularAccelerations);

            // SetDefaultItem runs after all lists are filled, because its First calls throw when a
            // named unit is not in its list.
            SetDefaultItem();
        }

        /// <summary>
        /// Picks s for the three time units and r/min for motor speed. Linear projects get mm/s, mm
        /// and mm/s^2. Rotary projects get r/min, the localized "度" unit and the first angular
        /// unit. Each assignment goes through a setter that calls RefreshModelConfig, which has no
        /// rows to rewrite at this point.
        /// </summary>
        private void SetDefaultItem()
        {
            IntervalItem = Times.First(x=>x.Name == "s");
            SpeedRevoItem = SpeedRevolutions.First(x => x.Name == "r/min");
            SpeedItem = MotorProject.CurProject.IsLinearMotion ? Speeds.First(x => x.Name == "mm/s") : SpeedRevolutions.First(x => x.Name == "r/min");
            LenDistanceItem = MotorProject.CurProject.IsLinearMotion ? LengthDistances.First(x => x.Name == "mm") : AmountRotations.First(x => x.Name == LanguageManager.Instance.GetResoucesString("度"));
            AccelerateItem = Times.First(x => x.Name == "s");
            ModerateItem = Times.First(x => x.Name == "s");
            AccelerationItem = MotorProject.CurProject.IsLinearMotion ? Accelerations.First(x => x.Name == "mm/s^2") : AngularAccelerations.First();
        }

        /// <summary>
        /// 刷新下拉框配置
        /// </summary>
        private void RefreshModelConfig()
        {
            // Reapplies the current units to every row. It reads the stored values (TimeInterval,
            // MotorSpeed and so on) and passes only their converted figures to SetValue.
            for (int i = 0; i < MotionInfos.Count; i++)
            {
                var m = MotionInfos[i];
                RefreshByBaseInfo(m);
            }
            RaisePropertyChanged("MotionInfos");
        }

        /// <summary>
        /// Converts one row's stored values into the selected units and hands each result to
        /// SetValue with its slot. The call without an index carries the interval time. V1 and V2
        /// carry motor and load speed in speed mode only, V3 carries absolute position in position
        /// mode only, and V4 and V5 carry the acceleration and deceleration times. Slot V6 is
        /// written by SetLineData or SetAngularData instead.
        /// </summary>
        private void RefreshByBaseInfo(MotionInfo m)
        {
            m.SetValue(GetShowVal(m.TimeInterval, IntervalItem));
            if (IsSpeedModel)
            {
                m.SetValue(GetShowVal(m.MotorSpeed, SpeedRevoItem), (int)MotionInfo.EmValueIndex.V1);
                m.SetValue(GetShowVal(m.LoadSpeed, SpeedItem), (int)MotionInfo.EmValueIndex.V2);
            }
            else
            {
                m.SetValue(GetShowVal(m.AbsolutePosition, LenDistanceItem), (int)MotionInfo.EmValueIndex.V3);
            }
            m.SetValue(GetShowVal(m.AccelerationTime, AccelerateItem), (int)MotionInfo.EmValueIndex.V4);
            m.SetValue(GetShowVal(m.DecelerationTime, ModerateItem), (int)MotionInfo.EmValueIndex.V5);
        }

        private double GetShowVal(double val, Unit unit)
        {
            // Expresses a stored value in the given unit with UnitProcess.DataConversion, then
            // rounds it to UnitProcess.FractionalPrecision decimal places. The unit must not be
            // null.
            return Math.Round(UnitProcess.DataConversion(val, unit.Name, unit.Type), UnitProcess.FractionalPrecision);
        }
        #endregion

        #region 逻辑处理
        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            // The order matters. RefreshTotalTime fills ShowTotalTime, which RefreshMotionTrack
            // uses for the X range. RefreshAbsolutePosition runs CalcSpeed on position-mode rows
            // before the chart reads LoadSpeed. The last step keeps _dic[InputTypeIndex] equal to
            // the table's current rows.
            RefreshTotalTime();
            RefreshAbsolutePosition();
            RefreshMotionTrack();
            _dic[InputTypeIndex] = MotionInfos.ToList();
        }

        /// <summary>
        /// 刷新总计时间
        /// </summary>
        private void RefreshTotalTime()
        {
            // Running sum of the interval times: rows of 1, 2 and 3 s show totals of 1, 3 and 6.
            double totalTime = 0;
            for (int i = 0; i < MotionInfos.Count; i++)
            {
                totalTime += MotionInfos[i].TimeInterval;
                MotionInfos[i].ShowTotalTime = totalTime;
            }
            RaisePropertyChanged("MotionInfos");
        }

        /// <summary>
        /// 刷新绝对位置
        /// </summary>
        private void RefreshAbsolutePosition()
        {
            // position and tmpSpeed carry over between rows. The previous row's end speed and the
            // accumulated position are the start values for the next row.
            double position = 0, tmpSpeed = 0;

            for (int i = 0; i < MotionInfos.Count; i++)
            {
                // In position mode each row's speed is first derived from its displacement since
                // the previous row's AbsolutePosition (0 for the first row). The new motor and
                // load speeds are then written to their shown slots.
                if (!IsSpeedModel)
                {
                    CalcSpeed(MotionInfos[i], i == 0 ? 0 : MotionInfos[i - 1].AbsolutePosition);
                    MotionInfos[i].SetValue(GetShowVal(MotionInfos[i].MotorSpeed, SpeedRevoItem), (int)MotionInfo.EmValueIndex.V1);
                    MotionInfos[i].SetValue(GetShowVal(MotionInfos[i].LoadSpeed, SpeedItem), (int)MotionInfo.EmValueIndex.V2);
                }
                if (MotorProject.CurProject.IsLinearMotion)
                {
                    SetLineData(i, ref tmpSpeed, ref position);
                }
                else
                {
                    SetAngularData(i, ref tmpSpeed, ref position);
                }
                MotionInfos[i].RaiseChanged();
            }
            RaisePropertyChanged("MotionInfos");
        }

        /// <summary>
        /// 速度计算
        /// </summary>
        /// <param name="m"></param>
        /// <param name="distance"></param>
        private void CalcSpeed(MotionInfo m, double distance)
        {
            // Splits the interval into acceleration tA, uniform tU (the rest of TimeInterval) and
            // deceleration tD. It then solves for the peak speed V that covers displacement dis
            // with a trapezoid, dis = V(0.5tA + tU + 0.5tD). Each branch below is that formula
            // with its zero terms dropped.
            double tA = m.AccelerationTime;
            double tU = m.TimeInterval - m.AccelerationTime - m.DecelerationTime;
            double tD = m.DecelerationTime;
            double dis = m.AbsolutePosition - distance;
            if (MotorProject.CurProject.IsLinearMotion)
            {
                // For linear motion the displacement is passed through DataConversion with "mm",
                // the same call GetShowVal uses to express a value in a chosen unit.
                dis = UnitProcess.DataConversion(dis, "mm", UnitProcess.UnitType.L);
            }
            double VStd = 0;

            //tU = tA = tD = 0 ----位移为0，速度可为任意值, 电机轴输入速度设置为0% 0%
            //tU 且 tD != 0     ---- 位移不为0，速度不可为任意值
            if(tA == 0 && tD == 0 && tU == 0)                                    
            {
                VStd = 0;
            }
            else if (tA == 0 && tD == 0)                                         //只有匀速
            {
                double pm = tU;
                // Uniform motion only: a dis of 200 over a tU of 2 gives 100.
                VStd = dis / pm;
            }
            else if (tA == 0)                                                    //匀速+减速
            {
                // Uniform motion then deceleration: both minus signs cancel, so VStd = dis / (tU +
                // 0.5tD). For example, tU 2, tD 1 and dis 250 give 100.
                double pm = -(tU * tD + 0.5 * Math.Pow(tD, 2));
                VStd = -(dis / pm * tD);
            }
            else if (tD == 0)                                                    //加速+匀速
            {
                // Acceleration then uniform motion: VStd = dis / (0.5tA + tU). For example, tA 1,
                // tU 2 and dis 250 give 100.
                double pm = 0.5 * Math.Pow(tA, 2) + tA * tU;
                VStd = dis / pm * tA;
            }
            else                                                                 //加速+匀速+减速
            {
                // Full trapezoid: VStd = dis / (0.5tA + tU + 0.5tD). For example, tA 1, tU 2, tD 1
                // and dis 300 give pm 3 and VStd 100. When tU is 0 the profile is a triangle that
                // peaks at the end of acceleration.
                double pm = 0.5 * Math.Pow(tA, 2) + tA * tU + 0.5 * tA * tD;
                VStd = dis / pm * tA;
            }
            if (!MotorProject.CurProject.IsLinearMotion)
            {
                // For rotary motion the speed is passed through GetStandardVal with "度/s". The
                // result goes to ChangeLoadSpeed together with the project's MotorShaftData.V.
                VStd = UnitProcess.GetStandardVal(VStd, "度/s", UnitProcess.UnitType.S);
            }
            m.ChangeLoadSpeed(VStd, MotorProject.CurProject.MotorShaftData.V);
        }

        /// <summary>
        /// 设置直线数据
        /// </summary>
        /// <param name="i"></param>
        /// <param name="tmpSpeed"></param>
        /// <param name="position"></param>
        private void SetLineData(int i, ref double tmpSpeed, ref double position)
        {
            // In speed mode a row ramps linearly from the previous row's speed to its own over
            // TimeInterval. In position mode, a is the load speed divided by the acceleration
            // time. A zero time gives a = 0 instead of a division.
            double v = MotionInfos[i].LoadSpeed;
            double t = IsSpeedModel ? MotionInfos[i].TimeInterval : MotionInfos[i].AccelerationTime;
            double a = IsSpeedModel ? Math.Abs(t) <= 0 ? 0 : (v - tmpSpeed) / t : Math.Abs(t) <= 0 ? 0 : v / t;

            if (IsSpeedModel)
            {
                // Adds the distance under the ramp, which equals the average speed times t. From 0
                // to 100 over 2 s, a = 50 and 0 + 0.5·50·4 = 100 is added. Only speed mode
                // accumulates position, because in position mode the positions are inputs.
                position += (tmpSpeed * t + 0.5 * a * Math.Pow(t, 2));
                // The running total is converted with GetStandardVal from "mm" at every row, and
                // the result becomes that row's AbsolutePosition.
                double standPosition = UnitProcess.GetStandardVal(position, "mm", UnitProcess.UnitType.L);
                MotionInfos[i].AbsolutePosition = standPosition;
                MotionInfos[i].SetValue(GetShowVal(standPosition, LenDistanceItem), (int)MotionInfo.EmValueIndex.V3);
                tmpSpeed = v;
            }

            // The acceleration is passed through GetStandardVal from "mm/s^2" and shown in slot V6
            // in the selected acceleration unit.
            var standa = UnitProcess.GetStandardVal(a, "mm/s^2", UnitProcess.UnitType.a);
            MotionInfos[i].SetValue(GetShowVal(standa, AccelerationItem), (int)MotionInfo.EmValueIndex.V6);
        }

        /// <summary>
        /// 设置角度数据
        /// </summary>
        /// <param name="i"></param>
        /// <param name="tmpSpeed"></param>
        /// <param name="position"></param>
        private void SetAngularData(int i, ref double tmpSpeed, ref double position)
        {
            double v = MotionInfos[i].LoadSpeed;
            double t = IsSpeedModel ? MotionInfos[i].TimeInterval : MotionInfos[i].AccelerationTime;
            double diffV = v - tmpSpeed;
            // Same scheme as SetLineData for rotary motion, except speeds are converted with "度/s"
            // before integrating, so the position accumulates in that unit. In position mode, a
            // uses the load speed converted with "rad/s".
            double a = Math.Abs(t) <= 0 ? 0 : IsSpeedModel ? UnitProcess.DataConversion(diffV, "度/s", UnitProcess.UnitType.S) / t : UnitProcess.DataConversion(v, "rad/s", UnitProcess.UnitType.S) / t;

            if (IsSpeedModel)
            {
                position += (UnitProcess.DataConversion(tmpSpeed, "度/s", UnitProcess.UnitType.S) * t + 0.5 * a * Math.Pow(t, 2));
                double standPosition = UnitProcess.GetStandardVal(position, "度", UnitProcess.UnitType.n);
                MotionInfos[i].AbsolutePosition = standPosition;
                MotionInfos[i].SetValue(GetShowVal(standPosition, LenDistanceItem), (int)MotionInfo.EmValueIndex.V3);
                tmpSpeed = v;
                // After the position step, a is recomputed from the same speed change converted
                // with "rad/s" instead of "度/s". The acceleration shown in V6 therefore comes from
                // the "rad/s" figure, while the position used the "度/s" one.
                a = Math.Abs(t) <= 0 ? 0 : UnitProcess.DataConversion(diffV, "rad/s", UnitProcess.UnitType.S) / t;
            }

            var standa = UnitProcess.GetStandardVal(a, "rad/s^2", UnitProcess.UnitType.alpha);
            MotionInfos[i].SetValue(GetShowVal(standa, AccelerationItem), (int)MotionInfo.EmValueIndex.V6);
        }

        /// <summary>
        /// 刷新运动轨迹
        /// </summary>
        private void RefreshMotionTrack()
        {
            // Rebuilds all lines from scratch each time. With no rows the X axis still spans 0 to
            // 10.
            _chart.Clear(false);
            
            double position = 0, tmpSpeed = 0;
            double maxTotalTime = MotionInfos.Count == 0 ? 10 : MotionInfos.Max(x => x.ShowTotalTime);
            _chart.SetXLimits(0, 0, maxTotalTime);

            for (int i = 0; i < MotionInfos.Count; i++)
            {
                //确认间隔区间的X和Y
                ValuePair Coordinate = new ValuePair();
                // Speed mode draws a straight segment from the previous row's end speed to this
                // row's speed across its interval. Position mode draws a trapezoid that starts and
                // ends at speed 0. Example: start 0, tA 1, TimeInterval 4, tD 1 and speed 100 give
                // (0,0), (1,100), (3,100) and (4,0). All points are rounded to 3 decimals.
                if (IsSpeedModel)
                {
                    Coordinate.Add((position, tmpSpeed));
                    Coordinate.Add((position + Math.Round(MotionInfos[i].TimeInterval, 3), Math.Round(MotionInfos[i].LoadSpeed, 3)));
                    tmpSpeed = Math.Round(MotionInfos[i].LoadSpeed, 3);
                }
                else
                {
                    Coordinate.Add((position, 0d));
                    Coordinate.Add((position + Math.Round(MotionInfos[i].AccelerationTime, 3), Math.Round(MotionInfos[i].LoadSpeed, 3)));
                    Coordinate.Add((position + Math.Round(MotionInfos[i].TimeInterval - MotionInfos[i].DecelerationTime, 3), Math.Round(MotionInfos[i].LoadSpeed, 3)));
                    Coordinate.Add((position + Math.Round(MotionInfos[i].TimeInterval, 3), 0d));
                }

                // X advances by the unrounded interval, so the rounding in the points does not
                // build up across rows.
                position += MotionInfos[i].TimeInterval;

                var color = i == _rowIndex ? System.Drawing.Color.Red : System.Drawing.Color.Yellow;
                var lineindex = _chart.NewLine(i == 0 ? LineText : "", color, 1, 0, true, false, 1);

                for (int j = 0; j <Coordinate.Count; j++)
                {
                    _chart.AddDataWithNoSet(lineindex, Coordinate[j].Item1, Coordinate[j].Item2);
                }
                _chart.SetAxisLimits(lineindex, Coordinate.Xs.Last(), true);
                _chart.ResetPadding();
            }

            _chart.RefreshUI();
        }

        /// <summary>
        /// 添加
        /// </summary>
        private void Add()
        {
            // The table is capped at 100 rows, the same limit that Insert and Paste check.
            if (MotionInfos.Count == 100)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("运动区间最多配置100个。"));
                return;
            }

            var info = new MotionInfo();

            // The new row starts with MotionInfo's defaults and is appended at the end. Refresh
            // then recomputes totals, positions and the chart.
            MotionInfos.Add(info);
            RaisePropertyChanged("MotionInfos");
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 插入行
        /// </summary>
        private void Insert()
        {
            if (MotionInfos.Count == 100)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("运动区间最多配置100个。"));
                return;
            }

            var info = new MotionInfo();

            // A negative RowIndex appends the row. Otherwise the new row goes before the selected
            // one and pushes it down.
            if (RowIndex < 0)
            {
                MotionInfos.Add(info);
            }
            else
            {
                MotionInfos.Insert(RowIndex, info);
            }
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 删除行
        /// </summary>
        private void Del()
        {
            // Only a selected row that exists can be deleted.
            if (RowIndex < 0 || RowIndex > MotionInfos.Count - 1)
            {
                return;
            }

            var index = RowIndex;
            MotionInfos.RemoveAt(RowIndex);
            RaisePropertyChanged("MotionInfos");
            // Keeps the same index if a row now occupies it, otherwise selects the new last row.
            // Deleting index 2 of 3 rows selects index 1, and deleting the only row sets -1.
            RowIndex = index >= 0 && index < MotionInfos.Count ? index : MotionInfos.Count - 1;
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void Clear()
        {
            // Empties the table and both mode lists, so a mode switch afterwards has nothing to
            // convert.
            MotionInfos.Clear();
            RaisePropertyChanged("MotionInfos");
            _dic.Clear();
            _dic.Add(0, new List<MotionInfo>());
            _dic.Add(1, new List<MotionInfo>());
            _chart.Clear(false);
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 上移
        /// </summary>
        private void MoveUp()
        {
            // Row 0 cannot move up, and RowIndex must point at an existing row.
            if (RowIndex < 1 || RowIndex > MotionInfos.Count - 1)
            {
                return;
            }

            MotionInfos.Move(RowIndex, RowIndex - 1);
            RefreshModelConfig();       //防止移动过去的时候，单位已发生改变了，导致显示不一致
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 下移
        /// </summary>
        private void MoveDown()
        {
            // The last row cannot move down, so RowIndex must be at most Count - 2.
            if (RowIndex < 0 || RowIndex > MotionInfos.Count - 2)
            {
                return;
            }

            MotionInfos.Move(RowIndex, RowIndex + 1);
            RefreshModelConfig();       //防止移动过去的时候，单位已发生改变了，导致显示不一致
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 剪切
        /// </summary>
        private void Cut()
        {
            if (RowIndex < 0 || RowIndex > MotionInfos.Count - 1)
            {
                return;
            }

            // The row is cloned before removal and stays on the clipboard for any number of
            // pastes.
            _copyedInfo = MotionInfos[RowIndex].DeepClone();
            MotionInfos.RemoveAt(RowIndex);
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 复制
        /// </summary>
        private void Copy()
        {
            if (RowIndex < 0 || RowIndex > MotionInfos.Count - 1)
            {
                return;
            }

            // Copy leaves the table unchanged, so it neither calls Refresh nor marks the project
            // as changed.
            _copyedInfo = MotionInfos[RowIndex].DeepClone();
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        private void Paste()
        {
            // An empty table accepts a paste whatever RowIndex is; otherwise a row that exists
            // must be selected.
            if (MotionInfos.Count > 0)
            {
                if (RowIndex < 0 || RowIndex > MotionInfos.Count - 1)
                {
                    return;
                }
            }

            if (MotionInfos.Count == 100)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("运动区间最多配置100个。"));
                return;
            }

            if (_copyedInfo == null)
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("当前无可粘贴的运动区间"));
                return;
            }

            // Inserts before the selected row, or at 0 in an empty table. It inserts the DeepClone
            // result rather than _copyedInfo itself, so the clipboard entry stays for later
            // pastes.
            MotionInfos.Insert(Math.Max(RowIndex, 0), _copyedInfo.DeepClone());
            Refresh();

            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 输入类型改变
        /// </summary>
        /// <param name="val"></param>
        private void InputTypeChanged(int val)
        {
            // The conversion runs while _inputTypeIndex still holds the old mode: choosing 0
            // converts position rows to speed rows, and choosing 1 does the reverse. Each
            // conversion writes its result into _dic under the target index.
            bool? result = val == 0 ? PositionToSpeed() : SpeedToPosition();
            if (result == true)
            {
                // On success the table is replaced by the converted list and units are reapplied.
                // Everything is then recomputed, and the mode and rows are copied to the project.
                _inputTypeIndex = val;
                IsLinear = MotorProject.CurProject.IsLinearMotion ? Visibility.Visible : Visibility.Collapsed;
                IsRotate = MotorProject.CurProject.IsLinearMotion ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("IsRotate");
                IsShowTime = IsSpeedModel ? Visibility.Collapsed : Visibility.Visible;
                MotionInfos.Clear();
                _dic[InputTypeIndex].ForEach(x =>
                {
                    MotionInfos.Add(x);
                });
                RefreshModelConfig();
                Refresh();

                MotorProject.IsChange = true;
                MotorProject.CurProject.IsSpeedModel = IsSpeedModel;
                MotorProject.CurProject.MotionInfos = MotionInfos.ToList();
            }

            // Raised on failure as well, so the bound control can read back the unchanged index.
            RaisePropertyChanged("InputTypeIndex");
        }

        /// <summary>
        /// 根据机构体更新数据
        /// </summary>
        public void RefreshByInstitutional()
        {
            // Reapplies the project's motion type. Setting IsLinear resets the unit selections
            // when linear and rotary motion have flipped.
            IsLinear = MotorProject.CurProject.IsLinearMotion ? Visibility.Visible : Visibility.Collapsed;
            IsRotate = MotorProject.CurProject.IsLinearMotion ? Visibility.Collapsed : Visibility.Visible;
            IsShowTime = IsSpeedModel ? Visibility.Collapsed : Visibility.Visible;
            RaisePropertyChanged("IsRotate");

            _chart.UpdateLineText(0, LineText);
            // Each row recalculates its load speed from the project's MotorShaftData.V through
            // RefreshLoadSpeed before its shown values are rewritten. Refresh then redraws the
            // chart.
            var v = MotorProject.CurProject.MotorShaftData.V;
            for (int i = 0; i < MotionInfos.Count; i++)
            {
                MotionInfos[i].RefreshLoadSpeed(v);
                RefreshByBaseInfo(MotionInfos[i]);
            }
            Refresh();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        public void Init()
        {
            // Unit names saved in the project are matched against the current lists. For the
            // interval, motor speed and the two time units, an unknown name falls back to the
            // first list entry here. For speed, distance and acceleration, FirstOrDefault may give
            // null, and the setter then picks the first entry of the linear or rotary list.
            MotionInfos.Clear();

            IntervalItem = Times.FirstOrDefault(x => x.Name == MotorProject.CurProject.IntervalItem.Name) ?? Times.First();
            SpeedRevoItem = SpeedRevolutions.FirstOrDefault(x => x.Name == MotorProject.CurProject.SpeedRevoItem.Name) ?? SpeedRevolutions.First();
            SpeedItem = (MotorProject.CurProject.IsLinearMotion ? Speeds : SpeedRevolutions).FirstOrDefault(x => x.Name == MotorProject.CurProject.SpeedItem.Name);
            LenDistanceItem = (MotorProject.CurProject.IsLinearMotion ? LengthDistances : AmountRotations).FirstOrDefault(x => x.Name == MotorProject.CurProject.LenDistanceItem.Name);
            AccelerateItem = Times.FirstOrDefault(x => x.Name == MotorProject.CurProject.AccelerateItem.Name) ?? Times.First();
            ModerateItem = Times.FirstOrDefault(x => x.Name == MotorProject.CurProject.ModerateItem.Name) ?? Times.First();
            AccelerationItem = (MotorProject.CurProject.IsLinearMotion ? Accelerations : AngularAccelerations).FirstOrDefault(x => x.Name == MotorProject.CurProject.AccelerationItem.Name);

            IsLinear = MotorProject.CurProject.IsLinearMotion ? Visibility.Visible : Visibility.Collapsed;
            IsRotate = MotorProject.CurProject.IsLinearMotion ? Visibility.Collapsed : Visibility.Visible;
            IsShowTime = IsSpeedModel ? Visibility.Collapsed : Visibility.Visible;
            RaisePropertyChanged("IsRotate");

            // The mode is set through the field rather than InputTypeIndex, so the saved rows are
            // loaded as they are without running a conversion.
            _inputTypeIndex = MotorProject.CurProject.IsSpeedModel ? 0 : 1;
            RaisePropertyChanged("InputTypeIndex");

            // The project's row objects themselves are added, not copies. RefreshByInstitutional
            // then recomputes them, and its Refresh stores them in _dic under the loaded mode.
            if (MotorProject.CurProject.MotionInfos?.Count > 0)
            {
                MotorProject.CurProject.MotionInfos.ForEach(x =>
                {
                    MotionInfos.Add(x);
                });
            }
            RefreshByInstitutional();
        }

        /// <summary>
        /// 速度转位置
        /// </summary>
        private bool? SpeedToPosition()
        {
            // Turns speed-mode rows into position-mode rows by matching three patterns from the
            // start of the list: a standstill row, a moving row followed by a standstill row, and
            // two equal-speed moving rows followed by a standstill row. Anything else shows
            // _tipMsg and returns false, leaving _dic[1] unchanged. Speeds are compared after
            // rounding to UnitProcess.FractionalPrecision.
            if (MotionInfos.Count == 0)
            {
                _dic[1] = new List<MotionInfo>();
                return true;
            }

            List<MotionInfo> list = new List<MotionInfo>();
            for (int i = 0; i < MotionInfos.Count; i++)
            {
                double v0 = Math.Round(MotionInfos[i].MotorSpeed, UnitProcess.FractionalPrecision);
                // A standstill row with zero time is dropped. Any other standstill row becomes a
                // row with no acceleration or deceleration time.
                if (v0 == 0)
                {
                    if (MotionInfos[i].TimeInterval == 0)
                    {
                        continue;
                    }
                    MotionInfo m = new MotionInfo()
                    {
                        TimeInterval = MotionInfos[i].TimeInterval,
                        MotorSpeed = MotionInfos[i].MotorSpeed,
                        LoadSpeed = MotionInfos[i].LoadSpeed,
                        AccelerationTime = 0,
                        DecelerationTime = 0,
                        AbsolutePosition = MotionInfos[i].AbsolutePosition
                    };
                    list.Add(m);
                    continue;
                }

                // A moving row needs a nonzero time and at least one row after it.
                if (MotionInfos[i].TimeInterval == 0)
                {
                    MotorUtility.ShowAskMsg(_tipMsg);
                    return false;
                }

                if (i + 1 >= MotionInfos.Count)
                {
                    MotorUtility.ShowAskMsg(_tipMsg);
                    return false;
                }

                double v1 = Math.Round(MotionInfos[i + 1].MotorSpeed, UnitProcess.FractionalPrecision);
                // A moving row followed by a standstill row merges into one row. The first row's
                // time becomes the acceleration time and the second's the deceleration time, with
                // no uniform part. Example: 100 for 1 s then 0 for 1 s gives TimeInterval 2, tA 1,
                // tD 1, speed 100 and the second row's position. i++ skips the consumed row.
                if (v1 == 0)
                {
                    if (MotionInfos[i + 1].TimeInterval == 0)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }
                    MotionInfo m = new MotionInfo()
                    {
                        TimeInterval = MotionInfos[i].TimeInterval + MotionInfos[i + 1].TimeInterval,
                        MotorSpeed = MotionInfos[i].MotorSpeed,
                        LoadSpeed = MotionInfos[i].LoadSpeed,
                        AccelerationTime = MotionInfos[i].TimeInterval,
                        DecelerationTime = MotionInfos[i + 1].TimeInterval,
                        AbsolutePosition = MotionInfos[i + 1].AbsolutePosition
                    };
                    list.Add(m);
                    i++;
                }
                else
                {
                    if (MotionInfos[i + 1].TimeInterval == 0)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }

                    // Otherwise the second row must keep the same speed with a nonzero time, and a
                    // third row must stop with a nonzero time.
                    if (v0 != v1)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }

                    if (i + 2 >= MotionInfos.Count)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }

                    if (Math.Round(MotionInfos[i + 2].MotorSpeed, UnitProcess.FractionalPrecision) != 0)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }

                    if (Math.Abs(MotionInfos[i + 2].TimeInterval) <= 0)
                    {
                        MotorUtility.ShowAskMsg(_tipMsg);
                        return false;
                    }
                    // Example: 100 for 1 s, 100 for 2 s and 0 for 1 s become one row of 4 s with
                    // tA 1, tD 1, speed 100 and the third row's position. i += 2 skips both
                    // consumed rows.
                    MotionInfo m = new MotionInfo()
                    {
                        TimeInterval = MotionInfos[i].TimeInterval + MotionInfos[i + 1].TimeInterval + MotionInfos[i + 2].TimeInterval,
                        MotorSpeed = MotionInfos[i + 1].MotorSpeed,
                        LoadSpeed = MotionInfos[i + 1].LoadSpeed,
                        AccelerationTime = MotionInfos[i].TimeInterval,
                        DecelerationTime = MotionInfos[i + 2].TimeInterval,
                        AbsolutePosition = MotionInfos[i + 2].AbsolutePosition
                    };
                    list.Add(m);
                    i += 2;
                }
            }
            _dic[1] = list;
            return true;
        }

        /// <summary>
        /// 位置转速度
        /// </summary>
        private bool? PositionToSpeed()
        {
            // Inverse of SpeedToPosition: each position row is split into speed rows. A row that
            // fits neither case below shows _tipMsg and returns false, leaving _dic[0] unchanged.
            if (MotionInfos.Count == 0)
            {
                _dic[0] = new List<MotionInfo>();
                return true;
            }

            List<MotionInfo> list = new List<MotionInfo>();
            for (int i = 0; i < MotionInfos.Count; i++)
            {
                MotionInfo m = MotionInfos[i];
                // A row whose acceleration, deceleration and total times are all nonzero becomes
                // an acceleration row, a uniform row and a stopping row at speed 0. Example:
                // TimeInterval 4, tA 1, tD 1 and speed 100 give 1 s at 100, 2 s at 100 and 1 s at
                // 0. A piece with zero time is left out, such as the uniform part when tA + tD
                // equals the interval.
                if (m.AccelerationTime != 0 && m.DecelerationTime != 0 && m.TimeInterval != 0)
                {
                    MotionInfo m1 = new MotionInfo()
                    {
                        TimeInterval = m.AccelerationTime,
                        MotorSpeed = m.MotorSpeed,
                        LoadSpeed = m.LoadSpeed
                    };
                    MotionInfo m2 = new MotionInfo()
                    {
                        TimeInterval = m.TimeInterval - m.AccelerationTime - m.DecelerationTime,
                        MotorSpeed = m.MotorSpeed,
                        LoadSpeed = m.LoadSpeed
                    };
                    MotionInfo m3 = new MotionInfo()
                    {
                        TimeInterval = m.DecelerationTime,
                        MotorSpeed = 0,
                        LoadSpeed = 0
                    };

                    if (m1.TimeInterval != 0)
                    {
                        list.Add(m1);
                    }

                    if (m2.TimeInterval != 0)
                    {
                        list.Add(m2);
                    }

                    if (m3.TimeInterval != 0)
                    {
                        list.Add(m3);
                    }
                }
                else if (m.TimeInterval != 0 && m.MotorSpeed == 0 && m.LoadSpeed == 0)
                {
                    // A standstill row with a nonzero time is kept as a single zero-speed row, and
                    // its V2 slot is set to 0 explicitly.
                    MotionInfo m1 = new MotionInfo()
                    {
                        TimeInterval = m.TimeInterval,
                        MotorSpeed = 0,
                        LoadSpeed = 0
                    };
                    m1.SetValue(0, (int)MotionInfo.EmValueIndex.V2);

                    if (m1.TimeInterval != 0)
                    {
                        list.Add(m1);
                    }
                }
                else
                {
                    MotorUtility.ShowAskMsg(_tipMsg);
                    return false;
                }
            }

            _dic[0] = list;
            return true;
        }
        #endregion
    }
}
