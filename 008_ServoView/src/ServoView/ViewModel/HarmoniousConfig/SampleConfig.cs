/*
 * Static helpers for the device's sampling buffer: they reset it, read its status and byte count,
 * and read the raw bytes back through the current project. Each sampled channel code carries its
 * data type in its top four bits, and that type sets both the channel's byte width and how
 * ByteConvert turns bytes into a value. SampMaxNumber is shared state: MechanicalProConfig sets it
 * from GetByteNum just before calling ReadData, which reads that many bytes.
 */
using System;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using System.IO;
using Servo.BaseTool.Enum;

namespace ServoView.ViewModel.HarmoniousConfig
{
    /// <summary>
    /// 采样配置
    /// </summary>
    internal class SampleConfig
    {
        /// <summary>
        /// 采样地址
        /// </summary>
        public enum ParaAddress : int
        {
            Fe01 = 0x2E01,
            Fe02 = 0x2E02,
            F001 = 0x2001
        }

        internal enum ConfigValue : int
        {
            Default_1 = 1,
            Default_0 = 0,

        }
        /// <summary>
        /// 采样的最大数量
        /// </summary>
        public static int SampMaxNumber = 0;

        /// <summary>
        /// 采样重置
        /// </summary>
        public static void SampleReset()
        {
            // Delegates to the current project; InitAndEnable calls it before the sweep is
            // enabled.
            ProjectManager.Instance.CurrentProject.SampleReset();
        }
        /// <summary>
        /// 获取采样状态
        /// </summary>
        /// <param name="slaveAdd"></param>
        /// <returns></returns>
        public static SampleStat GetStat(byte slaveAdd)
        {
            // Reads one word at 0x1F15 for the given slave and casts it to SampleStat. The
            // SampleStat values are plain codes, not flags (DONE is 3 while SAMPLING is 4), so
            // compare them with equality.
            return (SampleStat)ProjectManager.Instance.CurrentProject.ReadVals(slaveAdd, (ushort)0x1F15, (ushort)1)[0];
        }
        /// <summary>
        /// 获取回读数据长度
        /// </summary>
        /// <returns></returns>
        public static int GetByteNum()
        {
            int byteNum;
            // With IsDS5C2OfTheSameKind set, the count is a 32-bit value read as two words from
            // 0x1F15 and joined through their bytes. Otherwise it is one word from 0x1F16, cast to
            // ushort so it stays non-negative; a raw -32768 becomes 32768.
            if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C2OfTheSameKind)
            {
                byteNum = BitConverter.ToInt32(DataAlgorithm.ShortArrayToByteArray(ProjectManager.Instance.CurrentProject.ReadVals((ushort)0x1F15, (ushort)2)), 0);
            }
            else
            {
                byteNum = (ushort)ProjectManager.Instance.CurrentProject.ReadVals((ushort)0x1F16, (ushort)1)[0];
            }
            return byteNum;
        }

