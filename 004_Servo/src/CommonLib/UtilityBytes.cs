/*
 * Builds and reads serial frame bytes: a CRC-16 over a buffer prefix, big-endian packing of one
 * word, and conversions between word arrays and byte arrays. It also has a bit setter and
 * extension methods that forward to Utility.
 */
using System;
using System.Windows.Forms;

namespace CommonLib
{
    public partial class Utility
    {
        #region 通讯字节处理
        /// <summary>
        /// CRC-16/MODBUS（初值0xFFFF，多项式0xA001），first为低字节，second为高字节，低字节先发送
        /// </summary>
        public static void CalcCrc(byte[] buf, int len, out byte first, out byte second)
        {
            ushort crc = 0xFFFF;
            // Only the first len bytes count, so a frame can be checked before its CRC bytes are
            // appended. A len of 0 yields 0xFF, 0xFF.
            for (int i = 0; i < len; i++)
            {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++)
                {
                    // Reflected shift: each of the eight steps drops the low bit and XORs in the
                    // polynomial when that bit was 1.
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            first = (byte)(crc & 0xFF);
            second = (byte)(crc >> 8);
        }

        /// <summary>
        /// 地址、数量等按高字节在前写入报文
        /// </summary>
        public static byte[] UshortToByteArray(ushort val)
        {
            // Example: 0x1234 gives {0x12, 0x34}.
            return new[] { (byte)(val >> 8), (byte)(val & 0xFF) };
        }

        /// <summary>
        /// 每个字按本机字节序（低字节在前）展开
        /// </summary>
        public static byte[] ShortArrayToByteArray(short[] vals)
        {
            var bs = new byte[vals.Length * 2];
            for (int i = 0; i < vals.Length; i++)
            {
                // On a little-endian machine, 0x1234 becomes {0x34, 0x12}.
                BitConverter.GetBytes(vals[i]).CopyTo(bs, i * 2);
            }
            return bs;
        }

        /// <summary>
        /// 按报文顺序（高字节在前）组合成字；WordsReader按低字节在前解析后经ShortArrayToByteArray还原为报文顺序
        /// </summary>
        public static short[] ByteArrayToShortArray(byte[] bs)
        {
            // An odd trailing byte is dropped.
            var vals = new short[bs.Length / 2];
            for (int i = 0; i < vals.Length; i++)
            {
                // High bytes of 0x80 or more give negative shorts; for example {0xFF, 0x00} gives
                // -256.
                vals[i] = (short)((bs[i * 2] << 8) | bs[i * 2 + 1]);
            }
            return vals;
        }

        public static int SetBit(int data, int bit, int val)
        {
            // Any nonzero val sets the bit and 0 clears it; for example SetBit(5, 1, 1) gives 7.
            return val == 0 ? data & ~(1 << bit) : data | (1 << bit);
        }
        #endregion
    }

    public static class UtilityExtensions
    {
        public static string GetUIControl(this Control comb)
        {
            return Utility.GetUIControl(comb);
        }

        public static int GetCombBoxItemValue(this ComboBox comb, string name)
        {
            return Utility.GetCombBoxItemValue(comb, name);
        }

        public static byte[] ShortArrayToByteArray(this short[] vals)
        {
            return Utility.ShortArrayToByteArray(vals);
        }
    }
}
