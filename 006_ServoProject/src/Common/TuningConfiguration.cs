/*
 * Static helpers that drive a servo's tuning and jog tests by reading and writing drive registers
 * and named parameters through ProjectManager.Instance.CurrentProject. The methods share static
 * state. The gearRatio field is set by ConfigCircle or CalculatedCoin and then read by InchStroke,
 * SetLimit and OldSetLimit. MStatus must be loaded by InitStatusInfo before any status-text lookup
 * runs. GearRatioParm holds the words captured by ReadGearRatioLocaWidth, which CalculatedCoin and
 * WritetoStatusRegister then use. Values wider than one register are split into 16-bit words, with
 * the low word written first.
 */
namespace Servo.Project.Common
{
    using CommunityToolkit.Mvvm.Messaging;
    using CustomView;
    using Servo.BaseTool;
    using Servo.BaseTool.Enum;
    using Servo.BaseTool.Tools;
    using Servo.Project.Models;
    using Servo.Project.Utility;
    using ServoView;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// 三版整定配置的方法
    /// </summary>
    public class TuningConfiguration
    {
        /// <summary>
        /// Shared scale from user travel to drive counts. Call ConfigCircle or CalculatedCoin
        /// before the stroke and limit writers, which multiply or divide by this field.
        /// </summary>
        public static double gearRatio = 0;//电子齿轮比
        /// <summary>
        /// Register descriptions, filled by InitStatusInfo. The UF-24, UF-25 and UF-27 lookups
        /// below depend on it.
        /// </summary>
        public static AutoTuneParas MStatus = new AutoTuneParas();

        /// <summary>
        /// Five register addresses that ReadGearRatioLocaWidth reads in this order. CalculatedCoin
        /// indexes the captured words by position, and it writes its result to the fifth address.
        /// </summary>
        private static readonly ushort[] GearRatio = new ushort[] { 0x000B, 0x000C, 0x000D, 0x000E, 0x0500 };
        /// <summary>
        /// One captured entry per GearRatio address, in the same order. ReadGearRatioLocaWidth
        /// clears it before refilling, so it never holds duplicates.
        /// </summary>
        private static readonly List<ServoGearRatioPara> GearRatioParm = new List<ServoGearRatioPara>();

        public static int SerNo = 0;

        public static Dictionary<byte, List<ServoParaVal>> DefaultParaTune = new Dictionary<byte, List<ServoParaVal>>();

        /// <summary>
        /// 阶跃试验整定连续定位完成的值
        /// </summary>
        private static List<ServoParaVal> _relParasData = new List<ServoParaVal>();
        /// <summary>
        /// 用于多线程查询
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// 初始化状态值
        /// </summary>
        public static void InitStatusInfo()
        {
            // Must run before InitstatusRegDg, GetErrorState and UpDataStatusRegDg, because they
            // search AllRegisterTypes.
            MStatus.ReadStatusRegisterTypeXml();
        }

        /// <summary>
        /// 初始化状态寄存器
        /// </summary>
        public static string InitstatusRegDg()
        {
            // Find returns null if no UF-24 entry was loaded. The next line then dereferences it,
            // so this relies on InitStatusInfo having run.
            ServoStatusRegister temp = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24");
            return LanguageManager.Instance.IsCn ? temp.NumberInfo : temp.NumberInfo_En;
        }

        /// <summary>
        /// 初始化更新参数
        /// </summary>
        /// <returns></returns>
        public static List<string> InitupdatedParaDg()
        {
            // Gives the names of the parameters that ReadStatue later reads in bulk.
            return MStatus.RelatedParas;
        }

        #region 手动整定

        #region 阶跃试验与频率特性
        /// <summary>
        /// 获取惯量比
        /// </summary>
        /// <returns></returns>
        public static double GetInertiaTrip()
        {
            // Returns 0 when no project is open or it is not running, so callers can poll without
            // a connection.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return 0;
            }

            var param = new ServoParaVal() { SerialNumber = "P2-15" };
            // P2-15 is stored in hundredths. For example, a raw 250 reads back as 2.5.
            return ParamReader.ReadDoubleVal(ProjectManager.Instance.CurrentProject.Read(param)) / 100;
        }

