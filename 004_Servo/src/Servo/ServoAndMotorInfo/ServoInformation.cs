/*
 * Reads servo drive and motor data over Modbus into the shared static SerMotInfo. It then uses
 * that data to rewrite motor-related parameter defaults, derive sampling and gear figures, and
 * gate UI actions on drive status, operating mode and firmware version. ReadDeviceInfo must run
 * first: it replaces SerMotInfo and calls ReadMotorInfo, and later code such as ReadSampleInfo,
 * MotorParas_P1_P3, GetPulsePerRevolutionNum and the Version checks parse the values it stored.
 * ServoDataProcessing runs after a project loads; it snapshots the project's parameter group into
 * Compare.ProPara and appends to ServoDefault. Parameter values read through ServoComm.Read are
 * pushed into several UI lists by UpdataPara.
 */
namespace Servo.ServoAndMotorInfo
{
    using CommonLib;
    using Servo.ParameterConfiguration;
    using Servo.ServoPara;
    using Servo.WaveformCurve;
    using SFCModule.Utility;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using ElbeLia;

    public class ServoInformation
    {
        /// <summary>
        /// Parameter numbers left out of FileDifDatas results; entries are matched on the first
        /// five characters of a serial number.
        /// </summary>
        internal static readonly List<string> Str = new List<string> { "P7-10", "P7-11", "P7-12", "P7-13" };

        /// <summary>
        /// 通过串口获取伺服设备信息
        /// </summary>
        public static void ReadDeviceInfo()
        {
            // SerMotInfo is replaced here, so fields not set below keep whatever a fresh
            // DeviceInfo holds.
            SerMotInfo = new DeviceInfo();
            var dataList = new short[12];
            ModbusComm.ReadWords(0x1200, dataList, null);
            var readdata = new short[2];
            ModbusComm.ReadWords(0x1219, readdata, null);
            SerMotInfo.NaturalFrequency = GetNaturalFre(dataList[1]);
            // Joins two words as unsigned low and high halves into one 32-bit model value, e.g.
            // words 0x0002 and 0x0001 give 0x00010002 = 65538.
            var servotypes = (ushort)readdata[0] + (Convert.ToInt32((ushort)readdata[1]) << 16);
            // Series and model are filled only when the series code read from the drive is known
            // to the project; firmware, hardware, runtime and motor data are read either way.
            if (ServoProject.Serials.Exists(item => item.SerialVal == dataList[1]))
            {
                {
                    var sp = new short[1];
                    ModbusComm.ReadWords(0x1212, sp, null);
                    // A zero word at 0x1212 means series is looked up by series code; any other
                    // value is matched against SpecialNum instead and kept in ZJNum.
                    if (sp[0] == 0)
                    {
                        // Code 50 is flagged and then treated as series 30 for the lookup and for
                        // ReadMotorInfo; GetNaturalFre already ran with 50, which maps to the same
                        // 8000.
                        InitControl.IsDs3Float = dataList[1] == 50;
                        if (dataList[1] == 50)
                        {
                            dataList[1] = 30;
                        }

                        ServoSerial serial = ServoProject.Serials.Find(item => item.SerialVal == dataList[1]);
                        //找到对应的驱动器系列
                        SerMotInfo.Servoseries = serial.SerialVal;
                        // An unknown model value leaves an empty model name rather than failing.
                        SerMotInfo.Servotype =
                            serial.Types.Exists(item => item.ModelVal == servotypes)
                                ? serial.Types.Find(item => item.ModelVal == servotypes).Name
                                : string.Empty;
                    }
                    else
                    {
                        // Find returns null when no series has this special number; series and
                        // model then keep their defaults.
                        ServoSerial serial = ServoProject.Serials.Find(item => item.SpecialNum == sp[0]);
                        //找到对应的驱动器系列
                        if (serial != null)
                        {
                            SerMotInfo.Servoseries = serial.SerialVal;
                            SerMotInfo.Servotype =
                                serial.Types.Exists(item => item.ModelVal == servotypes)
                                    ? serial.Types.Find(item => item.ModelVal == servotypes).Name
                                    : string.Empty;
                        }
                        SerMotInfo.ZJNum = sp[0];
                    }
                }
            }

            // Four uppercase hex digits, e.g. 0x3650 becomes "3650"; the Version methods parse
            // this string back as base 16.
            SerMotInfo.Firmversion = string.Format("{0:x4}", dataList[7]).ToUpper();
            // Unlike Firmversion this one is left in lowercase hex.
            SerMotInfo.Hardversion = string.Format("{0:x4}", dataList[8]);
            // Three words joined with colons and no padding, e.g. 12, 5 and 30 give "12:5:30".
            SerMotInfo.Runtime = string.Format("{0}:{1}:{2}", dataList[9], dataList[10], dataList[11]);
            // Read as unsigned so a word of -1 shows as 65535.
            SerMotInfo.Powfrequency = ((ushort)dataList[0]).ToString();

            ReadMotorInfo(dataList[1]);
        }

