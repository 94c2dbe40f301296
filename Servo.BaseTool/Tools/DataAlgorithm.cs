using System;
using System.Collections.Generic;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// 数据算法类
    /// </summary>
    public static class DataAlgorithm
    {
        /// <summary>
        /// Words to bytes in machine order (low byte first), two bytes per word.
        /// </summary>
        public static byte[] ShortArrayToByteArray(this short[] data)
        {
            var buf = new byte[data.Length * 2];
            Buffer.BlockCopy(data, 0, buf, 0, buf.Length);
            return buf;
        }

        /// <summary>
        /// Bytes in frame order (high byte first) to words; the inverse of ShortArrayToByteArray
        /// with each pair swapped.
        /// </summary>
        public static short[] ByteArrayToShortArray(this byte[] data)
        {
            var res = new short[data.Length / 2];
            for (int i = 0; i < res.Length; i++)
                res[i] = (short)((data[i * 2] << 8) | data[i * 2 + 1]);
            return res;
        }

        /// <summary>
        /// Big-endian bytes of the value: 0x00604001 gives 00 60 40 01.
        /// </summary>
        public static byte[] UintToByteArray(uint val)
        {
            return new[] { (byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)val };
        }

        /// <summary>
        /// 对rawDatas求一阶差分（自动转换为正确的速度单位）
        /// </summary>
        public static List<double> First_Order_Difference(List<double> rawDatas, double unitCoefficient)
        {
            List<double> difference = new List<double>();
            for (int i = 0; i < rawDatas.Count; ++i)
            {
                //首尾使用向前或向后差分
                if (i == 0)
                {
                    if (i != rawDatas.Count - 1) { difference.Add((rawDatas[i + 1] - rawDatas[i]) * unitCoefficient); }
                }
                else
                {
                    difference.Add(i == rawDatas.Count - 1 ? (rawDatas[i] - rawDatas[i - 1]) * unitCoefficient : (rawDatas[i + 1] - rawDatas[i - 1]) / 2 * unitCoefficient);
                }
            }
            return difference;
        }
    }
}