        /// <summary>
        /// 获取数据类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static SampleDataType GetDataTypeByChannelType(Int16 type)
        {
            // The shift keeps the top four bits of the 16-bit code, so 0x2123 gives 2, which is
            // UINT32. A code with its top bit set is negative as Int16, shifts to a negative
            // number and falls through to FLOAT.
            switch ((type >> 12))
            {
                case (int)SampleDataType.FLOAT:
                    return SampleDataType.FLOAT;
                case (int)SampleDataType.INT32:
                    return SampleDataType.INT32;
                case (int)SampleDataType.UINT32:
                    return SampleDataType.UINT32;
                case (int)SampleDataType.DOUBLE:
                    return SampleDataType.DOUBLE;
                case (int)SampleDataType.INT64:
                    return SampleDataType.INT64;
                case (int)SampleDataType.UINT64:
                    return SampleDataType.UINT64;
                case (int)SampleDataType.IQ16:
                    return SampleDataType.IQ16;
                case (int)SampleDataType.IQ24:
                    return SampleDataType.IQ24;
                case (int)SampleDataType.IQ31:
                    return SampleDataType.IQ31;
            }
            return SampleDataType.FLOAT;
        }
        /// <summary>
        /// 采样数据类型
        /// </summary>
        public enum SampleDataType : int
        {
            /// <summary>
            /// 浮点类型
            /// </summary>
            FLOAT,
            /// <summary>
            /// 带符号32位
            /// </summary>
            INT32,
            /// <summary>
            /// 不带符号32位
            /// </summary>
            UINT32,
            /// <summary>
            /// 双精度
            /// </summary>
            DOUBLE,
            /// <summary>
            /// 带符号64位
            /// </summary>
            INT64,
            /// <summary>
            /// 不带符号64位
            /// </summary>
            UINT64,
            /// <summary>
            /// Q16数据
            /// </summary>
            IQ16,
            /// <summary>
            /// Q24数据
            /// </summary>
            IQ24,
            /// <summary>
            /// Q31数据
            /// </summary>
            IQ31
        }
        /// <summary>
        /// 获取按采样类型占用的数据大小
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int GetLengthByDataType(SampleDataType type)
        {
            // DOUBLE, INT64 and UINT64 take 8 bytes, and every other type, including an unknown
            // value, takes 4. ReadSampleData sums these widths into the frame size.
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
        /// <summary>
        /// 采样状态
        /// </summary>
        public enum SampleStat : int
        {
            OFF = 0x00,
            RESET = 0x01,
            WAITRIG = 0x02,
            SAMPLING = 0x04,
            DONE = 0x03,
        }
        /// <summary>
        /// 采样数据状态
        /// </summary>
        /// <param name="res"></param>
        /// <param name="bs"></param>
        /// <param name="type"></param>
        public static void ByteConvert(out object res, byte[] bs, SampleDataType type)
        {
            // Reads bs from index 0 with BitConverter in the machine's byte order. The result is
            // boxed, and MechanicalProConfig turns it into a double.
            switch (type)
            {
                case SampleDataType.FLOAT:
                    res = BitConverter.ToSingle(bs, 0);
                    break;
                case SampleDataType.INT32:
                    res = BitConverter.ToInt32(bs, 0);
                    break;
                case SampleDataType.UINT32:
                    res = BitConverter.ToUInt32(bs, 0);
                    break;
                case SampleDataType.DOUBLE:
                    res = BitConverter.ToDouble(bs, 0);
                    break;
                case SampleDataType.INT64:
                    res = BitConverter.ToInt64(bs, 0);
                    break;
                case SampleDataType.UINT64:
                    res = BitConverter.ToUInt64(bs, 0);
                    break;
                case SampleDataType.IQ16:
                    res = IQ16(bs);
                    break;
                case SampleDataType.IQ24:
                    res = IQ24(bs);
                    break;
                case SampleDataType.IQ31:
                    res = IQ31(bs);
                    break;
                default:
                    res = BitConverter.ToSingle(bs, 0);
                    break;
            }
        }

        /// <summary>
        /// The Q formats divide the signed 32-bit value by 2 to the power of the fraction bits. For
        /// IQ24, raw 16777216 gives 1.0 and raw -8388608 gives -0.5.
        /// </summary>
        private static double IQ24(byte[] bs)
        {
            return BitConverter.ToInt32(bs, 0) / Math.Pow(2, 24);
        }
        private static double IQ31(byte[] bs)
        {
            return BitConverter.ToInt32(bs, 0) / Math.Pow(2, 31);
        }
        /// <summary>
        /// For example, IQ16 raw 98304 gives 1.5.
        /// </summary>
        private static double IQ16(byte[] bs)
        {
            return BitConverter.ToInt32(bs, 0) / Math.Pow(2, 16);
        }

        /// <summary>
        /// 采样数据
        /// </summary>
        /// <param name="progressNotify"></param>
        /// <returns></returns>
        public static MemoryStream ReadData(Action<int> progressNotify)
        {
            // Returns null when no byte count has been read or the read fails, so callers must
            // handle null.
            if (SampMaxNumber == 0)
            {
                return null;
            }
            // SampMaxNumber is a byte count, read as SampMaxNumber/2 16-bit words from 0x4000. So
            // 8192 bytes means 4096 words, and an odd count drops its last byte.
            ErrorCode err = default;
            byte[] byteDataBuff = DataAlgorithm.ShortArrayToByteArray(ProjectManager.Instance.CurrentProject.ReadVals((ushort)0x4000, (ushort)(SampMaxNumber / 2), ref err));
            if (err != ErrorCode.Success)
            {
                return null;
            }
            // The bytes go into a new stream that the caller empties with ToArray, which returns
            // the whole content whatever the stream position is.
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(byteDataBuff, 0, byteDataBuff.Length);
            return memoryStream;
        }
    }
}