        /// <summary>
        /// Reads motor data from one of two register blocks chosen by series code and stores it as
        /// strings in SerMotInfo.
        /// </summary>
        private static void ReadMotorInfo(short typecode)
        {
            var motortype = new MotorInformation();
            motortype.ReadMotorType();
            // Codes below 51 use the 11-word block at 0x0f00; 51 and above use the 13-word block
            // at 0x1300, whose field offsets differ.
            if (typecode < 51)
            {
                const ushort ADDRESS = 0x0f00;
                var data = new short[11];
                ModbusComm.ReadWords(ADDRESS, data, null);
                // Motorcode is set even when no table entry matches; Motormodel is set only on a
                // match.
                SerMotInfo.Motorcode = string.Format("{0:x4}", data[0]).ToUpper();
                foreach (var item in motortype.DS3E)
                {
                    if (item.MotorCode != string.Format("{0:x4}", data[0]).ToUpper()) continue;
                    string motortype3 = item.Type;
                    SerMotInfo.Motormodel = motortype3;
                    SerMotInfo.Motorcode = string.Format("{0:x4}", data[0]).ToUpper();
                    break;
                }
                SerMotInfo.Ratedspeed = data[2].ToString();
                SerMotInfo.Maxspeed = data[3].ToString();
                // Currents and torque are stored in hundredths, e.g. 250 becomes "2.5";
                // MotorParas_P1_P3 parses them back with double.Parse under the same culture.
                SerMotInfo.Ratedcurrent = (data[8] / 100.0).ToString();
                SerMotInfo.Peakcurrent = (data[9] / 100.0).ToString();
                SerMotInfo.Ratedtorque = (data[10] / 100.0).ToString();
                // Feedback resolution as a 32-bit count from two unsigned words.
                SerMotInfo.Feedprecision = ((ushort)data[4] + (Convert.ToInt32((ushort)data[5]) << 16)).ToString();
            }
            else
            {
                const ushort ADDRESS = 0x1300;
                var data = new short[13];
                ModbusComm.ReadWords(ADDRESS, data, null);
                SerMotInfo.Motorcode = string.Format("{0:x4}", data[0]).ToUpper();
                foreach (var item in motortype.DS3_5BCEL)
                {
                    if (item.MotorCode != string.Format("{0:x4}", data[0]).ToUpper()) continue;
                    string motortype35 = item.Type;
                    SerMotInfo.Motormodel = motortype35;
                    SerMotInfo.Motorcode = string.Format("{0:x4}", data[0]).ToUpper();
                    break;
                }
                SerMotInfo.Ratedspeed = data[5].ToString();
                SerMotInfo.Maxspeed = data[6].ToString();
                SerMotInfo.Ratedcurrent = (data[9] / 100.0).ToString();
                SerMotInfo.Peakcurrent = (data[10] / 100.0).ToString();
                SerMotInfo.Ratedtorque = (data[12] / 100.0).ToString();
                // This block stores resolution as a power of two, e.g. 17 gives 131072.
                SerMotInfo.Feedprecision = Math.Pow(2, data[7]).ToString();
            }
        }

        /// <summary>
        /// 根据参数组的名称 与 其他参数列表 读取所有参数的值
        /// </summary>
        /// <param name="groupname"> 参数组 </param>
        /// <param name="processbarNotify"> 进度条更新的回调 </param>
        /// <param name="previous"> 之前占据的单位 </param>
        /// <param name="denominator">分出来的分母</param>
        /// <returns> 返回参数组对应的 串口读取数据 </returns>
        public static List<ServoParaVal> GroupData(char groupname, Action<int> processbarNotify = null, int previous = 0, int denominator = 0)
        {
            // Picks the project's parameters for one group and reads their current values; the
            // progress arguments are passed straight to ServoComm.Read.
            List<ServoParaVal> group = ServoProject.BackgroundProject.AllParas.SerNumber(groupname);
            return ServoComm.Read(@group, processbarNotify, previous, denominator);
        }

