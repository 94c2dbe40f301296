/*
 * Smooths three sampled curves held in a MechanicalProConfig and draws them against frequency on
 * two log charts: the current or file curve, a last or first-comparison curve, and a locked or
 * second-comparison curve, each with its own color and label. Loading .svp XML files switches the
 * view into a comparison mode, which changes the labels and disables the chart menus;
 * CloseHistory, CloseData and DisposeData undo that state. It also edits one of five notch filters
 * in the running project by reading its frequency, damping and bandwidth, tracking user edits with
 * dirty flags, range-checking the values and writing them back. InitCharts must run before any
 * member that touches LogCharts, and InitEvents and DisposeEvents add and remove the ParamsLoaded
 * subscription.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using ServoView;
using ServoView.View.Controls;
using ServoView.View.HarmoniousConfig;
using ServoView.ViewModel.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using ServoView.ViewModel.HarmoniousConfig;
using Servo.BaseTool.Extended;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class MechanicalPropertieViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once by InitCharts. Chart 0 receives series 0 and chart 1 receives series 1 of every
        /// curve, so at least two charts are needed. Any member that iterates this list throws
        /// while it is still null.
        /// </summary>
        private List<LogChart> LogCharts;
        public static MechanicalPropertieViewModel Instance = null;
        /// <summary>
        /// Holds the current, last and locked sampling data and does the smoothing and processing.
        /// OpenMD passes it by ref to the measurement window, so that window can assign a new
        /// instance.
        /// </summary>
        private MechanicalProConfig _mConfig = new MechanicalProConfig();
        /// <summary>
        /// Drawing colors for slots 0, 1 and 2. They start equal to the OpenFiles brushes set in
        /// the constructor, and UpdateColor keeps the two in step.
        /// </summary>
        private System.Drawing.Color _nowColor = System.Drawing.Color.White;
        private System.Drawing.Color _lastColor = System.Drawing.Color.Yellow;
        private System.Drawing.Color _lockColor = System.Drawing.Color.FromArgb(255, 0, 255, 255);

        public Guid GUID;

        private string _cursorTip1, _cursorTip2, _currentTip, _lastTip, _lockTip;
        private bool _isOpened;
        private Visibility _isShowTip2;

        /// <summary>
        /// One row per curve slot, holding the loaded file name and the brush shown for that slot.
        /// Tag equals the slot index that UpdateColor and CloseData use.
        /// </summary>
        public class OpenedFile : BaseViewModel
        {
            private string _name;
            private SolidColorBrush _color;

            public string FileName
            {
                get => _name;
                set
                {
                    _name = value;
                    RaisePropertyChanged("FileName");
                }
            }

            public SolidColorBrush Color
            {
                get => _color;
                set
                {
                    _color = value;
                    RaisePropertyChanged("Color");
                }
            }

            public int Tag { get; set; }
        }

        public ObservableCollection<OpenedFile> OpenFiles { get; set; } = new ObservableCollection<OpenedFile>();

        private bool _showCursor = false;

        private bool _checkV = false;
        /// <summary>
        /// Pushes the flag to every chart's view model, then raises IsSelHLine. The event argument
        /// is fixed per property (false here, true in CheckH) and does not carry the new value.
        /// </summary>
        public bool CheckV
        {
            get => _checkV;
            set
            {
                _checkV = value;
                RaisePropertyChanged("CheckV");

                LogCharts.ForEach(x =>
                {
                    x.ViewModel.CheckV = value;
                });
                IsSelHLine?.Invoke(null, new BoolEventArgs(false));
            }
        }

        private bool _checkH = true;
        public bool CheckH
        {
            get => _checkH;
            set
            {
                _checkH = value;
                RaisePropertyChanged("CheckH");

                LogCharts.ForEach(x =>
                {
                    x.ViewModel.CheckH = value;
                });
                IsSelHLine?.Invoke(null, new BoolEventArgs(true));
            }
        }

        private bool _checkLock = false;
        /// <summary>
        /// Only propagated to the charts; unlike CheckV and CheckH it raises no IsSelHLine event.
        /// </summary>
        public bool CheckLock
        {
            get => _checkLock;
            set
            {
                _checkLock = value;
                RaisePropertyChanged("CheckLock");
                LogCharts.ForEach(x =>
                {
                    x.ViewModel.CheckLock = value;
                });
            }
        }

        public ObservableCollection<ChartCursorShow> CursorInfos { get; set; } = new ObservableCollection<ChartCursorShow>();

        public EventHandler<BoolEventArgs> IsSelHLine;

        public EventHandler ABChanged;

        /// <summary>
        /// Each instance gets a new GUID, subscribes to project-state and parameter-change events,
        /// reads the drop-point count from the setup INI file and creates the three curve slots.
        /// </summary>
        private MechanicalPropertieViewModel()
        {
            GUID = Guid.NewGuid();

            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                // Marshalled through the dispatcher so the bound property changes on the UI
                // thread. A missing project counts as not running.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    IsRunEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
                });
            };

            ServoEvents.ParamsChanged += UpdataParams;

            // Number of trailing points SampleDataToPair trims from each curve. An empty entry
            // gives 0, and an entry that does not parse also leaves 0 because TryParse writes 0 on
            // failure.
            var drop_str = InIHelper.ReadString("General", "DropPoints", "", ServoProject.SoftSetupIniPath);
            if (string.IsNullOrEmpty(drop_str))
            {
                _dropPoints = 0;
            }
            else
            {
                int.TryParse(drop_str, out _dropPoints);
            }

            // Slot 0 is the current or file curve (white), 1 the last or first comparison (yellow)
            // and 2 the locked or second comparison (cyan), matching the three drawing colors.
            OpenFiles.Add(new OpenedFile() { Color = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), Tag = 0 });
            OpenFiles.Add(new OpenedFile() { Color = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0)), Tag = 1 });
            OpenFiles.Add(new OpenedFile() { Color = new SolidColorBrush(Color.FromArgb(255, 0, 255, 255)), Tag = 2 });
            RaisePropertyChanged("OpenFiles");
        }

        /// <summary>
        /// Only slots 0 to 2 exist, and other indices are ignored. The WPF color replaces the slot
        /// brush and is converted into the chart drawing color, then everything is redrawn so the
        /// change shows at once.
        /// </summary>
        public void UpdateColor(int index, Color color)
        {
            if (index < 0 || index > 2) return;
            OpenFiles[index].Color = new SolidColorBrush(color);
            if (index == 0)
            {
                _nowColor = ColorConvertor.DrawingColor(color);
            }
            else if (index == 1)
            {
                _lastColor = ColorConvertor.DrawingColor(color);
            }
            else if (index == 2)
            {
                _lockColor = ColorConvertor.DrawingColor(color);
            }
            SetShowData();
        }

        #region 参数绑定

        /// <summary>
        /// SmoothNumber n gives a mean-filter window of 2n-1 points, so the default 8 gives 15.
        /// SmoothMax is the UI upper bound; SetShowData may raise it to fit the data, capped at
        /// 100.
        /// </summary>
        private int _smoothNumber = 8, _smoothMin = 1;
        private decimal _smoothMax = 100;

        private string _fileFilter = "SVP|*.svp";

        private bool _showLastCurve = true;
        private bool _showSecond = false;
        private int _damping, _dropPoints;
        /// <summary>
        /// Nine display strings. The unlock path blanks entries 2, 5 and 8.
        /// </summary>
        private string[] _showDatas = new string[9];
        private string _state;
        private int _freq = 5000;
        private int _bandWidth = 70;
        private ItemStruct _selectedFilter;
        private ObservableCollection<ItemStruct> _filters = new ObservableCollection<ItemStruct>();
        /// <summary>
        /// Dirty flags for frequency, bandwidth and damping. They are set when a value really
        /// changes and cleared after a write, clear, reload or external update.
        /// </summary>
        private bool _changed1, _changed2, _changed3;

        private bool _isEnabled;
        private bool _isRunEnabled = true;

        private bool _chkLast, _chkCurrent;
        /// <summary>
        /// Checking locks a copy of the last curve and unchecking releases any lock. The lock
        /// methods set both check boxes' backing fields directly, which keeps the two boxes
        /// exclusive without re-entering these setters.
        /// </summary>
        public bool CheckedLast
        {
            get => _chkLast;
            set
            {
                _chkLast = value;
                RaisePropertyChanged("CheckedLast");
                if (value)
                {
                    MenuClick_lock_locking_last_curve();
                }
                else
                {
                    MenuClick_lock_unlock_curve();
                }
            }
        }

        /// <summary>
        /// Same pattern as CheckedLast, but checking locks a copy of the current curve.
        /// </summary>
        public bool CheckedCurrent
        {
            get => _chkCurrent;
            set
            {
                _chkCurrent = value;
                RaisePropertyChanged("CheckedCurrent");

                if (value)
                {
                    MenuClick_lock_current_curve();
                }
                else
                {
                    MenuClick_lock_unlock_curve();
                }
            }
        }

        public int SmoothNumber
        {
            get => _smoothNumber;
            set
            {
                // Redraws only on a real change, because each redraw clears and refills every
                // chart.
                if (_smoothNumber == value) return;
                _smoothNumber = value;
                RaisePropertyChanged("SmoothNumber");
                SetShowData();
            }
        }

        public int SmoothMin
        {
            get => _smoothMin;
            set
            {
                _smoothMin = value;
                RaisePropertyChanged("SmoothMin");
            }
        }

        public decimal SmoothMax
        {
            get => _smoothMax;
            set
            {
                _smoothMax = value;
                RaisePropertyChanged("SmoothMax");
            }
        }

        public bool ShowCursor
        {
            get => _showCursor;
            set
            {
                _showCursor = value;
                RaisePropertyChanged("ShowCursor");
                
                // Applies the cursor tips to all charts; OpenMD applies the same setting again
                // after a redraw.
                LogCharts.ForEach(x =>
                {
                    x.SetShowTip(_showCursor);
                });
            }
        }

        public bool ShowLastCurve
        {
            get => _showLastCurve;
            set
            {
                _showLastCurve = value;
                RaisePropertyChanged("ShowLastCurve");
                // Hiding the last curve keeps its data; SetShowData only skips smoothing and
                // drawing it.
                SetShowData();
            }
        }

        public bool ShowSecond
        {
            get => _showSecond;
            set
            {
                _showSecond = value;
                RaisePropertyChanged("ShowSecond");
                // Matters only in comparison mode, where DrawChart draws the locked slot only
                // while this is true.
                SetShowData();
            }
        }

        public string[] ShowData
        {
            get => _showDatas;
            set
            {
                _showDatas = value;
                RaisePropertyChanged("ShowData");
            }
        }

        /// <summary>
        /// 顯示的濾波器狀態
        /// </summary>
        public string FilterState
        {
            get => _state;
            set
            {
                _state = value;
                RaisePropertyChanged("FilterState");
            }
        }

        /// <summary>
        /// 顯示的濾波器頻率
        /// </summary>
        public int FilterFreq
        {
            get => _freq;
            set
            {
                // Marks the frequency dirty only when the value differs. Code that loads values
                // from the project resets the flag after assigning.
                if (_freq != value)
                {
                    IsChanged1 = true;
                }
                _freq = value;
                RaisePropertyChanged("FilterFreq");
            }
        }

        /// <summary>
        /// 顯示的濾波器寬度
        /// </summary>
        public int FilterBandWidth
        {
            get => _bandWidth;
            set
            {
                // Same rule as FilterFreq, using the bandwidth flag IsChanged2.
                if (_bandWidth != value)
                {
                    IsChanged2 = true;
                }
                _bandWidth = value;
                RaisePropertyChanged("FilterBandWidth");
            }
        }

        /// <summary>
        /// 顯示的濾波器衰減度
        /// </summary>
        public int FilterDamping
        {
            get => _damping;
            set
            {
                // Same rule as FilterFreq, using the damping flag IsChanged3.
                if (_damping != value)
                {
                    IsChanged3 = true;
                }
                _damping = value;
                RaisePropertyChanged("FilterDamping");
            }
        }

        public bool IsChanged1
        {
            get => _changed1;
            set
            {
                _changed1 = value;
                RaisePropertyChanged("IsChanged1");
            }
        }

        public bool IsChanged2
        {
            get => _changed2;
            set
            {
                _changed2 = value;
                RaisePropertyChanged("IsChanged2");
            }
        }

        public bool IsChanged3
        {
            get => _changed3;
            set
            {
                _changed3 = value;
                RaisePropertyChanged("IsChanged3");
            }
        }

        /// <summary>
        /// 陷波下拉菜單
        /// </summary>
        public ObservableCollection<ItemStruct> Filters
        {
            get => _filters;
            set
            {
                _filters = value;
                RaisePropertyChanged("Filters");
            }
        }

        public ItemStruct SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                // Selecting a different notch filter reloads its stored values through
                // Filter_Changed. Selecting the same item again does nothing.
                if (_selectedFilter == value) return;
                _selectedFilter = value;
                RaisePropertyChanged("SelectedFilter");
                Filter_Changed();
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsRunEnabled
        {
            get => _isRunEnabled;
            set
            {
                if (_isRunEnabled == value) return;
                _isRunEnabled = value;
                RaisePropertyChanged("IsRunEnabled");
            }
        }

        #region show text

        public string CursorTip1
        {
            get => _cursorTip1;
            set
            {
                _cursorTip1 = value;
                RaisePropertyChanged("CursorTip1");
            }
        }

        public string CursorTip2
        {
            get => _cursorTip2;
            set
            {
                _cursorTip2 = value;
                RaisePropertyChanged("CursorTip2");
            }
        }

        public string CurrentTip
        {
            get => _currentTip;
            set
            {
                _currentTip = value;
                RaisePropertyChanged("CurrentTip");
            }
        }

        public string LastTip
        {
            get => _lastTip;
            set
            {
                _lastTip = value;
                RaisePropertyChanged("LastTip");
            }
        }

        public string LockTip
        {
            get => _lockTip;
            set
            {
                _lockTip = value;
                RaisePropertyChanged("LockTip");
            }
        }

        #endregion

        public Visibility IsShowTip2
        {
            get => _isShowTip2;
            set
            {
                _isShowTip2 = value;
                RaisePropertyChanged("IsShowTip2");
            }
        }

        public bool IsOpened
        {
            get => _isOpened;
            set
            {
                // Switches every curve label between file-comparison wording and live-measurement
                // wording. The second cursor tip is shown only in comparison mode, while
                // CursorTip2 is set in both modes.
                _isOpened = value;
                RaisePropertyChanged("IsOpened");
                var a = LanguageManager.Instance.GetResoucesString("比对");
                CursorTip2 = $"{a}2";//比對2
                if (_isOpened)
                {
                    CursorTip1 = $"{a}1";//比對1
                    CurrentTip = LanguageManager.Instance.GetResoucesString("文件数据");
                    LastTip = $"{a}1";//比对1
                    LockTip = $"{a}2";//比对2

                    IsShowTip2 = Visibility.Visible;
                }
                else
                {
                    CursorTip1 = LanguageManager.Instance.GetResoucesString("显示上次曲线");
                    CurrentTip = LanguageManager.Instance.GetResoucesString("本次数据");
                    LastTip = LanguageManager.Instance.GetResoucesString("上次数据");
                    LockTip = LanguageManager.Instance.GetResoucesString("锁定数据");

                    IsShowTip2 = Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Each getter returns a new RelayCommand, so a binding that reads it again gets a fresh
        /// instance. None of these commands has a CanExecute condition.
        /// </summary>
        public ICommand FilterWriteCommand => new RelayCommand(WriteFilter);

        public ICommand FilterClearCommand => new RelayCommand(ClearFilter);

        public ICommand OpenMDCommand => new RelayCommand(OpenMD);

        public ICommand OpenPZFCommand => new RelayCommand(OpenPZF);

        public ICommand OpenCommand => new RelayCommand(OpenFile);

        public ICommand SaveCommand => new RelayCommand(SaveFile);

        public ICommand OpenFirstCommand => new RelayCommand(OpenFirst);

        public ICommand OpenSecCommand => new RelayCommand(OpenSecond);

        public ICommand LockCurrentCommand => new RelayCommand(MenuClick_lock_current_curve);

        public ICommand LockLastCommand => new RelayCommand(MenuClick_lock_locking_last_curve);

        public ICommand CancelLockCommand => new RelayCommand(MenuClick_lock_unlock_curve);

        #endregion

        /// <summary>
        /// Parameter names of the five notch filters, taken as references to the resonance-filter
        /// view model's lists when this instance is built. All four lists are indexed by
        /// SelectedFilter.Value, 0 to 4.
        /// </summary>
        private readonly List<string> _notchFilter = ResonanceSupFilterViewModel.Instance._resonanceFilter;
        private readonly List<string> _notchFilterFre = ResonanceSupFilterViewModel.Instance._resonanceFilterFre;
        private readonly List<string> _notchBandwidth = ResonanceSupFilterViewModel.Instance._resonanceBandwidth;
        private readonly List<string> _notchAttenuation = ResonanceSupFilterViewModel.Instance._resonanceDepth;

        /// <summary>
        /// The constructor is private, so instances are created only through this factory.
        /// </summary>
        public static MechanicalPropertieViewModel NewInstance()
        {
            return new MechanicalPropertieViewModel();
        }

        /// <summary>
        /// 刷新参数
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void ReLoadParams(object s, EventArgs e)
        {
            // IsEnabled requires the project to define every notch enable name and every notch
            // frequency name. The bandwidth and depth names are not checked here.
            IsRunEnabled = ProjectManager.Instance.CurrentProject?.IsRunning ?? false;
            if (ProjectManager.Instance.CurrentProject != null)
            {
                IsEnabled = _notchFilter.TrueForAll(o => ProjectManager.Instance.CurrentProject.IsExistParam(o)) &&
                            _notchFilterFre.TrueForAll(o => ProjectManager.Instance.CurrentProject.IsExistParam(o));
            }
            else
            {
                IsEnabled = false;
            }

            // The filter list is built once, on the UI thread, the first time a project is
            // present.
            if (_filters.Count == 0 && ProjectManager.Instance.CurrentProject != null)
            {
                Application.Current?.Dispatcher.Invoke(InitComboBox);
            }

            // Filter fields are loaded from parameters only while the project is running.
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                Filter_Changed();
            }
        }

        public void InitData(params LogChart[] logCharts)
        {
            // Order matters: the config is reset, then parameters and filter state are reloaded,
            // the charts are attached, and finally IsOpened is set to false, which also resets all
            // labels to live-measurement text.
            _mConfig.ReInit();

            ReLoadParams(null, null);
            InitCharts(logCharts);

            IsOpened = false;
        }

        public void InitCharts(params LogChart[] logCharts) 
        {
            // Charts are bound only once. Later calls, including those made from InitData, keep
            // the first set and ignore their arguments.
            if (LogCharts != null && LogCharts.Count > 0)
            {
                return;
            }
            LogCharts = logCharts.ToList();
            LogCharts.ForEach(x =>
            {
                // Removing before adding stops a handler from being attached twice when the same
                // chart is passed again.
                x.FindLine -= AddChartLine;
                x.FindLine += AddChartLine;
                x.LockLine -= LockLine;
                x.LockLine += LockLine;
                x.SetShowTip(_showCursor);
            });

            // Only the first chart's toolbar events are watched, and SyncLine replays them on the
            // second chart.
            LogCharts.First().SyncChartBtns -= SyncLine;
            LogCharts.First().SyncChartBtns += SyncLine;
        }

        /// <summary>
        /// 初始化陷波器
        /// </summary>
        private void InitComboBox()
        {
            // Five entries whose Value 0 to 4 is the index into the notch name lists. Assigning
            // SelectedFilter triggers Filter_Changed, which loads entry 0.
            _filters = new ObservableCollection<ItemStruct>()
            {
                new ItemStruct(LanguageManager.Instance.GetResoucesString("第一陷波器"), 0),
                new ItemStruct(LanguageManager.Instance.GetResoucesString("第二陷波器"), 1),
                new ItemStruct(LanguageManager.Instance.GetResoucesString("第三陷波器"), 2),
                new ItemStruct(LanguageManager.Instance.GetResoucesString("第四陷波器"), 3),
                new ItemStruct(LanguageManager.Instance.GetResoucesString("第五陷波器"), 4)
            };
            Filters = _filters;
            SelectedFilter = Filters.First();
        }

        private void AddChartLine(object sender, DoubleEventArgs e)
        {
            // Missing args or a zero value are ignored. Otherwise the line is added on every
            // chart, including the one that raised the event.
            if (e == null || e.Value == 0) return;

            LogCharts.ForEach(x => x.AddChart(e));
        }

        private void LockLine(object sender, IntEventArgs e)
        {
            if (e == null) return;

            // Chart menu codes: 0 unlocks, 1 locks the current curve and 2 locks the last curve;
            // other values are ignored.
            switch (e.Value)
            {
                case 0:
                    MenuClick_lock_unlock_curve();
                    break;
                case 1:
                    MenuClick_lock_current_curve();
                    break;
                case 2:
                    MenuClick_lock_locking_last_curve();
                    break;
                default: break;
            }
        }

        private void SyncLine(object sender, IntEventArgs e)
        {
            if (e == null) return;

            // Replays a first-chart toolbar click on the second chart: 0 hand, 1 cross, 2 tip
            // display, 3 line change.
            switch (e.Value)
            {
                case 0:
                    LogCharts[1].HandClick(null, null);
                    break;
                case 1:
                    LogCharts[1].CrossClick(null, null);
                    break;
                case 2:
                    LogCharts[1].ShowTipClick(null, null);
                    break;
                case 3:
                    LogCharts[1].ChangeLineClick(null, null);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 锁定历史曲线
        /// </summary>
        protected void MenuClick_lock_locking_last_curve()
        {
            // Nothing can be locked without a last curve. Series 0 and 1 are copied into new
            // lists, so later changes to the last curve leave the lock unchanged.
            if (_mConfig.LastSamplingData.DataSampled.Count == 0) return;
            _mConfig.LockSamplingData.DataSampled.Clear();
            _mConfig.LockSamplingData.Frequence.Clear();
            var so_A = new List<double>();
            so_A.AddRange(_mConfig.LastSamplingData.DataSampled[0]);
            _mConfig.LockSamplingData.DataSampled.Add(so_A);
            var so_Vi = new List<double>();
            so_Vi.AddRange(_mConfig.LastSamplingData.DataSampled[1]);
            _mConfig.LockSamplingData.DataSampled.Add(so_Vi);
            _mConfig.LockSamplingData.Frequence.AddRange(_mConfig.LastSamplingData.Frequence);
            // The backing fields are set directly, so the CheckedLast and CheckedCurrent setters
            // do not call the lock methods again.
            _chkLast = true;
            RaisePropertyChanged("CheckedLast");
            _chkCurrent = false;
            RaisePropertyChanged("CheckedCurrent");
            SetShowData();
        }

        /// <summary>
        /// 解锁固定曲线
        /// </summary>
        protected void MenuClick_lock_unlock_curve()
        {
            // Returns before touching the check flags when nothing is locked.
            if (_mConfig.LockSamplingData.DataSampled.Count == 0) return;
            _mConfig.LockSamplingData.DataSampled.Clear();
            _mConfig.LockSamplingData.Frequence.Clear();

            // The lock's reference data is cleared too, and display strings 2, 5 and 8 are
            // blanked.
            _mConfig.LockSamplingData.Dada_Refer1.Clear();
            _mConfig.LockSamplingData.Dada_Refer2.Clear();
            _showDatas[2] = "";
            _showDatas[5] = "";
            _showDatas[8] = "";

            _chkCurrent = false;
            RaisePropertyChanged("CheckedCurrent");
            _chkLast = false;
            RaisePropertyChanged("CheckedLast");

            SetShowData();
        }

        /// <summary>
        /// 锁定当前曲線
        /// </summary>
        protected void MenuClick_lock_current_curve()
        {
            // Same copy as the last-curve lock, but taken from the current curve; nothing happens
            // while no current data exists.
            if (_mConfig.SamplingData.DataSampled.Count == 0) return;
            _mConfig.LockSamplingData.DataSampled.Clear();
            _mConfig.LockSamplingData.Frequence.Clear();

            var so_A = new List<double>();
            so_A.AddRange(_mConfig.SamplingData.DataSampled[0]);
            _mConfig.LockSamplingData.DataSampled.Add(so_A);
            var so_Vi = new List<double>();
            so_Vi.AddRange(_mConfig.SamplingData.DataSampled[1]);
            _mConfig.LockSamplingData.DataSampled.Add(so_Vi);
            _mConfig.LockSamplingData.Frequence.AddRange(_mConfig.SamplingData.Frequence);

            _chkCurrent = true;
            RaisePropertyChanged("CheckedCurrent");
            _chkLast = false;
            RaisePropertyChanged("CheckedLast");

            SetShowData();
        }

        #region 陷波器
        private void WriteFilter()
        {
            // Writing needs a running project; offline, this only shows a message.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                // Checks frequency, then damping, then bandwidth against the parameter limits. The
                // first value out of range shows a message and nothing is written.
                var index = (int)SelectedFilter.Value;
                var para = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchFilterFre[index]);
                if (FilterFreq > para.Max || FilterFreq < para.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("陷波频率设置值超出范围！！！"));
                    return;
                }

                para = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchAttenuation[index]);
                if (FilterDamping > para.Max || FilterDamping < para.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("陷波衰减设置值超出范围！！！"));
                    return;
                }

                para = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchBandwidth[index]);
                if (FilterBandWidth > para.Max || FilterBandWidth < para.Min)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("陷波带宽设置值超出范围！！！"));
                    return;
                }

                // Enables the filter (1) and writes its three values in one call, then marks the
                // filter open and clears all dirty flags.
                var list = new List<ServoParaVal>
                {
                    new ServoParaVal(_notchFilter[index], 1),
                    new ServoParaVal(_notchFilterFre[index], FilterFreq),
                    new ServoParaVal(_notchAttenuation[index], FilterDamping),
                    new ServoParaVal(_notchBandwidth[index], FilterBandWidth)
                };
                ProjectManager.Instance.CurrentProject.WriteParams(list, false);
                Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
                FilterState = Servo.Resources.Properties.Resources.Open;
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private void ClearFilter()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            try
            {
                // Disables the filter (0) and writes each parameter's default value.
                var index = (int)SelectedFilter.Value;
                var list = new List<ServoParaVal>
                {
                    new ServoParaVal(_notchFilter[index], 0),
                    new ServoParaVal(_notchFilterFre[index],
                        ProjectManager.Instance.CurrentProject.GetParamInfo(_notchFilterFre[index]).DefaultValue),
                    new ServoParaVal(_notchAttenuation[index],
                        ProjectManager.Instance.CurrentProject.GetParamInfo(_notchAttenuation[index]).DefaultValue),
                    new ServoParaVal(_notchBandwidth[index],
                        ProjectManager.Instance.CurrentProject.GetParamInfo(_notchBandwidth[index]).DefaultValue)
                };
                ProjectManager.Instance.CurrentProject.WriteParams(list, false);
                Message.Show(LanguageManager.Instance.GetResoucesString("参数擦除成功！"));
                // Setting the fields to their defaults marks them dirty wherever they differ, so
                // the flags are cleared only after these assignments.
                FilterFreq = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchFilterFre[index]).DefaultValue;
                FilterDamping = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchAttenuation[index]).DefaultValue;
                FilterBandWidth = ProjectManager.Instance.CurrentProject.GetParamInfo(_notchBandwidth[index]).DefaultValue;
                FilterState = Servo.Resources.Properties.Resources.Close;
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private void Filter_Changed()
        {
            try
            {
                // Reads the selected filter's stored values from the resonance-filter parameters.
                // First throws if a name is absent, and int.Parse throws if a value is not an
                // integer; the empty catch then leaves the fields not yet reached and the dirty
                // flags as they were.
                var paras = ResonanceSupFilterViewModel.Instance.GetAllParams();
                var index = (int)SelectedFilter.Value;
                var para = paras.First(x => x.SerialNumber == _notchFilterFre[index]);
                FilterFreq = int.Parse(ParamReader.ReadStringVal(para));

                para = paras.First(x => x.SerialNumber == _notchAttenuation[index]);
                FilterDamping = int.Parse(ParamReader.ReadStringVal(para));

                para = paras.First(x => x.SerialNumber == _notchBandwidth[index]);
                FilterBandWidth = int.Parse(ParamReader.ReadStringVal(para));

                para = paras.First(x => x.SerialNumber == _notchFilter[index]);
                FilterState = int.Parse(ParamReader.ReadStringVal(para)) == 1 ? Servo.Resources.Properties.Resources.Open : Servo.Resources.Properties.Resources.Close;

                // Cleared last because the setters above mark changed values as dirty.
                IsChanged1 = false;
                IsChanged2 = false;
                IsChanged3 = false;
            }
            catch (Exception)
            {
            }
        }

        private void UpdataParams(object sender, ListEventArgs args)
        {
            // Reacts only to changes in the selected filter's parameters, reading them for the
            // axis given in the event. With no selection it falls back to filter 0.
            if (args?.Values == null || args.Values.Count == 0) return;

            int index = (int?)SelectedFilter?.Value ?? 0;

            if (args.Values.Contains(_notchFilterFre[index]))
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamVal(args.Axis, _notchFilterFre[index]);
                FilterFreq = int.Parse(ParamReader.ReadStringVal(para));
                IsChanged1 = false;
            }
            if (args.Values.Contains(_notchAttenuation[index]))
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamVal(args.Axis, _notchAttenuation[index]);
                FilterDamping = int.Parse(ParamReader.ReadStringVal(para));
                IsChanged2 = false;
            }
            if (args.Values.Contains(_notchBandwidth[index]))
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamVal(args.Axis, _notchBandwidth[index]);
                FilterBandWidth = int.Parse(ParamReader.ReadStringVal(para));
                IsChanged3 = false;
            }
            if (args.Values.Contains(_notchFilter[index]))
            {
                var para = ProjectManager.Instance.CurrentProject.GetParamVal(args.Axis, _notchFilter[index]);
                FilterState = int.Parse(ParamReader.ReadStringVal(para)) == 1 ? Servo.Resources.Properties.Resources.Open : Servo.Resources.Properties.Resources.Close;
            }
        }
        #endregion

        private void SetShowData()
        {
            // Charts are cleared first, so empty current data leaves them blank.
            LogCharts.ForEach(o => o.Clear(true));

            if (_mConfig.SamplingData.DataSampled.Count == 0) return;

            SampData nowData = new SampData();
            SampData lastData = new SampData();
            SampData lockData = new SampData();

            List<List<double>> nowInfo = new List<List<double>>();
            List<List<double>> lastInfo = new List<List<double>>();
            List<List<double>> lockInfo = new List<List<double>>();

            nowData = _mConfig.SamplingData;
            // Raises SmoothMax so that a 2*SmoothMax-1 window can cover the longest series. For
            // example, 61 points with SmoothMax 20 (limit 39) gives (61+1)/2 = 31. The result is
            // capped at 100 below.
            nowData.DataSampled.ForEach(o =>
            {
                if (o.Count > 2 * SmoothMax - 1)
                {
                    SmoothMax = (decimal)(o.Count + 1) / 2;
                }
            });

            if (SmoothMax > 100)
                SmoothMax = 100;

            // Every curve is smoothed with the same odd window of 2*SmoothNumber-1 points.
            nowInfo = _mConfig.MeanFilter(nowData.DataSampled, 2 * SmoothNumber - 1);

            // The last curve is smoothed only when it exists and is shown. The locked curve is
            // smoothed whenever it exists, and DrawChart decides whether it is drawn.
            if (_mConfig.LastSamplingData.DataSampled.Count != 0 && ShowLastCurve)
            {
                lastData = _mConfig.LastSamplingData;
                lastInfo = _mConfig.MeanFilter(lastData.DataSampled, 2 * SmoothNumber - 1);

            }

            if (_mConfig.LockSamplingData.DataSampled.Count != 0)
            {
                lockData = _mConfig.LockSamplingData;

                lockInfo = _mConfig.MeanFilter(lockData.DataSampled, 2 * SmoothNumber - 1);
            }

            DrawChart(nowData, nowInfo, lastData, lastInfo, lockData, lockInfo);
        }

        /// <summary>
        /// Shared by all instances. Holds the frequency and value point picked from the current
        /// curve, which is passed to PoleZeroViewModel.
        /// </summary>
        public static (double, double) _pointPair = (0, 0);
        private void DrawChart(SampData nowData, List<List<double>> nowInfo, SampData lastData, List<List<double>> lastInfo, SampData lockData, List<List<double>> lockInfo)
        {
            // A curve is drawn only when it has exactly two series, one per chart. In comparison
            // mode the locked slot also needs ShowSecond.
            bool _lastFlag = lastData.DataSampled.Count == 2;
            bool _lockFlag = lockData.DataSampled.Count == 2;
            if (IsOpened)
            {
                _lockFlag &= ShowSecond;
            }


            ValuePair now1 = new ValuePair();
            ValuePair last1 = new ValuePair();
            ValuePair lock1 = new ValuePair();
            ValuePair now2 = new ValuePair();
            ValuePair last2 = new ValuePair();
            ValuePair lock2 = new ValuePair();
            ValuePair list_q = null;
            // Candidate points are collected only for this SignalUnit and Mode combination and
            // only from the current curve; list_q is set to null before the other curves are
            // converted.
            bool MachineOK = _mConfig.SignalUnit == 3 && _mConfig.Mode == 5;

            if (MachineOK)
            {
                list_q = new ValuePair();
            }

            SampleDataToPair(nowData, nowInfo, ref now1, ref now2, ref list_q);

            if (MachineOK)
            {
                // Picks the candidate whose value is closest to -3 and passes it to the pole-zero
                // view.
                _pointPair = GetMinData(list_q, 3);
                PoleZeroViewModel.Instance.SetPointPairData(_pointPair);
            }

            list_q = null;
            if (_lastFlag)
            {
                SampleDataToPair(lastData, lastInfo, ref last1, ref last2, ref list_q);
            }

            if (_lockFlag)
            {
                SampleDataToPair(lockData, lockInfo, ref lock1, ref lock2, ref list_q);
            }

            // Names 2 and 3 label the two series. The '|' characters are removed, and the result
            // is appended to each curve's legend text.
            var v1 = nowData.Names[2].Replace("|", "");
            var v2 = nowData.Names[3].Replace("|", "");
            var Tip = LanguageManager.Instance.GetResoucesString("对比");
            // Curves are drawn in the order last, current, locked, each onto chart 0 with series 0
            // and chart 1 with series 1.
            if (_lastFlag)
            {
                string tip = IsOpened ? $"{Tip}1" : LanguageManager.Instance.GetResoucesString("上次曲线");
                LogCharts[0].HandlleLogData(last1.Xs, last1.Ys, tip + v1, _lastColor, true);
                LogCharts[1].HandlleLogData(last2.Xs, last2.Ys, tip + v2, _lastColor, true);
            }

            string tip1 = IsOpened ? LanguageManager.Instance.GetResoucesString("文件数据") : LanguageManager.Instance.GetResoucesString("当前曲线");
            LogCharts[0].HandlleLogData(now1.Xs, now1.Ys, tip1 + v1, _nowColor, true);
            LogCharts[1].HandlleLogData(now2.Xs, now2.Ys, tip1 + v2, _nowColor, true);

            if (_lockFlag)
            {
                string tip2 = IsOpened ? $"{Tip}2" : LanguageManager.Instance.GetResoucesString("锁定曲线");
                LogCharts[0].HandlleLogData(lock1.Xs, lock1.Ys, tip2 + v1, _lockColor, true);
                LogCharts[1].HandlleLogData(lock2.Xs, lock2.Ys, tip2 + v2, _lockColor, true);
            }

            // In comparison mode the chart menus are disabled. Otherwise the flags passed follow
            // which curves were drawn, and the current curve is always on.
            if (IsOpened)
            {
                LogCharts[0].HandleMenu(false, false, false);
                LogCharts[1].HandleMenu(false, false, false);
            }
            else
            {

                LogCharts[0].HandleMenu(_lastFlag, true, _lockFlag);
                LogCharts[1].HandleMenu(_lastFlag, true, _lockFlag);
            }
        }

        private void SampleDataToPair(SampData sp, List<List<double>> info, ref ValuePair v1, ref ValuePair v2, ref ValuePair list_q)
        {
            // Uses the shorter of the frequency list and the smoothed series. Trailing _dropPoints
            // are removed only when points remain and the smoothed series exceeds that length by
            // fewer than that many. With 500 frequencies, 500 values and 10 drop points, 490 are
            // plotted; with 520 values the gap is 20, so nothing is trimmed.
            int maxLen = Math.Min(sp.Frequence.Count, info[0].Count);
            if (_dropPoints > 0 && maxLen > _dropPoints && info[0].Count - maxLen < _dropPoints)
            {
                maxLen -= _dropPoints;
            }

            for (int i = 0; i < maxLen; i++)
            {
                // Both series share the frequency axis and are rounded to two decimals.
                v1.Add(sp.Frequence[i], Math.Round(info[0][i], 2));
                v2.Add(sp.Frequence[i], Math.Round(info[1][i], 2));
                // A candidate has frequency at most 3000, is not the last point, lies within 1 of
                // -3 (between -4 and -2) and is higher than the next point. The check i <=
                // maxLen-2 keeps i+1 in range.
                if (list_q != null && i <= maxLen - 2 && sp.Frequence[i] <= 3000)
                {
                    if (Math.Abs(Math.Round(info[0][i], 3) + 3) <= 1 && Math.Round(info[0][i], 3) > Math.Round(info[0][i + 1], 2))
                    {
                        list_q.Add(sp.Frequence[i], Math.Round(info[0][i], 2));
                    }
                }
            }
        }

        private (double freq, double value) GetMinData(ValuePair list, int data) 
        {
            // No candidates gives (0, 0), which is still passed to the pole-zero view.
            if (list.Count == 0)
            {
                return (0, 0);
            }
            else if (list.Count >= 4)
            {
                // With four or more candidates, only the upper half is searched; for 5 points
                // midCount is 2 and indices 2 to 4 are compared. The strict comparison keeps the
                // earlier point on ties.
                int midCount = list.Count / 2;
                (double x, double y) temp = list[midCount];
                for (int i = midCount; i < list.Count; i++)
                {
                    if (Math.Abs(list[i].Item2 + data) < Math.Abs(temp.y + data))
                    {
                        temp = list[i];
                    }
                }
                return temp;
            }

            (double x, double y) temp2 = list[0];
            // With one to three candidates, all are searched for the value closest to -data.
            for (int i = 0; i < list.Count; i++)
            {
                var l = list[i];
                if (Math.Abs(l.Item2 + data) < Math.Abs(temp2.y + data))
                {
                    temp2 = l;
                }
            }
            return temp2;
        }

        private void OpenPZF()
        {
            new PoleZeroForm().ShowDialogWithOwner();
        }

        private void OpenMD()
        {
            // Measurement needs a running project.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }

            // The dialog gets the config by ref and CloseHistory as a callback. The view is
            // refreshed only when the dialog returns true.
            MachineDetermine win1 = new MachineDetermine(ref _mConfig, CloseHistory);
            if (win1.ShowDialogWithOwner() == true)
            {
                win1.DataContext = null;
                try
                {
                    // New measured data replaces an opened file view, so comparison mode is left
                    // before redrawing.
                    if (IsOpened)
                    {
                        CloseHistory();
                    }
                    SetShowData();
                    LogCharts.ForEach(x =>
                    {
                        x.SetShowTip(_showCursor);
                    });
                }
                finally
                {
                    // Runs even if the redraw throws, restoring the project check state and
                    // re-enabling run.
                    ProjectManager.Instance.SetCheckState(true);
                    IsRunEnabled = true;
                }
            }
        }

        private void OpenFile()
        {
            OpenFileDialog dia = new OpenFileDialog();
            dia.Filter = _fileFilter;
            if (dia.ShowDialog() == true)
            {
                // A file is rejected when it does not deserialize or when IsDataZone is true for
                // its data.
                var fileName = dia.FileName.SafePath();
                var sd = XmlHelper.LoadXml<SampData>(fileName);
                if (sd == null || sd.IsDataZone())
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
                    return;
                }

                LoadSampleData(sd);
                // Only the file name, not the full path, is shown in slot 0.
                OpenFiles[0].FileName = new FileInfo(fileName).Name;
                RaisePropertyChanged("OpenFiles");
            }
        }

        public void LoadSampleData(SampData sd)
        {
            if (sd == null) return;

            // Replaces the current curve and runs the config's save and data processing for it.
            // Comparison mode is entered before the redraw so the labels use file wording.
            _mConfig.SamplingData = sd;
            _mConfig.SaveDataProcess(MechanicalProConfig.CurveDataHandle.NowCurve);
            _mConfig.DataProcess(false, MechanicalProConfig.CurveDataHandle.NowCurve);

            IsOpened = true;
            SetShowData();
        }

        private void SaveFile()
        {
            // Nothing is saved when IsDataZone is true for the current data.
            if (_mConfig.SamplingData.IsDataZone())
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("当前无可保存的数据！"));
                return;
            }

            SaveFileDialog sp = new SaveFileDialog()
            {
                Filter = "SVP|*.svp",
                FileName = ProjectManager.Instance.CurrentProject?.GetSaveFileName() ?? string.Empty
            };
            if (sp.ShowDialog() == true)
            {
                // Writes the current data as XML, stamped with the current axis number.
                XmlHelper.WriteXml<SampData>(GetSaveData(), sp.FileName);
                Message.Show(Resources.Properties.Resources.SuccessSave);
            }
        }

        public SampData GetSaveData()
        {
            // Returns the config's own SamplingData object, so setting AxisNum also changes the
            // data held in the config.
            var sd = _mConfig.SamplingData;
            if (ProjectManager.Instance.CurrentProject != null)
                sd.AxisNum = (int)ProjectManager.Instance.CurrentProject.CurrentAxis;
            return sd;
        }

        private void CloseHistory()
        {
            // Acts only in comparison mode: it resets all config data, hides the second file,
            // returns to live labels and clears the file names.
            if (!IsOpened) return;
            _mConfig.ReInit();
            ShowSecond = false;
            IsOpened = false;
            foreach (var f in OpenFiles)
            {
                f.FileName = string.Empty;
            }
        }

        private void OpenFirst()
        {
            // Comparison mode is entered before the dialog opens and stays on even if the dialog
            // is cancelled or the file is rejected.
            if (!IsOpened)
            {
                IsOpened = true;
            }
            var dia = new OpenFileDialog();
            dia.Filter = _fileFilter;
            if (dia.ShowDialog() == true)
            {
                var fileName = dia.FileName.SafePath();
                var sd = XmlHelper.LoadXml<SampData>(fileName);
                if (sd == null || sd.IsDataZone())
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
                    return;
                }
                // The first file fills the last-curve slot and forces that curve visible.
                _mConfig.LastSamplingData = sd;
                _mConfig.SaveDataProcess(MechanicalProConfig.CurveDataHandle.LastCurve);
                _mConfig.DataProcess(false, MechanicalProConfig.CurveDataHandle.LastCurve);

                ShowLastCurve = true;
                IsOpened = true;
                SetShowData();

                OpenFiles[1].FileName = new FileInfo(fileName).Name;
                RaisePropertyChanged("OpenFiles");
            }
        }

        private void OpenSecond()
        {
            if (!IsOpened)
            {
                IsOpened = true;
            }
            var dia = new OpenFileDialog();
            dia.Filter = _fileFilter;
            if (dia.ShowDialog() == true)
            {
                var fileName = dia.FileName.SafePath();
                var sd = XmlHelper.LoadXml<SampData>(fileName);
                if (sd == null || sd.IsDataZone())
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
                    return;
                }
                // The second file fills the locked slot; ShowSecond lets DrawChart show it in
                // comparison mode.
                _mConfig.LockSamplingData = sd;
                _mConfig.SaveDataProcess(MechanicalProConfig.CurveDataHandle.LockCurve);
                _mConfig.DataProcess(false, MechanicalProConfig.CurveDataHandle.LockCurve);

                ShowSecond = true;
                IsOpened = true;
                SetShowData();

                OpenFiles[2].FileName = new FileInfo(fileName).Name;
                RaisePropertyChanged("OpenFiles");
            }
        }

        /// <summary>
        /// 关闭历史记录
        /// </summary>
        /// <param name="arg">0: 全部关闭 1: 1关 2: 2关</param>
        public void CloseData(int arg)
        {
            // 0 clears all three slots and leaves comparison mode; 1 and 2 each clear and hide one
            // slot; any other value only redraws. Only the sample series are cleared, and an empty
            // slot 0 makes SetShowData leave the charts blank.
            if (arg == 0)
            {
                _mConfig.SamplingData.DataSampled.Clear();
                _mConfig.LastSamplingData.DataSampled.Clear();
                _mConfig.LockSamplingData.DataSampled.Clear();
                for (int i = 0; i < OpenFiles.Count; i++)
                {
                    OpenFiles[i].FileName = string.Empty;
                }
                IsOpened = false;
            }
            else if (arg == 1)
            {
                _mConfig.LastSamplingData.DataSampled.Clear();
                OpenFiles[1].FileName = string.Empty;
                ShowLastCurve = false;
            }
            else if (arg == 2)
            {
                _mConfig.LockSamplingData.DataSampled.Clear();
                OpenFiles[2].FileName = string.Empty;
                ShowSecond = false;
            }

            SetShowData();
        }

        public void DisposeData() 
        {
            // Clears config data and charts, leaves comparison mode, clears file names and
            // detaches ParamsLoaded. InitEvents must be called again before reloads are handled.
            _mConfig.ClearData();
            LogCharts.ForEach(o => o.Clear(false));
            IsOpened = false;
            foreach (var f in OpenFiles)
            {
                f.FileName = string.Empty;
            }
            DisposeEvents();
        }

        public void InitEvents() 
        {
            // Detaching before attaching stops repeated calls from doubling the handler.
            ServoEvents.ParamsLoaded -= ReLoadParams;
            ServoEvents.ParamsLoaded += ReLoadParams;
        }

        public void DisposeEvents() 
        {
            ServoEvents.ParamsLoaded -= ReLoadParams;
        }

        public void SetLines(List<ChartCursorShow> lines) 
        {
            // Posted asynchronously to the UI thread. The collection is cleared before the input
            // check, so null or empty input leaves it empty.
            Application.Current?.Dispatcher.BeginInvoke(() =>
            {
                CursorInfos.Clear();
                if (lines == null || lines.Count <= 0) return;

                lines.ForEach(x =>
                {
                    CursorInfos.Add(x);
                });
                RaisePropertyChanged("CursorInfos");
            });
        }
    }
}
