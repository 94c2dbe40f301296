/*
 * Builds and parses Modbus read-registers frames (function 0x03) for the serial link.
 * Request_Buffer produces the 8-byte query. CalcNumToReceive tells the caller how many reply bytes
 * to wait for after that same query. Response_Buffer checks the reply through ModbusComm.CheckData
 * and unpacks it into a short array whose size the caller chooses. CalcFitLength limits how many
 * registers one request may ask for, based on ModbusComm.FitLength.
 */
using System;
using System.IO;
using CommonLib;
using Servo;


namespace ElbeLia.ModBusComm
{
    class WordsReader
    {
        /// <summary>
        /// 从address读取count个点（word）的buffer。
        /// </summary>
        public static byte[] Request_Buffer(ushort addresss, ushort count)
        {
            MemoryStream buffer = new MemoryStream(8);

            buffer.WriteByte(ModbusComm.ZH);
            buffer.WriteByte((byte)0x03);

            buffer.Write(Utility.UshortToByteArray(addresss), 0, 2);
            buffer.Write(Utility.UshortToByteArray(count), 0, 2);

            byte crch, crcl;
            // The CRC covers the first 6 bytes (station, function, two address bytes, two count
            // bytes), and its two bytes are appended high first, then low.
            Utility.CalcCrc(buffer.ToArray(), 6, out crch, out crcl);

            buffer.WriteByte(crch);
            buffer.WriteByte(crcl);

            byte[] res = buffer.ToArray();

            buffer.Close();
            return res;
        }

        public static ModbusComm.ErrorCode Response_Buffer(byte[] buf, short[] result)
        {
            ModbusComm.ErrorCode err = ModbusComm.ErrorCode.Success;
            try
            {
                err = ModbusComm.CheckData(buf, 3);
                if (err == ModbusComm.ErrorCode.Success)
                {
                    MemoryStream buffer = new MemoryStream(buf[2]);
                    int i;
                    // Copies the buf[2] data bytes that follow the 3-byte header. result.Length*2
                    // must not exceed that count, or the index throws, and the catch block logs
                    // and rethrows.
                    for (i = 0; i < buf[2]; i++)
                    {
                        buffer.WriteByte(buf[i + 3]);
                    }
                    byte[] temp = buffer.ToArray();

                    for (int j = 0; j < result.Length; j++)
                    {
                        buffer.Flush();
                        buffer.Position = 0;
                        buffer.WriteByte(temp[j * 2]);
                        buffer.WriteByte(temp[j * 2 + 1]);
                        // Only indexes 0 and 1 are read, so each register comes from the pair
                        // temp[2j], temp[2j+1], with the first byte at index 0 for BitConverter.
                        result[j] = BitConverter.ToInt16(buffer.ToArray(), 0);
                    }
                }
                else
                {
                    // On a failed check, logging is forced on so the error, the register count and
                    // the raw frame get written, and the error code is returned instead of thrown.
                    RS232Log.IsPrint = true;
                    RS232Log.RS232_Log("ERR:" + err);
                    RS232Log.RS232_Log("read reg count:" + result.Length);
                    RS232Log.RS232_Log(buf, "receive");
                }
            }
            catch
            {
                RS232Log.IsPrint = true;
                RS232Log.RS232_Log("ERR:" + err);
                RS232Log.RS232_Log("read reg count:" + result.Length);
                RS232Log.RS232_Log(buf, "receive");
                throw;
            }
            return err;
        }

        public static int CalcNumToReceive(byte[] buf)
        {
            // The reply length is 3 header bytes plus 2 per register plus 2 CRC bytes. Bytes 4 and
            // 5 of the request hold the count, with byte 4 read as the high byte on a
            // little-endian host. Example: a count of 10 gives 10*2+3+2 = 25.
            return BitConverter.ToInt16(new Byte[2] { buf[5], buf[4] }, 0) * 2 + 3 + 2;
        }

        public static int CalcFitLength()
        {
            // Removes 5 bytes of frame overhead and halves the rest into registers; any result of
            // 125 or more becomes 124. Example: FitLength 205 gives 100.
            if ((ModbusComm.FitLength - 5) / 2 < 125)
            {
                return (ModbusComm.FitLength - 5) / 2;
            }
            return 124;

        }
    };
}
