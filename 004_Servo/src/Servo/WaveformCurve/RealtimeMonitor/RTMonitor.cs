/*
 * Runs real-time monitoring. Channel choices go to P8-00 to P8-15 and the divider and ring length
 * to P8-16 to P8-18. The background loop ReadData then polls the drive's record counter and ring
 * buffer over Modbus while MonitorFlag is set and queues decoded (channel, time, value) tuples in
 * a concurrent queue. The UI calls Refresh to drain that queue into curves and scroll the time
 * axis. InitGlobalParams snapshots the channel list, and Sample_TimesAndIntervals sets the ring
 * length and record period that decoding uses, so both must run before monitoring starts. Settings
 * persist in XML, with colours stored as HTML strings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonLib;
using ElbeLia;
using Servo.ServoPara;
using SFCModule.Utility;
using ZedGraph;

namespace Servo.WaveformCurve.RealtimeMonitor
{
    /// <summary>
    /// 实时监控的配置，关闭窗口时保存到config/RTMonitorConfig.xml
    /// </summary>
    public static class RTMonitorConfig
    {
        /// <summary>
        /// Shared by the UI and the monitor; SetChannelVal clears and refills this list.
        /// </summary>
        public static List<short> RtSampleChannel = new List<short>();
        public static List<Color> ChannelColor = new List<Color>();
        public static List<bool> ChannelVisible = new List<bool>();
        public static string SampFreq = "100";
        public static string SampTimes = "100";
    }

    /// <summary>
    /// RTMonitorConfig的文件形式
    /// </summary>
    public class RTMonitorConfigFile
    {
        /// <summary>
        /// Mirrors RTMonitorConfig but stores colours as strings, which ColorTranslator converts on
        /// read and write.
        /// </summary>
        public List<short> RtSampleChannel = new List<short>();
        public List<string> ChannelColor = new List<string>();
        public List<bool> ChannelVisible = new List<bool>();
        public string SampFreq;
        public string SampTimes;
    }

    /// <summary>
    /// 各波特率下实时监控允许的采样频率（config/RTSampFreq.xml）
    /// </summary>
    public class RTMonitorFreq
    {
        [XmlArrayItem(typeof(BaundRate))]
        public List<BaundRate> BaudRates = new List<BaundRate>();
    }

    public class BaundRate
    {
        /// <summary>
        /// Compared with the baud code read from P7-11.0～1 to decide whether monitoring is allowed.
        /// </summary>
        public int BaundRateNum { get; set; }
        public string BaundRateStr { get; set; }

        [XmlArrayItem(typeof(Info))]
        public List<Info> Infos = new List<Info>();
    }

    public class Info
    {
        public int ChannelNum { get; set; }
        public int FreqMin { get; set; }
        public int FreqMax { get; set; }
    }

    /// <summary>
    /// 实时监控：通道写入P8-00～P8-15，驱动器按P8-17的分频连续采样到0x4000起的环形缓冲（P8-18个记录），
    /// 后台线程按0x1F13（已采到的记录）读出新记录，界面定时取出画到曲线上
    /// </summary>
    public static class RTMonitor
    {
        private static readonly string ConfigFile = Application.StartupPath + "/config/RTMonitorConfig.xml";
        private static readonly string FreqFile = Application.StartupPath + "/config/RTSampFreq.xml";

        /// <summary>
        /// Volatile because the UI and the monitor thread both read and write it; the thread clears
        /// it itself on a communication error.
        /// </summary>
        public static volatile bool MonitorFlag;
        /// <summary>
        /// Clearing it ends the ReadData loop after its current pass.
        /// </summary>
        public static volatile bool ThreadFlag;
        /// <summary>
        /// When true, each shown Y axis takes the colour of a curve on it; otherwise it is black.
        /// </summary>
        public static bool IsChangeYxisColor;

        /// <summary>
        /// 横轴（秒）的显示范围
        /// </summary>
        public static double ScaleMin;
        public static double ScaleMax = 1;

        public static RTMonitorFreq RtFreq = new RTMonitorFreq();

        public static List<short> RtSampleChannel => RTMonitorConfig.RtSampleChannel;

        /// <summary>
        /// Filled by the monitor thread and drained on the UI side; each tuple holds the channel's
        /// position in _channels, the time in seconds and the value.
        /// </summary>
        private static readonly ConcurrentQueue<Tuple<int, double, double>> Samples = new ConcurrentQueue<Tuple<int, double, double>>();
        /// <summary>
        /// Holds the drive's record counter, and the counter modulo _ringPoints gives the ring
        /// write position.
        /// </summary>
        private const ushort SampleIndexAddr = 0x1F13;
        private const ushort SampleBufferAddr = 0x4000;
        private static double _window = 1;
        /// <summary>
        /// Seconds per record, equal to the divider divided by the natural frequency.
        /// </summary>
        private static double _period = 0.01;
        /// <summary>
        /// Ring length in records, which must match P8-18 as written to the drive.
        /// </summary>
        private static int _ringPoints = 1;
        /// <summary>
        /// Ring position up to which records have been read.
        /// </summary>
        private static int _lastIndex;
        /// <summary>
        /// Records decoded since InitGlobalParams; a record's time is _points*_period.
        /// </summary>
        private static long _points;
        private static short[] _channels = new short[0];

        /// <summary>
        /// 读取允许的采样频率，补齐四个通道的颜色和显示设置
        /// </summary>
        public static void InithistortConfig()
        {
            object o = new RTMonitorFreq();
            if (XMLFile.Read(ref o, FreqFile))
            {
                RtFreq = (RTMonitorFreq)o;
            }
            var colors = new[] { Color.Red, Color.Blue, Color.Green, Color.Black };
            // Pads the colour and visibility lists to four entries without touching existing ones.
            // With two saved colours, for example, Green and Black are added at positions 2 and 3.
            for (var i = RTMonitorConfig.ChannelColor.Count; i < colors.Length; i++) RTMonitorConfig.ChannelColor.Add(colors[i]);
            for (var i = RTMonitorConfig.ChannelVisible.Count; i < colors.Length; i++) RTMonitorConfig.ChannelVisible.Add(true);
        }

        public static void ReadHistoryConfig()
        {
            object o = new RTMonitorConfigFile();
            // A missing or unreadable file leaves the defaults in place.
            if (!XMLFile.Read(ref o, ConfigFile)) return;
            var file = (RTMonitorConfigFile)o;
            // These lists replace the current ones outright and may be shorter than four;
            // InithistortConfig pads them.
            RTMonitorConfig.RtSampleChannel = file.RtSampleChannel;
            RTMonitorConfig.ChannelColor = file.ChannelColor.ConvertAll(ColorTranslator.FromHtml);
            RTMonitorConfig.ChannelVisible = file.ChannelVisible;
            // A null frequency or count from the file keeps the current default.
            RTMonitorConfig.SampFreq = file.SampFreq ?? RTMonitorConfig.SampFreq;
            RTMonitorConfig.SampTimes = file.SampTimes ?? RTMonitorConfig.SampTimes;
        }

        public static void WriteHistoryConfig()
        {
            XMLFile.Write(new RTMonitorConfigFile
            {
                RtSampleChannel = RTMonitorConfig.RtSampleChannel,
                ChannelColor = RTMonitorConfig.ChannelColor.ConvertAll(ColorTranslator.ToHtml),
                ChannelVisible = RTMonitorConfig.ChannelVisible,
                SampFreq = RTMonitorConfig.SampFreq,
                SampTimes = RTMonitorConfig.SampTimes
            }, ConfigFile);
        }

        /// <summary>
        /// 丢弃尚未画出的采样点
        /// </summary>
        public static void ClearChannel()
        {
            Tuple<int, double, double> item;
            // TryDequeue does the removal, so the loop body is empty.
            while (Samples.TryDequeue(out item))
            {
            }
        }

        /// <summary>
        /// 开始监控前：记下要读的通道，时间从0开始
        /// </summary>
        public static void InitGlobalParams()
        {
            // Copied to an array so later changes to RtSampleChannel do not change what the
            // running thread decodes.
            _channels = RtSampleChannel.ToArray();
            // Both the read position and the time axis restart at zero.
            _lastIndex = 0;
            _points = 0;
            ClearChannel();
        }

        /// <summary>
        /// 不采样的通道不计入
        /// </summary>
        public static void GetChannelConfigVal(ComboBox c)
        {
            // Each of these texts counts as not sampled.
            if (c.Text == Lang.Tr("不采样") || c.Text == "0" || c.Text == "0000" || c.Text == "") return;
            // Text that is neither a channel name nor a 16-bit hex number is not sampled.
            if (!SampleConfig.FindNameInCombox(c) && !short.TryParse(c.Text, System.Globalization.NumberStyles.HexNumber, null, out _)) return;
            // Channels are appended in combo order, and that order sets the record layout the
            // drive samples.
            RtSampleChannel.Add(SampleConfig.ChannelConfigVal(c));
        }

        /// <summary>
        /// 按通道下拉框重新记录采样通道，并写入P8-00～P8-15（其余通道不采样）
        /// </summary>
        public static void SetChannelVal(ComboBox a, List<ComboBox> channelSet)
        {
            RtSampleChannel.Clear();
            channelSet.ForEach(GetChannelConfigVal);
            if (!ServoProject.SerialPortState) return;
            var data = new List<ServoParaVal>();
            // All of P8-00 to P8-15 are written every time; with three channels, P8-03 to P8-15
            // become 0.
            for (var i = 0; i < 16; i++)
            {
                data.Add(new ServoParaVal(string.Format("P8-{0:D2}", i), i < RtSampleChannel.Count ? RtSampleChannel[i] : 0));
            }
            ServoComm.Write(data);
            // Updates the locally held parameter values to match what was just written.
            data.ForEach(ServoAndMotorInfo.ServoInformation.UpdataPara);
        }

        /// <summary>
        /// 采样频率（所有通道合计，次/秒）与采样次数：手动触发，每通道分得freq/通道数，
        /// 8字节的通道占两份；横轴宽度为times/freq秒
        /// </summary>
        public static void Sample_TimesAndIntervals(int freq, int times)
        {
            var slots = 0;
            // Channel byte lengths are divided by 4 with integer division, so a 4-byte channel
            // takes one share and an 8-byte channel two.
            RtSampleChannel.ForEach(c => slots += SampleConfig.GetLengthByDataType(SampleConfig.GetDataTypeByChannelType(c)) / 4);
            // At least 1, so the divisions below never divide by zero.
            slots = Math.Max(slots, 1);
            var natural = ServoAndMotorInfo.ServoInformation.SerMotInfo.NaturalFrequency;
            // Divides the natural frequency by the per-share rate, with a floor of 1. With natural
            // 10000, freq 1000 and 2 shares, the rate is 500 and the divider 20. If freq is less
            // than the share count, the rate becomes 0 and is raised to 1, giving divider =
            // natural.
            var divider = Math.Max(1, natural / Math.Max(1, freq / slots));
            // With times 1000 and 2 shares, the ring holds 500 records.
            _ringPoints = Math.Max(1, times / slots);
            // In the same example, 20/10000 gives 0.002 s per record, so 500 records span the 1 s
            // window.
            _period = (double)divider / natural;
            _window = (double)times / freq;
            ScaleMin = 0;
            ScaleMax = _window;
            // Time scaling is set even when offline; only the drive write is skipped.
            if (!ServoProject.SerialPortState) return;
            var data = new List<ServoParaVal>
            {
                new ServoParaVal("P8-16", 1),
                new ServoParaVal("P8-17", divider),
                new ServoParaVal("P8-18", _ringPoints)
            };
            ServoComm.Write(data);
            data.ForEach(ServoAndMotorInfo.ServoInformation.UpdataPara);
        }

        /// <summary>
        /// 当前波特率下允许实时监控时返回true
        /// </summary>
        public static bool RTsample_timesintervals()
        {
            // Offline the check is skipped and monitoring is allowed.
            if (!ServoProject.SerialPortState) return true;
            InithistortConfig();
            var baud = ServoComm.Read(new ServoParaVal("P7-11.0～1", 0)).Value;
            // Allowed when any entry in RtSampleChannel.xml's table has the same baud code; the
            // frequency limits are not checked here.
            if (RtFreq.BaudRates.Exists(item => item.BaundRateNum == baud)) return true;
            Utility.ShowInfoMsg(Lang.Tr("当前波特率不支持实时监控！"));
            return false;
        }

        /// <summary>
        /// 监控时图表随数据滚动，不能缩放和平移
        /// </summary>
        public static void EnableControlAttr(bool monitoring, ZedGraphControl z)
        {
            z.IsEnableHZoom = !monitoring;
            z.IsEnableVZoom = !monitoring;
            z.IsEnableHPan = !monitoring;
            z.IsEnableVPan = !monitoring;
            z.IsShowContextMenu = !monitoring;
        }

        /// <summary>
        /// 为每个通道建一条曲线
        /// </summary>
        public static void Init(ZedGraphControl z, List<RollingPointPairList> lists, CurveAttr attr)
        {
            var pane = z.GraphPane;
            pane.CurveList.Clear();
            pane.XAxis.Type = AxisType.Linear;
            pane.XAxis.Title.Text = "/s";
            pane.XAxis.Title.IsVisible = true;
            lists.Clear();
            // At least 1000 points or twice the ring length, e.g. 1200 for a 600-record ring.
            // ZedGraph's RollingPointPairList drops the oldest points once it is full.
            var capacity = Math.Max(1000, 2 * _ringPoints);
            // attr.Colors and attr.Shown must be at least as long as attr.Names.
            for (var i = 0; i < attr.Names.Count; i++)
            {
                var list = new RollingPointPairList(capacity);
                lists.Add(list);
                var curve = pane.AddCurve(attr.Names[i], list, attr.Colors[i], SymbolType.None);
                curve.IsVisible = attr.Shown[i];
            }
            // Called after the curves exist, because RefreshYAxes indexes CurveList.
            RefreshYAxes(pane, attr.Names, attr.DiaplayAxis, attr.Colors);
            z.AxisChange();
            z.Invalidate();
        }

        /// <summary>
        /// 曲线挂到所选的Y轴上，只显示有可见曲线的Y轴
        /// </summary>
        public static void RefreshYAxes(GraphPane pane, List<string> names, List<int> axes, List<Color> colors)
        {
            // All axes are hidden first, so only axes with a visible curve end up shown.
            for (var i = 0; i < pane.YAxisList.Count; i++)
            {
                pane.YAxisList[i].IsVisible = false;
            }
            for (var i = 0; i < names.Count && i < pane.CurveList.Count; i++)
            {
                // An axis index beyond the pane's Y axes falls back to axis 0.
                var axis = axes[i] < pane.YAxisList.Count ? axes[i] : 0;
                pane.CurveList[i].YAxisIndex = axis;
                var yAxis = pane.YAxisList[axis];
                // OR-ed, so an axis stays visible once any visible curve is on it.
                yAxis.IsVisible |= pane.CurveList[i].IsVisible;
                // The last curve placed on an axis sets its colour, because later curves overwrite
                // it.
                var color = IsChangeYxisColor ? colors[i] : Color.Black;
                yAxis.Scale.FontSpec.FontColor = color;
                yAxis.Color = color;
            }
        }

        /// <summary>
        /// 把后台读到的点交给addVals，横轴跟随最新的时间
        /// </summary>
        public static void Refresh(List<ZedGraphControl> uis, Action<int, double, double> addVals, System.Action refreshMath)
        {
            Tuple<int, double, double> item;
            var last = double.NaN;
            // Drains everything queued since the last call.
            while (Samples.TryDequeue(out item))
            {
                addVals(item.Item1, item.Item2, item.Item3);
                last = item.Item2;
            }
            // The window scrolls only after time passes its width. With a 1 s window and a newest
            // time of 1.3, the axis shows 0.3 to 1.3; before that it keeps 0 to the window width.
            if (!double.IsNaN(last) && last > _window)
            {
                ScaleMax = last;
                ScaleMin = last - _window;
            }
            refreshMath?.Invoke();
            uis.ForEach(z => z.Invalidate());
        }

        /// <summary>
        /// 监控时横轴恢复为当前窗口（回放时横轴由回放移动），纵轴按数据自动
        /// </summary>
        public static void ZedGraphResetScale(ZedGraphControl z, EventArgs e)
        {
            var pane = z.GraphPane;
            // While monitoring, the X axis is forced back to the current window; at other times it
            // keeps its scale.
            if (MonitorFlag)
            {
                pane.XAxis.Scale.Min = ScaleMin;
                pane.XAxis.Scale.Max = ScaleMax;
            }
            foreach (var axis in pane.YAxisList)
            {
                axis.Scale.MinAuto = true;
                axis.Scale.MaxAuto = true;
            }
            z.AxisChange();
            z.Invalidate();
        }

        /// <summary>
        /// 监控线程：ThreadFlag为真时一直运行，MonitorFlag为真时读取环形缓冲中的新记录
        /// </summary>
        public static void ReadData(object state)
        {
            while (ThreadFlag)
            {
                // Idles in 10 ms steps while monitoring is off or no channels were snapshotted.
                if (!MonitorFlag || _channels.Length == 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                try
                {
                    ReadNewRecords();
                }
                catch (Exception e) when (e is TimeoutException || e is IOException || e is InvalidOperationException || e is ModbusComm.IllegalException)
                {
                    // 通讯失败时停止监控，线程继续等待
                    MonitorFlag = false;
                    continue;
                }
                // Waits 50 ms between polls while monitoring.
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// 读出上次之后采到的记录；每条记录依次为各通道的值（小端），数据类型由通道号的高4位决定
        /// </summary>
        private static void ReadNewRecords()
        {
            var index = new short[1];
            ModbusComm.ReadWords(SampleIndexAddr, index);
            // The counter is read as unsigned and taken modulo the ring length; with a 500-record
            // ring, counter 1203 gives position 203.
            var current = (ushort)index[0] % _ringPoints;
            // Counts new records across the wrap. With last 450 and current 203, that is
            // (203-450+500)%500 = 253.
            var count = (current - _lastIndex + _ringPoints) % _ringPoints;
            if (count == 0) return;
            var types = Array.ConvertAll(_channels, SampleConfig.GetDataTypeByChannelType);
            var record = 0;
            // Record size in bytes is the sum of the channel sizes, e.g. 8 bytes, or 4 words, for
            // two 4-byte channels.
            Array.ForEach(types, t => record += SampleConfig.GetLengthByDataType(t));
            var words = new short[count * record / 2];
            var start = _lastIndex * record / 2;
            // Reads up to the ring's end first. With a 500-record ring of 4-word records starting
            // at record 450, start is 1800 and head is min(1012, 2000-1800) = 200 words.
            var head = Math.Min(words.Length, _ringPoints * record / 2 - start);
            var part = new short[head];
            ModbusComm.ReadWords((ushort)(SampleBufferAddr + start), part);
            part.CopyTo(words, 0);
            if (head < words.Length)
            {
                part = new short[words.Length - head];
                // The remaining 812 words, covering records 0 to 202, come from the start of the
                // buffer.
                ModbusComm.ReadWords(SampleBufferAddr, part);
                part.CopyTo(words, head);
            }
            // Updated only after both reads succeed, so a failed read leaves the same range to be
            // read on the next pass.
            _lastIndex = current;
            var bytes = words.ShortArrayToByteArray();
            // Each pass decodes one record and then increments _points, so every channel of a
            // record gets the same time.
            for (var pos = 0; pos + record <= bytes.Length; _points++)
            {
                for (var i = 0; i < types.Length; i++)
                {
                    var bs = new byte[SampleConfig.GetLengthByDataType(types[i])];
                    Array.Copy(bytes, pos, bs, 0, bs.Length);
                    pos += bs.Length;
                    object res;
                    SampleConfig.ByteConvert(out res, bs, types[i]);
                    // i is the channel's position in _channels, which decides which curve the
                    // value goes to.
                    Samples.Enqueue(Tuple.Create(i, _points * _period, Convert.ToDouble(res)));
                }
            }
        }
    }
}
