/*
 * Builds and checks Modbus write-multiple-registers frames (function 0x10). Request_Buffer packs
 * the values and appends a CRC, and Response_Buffer checks the echoed reply. The other two methods
 * give the reply size and the largest batch that fits in ModbusComm.FitLength.
 */
using System;
using System.IO;
using CommonLib;
using System.Text;

namespace ElbeLia.ModBusComm
{
    class WordsWriter//modbus write a buffer
    {
        public static byte[] Request_Buffer(ushort addresss, ushort num, short[] val)
        {
            MemoryStream buffer = new MemoryStream(7 + 2 * val.Length);

            buffer.WriteByte(ModbusComm.ZH);

            buffer.WriteByte(0x10);
            buffer.Write(Utility.UshortToByteArray(addresss), 0, 2);
            buffer.Write(Utility.UshortToByteArray(num), 0, 2);
            // The byte count comes from val.Length, not from num, and is cast to a single byte.
            buffer.WriteByte((byte)(val.Length * 2));
            for (int i = 0; i < val.Length; i++)
            {
                byte[] temp = new byte[2];
                temp = BitConverter.GetBytes(val[i]);

                // On a little-endian host GetBytes puts the low byte first, so writing index 1
                // then index 0 sends the high byte first.
                buffer.WriteByte(temp[1]);
                buffer.WriteByte(temp[0]);
            }
            byte crch, crcl;
            byte[] temp1 = buffer.ToArray();
            Utility.CalcCrc(temp1, temp1.Length, out crch, out crcl);

            buffer.WriteByte(crch); buffer.WriteByte(crcl);

            byte[] res = buffer.ToArray();

            buffer.Close();
            return res;
        }

        public static ModbusComm.ErrorCode Response_Buffer(byte[] buf)
        {
            return ModbusComm.CheckData(buf, 16);
        }

        public static int CalcNumToReceive(byte[] buf)
        {
            // The reply has a fixed length of 8 bytes, whatever was written.
            return 3 + 2 + 3;
        }

        public static int CalcFitLength()
        {
            // Removes 9 bytes of frame overhead and halves the rest; the result is capped at 123.
            // Example: FitLength 255 gives 123.
            if ((ModbusComm.FitLength - 9) / 2 < 123)
            {
                return (ModbusComm.FitLength - 9) / 2;
            }
            return 123;
        }
    }
}
