/*
 * Builds PDO request frames for SendAsync, framing a type code, an address and a value with a CRC,
 * and checks the replies.
 */
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using System.IO;

namespace USBConn
{
    class PdoWriter
    {
        public static byte[] Request_Buffer(byte slaveAdd, uint addresss, byte type, uint val)
        {
            MemoryStream stream = new MemoryStream(14);

            // Frame layout: three 0x3c bytes, a type byte (written only for type 1, 2 or 4; any
            // other type writes none), three address bytes, four value bytes, then the CRC high
            // and low bytes, 13 bytes in all.
            stream.WriteByte(0x3c);
            stream.WriteByte(0x3c);
            stream.WriteByte(0x3c);
            if (type == 1)
            {
                stream.WriteByte((byte)47);
            }
            if (type == 2)
            {
                stream.WriteByte((byte)43);
            }
            if (type == 4)
            {
                stream.WriteByte((byte)35);
            }
            // Skips the first byte of the converted address and keeps the next three.
            stream.Write(DataAlgorithm.UintToByteArray(addresss), 1, 3);
            stream.Write(DataAlgorithm.UintToByteArray(val), 0, 4);

            byte high = 0;
            byte low = 0;
            byte[] data = stream.ToArray();
            CRCHelper.CalcCrc(data, data.Length, out high, out low);

            stream.WriteByte(high);
            stream.WriteByte(low);
            byte[] sendBytes = stream.ToArray();
            stream.Close();
            return sendBytes;
        }

        public static ErrorCode Response_Buffer(byte[] buf)
        {
            return WordsHelper.CheckData(CommProtocol.PDO, buf, 0);
        }

    }
}