        /// <summary>
        /// Maps a series code to a base frequency: 30 or 50 give 8000, 31 gives 24000, 51 and above
        /// give 36000, and any other code gives 0.
        /// </summary>
        private static int GetNaturalFre(short serialcode)
        {
            int val = 0;
            if (serialcode == 30 || serialcode == 50)
            {
                val = 8000;
            }
            if (serialcode == 31)
            {
                val = 24000;
            }
            if (serialcode >= 51)
            {
                val = 36000;
            }
            return val;
        }

        public static Config SampleConfigInfo()
        {
            var config = new Config();
            // With the serial port closed a fresh Config is returned without any bus access.
            if (!ServoProject.SerialPortState)
            {
                return config;
            }
            config = ReadSampleInfo();
            return config;
        }

        /// <summary>
        /// Reads 24 words at 0x800: words 0 to 15 are the channel settings and words 16, 17, 18 and
        /// 23 give mode, divisor, count and ratio.
        /// </summary>
        private static Config ReadSampleInfo()
        {
            var data = new Config();
            var sampleinfo = new short[24];
            ModbusComm.ReadWords(0x800, sampleinfo, null);

            data.SamplingMode = sampleinfo[16];
            data.SamplingNum = sampleinfo[18].ToString();
            data.SamplingRatio = sampleinfo[23].ToString();
            // Divides the natural frequency stored by ReadDeviceInfo by word 17, e.g. 8000 / 4
            // gives "2000", so ReadDeviceInfo has to run first.
            data.SamplingFre = (SerMotInfo.NaturalFrequency / sampleinfo[17]).ToString();
            for (int i = 0; i < 16; i++)
            {
                data.ChannelConfig.Add(sampleinfo[i]);
            }
            return data;
        }

        /// <summary>
        /// Sets ServoType from the project's series number; 54 is tested before the 51-and-above
        /// rule so it maps to DS5C, not DS5B. A null series leaves ServoType unchanged.
        /// </summary>
        public static void JudegeServoSerial()
        {
            if (ServoProject.BackgroundProject.SData.SevroSerial == null) return;
            int serialnum = ServoProject.BackgroundProject.SData.ServoSerialNum;
            if (serialnum == 30)
            {
                ServoType = ServoModel.DS3;
            }
            else if (serialnum == 54)
            {
                ServoType = ServoModel.DS5C;
            }
            else if (serialnum >= 51)
            {
                ServoType = ServoModel.DS5B;
            }
            else
            {
                ServoType = ServoModel.DS5;
            }
        }

        public static void UpDataP5PortParams()
        {
            // Reads every P5 parameter from the drive and pushes each value into the UI lists.
            List<ServoParaVal> paramslist = ServoProject.BackgroundProject.AllParas.SerNumber("P5").ConvertAll(o => new ServoParaVal(o, 0));
            paramslist = ServoComm.Read(paramslist, null, 0, 0);
            paramslist.ForEach(UpdataPara);
        }

        /// <summary>
        /// Same read-and-push as UpDataP5PortParams, but for the given parameter numbers.
        /// </summary>
        public static void UpdataRigidGradeParams(List<string> paramsList)
        {
            List<ServoParaVal> paramslist = paramsList.ConvertAll(o => new ServoParaVal(o, 0));
            paramslist = ServoComm.Read(paramslist, null, 0, 0);
            paramslist.ForEach(UpdataPara);
        }

        /// <summary>
        /// 修改界面参数
        /// </summary>
        /// <param name="data"></param>
        public static void UpdataPara(ServoParaVal data)
        {
            // The same value goes into four lists; each list has at most its first match updated.
            ParamsListUpdata(ServoProject.BackgroundProject.CurrentFormData, data);
            ParamsListUpdata(ServoProject.BackgroundProject.PgroupInfo, data);
            ParamsListUpdata(ServoProject.UgroupInfo, data);
            ParamsListUpdata(Compare.ProPara.Group, data);
        }

