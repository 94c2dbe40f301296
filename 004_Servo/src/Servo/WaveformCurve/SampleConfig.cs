/*
 * Keeps the waveform-sampling setup in static state, chiefly SaveConfig, and moves it between the
 * channel combo boxes, the drive's P8 parameters and an XML file of named setups. A channel
 * combo's position in its list picks P8-00..P8-15; mode, frequency divider, sample count and ratio
 * go to P8-16, P8-17, P8-18 and P8-23. Writes update the local parameter cache through
 * ServoInformation.UpdataPara, then raise NotifyManager.ModbusRead. The setters and TrigManualMode
 * return early while ServoProject.SerialPortState is false; WriteSample, SampleReset and
 * ServoRestore do not check it. The last part reads status registers, decodes raw sample bytes by
 * type and loads the sample buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;
using ElbeLia;
using SFCModule.Utility;
using Servo.ServoPara;
using Servo.ServoAndMotorInfo;
using System.Threading;
using System.Collections;
using System.IO;
using ZedGraph;
using System.Drawing;

namespace Servo.WaveformCurve
{
    public static class SampleConfig
    {
        /// <summary>
        /// Current sampling setup shared by every method here: SamplingChannal holds each channel's
        /// display text, ChannelConfig its numeric code with virtual codes kept, and the other
        /// members mirror P8-16, P8-17 (as a frequency), P8-18 and P8-23.
        /// </summary>
        public static Config SaveConfig = new Config();
        public static List<List<double>> DataSampled;
        /// <summary>
        /// Size of the sample buffer in bytes for ReadData; 0 makes ReadData return null, and an
        /// odd count loses its last byte when halved into 16-bit words.
        /// </summary>
        public static int SampMaxNumber = 0;
        public static bool InitSampConfig = false;
        /// <summary>
        /// Buffer sizes in bytes, 8192 and 32768, that MaxTimesByChannel divides by 4 bytes per
        /// channel to cap the sample count.
        /// </summary>
        const int DS3DS3E_MaxBuf = 0x2000;
        const int DS5AFT_MaxBuf = 0x8000;

        /// <summary>
        /// Writes a changed channel choice and raises ModbusRead; unlike SetChannel it does not
        /// log, reject empty text or read the parameter back. The combo must be in ChannelSet,
        /// because its index picks both the stored name and the P8-xx parameter.
        /// </summary>
        public static void SamplingChannel(ComboBox a, List<ComboBox> ChannelSet)
        {
            if (!ServoProject.SerialPortState)//增加项目状态的切换
                return;

            // Comparing the text with the stored display name skips the Modbus write when the user
            // reselects what is already configured.
            if (a.Text == SaveConfig.SamplingChannal[ChannelSet.IndexOf(a)])
                return;

            SamplingChannel(a, ChannelParaData(a, ChannelSet), ChannelSet);
            NotifyManager.ModbusRead.Notify(null, null);
        }

        /// <summary>
        /// Same change test as SamplingChannel, but logged to RS232Log and followed by a read-back;
        /// an empty text only shows a message and writes nothing.
        /// </summary>
        public static void SetChannel(ComboBox a, List<ComboBox> channelSet)
        {
            if (!ServoProject.SerialPortState)//增加项目状态的切换
                return;

            if (a.Text == SaveConfig.SamplingChannal[channelSet.IndexOf(a)])
                return;

            try
            {
                RS232Log.ResetStream("配置通道\n");

                if (!string.IsNullOrEmpty(a.Text))
                    SamplingChannel(a, ChannelParaData(a, channelSet), channelSet);
                else
                    Utility.ShowInfoMsg(Lang.Tr("设定值不能为空，请重新设置！"));
            }
            catch (ModbusComm.IllegalException)
            {
                // A Modbus illegal-value error is rethrown as ModbusComm.CahnnelConfigException;
                // the finally block still runs before that exception leaves the method.
                throw new ModbusComm.CahnnelConfigException();
            }
            finally
            {
                // Runs after success, failure or empty input: reads the channel's P8-xx value back
                // from the drive into a new ServoParaVal and stores it in the cache, so the cache
                // is refreshed even when the write failed or was skipped.
                var temp = new ServoParaVal(ChannelParaData(a, channelSet).SerialNumber, 0);
                ServoComm.Read(temp);
                ServoInformation.UpdataPara(temp);
                NotifyManager.ModbusRead.Notify(null, null);
            }
        }

        /// <summary>
        /// Maps a combo's position to its parameter number: index 3 gives "P8-03", index 12 gives
        /// "P8-12"; a combo not in the list gives index -1 and "P8--1".
        /// </summary>
        public static RealParaItem ChannelParaData(ComboBox a, IList<ComboBox> channelSet)
        {
            var tempStr = "P8-" + channelSet.IndexOf(a).ToString().PadLeft(2, '0');
            return ServoProject.BackgroundProject.AllParas.FindParam(tempStr);
        }

        /// <summary>
        /// Parses the choice, writes it to the channel's Modbus address, records the code in
        /// SaveConfig.ChannelConfig and updates the cache with the word that was written.
        /// </summary>
        private static void SamplingChannel(ComboBox a, RealParaItem data, IList<ComboBox> channelSet)
        {
            short[] b = new short[1];

            // Text matching an item name uses that item's value from GetUIControl; any other text
            // is read as hex, so "1634" gives 0x1634 = 5684, "FFFF" gives -1 and non-hex text
            // throws FormatException.
            short val = FindNameInCombox(a) ? short.Parse(a.GetUIControl()) : short.Parse(a.Text, System.Globalization.NumberStyles.HexNumber);
            //假通道
            b[0] = (short)((val == -770 || val == -2 || val == -769) ? 0 : val);

            //写入
            ModbusComm.WriteWords(data.ModbusAddress, b);
            // The virtual codes -770, -769 and -2 go to the drive as 0, but ChannelConfig keeps
            // the virtual code while the cache gets the 0 that was written.
            SaveConfig.ChannelConfig[channelSet.IndexOf(a)] = val;

            //更新到配置
            ServoInformation.UpdataPara(new ServoParaVal(data.SerialNumber, b[0]));
        }

        /// <summary>
        /// True when some item's Name equals the combo's text exactly; every item must be an
        /// ItemStruct, or the foreach cast throws.
        /// </summary>
        public static bool FindNameInCombox(ComboBox comb)
        {
            foreach (ItemStruct iterElem in comb.Items)
            {
                if (iterElem.Name == comb.Text)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Value-based match: the code's decimal string is compared with each item's Value string,
        /// so -769 matches an item built with Convert.ToString(-769).
        /// </summary>
        private static bool FindNameInCombox(ComboBox comb, short str)
        {
            foreach (ItemStruct iterElem in comb.Items)
            {
                var str2 = (int)str;
                if (str2.ToString() == iterElem.Value.ToString())
                    return true;
            }
            return false;
        }


        //获取通道配置的值
        public static short ChannelConfigVal(ComboBox a)
        {
            // Same parse rule as the channel write, but returns the raw code, virtual ones
            // included, without touching the drive.
            if (!FindNameInCombox(a))
                return short.Parse(a.Text, System.Globalization.NumberStyles.HexNumber);
            return short.Parse(a.GetUIControl());
        }

        //判定是否需保存
        public static void JudgeSave(List<List<int>> channel, List<List<bool>> display, List<List<string>> color, List<List<int>> displayAxis, int index, ComboBox a, Button b, CheckBox c, ComboBox d)
        {
            // Grows the four parallel lists by one slot when index equals their count, so index
            // must not exceed channel.Count; the helpers then append one entry for each sampled
            // channel.
            if (channel.Count < index + 1)
            {
                channel.Add(new List<int>());
                color.Add(new List<string>());
                display.Add(new List<bool>());
                displayAxis.Add(new List<int>());
            }

            // Each helper skips a channel whose code is 0, found by item value or by the literal
            // text "0", so the colour, channel, display and axis lists stay aligned entry for
            // entry.
            JudgeSave_Color(color[index], a, b);
            JudgeSave_Channel(channel[index], a);
            JudgeSave_Display(display[index], a, c);
            JudgeSave_DisplayAxis(displayAxis[index], a, d);
        }

        private static void JudgeSave_Color(ICollection<String> Value, ComboBox a, Button b)
        {
            bool isFindCombox = FindNameInCombox(a);
            if ((!isFindCombox && (a.Text == "0")) ||
                (isFindCombox && (a.GetCombBoxItemValue(a.Text) == 0)))
                return;
            // The colour is stored in its HTML form from ColorTranslator.ToHtml, either a known
            // colour name or "#RRGGBB".
            Value.Add(ColorTranslator.ToHtml(b.BackColor));
        }

        /// <summary>
        /// Appends the channel code: an item's value when the text names one, otherwise the
        /// hex-parsed text, e.g. "4401" adds 0x4401 = 17409.
        /// </summary>
        private static void JudgeSave_Channel(ICollection<int> value, ComboBox a)
        {
            var isFindCombox = FindNameInCombox(a);
            if (isFindCombox)
            {
                if (a.GetCombBoxItemValue(a.Text) != 0)
                    value.Add(a.GetCombBoxItemValue(a.Text));
            }
            else if (a.Text != "0")
                value.Add(short.Parse(a.Text, System.Globalization.NumberStyles.HexNumber));
        }

        private static void JudgeSave_Display(ICollection<bool> Value, ComboBox a, CheckBox c)
        {
            bool isFindCombox = FindNameInCombox(a);
            if ((!isFindCombox && (a.Text == "0")) ||
                (isFindCombox && (a.GetCombBoxItemValue(a.Text) == 0)))
                return;

            Value.Add(c.Checked);
        }

        private static void JudgeSave_DisplayAxis(ICollection<int> Value, ComboBox a, ComboBox c)
        {
            bool isFindCombox = FindNameInCombox(a);
            if ((!isFindCombox && (a.Text == "0")) ||
                (isFindCombox && (a.GetCombBoxItemValue(a.Text) == 0)))
                return;

            // Stores the axis combo's item value for its own current text, not the channel
            // combo's.
            Value.Add(c.GetCombBoxItemValue(c.Text));
        }

        #region 显示名称
        /// <summary>
        /// 波形界面显示名称
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static List<List<string>> ChannelConfig_Name(List<List<int>> val, List<ItemStruct> items)
        {
            // Always reads the sampling register list and flattens every series' CombReg items,
            // though that list is used only when items is null.
            var regs2000 = new RealRegConfig();
            regs2000.ReadSampRegs();

            List<ItemStruct> channelconfigitems = new List<ItemStruct>();
            regs2000.Serials.ForEach(item => { channelconfigitems.AddRange(item.CombReg); });

            List<List<string>> names = new List<List<string>>();

            val.ForEach(item =>
            {
                names.Add(ChannelConfig_Name(item, items ?? channelconfigitems));
            });

            return names;
        }

        /// <summary>
        /// 获取配置界面通道名字
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static List<string> ChannelConfig_Name(List<int> val, List<ItemStruct> items)
        {
            // Turns one list of codes into names, so the output can be shorter than the input: a
            // virtual code adds its fixed name, a code matching an item value adds that item's
            // name, and an unmatched positive code adds four uppercase hex digits, e.g. 1604 gives
            // "0644".
            List<string> names = new List<string>();
            foreach (var itermE in val)
            {
                if (itermE == -770)
                    names.Add(Lang.Tr("速度反馈（虚拟通道RPM）"));
                if (itermE == -769)
                    names.Add(Lang.Tr("速度指令（虚拟通道RPM）"));
                if (itermE == -2)
                    names.Add(Lang.Tr("加速度（虚拟通道RPM/ms）"));

                int i = 0;

                foreach (var item in items)
                {
                    i++;
                    if (item.Value.ToString() == itermE.ToString())
                    {
                        names.Add(item.Name);
                        break;
                    }
                    // The hex fallback is decided when the loop reaches the last item without a
                    // break, so unmatched zero or negative codes add nothing, and with an empty
                    // items list no code reaches this test.
                    if (i == items.Count && itermE > 0)
                    {
                        names.Add(itermE.ToString("X4"));
                    }
                }
            }
            return names;
        }
        #endregion

        #region 配置的通道加减虚通道
        /// <summary>
        /// Offers each virtual channel in every combo only while some configured code belongs to
        /// its related register set, and removes it from every combo otherwise.
        /// </summary>
        public static void ResetChannel(List<ComboBox> channel, List<short> channelVal)
        {

            ItemStruct speedInst = new ItemStruct(Lang.Tr("速度指令（虚拟通道RPM）"), Convert.ToString(-769));
            ItemStruct speedFeedb = new ItemStruct(Lang.Tr("速度反馈（虚拟通道RPM）"), Convert.ToString(-770));
            ItemStruct acc = new ItemStruct(Lang.Tr("加速度（虚拟通道RPM/ms）"), Convert.ToString(-2));

            //速度指令集合
            List<short> posinst = new List<short> { 0x4401, 0x4402, 0x1634, 0x0644 };
            //速度反馈集合
            List<short> posfeedb = new List<short> { 0x4404, 0x4452 };
            //加速度集合
            List<short> speedfeed = new List<short> { 0x7302, 0x0302 };

            // E.g. channelVal {0x4404, 0} holds no code from posinst, so the -769 item is removed,
            // but 0x4404 is in posfeedb, so the -770 item is added.
            if (channelVal.Exists(item => posinst.Contains(item)))
                AddChannelItem(channel, speedInst);
            else
                RemoveChannelItem(channel, speedInst);

            if (channelVal.Exists(item => posfeedb.Contains(item)))
                AddChannelItem(channel, speedFeedb);
            else
                RemoveChannelItem(channel, speedFeedb);

            if (channelVal.Exists(item => speedfeed.Contains(item)))
                AddChannelItem(channel, acc);
            else
                RemoveChannelItem(channel, acc);
        }

        private static void AddChannelItem(List<ComboBox> channel, ItemStruct items)
        {
            channel.ForEach(item =>
            {
                if (!item.Items.Contains(items))
                    item.Items.Add(items);
            });
        }

        private static void RemoveChannelItem(List<ComboBox> channel, ItemStruct items)
        {
            channel.ForEach(item =>
            {
                if (item.Items.Contains(items))
                    item.Items.Remove(items);
            });
        }
        #endregion

        #region 配置采样模式和次数、频率、周期
        //配置采样模式Samplingmode
        public static void SamplingMode(Control c)
        {
            if (!ServoProject.SerialPortState)
                return;

            // Parses the mode combo's UI value as an int and writes it to P8-16.
            ParaWriteUpData(new ServoParaVal("P8-16", int.Parse(c.GetUIControl())));
        }
        /// <summary>
        /// 新增采样比
        /// </summary>
        /// <param name="num"></param>
        public static void SamplingRatio(int num)
        {
            if (!ServoProject.SerialPortState)
                return;
            ParaWriteUpData(new ServoParaVal("P8-23", num));

        }
        //配置采样数量SampleCount
        public static void SamplingNumber(int num)
        {
            if (!ServoProject.SerialPortState)
                return;

            ParaWriteUpData(new ServoParaVal("P8-18", num));
        }

        /// <summary>
        /// Caps the sample count so that count × the config's active channels × 4 bytes fits the
        /// buffer. With 0 channels, num is capped at buffer/4; e.g. 4 channels cap it at
        /// 0x8000 / (4 × 4) = 2048.
        /// </summary>
        public static string MaxTimesByChannel(string num, int channels)
        {
            string ret = string.Empty;
            try
            {
                int temp_b = channels * 4;

                // && binds tighter than ||, so the small buffer applies when (Servotype is
                // non-empty and Servoseries <= 31) or (Servoseries is 50 and ZJNum is 19); there,
                // 4 channels cap the count at 8192 / 16 = 512.
                bool bds3 = ServoInformation.SerMotInfo.Servotype != "" && ServoInformation.SerMotInfo.Servoseries <= 31 || ServoInformation.SerMotInfo.Servoseries == 50 && ServoInformation.SerMotInfo.ZJNum == 19;

                // With no channels the cap is the buffer divided by 4, and a count within it comes
                // back as the input string itself, so "0100" stays "0100", while the other branch
                // reformats it to "100".
                if (temp_b == 0)
                    ret = (Convert.ToInt32(num) > (bds3 ? DS3DS3E_MaxBuf / 4 : DS5AFT_MaxBuf / 4)) ? (bds3 ? (DS3DS3E_MaxBuf / 4).ToString() : (DS5AFT_MaxBuf / 4).ToString()) : num;
                else
                    ret = Math.Min(Convert.ToInt32(num), (bds3 ? DS3DS3E_MaxBuf : DS5AFT_MaxBuf) / temp_b).ToString();
            }
            catch
            {
                // Any exception, such as from a non-numeric num, returns num unchanged.
                ret = num;
            }
            return ret;
        }

        //配置采样频率Samplefrequency
        public static void SamplingFrequency(string str)
        {
            if (!ServoProject.SerialPortState)
                return;

            // P8-17 holds a divider of NaturalFrequency, not a frequency: with NaturalFrequency
            // 16000, "3000" writes 16000 / 3000 = 5, a frequency above NaturalFrequency is clamped
            // to 1, and "0" throws DivideByZeroException.
            ParaWriteUpData(new ServoParaVal("P8-17", Math.Max(1, ServoInformation.SerMotInfo.NaturalFrequency / int.Parse(str))));
        }
        //校验频率

        public static string CheckFre(string str)
        {
            // Returns the frequency the integer divider really gives: with NaturalFrequency 16000,
            // "3000" gives divider 5 and returns "3200", while "4000" divides evenly and comes
            // back as given.
            var Fre = Math.Max(1, ServoInformation.SerMotInfo.NaturalFrequency / int.Parse(str));
            var cal_str = ServoInformation.SerMotInfo.NaturalFrequency / Fre;
            if (int.Parse(str) != cal_str)
            {
                return cal_str.ToString();
            }
            return str;
        }
        //写参数封装通用
        private static void ParaWriteUpData(ServoParaVal data)
        {
            // The cache is updated only after ServoComm.Write returns, so a throwing write leaves
            // the cache and the ModbusRead listeners untouched.
            ServoComm.Write(data);
            ServoInformation.UpdataPara(data);
            NotifyManager.ModbusRead.Notify(null, null);
        }


        //采样重置多伺服通讯机会SampleReload
        public static void SampleReset()
        {
            //3.3采样重置
            //写DSP
            short[] sampleReload = { 1 };//1为重置
            ushort addrSamplingReset = 0x2E02;
            // The register receives 0 and then the reset value 1 on every call.
            ModbusComm.WriteWords(addrSamplingReset, new short[] { 0 });
            ModbusComm.WriteWords(0x2E02, sampleReload);
        }

        /// <summary>
        /// 伺服清标定
        /// </summary>
        public static void ServoRestore()
        {
            short[] freqJudgeClr = { 1 };//1为重置 频率判定清除伺服写入P3-00=0
            // IscheckCRC is shared static state: CRC checking stays off through the write and the
            // one-second wait, for any Modbus traffic in that time, and the finally block turns it
            // back on even when the write throws.
            ModbusComm.IscheckCRC = false;
            try
            {
                ModbusComm.WriteWords(8193, freqJudgeClr);
                Thread.Sleep(1000);
            }
            finally
            {
                ModbusComm.IscheckCRC = true;
            }
        }
        #endregion

        //手动模式发送
        public static void TrigManualMode()
        {
            if (!ServoProject.SerialPortState)
                return;

            short[] sampleReload = { 1 };
            // Writes 1 to 0x2E01 with no preceding 0, unlike SampleReset.
            const ushort addrSamplingReset = 0x2E01;
            ModbusComm.WriteWords(addrSamplingReset, sampleReload);
        }
        //写采样配置
        public static void WriteSample(Config config)
        {
            //写寄存器读参数
            var data = new List<ServoParaVal>();

            // ChannelConfig needs at least 16 entries; negative virtual codes are written as 0, as
            // in the single-channel write.
            for (int i = 0; i < 16; i++)
            {
                data.Add(new ServoParaVal(string.Format("P8-{0:D2}", i), config.ChannelConfig[i] < 0 ? 0 : config.ChannelConfig[i]));
            }
            data.Add(new ServoParaVal("P8-16", config.SamplingMode));
            data.Add(new ServoParaVal("P8-17", Math.Max(1, ServoInformation.SerMotInfo.NaturalFrequency / int.Parse(config.SamplingFre))));
            // Only positive codes count toward the buffer cap, so virtual channels do not shrink
            // it; e.g. 3 real channels on the large buffer cap "5000" at 32768 / 12 = 2730.
            data.Add(new ServoParaVal("P8-18", Convert.ToInt32(MaxTimesByChannel(config.SamplingNum, config.ChannelConfig.FindAll(c => c > 0).Count))));
            // P8-23 is written only when VersionDs33220 returns false.
            if(ServoInformation.VersionDs33220()==false)
            {
                data.Add(new ServoParaVal("P8-23", Convert.ToInt32(config.SamplingRatio)));
            }
            

            // Every value is computed before this single write, so a bad SamplingFre or
            // SamplingRatio throws before anything reaches the drive.
            ServoComm.Write(data);
            data.ForEach(ServoInformation.UpdataPara);
            
            // Assigns the same list object, so later edits through either config change both.
            SaveConfig.ChannelConfig = config.ChannelConfig;

            
            NotifyManager.ModbusRead.Notify(null, null);
        }
        //保存配置
        public static void SaveToFile(string str)
        {
            SaveParaConfig xml = new SaveParaConfig();
            object obj = new SaveParaConfig();
            // An existing file is read first; a setup with the same Name is replaced in place, and
            // a new Name goes to the front of the list.
            if (File.Exists(str))
            {
                XMLFile.Read(ref obj, str);
                xml = obj as SaveParaConfig;
                
                //把非法数据去除
                if (xml != null && xml.SaveConfig.Count == 20)
                {
                    // Only a list of exactly 20 loses its last entry, and longer lists are not
                    // trimmed; the trim runs before the name search, so a match in 20th place is
                    // dropped and the current setup goes to the front instead.
                    xml.SaveConfig.RemoveAt(xml.SaveConfig.Count - 1);
                }
                
                for (int i = 0; i < xml.SaveConfig.Count; ++i)
                {
                    if (xml.SaveConfig[i].Name == SaveConfig.Name)
                    {
                        xml.SaveConfig.RemoveAt(i);
                        xml.SaveConfig.Insert(i, SaveConfig);
                        XMLFile.Write(xml, str);
                        return;
                    }
                }
                xml.SaveConfig.Insert(0, SaveConfig);
            }
            else
                xml.SaveConfig.Insert(0, SaveConfig);

            XMLFile.Write(xml, str);
        }

        /// <summary>
        /// 增加相同名称的判定
        /// </summary>
        /// <param name="a"></param>
        /// <param name="item"></param>
        public static void IsSameName(ComboBox a, ItemStruct item)
        {
            // Puts item at the front of the combo's list; when it is already there the user is
            // asked, only OK moves it to the front, and any other answer leaves the list as it was
            // without telling the caller.
            if (a.Items.Contains(item))
            {
                DialogResult result = Utility.ShowAskMsg(item.Name + Lang.Tr("已存在，重命名。是否覆盖保存？"));
                if (result != DialogResult.OK)
                    return;
                a.Items.RemoveAt(a.Items.IndexOf(item));
                a.Items.Insert(0, item);
            }
            else
            {
                a.Items.Insert(0, item);
            }
        }

        //刷新波形采样中通道配置
        public static void RefreshSaveCongif(List<ComboBox> channel)
        {
            // Rebuilds each channel's display name from SaveConfig.ChannelConfig, then copies
            // mode, count, divider and ratio from the project's P8 parameters, skipping any that
            // are not found.
            channel.ForEach(item => { RefreshChannelInfo(item, channel.IndexOf(item)); });

            var i = ServoProject.BackgroundProject.PgroupInfo.FindIndex(item => item.SerialNumber == "P8-16");
            if (i != -1) SaveConfig.SamplingMode = ServoProject.BackgroundProject.PgroupInfo[i].Value;
            i = ServoProject.BackgroundProject.PgroupInfo.FindIndex(item => item.SerialNumber == "P8-18");
            if (i != -1) SaveConfig.SamplingNum = ServoProject.BackgroundProject.PgroupInfo[i].Value.ToString();
            i = ServoProject.BackgroundProject.PgroupInfo.FindIndex(item => item.SerialNumber == "P8-17");
            // The stored divider is turned back into a frequency: NaturalFrequency 16000 and
            // divider 5 give "3200", and a divider of 0 throws DivideByZeroException.
            if (i != -1) SaveConfig.SamplingFre = (ServoInformation.SerMotInfo.NaturalFrequency / ServoProject.BackgroundProject.PgroupInfo[i].Value).ToString();

            i = ServoProject.BackgroundProject.PgroupInfo.FindIndex(item => item.SerialNumber == "P8-23");
            if (i != -1) SaveConfig.SamplingRatio = ServoProject.BackgroundProject.PgroupInfo[i].Value.ToString();
        }

        //刷新类型 DO
        private static void RefreshChannelInfo(ComboBox a, int i)
        {
            // An empty ChannelConfig leaves the names alone; otherwise i must be below its count.
            if (SaveConfig.ChannelConfig.Count == 0)
                return;

            var val = SaveConfig.ChannelConfig[i];
            RefreshChannelInfo(a, val, i);
 
        }
        //刷新类型 DO
        public static void RefreshChannelInfo(ComboBox a, short val, int i)
        {
            // Chooses the display name: a code matching an item value takes that item's name; an
            // unmatched negative code takes GetCombBoxItemName's result for the short, or the
            // translated "not sampled" text when that is empty; any other code becomes lowercase
            // hex without padding, so 0x0644 shows "644", unlike the "0644" from
            // ChannelConfig_Name.
            bool isExist = FindNameInCombox(a, val);
            //模式匹配
            SaveConfig.SamplingChannal[i] = isExist ? Utility.GetCombBoxItemName(a, val.ToString()) : (val < 0 ? string.IsNullOrEmpty(Utility.GetCombBoxItemName(a, val)) ? Lang.Tr("不采样") : Utility.GetCombBoxItemName(a, val) : Convert.ToString(val, 16));
        }

        #region 读取采样中状态
        public static int GetSampleChannel()
        {
            var sampleChannel = new short[1];
            // Reads one word from 0x1F17 and returns it signed, so values above 0x7FFF come back
            // negative.
            ModbusComm.ReadWords(0x1F17, sampleChannel, null);
            var num = sampleChannel[0];
            return num;
        }

        public static int GetByteNum()
        {
            var byteNum = new short[1];
            ModbusComm.ReadWords(0x1F16, byteNum, null);
            // Read as unsigned, so a raw word of 0x8000 gives 32768 rather than -32768; the range
            // is 0 to 65535.
            int num = (ushort)byteNum[0];
            return num;
        }

        public static SampleStat GetStat()
        {
            var stat = new short[1];
            ModbusComm.ReadWords(0x1F15, stat, null);
            var num = stat[0];
            // The word is cast straight to SampleStat, so a value with no named member still comes
            // back as that number.
            return (SampleStat)num;
        }

        public static SampleDataType GetDataTypeByChannelType(short type)
        {
            // Uses bits 12-15 of the code, and the ushort cast stops sign extension: 0x1634 gives
            // 1 (INT32), while -770 = 0xFCFE gives 15 and falls through to FLOAT.
            var bit12_15 = (ushort)type >> 12;
            switch (bit12_15)
            {
                case 0:
                    return SampleDataType.FLOAT;
                case 1:
                    return SampleDataType.INT32;
                case 2:
                    return SampleDataType.UINT32;
                case 3:
                    return SampleDataType.DOUBLE;
                case 4:
                    return SampleDataType.INT64;
                case 5:
                    return SampleDataType.UINT64;
                case 6:
                    return SampleDataType.IQ16;
                case 7:
                    return SampleDataType.IQ24;
                case 8:
                    return SampleDataType.IQ31;
            }

            return SampleDataType.FLOAT;
        }

        public static int GetLengthByDataType(SampleDataType type)
        {
            // Eight bytes for DOUBLE, INT64 and UINT64, four for every other type, unknown ones
            // included.
            switch (type)
            {
                case SampleDataType.FLOAT:
                    return 4;
                case SampleDataType.INT32:
                    return 4;
                case SampleDataType.UINT32:
                    return 4;
                case SampleDataType.DOUBLE:
                    return 8;
                case SampleDataType.INT64:
                    return 8;
                case SampleDataType.UINT64:
                    return 8;
                case SampleDataType.IQ16:
                    return 4;
                case SampleDataType.IQ24:
                    return 4;
                case SampleDataType.IQ31:
                    return 4;
            }

            return 4;
        }

        public static void ByteConvert(out object res, byte[] bs, SampleDataType type)
        {
            // Decodes from offset 0 with BitConverter in the machine's byte order; bs needs at
            // least GetLengthByDataType bytes for the type, and the result comes back boxed.
            switch (type)
            {
                case SampleDataType.FLOAT:
                    res = BitConverter.ToSingle(bs, 0);
                    return;
                case SampleDataType.INT32:
                    res = BitConverter.ToInt32(bs, 0);
                    return;
                case SampleDataType.UINT32:
                    res = BitConverter.ToUInt32(bs, 0);
                    return;
                case SampleDataType.DOUBLE:
                    res = BitConverter.ToDouble(bs, 0);
                    return;
                case SampleDataType.INT64:
                    res = BitConverter.ToInt64(bs, 0);
                    return;
                case SampleDataType.UINT64:
                    res = BitConverter.ToUInt64(bs, 0);
                    return;
                case SampleDataType.IQ16:
                    res = IQ16(bs);
                    return;
                case SampleDataType.IQ24:
                    res = IQ24(bs);
                    return;
                case SampleDataType.IQ31:
                    res = IQ31(bs);
                    return;
            }
            res = BitConverter.ToSingle(bs, 0);
        }

        private static double IQ24(byte[] bs)
        {
            var res = BitConverter.ToInt32(bs, 0);
            // Signed 32-bit fixed point with 24 fraction bits: raw 0x01000000 gives 1.0.
            return res / Math.Pow(2, 24);
        }

        private static double IQ31(byte[] bs)
        {
            var res = BitConverter.ToInt32(bs, 0);
            // 31 fraction bits: raw 0x40000000 gives 0.5, so results lie in [-1, 1).
            return res / Math.Pow(2, 31);
        }

        private static double IQ16(byte[] bs)
        {
            var res = BitConverter.ToInt32(bs, 0);
            // 16 fraction bits: raw 0x00018000 = 98304 gives 1.5.
            return res / Math.Pow(2, 16);
        }
        #endregion

        public static MemoryStream ReadData(Action<int> progressNotify)
        {
            if (SampMaxNumber == 0) return null;

            // SampMaxNumber counts bytes, so 4096 bytes read 2048 words from 0x4000, with
            // progressNotify passed through to the read.
            short[] res = new short[SampMaxNumber / 2];
            ModbusComm.ReadWords(0x4000, res, progressNotify);
            var bs = res.ShortArrayToByteArray();
            var ms = new MemoryStream();
            ms.Write(bs, 0, bs.Length);
            // Write leaves Position at the end, so a reader must seek to 0 before reading.
            return ms;
        }
    }
}
