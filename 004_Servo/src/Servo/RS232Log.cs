/*
 * Logs serial traffic as text through one shared StreamWriter and turns request and response
 * frames into readable lines. ResetStream opens a fresh file under the startup folder and must run
 * before any write. The writers and CloseStream act only while IsPrint is true, and each takes the
 * shared lock. The frame parsers read the function code from byte 1, then big-endian addresses,
 * counts and values from the bytes after it, and produce timestamped text.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Servo
{
    public class RS232Log
    {
        private enum Operation
        {
            Fun_3 = 3,
            Fun_10 = 10
        }
        /// <summary>
        /// The writer behind the log; it stays null until ResetStream first runs, and it is still
        /// referenced after CloseStream or a failed write closes it.
        /// </summary>
        public static StreamWriter Sw;
        /// <summary>
        /// Serialises writing, reopening and closing of Sw across threads.
        /// </summary>
        static object _locker = new object();
        /// <summary>
        /// 是否记录232log
        /// </summary>
        public static bool IsPrint=false;

        /// <summary>
        /// 将数据写入到Log
        /// </summary>
        /// <param name="str"></param>
        private static void writeToLogFile(string str)
        {
            if (!IsPrint)
            {
                return;
            }
            lock (_locker)
            {
                // An exception while writing closes the writer instead of propagating, and later
                // writes to the closed writer are caught the same way.
                try
                {
                    Sw.WriteLine(str);
                }
                catch (System.Exception ex)
                {
                    Sw.Close();
                }
            }
        }
        /// <summary>
        /// 将发送的byte数据拼接成字符串写入到Log
        /// </summary>
        /// <param name="bytes"></param>
        private static void writeToLogFile(byte[] bytes)
        {
            if (!IsPrint)
            {
                return;
            }
            lock (_locker)
            {
                try
                {
                    Sw.Write("Data frames are:");

                    // Each byte becomes two uppercase hex digits and a space, so 0x01 0x03 logs as
                    // "01 03 ".
                    foreach (byte b in bytes)
                    {
                        Sw.Write(b.ToString("X2") + " ");
                    }
                    Sw.WriteLine("");
                }
                catch (System.Exception ex)
                {
                    Sw.Close();
                }
            }
        }
        /// <summary>
        /// 这里进场清除原先的log文件，开始新的log记录。
        /// </summary>
        public static void ResetStream(string originalStr)
        {
            lock (_locker)
            {
                if (Sw != null)
                {
                    Sw.Close();
                }
                // A new StreamWriter on this path truncates any earlier file, so every reset
                // starts an empty log.
                Sw = new StreamWriter(@Application.StartupPath + "/Log/232Log.txt");
            }
            // This runs outside the lock because writeToLogFile takes the lock itself, and the
            // text is written only when IsPrint is true.
            writeToLogFile(originalStr);
        }
        /// <summary>
        /// 关闭log文件。
        /// </summary>
        public static void CloseStream()
        {
            if (!IsPrint)
            {
                return;
            }
            if (Sw == null)
            {
                return;
            }
            lock (_locker)
            {

                Sw.Close();

            }
        }

        /// <summary>
        /// Builds a label from the four hex digits: a leading 0, 1 or 2 picks P, U or F, then the
        /// second digit, a dash and the low byte in two-digit decimal. For example, 0x0105 gives
        /// "P1-05" and 0x2114 gives "F1-20", while 0x3000 gives "0x3000".
        /// </summary>
        private static string GenerateSn(Int16 address)
        {
            string returnStr = "";
            string str = address.ToString("X4");
            switch (str[0])
            {
                case '0':
                    returnStr = "P";
                    break;
                case '1':
                    returnStr = "U";
                    break;
                case '2':
                    returnStr = "F";
                    break;
            }
            if (str[0] < '3')
            {
                returnStr += str[1];
                returnStr += "-";
                returnStr += Convert.ToInt32(str.Substring(2, 2), 16).ToString("D2");
            }
            else
            {
                returnStr += "0x" + str;
            }
            return returnStr;
        }
        private static string GenerateTargetstr(Operation op, byte[] myByte)
        {
            StringBuilder builder = new StringBuilder();
            // The address is the big-endian pair at bytes 2 and 3, and Convert.ToInt16 throws
            // OverflowException for pairs above 0x7FFF.
            builder.Append(GenerateSn(Convert.ToInt16(myByte[2] << 8 | myByte[3])));
            builder.Append("  ");
            if (op == Operation.Fun_3)
            {
                Int32 count = Convert.ToInt32(myByte[4] << 8 | myByte[5]);
                builder.Append("  Number:");
                builder.Append(count.ToString());
            }
            else if (op == Operation.Fun_10)
            {
                // Write requests carry a byte count at byte 6, which is appended with no label
                // before the values.
                Int32 count = Convert.ToInt32(myByte[6]);
                builder.Append(count.ToString());
                builder.Append("  Value:");
                builder.Append(analysisFun_10(myByte));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Byte 2 is the data length and data starts at byte 3; the three header bytes and the last
        /// two bytes are left out of the register count. For example, a 9-byte frame with length 4
        /// and data 00 0A 01 F4 yields "000a 01f4 ".
        /// </summary>
        private static string ResponseBuf(byte[] buf)
        {
            string returnStr = "";
            MemoryStream memoryStream = new MemoryStream(buf[2]);
            for (int i = 0; i < buf[2]; i++)
            {
                memoryStream.WriteByte(buf[i + 3]);
            }
            byte[] bytes = memoryStream.ToArray();
            short[] shorts = new short[(buf.Length - 5) / 2];
            for (int i = 0; i < shorts.Length; i++)
            {
                memoryStream.Flush();
                memoryStream.Position = 0;
                // Writing the high byte second gives the little-endian order BitConverter reads on
                // a little-endian machine, so each short is the big-endian register value.
                memoryStream.WriteByte(bytes[2 * i + 1]);
                memoryStream.WriteByte(bytes[2 * i]);
                shorts[i] = BitConverter.ToInt16(memoryStream.ToArray(), 0);
            }
            for (int i = 0; i < shorts.Length; i++)
            {
                returnStr += shorts[i].ToString("x4") + " ";
            }
            return returnStr;
        }
        /// <summary>
        /// Decodes the values of a write request, with the count at byte 6 and data from byte 7;
        /// seven header bytes and two trailing bytes are left out of the count.
        /// </summary>
        private static string analysisFun_10(byte[] myByte)
        {
            string returnStr = "";
            MemoryStream memoryStream = new MemoryStream(myByte[2]);
            for (int i = 0; i < myByte[6]; i++)
            {
                memoryStream.WriteByte(myByte[i + 7]);
            }
            byte[] bytes = memoryStream.ToArray();
            short[] shorts = new short[(myByte.Length - 9) / 2];
            for (int i = 0; i < shorts.Length; i++)
            {
                memoryStream.Flush();
                memoryStream.Position = 0;
                memoryStream.WriteByte(bytes[2 * i + 1]);
                memoryStream.WriteByte(bytes[2 * i]);
                shorts[i] = BitConverter.ToInt16(memoryStream.ToArray(), 0);
            }
            for (int i = 0; i < shorts.Length; i++)
            {
                returnStr += shorts[i].ToString("x4") + " ";
            }
            return returnStr;
        }
        /// <summary>
        /// Byte 1 selects 3 for reads or 16 for writes, and sendmode picks request or response
        /// text. Any other code yields an empty string.
        /// </summary>
        private static string AnalysisWriterLog(byte[] myByte, bool sendmode)
        {
            string returnStr = "";
            if (myByte[1] == 3)
            {
                if (sendmode)
                {
                    string str = GenerateTargetstr(RS232Log.Operation.Fun_3, myByte);
                    returnStr += DateTime.Now.TimeOfDay + "  Read parameters:" + str;
                }
                else
                {
                    returnStr += DateTime.Now.TimeOfDay + "  Receive:" + ResponseBuf(myByte);
                }
            }
            else if (myByte[1] == 16)
            {
                if (sendmode)
                {
                    returnStr += DateTime.Now.TimeOfDay + "  Write parameters:" + GenerateTargetstr(Operation.Fun_10, myByte);
                }
                else
                {
                    returnStr += DateTime.Now.TimeOfDay + "  Receive:";
                }
            }
            return returnStr;
        }
        public static void RS232_Log(byte[] originalBytes, string mode)
        {
        }

        public static void RS232_Log(string originalStr)
        {
        }
        public static void RS232LogText(string originalStr)
        {
            writeToLogFile(originalStr);
        }
    }
}