        /// <summary>
        /// 根据焦点参数更新相应paramslist中的数据
        /// </summary>
        /// <param name="paramsLiat"></param>
        /// <param name="para"></param>
        private static void ParamsListUpdata(List<ServoParaVal> paramsLiat, ServoParaVal para)
        {
            // Only the first element accepted by para.IsUnEqualValue is changed; with no match the
            // list is left as is.
            int index = paramsLiat.FindIndex(para.IsUnEqualValue);
            if (index == -1) return;
            paramsLiat[index].Value = para.Value;
        }

        /// <summary>
        /// For each changed item, copies its value into the first saved item accepted by that
        /// item's IsUnEqualValue.
        /// </summary>
        public static void Updatechangedpara(List<ServoParaVal> changedlist, List<ServoParaVal> savedlist)
        {
            changedlist.ForEach(item1 =>
            {
                int index = savedlist.FindIndex(item1.IsUnEqualValue);
                if (index == -1) return;
                savedlist[index].Value = item1.Value;
            });
        }

        /// <summary>
        /// Does nothing unless the drive is in Madjust mode and the user confirms; the motor stop
        /// step also needs SerMotInfo.Check() to pass.
        /// </summary>
        public static void StopEnable()
        {
            if (GetServoOperatingMode() != OperatingMode.Madjust) return;
            if (Utility.ShowAskMsg(Lang.Tr("是否退出手动调整状态？")) != DialogResult.OK) return;

            TestRunStop();

            if (!SerMotInfo.Check()) return;
            MotorStop(false);
        }

        /// <summary>
        /// Writes zero to three drive registers in turn and clears the ServoEnable flag; nothing is
        /// sent while the serial port is closed.
        /// </summary>
        public static void TestRunStop()
        {
            if (!ServoProject.SerialPortState)
                return;
            //报警复位
            const ushort ADDRESS = 8453;
            var data = new short[1];
            ModbusComm.WriteWords(ADDRESS, data);
            //伺服使能
            ServoProject.ServoEnable = false;
            const ushort ADDRESS4 = 8448;
            var data4 = new short[1];
            ModbusComm.WriteWords(ADDRESS4, data4);
            //使能
            const ushort ADDRESS3 = 8449;
            var data3 = new short[1];
            ModbusComm.WriteWords(ADDRESS3, data3);
        }

        /// <summary>
        /// Blocks the calling thread for one second, then writes 0xA00 to 8455; the trailing zero
        /// write to 8453 is skipped when is355C is true.
        /// </summary>
        public static void MotorStop(bool is355C)
        {
            //脱扣堵转
            const ushort ADDRESS2 = 8455;
            var data2 = new[] { (short)0xA00 };
            Thread.Sleep(1000);
            ModbusComm.WriteWords(ADDRESS2, data2);
            //切换到位置控制
            if (is355C)
            {
                return;
            }

            const ushort ADDRESS1 = 8453;
            var data1 = new short[1];
            ModbusComm.WriteWords(ADDRESS1, data1);
        }

        /// <summary>
        /// 项目加载完后的数据处理
        /// </summary>
        /// <param name="project"></param>
        public static void ServoDataProcessing(Project project)
        {
            // The loaded parameter group is copied into Compare.ProPara before defaults are
            // rewritten, so later difference checks compare against the values as loaded.
            var save = new SaveSevroPgroupData();
            save.Clone(project.PgroupInfo);
            Compare.ProPara = save;
            MotorParas_P1_P3(project.AllParas, project.PgroupInfo);
            project.InitCurrentAndDefault();
            InitChannelConfig(project.PgroupInfo);
        }

        /// <summary>
        /// For unsigned parameters keeps only the low 16 bits, e.g. -1 becomes 65535 and 70000
        /// becomes 4464.
        /// </summary>
        private static int CheckUnsigned(bool isunsigned, int val)
        {
            if (!isunsigned) return val;
            return (ushort)val;
        }

