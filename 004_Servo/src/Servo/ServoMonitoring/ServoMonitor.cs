/*
 * Polls a servo drive's real-time monitor registers over Modbus and turns them into display lists
 * for status values, pulse counts, analog inputs, I/O terminals and alarms. ReadMonitorXml must
 * run first: it loads the monitor layout and fills RealParaItems and the 103 ParamNames that match
 * the word order ReadMonitorInfo assembles. ReadMonitorInfo decodes one snapshot into
 * _monitorInfo, and GetMonitorData then slices that snapshot by monitor group into the public
 * caches. Each cache is built in a new list before being swapped in under Locker, so a reader
 * holding a reference sees a complete list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using static Servo.ServoProject;
using SFCModule.Utility;
using ElbeLia;
namespace Servo.ServoMonitoring
{
    public class ServoMonitor
    {
        private static Action<String> WriteMonitor;
        /// <summary>
        /// Monitor groups loaded from XML, indexed by MonitorType; each group's AllSNs gives the
        /// serial numbers to show, in display order.
        /// </summary>
        private static readonly AllMonitorType MonitorParas = new AllMonitorType();
        /// <summary>
        /// Port abbreviation lists; AllTypes[0] is used for input terminals and AllTypes[1] for
        /// output terminals.
        /// </summary>
        private static readonly AllMonitorType PorsParasAbbreviation = new AllMonitorType();
        private static readonly object Locker = new object();
        /// <summary>
        /// Filled by SortMonitorParams and passed with ParamNames to DataProcessing to decode the
        /// raw word buffer.
        /// </summary>
        private static readonly List<RealParaItem> RealParaItems = new List<RealParaItem>();
        /// <summary>
        /// Holds 103 names, one per word of the merged buffer: U0-00..U0-60, then P5-20..P5-61.
        /// </summary>
        private static readonly List<string> ParamNames = new List<string>(); 

        #region 读取实时监视缓存

        //缓存实时监视参数地址
        private static List<ServoParaVal> _monitorInfo = new List<ServoParaVal>();
        /// <summary>
        /// The freshly decoded list, assigned to _monitorInfo only after decoding finishes.
        /// </summary>
        private static List<ServoParaVal> _tmpParaVals = new List<ServoParaVal>(); 

        public static void ReadMonitorInfo()
        {
            // 61 words starting at 4096 line up with U0-00..U0-60 in ParamNames.
            var dd = new short[61];
            ModbusComm.ReadWords(4096, dd, null);
            // 42 words starting at 1300 line up with P5-20..P5-61.
            var dd2 = new short[42];
            ModbusComm.ReadWords(1300, dd2, null);

            //合并读到的两段实时监视缓存
            var dd3 = new short[103];
            // The copy order must match the order of ParamNames, or each value would be decoded
            // under the wrong name.
            Array.Copy(dd, 0, dd3, 0, dd.Length);
            Array.Copy(dd2, 0, dd3, dd.Length, dd2.Length);
            _tmpParaVals = ReadwriteOperation.DataProcessing(RealParaItems, dd3, ParamNames);
            lock (Locker)
            {
                _monitorInfo = _tmpParaVals;
            }

        }

        #endregion
        #region 得到实时监视数据

        /// <summary>
        /// 得到实时监视数据
        /// </summary>
        public static void GetMonitorData()
        {
            // Each step reads the current _monitorInfo and replaces only its own cache, so
            // ReadMonitorInfo must have run for the values to be current.
            InitServoU0GroupInfo();
            InitPulseInfo();
            InitAnalogInfo();
            InitIncomingSignal();
            InitOutputSignal();
            InitAlarmInfo();
        }

        /// <summary>
        /// 从文件中读取到相关结构体中
        /// </summary>
        public static void ReadMonitorXml()
        {
            MonitorParas.ReadMonitorXML();
            PorsParasAbbreviation.ReadPortParamsXML();
            SortMonitorParams();
        }

        /// <summary>
        /// 将实时监视的结构体中的数据缓存起来（和下位机一致）
        /// </summary>
        private static void SortMonitorParams()
        {
            var sns = new List<string>();
            var isLink = ServoInformation.SerMotInfo.Servotype != "" && ServoInformation.SerMotInfo.Servoseries >= 50;
            // When a servo type is set and the series is 50 or higher, two serials from index 4
            // are dropped from group 1; otherwise only the serial at index 6 is dropped.
            MonitorParas.AllTypes[1].AllSNs.RemoveRange(isLink ? 4 : 6, isLink ? 2 : 1);

            MonitorParas.AllTypes.ForEach(item =>
            {
                sns.AddRange(item.AllSNs);
            });
            
            // Serials that resolve to no parameter, or whose name contains the translated 保留 text,
            // are skipped and not decoded.
            sns.ForEach(m =>
            {
                var n = BackgroundProject.AllParas.FindFirstSerial(m);
                if (string.IsNullOrEmpty(n)) return;
                var item = BackgroundProject.AllParas.FindParam(n);
                if (item.Name.Contains(Lang.Tr("保留"))) return;
                RealParaItems.Add(item);
            });
            
            for (var i = 0; i < 61; i++)
            {
                ParamNames.Add(string.Format("U0-{0:D2}", i));
            }

            for (var i = 20; i < 62; i++)
            {
                ParamNames.Add(string.Format("P5-{0:D2}", i));
            }
        }


        /// <summary>
        /// For each requested serial, takes the first snapshot entry whose serial contains it, so a
        /// missing serial adds nothing and the result can be shorter than the request. Example: if
        /// entry 5 matches and entries 6, 7 and 8 have empty serials, all four values are returned,
        /// the last three with empty serials, as the words of one value.
        /// </summary>
        private static List<ServoParaVal> AchieveInfo(List<string> str)
        {
            var tmp = new List<ServoParaVal>();
            foreach (var s in str)
            {
                for (var i = 0; i < _monitorInfo.Count; i++)
                {
                    if (_monitorInfo[i].SerialNumber.Contains(s))
                    {
                        tmp.Add(new ServoParaVal(_monitorInfo[i].SerialNumber, _monitorInfo[i].Value));
                        // Continuation words are picked up only when all three following entries
                        // have empty serials.
                        if ((i + 3) < _monitorInfo.Count && _monitorInfo[i + 1].SerialNumber == "" && _monitorInfo[i + 2].SerialNumber == "" && _monitorInfo[i + 3].SerialNumber == "")
                        {
                            tmp.Add(new ServoParaVal("", _monitorInfo[i + 1].Value));
                            tmp.Add(new ServoParaVal("", _monitorInfo[i + 2].Value));
                            tmp.Add(new ServoParaVal("", _monitorInfo[i + 3].Value));
                            i += 3;
                        }
                        break;
                    }
                }
                

            }
            return tmp;
        }

        //缓存伺服U0.S组信息
        public static List<NameValueUnit> ServoU0GroupInfo = new List<NameValueUnit>();
        //根据U0.S分组进行缓存
        private static void InitServoU0GroupInfo()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MoniServoU0GroupOutPut].AllSNs);
            var tmpU0GroupInfo = new List<NameValueUnit>();
            InitNameValueUnit(tmp, tmpU0GroupInfo);

            for (var i = 0; i < tmpU0GroupInfo.Count; i++)
            {
                // Position 6 is scaled by 10, e.g. 453 becomes 45.3 in 1℃; position 9 is scaled by
                // 100, e.g. 250 becomes 2.5 in 1A.
                if (i == 6)
                {
                    var d = double.Parse(tmpU0GroupInfo[i].Value) / 10;
                    tmpU0GroupInfo[i].Value = d.ToString();
                    tmpU0GroupInfo[i].Unit = "1℃";
                }
                if (i == 9)
                {
                    var d = double.Parse(tmpU0GroupInfo[i].Value) / 100;
                    tmpU0GroupInfo[i].Value = d.ToString();
                    tmpU0GroupInfo[i].Unit = "1A";
                }
            }

            lock (Locker)
            {
                ServoU0GroupInfo = tmpU0GroupInfo;
            }

        }

        //脉冲信息缓存
        public static List<NameValueUnit> PulseInfo = new List<NameValueUnit>();
        //脉冲信息初始化
        private static void InitPulseInfo()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MoniPulsePulseOutPut].AllSNs);
            var tmpMonitorPulse = new List<NameValueUnit>();
            InitNameValueUnit(tmp, tmpMonitorPulse);
            long m;
            
            // Needs at least four decoded words in the Check() branch and two in the other, or the
            // index goes negative.
            if (ServoInformation.SerMotInfo.Check())
            {
                // The last word is the signed top 16 bits and the three before it are taken
                // unsigned. Example: words (low to high) 1, 0, 0, -1 give -281474976710655.
                m = (long)(tmp[tmp.Count - 1].Value * Math.Pow(2, 48) + (ushort)tmp[tmp.Count - 2].Value * Math.Pow(2, 32) +
                    (ushort)tmp[tmp.Count - 3].Value * Math.Pow(2, 16) + (ushort)tmp[tmp.Count - 4].Value);
                // The combined count replaces the first of the four rows, and the three
                // continuation rows are removed.
                tmpMonitorPulse[tmpMonitorPulse.Count - 4].Value = m.ToString();
                tmpMonitorPulse.RemoveRange(tmpMonitorPulse.Count - 3, 3);
            }
            else
            {
                // Low word plus the high word shifted 32 bits, e.g. low 5 and high 1 give
                // 4294967301; the combined value overwrites the second-last row and the last row
                // is dropped.
                m = tmp[tmp.Count - 2].Value + (Convert.ToInt64(tmp[tmp.Count - 1].Value) << 32);
                tmpMonitorPulse[tmpMonitorPulse.Count - 2].Value = m.ToString();
                tmpMonitorPulse.Remove(tmpMonitorPulse[tmpMonitorPulse.Count - 1]);
            }
            

            lock (Locker)
            {
                PulseInfo = tmpMonitorPulse;

            }
        }
        

        //模拟量数据缓存
        public static List<NameValueUnit> AnalogInfo = new List<NameValueUnit>();
        //模拟量数据初始化
        private static void InitAnalogInfo()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MoniAnalogOutPut].AllSNs);
            var tmpMonitorAnalog = new List<NameValueUnit>();
            InitNameValueUnit(tmp, tmpMonitorAnalog);
            foreach (var item in tmpMonitorAnalog)
            {
                // Every analog reading is stored in hundredths of a volt, e.g. 1234 becomes 12.34
                // V.
                var d = double.Parse(item.Value) / 100;
                item.Value = d.ToString();
                item.Unit = "V";
            }
            lock (Locker)
            {
                AnalogInfo = tmpMonitorAnalog;
            }
        }
        

        //输入信号缓存
        public static List<PortSignalSign> IncomingSignal= new List<PortSignalSign>();
        //输入信号缓存
        private static void InitIncomingSignal()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MonisignalIncomingSignal].AllSNs);
            var tmpMonitorIncomingSignal = new List<PortSignalSign>();
            // Input terminals get the SI prefix and the first abbreviation list; InitOutputSignal
            // repeats this with SO and the second list.
            InitInOutputSignal(tmp, tmpMonitorIncomingSignal, "SI",
                MonitorParas.AllTypes[(int)MonitorType.MonisignalIncomingSignal].AllSNs,
                PorsParasAbbreviation.AllTypes[0].AllSNs);
            lock (Locker)
            {
                IncomingSignal = tmpMonitorIncomingSignal;
            }
        }

        //输出信号端子
        public static List<PortSignalSign> OutputSignal = new List<PortSignalSign>();
        //输出信号端子
        private static void InitOutputSignal()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MonisignalOutputSignal].AllSNs);
            var tmpMonitorOutputSignal = new List<PortSignalSign>();
            InitInOutputSignal(tmp, tmpMonitorOutputSignal, "SO",
                MonitorParas.AllTypes[(int)MonitorType.MonisignalOutputSignal].AllSNs,
                PorsParasAbbreviation.AllTypes[1].AllSNs);
            lock (Locker)
            {
                OutputSignal = tmpMonitorOutputSignal;
            }
        }
        

        //告警信息缓存
        public static List<NameStateMessage> AlarmInfo = new List<NameStateMessage>();
        //告警信息缓存
       
        private static void InitAlarmInfo()
        {
            var tmp = AchieveInfo(MonitorParas.AllTypes[(int)MonitorType.MoniAlarmInfo].AllSNs);
            var tmpMonitorAlarm = new List<NameStateMessage>();
            InitNameStateMessage(tmp, tmpMonitorAlarm);
            lock (Locker)
            {
                AlarmInfo = tmpMonitorAlarm;
            }
        }

        

        //赋值初始化函数
        private static void InitNameValueUnit(List<ServoParaVal> riginal, List<NameValueUnit> target)
        {

            // Rows with an empty serial are continuation words from AchieveInfo and reuse the
            // previous row's name and unit, so the first row must carry a serial.
            for (var i = 0; i < riginal.Count; i++)
            {
                if (riginal[i].SerialNumber=="")
                {
                    target.Add(new NameValueUnit(target[target.Count - 1].Content, riginal[i].Value.ToString(), target[target.Count - 1].Unit));
                }
                else
                {
                    var tmpName = BackgroundProject.AllParas.FindParam(riginal[i].SerialNumber).Name;
                    var tmpUnit = BackgroundProject.AllParas.FindParam(riginal[i].SerialNumber).Unit;
                    target.Add(new NameValueUnit(tmpName, riginal[i].Value.ToString(), tmpUnit));
                }
            }
        }

        /// <summary>
        /// Needs at least four entries in fixed order; state1 is bit 8 of the error status word,
        /// state2 is bit 0 of the signal status word, and a state of 1 selects the translated error
        /// message.
        /// </summary>
        private static void InitNameStateMessage(List<ServoParaVal> riginal, List<NameStateMessage> target)
        {
            //[0]-错误状态、[1]-信号状态、[2]-错误名称、[3]-警告名称(顺序不能改)
            var name1 = BackgroundProject.AllParas.FindParam(riginal[2].SerialNumber).Name;//错误编号
            var state1 = ReadwriteOperation.BitRead((short)riginal[0].Value, 8, 1).ToString();//错误状态Erro_Stat错误E-
            var message1 = (state1 == "1" ? Lang.Tr("出现错误") : Lang.Tr("正常运行"));

            target.Add(new NameStateMessage(name1, state1, message1));

            var name2 = BackgroundProject.AllParas.FindParam(riginal[3].SerialNumber).Name;//警告编号
            var state2 = ReadwriteOperation.BitRead((short)riginal[1].Value, 0, 1).ToString(); //信号状态
            var message2 = (state2 == "1" ? Lang.Tr("出现错误") : Lang.Tr("正常运行"));

            target.Add(new NameStateMessage(name2, state2, message2));

        }

        /// <summary>
        /// Entries 0 and 1 of riginal must be the two on/off status words; each other entry is a
        /// terminal configuration word.
        /// </summary>
        private static void InitInOutputSignal(List<ServoParaVal> riginal, List<PortSignalSign> target, string prefix, List<string> paras, List<string> porsAbbreviation)
        {
            riginal.ForEach(item =>
            {
                // The position in paras picks the terminal; only positions 2 to 22 are terminals,
                // so the status words themselves are skipped.
                var tmpNum = paras.FindIndex(p => item.SerialNumber.Contains(p));
                if (tmpNum > 22 || tmpNum < 2) return;
                // Positions 2 to 12 read bit (position - 2) of the first status word; positions 13
                // to 22 read bit (position - 12) of the second. Example: position 5 reads bit 3 of
                // word 0, position 15 reads bit 3 of word 1.
                var tmpSlideV = (tmpNum - 2) <= 10 ? riginal[0].Value : riginal[1].Value;
                var tmpSlandideroffV = (tmpNum - 2) <= 10 ? 0 : 1;
                var isPositive = ReadwriteOperation.BitsRead((short)item.Value, 4, 4);
                var isOn = ReadwriteOperation.BitsRead((short)tmpSlideV, tmpNum - (10 * tmpSlandideroffV + 2), 1);
                var name = BackgroundProject.AllParas.FindParam(item.SerialNumber).Name;
                // Abbreviation lists are indexed from terminal position 2, so entry 0 belongs to
                // the first terminal.
                var port = porsAbbreviation[tmpNum - 2];
                // The low four bits give the assigned signal number, e.g. 3 shows as SI3; 0 shows
                // the translated 无 text.
                var sign = (ReadwriteOperation.BitRead((short)item.Value, 0, 4) == 0
                    ? Lang.Tr("无")
                    : string.Format("{0}{1}", prefix, ReadwriteOperation.BitRead((short)item.Value, 0, 4)));
                // When BitsRead of the low four bits is false and of bits 4 to 7 is true, the
                // label becomes the translated 始终有效 text instead.
                if (!(ReadwriteOperation.BitsRead((short)item.Value, 0, 4)) && (ReadwriteOperation.BitsRead((short)item.Value, 4, 4)))
                {
                    sign = Lang.Tr("始终有效");
                }
                target.Add(new PortSignalSign(sign, isOn, name, port, isPositive));
            });
        }
    }

    /// <summary>
    /// Value and Unit are settable so the Init methods can rescale a row after creating it; Content
    /// stays fixed.
    /// </summary>
    public class NameValueUnit
    {
        public string Content { get; private set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public NameValueUnit(string name, string val, string unit)
        {
            Content = name;
            Value = val;
            Unit = unit;
        }
    }

    /// <summary>
    /// Properties take the constructor arguments by position and are read-only afterwards.
    /// </summary>
    public class PortSignalSign
    {
        public string Port { get; private set; }
        public bool IsOn { get; private set; }
        public string Signal { get; private set; }
        public string Sign { get; private set; }
        public bool IsPositive { get; private set; }
        public PortSignalSign(string port, bool ison, string signal,string sign, bool ispositive)
        {
            Port = port;
            IsOn = ison;
            Signal = signal;
            Sign = sign;
            IsPositive = ispositive;
        }
    }

    /// <summary>
    /// State holds the bit as text, "1" or "0", and Message holds the matching translated text.
    /// </summary>
    public class NameStateMessage
    {
        public string Name { get; private set; }
        public string State { get; private set; }
        public string Message { get; private set; }
        public NameStateMessage(string name,string state,string message)
        {
            Name = name;
            State = state;
            Message = message;
        }
    }
}
#endregion
