/*
 * Drives a live servo monitoring panel. Monitor and port-abbreviation lists are read from XML, and
 * the current project's parameters that match them are merged into one sorted list,
 * _realParaItems. While the project runs, their live values are read into that list, and six
 * observable collections are rebuilt from it: system, pulse, analog, input, output and alarm
 * groups. InitData loads everything, subscribes to ServoEvents.ParamsLoaded and starts a 500 ms
 * timer that repeats the read and refresh; DisposeData removes both. On the first refresh each
 * collection is filled, and later refreshes only update entries already in it, so rows keep their
 * identity.
 */
using MediaColor = System.Windows.Media.Colors;
using System.Windows.Media; //不要移,否则背景色无法正确显示

using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace Servo.ViewModel.MonitorConfig
{
    public class MonitorPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Monitor lists loaded from XML. AllTypes is used by position: 0 system, 1 pulse, 2
        /// analog, 3 input, 4 output, 5 alarm. Each entry's AllSNs holds serial-number fragments.
        /// </summary>
        private readonly AllMonitorType _monitorParas = new();

        /// <summary>
        /// Port abbreviation lists. AllTypes[0] serves inputs and AllTypes[1] outputs, matched to
        /// signals by position.
        /// </summary>
        private readonly AllMonitorType _porsParasAbbreviation = new();

        public ObservableCollection<NameValueUnit> ServoU0GroupInfo { get; set; } = new();

        public ObservableCollection<NameValueUnit> PulseInfo { get; set; } = new();

        public ObservableCollection<NameValueUnit> AnalogInfo { get; set; } = new();

        public ObservableCollection<PortSignalSign> IncomingSignal { get; set; } = new();

        public ObservableCollection<PortSignalSign> OutputSignal { get; set; } = new();

        public ObservableCollection<NameStateMessage> AlarmInfo { get; set; } = new();

        /// <summary>
        /// The constructor is private, so this field holds the only instance.
        /// </summary>
        public static MonitorPanelViewModel Instance = new();

        /// <summary>
        /// 定时器
        /// </summary>
        private DispatcherTimer _timer = new();

        /// <summary>
        /// ViewModel共享的参数
        /// </summary>
        private List<RealParaItem> _realParaItems = new();

        /// <summary>
        /// 构造函数
        /// </summary>
        private MonitorPanelViewModel()
        {

        }

        /// <summary>
        /// 重启后重新读取xml文件(选项发生变化后)
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void ParamsLoaded(object s, EventArgs e)
        {
            // SortMonitorParams indexes into the lists that ReadMonitorXml fills, so the XML must
            // be read first.
            ReadMonitorXml();
            SortMonitorParams();
        }

        /// <summary>
        /// 读取监视参数
        /// </summary>
        public void ReadMonitorInfo()
        {
            // Reads only when a project exists and is running. Otherwise _realParaItems keeps its
            // last values and the refresh shows those.
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                // The list is passed by ref, so ReadParams may update its items or replace the
                // list itself.
                ProjectManager.Instance.CurrentProject.ReadParams(ref _realParaItems, true);
            }
        }

        /// <summary>
        /// 获取监视参数
        /// </summary>
        public void GetMonitorData()
        {
            // Every group builder reads from _realParaItems, so ReadMonitorInfo should run before
            // this to show fresh values.
            InitServoU0GroupInfo();
            InitPulseInfo();
            InitAnalogInfo();
            InitIncomingSignal();
            InitOutputSignal();
            InitAlarmInfo();
        }

        /// <summary>
        /// 读取监视和端口缩略名配置文件
        /// </summary>
        public void ReadMonitorXml()
        {
            _monitorParas.ReadMonitorXml();
            _porsParasAbbreviation.ReadPortParamsXml();
        }

        /// <summary>
        /// 对监视参数固化
        /// </summary>
        private void SortMonitorParams()
        {
            var info = ProjectManager.Instance.CurrentProject?.DeviceInfo;
            List<string> allParas = new();
            var isNormal = info.IsNormalDs5();
            // Trims the pulse group's fragment list in place. For IsNormalDs5 it removes two
            // entries starting at index 4 (entries 4 and 5); otherwise it removes one entry at
            // index 6. Because the list is changed in place, this relies on ParamsLoaded rereading
            // the XML before each call.
            _monitorParas.AllTypes[1].AllSNs.RemoveRange(isNormal ? 4 : 6, isNormal ? 2 : 1);
            _monitorParas.AllTypes.ForEach(item =>
            {
                // Flattens the fragments of all groups into one lookup list.
                allParas.AddRange(item.AllSNs);
            });
            allParas.ForEach(m =>
            {
                // Fragments with no matching project parameter are skipped.
                var p = ProjectManager.Instance.CurrentProject.SearchFirstParam(m);
                if (p == null)
                {
                    return;
                }
                // Skips parameters whose name contains the localized "保留" string, so they never
                // reach any group.
                if (p.Name.Contains(LanguageManager.Instance.GetResoucesString("保留")))
                {
                    return;
                }
                // Adds a parameter only once per SerialNumber, so repeated loads don't duplicate
                // items already in the list.
                if (_realParaItems.FirstOrDefault(x => x.SerialNumber == p.SerialNumber) == null)
                {
                    _realParaItems.Add(p.Clone());
                }
            });
            // Sorting by serial number fixes each group's order. Later code picks items by
            // position, such as index 6 and 9 in the system group and items 0 to 3 in the alarm
            // group, so it depends on this order.
            _realParaItems = _realParaItems.OrderBy(item => item.SerialNumber).ToList();
        }

        /// <summary>
        /// 从<see cref="_realParaItems"/>中获取快捷Uxxxx的完整RealParaItem
        /// <para>第1层运维监视参数</para>
        /// </summary>
        /// <param name="str">缩写</param>
        /// <returns>Uxxxx对应的完整配置</returns>
        private List<RealParaItem> AchieveInfo(List<string> str)
        {
            // Uses substring matching, so one fragment can match several serial numbers. The
            // result follows the sorted order of _realParaItems, not the order of str.
            return _realParaItems.Where(x => str.Any(s => x.SerialNumber.Contains(s))).ToList();
        }

        /// <summary>
        /// 系统运维组
        /// </summary>
        private void InitServoU0GroupInfo()
        {
            // The system group is built from AllTypes[0], and two positions in the result are
            // rescaled below.
            var setName = AchieveInfo(_monitorParas.AllTypes[0].AllSNs);
            var items1 = new List<NameValueUnit>();
            InitNameValueUnit(setName, items1);
            for (int i = 0; i < items1.Count; i++)
            {
                //温度
                if (i == 6)
                {
                    // Position 6 is divided by 10 and formatted in the current culture, so raw
                    // "253" becomes "25.3" with unit 1℃. The raw ShowValue must parse in the
                    // current culture.
                    items1[i].Value = (double.Parse(items1[i].Value) / 10).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    items1[i].Unit = "1℃";
                }
                //驱动器电流
                if (i == 9)
                {
                    // Position 9 is divided by 100, so raw "150" becomes "1.5" with unit 1A.
                    items1[i].Value = (double.Parse(items1[i].Value) / 100).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    items1[i].Unit = "1A";
                }
            }
            // On the first refresh all items are added, which fixes the row set for this
            // collection.
            if (ServoU0GroupInfo.Count == 0)
            {
                items1.ForEach(x => { ServoU0GroupInfo.Add(x); });
                return;
            }
            // Later refreshes update Value only, matching rows by Content (the localized name).
            // Unmatched rows keep their old value, and new items are not added.
            foreach (var sg in ServoU0GroupInfo)
            {
                var fg = items1.FirstOrDefault(x => x.Content == sg.Content);
                if (fg != null)
                {
                    sg.UpdateValue(fg.Value);
                }
            }
        }

        /// <summary>
        /// 脉冲组
        /// </summary>
        private void InitPulseInfo()
        {
            var info = ProjectManager.Instance.CurrentProject?.DeviceInfo;
            // The pulse group uses AllTypes[1], after SortMonitorParams has trimmed it. Values are
            // shown unscaled.
            var p1 = AchieveInfo(_monitorParas.AllTypes[1].AllSNs);
            var items1 = new List<NameValueUnit>();
            InitNameValueUnit(p1, items1);
            if (PulseInfo.Count == 0)
            {
                items1.ForEach(x => { PulseInfo.Add(x); });
                return;
            }
            foreach (var sg in PulseInfo)
            {
                var fg = items1.FirstOrDefault(x => x.Content == sg.Content);
                if (fg != null)
                {
                    sg.UpdateValue(fg.Value);
                }
            }
        }

        /// <summary>
        /// 模拟量组
        /// </summary>
        private void InitAnalogInfo()
        {
            var setName = AchieveInfo(_monitorParas.AllTypes[2].AllSNs);
            var items1 = new List<NameValueUnit>();
            InitNameValueUnit(setName, items1);
            foreach (var item in items1)
            {
                // Each analog value is divided by 1000 and formatted with the invariant culture,
                // so "1500" becomes "1.5" V.
                item.Value = (double.Parse(item.Value) / 1000).ToString(System.Globalization.CultureInfo.InvariantCulture);
                item.Unit = "V";
            }
            if (AnalogInfo.Count == 0)
            {
                items1.ForEach(x => { AnalogInfo.Add(x); });
                return;
            }
            foreach (var sg in AnalogInfo)
            {
                var fg = items1.FirstOrDefault(x => x.Content == sg.Content);
                if (fg != null)
                {
                    sg.UpdateValue(fg.Value);
                }
            }
        }

        /// <summary>
        /// 输入状态
        /// </summary>
        private void InitIncomingSignal()
        {
            var p1 = AchieveInfo(_monitorParas.AllTypes[3].AllSNs);
            var items1 = new List<PortSignalSign>();
            // Inputs use the "SI" prefix and the input abbreviation list. The full fragment list
            // is passed so that each signal's position can be worked out.
            InitInOutputSignal(p1, items1, "SI", _monitorParas.AllTypes[3].AllSNs, _porsParasAbbreviation.AllTypes[0].AllSNs);
            if (IncomingSignal.Count == 0)
            {
                items1.ForEach(x => { IncomingSignal.Add(x); });
                return;
            }
            foreach (var sg in IncomingSignal)
            {
                // Rows are matched by Signal (the parameter name). Port, abbreviation, on state
                // and polarity are all replaced.
                var fg = items1.FirstOrDefault(x => x.Signal == sg.Signal);
                if (fg != null)
                {
                    sg.UpdateValue(fg.Port, fg.Sign, fg.IsOn, fg.IsPositive);
                }
            }
        }

        /// <summary>
        /// 输出状态
        /// </summary>
        private void InitOutputSignal()
        {
            var p1 = AchieveInfo(_monitorParas.AllTypes[4].AllSNs);
            var items1 = new List<PortSignalSign>();
            // Outputs use the "SO" prefix and the output abbreviation list. Otherwise the steps
            // are the same as for inputs.
            InitInOutputSignal(p1, items1, "SO", _monitorParas.AllTypes[4].AllSNs, _porsParasAbbreviation.AllTypes[1].AllSNs);
            if (OutputSignal.Count == 0)
            {
                items1.ForEach(x => { OutputSignal.Add(x); });
                return;
            }
            foreach (var sg in OutputSignal)
            {
                var fg = items1.FirstOrDefault(x => x.Signal == sg.Signal);
                if (fg != null)
                {
                    sg.UpdateValue(fg.Port, fg.Sign, fg.IsOn, fg.IsPositive);
                }
            }
        }

        /// <summary>
        /// 故障及预警组
        /// </summary>
        private void InitAlarmInfo()
        {
            // The alarm group uses AllTypes[5]. InitNameStateMessage produces either two rows or
            // none.
            var p1 = AchieveInfo(_monitorParas.AllTypes[5].AllSNs);
            var items1 = new List<NameStateMessage>();
            InitNameStateMessage(p1, items1);
            if (AlarmInfo.Count == 0)
            {
                items1.ForEach(x => { AlarmInfo.Add(x); });
                return;
            }
            foreach (var sg in AlarmInfo)
            {
                // Rows are matched by Name, and only State is updated. Message keeps the text it
                // was given at construction.
                var fg = items1.FirstOrDefault(x => x.Name == sg.Name);
                if (fg != null)
                {
                    sg.UpdateValue(fg.State);
                }
            }
        }

        /// <summary>
        /// 将RealParaItem简化为NameValueUnit
        /// </summary>
        /// <param name="riginal">实时参数列表</param>
        /// <param name="target">简化后的参数列表</param>
        private void InitNameValueUnit(List<RealParaItem> riginal, List<NameValueUnit> target)
        {
            for (int i = 0; i < riginal.Count; i++)
            {
                // Name and unit are passed through localization, and the value is taken from
                // ShowValue as is.
                target.Add(new NameValueUnit(LanguageManager.Instance.GetResoucesString(riginal[i].Name),
                    riginal[i].ShowValue,
                    LanguageManager.Instance.GetResoucesString(riginal[i].Unit)));
            }
        }

        /// <summary>
        /// 处理故障及预警组
        /// </summary>
        /// <param name="riginal">实时参数列表</param>
        /// <param name="target">处理后的参数列表</param>
        private void InitNameStateMessage(List<RealParaItem> riginal, List<NameStateMessage> target)
        {
            // Items 0 and 1 hold the status words, and items 2 and 3 give the row names. With
            // fewer than four items the alarm group stays empty.
            if (riginal.Count < 4)
            {
                return;
            }

            string errMsg = LanguageManager.Instance.GetResoucesString("出现错误");
            string okMsg = LanguageManager.Instance.GetResoucesString("正常运行");

            //第一个故障:U050A.8
            string bit1 = riginal[0].Shorts[0].BitRead(8, 1).ToString();
            // A bit value of "1" shows the localized error text; any other value shows the
            // normal-running text.
            string state1 = bit1 == "1" ? errMsg : okMsg;
            // The row's name comes from item 2, not from the item whose bit was read.
            target.Add(new NameStateMessage(riginal[2].Name, bit1, state1));

            //第二个预警:U050B.0
            string bit2 = riginal[1].Shorts[0].BitRead(0, 1).ToString();
            // The warning bit is bit 0 of item 1's first short, and it is mapped to a message the
            // same way.
            string state2 = bit2 == "1" ? errMsg : okMsg;
            target.Add(new NameStateMessage(riginal[3].Name, bit2, state2));
        }

        /// <summary>
        /// 处理输入信号和输出信号
        /// </summary>
        /// <param name="riginal">实时参数列表</param>
        /// <param name="target">处理后的参数列表</param>
        private void InitInOutputSignal(List<RealParaItem> riginal, List<PortSignalSign> target, string prefix, List<string> paras, List<string> porsAbbreviation)
        {
            //取出U组状态
            var uItems = riginal.Where(x => x.SerialNumber.StartsWith("U")).ToList();
            // U items are status words whose bits give each signal's on state. The other items are
            // the port assignment parameters turned into rows.
            var tmpItems = riginal.Where(x => !x.SerialNumber.StartsWith("U")).ToList();
            tmpItems.ForEach(item =>
            {
                // A signal's position is its fragment index in paras minus 2, which assumes the
                // first two fragments are the U status words. For example, a match on paras[5]
                // gives index 3: abbreviation porsAbbreviation[3] and bit 3 of uItems[0]. A match
                // on paras[12] gives index 10: bit 0 of uItems[1]. Indexes below 10 read uItems[0]
                // and the rest read uItems[1], using bit index % 10.
                int index = paras.FindIndex(p => item.SerialNumber.Contains(p)) - 2;
                // Skips parameters with no fragment match (FindIndex gives -1, so index is -3) and
                // positions with no abbreviation.
                if (index > porsAbbreviation.Count - 1 || index < 0)
                {
                    return;
                }
                //开关状态
                double onState = index < 10 ? uItems[0].GetNumicValue() : uItems[1].GetNumicValue();
                //是不是P
                bool isP = item.Shorts[0].BitsRead(4, 4);
                //某位开关
                bool onOff = ((short)onState).BitsRead(index % 10, 1);
                //参数名称
                string name = item.Name;
                //信号缩略名
                string abbreviation = porsAbbreviation[index];
                // The low four bits of the first short give the port number: 3 becomes "SI3" or
                // "SO3", and 0 becomes the localized "无".
                string port = item.Shorts[0].BitRead(0, 4) != 0 ? $"{prefix}{item.Shorts[0].BitRead(0, 4)}" : LanguageManager.Instance.GetResoucesString("无");
                //如果A-B是0-0,就是常有
                if (!item.Shorts[0].BitsRead(0, 4) && item.Shorts[0].BitsRead(4, 4))
                {
                    // When the low four bits read false and bits 4 to 7 read true, the port text
                    // is replaced with the localized "始终有效".
                    port = LanguageManager.Instance.GetResoucesString("始终有效");
                }
                // isP (bits 4 to 7) becomes IsPositive, and the on state comes from the U status
                // bit.
                target.Add(new PortSignalSign(port, onOff, name, abbreviation, isP));
            });
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // Each call adds a handler, so InitData calls should be paired with DisposeData.
            ServoEvents.ParamsLoaded += ParamsLoaded;
            // Called directly so the XML and parameter list load now, without waiting for the
            // event.
            ParamsLoaded(null, null);
            // One read and refresh happens before the timer starts, so the panel shows data right
            // away.
            ReadMonitorInfo();
            GetMonitorData();
            // A DispatcherTimer ticks on the dispatcher that owns it, so collection changes happen
            // on that thread.
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        /// <summary>
        /// 定时任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender,EventArgs e)
        {
            // Each tick repeats the read and refresh that InitData does once at start.
            ReadMonitorInfo();
            GetMonitorData();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void DisposeData()
        {
            // The collections are not cleared, so a later InitData updates the existing rows
            // instead of adding new ones.
            ServoEvents.ParamsLoaded -= ParamsLoaded;
            _timer.Tick -= Timer_Tick;
            _timer.Stop();
        }
    }

    /// <summary>
    /// 普通监视项定值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="val">数值</param>
    /// <param name="unit">单位</param>
    public class NameValueUnit : BaseViewModel
    {
        /// <summary>
        /// Setting Value and Unit directly raises no change notification, which is why the group
        /// builders rescale values before adding rows.
        /// </summary>
        public NameValueUnit(string name, string val, string unit)
        {
            Content = name;
            Value = val;
            Unit = unit;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// 数值
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// Only Value is notified; Unit and Content stay at their first values on screen.
        /// </summary>
        public void UpdateValue(string value)
        {
            Value = value;
            RaisePropertyChanged("Value");
        }
    }

    /// <summary>
    /// 输入/输出信号监视
    /// </summary>
    /// <param name="port">通道</param>
    /// <param name="ison">是否导通</param>
    /// <param name="signal">名称</param>
    /// <param name="sign">缩略名</param>
    /// <param name="ispositive">是常开还是常闭</param>
    public class PortSignalSign : BaseViewModel
    {
        /// <summary>
        /// The colors are computed once here and again in UpdateValue, each time as new brushes.
        /// </summary>
        public PortSignalSign(string port, bool ison, string signal, string sign, bool ispositive)
        {
            Port = port;
            IsOn = ison;
            Signal = signal;
            Sign = sign;
            IsPositive = ispositive;
            RaisePropertyChanged("Sign");
            RaisePropertyChanged("Port");
            RaisePropertyChanged("IsOn");
            RaisePropertyChanged("IsPositive");
            RaisePropertyChanged("Signal");
            // The abbreviation turns light green when the signal is on.
            var color = IsOn ? MediaColor.LightGreen : MediaColor.White;
            // The port turns light green when IsOn differs from IsPositive. IsPositive true with
            // IsOn false gives green; both true gives white.
            var portcolor = !IsPositive == IsOn ? MediaColor.LightGreen : MediaColor.White;
            // A port whose text is exactly "无" or "None" is always white. Other texts, including
            // the always-valid text, follow the rule above.
            if (Port == "无" || Port == "None")
            {
                portcolor = MediaColor.White;
            }
            SignColor = new SolidColorBrush(color);
            PortColor = new SolidColorBrush(portcolor);
            RaisePropertyChanged("SignColor");
            RaisePropertyChanged("PortColor");
        }

        /// <summary>
        /// 当前通道
        /// </summary>
        public string Port
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否处于导通状态
        /// </summary>
        public bool IsOn
        {
            get;
            private set;
        }

        /// <summary>
        /// 信号名称
        /// </summary>
        public string Signal
        {
            get;
            private set;
        }

        /// <summary>
        /// 信号缩略名
        /// </summary>
        public string Sign
        {
            get;
            private set;
        }

        /// <summary>
        /// true为常开，false为常闭
        /// </summary>
        public bool IsPositive
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaces all shown state except Signal, which is the key rows are matched by, then
        /// recomputes both brushes with the constructor's rules.
        /// </summary>
        public void UpdateValue(string port, string sign, bool isOn, bool isPos)
        {
            Port = port;
            RaisePropertyChanged("Port");
            Sign = sign;
            RaisePropertyChanged("Sign");
            IsOn = isOn;
            IsPositive = isPos;
            RaisePropertyChanged("IsOn");
            RaisePropertyChanged("IsPositive");
            var color = IsOn ? MediaColor.LightGreen : MediaColor.White;
            var portcolor = !IsPositive == IsOn ? MediaColor.LightGreen : MediaColor.White;
            if (Port == "无" || Port == "None")
            {
                portcolor = MediaColor.White;
            }
            SignColor = new SolidColorBrush(color);
            PortColor = new SolidColorBrush(portcolor);
            RaisePropertyChanged("SignColor");
            RaisePropertyChanged("PortColor");
        }

        /// <summary>
        /// 当前信号法枪背景色
        /// </summary>
        public SolidColorBrush SignColor
        {
            get;
            private set;
        }

        /// <summary>
        /// 当前通道背景色
        /// </summary>
        public SolidColorBrush PortColor
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 故障及预警信息
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="state">状态</param>
    /// <param name="message">提示信息</param>
    public class NameStateMessage : BaseViewModel
    {
        /// <summary>
        /// State holds the raw bit text and Message holds the localized status text.
        /// </summary>
        public NameStateMessage(string name, string state, string message)
        {
            Name = name;
            State = state;
            Message = message;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 状态:0,1
        /// </summary>
        public string State
        {
            get;
            private set;
        }

        /// <summary>
        /// 错误信息:正常运行，发生故障，发生预警
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// Only State changes and is notified.
        /// </summary>
        public void UpdateValue(string value)
        {
            State = value;
            RaisePropertyChanged("State");
        }
    }
}