        /// <summary>
        /// 修改电机相关参数默认值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pgroupInfo"></param>
        private static void MotorParas_P1_P3(AllParameter data, List<ServoParaVal> pgroupInfo)
        {
            // 电机默认参数值
            List<ServoParaVal> paralist = new List<ServoParaVal>
                                                  {
                                                      new ServoParaVal("P2-17", VersionAfter3640()
                                                                                    ? int.Parse(SerMotInfo.Ratedspeed) / 3
                                                                                    : int.Parse(SerMotInfo.Ratedspeed) *
                                                                                      2 / 3),
                                                      new ServoParaVal("P3-14", int.Parse(SerMotInfo.Maxspeed)),
                                                      new ServoParaVal("P3-15", int.Parse(SerMotInfo.Maxspeed)),
                                                      new ServoParaVal("P3-16", int.Parse(SerMotInfo.Ratedspeed)),
                                                      new ServoParaVal("P3-17", int.Parse(SerMotInfo.Ratedspeed)),
                                                      new ServoParaVal("P3-19", int.Parse(SerMotInfo.Ratedspeed)),
                                                      new ServoParaVal("P3-20", int.Parse(SerMotInfo.Ratedspeed)),
                                                      new ServoParaVal("P3-21", int.Parse(SerMotInfo.Maxspeed) * 11 / 10),
                                                      new ServoParaVal("P3-22", int.Parse(SerMotInfo.Maxspeed) * 11 / 10),
                                                      new ServoParaVal("P3-28",
                                                                       (int)
                                                                       (double.Parse(SerMotInfo.Peakcurrent) * 100 /
                                                                        double.Parse(SerMotInfo.Ratedcurrent))),
                                                      new ServoParaVal("P3-29",
                                                                       (int)
                                                                       (double.Parse(SerMotInfo.Peakcurrent) * 100 /
                                                                        double.Parse(SerMotInfo.Ratedcurrent))),
                                                      new ServoParaVal("P3-30",
                                                                       (int)
                                                                       (double.Parse(SerMotInfo.Peakcurrent) * 100 /
                                                                        double.Parse(SerMotInfo.Ratedcurrent))),
                                                      new ServoParaVal("P3-31",
                                                                       (int)
                                                                       (double.Parse(SerMotInfo.Peakcurrent) * 100 /
                                                                        double.Parse(SerMotInfo.Ratedcurrent))),
                                                      new ServoParaVal("P3-32", 100)
                                                  };
            // Each default is rewritten only when it differs; a FindParam failure skips just that
            // parameter. The list above is built outside the try blocks, so unparsable speed or
            // current strings throw out of the method.
            for (int i = 0; i < paralist.Count; i++)
            {
                try
                {
                    RealParaItem item = data.FindParam(paralist[i].SerialNumber);
                    if (item.DefaultValue != paralist[i].Value)
                    {

                        item.DefaultValue = CheckUnsigned(item.IsUnsigned, paralist[i].Value);
                    }
                }
                catch
                {
                    //ignore ex
                }
            }
            // Series 51 and above also take P1-39 to P1-64 and PE-00.0 defaults from drive
            // registers.
            if (SerMotInfo.Servoseries >= 51)
            {
                string[] p1 = new string[26];
                // p1[k] holds "P1-" plus (39 + k), giving 26 names from P1-39 to P1-64.
                for (int i = 39; i <= 64; i++)
                {
                    p1[i - 39] = "P1-" + i;
                }
                var datalist = new short[11];
                var idlist = new short[4];
                var parallist = new short[12];
                ModbusComm.ReadWords(0x1308, datalist, null);
                ModbusComm.ReadWords(0x1325, idlist, null);
                ModbusComm.ReadWords(0x132D, parallist, null);
                var p1val = new short[26];
                // P1-39 to P1-50 come from the twelve words at 0x132D.
                for (int i = 39; i <= 50; i++)
                {
                    p1val[i - 39] = parallist[i - 39];
                }
                // P1-51 to P1-54 come from the four words at 0x1325.
                for (int i = 51; i <= 54; i++)
                {
                    p1val[i - 39] = idlist[i - 51];
                }
                // Slots 16 to 23 cover P1-55 to P1-62; two are zero and the others come from the
                // 0x1308 block, some values used twice.
                p1val[16] = 0;
                p1val[17] = datalist[5];
                p1val[18] = datalist[5];
                p1val[19] = datalist[6];
                p1val[20] = datalist[6];
                p1val[21] = 0;
                p1val[22] = datalist[8];
                p1val[23] = datalist[10];
                for (int i = 0; i < p1.Length - 2; i++)
                {
                    // The first twelve names (P1-39 to P1-50) are applied only when the firmware
                    // is above hex 3620; the rest are always applied.
                    if (Convert.ToInt16(SerMotInfo.Firmversion, 16) > Convert.ToInt16("3620", 16) || i >= 12)
                    {
                        try
                        {
                            RealParaItem item = data.FindParam(p1[i]);
                            if (item.DefaultValue != p1val[i])
                            {
                                item.DefaultValue = CheckUnsigned(item.IsUnsigned, p1val[i]);
                            }
                        }
                        catch
                        {
                            //ignore
                        }
                    }
                }
                try
                {
                    // P1-63 keeps the remainder of its value modulo 10000, while P1-64 below takes
                    // the quotient.
                    RealParaItem item = data.FindParam(p1[p1.Length - 2]);
                    if (item.DefaultValue != p1val[p1.Length - 2])
                    {
                        item.DefaultValue = CheckUnsigned(item.IsUnsigned, p1val[p1.Length - 2]) % 10000;
                    }
                }
                catch
                {
                    //ignore
                }
                try
                {
                    RealParaItem item = data.FindParam(p1[p1.Length - 1]);
                    if (item.DefaultValue != p1val[p1.Length - 1])
                    {
                        item.DefaultValue = CheckUnsigned(item.IsUnsigned, p1val[p1.Length - 1]) / 10000;
                    }
                }
                catch
                {
                    //ignore
                }
                try
                {
                    var datalist2 = new short[1];
                    RealParaItem item = data.FindParam("PE-00.0");
                    // The parameter's own Modbus address is written to 0x2E04 first, then one word
                    // at 0x1F09 is read and stored as its default.
                    ModbusComm.WriteWords(0x2E04, new[] { (short)item.ModbusAddress });
                    ModbusComm.ReadWords(0x1F09, datalist2, null);
                    item.DefaultValue = CheckUnsigned(item.IsUnsigned, datalist2[0]);
                }
                catch
                {
                    //ignore
                }
            }
            // Records the final default of every loaded parameter; FindParam here is outside any
            // try block.
            pgroupInfo.ForEach(item => ServoDefault.Add(new ServoParaVal(item.SerialNumber, data.FindParam(item.SerialNumber).DefaultValue)));
        }

