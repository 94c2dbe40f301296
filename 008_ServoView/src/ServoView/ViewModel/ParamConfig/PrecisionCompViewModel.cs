/*
 * Edits a compensation table of up to 100 points loaded from an .rtl file, shows it in a grid and
 * a chart, and writes it to the drive through Modbus addresses. OpenNew loads the file and takes
 * the point count and interval from it. Later changes to PointCount, Interval, StartPos or
 * IndexShifting rebuild Datas and the chart through ResetDatas. Init must supply the chart, and C1
 * and C2 must be set before Unit gets a non-empty value. StartEvents reads the enable, unit and
 * direction registers once and starts a 100 ms timer that polls the active point index; Dispose
 * stops the timer.
 */
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Servo.Project;
using CommunityToolkit.Mvvm.Input;
using Servo.Resources.Properties;
using Servo.Project.Utility;
using Servo.Project.Config;
using ServoView.View.Controls;
using System.Timers;
using CustomView;
using System.Windows.Threading;

namespace ServoView.ViewModel.ParamConfig
{
    public class PrecisionCompViewModel : BaseViewModel
    {
        private string _unit;

        /// <summary>
        /// Grid columns whose headers the Unit setter rewrites; they are assigned from outside and
        /// must exist before Unit is given a non-empty value, or the setter dereferences null.
        /// </summary>
        public System.Windows.Controls.DataGridTextColumn C1;
        public System.Windows.Controls.DataGridTextColumn C2;

        private bool _enableFunc;
        public bool EnableFunc
        {
            get { return _enableFunc; }
            set
            {
                _enableFunc = value;
                RaisePropertyChanged("EnableFunc");
                // FormEnabled is kept as the inverse, so the table form is locked while
                // compensation is switched on.
                FormEnabled = !_enableFunc;

                // Offline, only the local flag and FormEnabled change and nothing is sent.
                if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                {
                    // Turning on first writes the header and table (Write also shows its own
                    // messages) and waits 50 ms before the enable flag is written; turning off
                    // only writes 0 to the flag.
                    if (value)
                    {
                        Write();
                        System.Threading.Thread.Sleep(50);
                    }

                    ProjectManager.Instance.CurrentProject.WriteSingle(RealParaItem.SerialNumToModbusAddress("PA-70"), (short)(value ? 1 : 0));

                }
            }
        }

        private bool _formEnabled = true;
        public bool FormEnabled
        {
            get { return _formEnabled; }
            set
            {
                _formEnabled = value;
                RaisePropertyChanged("FormEnabled");
            }
        }

        public string ShowUnit { get; set; }
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                RaisePropertyChanged("Unit");

                // An empty unit leaves ShowUnit and the column headers unchanged.
                if (string.IsNullOrEmpty(_unit))
                {
                    return;
                }

                // The suffix picks the display unit: "0-um" gives "um" and headers such as
                // Position(um); a value ending in neither suffix gives empty parentheses.
                var unitShow = string.Empty;
                if (_unit.EndsWith("mm"))
                {
                    unitShow = "mm";
                }
                else if (_unit.EndsWith("um"))
                {
                    unitShow = "um";
                }

                ShowUnit = unitShow;
                C1.Header = Resources.Position + "(" + unitShow + ")";
                C2.Header = Resources.Check + "(" + unitShow + ")";