        /// <summary>
        /// 获取惯量比范围
        /// </summary>
        /// <returns></returns>
        public static int GetMaxInterTrip()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return 0;
            }
            // The cast applies to Max before the integer division, so a Max of 10050 gives 100 and
            // the remainder is dropped.
            return (int)ProjectManager.Instance.CurrentProject.GetParamInfo("P2-15").Max / 100;
        }

        /// <summary>
        /// 设置惯量比
        /// </summary>
        /// <param name="val"></param>
        public static void SetInterialTrip(double val)
        {
            var param = new ServoParaVal() { SerialNumber = "P2-15" };
            // Scales back to hundredths and truncates: 2.567 becomes 256. This is the inverse of
            // GetInertiaTrip.
            param.SetValue((int)(val * 100));
            ProjectManager.Instance.CurrentProject.WriteSingle(param, true);
            // After P2-15 is written, 1 goes to 0x210B, the same register SetSelftuningMode uses
            // to choose a direction.
            ProjectManager.Instance.CurrentProject.WriteSingle(0x210B, 0x0001);
        }

        /// <summary>
        /// 设置当前点动速度1280
        /// </summary>
        /// <param name="a"></param>
        public static void InchingSpeed(byte slaveAdd,ushort a)
        {
            // Writes directly to the given slave address, unlike EnableMode and MotorRotation,
            // which take no slave argument.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x0312, a);
        }

        /// <summary>
        /// 设置点动模式
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val">连续相对位置移动: 0x0021; 地址信息", DefaultValue = "0x2100</param>
        public static void OldInchModel(byte slaveAdd, short val)
        {
            // The short is reinterpreted as ushort, so negative values go out in two's complement
            // form.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2100, (ushort)val);
        }

        /// <summary>
        /// 设置使能
        /// </summary>
        /// <param name="val"></param>
        public static void EnableMode(bool val)
        {
            // True writes 1 and false writes 0 to 0x2105.
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2105, (ushort)(val ? 1 : 0));
            // The 50 ms pause comes before CheckStates so the refreshed state can reflect the
            // write.
            Thread.Sleep(50);
            ProjectManager.Instance.CheckStates();
        }
        /// <summary>
        /// 设置正反转模式
        /// </summary>
        /// <param name="val"></param>
        public static void MotorRotation(short val)
        {
            // Writes the same register as OldInchModel, but without a slave address.
            ProjectManager.Instance.CurrentProject.WriteSingle(0x2100, (ushort)val);
        }

        /// <summary>
        /// 伺服实际位置获取
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static long PositionFeedback(byte slaveAdd)
        {
            // Reads four consecutive words from 0x1039 and lets WordsHelper.Short2Long combine
            // them into one position value.
            return WordsHelper.Short2Long(ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd,
                (ushort)0x1039,
                (ushort)0x0004));
        }

        /// <summary>
        /// B0-11，运行最高速 rpm
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        private static double ElectronicGearRatio(byte slaveAdd, double val)
        {
            // P0-14用户速率到内部速率的缩放比－分母
            short[] outCounterParam = new short[2];
            // P0-11，运行最高速 rpm
            short[] param0 = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, (ushort)0x000B, (ushort)4);
            // Each address is read indirectly: it is first written to 0x2E04, and the value is
            // then read back from 0x1F09. The two steps must stay in this order.
            ushort[] iAdd = new ushort[] { 0x000B, 0x000C };
            for (int i = 0; i < iAdd.Length; i++)
            {
                // F2-28  输出计数器读取参数地址
                ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2E04, iAdd[i]);
                // F2-29  输出计数器参数值
                short[] data = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F09, 1);
                outCounterParam[i] = data[0];
            }

            // Pairs are combined as low + high × 10000. When words 0 and 1 are both zero, the
            // ratio of words 2 and 3 is used instead, which also avoids dividing by zero below.
            // For example, words 0,0,1,2 with val 100 give 50.
            if ((param0[0] + param0[1] * 10000) == 0)
                return val * ((double)param0[2] / (double)param0[3]);

            // The counter pair is combined the same way, so the result is val × counter ÷ (word0 +
            // word1 × 10000).
            return val * ((outCounterParam[0] + outCounterParam[1] * 10000) / (double)(param0[0] + param0[1] * 10000));
        }

        /// <summary>
        /// 判断点动行程是否满足半个圈
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private static bool JudgeInchStroke(byte slaveAdd, double val)
        {
            // 设置上限位
            short[] outCounterParam = new short[4];
            // Uses the same indirect read through 0x2E04 and 0x1F09 as above, but looks up the
            // Modbus address of each named parameter first.
            string[] iPermissions = new string[] { "P2-87", "P2-88" };
            for (int i = 0; i < iPermissions.Length; i++)
            {
                // F2-28  输出计数器读取参数地址
                ProjectManager.Instance.CurrentProject.WriteSingle(
                    slaveAdd,
                    0x2E04,
                    (ushort)ProjectManager.Instance.CurrentProject.GetParamInfo(iPermissions[i]).ModbusAddress);
                // F2-29  输出计数器参数值
                short[] data = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F09, 1);
                outCounterParam[i] = data[0];
            }

            // The two words are joined as unsigned low + high shifted left by 16. For example, low
            // 0 and high 1 give 65536, and val must be below this.
            double inchStroke = (ushort)outCounterParam[0] + (Convert.ToInt32((ushort)outCounterParam[1]) << 16);
            return val < inchStroke;
        }

        /// <summary>
        /// 设置转二次模式
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void InchCycleTimes(byte slaveAdd)
        {
            //01BC 定制点动模式  1 = 点动控制，默认0 对应0x258 BC 位置命令产生方式,连续按状态远原 到位后脱离

            if (ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x025C, 1)[0] == 1)
                return;
            // The write happens only when 0x025C is not already 1, so repeated calls leave the
            // register unchanged.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x025C, 1);
        }

        /// <summary>
        /// 获取并计算齿轮比
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static double ReadGearRatio(byte slaveAdd)
        {
            // This local shadows the static field of the same name, so this method does not change
            // the shared gearRatio. ConfigCircle stores the result.
            double gearRatio = 0.0;
            // 获取编码器分辨率
            double factor = GetMotorFeedprecision(slaveAdd);

            // The optional ranged parameters are read only if both exist in the project. Otherwise
            // the list is emptied, and the last fallback branch below is skipped.
            List<ServoParaVal> items = new List<ServoParaVal>() {
                new ServoParaVal("P0-92～P0-93", 0),
                new ServoParaVal("P0-94～P0-95", 0)
            };
            // Reads four words from 0x000B. Words 0 and 1 form one value as low + high × 10000,
            // and words 2 and 3 form a numerator and denominator.
            short[] inrtCounterParam = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x000B, 4);

            if (items.TrueForAll(item => ProjectManager.Instance.CurrentProject.IsExistParam(item.SerialNumber)))
            {
                items = ProjectManager.Instance.CurrentProject.ReadParams((ServoAxis)slaveAdd, items);
            }
            else
            {
                items.Clear();
            }

            // The first non-zero source wins. For example, with a resolution of 1048576, a
            // non-zero first pair gives 67108864 ÷ 1048576 = 64.
            if ((inrtCounterParam[0] + inrtCounterParam[1] * 10000) != 0)
            {
                // 电子齿轮比 = 2⁽²⁶⁾ ÷ 编码器分辨率
                gearRatio = Math.Pow(2, 26) / factor;
            }
            else if (inrtCounterParam[2] != 0 && inrtCounterParam[3] != 0)
            {
                // 电子齿轮比 = 2⁽²⁶⁾ ÷ (编码器分辨率 ÷ ( p0-14 ÷ p0-13  ))
                gearRatio = Math.Pow(2, 26) / (factor / ((double)inrtCounterParam[2] / (double)inrtCounterParam[3]));
            }
            else if (items.Count != 0)
            {
                // Both parameter values must be non-zero. If either is zero, the result stays 0.0.
                if (items.TrueForAll(item => item.Value != 0))
                {
                    // 电子齿轮比 = 2⁽²⁶⁾ ÷ (编码器分辨率 ÷ ( p0-14 ÷ p0-13  ))
                    gearRatio = Math.Pow(2, 26) / (factor / (items[0].Value / items[1].Value));
                }
            }
            // Returns 0 when every source is zero. Callers that multiply by the result then write
            // zero strokes.
            return gearRatio;
        }

        /// <summary>
        /// 获取电机编码器分辨率
        /// </summary>
        /// <returns></returns>
        private static double GetMotorFeedprecision(byte slaveAdd)
        {
            // Falls back to 1 when there is no project, no motor table or no entry for this axis.
            // This keeps the divisions by this value defined.
            DeviceInfo info = ProjectManager.Instance.CurrentProject?.DeviceInfo;

            if (info == null || info.MotorBaiscInfos == null)
                return 1;

            ServoAxis key = (ServoAxis)slaveAdd;
            if (!info.MotorBaiscInfos.ContainsKey(key))
                return 1;

            // Feedprecision is a string and is parsed with double.Parse, so non-numeric text
            // throws.
            return double.Parse(info.MotorBaiscInfos[key].Feedprecision);
        }

        /// <summary>
        /// 按照一圈计算圈数
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static double ConfigCircle(byte slaveAdd, long start, long target)
        {
            // This refreshes the shared gearRatio as a side effect, which InchStroke then uses.
            gearRatio = ReadGearRatio(slaveAdd);
            // Takes 90 % of the travel in counts per motor turn and rounds it to two decimals. For
            // example, start 0, target 1000000 and resolution 1048576 give 900000 ÷ 1048576 ≈
            // 0.86. The resolution is parsed back with int.Parse, so it must print as an integer.
            double circle = Math.Round((Math.Abs(start - target) * (0.9)) / int.Parse(GetMotorFeedprecision(slaveAdd).ToString()), 2);
            // Very short travel is raised to 0.01 so that a turn count is never zero.
            return circle < 0.01 ? 0.01 : circle;
        }

        /// <summary>
        /// 设置转数
        /// </summary>
        /// <param name="circle"></param>
        public static void WriteCircle(double circle)
        {
            // Scales to hundredths with a floor of 1. For example, 1.23 gives 123, and 0.005 gives
            // 0, which is raised to 1.
            int value = (int)(circle * 100) < 1 ? 1 : (int)(circle * 100);
            var param = new ServoParaVal("P2-15", value);
            ProjectManager.Instance.CurrentProject.WriteSingle(param, true);
        }

        /// <summary>
        /// 点动行程设置
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="trip"></param>
        public static void InchStroke(byte slaveAdd, double trip)
        {
            double value = trip;
            // Converts turns or travel to drive units using the shared gearRatio, so ConfigCircle
            // or CalculatedCoin must have run first.
            value *= gearRatio;
            long xx = (long)value;
            // The value is clamped to the int range so that the two-word split below stays within
            // 32 bits.
            int linshibianliang = xx > int.MaxValue ? int.MaxValue
                : (xx < int.MinValue ? int.MinValue : (int)value);
            // Two words go to 0x0257, low then high. For example, 1000 × 64 = 64000 is sent as
            // {0xFA00, 0x0000}, and −2 as {0xFFFE, 0xFFFF}.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd,
                0x0257,
                 new ushort[] { (ushort)(linshibianliang & 0xFFFF), (ushort)((linshibianliang & 0xFFFF0000) >> 16) });
        }
        /// <summary>
        /// 点动方向设置
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="dir"></param>
        public static void MoveDirection(byte slaveAdd, bool dir)
        {
            //P0-05 0 默认正转 1反转
            bool position = ProjectManager.Instance.CurrentProject.GetParamVal(slaveAdd, "P0-05").Value == 0;
            // The current word is read first and passed to BitWrite, so the new value is built
            // from what the drive already holds.
            short[] isOvertrvels = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x0256, 1);
            // The value written is chosen by dir and P0-05 together. With P0-05 at 0, dir true
            // writes 1 and false writes 0; a non-zero P0-05 swaps them.
            isOvertrvels[0] = dir ? WordsHelper.BitWrite(isOvertrvels[0], position ? (short)1 : (short)0, 0, 4, true) : WordsHelper.BitWrite(isOvertrvels[0], position ? (short)0 : (short)1, 0, 4, true);
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x0256, (ushort)isOvertrvels[0]);
        }

        /// <summary>
        /// 点动模式速度设置
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void SpeedSet(byte slaveAdd, ushort a, ushort b)
        {
            // 默认速度是100
            int speed = ProjectManager.Instance.CurrentProject.IsExistParam("P2-91") ?
                ProjectManager.Instance.CurrentProject.GetParamInfo("P2-91").DefaultValue : 100;
            // Writes three consecutive words from 0x0259: a, b, then the P2-91 default if that
            // parameter exists, or 100 otherwise.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x0259, new ushort[] { a, b, (ushort)speed });
        }

        /// <summary>
        /// 点动运行
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void InchMotion(byte slaveAdd, short val)
        {
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2108, (ushort)val);
        }

        /// <summary>
        /// 判断是否成功
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="autostate"></param>
        /// <returns></returns>
        public static bool JudgeCycle(byte slaveAdd, ref int autostate)
        {
            // The stopwatch limits how long the status word is polled. The loop has no sleep, so
            // it reads as fast as the bus allows.
            Stopwatch s1 = new Stopwatch();
            s1.Start();

            // Each pass reads the status word and refreshes autostate. The caller's autostate
            // therefore holds the last error code read, even on timeout.
            while (s1.ElapsedMilliseconds <= 10000)//小于10秒则等到运动停止再来判断结果
            {
                // Bit 9 of the status word ends the wait with success.
                short stateword = ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd);
                autostate = AATErrorState(slaveAdd);
                // Check if operation is Complete - if Complete then exit loop
                if (WordsHelper.BitsRead(stateword, 9, 1))
                {
                    s1.Stop();
                    // Both the success path and the timeout path write 0x0A00 to 0x2108 through
                    // InchMotion before returning.
                    InchMotion(slaveAdd, 0x00000A00);
                    return true;
                }
            }
            // On reaching here, 10 s have passed without bit 9. The same stop value is still
            // written, and the method returns false.
            s1.Stop();

            // 超时关闭整定，防止卡死
            InchMotion(slaveAdd, 0x00000A00);

            return false;
        }

        /// <summary>
        /// 设置整定参数
        /// </summary>
        /// <param name="rigidityLevel"></param>
        /// <param name="tuneMode"></param>
        public static void SetTuneParas(int rigidityLevel, int tuneMode)
        {
            // Writes two sub-fields of P2-02 in one batch: .2 gets the rigidity level and .0 gets
            // the mode.
            List<ServoParaVal> items = new List<ServoParaVal>()
            {
               new ServoParaVal("P2-02.2", rigidityLevel),
               new ServoParaVal("P2-02.0", tuneMode),
            };

            // The chosen values are logged before the write, so a failing write still leaves a
            // record of them.
            LogHelper.Info($"rigidityLevel:{rigidityLevel};tuneMode:{tuneMode}");
            ProjectManager.Instance.CurrentProject.WriteParams(items, false);
        }

        /// <summary>
        /// 是否以默认惯量值计算整定
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="a"></param>
        public static void DefaultValWrite(byte slaveAdd, bool a, bool isSetting)
        {
            // Does nothing unless a is true.
            if (!a)
                return;

            LogHelper.Info("以默认参数进行整定");
            // Reads 0x023C and passes it to BitWrite with a zero value at offset 0, width 4. These
            // calls take no slave address, unlike the slaveAdd parameter.
            short Value = WordsHelper.BitWrite(
                ProjectManager.Instance.CurrentProject.ReadVals(0x023C, 1)[0],
                0, 0, 4, false);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x023C,
                Value);

            // Does the same for 0x0245, with width 8.
            Value = WordsHelper.BitWrite(
                ProjectManager.Instance.CurrentProject.ReadVals(0x0245, 1)[0],
                0 ,0 ,8, false);
            ProjectManager.Instance.CurrentProject.WriteSingle(0x0245, Value);

            // 突发无指令，需转换控制模式为转矩，进入无整定指令整定模式
            if (isSetting && ProjectManager.Instance.States.Current.IsBb)
                return;

            // When isSetting is true and the state is IsBb, the method returns before reaching
            // here and P0-04 is left alone.
            ServoParaVal item = new ServoParaVal("P0-04", 0);
            item = ProjectManager.Instance.CurrentProject.ReadParam(item);
            // If P0-04 is already 13, it is first set to 12. The final write of 13 is then always
            // a change from a different value.
            if (item.Value == 13)
            {
                item.SetValue(12);
                ProjectManager.Instance.CurrentProject.WriteSingle(item, false);
            }
            // 转矩控制模式=13 写二次
            item.SetValue(13);
            ProjectManager.Instance.CurrentProject.WriteSingle(item, false);
        }

        /// <summary>
        /// 配置整定模式到F1-07
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="val"></param>
        public static void configuration_setting_mode(byte slaveAdd, short val)
        {
            LogHelper.Info("配置整定模式到F1-07\n");
            // The short is reinterpreted as ushort for the 0x2107 write.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2107, (ushort)val);
        }

        /// <summary>
        /// 读取状态 判断成功进入整定模式，如果成功进入下一步，否则失败停止
        /// </summary>
        public static bool ReadStatus(byte slaveAdd)
        {
            LogHelper.Info("读取状态 判断成功进入整定模式，如果成功进入下一步，否则失败停止\n");
            // Reads two words from 0x1F0E but uses only the first.
            int val = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F0E, 0x2)[0];
            // (val & 2) + (val & 1) equals 1 only when bit 0 is set and bit 1 is clear. For
            // example, 1 gives 1, 2 gives 2 and 3 gives 3.
            LogHelper.Info((val & 0x0002) + (val & 0x0001) == 1 ? "成功" : "失败");
            return !((val & 0x0002) + (val & 0x0001) == 1);
        }

        /// <summary>
        /// 设置操作相关
        /// </summary>
        public static bool SetServoEnable(byte slaveAdd)
        {
            // F1-15  使能信号设定状态
            EnableMode(false);
            // F1-05  使能
            EnableMode(true);
            // F1-16  抱闸输出条件
            LogHelper.Info("F1-05使能\n");
            // 使能后是否抱闸输出为是-抱5闸不输出
            if (ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x052C, 1)[0] != 0)
            {
                // F2-01  通讯写控制使能抱闸
                short[] temp = new short[1];
                // When 0x052C is non-zero, status monitoring and CRC checking are paused around
                // reading 0x0509. Both are turned back on in finally.
                try
                {
                    // 暂时关闭状态监视
                    ProjectManager.Instance.SetCheckState(false);
                    LogHelper.Info("抱闸\n");
                    // CRC checking is off only between here and the finally block. Any exception
                    // is rethrown after finally restores it.
                    WordsHelper.IsCheckCrc = false;
                    //写二次抱闸
                    temp = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x0509, 1);
                }
                catch (Exception)
                {

                    throw;
                }
                finally
                {
                    // Waits twice the value of 0x0509 in milliseconds. After SetBrake writes 500,
                    // this is 1000 ms. If the read throws, temp[0] is still 0 and no wait occurs.
                    Thread.Sleep(temp[0] * 2);
                    WordsHelper.IsCheckCrc = true;
                    ProjectManager.Instance.SetCheckState(true);
                }
            }
            // F1-17  使能状态确认
            // Check the Servo On signal
            if (WordsHelper.BitsRead(ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd), 2, 1))
            {
                // Check if Servo is now Enable
                LogHelper.Info("使能状态正常\n");
                // Returns false when bit 2 of the status word is set. Like ReadStatus, true means
                // the expected state was not seen.
                return false;
            }

            // Reads the status word a second time before reporting failure, in case bit 2 came up
            // late.
            if (WordsHelper.BitsRead(ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd), 2, 1))
            {
                LogHelper.Info("使能状态正常\n");
                return false;
            }
            // Reaching here means bit 2 was clear on both reads, so the method returns true.
            LogHelper.Info("使能状态不正常\n");
            return true;
        }

        /// <summary>
        /// 设置整定模式
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void SetSelftuningMode(byte slaveAdd, long pp, long pn, bool isManualConfig)
        {
            // 电机是否自然反转
            bool selfRev = ProjectManager.Instance.CurrentProject.GetParamVal(slaveAdd, "P0-05").Value == 0;

            // F1-17  使能状态确认
            // Check the Servo On signal
            bool isEnable = WordsHelper.BitsRead(
                ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd),
                2, 1);

            // Waits up to 3 s for the servo-on bit, then writes the mode anyway.
            var waited = System.Diagnostics.Stopwatch.StartNew();
            // Busy polling with no sleep. isEnable is not checked afterwards, so the mode writes
            // below go out either way.
            while (!isEnable && waited.ElapsedMilliseconds < 3000)
            {
                isEnable = WordsHelper.BitsRead(
                    ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd),
                    2, 1);
            }

            //F1-07  定制功能模式选择
            //F1-08  定制功能参数模式
            bool isPositiveDir = pp >= pn;
            // In manual mode, pp >= pn alone picks 2 or 1. Otherwise the direction is compared
            // with P0-05 == 0: a forward move with P0-05 at 0, or a reverse move with P0-05
            // non-zero, both give 2.
            short[] linshibianliang2 = (isManualConfig) ?
                new short[] { (short)(isPositiveDir ? 2 : 1) }
                : new short[] { (short)(isPositiveDir == selfRev ? 2 : 1) };
            // 0x210B is written before 0x2107, and both values are taken from the same direction
            // decision.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x210B, (ushort)linshibianliang2[0]);
            // 0x300 pairs with 2 and 0x200 pairs with 1, using the same rule as the 0x210B value.
            short[] linshibianliang1 = (isManualConfig) ?
               new short[] { (short)(isPositiveDir ? 0x300 : 0x200) }
               : new short[] { (short)(isPositiveDir == selfRev ? 0x300 : 0x200) };
            // Writes the mode word after the direction word.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2107, (ushort)linshibianliang1[0]);
        }
        #endregion
        #endregion

        #region 二次整定
        /// <summary>
        /// 设置行程限制
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="pn"></param>
        /// <param name="pp"></param>
        public static void SetLimit(byte slaveAdd, ref long pn, ref long pp)
        {
            // Takes 90 % of the span pn − pp and scales it by the shared gearRatio. For example,
            // pn 10000, pp 0 and ratio 64 give 576000 = 0x0008CA00.
            long linshipn = Convert.ToInt64((pn - pp) * 0.9 * gearRatio);
            //转化为小于int的最大值
            int linshibianliang = linshipn > int.MaxValue ? int.MaxValue
                : (linshipn < int.MinValue ? int.MinValue : (int)linshipn);
            // The low word goes to 0x2109 and the high word to 0x210A. The example gives 0xCA00
            // and 0x0008; −576000 gives 0x3600 and 0xFFF7.
            short[] pos_limit1 = new short[] { (short)(linshibianliang & 0xFFFF) };
            short[] pos_limit2 = new short[] { (short)((linshibianliang & 0xFFFF0000) >> 16) };
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2109, (ushort)pos_limit1[0]);
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x210A, (ushort)pos_limit2[0]);

            //点动行程限
            short[] Data = new short[] { linshibianliang < 0 ? (short)((~linshibianliang + 1) & 0xFFFF) :
                (short)(linshibianliang & 0xFFFF), linshibianliang < 0 ? (short)(((~linshibianliang + 1) & 0xFFFF0000) >> 16) :
                (short)((linshibianliang & 0xFFFF0000) >> 16) };
            // 0x0257 receives the magnitude, because negative values are negated in two's
            // complement first. Both 576000 and −576000 send {0xCA00, 0x0008}.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x0257, Array.ConvertAll(Data, o => (ushort)o));
        }

        /// <summary>
        /// 软件重启操作
        /// </summary>
        /// <param name="writeValue"></param>
        public static void SoftStaringServo(bool writeValue = false)
        {
            // A plain forward to SoftStart with the same flag.
            SoftStart(writeValue);
        }

        /// <summary>
        /// 软重启
        /// </summary>
        /// <param name="restart"></param>
        public static void SoftStart(bool restart = false)
        {
            try
            {
                // This return runs inside try, so the finally block still sleeps 1500 ms and
                // re-enables CRC and monitoring, even when nothing was written.
                if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                {
                    return;
                }

                // 暂时关闭状态监视
                ProjectManager.Instance.SetCheckState(false);
                LogHelper.Info("软重启");
                // CRC checking is turned off before the restart write and is turned back on in
                // finally.
                WordsHelper.IsCheckCrc = false;
                // 手动清零执行动作, 0x7418(29720)
                ProjectManager.Instance.CurrentProject.WriteSingle(0x2D02, (short)0x7418);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // 单位ms，配置参数生效
                Thread.Sleep(1500);
                // Restored only after the 1500 ms wait, so monitoring does not resume while the
                // drive is restarting.
                WordsHelper.IsCheckCrc = true;
                // 重启状态监视
                ProjectManager.Instance.SetCheckState(true);
            }
        }

        /// <summary>
        /// 抱闸输出
        /// </summary>
        public static void SetBrake()
        {
            try
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                {
                    return;
                }

                // Sets 0x0509 to 500. SetServoEnable later reads this register and waits twice its
                // value in milliseconds.
                ProjectManager.Instance.CurrentProject.WriteSingle(0x0509, (short)500);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取Uf24相应的值
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        private static ServoParaVal GetStateValues(byte slaveAdd)
        {
            // ShortsValue gets one element before SetValue is handed the single word read from
            // 0x1F18.
            ServoParaVal stateval = new ServoParaVal("UF-24") { ShortsValue = new short[1] };
            short[] array = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F18, 1);
            stateval.SetValue(array);
            return stateval;
        }

        /// <summary>
        /// 状态寄存器给出错误 AAT状态（AAT Sequence）
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static int AATSequence(byte slaveAdd)
        {
            // AAT状态（AAT Sequence）
            LogHelper.Info("整定阶段（AAT Sequence）, 读取UF-24(0x1F18)");
            // Reads the same 0x1F18 word that GetStateValues uses for the UF-24 text.
            return ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F18, 0x0001)[0];
        }

        /// <summary>
        /// 状态寄存器给出错误
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static int AATErrorState(byte slaveAdd)
        {
            // 0x1F18 to 0x1F1B are four consecutive status words, read here one at a time.
            return ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F19, 0x0001)[0];
        }

        /// <summary>
        /// 整定次数显示
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static int IIDState(byte slaveAdd)
        {
            // Reads the word at 0x1F1A, which sits between the AAT error word at 0x1F19 and the
            // error word at 0x1F1B.
            return ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F1A, 0x0001)[0];
        }

        /// <summary>
        /// 整定错误
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static int IIDErrorState(byte slaveAdd)
        {
            // The same 0x1F1B word that GetErrorState reads for error code −5.
            return ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F1B, 0x0001)[0];
        }

        /// <summary>
        /// 获取阶跃状态
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static List<int> IIDAndAATState(byte slaveAdd)
        {
            // Reads three words starting at 0x1F19. The list holds the AATErrorState, IIDState and
            // IIDErrorState values in that order.
            return new List<short>(ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F19, 0x0003))
                .ConvertAll(num => (int)num);
        }

        /// <summary>
        /// 阶跃状态值
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static string GetErrorState(byte slaveAdd)
        {
            // Reads the 0x1F19 word once and hands it to the overload that turns it into text.
            short[] outArry = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F19, 1);
            return GetErrorState(slaveAdd, outArry[0]);
        }

        /// <summary>
        /// 阶跃错误状态
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static string GetErrorState(byte slaveAdd, int error)
        {
            string result = "";
            // Looks up the UF-25 text for this code in the current language. If no entry matches,
            // the result stays empty.
            ServoStatusRegister register = MStatus.AllRegisterTypes.Find(item => item.SerialNumber == "UF-25");
            foreach (StatusValue item in register.StatusValue)
            {
                if (item.Value == error)
                {
                    result = LanguageManager.Instance.IsCn ? item.Classified : item.Classified_En;
                    break;
                }
            }

            // Code −5 is resolved further: the UF-27 table is looked up with the word at 0x1F1B,
            // and that result replaces the UF-25 text.
            if (error == -5)
            {
                // This makes one more bus read beyond the caller's.
                return GetUf27ErrorState(ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, 0x1F1B, 1)[0]);
            }

            // Returns the UF-25 text found above, or an empty string when the code had no entry.
            return result;
        }

        /// <summary>
        /// 读取uf27相应的值
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static string GetUf27ErrorState(int val)
        {
            string result = "";
            // Uses the same first-match, language-selected lookup as GetErrorState, but against
            // the UF-27 table.
            ServoStatusRegister register = MStatus.AllRegisterTypes.Find(item => item.SerialNumber == "UF-27");
            foreach (StatusValue item in register.StatusValue)
            {
                if (item.Value == val)
                {
                    result = LanguageManager.Instance.IsCn ? item.Classified : item.Classified_En;
                    break;
                }
            }

            // Returns an empty string when val has no UF-27 entry.
            return result;
        }

        /// <summary>
        /// 读取状态数据
        /// </summary>
        public static void ReadStatue()
        {
            //读取相应的参数
            List<ServoParaVal> postuneParam = MStatus.RelatedParas.ConvertAll(item => new ServoParaVal(item));

            // Builds one ServoParaVal per name in MStatus.RelatedParas and reads them all in a
            // single call.
            postuneParam = ProjectManager.Instance.CurrentProject.ReadParams(postuneParam);
            // The shared list is replaced under Locker. A null read result keeps the previous
            // data, so UpdataParaDg never receives null from this path.
            lock (Locker)
            {
                if (postuneParam != null)
                    _relParasData = postuneParam;
            }
        }

        /// <summary>
        /// 实时UF24 相关的参数
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void UpdateAndNotify(byte slaveAdd)
        {
        }
        #endregion

        #region 二次整定
        /// <summary>
        /// 最大速度
        /// </summary>
        /// <returns></returns>
        public static int MaxSpeed()
        {
            // Returns 0 when there is no running project.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                return 0;
            // When P2-17 is zero, two thirds of the rated speed is used instead.
            int maxSpeed = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("P2-17", 0)).Value;
            //若 P2-17为0，取额定转速的2/3作为最大转速
            if (maxSpeed == 0)
            {
                ServoAxis key = ProjectManager.Instance.CurrentProject.CurrentAxis;
                // Integer arithmetic: rated 3000 gives 2000, and rated 1000 gives 666. Ratedspeed
                // is parsed with int.Parse, so it must be integer text.
                return int.Parse(ProjectManager.Instance.CurrentProject.DeviceInfo.MotorBaiscInfos[key].Ratedspeed) * 2 / 3;
            }
            return maxSpeed;
        }

        /// <summary>
        /// 判断 Alarm、使能、POB/NOT标志（无指令) 1：进入整定
        /// </summary>
        public static bool ServoSelftuningCondition(byte slaveAdd)
        {
            return SettingCondition(slaveAdd);
        }
        /// <summary>
        /// 无指令自适应功能条件
        /// </summary>
        public static bool SettingCondition(byte slaveAdd)
        {
            // Reads the status word once and tests all four bits on that single snapshot.
            short stateword = ProjectManager.Instance.CurrentProject.GetServoStatusWord(slaveAdd);
            // Bits 2, 4, 7 and 8 must all be clear. Bit 2 is the bit the other methods here treat
            // as servo-on.
            if (!WordsHelper.BitsRead(stateword, 2, 1) && !WordsHelper.BitsRead(stateword, 4, 1) && !WordsHelper.BitsRead(stateword, 7, 1) && !WordsHelper.BitsRead(stateword, 8, 1))
            {
                return true;
            }
            // When any of these bits is set, the method shows a message and returns false.
            Message.Show(LanguageManager.Instance.GetResoucesString("处于报警、使能或POT/NOT状态，无法开始整定"));
            return false;
        }
        /// <summary>
        /// uf24
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static string UpDataStatusRegDg(byte slaveAdd)
        {
            ServoParaVal stateval = GetStateValues(slaveAdd);
            // Maps the 0x1F18 value to its UF-24 entry. The table must contain that value, because
            // state is used without a null check.
            StatusValue state = MStatus.AllRegisterTypes.Find(it => it.SerialNumber == "UF-24").StatusValue.Find(it => it.Value == stateval.Value);
            return LanguageManager.Instance.IsCn ? state.Classified : state.Classified_En;
        }

        /// <summary>
        /// 更新相应的结果
        /// </summary>
        /// <returns></returns>
        public static List<ServoParaVal> UpdataParaDg()
        {
            // Returns the list last stored by ReadStatue. It is empty until the first successful
            // read.
            return _relParasData;
        }

        /// <summary>
        /// 设置整定参数
        /// </summary>
        /// <param name="rigidityLevel"></param>
        /// <param name="tuneMode"></param>
        public static void SetTuneParas(byte slaveAdd, int initialInertia, int rigidityLevel, int tuneMode)
        {
            // Unlike the two-argument overload, this one also writes P2-18 with the initial
            // inertia and sets P2-01.0 to 0, all in one batch.
            List<ServoParaVal> items = new List<ServoParaVal>()
            {
               new ServoParaVal("P2-02.2", rigidityLevel),
               new ServoParaVal("P2-02.0", tuneMode),
               new ServoParaVal("P2-18", initialInertia),
               new ServoParaVal("P2-01.0", 0)
            };

            ProjectManager.Instance.CurrentProject.WriteParams(items, false);
        }

        /// <summary>
        /// 读取电子齿轮相关的值
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void ReadGearRatioLocaWidth(byte slaveAdd)
        {
            // Clearing first keeps GearRatioParm in step with the GearRatio array index by index.
            GearRatioParm.Clear();
            foreach (var item in GearRatio)
            {
                // Reads one word from each address. The value is kept as a short array, and
                // WritetoStatusRegister writes it back unchanged.
                short[] GearRatioData = ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, item, 1);
                GearRatioParm.Add(new ServoGearRatioPara(item, GearRatioData));
            }
        }

        /// <summary>
        /// 计算电子齿轮比
        /// </summary>
        /// <returns></returns>
        public static void CalculatedCoin(byte slaveAdd)
        {
            short[] Localinshizengliangbiparam = new short[1];
            // Must follow ReadGearRatioLocaWidth, because it indexes all five captured entries.
            // When the first two words are zero, the ratio is word 2 ÷ word 3; for example, 4 and
            // 1 give 4.
            if (GearRatioParm[0].Value[0] == 0 && GearRatioParm[1].Value[0] == 0)
            {
                gearRatio = (double)GearRatioParm[2].Value[0] / GearRatioParm[3].Value[0];
            }
            else
            {
                int temp = int.Parse(GetMotorFeedprecision(slaveAdd).ToString());
                // Otherwise, words 1 and 0 form one value as high × 10000 + low, which is divided
                // by the motor resolution. For example, 13 and 1072 with a resolution of 131072
                // give 1.0.
                gearRatio = (double)(GearRatioParm[1].Value[0] * 10000 + GearRatioParm[0].Value[0]) / temp;
            }
            // Divides the captured fifth word by the ratio. For example, 1000 ÷ 4 gives 250.
            // Convert.ToInt16 rounds and throws if the result is outside the short range.
            Localinshizengliangbiparam[0] = Convert.ToInt16(GearRatioParm[4].Value[0] / gearRatio);
            // Only the register is updated. GearRatioParm[4] still holds the value that was read.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, GearRatio[4], (ushort)Localinshizengliangbiparam[0]);
        }

        /// <summary>
        /// 写入状态寄存器
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void WritetoStatusRegister(byte slaveAdd)
        {
            // Writes every captured word back to its entry's SerialNumberModbus address. Because
            // CalculatedCoin never changes the captured values, these are the words as
            // ReadGearRatioLocaWidth read them.
            GearRatioParm.ForEach(item =>
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, item.SerialNumberModbus,
                Array.ConvertAll(item.Value, o => (ushort)o));
            });
        }

        /// <summary>
        /// 行程限制
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <param name="pn"></param>
        /// <param name="pp"></param>
        public static void OldSetLimit(byte slaveAdd, ref int pn, ref int pp)
        {
            // When both ends are zero, 0x2109 and 0x210A get the defaults of P2-87 and P2-88, and
            // 0x0257 is not written.
            if (pn == 0 && pp == 0)
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2109,
                    (ushort)ProjectManager.Instance.CurrentProject.GetParamInfo("P2-87").DefaultValue);
                ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x210A,
                    (ushort)ProjectManager.Instance.CurrentProject.GetParamInfo("P2-88").DefaultValue);
                return;
            }
            // Divides by gearRatio, whereas SetLimit multiplies. gearRatio must be non-zero, or
            // the infinite or NaN quotient makes Convert.ToInt32 throw. For example, span 64000
            // with ratio 64 gives 900.
            int linshipn = Convert.ToInt32(((pn - pp) / gearRatio) * 0.9);
            // The value is split into a low and a high word, as in SetLimit.
            short[] pos_limit1 = new short[] { (short)(linshipn & 0xFFFF) };
            short[] pos_limit2 = new short[] { (short)((linshipn & 0xFFFF0000) >> 16) };
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x2109, (ushort)pos_limit1[0]);
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x210A, (ushort)pos_limit2[0]);
            //点动行程限
            short[] Data = new short[] { linshipn < 0 ? (short)((~linshipn + 1) & 0xFFFF) :
                (short)(linshipn & 0xFFFF), linshipn < 0 ? (short)(((~linshipn + 1) & 0xFFFF0000) >> 16) :
                (short)((linshipn & 0xFFFF0000) >> 16) };
            // As in SetLimit, 0x0257 gets the magnitude of the limit, split low word first.
            ProjectManager.Instance.CurrentProject.WriteSingle(slaveAdd, 0x0257, Array.ConvertAll(Data, o => (ushort)o));
        }

        /// <summary>
        /// 判断控制模式和使能设定
        /// </summary>
        /// <returns></returns>
        public static bool JudgeControlAndEnableMode()
        {
            // && short-circuits, so the enable check and its message run only when the control
            // mode passes.
            return JudgeControlMode() && JudgeEnableMode();
        }

        /// <summary>
        /// 判断控制模式
        /// </summary>
        /// <returns></returns>
        private static bool JudgeControlMode()
        {
            //如果需要更改控制模式决定直接阶梯切换，需要知道原本是在什么控制模式才去判断相应的控制模式是否满足切换条件
            string message = $"{LanguageManager.Instance.GetResoucesString("有指令整定需要将控制模式设置为")}" + $"\r\n" +
                             $"{LanguageManager.Instance.GetResoucesString("位置控制模式，请手动设置！！！")}";
            // Reads two words from address 0x0000 and checks the second against values that depend
            // on the drive family.
            short[] controlParam = ProjectManager.Instance.CurrentProject.ReadVals(0x0000, 2);
            if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C)
            {
                // On DS5C drives, a first word of 0 needs a second word of 6 or 10, a first word
                // of 1 needs 8, and any other first word passes.
                if ((controlParam[0] == 0 && controlParam[1] != 6 && controlParam[1] != 10) ||
                (controlParam[0] == 1 && controlParam[1] != 8))
                {
                    Message.Show(message);
                    return false;
                }
            }
            else if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C2OfTheSameKind)
            {
                // The second word must be 6 or 5. For every other drive the check below accepts
                // only 6.
                if (controlParam[1] != 6 && controlParam[1] != 5)
                {
                    Message.Show(message);
                    return false;
                }
            }
            else if (controlParam[1] != 6)
            {
                Message.Show(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断使能设定状态（无指令下）
        /// </summary>
        /// <returns></returns>
        private static bool JudgeEnableMode()
        {
            // The decision uses P0-03 and the low byte of P5-20.
            var param = new ServoParaVal("P0-03", 0);
            int enableParam = ProjectManager.Instance.CurrentProject.ReadParam(param).Value;
            int outValue = ProjectManager.Instance.CurrentProject.ReadParam(
                ProjectManager.Instance.CurrentProject.GetParamVal("P5-20")).Value;
            // For example, P0-03 = 0 is rejected, P0-03 = 1 with a low byte of 0 is rejected, and
            // P0-03 = 2 with a low byte of 0 falls through and is accepted.
            if (enableParam != 0 && (outValue & 0x00FF) != 0)//硬件使能
            {
                return true;
            }
            else if ((enableParam == 0 || (enableParam == 1 && (outValue & 0x00FF) == 0)))//软件使能 硬件使能
            {
                Message.Show($"{LanguageManager.Instance.GetResoucesString("当前使能设定状态无法进行有指令整定，")}" + $"\r\n" +
                    $"{LanguageManager.Instance.GetResoucesString("请手动更改使能方式。")}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检测使能
        /// </summary>
        /// <param name="slaveAdd"></param>
        public static void CheckEnableMode(byte slaveAdd)
        {
            // Only P0-03 = 2 offers to turn enable on from here. Every other value shows an
            // instruction to enable manually.
            int enableParam = ProjectManager.Instance.CurrentProject.ReadParam(
                    new ServoParaVal("P0-03", 0)).Value;
            // For P0-03 = 2, enable is written only when the confirmation dialog returns true.
            if (enableParam == 2)//软件使能
            {
                var val = Message.Show(LanguageManager.Instance.GetResoucesString("当前处于软件使能模式，")
                    + "\n" + LanguageManager.Instance.GetResoucesString("是否开启使能？"));
                if (val == true)
                    EnableMode(true);
            }
            else
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请先使能，再点击确定！"));
            }
        }

        /// <summary>
        /// 还原控制模式和使能设定
        /// </summary>
        public static void ResetControlAndEnableMode(byte slaveAdd, List<ServoParaVal> items)
        {
            // Null or empty input is ignored. Otherwise items must hold at least two entries,
            // because index 1 is read.
            if (items == null || items.Count == 0)
                return;
            ServoParaVal param = ProjectManager.Instance.CurrentProject.GetParamVal(slaveAdd, "P0-01");
            // items[0] is compared with P0-01. A mismatch only shows a message; nothing is written
            // back.
            if (items[0].Value != param.Value)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请手动还原控制模式"));
            }
            param = ProjectManager.Instance.CurrentProject.GetParamVal(slaveAdd, "P0-03");
            // items[1] is compared with P0-03 in the same way, again with a message only.
            if (items[1].Value != param.Value)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请手动还原使能设定"));
            }
            return;
        }
        #endregion
    }
}