        /// <summary>
        /// Loads the 16 channel settings starting at P8-00 into the sampling configuration; without
        /// P8-00 the list is left empty. At least 16 entries must follow P8-00 or GetRange throws.
        /// </summary>
        private static void InitChannelConfig(List<ServoParaVal> pgroupInfo)
        {
            SampleConfig.SaveConfig.ChannelConfig.Clear();
            int index = pgroupInfo.FindIndex(item => item.SerialNumber == "P8-00");
            if (index == -1) return;
            SampleConfig.SaveConfig.ChannelConfig = pgroupInfo.GetRange(index, 16).ConvertAll(item => (short)item.Value);
        }

        /// <summary>
        /// Fills MotorParas with P1-39 to P1-64 and P3-14 to P3-32 except P3-18, 44 names per call.
        /// </summary>
        public static void InitMotorParas()
        {
            for (int i = 39; i <= 64; i++)
            {
                MotorParas.Add("P1-" + i);
            }
            for (int i = 14; i <= 32; i++)
            {
                if (i == 18) continue;
                MotorParas.Add("P3-" + i);
            }
        }

        /// <summary>
        /// Derives pulses per revolution from the first source that applies. The first choice is
        /// words 0 and 1 at 0x0B as low plus high times 10000, e.g. 5000 and 1 give 15000. Next
        /// comes resolution divided by the ratio of words 2 and 3, e.g. 131072 / (4 / 1) = 32768.
        /// Last is the same division using P0-92～P0-93 over P0-94～P0-95. Otherwise the result is 0.
        /// </summary>
        public static double GetPulsePerRevolutionNum()
        {
            var data = new short[4];
            double numerator = 0;
            ModbusComm.ReadWords(0x0B, data, null);
            var denominatorlist = new List<ServoParaVal>
                                        {
                                            new ServoParaVal("P0-92～P0-93", 0),
                                            new ServoParaVal("P0-94～P0-95", 0)
                                        };
            //DS3.3.3.0-.没有电子齿轮比变量
            if (denominatorlist.TrueForAll(item => ServoProject.BackgroundProject.AllParas.IsExist(item.SerialNumber)))
            {
                ServoComm.Read(denominatorlist, null, 0, 0);
            }
            else
            {
                denominatorlist.Clear();
            }

            double feedprecision = double.Parse(SerMotInfo.Feedprecision);
            if (data[0] + (data[1] * 10000) != 0)
            {
                numerator = (data[0]) + (data[1] * 10000);
            }
            else if (data[2] != 0 && data[3] != 0)
            {
                numerator = feedprecision / ((double)data[2] / (double)data[3]);
            }
            else if (denominatorlist.Count != 0)
            {
                if (denominatorlist.TrueForAll(item => item.Value != 0))
                {
                    numerator = feedprecision / ((double)denominatorlist[0].Value / (double)denominatorlist[1].Value);
                }
            }
            return numerator;
        }

