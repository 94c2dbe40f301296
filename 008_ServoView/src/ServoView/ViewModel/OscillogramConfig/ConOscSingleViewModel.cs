using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Microsoft.Win32;
using ScottPlot;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView.View.Controls;
using ServoView.View.OscillogramConfig;

namespace ServoView.ViewModel.OscillogramConfig
{
    /// <summary>
    /// 单次采样 (triggered capture): the 16 channels P8-00～P8-15 in four charts' groups, trigger
    /// mode P8-16, frequency (divisor P8-17), points P8-18 and trigger position P8-23. Save arms
    /// the capture (0x2E02), a manual trigger writes 0x2E01; Read fetches the buffer (0x4000)
    /// once the state (0x1F15) is done. Captures are kept as history and saved as .svm.
    /// </summary>
    public class ConOscSingleViewModel : BaseViewModel
    {
        public static ConOscSingleViewModel Instance { get; } = new ConOscSingleViewModel();

        private const int ChannelCount = 16;
        private const int MaxHistory = 20;

        private Chart _chart;
        private readonly List<SampConfigAndData> _history = new List<SampConfigAndData>();
        private int _historyIndex = -1;
        private bool _showHistory;
        private int _sampMode = 1;
        private int _sampFreq = 1000;
        private int _sampTimes = 1000;
        private int _sampRatio = 10;
        private string _trigThreshold = "0";
        private short _trigChannel;
        private int _trigCondition;
        private string _openedFileName = string.Empty;

        public ObservableCollection<ItemStruct> SampModes { get; } = new ObservableCollection<ItemStruct>();

        public ObservableCollection<ItemStruct> TrigConditions { get; } = new ObservableCollection<ItemStruct>();

        /// <summary>
        /// All 16 channels; Lines1..Lines4 are the four groups (tabs) of four.
        /// </summary>
        public ObservableCollection<LineConfigViewModel> Lines { get; } = new ObservableCollection<LineConfigViewModel>();

        public IEnumerable<LineConfigViewModel> Lines1 => Lines.Take(4);
        public IEnumerable<LineConfigViewModel> Lines2 => Lines.Skip(4).Take(4);
        public IEnumerable<LineConfigViewModel> Lines3 => Lines.Skip(8).Take(4);
        public IEnumerable<LineConfigViewModel> Lines4 => Lines.Skip(12).Take(4);

        public int SampMode { get => _sampMode; set { _sampMode = value; RaisePropertyChanged(nameof(SampMode)); } }

        /// <summary>
        /// 采样频率[Hz]
        /// </summary>
        public int SampFreq { get => _sampFreq; set { _sampFreq = value; RaisePropertyChanged(nameof(SampFreq)); } }

        /// <summary>
        /// 采样点数
        /// </summary>
        public int SampTimes { get => _sampTimes; set { _sampTimes = value; RaisePropertyChanged(nameof(SampTimes)); } }

        /// <summary>
        /// 触发位置(%)
        /// </summary>
        public int SampRatio { get => _sampRatio; set { _sampRatio = value; RaisePropertyChanged(nameof(SampRatio)); } }

        public string TrigThreshold { get => _trigThreshold; set { _trigThreshold = value; RaisePropertyChanged(nameof(TrigThreshold)); } }

        public short TrigChannel { get => _trigChannel; set { _trigChannel = value; RaisePropertyChanged(nameof(TrigChannel)); } }

        public int TrigCondition { get => _trigCondition; set { _trigCondition = value; RaisePropertyChanged(nameof(TrigCondition)); } }

        public bool ShowHistory
        {
            get => _showHistory;
            set { _showHistory = value; RaisePropertyChanged(nameof(ShowHistory)); Show(); }
        }

        public string OpenedFileName { get => _openedFileName; set { _openedFileName = value; RaisePropertyChanged(nameof(OpenedFileName)); } }

