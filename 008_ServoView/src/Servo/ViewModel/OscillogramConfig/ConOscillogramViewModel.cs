/*
 * Drives a live oscillogram of servo drive channels, and the recording and replay of those traces.
 * A single shared instance holds the line configurations that Load creates. Start groups the
 * selected lines by axis, writes sampling parameters to the drive, and launches a background
 * thread. That thread repeatedly reads each axis's ring buffer of samples by register reads,
 * decodes them and appends points to the chart. While recording, the same decoded points are
 * collected into a RealTimeDatas object that StopRecord saves to an .rsvm file, and OpenFile loads
 * such a file back for full display or timed replay. _runSlaves, _totalNum and realTimeData are
 * shared between the read thread, the replay timer and UI commands, and Load must run first
 * because nearly every path uses the chart it stores.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using ServoView;
using ServoView.ViewModel;
using ServoView.ViewModel.OscillogramConfig;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using ScottPlot;
using LogHelper = Servo.BaseTool.LogHelper;
using MessageBox = System.Windows.MessageBox;
using System.Windows;

namespace Servo.ViewModel.OscillogramConfig
{
    public class ConOscillogramViewModel : BaseViewModel
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so every view binds to this one
        /// object and its state lasts across view reloads, which is why Load checks whether
        /// LineConfigs is already filled.
        /// </summary>
        public static ConOscillogramViewModel Instance = new ConOscillogramViewModel();

        private ConOscillogramViewModel()
        {
            // Prepares a background read thread; StartMonitor builds and starts a fresh thread
            // each time monitoring is switched on.
            _readThrad = new Thread(T_Elapsed);
            _readThrad.IsBackground = true;
            IsStarted = false;

            // When the project stops running, or is closed so the flag reads null, during
            // acquisition, the started flag is cleared and Stop ends reading and any recording.
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                if (StartMonitor || IsStarted)
                {
                    //获取项目当前的状态
                    var running = ProjectManager.Instance.CurrentProject?.IsRunning;

                    //项目已中断
                    if (running != true)
                    {
                        IsStarted = false;
                        Stop();
                    }
                }
            };
            PlayTip = Servo.Resources.Properties.Resources.Play;
        }

        /// <summary>
        /// 历史配置
        /// </summary>
        HistoryConfig _config = new HistoryConfig();

        /// <summary>
        /// Set when InitChannel has read the history configuration on a running project;
        /// DisposeData then calls RestoreHistoryConfig and resets it, and InitItems skips
        /// rebuilding lines while it is set.
        /// </summary>
        private bool _restoredChannels = false;

        private bool _started;

        /// <summary>
        /// Bounds for the frequency and sample-time inputs; these defaults stand until
        /// SetSampleFreMinAndMax replaces them with a row from the baud-rate table.
        /// </summary>
        public int FreqMax { get; set; } = 150;
        public int FreqMin { get; set; } = 50;
        public int SampleTimeMax { get; set; } = 150;
        public int SampleTimeMin { get; set; } = 50;

        /// <summary>
        /// True only when history channels were restored earlier but the project is not currently
        /// running.
        /// </summary>
        public bool NeedTip
        {
            get { return _restoredChannels && ProjectManager.Instance.CurrentProject?.IsRunning != true; }
        }

        private int _freq = 100;

        /// <summary>
        /// 频率
        /// </summary>
        public int Freq
        {
            get => _freq;
            // Keeps SampleTime at or above Freq: with SampleTime 100, setting Freq to 120 raises
            // SampleTime to 120 and notifies it; lowering Freq never changes SampleTime.
            set
            {
                _freq = value;
                RaisePropertyChanged("Freq");
                if (_sampleTime < _freq)
                {
                    _sampleTime = _freq;
                    RaisePropertyChanged("SampleTime");
                }
            }
        }
        private int _sampleTime = 100;
        /// <summary>
        /// 时间
        /// </summary>
        public int SampleTime
        {
            get => _sampleTime;
            // A value below Freq is first stored and announced, then raised to Freq and announced
            // again, e.g. Freq 100 and input 80 end as 100.
            set
            {
                _sampleTime = value;
                RaisePropertyChanged("SampleTime");
                if (_sampleTime < _freq)
                {
                    _sampleTime = _freq;
                    RaisePropertyChanged("SampleTime");
                }
            }
        }

        /// <summary>
        /// 是否开始采集
        /// </summary>
        public bool IsStarted
        {
            get { return _started; }
            // Starting acquisition disables the configuration controls through IsEnabled, and
            // stopping enables them again.
            set
            {
                _started = value;
                RaisePropertyChanged("IsStarted");
                IsEnabled = !_started;
            }
        }

        //是否允许开始按钮点击
        public bool CanStart { get; set; } = true;

        private bool _isEnabled;
        /// <summary>
        /// 是否配置按钮可用
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public string PlayTip
        {
            get { return _playTip; }
            set
            {
                _playTip = value;
                RaisePropertyChanged("PlayTip");
            }
        }

        private bool _recording;
        public bool IsRecording
        {
            get { return _recording; }
            set
            {
                _recording = value;
                RaisePropertyChanged("IsRecording");
            }
        }

        private bool _recordPlaying;
        public bool IsRecordPlaying
        {
            get { return _recordPlaying; }
            set
            {
                _recordPlaying = value;
                RaisePropertyChanged("IsRecordPlaying");
            }
        }

        private bool _isOpenFile;
        private string _openedFile;
        private string _playTip;

        public bool IsOpenFile
        {
            get { return _isOpenFile; }
            // Opening a file blocks live Start through CanStart, which has no notifying setter of
            // its own, so it is announced here.
            set
            {
                _isOpenFile = value;
                RaisePropertyChanged("IsOpenFile");
                CanStart = !_isOpenFile;
                RaisePropertyChanged("CanStart");
            }
        }

        public string OpenedFileName
        {
            get { return _openedFile; }
            set
            {
                _openedFile = value;
                RaisePropertyChanged("OpenedFileName");
            }
        }

        /// <summary>
        /// Read thread currently owned by StartMonitor; null after monitoring stops.
        /// </summary>
        Thread _readThrad;
        bool _isStart;
        public bool StartMonitor
        {
            get => _isStart;
            // Setting true always creates and starts another thread, so it must be set only when
            // not already monitoring; CheckStates reaches Start only when this flag is false.
            set
            {
                _isStart = value;

                if (_isStart)
                {
                    _readThrad = new Thread(T_Elapsed);
                    _readThrad.IsBackground = true;
                    _readThrad.Start();
                }
                else
                {
                    // The thread is interrupted and joined only when its state is exactly Running;
                    // otherwise the reference is just dropped and the loop ends by itself on its
                    // next check of the flag, which was cleared above.
                    if (_readThrad != null && _readThrad.ThreadState == System.Threading.ThreadState.Running)
                    {
                        _readThrad.Interrupt();
                        _readThrad.Join();
                    }
                    _readThrad = null;
                }
            }
        }

        /// <summary>
        /// Each property read builds a new RelayCommand around its handler.
        /// </summary>
        public ICommand StartCommand => new RelayCommand(CheckStates);
        public ICommand OpenCommand => new RelayCommand(OpenFile);
        public ICommand CloseCommand => new RelayCommand(CloseFile);
        public ICommand PlayCommand => new RelayCommand(PlayRecord);
        public ICommand RecordCommand => new RelayCommand(CheckRecord);

        /// <summary>
        /// 通道配置
        /// </summary>
        public ObservableCollection<LineConfigViewModel> LineConfigs { get; set; } = new ObservableCollection<LineConfigViewModel>();
        RealTimeDatas realTimeData;
        DateTime _startRecordTime;

        /// <summary>
        /// For each position in _runSlaves, the next x index to plot; Start and PlayRecord fill it
        /// with 0 for every line, and an empty dictionary tells PlayRecord that replay must begin
        /// from the start.
        /// </summary>
        static Dictionary<int, int> _totalNum = new Dictionary<int, int>();

        /// <summary>
        /// Seconds between points on one line: the run line count divided by Freq, e.g. 2 lines at
        /// 100 give 0.02.
        /// </summary>
        double _sampleInvert;

        /// <summary>
        /// Replay timer; its Elapsed handler runs on a pool thread, so the end-of-replay branch
        /// marshals UI changes to the dispatcher.
        /// </summary>
        System.Timers.Timer _playTimer = new System.Timers.Timer();

        private Chart _chart;

        /// <summary>
        /// Lines with a non-zero channel, in LineConfigs order; a line's position here is its chart
        /// line and _totalNum key, while LineConfigs.IndexOf gives its slot in recorded data.
        /// </summary>
        List<LineConfigViewModel> _runSlaves = new List<LineConfigViewModel>();
        //待读取的从站，去除重复
        List<byte> _slaves = new List<byte>();
        /// <summary>
        /// Largest number of 4-byte slots used on any one axis, set by Start and used to size the
        /// ring buffer in ReadCacheData.
        /// </summary>
        int _max = 0;
        /// <summary>
        /// One entry per distinct axis, holding that axis's channel layout, read address and
        /// decoded data.
        /// </summary>
        List<ChannelConfigAndData> _channelConfig = new List<ChannelConfigAndData>();

        public void InitEvents()
        {
            // Removing before adding keeps a single subscription when Load runs again.
            ServoEvents.ParamsLoaded -= InitItems;
            ServoEvents.ParamsLoaded += InitItems;

            // Plain assignment replaces whatever handler was stored there; DisposeData clears it
            // with null.
            ServoEvents.MotorChanged = SetSampleFreMinAndMax;
        }

        public void InitChannel()
        {
            // Only on a running project is the history configuration read and ClearChannel called;
            // the restored flag lets DisposeData restore it later.
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
            {
                _config.ReadHistoryConfig();
                _config.ClearChannel();
                _restoredChannels = true;
            }
            _chart.InitChart(true);
        }

        public void Load(Chart chart)
        {
            _chart = chart;

            InitChannel();

            _chart.LinePropertyChanged -= LinePropertyChanged;
            _chart.LinePropertyChanged += LinePropertyChanged;

            // LineConfigs survives because the instance is shared; on a later Load the existing
            // lines are written back to the drive and events rewired, skipping the default setup
            // below.
            if (LineConfigs.Count > 0)
            {
                SetChannel();
                InitEvents();
                return;
            }

            // The first Load builds four lines with indexes 0 to 3; SetChannelVal finds a line by
            // this Index and writes it to parameter P8-0n.
            LineConfigs.Add(new LineConfigViewModel() { Color = NextColor(), Index = 0, SetChannelAction = SetChannelVal });
            LineConfigs.Add(new LineConfigViewModel() { Color = NextColor(), Index = 1, SetChannelAction = SetChannelVal });
            LineConfigs.Add(new LineConfigViewModel() { Color = NextColor(), Index = 2, SetChannelAction = SetChannelVal });
            LineConfigs.Add(new LineConfigViewModel() { Color = NextColor(), Index = 3, SetChannelAction = SetChannelVal });


            // Fills channel and axis choices, then reads the frequency table that
            // SetSampleFreMinAndMax looks up.
            InitLineConfigs();
            RTMonitorFreq.Instance.Read();

            IsEnabled = true;

            InitEvents();
        }

        private void LinePropertyChanged(object sender, LineConfigEventArgs e)
        {
            // Ignores events with no arguments or a line index outside LineConfigs.
            if (e == null || e.LineIndex < 0 || e.LineIndex >= LineConfigs.Count)
            {
                return;
            }

            // A null colour, a negative axis index or a negative scale each leave that value
            // unchanged; the display flag is always copied.
            if (e.Value != null)
            {
                LineConfigs[e.LineIndex].Color = e.Value.Value;
            }

            if (e.AxisIndex >= 0)
            {
                LineConfigs[e.LineIndex].AxisIndex = (byte)e.AxisIndex;
            }

            LineConfigs[e.LineIndex].IsDisPlay = e.IsDisplay;

            if (e.ShowScale >= 0)
            {
                LineConfigs[e.LineIndex].ShowScale = e.ShowScale;
            }
        }

        private void SetChannel()
        {
            foreach (var item in LineConfigs)
            {
                item.SetChannelVal();
            }
        }

        private void T_Elapsed(object state)
        {
            // Polls with a 1 ms pause between passes; an interrupt during the sleep is swallowed
            // so the loop can re-check the flag and end.
            while (StartMonitor)
            {
                ReadCacheData();
                try
                {
                    Thread.Sleep(1);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }

        System.Windows.Media.Color NextColor()
        {
            // Converts the next default colour into a WPF colour for the line view models.
            var res = DefaultColor.NextColor();

            return ColorConvertor.MediaColor(res);
        }

        private void InitItems(object s, EventArgs e)
        {
            // After parameters load, lines are rebuilt only when history channels were not
            // restored, so a restored setup is not overwritten.
            if (!_restoredChannels)
            {
                InitChannel();
                InitLineConfigs();
            }
        }
        private void InitLineConfigs()
        {
            // Channel choices come from the register list of serial entry 1, and each line gets
            // its own copy of that list.
            var regs = RegConfig.Instance.Serials[1].Regs;

            var motors = new List<string>();
            //添加舵机名称
            if (ProjectManager.Instance.CurrentProject != null)
            {
                // The loop runs to ServoAxisType inclusive, so a value of 1 lists Axis1 and Axis2.
                var count = (int)ProjectManager.Instance.CurrentProject.ServoAxisType;
                for (int i = 0; i <= count; i++)
                {
                    motors.Add($"Axis{i + 1}");
                }
            }

            // Every line shares one motor name list and is reset to the first axis and first
            // channel.
            foreach (var item in LineConfigs)
            {
                item.Channels = new List<SingleVal>(regs);
                item.Motors = motors;
                item.MotorIndex = 0;
                item.SelectedIndex = 0;
            }

            GenerateChartTitle();
        }

        /// <summary>
        /// Writes the drive's sampling setup for the given lines and sets the chart's x step; it
        /// needs a current project and a loaded chart.
        /// </summary>
        public void CalcFreq(IEnumerable<LineConfigViewModel> lines)
        {
            // A channel whose data type is 8 bytes takes two slots, so it counts twice: three
            // lines with one 8-byte channel give 4.
            int channelCount = 0;
            foreach (var item in lines)
            {
                channelCount++;

                if (CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(item.CurrentValue)) == 8)
                {
                    channelCount++;
                }
            }

            var devInfo = ProjectManager.Instance.CurrentProject.DeviceInfo;
            // P8-16 gets 1, P8-17 gets NaturalFrequency divided by Freq / channelCount, which is
            // integer division (Freq 100 with 4 slots gives a divisor of 25), and P8-18 gets
            // SampleTime / channelCount, e.g. 100 / 4 = 25.
            var paras = new List<ServoParaVal>()
            {
                new ServoParaVal("P8-16", new short[] { 1 }),
                new ServoParaVal("P8-17", new short[] { (short)(devInfo.NaturalFrequency / (Freq / channelCount)) }),
                new ServoParaVal("P8-18", new short[] { (short)(SampleTime / channelCount) }),
            };

            ProjectManager.Instance.CurrentProject.WriteParams(paras, true);

            // The chart step uses the plain line count, not slots: 3 lines at 100 give 0.03.
            _sampleInvert = (double)lines.Count() / (double)Freq;

            _chart.SetInvert(_sampleInvert);
        }
        /// <summary>
        /// 校验状态
        /// </summary>
        private void CheckStates()
        {
            // Without a project nothing can be sampled, so the started toggle is reset.
            if (ProjectManager.Instance.CurrentProject == null)
            {
                IsStarted = false;
                return;
            }

            // Acts as a toggle: a running monitor is stopped and the chart padding reset;
            // otherwise the started flag is set before Start, which clears it again on failure.
            if (StartMonitor)
            {
                IsStarted = false;
                Stop();

                _chart.ResetPadding();
            }
            else
            {
                IsStarted = true;
                Start();
            }
        }
        private void Start()
        {
            if (ProjectManager.Instance.CurrentProject == null)
            {
                IsStarted = false;
                return;
            }

            // Per-run state is cleared before rebuilding so keys and axis groups from the last run
            // cannot carry over.
            _runSlaves.Clear();
            _totalNum.Clear();
            _slaves.Clear();
            _channelConfig.Clear();
            _runSlaves = LineConfigs.Where(x => x.CurrentValue != 0).ToList();
            // With no channel selected a message is shown and nothing is written to the drive.
            if (!_runSlaves.Any())
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请选择需要监控的通道！"));
                IsStarted = false;
                return;
            }



            // Distinct axis indices in first-appearance order; ReadCacheData reads each of them
            // once per pass.
            _slaves = _runSlaves.Select(x => x.MotorIndex).Distinct().ToList();
            _chart.Clear(false);
            //限制开启的最大通道数
            _max = 0;
            // _max is the largest slot sum on one axis: axis 0 with a 4-byte and an 8-byte channel
            // sums 3, axis 1 with one 4-byte channel sums 1, so _max is 3.
            _slaves.ForEach(slave =>
            {
                //单通道数据长度为4，双通道长度为8
                int sum = _runSlaves.Where(x => x.MotorIndex == slave).Sum(x => CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(x.CurrentValue)) == 8 ? 2 : 1);
                if (_max < sum)
                {
                    _max = sum;
                }
            });

            // Builds chart lines in _runSlaves order, so chart line i, _totalNum[i] and TotalIndex
            // i all refer to the same line; each line's channel is also written to the drive.
            for (int i = 0; i < _runSlaves.Count; i++)
            {
                var item = _runSlaves[i];
                var color = ColorConvertor.DrawingColor(item.Color);
                _chart.NewLine(item.CurrentName, color, 1, item.AxisIndex, item.IsDisPlay, true, item.ShowScale);

                _totalNum.Add(i, 0);

                item.SetChannelVal();

                // Lines on the same axis share one ChannelConfigAndData; PartIndex is the line's
                // position within that axis, TotalIndex its position across all run lines.
                var channelItem = _channelConfig.FirstOrDefault(x => x.Axis == item.MotorIndex);
                if (channelItem == null)
                {
                    channelItem = new ChannelConfigAndData
                    {
                        Axis = item.MotorIndex,
                        LastIndex = 0
                    };
                    _channelConfig.Add(channelItem);
                }

                var channelInfo = new ChannelConfigInfo
                {
                    ChannelConfig = item.CurrentValue,
                    ByteLength = CurveData.GetLengthByDataType(CurveData.GetDataTypeByChannelType(item.CurrentValue)),
                    TotalIndex = i,
                    PartIndex = channelItem.ChannelConfig.Count,
                };
                channelItem.ChannelConfig.Add(channelInfo);
            }

            // Sampling parameters are written and SampleReset called before StartMonitor launches
            // the read thread.
            CalcFreq(_runSlaves);

            ProjectManager.Instance.CurrentProject.SampleReset();
            StartMonitor = true;
            _chart.StartRealTimeChart();
        }

        private void GenerateChartTitle()
        {
            // Runs synchronously on the UI thread and does nothing when no Application exists; it
            // also rebuilds _runSlaves from LineConfigs.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                _chart.ViewModel.Clear();
                _runSlaves = LineConfigs.Where(x => x.CurrentValue != 0).ToList();

                _runSlaves.ForEach(x =>
                {
                    // The label index is the line's position in LineConfigs, not in _runSlaves.
                    _chart.ViewModel.AddLineLabel(ColorConvertor.DrawingColor(x.Color), x.CurrentName, LineConfigs.IndexOf(x), x.IsDisPlay);
                });
            });
        }

        public void Stop()
        {
            // StartMonitor is cleared first so the read loop stops feeding the chart; an active
            // recording then goes through StopRecord's save prompt.
            StartMonitor = false;
            _chart?.StopRealTimeChart();

            if (IsRecording)
            {
                IsRecording = false;
                StopRecord();
            }
        }

        /// <summary>
        /// Besides stopping, clears the chart, unhooks the handlers that Load and InitEvents added,
        /// and restores the history configuration if InitChannel had read it.
        /// </summary>
        public void DisposeData()
        {
            Stop();

            _chart.StopRealTimeChart();
            _chart.Clear(false);

            IsStarted = false;
            StartMonitor = false;

            ServoEvents.ParamsLoaded -= InitItems;
            _chart.LinePropertyChanged -= LinePropertyChanged;
            ServoEvents.MotorChanged = null;

            OpenedFileName = string.Empty;

            if (_restoredChannels)
            {
                _config.RestoreHistoryConfig();
                _restoredChannels = false;
            }
        }

        /// <summary>
        /// Unhooks the same two handlers as DisposeData but leaves data, state and MotorChanged in
        /// place.
        /// </summary>
        public void DisposeEvents()
        {
            ServoEvents.ParamsLoaded -= InitItems;
            _chart.LinePropertyChanged -= LinePropertyChanged;
        }

        private void ReadCacheData()
        {
            if (!StartMonitor)
                return;
            // Each pass reads every axis once; a missing channel entry ends the whole pass, not
            // just that axis.
            foreach (var slave in _slaves)
            {
                var channel = _channelConfig.FirstOrDefault(x => x.Axis == slave);
                if (channel == null)
                {
                    return;
                }
                try
                {
                    var haveReadLength = channel.GetOffset(SampleTime, _max);
                    // The ring holds SampleTime / _max records of SumLength bytes, counted here in
                    // 16-bit words; integer division happens first, so any SampleTime not divisible
                    // by _max loses its remainder before the multiply.
                    var length = SampleTime / _max * channel.SumLength / 2;
                    // Reads no more than one full buffer per pass, and no more than the words of
                    // the records the drive reports as newly written (GetOffset counts records).
                    var readLength = (ushort)Math.Min(haveReadLength * channel.SumLength / 2, length);
                    // The ring buffer starts at word address 16384 and holds length words; e.g.
                    // SampleTime 100, _max 2, SumLength 8 gives 50 * 8 / 2 = 200 words, so the end
                    // address is 16584.
                    var endAddress = (ushort)(16384 + length);//计算出最大的地址

                    // Buffer sized to the words to read; the wrap branch fills it from two reads,
                    // and any word left unfilled stays 0.
                    short[] time = new short[readLength];


                    //读取
                    if ((ushort)(channel.Address + readLength) < endAddress)
                    {
                        time = ProjectManager.Instance.CurrentProject.ReadVals(slave, channel.Address, readLength);
                        channel.Address = (ushort)(channel.Address + readLength);
                    }
                    else
                    {
                        // Wrap example: Address 16500, readLength 100, end 16584; 16600 is not
                        // below the end, so 84 words are read from 16500, then 16 from 16384,
                        // leaving Address at 16400. The test is strict, so a read ending exactly
                        // at the end also comes here and leaves Address at 16384.
                        short[] tailData = ProjectManager.Instance.CurrentProject.ReadVals(slave, channel.Address, (ushort)(endAddress - channel.Address));
                        channel.Address = 16384;
                        short[] headData = ProjectManager.Instance.CurrentProject.ReadVals(slave, channel.Address, (ushort)(time.Length - tailData.Length));
                        //反馈的字节数可能为0
                        channel.Address = (ushort)(channel.Address + headData.Length);

                        // Each copy runs only if the buffer can hold it, so a returned array
                        // longer than expected is not copied.
                        if (time.Length >= tailData.Length)
                        {
                            Array.Copy(tailData, 0, time, 0, tailData.Length);
                        }
                        if (time.Length >= headData.Length + tailData.Length)
                        {
                            Array.Copy(headData, 0, time, tailData.Length, headData.Length);
                        }
                    }
                    // StartMonitor is rechecked between the steps so a stop takes effect mid-pass
                    // without pushing more data to the chart.
                    if (!StartMonitor)
                    {
                        return;
                    }
                    // Words become bytes, then CalcCurveData decodes them; GetCurveDataList is
                    // asked with run position j, the same value stored as TotalIndex in Start.
                    channel.RawData = DataAlgorithm.ShortArrayToByteArray(time);

                    if (!StartMonitor)
                    {
                        return;
                    }
                    channel.CalcCurveData();
                    if (!StartMonitor)
                    {
                        return;
                    }
                    for (int j = 0; j < _runSlaves.Count; j++)
                    {

                        if (_runSlaves[j].MotorIndex == slave)
                        {
                            // Points continue the line's x count: a line at 500 that gets 20 new
                            // values plots x 500 to 519 and stores 520.
                            int no = _totalNum[j];//跳过已播放的
                            List<double> curveData = channel.GetCurveDataList(j);

                            for (int k = 0; k < curveData.Count; k++)
                            {
                                _chart.AddData(j, no++, curveData[k]);
                            }
                            _totalNum[j] = no;

                            if (IsRecording)
                            {
                                // Recorded data is stored by LineConfigs position, matching the
                                // one list per line that StartRecord created.
                                var index = LineConfigs.IndexOf(_runSlaves[j]);
                                //这里有可能数据长度变化，导致异常
                                realTimeData.SampData[index].AddRange(curveData);
                                var span = DateTime.Now - _startRecordTime;
                                // After 600 seconds recording stops; StopRecord shows dialogs, so
                                // it is handed to the UI thread through a task instead of running
                                // on this reader.
                                if ((span.TotalSeconds > 600))//限制至多记录10分钟，防止内存溢出
                                {
                                    IsRecording = false;
                                    Task.Factory.StartNew(() =>
                                    {
                                        Application.Current?.Dispatcher.Invoke(() =>
                                        {
                                            StopRecord();
                                        });
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one axis is logged and the pass moves on to the next axis.
                    LogHelper.Error(e);
                }
            }
        }

        /// <summary>
        /// Reads five parameters from the axis of the first run line, so _runSlaves must not be
        /// empty; the returned list is kept only in the local variable.
        /// </summary>
        private void ReadSData()
        {
            var paras = new List<ServoParaVal>()
            {
                new ServoParaVal("P2-49"),
                new ServoParaVal("P1-00"),
                new ServoParaVal("P1-01"),
                new ServoParaVal("P1-02"),
                new ServoParaVal("P2-35"),
            };

            paras = ProjectManager.Instance.CurrentProject.ReadParams((ServoAxis)_runSlaves[0].MotorIndex, paras);
        }

        /// <summary>
        /// Called by a line through SetChannelAction with its Index; the index picks the drive
        /// parameter, e.g. 2 becomes P8-02.
        /// </summary>
        public void SetChannelVal(int index)
        {
            if (ProjectManager.Instance.CurrentProject == null)
                return;
            var line = LineConfigs.FirstOrDefault(x => x.Index == index);
            if (line == null)
                return;

            GenerateChartTitle();

            var address = string.Format("P8-{0}", index.ToString().PadLeft(2, '0'));
            var para = ProjectManager.Instance.CurrentProject.GetParamInfo(address);
            if (para == null) return;
            try
            {
                // The channel code is written to the line's axis; a write error is only logged,
                // and the finally block still checks the value on a running project.
                ProjectManager.Instance.CurrentProject.WriteSingle(line.MotorIndex, para.ModbusAddress, new ushort[] { (ushort)line.CurrentValue });
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
            finally
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
                {
                    //验证修改是否有效
                    var data = new ServoParaVal(para.SerialNumber, new short[1]);
                    // The value is read back, and if the drive holds something else the line is
                    // reverted to the drive's value, the labels rebuilt and a warning shown.
                    var res = ProjectManager.Instance.CurrentProject.Read(line.MotorIndex, data);

                    if (line.CurrentValue != (short)res.GetNumicValue())
                    {
                        line.Reverse(res.ShowValue);
                        GenerateChartTitle();
                        Message.Show(LanguageManager.Instance.GetResoucesString("通道配置错误，请检查输入通道的配置值。"));
                    }
                }
            }
        }

        /// <summary>
        /// Narrows the frequency and sample-time ranges to a baud-rate table row for the number of
        /// displayed channels; it does nothing when the project is not running, the baud code is
        /// not in the table, or no row matches the count.
        /// </summary>
        private void SetSampleFreMinAndMax()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }

            // Only displayed lines with a channel count here, unlike Start, which counts every
            // non-zero line.
            var channelNum = LineConfigs.Where(x => x.IsDisPlay && x.CurrentValue != 0).Count();

            // The baud code is read from axis 0 and matched to a table entry by its number as
            // text.
            var data = ProjectManager.Instance.CurrentProject.Read(0, new ServoParaVal("P7-11.0～1"));

            var baund = RTMonitorFreq.Instance.BaudRates.Find(item => item.BaundRateNum.ToString() == data.ShowValue);
            if (baund == null)
            {
                return;
            }

            var row = baund.Infos.Find(item => item.ChannelNum == channelNum);
            if (row == null)
            {
                return;
            }

            // Both ranges take the row's frequency limits.
            FreqMin = row.FreqMin;
            FreqMax = row.FreqMax;
            SampleTimeMin = row.FreqMin;
            SampleTimeMax = row.FreqMax;

            RaisePropertyChanged("FreqMax");
            RaisePropertyChanged("FreqMin");
            RaisePropertyChanged("SampleTimeMax");
            RaisePropertyChanged("SampleTimeMin");


            // Freq is clamped first so its setter can lift SampleTime before that is clamped: with
            // row 50 to 120, Freq 40 and SampleTime 45, Freq becomes 50 and lifts SampleTime to
            // 50.
            if (Freq < FreqMin) Freq = FreqMin;
            else if (Freq > FreqMax) Freq = FreqMax;

            if (SampleTime < SampleTimeMin) SampleTime = SampleTimeMin;
            else if (SampleTime > SampleTimeMax) SampleTime = SampleTimeMax;
        }

        private void OpenFile()
        {
            // A file cannot be opened while live acquisition runs, since both use the chart,
            // _runSlaves and _totalNum.
            if (IsStarted)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请先关闭实时采集！"));
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "RSVM|*.rsvm";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true && openFileDialog.FileName.Length > 0)
            {
                var saveFile = new RealTimeDataSave();
                try
                {
                    saveFile.ReadSampleData(openFileDialog.FileName.SafePath());
                }
                catch (Exception ee)
                {
                    Message.Show(LanguageManager.Instance.GetResoucesString("打开文件出错：") + ee.Message);
                    return;
                }

                if ((saveFile == null) || (saveFile.saveSampData?.Count <= 0))
                    return;

                // Only the first data set in the file is shown, and the play tip resets for a
                // fresh replay.
                LoadSampleData(saveFile.saveSampData[0]);
                OpenedFileName = new FileInfo(openFileDialog.FileName).Name;

                PlayTip = Servo.Resources.Properties.Resources.Play;
            }
        }

        /// <summary>
        /// Replaces the line setup with a record's settings, draws the whole record and prepares
        /// the replay timer.
        /// </summary>
        public void LoadSampleData(RealTimeDatas sm)
        {
            realTimeData = sm;
            for (int i = 0; i < LineConfigs.Count; i++)
            {
                // Channel codes are stored as decimal text and put back as hex input with the list
                // selection cleared, e.g. 4113 becomes 1011; lines past the record's count keep
                // their current channel.
                if ((i < realTimeData.ChannelSet.Count) && short.TryParse(realTimeData.ChannelSet[i], out var iTmp))
                {
                    LineConfigs[i].SelectedIndex = -1;
                    LineConfigs[i].InputChannel = iTmp.ToString("X");
                }

                if (i < realTimeData.AxisSet.Count)
                {
                    // A value that does not parse as a byte leaves motor 0, so the line falls back
                    // to the first axis.
                    byte.TryParse(realTimeData.AxisSet[i].ToString(), out byte motor);
                    LineConfigs[i].MotorIndex = motor;
                }
            }

            // Freq is set before SampleTime, so the SampleTime setter has the final say and keeps
            // it at or above Freq.
            Freq = (int)realTimeData.sampFreq;
            SampleTime = (int)realTimeData.times;

            _runSlaves = LineConfigs.Where(x => x.CurrentValue != 0).ToList();
            // Step and replay interval come from the recorded settings: 2 lines at 100 give 0.02
            // s, so the timer ticks every 20 ms.
            _sampleInvert = (double)_runSlaves.Count() / (double)Freq;
            _chart.SetInvert(_sampleInvert);

            // Clearing _totalNum makes the next PlayRecord start from the first point.
            _totalNum.Clear();

            SetFullChart();

            // Removing first keeps a single handler across repeated loads.
            _playTimer.Elapsed -= PlayTimer_Tick;
            _playTimer.Elapsed += PlayTimer_Tick;
            _playTimer.Interval = _sampleInvert * 1000;  //set freq

            IsOpenFile = true;
            IsEnabled = false;

            GenerateChartTitle();
        }

        private void PlayTimer_Tick(object sender, EventArgs e)
        {
            PlayRecordDatas();
        }

        private void CloseFile()
        {
            // Stops replay through PlayRecord's pause branch, then drops the record and re-enables
            // configuration and live start.
            _chart.StopRealTimeChart();
            if (IsRecordPlaying)
            {
                IsRecordPlaying = false;
                PlayRecord();
            }
            realTimeData = null;
            IsOpenFile = false;
            IsEnabled = true;
            _chart.Clear(false);
            GenerateChartTitle();

            OpenedFileName = string.Empty;
        }

        private void PlayRecord()
        {
            // The current IsRecordPlaying value picks the branch: true starts or resumes, false
            // pauses. An empty _totalNum means a fresh start, so chart data is cleared and lines
            // recreated at x 0; otherwise replay continues where it paused.
            if (IsRecordPlaying)
            {
                if (_totalNum.Count == 0)
                {
                    _chart.ClearDatas();
                    for (int i = 0; i < _runSlaves.Count; i++)
                    {
                        _totalNum.Add(i, 0);

                        var item = _runSlaves[i];
                        var color = ColorConvertor.DrawingColor(item.Color);
                        _chart.NewLine(item.CurrentName, color, 1, item.AxisIndex, item.IsDisPlay, true, item.ShowScale);
                    }
                }

                _chart.RefreshTimer.Start();
                _playTimer.Start();
            }
            else
            {
                _chart.RefreshTimer.Stop();
                _playTimer.Stop();
                _chart.ResetPadding();
            }
            PlayTip = Servo.Resources.Properties.Resources.Pause;
        }

        private void PlayRecordDatas()
        {
            try
            {
                // Each tick plots one point per run line; chart line and counter use run position
                // i, while record data uses the LineConfigs position.
                for (int i = 0; i < _runSlaves.Count; i++)
                {
                    var item = _runSlaves[i];

                    if (i < realTimeData.SampData.Count)
                    {
                        var index = LineConfigs.IndexOf(item);
                        var totalno = _totalNum[i];//跳过已播放的
                        // When a line runs out, replay ends on the UI thread, the full record is
                        // redrawn and the counters cleared so the next play restarts from the
                        // beginning.
                        if (totalno >= realTimeData.SampData[index].Count)//已到达记录最大长度时终止
                        {
                            Application.Current?.Dispatcher.Invoke(() =>
                            {
                                IsRecordPlaying = false;
                                _chart.RefreshTimer.Stop();
                                _playTimer.Stop();
                                PlayTip = Servo.Resources.Properties.Resources.Play;
                                SetFullChart();
                                _chart.RefreshUI();
                            });
                            _totalNum.Clear();
                            return;
                        }

                        // The counter is both the point's x index and its read position in the
                        // record.
                        _chart.AddData(i, totalno, realTimeData.SampData[index][totalno]);
                        _totalNum[i] = ++totalno;
                    }

                }
            }
            catch (Exception ee)
            {
                LogHelper.Error(ee);
            }

        }

        /// <summary>
        /// Draws every recorded point at once; used after loading a file and when replay ends.
        /// </summary>
        private void SetFullChart()
        {
            _chart.Clear(false);
            for (int i = 0; i < _runSlaves.Count; i++)
            {
                var item = _runSlaves[i];
                var color = ColorConvertor.DrawingColor(item.Color);
                _chart.NewLine(item.CurrentName, color, 1, item.AxisIndex, item.IsDisPlay, true, item.ShowScale);

                if (i < realTimeData.SampData.Count)
                {
                    var index = LineConfigs.IndexOf(item);

                    var coords = new List<Coordinate>();
                    for (int j = 0; j < realTimeData.SampData[index].Count; j++)
                    {
                        coords.Add(new Coordinate(j, realTimeData.SampData[index][j]));
                    }
                    // The x range spans at least ten seconds of samples: at 0.02 s a step, 10 /
                    // 0.02 gives 500, so a 300-point record is shown against 500.
                    var max = Math.Max(realTimeData.SampData[index].Count, 10 / _sampleInvert);

                    _chart.SetXLimits(0, 0, max);
                    _chart.SetDatas(i, coords);
                }
            }
        }

        private void CheckRecord()
        {
            // The recording flag is not changed here; its current value picks starting a new
            // capture or ending one with the save prompt.
            if (_recording)
                StartRecord();
            else
                StopRecord();
        }

        /// <summary>
        /// One data list is created for each line in LineConfigs, used or not, so ReadCacheData can
        /// add by LineConfigs position; frequency and sample time are kept with it.
        /// </summary>
        private void StartRecord()
        {
            realTimeData = new RealTimeDatas();
            foreach (var line in LineConfigs)
            {
                realTimeData.ChannelSet.Add(line.CurrentValue.ToString());
                realTimeData.AxisSet.Add((int)line.MotorIndex);
                realTimeData.SampData.Add(new List<double>());
            }

            realTimeData.sampFreq = Freq;
            realTimeData.times = SampleTime;

            realTimeData.today = DateTime.Today.ToString("yyyy-MM-dd");
            // The start moment is stored as date text plus separate hour, minute and second
            // numbers.
            realTimeData.hour = int.Parse(DateTime.Now.Hour.ToString("D2"));
            realTimeData.min = int.Parse(DateTime.Now.Minute.ToString("D2"));
            realTimeData.sec = int.Parse(DateTime.Now.Second.ToString("D2"));

            // Start moment for the 600 second limit checked in ReadCacheData.
            _startRecordTime = DateTime.Now;
        }

        /// <summary>
        /// Builds a record from what the chart currently holds, or returns null when no lines ran,
        /// the chart has no lines, or every line is empty.
        /// </summary>
        public RealTimeDatas GetSaveData()
        {
            if (_runSlaves.Count == 0)
            {
                return null;
            }
            if (_chart.Lines?.Count == 0)
            {
                return null;
            }

            if (!_chart.Lines.Any(x => x.Data.Count > 0))
            {
                return null;
            }

            RealTimeDatas data = new RealTimeDatas();
            data.sampFreq = Freq;
            data.times = SampleTime;

            data.today = DateTime.Today.ToString("yyyy-MM-dd");
            data.hour = int.Parse(DateTime.Now.Hour.ToString("D2"));
            data.min = int.Parse(DateTime.Now.Minute.ToString("D2"));
            data.sec = int.Parse(DateTime.Now.Second.ToString("D2"));

            foreach (var line in LineConfigs)
            {
                data.ChannelSet.Add(line.CurrentValue.ToString());
                data.AxisSet.Add((int)line.MotorIndex);
                data.SampData.Add(new List<double>());
            }


            // Chart line i is taken to be _runSlaves[i], since Start, PlayRecord and SetFullChart
            // create the lines in that order; only the Y values are kept.
            for (int i = 0; i < _runSlaves.Count; i++)
            {
                var index = LineConfigs.IndexOf(_runSlaves[i]);
                var sampData = _chart.Lines[i].Data.Select(x => x.Y);
                data.SampData[index].AddRange(sampData);
            }

            return data;
        }

        private void StopRecord()
        {
            // Any answer but yes discards the capture before a file dialog is shown.
            if (Message.Show(LanguageManager.Instance.GetResoucesString("确认保存录制?"), "", MessageBoxButton.YesNo) != true) 
            {
                realTimeData = null;
                return;
            }
            var saveFile = new RealTimeDataSave();

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "RSVM|*.rsvm";
            saveFileDialog.FileName = ProjectManager.Instance.CurrentProject.GetSaveFileName();
            saveFileDialog.RestoreDirectory = true;
            // Cancelling the file dialog keeps realTimeData; saving writes it and then releases
            // it.
            if (saveFileDialog.ShowDialog() == true && saveFileDialog.FileName.Length > 0)
            {
                saveFile.SaveSampleData(realTimeData, saveFileDialog.FileName);
                realTimeData = null;
                Message.Show(LanguageManager.Instance.GetResoucesString("存储文件成功！"));
            }
        }
    }
}