        public static double GetGearRatio()
        {
            double feedprecision = double.Parse(SerMotInfo.Feedprecision);
            // Double division, so a zero pulse count yields infinity rather than an exception.
            return feedprecision / GetPulsePerRevolutionNum();
        }

        public static ServoStatus GetServoStatus()
        {
            var statusdatalist = new short[2];
            ModbusComm.ReadWords(0x1F0A, statusdatalist, null);
            // The 3-bit field read from word 0x1F0A is turned into a ServoStatus through its
            // decimal text.
            int status = ReadwriteOperation.BitRead(statusdatalist[0], 1, 3);
            return (ServoStatus)Enum.Parse(typeof(ServoStatus), status.ToString());
        }

        public static ServoStatus AchServoCurrentStatus()
        {
            if (!ServoProject.SerialPortState)
            {
                return ServoStatus.UnComm;
            }
            short status = ServoProject.ServoStatusWord();
            // True when neither of the one-bit reads at positions 4 and 5 is set.
            bool istroublenull = !(ReadwriteOperation.BitsRead(status, 4, 1) || ReadwriteOperation.BitsRead(status, 5, 1));
            // Checks bits 6, 7 and 8 in that order, reporting Rse, Pot or Not only with bits 4 and
            // 5 clear; otherwise the status register decides.
            if (ReadwriteOperation.BitsRead(status, 6, 1))
            {
                if (istroublenull)
                {
                    return ServoStatus.Rse;
                }
            }
            if (ReadwriteOperation.BitsRead(status, 7, 1))
            {
                if (istroublenull)
                {
                    return ServoStatus.Pot;
                }
            }
            if (ReadwriteOperation.BitsRead(status, 8, 1))
            {
                if (istroublenull)
                {
                    return ServoStatus.Not;
                }
            }
            return GetServoStatus();
        }

        private static OperatingMode GetServoOperatingMode()
        {
            var statusdatalist = new short[2];
            ModbusComm.ReadWords(0x1F0E, statusdatalist, null);
            // The 3-bit field read from word 0x1F0E is turned into an OperatingMode through its
            // decimal text.
            var status = ReadwriteOperation.BitRead(statusdatalist[0], 0, 3);
            return (OperatingMode)Enum.Parse(typeof(OperatingMode), status.ToString());
        }

        public static bool IsManualAdjust()
        {
            if (GetServoOperatingMode() == OperatingMode.Madjust) return true;
            Utility.ShowErrMsg(Lang.Tr("当前处于非手动调整状态！"));
            return false;
        }

        private static bool IsNormal()
        {
            if (GetServoOperatingMode() == OperatingMode.Normal) return true;
            Utility.ShowErrMsg(Lang.Tr("当前处于非正常状态！"));
            return false;
        }

        /// <summary>
        /// This and the neighbouring Is checks show a translated error message before returning
        /// false.
        /// </summary>
        public static bool IsBbStatus()
        {
            if (GetServoStatus() == ServoStatus.Idle) return true;
            Utility.ShowErrMsg(Lang.Tr("当前处于非BB状态！"));
            return false;
        }

        public static bool IsRun()
        {
            if (GetServoStatus() == ServoStatus.Run) return true;
            Utility.ShowErrMsg(Lang.Tr("当前处于非使能状态！"));
            return false;
        }

        public static bool IsAllowOperating()
        {
            // The && stops after a failed BB check, so at most one message is shown.
            return IsBbStatus() && IsNormal();
        }

        public static bool IsAllowCommandSetting()
        {
            if (!IsNormal())
            {
                return false;
            }
            short value = ServoProject.ServoStatusWord();
            // Allowed only when the one-bit reads at positions 4, 7 and 8 of the status word are
            // all clear.
            if (!ReadwriteOperation.BitsRead(value, 4, 1) && !ReadwriteOperation.BitsRead(value, 7, 1) && !ReadwriteOperation.BitsRead(value, 8, 1))
            {
                return true;
            }
            Utility.ShowInfoMsg(Lang.Tr("处于报警或POT/NOT状态，无法开始整定"));
            return false;
        }