        public ICommand SaveSettingCommand => new RelayCommand(SaveSetting);
        public ICommand ReadDataCommand => new RelayCommand(ReadData);
        public ICommand ClearCommand => new RelayCommand(ClearData);
        public ICommand TriggerCommand => new RelayCommand(Trigger);
        public ICommand OpenCommand => new RelayCommand(Open);
        public ICommand CloseCommand => new RelayCommand(CloseFile);
        public ICommand SaveCommand => new RelayCommand(Save);
        public ICommand LastCommand => new RelayCommand(() => Move(-1));
        public ICommand NextCommand => new RelayCommand(() => Move(1));

        private ConOscSingleViewModel()
        {
            SampModes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("手动触发"), 1));
            SampModes.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("通道触发"), 3));
            TrigConditions.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("上升沿"), 0));
            TrigConditions.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("下降沿"), 1));
            for (int i = 0; i < ChannelCount; i++)
            {
                var color = ColorConvertor.MediaColor(DefaultColor.NextColor());
                Lines.Add(new LineConfigViewModel { Index = i, Color = color, SetChannelAction = SetChannelVal });
            }
        }

        public ConOscSingleViewModel InitData(Chart chart)
        {
            _chart = chart;
            _chart.CustomLines = true;
            InitChannels();
            Show();
            return this;
        }

        public void InitEvents()
        {
            ServoEvents.ParamsLoaded -= ParamsLoaded;
            ServoEvents.ParamsLoaded += ParamsLoaded;
        }

        public void CloseEvents()
        {
            ServoEvents.ParamsLoaded -= ParamsLoaded;
        }

        public void Dispose()
        {
            CloseEvents();
            _chart = null;
        }

        private void ParamsLoaded(object sender, EventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(InitChannels);
        }

        /// <summary>
        /// Channel lists from the register table, channel values and settings from the drive.
        /// </summary>
        private void InitChannels()
        {
            var regs = RegConfig.Instance.Serials.Count > 1 ? RegConfig.Instance.Serials[1].Regs : new List<SingleVal>();
            foreach (var line in Lines)
            {
                line.Channels = new List<SingleVal>(regs);
            }
            var project = ProjectManager.Instance.CurrentProject;
            if (project == null)
                return;
            var names = Enumerable.Range(0, 19).Select(i => $"P8-{i:D2}").Append("P8-23").ToList();
            var paras = project.GetParamsByName(names, false) ?? new List<RealParaItem>();
            if (project.IsRunning && paras.Count > 0)
            {
                try
                {
                    project.ReadParams(ref paras, true);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
            int Val(string serial) => (int)(paras.FirstOrDefault(x => x.SerialNumber == serial)?.GetNumicValue() ?? 0);
            for (int i = 0; i < ChannelCount; i++)
            {
                var item = paras.FirstOrDefault(x => x.SerialNumber == $"P8-{i:D2}");
                if (item?.Shorts?.Length > 0)
                    Lines[i].Reverse(((ushort)item.Shorts[0]).ToString("X"));
            }
            SampMode = Val("P8-16");
            var div = Val("P8-17");
            if (div > 0 && project.DeviceInfo?.NaturalFrequency > 0)
                SampFreq = project.DeviceInfo.NaturalFrequency / div;
            if (Val("P8-18") > 0)
                SampTimes = Val("P8-18");
            SampRatio = Val("P8-23");
        }

        private void SetChannelVal(int index)
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true || index < 0 || index >= ChannelCount)
                return;
            try
            {
                project.WriteParams(new List<ServoParaVal> { new ServoParaVal($"P8-{index:D2}", (short)Lines[index].CurrentValue) }, true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 保存设置: writes channels and settings and arms the capture.
        /// </summary>
        private void SaveSetting()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            if (SampFreq <= 0 || SampTimes <= 0)
                return;
            var vals = new List<ServoParaVal>();
            for (int i = 0; i < ChannelCount; i++)
            {
                vals.Add(new ServoParaVal($"P8-{i:D2}", (short)Lines[i].CurrentValue));
            }
            vals.Add(new ServoParaVal("P8-16", SampMode));
            vals.Add(new ServoParaVal("P8-17", Math.Max(1, project.DeviceInfo.NaturalFrequency / SampFreq)));
            vals.Add(new ServoParaVal("P8-18", SampTimes));
            vals.Add(new ServoParaVal("P8-23", SampRatio));
            try
            {
                project.WriteParams(vals, true);
                project.SampleReset();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Message.Show(ex.Message);
            }
        }

        /// <summary>
        /// 手动触发
        /// </summary>
        private void Trigger()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
                return;
            project.WriteSingle((ushort)0x2E01, (short)1);
        }

        /// <summary>
        /// 读取数据: the captured buffer, split into the set channels.
        /// </summary>
        private void ReadData()
        {
            var project = ProjectManager.Instance.CurrentProject;
            if (project?.IsRunning != true)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("离线状态无法进行此操作。"));
                return;
            }
            try
            {
                var axis = (byte)project.CurrentAxis;
                if (project.GetStat(axis) != SampleStat.DONE)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("采样未完成"));
                    return;
                }
                var byteNum = (ushort)project.ReadVals((ushort)0x1F16, (ushort)1)[0];
                var channels = Lines.Where(x => x.CurrentValue != 0).Select(x => x.CurrentValue).ToList();
                var lens = channels.Select(x => CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(x))).ToList();
                int frame = lens.Sum();
                if (byteNum == 0 || frame == 0)
                    return;
                var bytes = project.ReadVals((ushort)0x4000, (ushort)(byteNum / 2)).ShortArrayToByteArray();
                var data = channels.Select(x => new List<double>()).ToList();
                for (int pos = 0; pos + frame <= bytes.Length; pos += frame)
                {
                    int offset = pos;
                    for (int j = 0; j < channels.Count; j++)
                    {
                        var buf = new byte[lens[j]];
                        Array.Copy(bytes, offset, buf, 0, lens[j]);
                        CurveData.ByteConvert(out object val, buf, CurveData.GetDataTypeByChannelType(channels[j]));
                        data[j].Add(Convert.ToDouble(val, CultureInfo.InvariantCulture));
                        offset += lens[j];
                    }
                }
                AddHistory(Capture(data));
                Show();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                Message.Show(ex.Message);
            }
        }

        /// <summary>
        /// The settings and data as the .svm / project file keeps them.
        /// </summary>
        private SampConfigAndData Capture(List<List<double>> data)
        {
            var res = new SampConfigAndData
            {
                SampMode = SampMode,
                SampAxis = (int)(ProjectManager.Instance.CurrentProject?.CurrentAxis ?? 0),
                SampFreq = SampFreq.ToString(),
                ReadedFreq = SampFreq,
                SampTimes = SampTimes.ToString(),
                SampRatio = SampRatio.ToString(),
                TrigChannel = TrigChannel,
                TrigThreshold = TrigThreshold,
                TrigCondition = TrigCondition,
                SampData = data,
            };
            for (int g = 0; g < 4; g++)
            {
                var group = Lines.Skip(g * 4).Take(4).ToList();
                res.ChannelConfig.Add(group.Select(x => (int)(ushort)x.CurrentValue).ToList());
                res.ChannelColor.Add(group.Select(x => System.Drawing.ColorTranslator.ToHtml(ColorConvertor.DrawingColor(x.Color))).ToList());
                res.ChannelState.Add(group.Select(x => x.IsDisPlay).ToList());
                res.DisplayAxis.Add(group.Select(x => (int)x.AxisIndex).ToList());
            }
            return res;
        }

        private void AddHistory(SampConfigAndData data)
        {
            _history.Add(data);
            if (_history.Count > MaxHistory)
                _history.RemoveAt(0);
            _historyIndex = _history.Count - 1;
        }

        private void Move(int step)
        {
            var index = _historyIndex + step;
            if (index < 0 || index >= _history.Count)
                return;
            _historyIndex = index;
            Show();
        }

        /// <summary>
        /// Draws the shown capture (and, with history on, the one before it).
        /// </summary>
        private void Show()
        {
            if (_chart == null)
                return;
            _chart.Clear(false);
            _chart.ViewModel.Clear();
            DefaultColor.Reset();
            if (_historyIndex < 0 || _historyIndex >= _history.Count)
            {
                _chart.RefreshUI();
                return;
            }
            if (ShowHistory && _historyIndex > 0)
                Draw(_history[_historyIndex - 1], LanguageManager.Instance.GetResoucesString("历史") + " ");
            Draw(_history[_historyIndex], string.Empty);
            _chart.AutoSize();
        }

        private void Draw(SampConfigAndData data, string prefix)
        {
            var freq = data.ReadedFreq > 0 ? data.ReadedFreq : double.TryParse(data.SampFreq, out var f) ? f : 1;
            var channels = data.ChannelConfig.SelectMany(x => x).ToList();
            var states = data.ChannelState.SelectMany(x => x).ToList();
            var axes = data.DisplayAxis.SelectMany(x => x).ToList();
            var colors = data.ChannelColor.SelectMany(x => x).ToList();
            var used = Enumerable.Range(0, channels.Count).Where(i => channels[i] != 0).ToList();
            for (int k = 0; k < used.Count && k < data.SampData.Count; k++)
            {
                int i = used[k];
                var line = Lines[i];
                var name = prefix + (line.Channels.FirstOrDefault(x => Convert.ToInt32(x.Value, 16) == channels[i])?.Name ?? channels[i].ToString("X"));
                var color = i < colors.Count ? System.Drawing.ColorTranslator.FromHtml(colors[i]) : DefaultColor.NextColor();
                var index = _chart.NewLine(LanguageManager.Instance.GetResoucesString(name), color, 1, i < axes.Count ? axes[i] : 0, i >= states.Count || states[i]);
                _chart.SetDatas(index, data.SampData[k].Select((y, n) => new Coordinate(n / freq, y)));
            }
        }

        private void ClearData()
        {
            _history.Clear();
            _historyIndex = -1;
            Show();
        }

        public void OpenFFT()
        {
            if (_chart == null || _chart.Lines.Count == 0 || _historyIndex < 0)
                return;
            var freq = _history[_historyIndex].ReadedFreq;
            new SelectivityCurveForm(_chart.Lines.ToList(), freq > 0 ? freq : SampFreq).ShowDialogWithOwner();
        }

        /// <summary>
        /// Shows a capture loaded from a file (.svm or a project).
        /// </summary>
        public void LoadSampleData(SampConfigAndData data)
        {
            if (data == null)
                return;
            AddHistory(data);
            SampMode = data.SampMode;
            if (int.TryParse(data.SampFreq, out var freq)) SampFreq = freq;
            if (int.TryParse(data.SampTimes, out var times)) SampTimes = times;
            if (int.TryParse(data.SampRatio, out var ratio)) SampRatio = ratio;
            TrigChannel = data.TrigChannel;
            TrigThreshold = data.TrigThreshold;
            TrigCondition = data.TrigCondition;
            Show();
        }

        public SampConfigAndData GetSaveData()
        {
            return GetShowLines();
        }

        /// <summary>
        /// The capture shown now (null when there is none).
        /// </summary>
        public SampConfigAndData GetShowLines()
        {
            return _historyIndex >= 0 && _historyIndex < _history.Count ? _history[_historyIndex] : null;
        }

        private void Open()
        {
            var dlg = new OpenFileDialog { Filter = "SVM|*.svm" };
            if (dlg.ShowDialog() != true)
                return;
            var data = XmlHelper.LoadXml<SampConfigAndData>(dlg.FileName);
            if (data == null || data.CheckData())
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
                return;
            }
            LoadSampleData(data);
            OpenedFileName = System.IO.Path.GetFileName(dlg.FileName);
        }

        private void CloseFile()
        {
            OpenedFileName = string.Empty;
            ClearData();
        }

        private void Save()
        {
            var data = GetShowLines();
            if (data == null)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("暂无可保存文件"));
                return;
            }
            var dlg = new SaveFileDialog { Filter = "SVM|*.svm" };
            if (dlg.ShowDialog() != true)
                return;
            XmlHelper.WriteXml(data, dlg.FileName);
        }
    }
}
