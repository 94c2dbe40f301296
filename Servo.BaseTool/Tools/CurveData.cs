/*
 * Maps the type code in a sample channel word to a SampleDataType, gives the byte width of each
 * type, and decodes one sample's bytes into a boxed value. GetLengthByDataType gives the number of
 * bytes that ByteConvert reads for each type.
 */
using System;
using Servo.BaseTool.Enum;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Sample channel data types and the conversion of their raw bytes.
    /// </summary>
    public static class CurveData
    {
        public static SampleDataType GetDataTypeByChannelType(short type)
        {
            // The top four bits of the channel word give the type; unknown codes read as FLOAT.
            var code = (type >> 12) & 0x0F;
            // The mask keeps the code in the range 0-15 even for negative words: 0x2005 gives 2
            // (UINT32), 0x8001 gives 8 (IQ31). Int16, float16 and float32 never come from a
            // channel word.
            return code <= (int)SampleDataType.IQ31 ? (SampleDataType)code : SampleDataType.FLOAT;
        }

        public static int GetLengthByDataType(SampleDataType type)
        {
            switch (type)
            {
                case SampleDataType.DOUBLE:
                case SampleDataType.INT64:
                case SampleDataType.UINT64:
                    return 8;
                case SampleDataType.Int16:
                case SampleDataType.float16:
                    return 2;
            }
            // Every other type is four bytes, including FLOAT, float32 and the IQ formats.
            return 4;
        }

        /// <summary>
        /// Reads from offset 0 in the machine's byte order, so bs must hold at least the type's
        /// length.
        /// </summary>
        public static void ByteConvert(out object res, byte[] bs, SampleDataType type)
        {
            switch (type)
            {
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
                    // IQ types are fixed-point and come back as double. The signed 32-bit value is
                    // divided by 2^16, 2^24 or 2^31, so 0x00010000 in IQ16 is 1.0 and IQ31 lies in
                    // [-1, 1).
                    res = BitConverter.ToInt32(bs, 0) / Math.Pow(2, 16);
                    return;
                case SampleDataType.IQ24:
                    res = BitConverter.ToInt32(bs, 0) / Math.Pow(2, 24);
                    return;
                case SampleDataType.IQ31:
                    res = BitConverter.ToInt32(bs, 0) / Math.Pow(2, 31);
                    return;
                case SampleDataType.Int16:
                    // Int16 and float16 are returned as float, not as short or Half.
                    res = (float)BitConverter.ToInt16(bs, 0);
                    return;
                case SampleDataType.float16:
                    res = (float)BitConverter.ToHalf(bs, 0);
                    return;
            }
            // FLOAT, float32 and any type not handled above are read as a 32-bit float.
            res = BitConverter.ToSingle(bs, 0);
        }
    }
}