        /// <summary>
        /// Firmware hex value at least 364F, or exactly "3640"; e.g. "3650" passes and "3645"
        /// fails.
        /// </summary>
        public static bool VersionAfter364F()
        {
            return (Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("364F", 16)) || ((SerMotInfo.Firmversion == "3640"));
        }

        /// <summary>
        /// Firmware at least 365C, or exactly "3650".
        /// </summary>
        public static bool VersionAfter365C()
        {
            return (Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("365C", 16)) || ((SerMotInfo.Firmversion == "3650"));
        }

        public static bool VersionAfter366D()
        {
            return (Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("366D", 16));
        }

        public static bool VersionAfter3640()
        {
            // Compares only the first three hex digits, e.g. "3650" gives 0x365 > 0x364, true,
            // while "364F" gives false.
            return Convert.ToInt16(SerMotInfo.Firmversion.Substring(0, 3), 16) > Convert.ToInt16("364", 16);
        }

        public static bool VersionDs33220()
        {
            // True only for series 30 running firmware 3220.
            return SerMotInfo.Servoseries == 30 && Convert.ToInt16(SerMotInfo.Firmversion, 16) == Convert.ToInt16("3220", 16);
        }

        public static bool VersionAfter3710()
        {
            return (Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("3710", 16));
        }

        public static bool VersionAfter3730()
        {
            return (Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("3730", 16));
        }

        public static List<ServoParaVal> FindDifServoParaVals(List<ServoParaVal> data)
        {
            List<ServoParaVal> templist = FileDifDatas(data);
            // Further drops motor parameters and P0-33, P2-17 and PE-00. Serial numbers shorter
            // than five characters make Substring throw.
            return templist.FindAll(item => (!MotorParas.Exists(member => item.SerialNumber.Substring(0, 5) == member)) && item.SerialNumber.Substring(0, 5) != "P0-33" && item.SerialNumber.Substring(0, 5) != "P2-17" && item.SerialNumber.Substring(0, 5) != "PE-00");
        }

        public static List<ServoParaVal> FileDifDatas(List<ServoParaVal> data)
        {
            // Keeps items for which Compare.ProPara.Group holds an element accepted by the item's
            // IsUnEqualValue, then drops the P7-10 to P7-13 entries.
            List<ServoParaVal> tmplist = data.FindAll(item => Compare.ProPara.Group.Exists(item.IsUnEqualValue));
            return tmplist.FindAll(item => !Str.Exists(member => item.SerialNumber.Substring(0, 5) == member));
        }

        public static bool JudgeNewStatusShow()
        {
            // Online, the connected drive's series and firmware decide; series 54 is tested before
            // the 51-and-above rule, and 32 to 50 give false.
            if (ServoProject.SerialPortState)
            {
                if (SerMotInfo.Servoseries == 54)
                {
                    return Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("3670", 16);
                }
                if (SerMotInfo.Servoseries >= 51)
                {
                    return Convert.ToInt16(SerMotInfo.Firmversion, 16) >= Convert.ToInt16("3700", 16) || (SerMotInfo.Firmversion == "3640");
                }
                if (SerMotInfo.Servoseries <= 31)
                {
                    return true;
                }
                return false;
            }
            // Offline, the series number and version stored with the project are used instead.
            if (ServoProject.BackgroundProject.SData.ServoSerialNum == 54)
            {
                return Convert.ToInt16(ServoProject.BackgroundProject.SData.FileVersion, 16) >= Convert.ToInt16("3670", 16);
            }
            if (ServoProject.BackgroundProject.SData.ServoSerialNum >= 51)
            {
                return Convert.ToInt16(ServoProject.BackgroundProject.SData.FileVersion, 16) >= Convert.ToInt16("3700", 16) || (ServoProject.BackgroundProject.SData.FileVersion == "3640");
            }
            if (SerMotInfo.Servoseries <= 31)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared by every method here and replaced on each ReadDeviceInfo call.
        /// </summary>
        public static DeviceInfo SerMotInfo = new DeviceInfo();

        /// <summary>
        /// 伺服驱动器默认参数值
        /// </summary>
        public static List<ServoParaVal> ServoDefault = new List<ServoParaVal>();

        public static ServoModel ServoType = ServoModel.DS3;

        public static List<string> MotorParas = new List<string>();
    }
}
