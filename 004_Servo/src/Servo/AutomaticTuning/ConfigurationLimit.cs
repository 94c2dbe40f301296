/*
 * Drives a servo's automatic tuning workflow over Modbus, and draws and fills the tuning screen's
 * grids and tabs. Two position limits typed by the user become a travel span, and the electronic
 * gear ratio converts that span into stroke, limit and direction registers. Other methods enable
 * the servo, poll status words, and map tuning state and error codes to localized names. Shared
 * static state links the calls: m_status must be loaded by InitstatusRegDg before any register
 * lookup, and gearRatio must be set by ConfigCircle or CalculatedCoin before InchStroke(double),
 * SetLimit or OldSetLimit use it. Many branches depend on the firmware version checks in
 * ServoInformation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using Servo;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using ElbeLia;
using Lang = SFCModule.Utility.Lang;

namespace Servo.AutomaticTuning
{
    internal class ConfigurationLimit
    {
        /// <summary>
        /// Holds the register type definitions and the related parameter names. InitstatusRegDg
        /// loads the definitions, and every later lookup of UF-24, UF-25 or UF-27 depends on that
        /// load. RelatedParas sets both the grid rows and the parameters that ReadStatue reads.
        /// </summary>
        public static AutoTuneParas m_status = new AutoTuneParas();
        /// <summary>
        /// Shared gear ratio. ConfigCircle and CalculatedCoin write it, and InchStroke(double),
        /// SetLimit and OldSetLimit read it. A value of 0 left here makes strokes and limits come
        /// out as 0.
        /// </summary>
        public static double gearRatio;
        /// <summary>
        /// Modbus addresses read one word each by ReadGearRatioLocaWidth. CalculatedCoin relies on
        /// their positions: indexes 0 and 1 form a combined value, 2 and 3 form a ratio, and 4 is
        /// rescaled and written back.
        /// </summary>
        private static readonly ushort[] GearRatio = {11, 12, 13, 14, 1280};
        /// <summary>
        /// Parallel to GearRatio, in the same index order. It is cleared and refilled on every
        /// read, so CalculatedCoin needs ReadGearRatioLocaWidth to run first.
        /// </summary>
        private static readonly List<ServoGearRatioPara> GearRatioParm = new List<ServoGearRatioPara>();
        /// <summary>
        /// Tuning parameter snapshot. ReadParaTune appends to it, and DefaultValWrite writes it
        /// back on firmware where VersionAfter365C is false.
        /// </summary>
        private static List<ServoParaVal> _defaultParaTune = new List<ServoParaVal>();
        /// <summary>
        /// Latest values of the related parameters. ReadStatue swaps in a whole new list under
        /// Locker, and UpdataParaDg shows it by row index.
        /// </summary>
        private static List<ServoParaVal> _relParasData = new List<ServoParaVal>();
        private static readonly object Locker = new object();

        /// <summary>
        /// Adds exactly one row and writes only column 0. UpDataStatusRegDg later fills column 1 of
        /// row 0, so this must run first. If the XML has no UF-24 entry, Find returns null and
        /// reading NumberInfo throws.
        /// </summary>
        public static void InitstatusRegDg(DataGridView dg)
        {
            m_status.ReadStatusRegisterTypeXml();
            var regSort = m_status.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24");
            dg.Rows.Add();
            // Any culture other than zh-CHS gets the English text.
            var name = Lang.Nation == "zh-CHS" ? regSort.NumberInfo : regSort.NumberInfo_En;
            dg[0, 0].Value = name;
        }

        /// <summary>
        /// Puts one parameter name per row in column 0. UpdataParaDg fills column 1 by the same
        /// index, so row order must match RelatedParas.
        /// </summary>
        public static void InitupdatedParaDG(DataGridView dg)
        {
            dg.Rows.Add(m_status.RelatedParas.Count);
            for (int i = 0; i < m_status.RelatedParas.Count; i++)
            {
                dg[0, i].Value = m_status.RelatedParas[i];
            }
        }

        /// <summary>
        /// 读取惯性系数
        /// </summary>
        public static double GetInertiaTrip()
        {
            // On firmware where VersionAfter364F is false, a neutral factor of 1 is returned
            // without any read.
            if (!ServoInformation.VersionAfter364F())
            {
                return 1;
            }
            var val = new ServoParaVal { SerialNumber = "P2-15" };
            ServoComm.Read(val);
            // P2-15 is held in hundredths, so a raw 250 becomes 2.5.
            return val.Value / 100d;
        }

        /// <summary>
        /// Returns -1 as a "not supported" marker on older firmware. Otherwise it returns the table
        /// maximum of P2-15 in whole units; integer division drops the fraction, so 1050 becomes
        /// 10.
        /// </summary>
        public static int GetMaxInterTrip()
        {
            if (!ServoInformation.VersionAfter364F())
            {
                return -1;
            }
            return ServoProject.BackgroundProject.AllParas.FindParam("P2-15").Max / 100;
        }

        public static void SetInterialTrip(decimal val)
        {
            // Scales to hundredths and truncates, so 2.567 becomes 256. This is the inverse of
            // GetInertiaTrip.
            var ser = new ServoParaVal {SerialNumber = "P2-15", Value = (int) (val*100)};
            // Writes to the drive, then updates the local parameter cache and notifies listeners
            // so the screens show the new value. Afterwards it writes 1 to 0x210B, the same
            // register SetSelftuningMode sets to 1 or 2.
            ServoComm.Write(ser);
            ServoInformation.UpdataPara(ser);
            NotifyManager.ModbusRead.Notify(null, null);
            ModbusComm.WriteWords(0x210B, new short[] { 1 });
        }
              
        /// <summary>
        /// 设置微动速度
        /// </summary>
        /// <param name="a"></param>
        public static void InchingSpeed(NumericUpDown a)
        {            
            // Convert.ToInt16 throws if the control text is not an integer within the short range.
            ModbusComm.WriteWords(0x312, new[] {Convert.ToInt16(a.Text)});            
        }


        /// <summary>
        /// 设置微动部分位置模式
        /// </summary>
        /// <param name="val"></param>
        public static void OldInchModel(short val)
        {
            // Writes the same register, 0x2100, as MotorRotation; the two differ only in the value
            // the caller passes.
            ModbusComm.WriteWords(0x2100, new[] {val});            
        }

        /// <summary>
        /// 使能
        /// </summary>
        public static void EnableMode(short val)
        {
            // Writes the enable register 0x2105. It is also used directly by CheckEnableMode.
            ModbusComm.WriteWords(0x2105, new []{val});
            // The 50 ms pause follows every write, so SetServoEnable's 0-then-1 sequence gets a
            // gap between the two edges.
            Thread.Sleep(50);
        }

     
        /// <summary>
        /// 设置微动正反转
        /// </summary>
        /// <param name="val"></param>
        public static void MotorRotation(short val)
        {
            ModbusComm.WriteWords(0x2100, new []{val});
        }

        /// <summary>
        /// 反馈当前位置脉冲值
        /// </summary>
        public static long PositionFeedback()
        {
            // Newer firmware exposes a four-word position at 0x1039; older firmware exposes two
            // words at 0x100E.
            var after366D = ServoInformation.VersionAfter366D();
            var values = new short[after366D ? 4 : 2];
            // The read length must match the branch below: four words for the 64-bit form, two
            // words for the decimal form.
            ModbusComm.ReadWords(after366D ? (ushort)0x1039 : (ushort)0x100E, values);

            //位置脉冲值=values[0]+values[1]*10000
            long pos = after366D
                ? (long)(values[3] * Math.Pow(2, 48) + (ushort)values[2] * Math.Pow(2, 32) +
                         (ushort)values[1] * Math.Pow(2, 16) + (ushort)values[0])
                : values[0] + values[1] * 10000;
            // New form: word 0 is lowest. The lower three words are treated as unsigned and the
            // top word as signed, so words {16, 1, 0, 0} give 65536 + 16 = 65552. Old form: words
            // {1234, 5} give 1234 + 5*10000 = 51234. The new form is computed in double, so
            // precision is limited to 53 bits.
            return pos;
        }

        /// <summary>
        /// 读取极限范围，判断转速
        /// </summary>
        public static bool JudgeLimitRange(TextBox a, TextBox b)
        {
            //行程计算值
            double circle = Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text)) * 0.9;
            //行程显示值
            circle = ElectronicGearRatio(circle);            
            //判断条件
            return !JudgeInchStroke(circle);
        }

        /// <summary>
        /// Scales a span by a gear ratio read from the drive. Four words at address 11 are read
        /// directly, and two values are read through the 0x2E04/0x1F09 pair.
        /// </summary>
        private static double ElectronicGearRatio(double val)
        {
            //读取电子齿轮比，针对3676以后版本
            var items = new short[4];
            var result = new short[2];
            // Address 11 is 0x000B, the same start address that ReadGearRatio reads.
            ModbusComm.ReadWords(11, items);

            //读取电子齿轮比，针对3676以前版本
            var modbus = new short[] { 0x000B, 0x000C };
            for (int i = 0; i < modbus.Length; i++)
            {
                var buffer = new short[1];
                // The value written to 0x2E04 is a register address, and the following read of
                // 0x1F09 is taken as that register's value. This write-then-read pair must stay in
                // order; JudgeInchStroke and ReadParaTune use the same pattern.
                ModbusComm.WriteWords(0x2E04, new []{modbus[i]});
                ModbusComm.ReadWords(0x1F09, buffer);
                result[i] = buffer[0];
            }

            // If items[0] + items[1]*10000 is non-zero, the span is scaled by the indirect value
            // over the direct value. Otherwise it uses items[2]/items[3], so with items {0, 0, 4,
            // 1} a span of 1000 gives 4000. In double arithmetic, a zero items[3] yields infinity
            // or NaN.
            double gear = items[0] + items[1] * 10000 != 0
                ? val * (result[0] + result[1] * 10000) / (items[0] + items[1] * 10000)
                : val * ((double)items[2] / items[3]);
            return gear;
        }

        /// <summary>
        /// 根据参数读取最大行程
        /// </summary>
        private static bool JudgeInchStroke(double val)
        {            
            // Reads P2-87 and P2-88 through the indirect address pair, taking each one's Modbus
            // address from the parameter table.
            var items = new short[4];
            var modbus = new[] {"P2-87", "P2-88"};
            
            for (int i = 0; i < modbus.Length; i++)
            {
                var buffer = new short[1];
                ModbusComm.WriteWords(0x2E04, new[] { (short)ServoProject.BackgroundProject.AllParas.FindParam(modbus[i]).ModbusAddress });
                ModbusComm.ReadWords(0x1F09, buffer);
                items[i] = buffer[0];
            }

            //判断条件
            //先判断内部脉冲值是否在极限范围内，是就继续判断外部脉冲值折算内部脉冲值是否在极限范围内
            double max = (ushort)items[0] + (Convert.ToInt32((ushort)items[1]) << 16);
            // Low word unsigned plus high word shifted 16: {0x86A0, 1} gives 34464 + 65536 =
            // 100000. The comparison is strict, and JudgeLimitRange negates the result, so a span
            // equal to the maximum counts as over the limit.
            return val < max;
        }

        /// <summary>
        /// 往返次数置1，MODBUS地址：0x025C
        /// </summary>
        public static void InchCycleTimes()
        {
            // Reads first so the write of 1 to 0x025C is skipped when the count is already 1.
            var temp = new short[1];
            ModbusComm.ReadWords(0x025C, temp);
            if (temp[0] == 1)
            {
                return;
            }
            ModbusComm.WriteWords(0x025C, new short[] { 1 });
        }

        /// <summary>
        /// Returns 2^26 divided by a pulse count, or 0 when no source gives a usable value. It does
        /// not touch the static gearRatio; ConfigCircle stores the result there.
        /// </summary>
        public static double ReadGearRatio()
        {
            //读取电子齿轮比
            var gearValues = new short[4];
            // These two range parameters are the last fallback. They are read only if both exist
            // in the parameter table; otherwise the list is cleared so the third branch is
            // skipped.
            var dnumRange = new List<ServoParaVal> { new ServoParaVal("P0-92～P0-93", 0), new ServoParaVal("P0-94～P0-95", 0) };
            double gearRatio = 0;
            ModbusComm.ReadWords(0x000B, gearValues);
            if (dnumRange.TrueForAll(item => ServoProject.BackgroundProject.AllParas.IsExist(item.SerialNumber)))
            {
                ServoComm.Read(dnumRange);
            }
            else
            {
                dnumRange.Clear();
            }
            // double.Parse throws if the motor info's Feedprecision is not numeric.
            var feedprecision = double.Parse(ServoInformation.SerMotInfo.Feedprecision);

            // The branch order sets the priority. A non-zero combined words 0 and 1 come first,
            // then a non-zero words 2 and 3 ratio, then the P0-92 to P0-95 ratio.
            if (gearValues[0] + gearValues[1] * 10000 != 0)
            {
                // On newer firmware the first branch ignores the word values and divides by
                // Feedprecision alone; older firmware divides by the combined words.
                gearRatio = ServoInformation.VersionAfter366D()
                    ? Math.Pow(2, 26) / feedprecision
                    : Math.Pow(2, 26) / (gearValues[0] + gearValues[1] * 10000);
            }
            else if (gearValues[2] != 0 && gearValues[3] != 0)
            {
                // With Feedprecision 131072 and words 2 and 3 both equal to 1, this gives 67108864
                // / 131072 = 512.
                gearRatio = Math.Pow(2, 26) / (feedprecision / ((double)gearValues[2] / gearValues[3]));
            }
            else if (dnumRange.Count != 0)
            {
                if (dnumRange.TrueForAll(item => item.Value != 0))
                {
                    // The ratio is used only when both range values are non-zero; otherwise
                    // gearRatio stays 0.
                    gearRatio = Math.Pow(2, 26) / (feedprecision / ((double)dnumRange[0].Value / dnumRange[1].Value));
                }
            }
            return gearRatio;
        }

        public static double ConfigCircle(TextBox a, TextBox b)
        {
            // Stores into the static field as a side effect, so InchStroke(double) and SetLimit
            // use this ratio afterwards. Call ConfigCircle before them.
            gearRatio = ReadGearRatio();
            // Takes 90% of the span between the two limits and converts it to turns, rounded to
            // two decimals. With the limits 1000000 and 0 and Feedprecision 131072, this gives
            // 900000 / 131072 = 6.87. On older firmware with gearRatio 512, the divisor 2^26/512
            // is also 131072. If gearRatio is 0 the divisor is infinite and the result is 0.
            double circle = ServoInformation.VersionAfter366D()
                ? Math.Round(Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text)) * 0.9 / int.Parse(ServoInformation.SerMotInfo.Feedprecision), 2)
                : Math.Round(Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text)) * 0.9 / (Math.Pow(2, 26) / gearRatio), 2);

            // The result is floored at 0.01, so equal limits still yield a positive stroke.
            return circle < 0.01 ? 0.01 : circle;
        }
        public static void WriteCircle(double circle)
        {
            // Does nothing unless VersionAfter365C is true.
            if (!ServoInformation.VersionAfter365C())
            {
                return;
            }
            // Converts to hundredths with truncation and a minimum of 1: 6.87 becomes 687, and
            // 0.004 becomes 1. It targets the same P2-15 parameter as SetInterialTrip.
            int circleint = (int)(circle * 100) < 1 ? 1 : (int)(circle * 100);
            var circleValue = new ServoParaVal("P2-15", circleint);
            ServoComm.Write(circleValue);
            ServoInformation.UpdataPara(circleValue);
            NotifyManager.ModbusRead.Notify(null, null);
        }

        /// <summary>
        /// 高速行程
        /// </summary>
        /// <param name="trip"></param>
        public static void InchStroke(double trip)
        {
            // The trip is multiplied by the shared gearRatio, so ConfigCircle or CalculatedCoin
            // must have set it first.
            double brip = trip * gearRatio;
            long circle = (long)brip;
            //防止转换溢出
            int circleint = circle > int.MaxValue ? int.MaxValue : circle < int.MinValue ? int.MinValue : (int)brip;
            // Writes two words starting at 0x257, low word first. A value of 100000 writes 0x86A0
            // and then 1.
            ModbusComm.WriteWords(0x257, new[]
            {
                (short) (circleint & 0x0000FFFF),
                (short) ((circleint & 0xFFFF0000) >> 16)
            });
        }
        /// <summary>
        /// 低速行程
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void InchStroke(TextBox a, TextBox b)
        {
            // Uses 5% of the raw span, with no gear ratio applied. A span of 2000000 gives 100000.
            double circle = Math.Abs(Convert.ToInt32(a.Text) - Convert.ToInt32(b.Text)) * 0.05;
            // Shifting left then right by 16 sign-extends the low 16 bits. The arithmetic right
            // shift gives the high word. This yields the same two words as the mask form used
            // elsewhere.
            ModbusComm.WriteWords(0x257, new[]
            {
                (short)(((int)circle << 16) >> 16),(short)((int)circle >> 16)
            });
        }

        /// <summary>
        /// 设置微动方向
        /// </summary>
        /// <param name="dir"></param>
        public static void MoveDirection(bool dir)
        {
            var value = new short[1];       //临时存储进行与或位移操作之后的数据
            // Reads the word before rewriting it, so the write starts from the drive's current
            // 0x0256 value and not from zero.
            ModbusComm.ReadWords(0x0256, value);
            value[0] = dir ? ReadwriteOperation.BitWrite(1, value[0], 0, 4) : ReadwriteOperation.BitWrite(0, value[0], 0, 4);
            ModbusComm.WriteWords(0x0256, value);
        }

        public static void MoveDirection(TextBox a, TextBox b)
        {
            var value = new short[1];       //临时存储进行与或位移操作之后的数据
            ModbusComm.ReadWords(0x0256, value);
            // Direction 1 is written only when the first limit is greater. Equal limits choose 0.
            value[0] = Convert.ToInt32(a.Text) > Convert.ToInt32(b.Text)
                ? ReadwriteOperation.BitWrite(1, value[0], 0, 4)
                : ReadwriteOperation.BitWrite(0, value[0], 0, 4);
            ModbusComm.WriteWords(0x0256, value);
        }

        public static void ReadSpeedAccSpeed(NumericUpDown a, NumericUpDown b)
        {
            var array = new short[2];
            ModbusComm.ReadWords(0x0259, array);
            // Reads 0x0259 and 0x025A. If either word is 0, both controls fall back to 500 and 100
            // together. NumericUpDown throws if a value lies outside its Minimum/Maximum.
            a.Value = array[0] != 0 && array[1] != 0 ? array[0] : 500;
            b.Value = array[0] != 0 && array[1] != 0 ? array[1] : 100;
        }

        /// <summary>
		/// 设置基本参数
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void SpeedSet(string a, string b)
        {
            // The third word comes from P2-91's default value, or 100 if the parameter table lacks
            // P2-91.
            int tempParaValue = ServoProject.BackgroundProject.AllParas.IsExist("P2-91")
                ? ServoProject.BackgroundProject.AllParas.FindParam("P2-91").DefaultValue
                : 100;
            // Writes three consecutive words from 0x0259; ReadSpeedAccSpeed reads back the first
            // two. Convert.ToInt16 throws on non-numeric or out-of-range strings.
            ModbusComm.WriteWords(0x0259, new[] { Convert.ToInt16(a), Convert.ToInt16(b), (short)tempParaValue });
        }
        /// <summary>
        /// 设置常规微动部分位置模式
        /// </summary>
        /// <param name="val"></param>
        public static void InchMotion(short val)
        {
            // JudgeCycle writes 0x0a00 here on every exit.
            ModbusComm.WriteWords(0x2108, new[] { val });
        }

        /// <summary>
        /// 行程定位恢复，等待10s定位完成
        /// </summary>
        public static bool JudgeCycle(ref int autostate)
        {
            // Polls with no delay between reads. Each pass issues two Modbus reads, for up to 10
            // s.
            var watch = new Stopwatch();
            watch.Start();
            //当只有微动操作时，目标脉冲值不变，因此无法判断是否定位停止，因此加一个计时器，J断10s
            while (true)
            {
                short flag1 = ServoProject.ServoStatusWord();
                // Overwritten on every pass, so the caller receives the last error state read
                // before exit.
                autostate = AATErrorState();
                //当 bit9为“1”，则表示当前处于定位完成之后。
                if (ReadwriteOperation.BitsRead(flag1, 9, 1))
                {
                    watch.Stop();
                    // Writes 0x0a00 to 0x2108 on both the success and the timeout path.
                    InchMotion(0x0a00);
                    return true;
                }
                if(watch.ElapsedMilliseconds > 10000)
                {
                    break;
                }
            }
            watch.Stop();
            InchMotion(0x0a00);
            return false;
        }

        /// <summary>
        /// The two-level variant. The three-argument overload writes P2-18 and P2-01.0 instead of
        /// P0-04 and has no version check.
        /// </summary>
        public static void SetTuneParas(int rigidityLevel, int tuneMode)
        {
            var val = new List<ServoParaVal>
            {
                new ServoParaVal("P2-02.2"    , rigidityLevel),
                new ServoParaVal("P2-02.0"    , tuneMode    ),
            };
            // P0-04 is reset only when VersionAfter364F is true.
            if (ServoInformation.VersionAfter364F())
            {
                val.Add(new ServoParaVal("P0-04" , 0));     //当前增益值只有3684才有            
            }
            ServoComm.Write(val);
        }

        public static void DefaultValWrite(CheckBox a,bool isInstructed)
        {
            // Returns at once when the checkbox is unchecked, before any write or restart.
            if (!a.Checked)
            {
                return;
            }
            RS232Log.RS232_Log("以默认参数进行整定");
            // Newer firmware resets fixed parameters; older firmware restores the snapshot taken
            // by ReadParaTune.
            if (ServoInformation.VersionAfter365C())
            {
                //批量下电完成后，编码器升级成功，不能更新多圈绝对值修改位，清除编码器异常报警
                ServoComm.Write(new ServoParaVal("P2-60.0", 0));
                var tem = new List<ServoParaVal>();
                // Some parameter tables define P2-69 as one parameter and others as two bit
                // fields. The check picks whichever exists so the write targets a known name.
                if (ServoProject.BackgroundProject.AllParas.IsExist("P2-69"))
                {
                    tem.Add(new ServoParaVal("P2-69", 0));
                }
                else
                {
                    tem.Add(new ServoParaVal("P2-69.0", 0)); //收敛失败进行软重启
                    tem.Add(new ServoParaVal("P2-69.1", 0)); //收敛失败进行软重启                    
                }
                ServoComm.Write(tem);
                //如果进入自整定界面时不是电机空闲状态停止
                if (isInstructed && ServoInformation.GetServoStatus() != ServoStatus.Idle)
                {
                    // This early return also skips SoftStaringServo.
                    return;
                }
                var temp = new ServoParaVal("P0-04", 0);
                ServoComm.Read(temp);
                // When P0-04 already reads 0, a 1 is written first so that the final write of 0 is
                // always a change.
                if (temp.Value == 0)
                {
                    temp.Value = 1;
                    ServoComm.Write(temp);
                }
                temp.Value = 0;
                ServoComm.Write(temp);
            }
            else
            {
                // An empty list is written if ReadParaTune has not run.
                ServoComm.Write(_defaultParaTune);
            }
            // SoftStaringServo returns immediately when VersionAfter365C is true, so only the
            // older branch restarts.
            SoftStaringServo();
        }

        public static void ReadParaTune(Action<int> processNotify,int previous,int target)
        {
            // 22 named parameters plus the 39 from P2-47 to P2-85 give 61 entries appended per
            // call.
            var modbus = new[] { "P1-00", "P1-01", "P1-02", "P1-10", "P1-11", "P1-12", "P1-33", "P2-00.0", "P2-00.1", "P2-00.2", "P2-00.3", "P2-03.0", "P2-03.1", "P2-03.2", "P2-03.3", "P2-35", "P2-36", "P2-37", "P2-38", "P2-39", "P2-41", "P2-42" };
            for (int i = 0; i < modbus.Length; i++)
            {
                _defaultParaTune.Add(new ServoParaVal(modbus[i], 0));
            }
            for (int j = 47; j < 86; j++)
            {
                _defaultParaTune.Add(new ServoParaVal("P2-" + j, 0));
            }
            int x = 0;
            foreach (var temp in _defaultParaTune)
            {
                var mod = new short[1];
                var realParaItem = ServoProject.BackgroundProject.AllParas.FindParam(temp.SerialNumber);
                // Each value is read through the 0x2E04/0x1F09 address pair, using the parameter's
                // own Modbus address.
                mod[0] = (short)realParaItem.ModbusAddress;
                ModbusComm.WriteWords(0x2E04, mod);
                var buffer = new short[1];
                ModbusComm.ReadWords(0x1F09, buffer);
                if (realParaItem.BitLength != 0)
                {
                    // For a bit field, only its bits, from StartBit and of BitLength width, are
                    // kept.
                    buffer[0] = ReadwriteOperation.BitRead(buffer[0], realParaItem.StartBit, realParaItem.BitLength);
                }
                // The signedness decides the range: a raw 0xFFFF becomes 65535 when unsigned, or
                // -1 when signed.
                var num = !realParaItem.IsUnsigned ? (int)buffer[0] : (ushort)buffer[0];
                temp.Value = num;
                if (processNotify!=null)
                {
                    // Uses integer progress between the two bounds. With previous 0, target 100
                    // and 61 entries, item 30 reports 30*100/61 = 49. The last report is 98, and
                    // target itself is never reached.
                    processNotify.Invoke(previous + (x++) * (target - previous) / _defaultParaTune.Count);                    
                }
            }
        }

        /// <summary>
        /// 写入整定模式
        /// </summary>
        /// <param name="val"></param>
        public static void configuration_setting_mode(short val)
        {
            RS232Log.RS232_Log("配置整定模式到F1-07\n");
            var value = new[] { val };
            // Writes 0x2107, the same register that SetSelftuningMode sets to 512 or 768.
            ModbusComm.WriteWords(0x2107, value);
        }            

        /// <summary>
        /// 读取状态
        /// 判断成功进入整定模式，如果成功进入下一步，否则失败停止
        /// </summary>
        public static bool ReadStatus()
        {
            RS232Log.RS232_Log("读取状态 判断成功进入整定模式，如果成功进入下一步，否则失败停止\n");
            var result = new short[2];
            // Two words are read, but only the first is inspected.
            ModbusComm.ReadWords(0x1F0E, result);
            int value = result[0];
            RS232Log.RS232_Log((((value & 0x0002) + (value & 0x0001)) == 1) ? "成功" : "失败");
            // The bit-0 term contributes 1 and the bit-1 term contributes 2, so the sum is 1 only
            // when bit 0 is set and bit 1 is clear. The result is negated: 0x0001 returns false
            // (entered), while 0x0003 or 0 returns true (failed).
            return !((value & 0x0002) + (value & 0x0001) == 1);
        }
        
        /// <summary>
        /// 使能
        /// 如果抱闸，就置能，再抱闸
        /// </summary>
        /// <returns></returns>
        public static bool SetServoEnable()
        {
            // Returns false when enabled and true when enabling failed. Writing 0 then 1 produces
            // a fresh enable edge.
            EnableMode(0);//使能置零
            EnableMode(1);//使能置一
            RS232Log.RS232_Log("F1-05使能\n");

            var brake = new short[1];
            ModbusComm.ReadWords(0x052C, brake);
            // A non-zero 0x052C sends the code down the brake path.
            if (brake[0] != 0)
            {
                var brake2 = new short[1];
                try
                {
                    // The polling timer is paused and CRC checking is disabled around the 0x0509
                    // read.
                    NotifyManager.ChangeControlState.Close_Timer(null,null);
                    RS232Log.RS232_Log("抱闸\n");
                    ModbusComm.IscheckCRC = false;
                    ModbusComm.ReadWords(0x0509, brake2);
                }
                finally
                {
                    // Waits twice the value read from 0x0509 in milliseconds: 250 means 500 ms. If
                    // the read threw, the value stays 0 and there is no wait. The finally block
                    // always restores CRC checking and the timer.
                    Thread.Sleep(brake2[0] * 2);
                    ModbusComm.IscheckCRC = true;
                    NotifyManager.ChangeControlState.Open_Timer(null, null);
                }
            }
            short flag1 = ServoProject.ServoStatusWord();
            if (ReadwriteOperation.BitsRead(flag1, 2, 1))
                //判断bit2是否为1，为1为使能正常，置0使能，置1失败退出，为0进入下一步
            {
                RS232Log.RS232_Log("使能状态正常\n");
                return false;
            }
            // On firmware where VersionAfter365C is true, this does nothing, so the second check
            // is only a re-read.
            SoftStaringServo();                             //使能不正常进行软重启                
            short flag2 = ServoProject.ServoStatusWord();   //判断bit2是否为1，为1为使能正常，置0使能，置1失败退出，为0进入下一步
            if (ReadwriteOperation.BitsRead(flag2, 2, 1))
            {
                RS232Log.RS232_Log("使能状态正常\n");
                return false;
            }            
            RS232Log.RS232_Log("使能状态不正常\n");
            return true;
        }

        /// <summary>
        /// 设置整定方式
        /// </summary>
        public static void SetSelftuningMode(int pp, int pn)
        {
            var flag = ServoProject.ServoStatusWord();             //判断bit2是否为1，为1为使能正常，置0使能，置1失败退出，为0进入下一步
            bool result = ReadwriteOperation.BitsRead(flag, 2, 1);
            // This waits up to 3 s for the status word to show bit 2, then writes the mode anyway.
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (!result && waited.ElapsedMilliseconds < 3000)
            {
                flag = ServoProject.ServoStatusWord();
                result = ReadwriteOperation.BitsRead(flag, 2, 1);
            }
            if (ServoInformation.VersionAfter365C())
            {
                // Equal limits count as pp >= pn, choosing 2 here and 768 below. For example, pp =
                // 5000 and pn = -5000 write 2 and 768.
                var type = new[] {(short) (pp >= pn ? 0x0002 : 0x0001)};
                ModbusComm.WriteWords(0x210B, type);
            }
            var val = new[] { (short)(pp >= pn ? 768 : 512) };      //正反转整定
            ModbusComm.WriteWords(0x2107, val);
        }

        /// <summary>
        /// 设置极限范围
        /// </summary>
        public static void SetLimit(ref int pn, ref int pp)
        {
            //计算最大行程
            long tripLimit = Convert.ToInt64((pn - pp) * 0.9 * gearRatio);
            int tripLimitint = tripLimit > int.MaxValue ? int.MaxValue : tripLimit < int.MinValue ? int.MinValue : (int)tripLimit;
            var buffertripLimitLow = new[] { (short)(tripLimitint & 0x0000FFFF) };        //行程极限低位
            var buffertripLimitHigh = new[] { (short)((tripLimitint & 0xFFFF0000) >> 16) };    //行程极限高位
            // 0x2109 and 0x210A receive the signed value's two's-complement low and high words.
            ModbusComm.WriteWords(0x2109, buffertripLimitLow);                        //行程范围低位
            ModbusComm.WriteWords(0x210A, buffertripLimitHigh);                        //行程范围高位            
            // 0x257 receives the magnitude: ~x + 1 negates it. 180000 becomes 0xBF20 then 2.
            ModbusComm.WriteWords(0x257, new[]              //行程范围，为PF-85设定值
            {
                tripLimitint < 0
                    ? (short) (~tripLimitint + 1 & 0x0000FFFF)
                    : (short) (tripLimitint & 0x0000FFFF),
                tripLimitint < 0
                    ? (short) ((~tripLimitint + 1 & 0xFFFF0000) >> 16)
                    : (short) ((tripLimitint & 0xFFFF0000) >> 16)
            });
        }

        /// <summary>
        /// 软重启，M模式固化之后使用
        /// </summary>
        public static void SoftStaringServo()
        {
            //3.65C以及以后版本是复位PN，不需要软重启
            if (ServoInformation.VersionAfter365C())
            {
                // Returns immediately on VersionAfter365C firmware, so callers on newer firmware
                // get no restart.
                return;
            }
            SoftStart();
        }
        public static void SoftStart()
        {
            // The polling timer is stopped and CRC checking switched off while 0x7418 is written
            // to 0x2D02.
            try
            {
                NotifyManager.ChangeControlState.Close_Timer(null,null);
                RS232Log.RS232_Log("软重启\n");
                ModbusComm.IscheckCRC = false;
                ModbusComm.WriteWords(0x2D02, new[] { (short)0x7418 });
            }
            finally
            {
                // The 1500 ms wait and the restoration of CRC and the timer run even if the write
                // throws.
                Thread.Sleep(1500);
                ModbusComm.IscheckCRC = true;
                NotifyManager.ChangeControlState.Open_Timer(null, null);
            }
        }

        private static ServoParaVal GetStateValues()
        {
            var sp = new ServoParaVal();
            var buffer = new short[1];
            // Reads the same 0x1F18 word as AATSequence and labels it UF-24 for the status lookup.
            ModbusComm.ReadWords(0x1F18, buffer);
            sp.SerialNumber = "UF-24";
            sp.Value = buffer[0];
            return sp;
        }

        /// <summary>
        /// 整定阶段（AAT Sequence）
        /// 跟活动模式（Active Mode）有关
        /// 读取UF-24(0x1F18)
        /// </summary>
        public static int AATSequence()
        {
            RS232Log.RS232_Log("整定阶段（AAT Sequence）, 读取UF-24(0x1F18)");
            var mod = new short[1];
            ModbusComm.ReadWords(0x1F18, mod);
            int state = mod[0];
            return state;
        }

        /// <summary>
        /// 读取整定错误状态
        /// </summary>
        public static int AATErrorState()
        {
            var mod = new short[1];
            // ServoSelftuningCondition treats a negative value here as an error.
            ModbusComm.ReadWords(0x1F19, mod);
            int state = mod[0];
            return state; //不用返回低字节
        }

        public static int IIDState()
        {
            var mod = new short[1];
            // IIDAndAATState reads this address as its second word.
            ModbusComm.ReadWords(0x1F1A, mod);
            int state = mod[0];
            return state;
        }

        public static int IIDErrorState()
        {
            var mod = new short[1];
            // ServoSelftuningCondition treats a positive value here as an error.
            ModbusComm.ReadWords(0x1F1B, mod);
            int state = mod[0];
            return state;
        }

        public static List<int> IIDAndAATState()
        {
            // One request reads the three words that AATErrorState, IIDState and IIDErrorState
            // read separately. Index 0 is the AAT error, 1 the IID state and 2 the IID error.
            var mod = new short[3];
            ModbusComm.ReadWords(0x1F19, mod);
            return new List<short>(mod).ConvertAll(num=>(int)num);
        }

        public static string GetErrorState()
        {
            var mod = new short[1];
            ModbusComm.ReadWords(0x1F19, mod);
            // Maps the current 0x1F19 AAT error code to its localized name.
            return GetErrorState(mod[0]);            
        }

        public static string GetErrorState(int error)
        {
            var mod = new short[1];
            // 0x1F1B is read on every call, though it is used only when the error is -5.
            ModbusComm.ReadWords(0x1F1B, mod);
            String name = "";
            // Depends on m_status being loaded; if no UF-25 entry exists, Find returns null and
            // the loop throws.
            var statusRegister = m_status.AllRegisterTypes.Find(item => item.SerialNumber == "UF-25");
            foreach (var val in statusRegister.StatusValue)
            {
                if (val.Value == error)
                {
                    name = Lang.Nation == "zh-CHS" ? val.Classified : val.Classified_En;
                    break;
                }
            }
            // An error of -5 takes its text from UF-27, keyed by the 0x1F1B value. Any other
            // unmatched code yields an empty string.
            return error == -5 ? GetUf27ErrorState(mod[0]) : name;
        }

        private static string GetUf27ErrorState(int val)
        {
            String name = "";
            var statusRegister = m_status.AllRegisterTypes.Find(item => item.SerialNumber == "UF-27");
            foreach (var error in statusRegister.StatusValue)
            {
                if (error.Value == val)
                {
                    name = Lang.Nation == "zh-CHS" ? error.Classified : error.Classified_En;
                    break;
                }
            }
            return name;
        }

        /// <summary>
        /// 读取状态寄存器及其参数的当前值
        /// </summary>
        public static void ReadStatue()
        {
            // Builds read requests from the related parameter names.
            var temp = m_status.RelatedParas.ConvertAll(it => new ServoParaVal(it, 0));
            temp = ServoComm.Read(temp);
            lock (Locker)               //采用统一锁对象
            {
                // A null read result keeps the previous data, so the grid shows stale values
                // rather than clearing.
                if (temp != null)
                {
                    _relParasData = temp;
                }
            }
        }

		public static void UpdateAndNotify()
		{
			// Refreshes every cached 'P' group parameter, then raises one notification.
			ServoInformation.GroupData('P').ForEach(ServoInformation.UpdataPara);
			NotifyManager.ModbusRead.Notify(null, null);
		}


        //获取最大转速
        public static string MaxSpeed()
        {
            var value = ServoComm.Read(new ServoParaVal("P2-17", 0));
            var val = value.Value;
            // If P2-17 is 0, the speed falls back to two-thirds of the rated speed using integer
            // arithmetic: 3000 gives 2000, and 1000 gives 666.
            return val != 0 ? val.ToString() : (int.Parse(ServoInformation.SerMotInfo.Ratedspeed) * 2 / 3).ToString();
        }

        public static bool ServoSelftuningCondition()
        {
            // A restart is attempted on error states, though it does nothing when VersionAfter365C
            // is true. SettingCondition decides the result either way.
            if (AATErrorState() < 0 || IIDErrorState() > 0)
            {
                SoftStaringServo();
            }
            return SettingCondition();
        }

        public static bool SettingCondition()
        {
            short flag1 = ServoProject.ServoStatusWord();
            // Any of bits 2, 4, 7 or 8 blocks tuning; only when all are clear does this return
            // true.
            if (ReadwriteOperation.BitsRead(flag1, 2, 1) || // "使能状态不正常"
                ReadwriteOperation.BitsRead(flag1, 4, 1) || // "有POT信号到来"
                ReadwriteOperation.BitsRead(flag1, 7, 1) || // "有NOT信号到来"
                ReadwriteOperation.BitsRead(flag1, 8, 1)) // "有报警发生"
            {
                Utility.ShowInfoMsg(Lang.Tr("处于报警、使能或POT/NOT状态，无法开始整定"));
                return false;
            }
            else
            {
                return true;
            }
        }
        public static void DrawTab(TabControl a, DrawItemEventArgs e)
        {
            var whiteBru = new SolidBrush(Color.White);        //画笔
            var grayBru = new SolidBrush(Color.LightGray);        //画笔
            // Assumes exactly two tabs; GetTabRect(1) throws on a control with fewer.
            var tabRect = new List<Rectangle> { a.GetTabRect(0), a.GetTabRect(1) };
            // The selected tab is filled white and the other gray. Any other index leaves both
            // unfilled.
            if (a.SelectedIndex == 1)
            {
                e.Graphics.FillRectangle(grayBru, tabRect[0]);
                e.Graphics.FillRectangle(whiteBru, tabRect[1]);
            }
            if (a.SelectedIndex == 0)
            {
                e.Graphics.FillRectangle(grayBru, tabRect[1]);
                e.Graphics.FillRectangle(whiteBru, tabRect[0]);
            }
            var tabText = new List<string> { a.TabPages[0].Text, a.TabPages[1].Text };
            var brus = new SolidBrush(Color.Black);               ////写上字
            // Text is drawn vertically and centered in each tab rectangle.
            var rectangle = new StringFormat(StringFormatFlags.DirectionVertical)
			{
				LineAlignment = StringAlignment.Center,
				Alignment = StringAlignment.Center
			};
	        var font = new Font("宋体", 9f);  
            for (int i = 0; i < 2; i++)
            {
                e.Graphics.DrawString(tabText[i], font, brus, tabRect[i], rectangle);
            }
            var p = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid };
            e.Graphics.DrawRectangles(p, tabRect.ToArray());
        }
             

        public static void UpDataStatusRegDg(DataGridView d)
        {
            var stateval=GetStateValues();
            var tertiarySerial = m_status.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24");
            // If the 0x1F18 value has no UF-24 entry, statevalue is null and the next line throws.
            var statevalue = tertiarySerial.StatusValue.Find(it => it.Value == stateval.Value);
            var stateValue = Lang.Nation == "zh-CHS" ? statevalue.Classified : statevalue.Classified_En;
            // Writes row 0, column 1, which exists only after InitstatusRegDg has added the row.
            d[1,0].Value = stateValue;
        }
        public static void UpdataParaDg(DataGridView a)
        {
            // Skips the update until ReadStatue has stored data. Rows are then indexed into that
            // data, so the grid must have no more rows than there are values.
            if (_relParasData.Count == 0) return;
            for (int i = 0; i < a.Rows.Count; i++)
            {                
                a[1,i].Value = _relParasData[i].Value.ToString();
            }
        }

        public static void SetTuneParas(int initialInertia, int rigidityLevel, int tuneMode)
        {            
            var val = new List<ServoParaVal>
            {
                new ServoParaVal("P2-02.2"    , rigidityLevel),
                new ServoParaVal("P2-02.0"    , tuneMode    ),
                new ServoParaVal("P2-18"    , initialInertia    ),
                new ServoParaVal("P2-01.0"    , 0    ),
            };
            // Writes the rigidity level, tune mode, initial inertia and a 0 for P2-01.0 in one
            // call.
            ServoComm.Write(val);
        }

        #region 2013-10-15

        public static void ReadGearRatioLocaWidth()
        {
            GearRatioParm.Clear();
            foreach (var address in GearRatio)
            {
                var buffer1 = new short[1];
                ModbusComm.ReadWords(address, buffer1);
                // Entries are stored in GearRatio's order, which CalculatedCoin's indexes rely on.
                GearRatioParm.Add(new ServoGearRatioPara(address, buffer1));
            }
        }

        public static void CalculatedCoin()
        {
            var buffer = new short[1];
            //计算电子齿轮比，低十六位为0
            if (GearRatioParm[0].Value[0] == 0 && GearRatioParm[1].Value[0] == 0)
            {
                // When entries 0 and 1 are both 0, the ratio is entry 2 over entry 3. This stores
                // a plain ratio in the shared field, not the 2^26-based value that ReadGearRatio
                // returns.
                gearRatio = ((double)GearRatioParm[2].Value[0]) / GearRatioParm[3].Value[0];
            }
            else
            {
                int feedprecision = int.Parse(ServoInformation.SerMotInfo.Feedprecision);
                // Otherwise the combined value entry1*10000 + entry0 is divided by Feedprecision:
                // 262144 / 131072 = 2.
                gearRatio = (GearRatioParm[1].Value[0] * 10000 + GearRatioParm[0].Value[0]) / (double)feedprecision;
            }
            // Convert.ToInt16 rounds and throws outside the short range. With entry 4 at 1000 and
            // gearRatio 2.5, the value written to address 1280 is 400.
            buffer[0] = Convert.ToInt16(GearRatioParm[4].Value[0] / gearRatio);
            ModbusComm.WriteWords(GearRatio[4], buffer);
        }

        public static void WritetoStatusRegister()
        {
            // Writes each stored entry's Value to its SerialNumberModbus address, so values
            // captured by ReadGearRatioLocaWidth can be put back.
            GearRatioParm.ForEach(item=>ModbusComm.WriteWords(item.SerialNumberModbus, item.Value));
        }

        /// <summary>
        /// 设置最大行程
        /// </summary>
        /// <param name="Pn"></param>
        /// <param name="Pp"></param>
        public static void OldSetLimit(ref int Pn, ref int Pp)
        {
            // When both limits are 0, the P2-87 and P2-88 defaults are written to 0x2109 and
            // 0x210A. The stroke register 0x257 is left untouched.
            if (Pn == 0 && Pp == 0)
            {
                ModbusComm.WriteWords(0x2109, new[] { (short)ServoProject.BackgroundProject.AllParas.FindParam("P2-87").DefaultValue });
                ModbusComm.WriteWords(0x210A, new[] { (short)ServoProject.BackgroundProject.AllParas.FindParam("P2-88").DefaultValue });
                return;
            }
            //计算最大行程
            int tripLimit = Convert.ToInt32((Pn - Pp) / gearRatio * 0.9);
            // 90000 splits into 0x5F90 for 0x2109 and 1 for 0x210A.
            ModbusComm.WriteWords(0x2109, new[] { (short)(tripLimit & 0x0000FFFF) });        //行程极限低位
            ModbusComm.WriteWords(0x210A, new[] { (short)((tripLimit & 0xFFFF0000) >> 16) });    //行程极限高位
            ModbusComm.WriteWords(0x257, new[]
            {            
                //这里需要判断值大小
                tripLimit < 0
                    ? (short) (~tripLimit + 1 & 0x0000FFFF)
                    : (short) (tripLimit & 0x0000FFFF),
                tripLimit < 0
                    ? (short) ((~tripLimit + 1 & 0xFFFF0000) >> 16)
                    : (short) ((tripLimit & 0xFFFF0000) >> 16)
            });
        }
        #endregion

        #region 模式检查
        public static bool JudgeControlAndEnableMode()
        {
            // The && short-circuits, so the enable mode is checked only after the control mode
            // passes.
            return JudgeControlMode() && JudgeEnableMode();
        }

        /// <summary>
        /// 进行整定时模式的判断和提示
        /// </summary>
        /// <returns></returns>
        private static bool JudgeControlMode()
        {
            // Allows up to three attempts, each failure followed by a prompt and a 2 s wait; the
            // third failure shows an error and returns false.
            for (var i = 0; i < 3; i++)
            {
                var info = new short[2];
                ModbusComm.ReadWords(0x0000, info);
                //位置模式6，电流模式10.
                if (ServoProject.BackgroundProject.SData.ServoSerialNum == 0x36) //0x36=54
                {
                    // For serial 0x36 the words pass with 0 and 6 or 10, with 1 and 8, or with any
                    // first word other than 0 and 1.
                    if ((info[0] == 0 && info[1] != 6 && info[1] != 10)||(info[0] == 1 && info[1] != 8))
                    {
                        Utility.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("有指令整定需要将控制模式设置为"), Lang.Tr("位置控制模式，请手动设置！！！")));
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    // Other models pass only when the second word is 6.
                    if (info[1] == 6)
                    {
                        break;
                    }
                    Utility.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("有指令整定需要将控制模式设置为"), Lang.Tr("位置控制模式，请手动设置！！！")));
                    Thread.Sleep(2000);
                }
                if (i != 2)
                {
                    continue;
                }
                Utility.ShowErrMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前控制模式无法进行有指令整定，"), Lang.Tr("将退出自整定功能。")));
                return false;
            }
            return true;
        }

        private static bool JudgeEnableMode()
        {
            var enableMode = new ServoParaVal("P0-03", 0);
            //0,指令触发；1：内部使能；2：软件使能
            int value = ServoComm.Read(enableMode).Value;
            int temp = ServoComm.Read(ServoProject.BackgroundProject.AllParas.FindFirstParam("P5-20")).Value;
            // Passes at once when P0-03 is non-zero and P5-20's low byte is non-zero.
            if (value != 0 && (temp & 0x00FF) != 0)
            {
                return true;
            }
            for (var i = 0; i < 3; i++)
            {
                // Blocked states are P0-03 = 0, or P0-03 = 1 with P5-20's low byte 0; anything
                // else exits the loop and returns true.
                if (!(value == 0 || value == 1 && (temp & 0x00FF) == 0))
                {
                    break;
                }
                Utility.ShowInfoMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前使能设定状态无法进行有指令整定，"), Lang.Tr("请手动更改使能方式。")));
                Thread.Sleep(2000);
                // Values are re-read after each wait. On the third pass the method returns false
                // without rechecking them.
                value = ServoComm.Read(enableMode).Value;
                temp = ServoComm.Read(ServoProject.BackgroundProject.AllParas.FindFirstParam("P5-20")).Value;
                if (i != 2)
                {
                    continue;
                }
                Utility.ShowErrMsg(string.Format("{0}\r\n{1}", Lang.Tr("当前使能设定状态无法进行有指令整定，"), Lang.Tr("将退出自整定功能。")));
                return false;
            }
            return true;
        }

        //第40章 检查使能方式：软使能时启动使能
        public static void CheckEnableMode()
        {
            var enableMode = new ServoParaVal("P0-03", 0);
            //0,指令触发；1：内部使能；2：软件使能
            int value = ServoComm.Read(enableMode).Value;
            // Only software enable (2) offers to enable from here. Other modes tell the user to
            // enable manually.
            if (value == 2)
            {
                var buffer = Utility.ShowAskMsg(Lang.Tr("当前处于软件使能模式，") + "\n" + Lang.Tr("是否开启使能？"));
                if (buffer == DialogResult.OK)
                {
                    EnableMode(1);
                }
            }
            else
            {
                Utility.ShowInfoMsg(Lang.Tr("请先使能，再点击确定！"));
            }
        }

        /// <summary>
        /// 还原后的控制模式和使能方式的判断和提示
        /// </summary>
        /// <param name="items"></param>
        public static void ResetControlAndEnableMode(List<ServoParaVal> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            // Items 0 and 1 are compared against the project's P0-01 and P0-03. A one-item list
            // throws at the second index.
            if (items[0].Value !=
                ServoProject.BackgroundProject.PgroupInfo.Find(item => item.SerialNumber == "P0-01").Value)
            {
                Utility.ShowInfoMsg(Lang.Tr("请手动还原控制模式"));
            }
            if (items[1].Value !=
                ServoProject.BackgroundProject.PgroupInfo.Find(item => item.SerialNumber == "P0-03").Value)
            {
                Utility.ShowInfoMsg(Lang.Tr("请手动还原使能设定"));
            }
        }
        #endregion
    }
}