                RaisePropertyChanged("ShowUnit");
            }
        }

        private double _interval;
        public double Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                RaisePropertyChanged("Interval");
                // Each change to Interval, StartPos, PointCount or IndexShifting rebuilds the
                // table, which does nothing until a file has been opened.
                ResetDatas();
            }
        }

        private double _startPos;
        public double StartPos
        {
            get { return _startPos; }
            set
            {
                _startPos = value;
                RaisePropertyChanged("StartPos");
                ResetDatas();
            }
        }

        public ObservableCollection<RtlData> Datas { get; set; } = new ObservableCollection<RtlData>();

        private uint _pointCount = 1;
        public uint PointCount
        {
            get { return _pointCount; }
            set
            {
                // Zero is rejected here without a notification; OpenNew sets the field directly
                // and skips this check.
                if (value < 1)
                {
                    return;
                }

                _pointCount = value;
                RaisePropertyChanged("PointCount");
                ResetDatas();
            }
        }

        ObservableCollection<string> _units = new ObservableCollection<string>();

        public ObservableCollection<string> Units
        {
            get { return _units; }
            set
            {
                _units = value;
            }
        }

        private uint _indexShifting;
        public uint IndexShifting
        {
            get { return _indexShifting; }
            set
            {
                _indexShifting = value;
                RaisePropertyChanged("IndexShifting");
                ResetDatas();
            }
        }

        private int _direct;
        public int Direction
        {
            get { return _direct; }
            set
            {
                _direct = value;
                RaisePropertyChanged("Direction");
            }
        }

        /// <summary>
        /// Filled only by _timer_Tick from the polled status word; the public setter stores nothing
        /// and only raises a change notification, as does the one for EnableCircle.
        /// </summary>
        private bool _enablePrec;
        public bool EnablePrec
        {
            get { return _enablePrec; }
            set
            {
                RaisePropertyChanged("EnablePrec");
            }
        }

        private bool _enableCircle;
        public bool EnableCircle
        {
            get { return _enableCircle; }
            set
            {
                RaisePropertyChanged("EnableCircle");
            }
        }

        /// <summary>
        /// Point index reported by the drive while precision compensation is active, or -1
        /// otherwise.
        /// </summary>
        private int _dataIndex;
        public int DataIndex
        {
            get { return _dataIndex; }
            set
            {
                _dataIndex = value;
                RaisePropertyChanged("DataIndex");
            }
        }

        ObservableCollection<string> _directions = new ObservableCollection<string>();
        public ObservableCollection<string> Directions
        {
            get { return _directions; }
            set { _directions = value; }
        }

        public PrecisionCompViewModel()
        {
            // Entries use an "n-label" form whose leading digit matches the register value, so
            // Units[1] is mm and is written as 1.
            Units.Clear();
            Units.Add("0-um");
            Units.Add("1-mm");

            // The field is set rather than the property, so the column headers, which may not be
            // assigned yet, are not touched.
            _unit = Units[0];

            Directions.Clear();
            Directions.Add("0-" + Resources.ForwardDirection);
            Directions.Add("1-" + Resources.ReverseDirection);

            _direct = 0;

            // The timer ticks on the UI thread every 100 ms but is only started by StartEvents.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += _timer_Tick;

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            // The index is saved before the list is rebuilt and reassigned afterwards, raising a
            // Direction notification so the selection can be matched against the new labels.
            var cur = _direct;
            Directions.Clear();
            Directions.Add("0-" + Resources.ForwardDirection);
            Directions.Add("1-" + Resources.ReverseDirection);

            RaisePropertyChanged("Directions");

            Direction = cur;
        }

        #region Command

        public ICommand OpenCommand
        {
            get
            {
                return new RelayCommand(OpenNew);
            }
        }

        public ICommand WriteCommand
        {
            get
            {
                return new RelayCommand(Write);
            }
        }

        #endregion

        private RTLModel _openedRtl;
        public void OpenNew()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "rtl | *.rtl";
            openFileDialog.RestoreDirectory = true;

            // Cancelling the dialog keeps the previous file and table.
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            _openedRtl = RTLModel.Init(openFileDialog.FileName);

            // Point count and interval are set through their fields, so ResetDatas runs once at
            // the end instead of once per property; StartPos is left unchanged.
            _pointCount = _openedRtl.TargetCount;
            RaisePropertyChanged("PointCount");

            // The file's spacing per target is multiplied by 1000 when the unit is um, so 0.5
            // becomes 500; for mm it is used as is.
            _interval = _openedRtl.SingleTarget * (_unit.EndsWith("um") ? 1000 : 1);
            RaisePropertyChanged("Interval");

            ResetDatas();
        }

        private Chart _chart;
        /// <summary>
        /// Must be called before ResetDatas has an opened file to draw, since ResetDatas uses the
        /// chart without a null check.
        /// </summary>
        public void Init(Chart chart)
        {
            _chart = chart;
        }

        public void StartEvents()
        {
            _timer.Start();

            ReadInitParams();
        }

        public void Dispose()
        {
            _timer.Stop();
        }

        public void ReadInitParams()
        {
            // An empty unit is filled through the property, so the headers update as well.
            if (string.IsNullOrEmpty(_unit))
            {
                Unit = Units.First();
            }

            // IndexShifting is reset through its field, so the table is not rebuilt here.
            _indexShifting = 0;
            RaisePropertyChanged("IndexShifting");

            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                var addr = RealParaItem.SerialNumToModbusAddress("PA-70");

                // Eight registers are read starting at PA-70: index 0 is the enable flag, 6 the
                // unit (1 means mm) and 7 the direction. A short read leaves all three unchanged.
                var vals = ProjectManager.Instance.CurrentProject.ReadVals(addr, 8);
                if (vals.Length == 8)
                {
                    // The field is set directly because the EnableFunc setter would write the
                    // value back to the drive.
                    _enableFunc = vals[0] == 1;
                    RaisePropertyChanged("EnableFunc");

                    Unit = vals[6] == 1 ? Units[1] : Units[0];

                    Direction = vals[7];
                }
            }
        }

        private DispatcherTimer _timer;
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }

            // Two status registers are read: vals[0] is the point index, and vals[1] packs the
            // circle flag in its low byte and the precision flag in its high byte, so 0x0100 gives
            // precision on and circle off.
            var vals = ProjectManager.Instance.CurrentProject.ReadVals(5149, 2);
            if (vals.Length == 2)
            {
                _enableCircle = (vals[1] & 0xFF) == 1;
                _enablePrec = ((vals[1] >> 8) & 0xFF) == 1;
                // The index is kept only while precision is on and it lies within 0..PointCount,
                // so index 12 with PointCount 10 gives -1.
                if (_enablePrec && vals[0] >= 0 && vals[0] <= PointCount)
                {
                    DataIndex = vals[0];
                }
                else
                {
                    DataIndex = -1;
                }

                RaisePropertyChanged("EnablePrec");
                RaisePropertyChanged("EnableCircle");
            }
        }

        /// <summary>
        /// Rebuilds Datas and the chart from the opened file: the file's points are cut to
        /// PointCount or padded with zero-data points, then renumbered to start after
        /// IndexShifting.
        /// </summary>
        private void ResetDatas()
        {
            if (_openedRtl == null)
            {
                return;
            }

            Datas.Clear();
            _chart.Clear();
            _chart.NewLine("", System.Drawing.Color.White, thickness: 1.5);
            _chart.SetXLabel("Point");
            _chart.SetShowTip(true);

            if (_openedRtl.Datas.Count > 0)
            {
                var tmpDatas = new System.Collections.Generic.List<RtlData>();
                _openedRtl.Datas.ForEach(x => tmpDatas.Add(x));

                if (PointCount <= _openedRtl.Datas.Count)
                {
                    tmpDatas = tmpDatas.Take((int)PointCount).ToList();
                }
                else
                {
                    for (int i = 0; i < PointCount - _openedRtl.Datas.Count; i++)
                    {
                        // Padding rows get Data 0; their Target and TargetValue are overwritten by
                        // the renumbering loop below.
                        tmpDatas.Add(new RtlData() { Target = tmpDatas.Count + 1, TargetValue = (tmpDatas.Count) * Interval + StartPos, Data = 0 });
                    }
                }

                _chart.SetXLimits(xStart: 0, xEnd: ((int)IndexShifting) + 1, xMaxStart: tmpDatas.Count + (int)IndexShifting);
                tmpDatas.ForEach(x =>
                 {
                     // Example: with IndexShifting 2, Interval 10 and StartPos 5, the first row
                     // gets Target 3 and TargetValue 25, and the second gets Target 4 and
                     // TargetValue 35.
                     x.Target = Datas.Count + 1 + (int)IndexShifting;
                     x.TargetValue = (Interval * (x.Target - 1)) + StartPos;
                     Datas.Add(x);

                     _chart.AddDataWithNoSet(0, x.Target, x.Data);
                 });

                _chart.SetAxisLimits(0, tmpDatas.Last().Target);
                _chart.ResetPadding();
            }

            RaisePropertyChanged("Datas");
            _chart.RefreshUI();
        }

        /// <summary>
        /// Sends a seven-register header at PA-71 and then a fixed table of 100 registers at PA-78.
        /// </summary>
        private void Write()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            if (Datas.Count == 0)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("当前无可写入的数据！"));
                return;
            }


            var project = ProjectManager.Instance.CurrentProject;

            double scale = 100;

            // The header count includes the shift and is capped at 100, so PointCount 98 with
            // IndexShifting 5 gives 100.
            var totalCount = Math.Min(PointCount + IndexShifting, 100);

            // StartPos and Interval are split into a low and a high part in base 10000, so 123456
            // becomes 3456 and 12, with fractions truncated. The unit word is 0 for um and 1 for
            // mm.
            var head = new short[]
            {
                (short)(StartPos % 10000),
                (short)(StartPos / 10000),

                (short)(Interval % 10000),
                (short)(Interval / 10000),

                (short)totalCount,
                (short)(_unit.EndsWith("um")?0:1),
                (short)Direction,
            };
            project.WriteSingle(RealParaItem.SerialNumToModbusAddress("PA-71"), head);

            System.Threading.Thread.Sleep(100);

            // Entries below IndexShifting stay zero. Data is scaled by 100 and kept within -32768 to
            // 32767, so 1.234 becomes 123.
            var vals = new short[100];
            // The loop also stops at 100 entries, so rows beyond that are not sent.
            for (uint i = IndexShifting; i < Datas.Count + IndexShifting && i < vals.Length; i++)
            {
                var t = (int)(i - IndexShifting);
                var d = Datas[t].Data * scale;
                vals[i] = d <= 32767 ? (d >= -32768 ? (short)d : (short)(-32768)) : (short)32767;
            }

            project.WriteSingle(RealParaItem.SerialNumToModbusAddress("PA-78"), vals);

            Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
        }
    }
}
