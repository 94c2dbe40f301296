using System;
using System.IO;
using System.Linq;
using Servo.BaseTool.Enum;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Register word helpers: bit fields, multi-word values, and the Modbus / PDO frames.
    /// Multi-word values are stored low word first.
    /// </summary>
    public static class WordsHelper
    {
        /// <summary>
        /// Words per Modbus read (0x03) and write (0x10) request.
        /// </summary>
        public const int MaxReadLength = 125;
        public const int MaxWriteLength = 123;

        /// <summary>
        /// Replies are CRC-checked unless a caller turns this off around a request whose reply
        /// is known to come back without a valid CRC.
        /// </summary>
        public static bool IsCheckCrc = true;

        #region bits

        private static int Mask(int bitStart, int bitLength)
        {
            if (bitStart + bitLength > 16)
            {
                throw new Exception(LanguageManager.Instance.GetResoucesString("超出范围，确认起始位和位长度"));
            }
            // A length of 0 means the rest of the word.
            if (bitLength <= 0)
                bitLength = 16 - bitStart;
            return ((1 << bitLength) - 1) << bitStart;
        }

        /// <summary>
        /// 读一段数据: the unsigned field of bitLength bits from bitStart.
        /// </summary>
        public static short BitRead(this short value, int bitStart, int bitLength)
        {
            return (short)(((ushort)value & Mask(bitStart, bitLength)) >> bitStart);
        }

        /// <summary>
        /// 读一位数据: true only when the field equals 1.
        /// </summary>
        public static bool BitsRead(this short value, int bitStart, int bitLength)
        {
            return BitRead(value, bitStart, bitLength) == 1;
        }

        /// <summary>
        /// 写一段数据: replaces the field of cur. With inPlace the field is taken from val at the
        /// same position (val is a whole word); otherwise val is the field value itself.
        /// </summary>
        public static short BitWrite(this short cur, short val, int bitStart, int bitLength, bool inPlace)
        {
            var mask = Mask(bitStart, bitLength);
            var field = inPlace ? (ushort)val & mask : ((ushort)val << bitStart) & mask;
            return (short)(((ushort)cur & ~mask) | field);
        }

        #endregion

        #region words

        public static int TypeConversion(short data, bool isUnsigned)
        {
            return isUnsigned ? (ushort)data : data;
        }

        /// <summary>
        /// The three pulse parameters held as plain binary; the others are high*10000+low.
        /// </summary>
        private static bool IsBinaryPair(string serialNumber)
        {
            return serialNumber != null && (serialNumber.StartsWith("P0-34") || serialNumber.StartsWith("U4-17") || serialNumber.StartsWith("U4-19"));
        }

        /// <summary>
        /// Two-word parameter: low part first, as high*10000+low or binary.
        /// </summary>
        public static short[] WritePulseParas(string serialNumber, int value)
        {
            if (IsBinaryPair(serialNumber))
                return new[] { (short)(value & 0xFFFF), (short)((value >> 16) & 0xFFFF) };
            return new[] { (short)(value % 10000), (short)(value / 10000) };
        }

        public static int Short2Int(short[] shorts)
        {
            if (shorts == null || shorts.Length == 0) return 0;
            if (shorts.Length == 1) return shorts[0];
            return (ushort)shorts[0] | (shorts[1] << 16);
        }

        public static long Short2Long(short[] shorts)
        {
            long val = 0;
            if (shorts == null || shorts.Length == 0) return val;
            for (int i = shorts.Length - 1; i >= 0; i--)
                val = (val << 16) | (ushort)shorts[i];
            // Sign of the top word.
            if (shorts.Length < 4 && shorts[shorts.Length - 1] < 0)
                val -= 1L << (16 * shorts.Length);
            return val;
        }

        public static void Long2Short(long value, ref short[] shorts)
        {
            for (int i = 0; i < shorts.Length; i++)
                shorts[i] = (short)((value >> (16 * i)) & 0xFFFF);
        }

        /// <summary>
        /// Value into the words of a parameter by their count: one word, a pulse pair, or a long.
        /// </summary>
        public static void Int2Shorts(string serialNumber, int value, ref short[] shorts)
        {
            if (shorts.Length == 1)
            {
                shorts[0] = (short)value;
            }
            else if (shorts.Length == 2)
            {
                var pulse = WritePulseParas(serialNumber, value);
                shorts[0] = pulse[0];
                shorts[1] = pulse[1];
            }
            else
            {
                Long2Short(value, ref shorts);
            }
        }

        /// <summary>
        /// Numeric value of a parameter: a bit field or word of one register, a two-word pulse
        /// parameter, or a longer value.
        /// </summary>
        public static double Shorts2Double(short[] shorts, int startBit, int bitLength, string serialNumber, bool isUnsigned)
        {
            if (shorts == null || shorts.Length == 0) return 0;
            if (shorts.Length == 1)
            {
                if (bitLength <= 0 || bitLength >= 16)
                    return TypeConversion(shorts[0], isUnsigned);
                return BitRead(shorts[0], startBit, bitLength);
            }
            if (shorts.Length == 2)
            {
                if (IsBinaryPair(serialNumber))
                    return isUnsigned ? (uint)Short2Int(shorts) : Short2Int(shorts);
                return TypeConversion(shorts[1], isUnsigned) * 10000L + TypeConversion(shorts[0], isUnsigned);
            }
            return Short2Long(shorts);
        }

        /// <summary>
        /// Text shown for a parameter; hex and CANopen values join the words as binary.
        /// </summary>
        public static string Shorts2Show(short[] shorts, int startBit, int bitLength, string serialNumber, bool isHex, bool isUnsigned, bool isCanOpen)
        {
            if (shorts == null || shorts.Length == 0) return "0";
            if ((isHex || isCanOpen) && shorts.Length == 2)
            {
                var val = Short2Int(shorts);
                if (isHex) return ((uint)val).ToString("X");
                return isUnsigned ? ((uint)val).ToString() : val.ToString();
            }
            if (isHex)
            {
                if (shorts.Length == 1)
                {
                    var field = bitLength <= 0 || bitLength >= 16 ? (ushort)shorts[0] : (ushort)BitRead(shorts[0], startBit, bitLength);
                    return field.ToString("X");
                }
                return Short2Long(shorts).ToString("X");
            }
            return Shorts2Double(shorts, startBit, bitLength, serialNumber, isUnsigned).ToString();
        }

        public static bool IsValidHexString(this string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(Uri.IsHexDigit);
        }

        public static bool CheckContains(this string source, string search)
        {
            if (source == null || search == null) return false;
            return source.Contains(search, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Big-endian bytes, as the Modbus frame carries them.
        /// </summary>
        public static byte[] UshortToByteArray(this ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        #endregion

        #region frames

        /// <summary>
        /// Words per read request: the whole count up to the Modbus limit.
        /// </summary>
        public static int CalcReadFitLength(this int count)
        {
            return Math.Clamp(count, 1, MaxReadLength);
        }

        public static int CalcWriteFitLength(this int count)
        {
            return Math.Clamp(count, 1, MaxWriteLength);
        }

        /// <summary>
        /// Reply length of a request frame: 5 + 2n for a read, 8 for a write, 13 for a PDO frame.
        /// </summary>
        public static int CalcNumToReceive(this byte[] sbuf)
        {
            if (sbuf[0] == PdoHead && sbuf[1] == PdoHead && sbuf[2] == PdoHead)
                return PdoFrameLength;
            switch (sbuf[1])
            {
                case 0x03:
                case 0x04:
                    return 5 + 2 * ((sbuf[4] << 8) | sbuf[5]);
                default:
                    return 8;
            }
        }

        public static ErrorCode CheckData(this byte[] buf, CommProtocol protocol, byte funCode)
        {
            return CheckData(protocol, buf, funCode);
        }

        /// <summary>
        /// Checks a reply: no reply is TimeOut, a Modbus exception reply gives its code, a wrong
        /// header or CRC is UnExpectedResponse.
        /// </summary>
        public static ErrorCode CheckData(CommProtocol protocol, byte[] buf, byte funCode)
        {
            if (buf == null || buf.Length < 3 || buf.All(b => b == 0))
                return ErrorCode.TimeOut;
            if (protocol == CommProtocol.PDO)
            {
                if (buf[0] != PdoHead || buf[1] != PdoHead || buf[2] != PdoHead)
                    return ErrorCode.UnExpectedResponse;
                if (IsCheckCrc && !CheckCrc(buf, buf.Length))
                    return ErrorCode.UnExpectedResponse;
                return buf[3] == PdoAbort ? ErrorCode.UnExpectedResponse : ErrorCode.Success;
            }
            if (buf[1] == (funCode | 0x80))
            {
                // 异常应答 sta 80|fc code crc
                if (IsCheckCrc && !CheckCrc(buf, 5))
                    return ErrorCode.UnExpectedResponse;
                return buf[2] == 0x06 ? ErrorCode.Err_06 : ErrorCode.UnExpectedResponse;
            }
            if (buf[1] != funCode)
                return ErrorCode.UnExpectedResponse;
            if (IsCheckCrc && !CheckCrc(buf, buf.Length))
                return ErrorCode.UnExpectedResponse;
            return ErrorCode.Success;
        }

        private static bool CheckCrc(byte[] buf, int length)
        {
            if (length < 3 || length > buf.Length) return false;
            CRCHelper.CalcCrc(buf, length - 2, out var crcL, out var crcH);
            return buf[length - 2] == crcL && buf[length - 1] == crcH;
        }

        private const byte PdoHead = 0x3C;
        private const int PdoFrameLength = 13;
        private const byte PdoUpload = 0x40;
        private const byte PdoAbort = 0x80;

        /// <summary>
        /// Object read frame, the counterpart of the write frame: 3C 3C 3C 40 idxH idxL sub
        /// 00 00 00 00 crcL crcH. address is index &lt;&lt; 8 | sub.
        /// </summary>
        public static byte[] RequestPdoBuffer(byte slaveAdd, uint address, byte type)
        {
            using var ms = new MemoryStream(PdoFrameLength);
            ms.WriteByte(PdoHead);
            ms.WriteByte(PdoHead);
            ms.WriteByte(PdoHead);
            ms.WriteByte(PdoUpload);
            ms.Write(DataAlgorithm.UintToByteArray(address), 1, 3);
            ms.Write(new byte[4], 0, 4);
            var data = ms.ToArray();
            CRCHelper.CalcCrc(data, data.Length, out var crcL, out var crcH);
            ms.WriteByte(crcL);
            ms.WriteByte(crcH);
            return ms.ToArray();
        }

        /// <summary>
        /// Value of an object read reply (bytes 7-10, big-endian): one word for 1 and 2 byte
        /// objects, two words low first for 4 byte objects.
        /// </summary>
        public static ErrorCode ResponsePdoBuffer(byte[] buf, byte type, out short[] result)
        {
            var err = CheckData(CommProtocol.PDO, buf, 0);
            if (err != ErrorCode.Success)
            {
                result = Array.Empty<short>();
                return err;
            }
            uint val = (uint)(buf[7] << 24 | buf[8] << 16 | buf[9] << 8 | buf[10]);
            switch (type)
            {
                case 1:
                    result = new[] { (short)(byte)val };
                    break;
                case 2:
                    result = new[] { (short)(ushort)val };
                    break;
                default:
                    result = new[] { (short)(val & 0xFFFF), (short)(val >> 16) };
                    break;
            }
            return ErrorCode.Success;
        }

        #endregion
    }
}
