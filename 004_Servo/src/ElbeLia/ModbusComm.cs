/*
 * Runs a Modbus RTU master over one shared serial port. Callers pass a start address and an array,
 * and the public read and write methods split it into chunks that each fit one frame. For each
 * chunk a reader or writer helper builds the request frame, and SandR sends it, reads a reply of
 * the length that helper predicts, and checks it. Init must run first to store and open the port.
 * The port, station number, retry count, CRC switch and frame limit are all static and shared by
 * every caller. One lock around each send-and-receive keeps transfers apart, and SandR retries
 * timeouts and bad replies before turning the last reply into an exception.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using CommonLib;
using System.Security.Cryptography.X509Certificates;

namespace ElbeLia
{
    public class ModbusComm
    {
        //重试次数
        public static int RetryNum = 3;

        //根据类型设置是否进行回复CRC校验
        public static bool IscheckCRC = true;

        //串口定义
        private static SerialPort m_sp;

        /// <summary>
        /// Thrown by SandR when the attempts run out and the last reply was classified as anything
        /// other than CrcError or TimeOut.
        /// </summary>
        public class IllegalException : Exception
        {
            public IllegalException() { }
        }
        public class CahnnelConfigException : Exception
        {
            public CahnnelConfigException() { }
        }
        /// <summary>
        /// Result of checking a reply; Success is the default value 0. The three Illegal values
        /// come from a Modbus exception code, CrcError from a CRC mismatch, and TimeOut from a
        /// reply under 3 bytes or exception code 4.
        /// </summary>
        public enum ErrorCode
        {
            Success,
            IllegalFunction,
            IllegalAddress,
            IllegalData,
            TimeOut,
            CrcError,
        }

        #region 声明及初始化

        //添加线程锁
        private static object locker = new object();
        //通讯站号
        public static byte ZH = 1;
        //消息限制长度 通讯总字数
        public static int FitLength = 100;

        #endregion



        /// <summary>
        /// 错误分析
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static ErrorCode ErrorType(byte b)
        {
            // Maps the code byte of a Modbus exception reply. Code 4 is reported as TimeOut, so
            // SandR treats it like a lost reply; any unknown code becomes IllegalData.
            switch (b)
            {
                case 0x1:
                    return ErrorCode.IllegalFunction;
                case 0x2:
                    return ErrorCode.IllegalAddress;
                case 0x3:
                    return ErrorCode.IllegalData;
                case 0x4:
                    return ErrorCode.TimeOut;
                default:
                    return ErrorCode.IllegalData;
            }
        }

        #region 客户端通信

        /// <summary>
        /// Stores the port and opens it with the settings it already has; call once before any
        /// transfer, since opening a SerialPort that is already open throws
        /// InvalidOperationException.
        /// </summary>
        public static void Init(SerialPort sp)
        {
            m_sp = sp;
            m_sp.Open();
        }

        /// <summary>
        /// Recomputes the CRC over every byte except the last two and compares it with them; on the
        /// wire the low byte comes first, then the high byte.
        /// </summary>
        private static ErrorCode CheckCrc(byte[] buf)
        {
            if (buf.Length < 3)
            {
                return ErrorCode.CrcError;
            }
            byte crc_H, crc_L;
            Utility.CalcCrc(buf, buf.Length - 2, out crc_L, out crc_H);
            if (crc_H != buf[buf.Length - 1] || crc_L != buf[buf.Length - 2])
            {
                return ErrorCode.CrcError;
            }
            return ErrorCode.Success;
        }

        /// <summary>
        /// Under 3 bytes means nothing usable arrived (TimeOut). A function byte equal to the
        /// request's function plus 0x80 marks a Modbus exception reply whose third byte is the
        /// code, e.g. 0x81 then 0x02 for a coil read gives IllegalAddress. Any other reply is
        /// judged by its CRC.
        /// </summary>
        public static ErrorCode CheckData(byte[] buf, byte funcode)
        {
            if (buf.Length < 3)
            {
                return ErrorCode.TimeOut;
            }
            //功能码|0x80
            if (buf[1] == 0x80 + funcode)
            {
                return ErrorType(buf[2]);
            }
            return CheckCrc(buf);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="sbuf"></param>
        private static void SendData(byte[] sbuf)
        {
            if (m_sp == null) return;
            try
            {
                // Drops bytes left over from an earlier or aborted exchange, so the next read
                // starts at this reply's first byte.
                m_sp.DiscardInBuffer();
                m_sp.DiscardOutBuffer();

                m_sp.Write(sbuf, 0, sbuf.Length);
                #region 数据log
                Servo.RS232Log.RS232_Log(sbuf, "send");
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 接收返回数据
        /// </summary>
        /// <param name="num">接收的字个数</param>
        /// <param name="sendbuf">发送的数据</param>
        /// <param name="res">接收到的数据</param>
        public static void ReciveData(int num, byte[] sendbuf, out byte[] res)
        {
            // The out array is assigned before reading, so if a read throws, the caller's variable
            // already holds this partly filled buffer.
            res = new byte[num];
            if (m_sp == null) return;
            int index = 0;
            try
            {
                // SerialPort.Read may return fewer bytes than asked, so it is called until exactly
                // num bytes have arrived; it throws TimeoutException when ReadTimeout passes with
                // nothing to read, which SandR catches to retry.
                while (num != 0)
                {
                    //读串口返回总字数
                    int rc = m_sp.Read(res, index, num);
                    index += rc;
                    num -= rc;
                }
            }
            catch (Exception err)
            {
                // On an index error the request, the bytes received so far and the count still
                // missing are logged before rethrowing.
                if (err is IndexOutOfRangeException)
                {
                    Servo.RS232Log.IsPrint = true;
                    Servo.RS232Log.RS232LogText(string.Join(" ", Array.ConvertAll(sendbuf, v => v.ToString("X2"))));
                    Servo.RS232Log.RS232LogText(string.Join(" ", Array.ConvertAll(res, v => v.ToString("X2"))));
                    Servo.RS232Log.RS232LogText(num.ToString());
                    throw;
                }
                throw;
            }
        }

        //发送数据接受数据
        private static byte[] SandR(byte[] sbuf, int s)
        {
            // Sends sbuf and expects exactly s bytes back, s being computed by the frame builder
            // from the request. A reply that passes CheckData is returned at once, and when
            // IscheckCRC is false any reply is. A timeout or failed check starts the next attempt,
            // while any other exception is logged and rethrown without retrying. res1 stays 1 byte
            // long only if no attempt runs.
            byte[] res1 = new byte[1];
            for (int i = 0; i < RetryNum; i++)
            {
                lock (locker)
                {

                    try
                    {
                        SendData(sbuf);
                        ReciveData(s, sbuf, out res1);

                        #region 数据log
                        Servo.RS232Log.RS232_Log(res1, "receive");
                        #endregion

                        #region 数据检测
                        if (IscheckCRC == false)
                        {

                            Servo.RS232Log.RS232_Log("do not check crc!");
                            return res1;
                        }
                        // sbuf[1] is the request's function code, needed to recognise an exception
                        // reply.
                        ErrorCode c = CheckData(res1, sbuf[1]);
                        if (c == ErrorCode.Success)
                        {
                            return res1;
                        }
                        #endregion

                    }
                    catch (TimeoutException)
                    {

                        #region 数据log
                        Servo.RS232Log.RS232_Log("Timeout!");
                        #endregion

                        continue;
                    }
                    catch (IllegalException)
                    {

                        #region 数据log
                        Servo.RS232Log.RS232_Log("IllegalException!");
                        #endregion

                        throw;

                    }
                    catch (Exception err)
                    {

                        #region 数据log
                        Servo.RS232Log.RS232_Log(err.Message + "\n" + err.StackTrace);
                        #endregion

                        throw;
                    }

                }
            }
            #region 数据检测
            {
                // After the last attempt the last reply decides the exception. A CRC error, a
                // reply under 3 bytes or exception code 4 raise TimeoutException; other exception
                // codes raise IllegalException. A timed-out attempt leaves its partly filled
                // buffer here, judged like any other reply. Callers see these exceptions rather
                // than an ErrorCode.
                ErrorCode c = CheckData(res1, sbuf[1]);
                switch (c)
                {
                    case ErrorCode.CrcError:

                        throw new TimeoutException();
                    case ErrorCode.TimeOut:

                        throw new TimeoutException();
                    default:

                        throw new IllegalException();
                }
            }
            #endregion
        }

        /// <summary>
        /// 读线圈
        /// </summary>
        /// <param name="address"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static ErrorCode ReadBits(ushort address, bool[] result)
        {
            // Chunks hold BitsReader.CalcFitLength() coils, the last taking the remainder. With
            // FitLength 100 (760 coils) and 1000 coils, (1000 - 1) / 760 = 1, so 760 coils are
            // read at address and 240 at address + 760. An empty array still makes one pass, since
            // -1 / 760 truncates to 0, and sends a count of 0. Start addresses past 65535 wrap
            // through the ushort cast.
            for (int i = 0; i <= (result.Length - 1) / BitsReader.CalcFitLength(); i++)
            {
                ErrorCode tmp;
                int le = BitsReader.CalcFitLength();
                if (i == (result.Length - 1) / BitsReader.CalcFitLength())
                {
                    int newlenth = result.Length - le * i;
                    bool[] re = new bool[newlenth];
                    int newadd = i * le;
                    tmp = ReadBits_Core((ushort)(address + newadd), re);
                    // The copy runs before the error check, so when Response_Buffer reports an
                    // error the failed chunk's slots are overwritten with false; earlier chunks
                    // keep their values.
                    Array.Copy(re, 0, result, newadd, newlenth);
                }
                else
                {
                    bool[] re = new bool[le];
                    int newadd = i * le;
                    tmp = ReadBits_Core((ushort)(address + newadd), re);
                    Array.Copy(re, 0, result, newadd, le);
                }
                if (tmp != ErrorCode.Success) { return tmp; }
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// Sends one frame whose coil count is the array length, so the array must fit one reply;
        /// exceptions from SandR pass straight to the caller.
        /// </summary>
        public static ErrorCode ReadBits_Core(ushort address, bool[] result)
        {
            byte[] buf = BitsReader.Request_Buffer(address, (ushort)result.Length);
            byte[] recvData = SandR(buf, BitsReader.CalcNumToReceive(buf));
            return BitsReader.Response_Buffer(recvData, result);
        }

        /// <summary>
        /// Writes one coil with the multiple-coil request (function 15) and a count of 1. The whole
        /// body sits inside the try, so every exception, including SandR's TimeoutException and
        /// IllegalException, is returned as ErrorCode.TimeOut.
        /// </summary>
        public static ErrorCode WriteBit(ushort address, bool onoff)
        {
            try
            {
                bool[] val = new bool[1];
                if (onoff == true) { val[0] = true; }
                else { val[0] = false; }
                lock (locker)
                {
                    byte[] buf = BitsWriter.Request_Buffer(address, 1, val);
                    byte[] recvData = SandR(buf, BitsWriter.CalcNumToReceive(buf));
                    return BitsWriter.Response_Buffer(recvData);
                }
            }
            catch (Exception)
            {
                return ErrorCode.TimeOut;
            }
        }
        /// <summary>
        /// 写线圈
        /// </summary>
        /// <param name="address"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static ErrorCode WriteBits(ushort address, bool[] val)
        {
            // Chunks hold 1968 coils, the last taking the remainder; 2000 coils give (2000 - 1) /
            // 1968 = 1, so 1968 are written at address and 32 at address + 1968. The loop stops at
            // the first failed chunk, and earlier chunks stay written.
            for (int i = 0; i <= (val.Length - 1) / BitsWriter.CalcFitLength(); i++)
            {
                ErrorCode tmp;
                if (i == (val.Length - 1) / BitsWriter.CalcFitLength())
                {
                    int newlenth = val.Length - BitsWriter.CalcFitLength() * i;
                    bool[] result = new bool[newlenth];
                    int newadd = i * BitsWriter.CalcFitLength();
                    Array.Copy(val, newadd, result, 0, result.Length);
                    tmp = WriteBits_Core((ushort)(address + newadd), result);
                }
                else
                {
                    bool[] result = new bool[BitsWriter.CalcFitLength()];
                    int newadd = i * BitsWriter.CalcFitLength();
                    Array.Copy(val, newadd, result, 0, result.Length);
                    tmp = WriteBits_Core((ushort)(address + newadd), result);
                }
                if (tmp != ErrorCode.Success) { return tmp; }
            }

            return ErrorCode.Success;
        }

        private static ErrorCode WriteBits_Core(ushort address, bool[] val)
        {
            byte[] buf = BitsWriter.Request_Buffer(address, (ushort)val.Length, val);
            byte[] initString = SandR(buf, BitsWriter.CalcNumToReceive(buf));
            return BitsWriter.Response_Buffer(initString);
        }

        /// <summary>
        /// 读寄存器
        /// </summary>
        /// <param name="address"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static ErrorCode ReadWords(ushort address, short[] result, Action<int> progress = null)
        {
            // Chunk replies are collected in a MemoryStream and copied into result only after
            // every chunk succeeds, so an error return leaves result untouched.
            MemoryStream ms = new MemoryStream();

            int le = ModBusComm.WordsReader.CalcFitLength();
            int rd_cnt = (result.Length - 1) / le;
            for (int i = 0; i <= rd_cnt; i++)
            {
                ErrorCode tmp;
                if (i == (result.Length - 1) / le)
                {
                    int newlenth = result.Length - le * i;
                    short[] re = new short[newlenth];
                    tmp = ReadWords_Core((ushort)(address + i * le), re);
                    ms.Write(Utility.ShortArrayToByteArray(re), 0, newlenth * 2);
                }
                else
                {
                    short[] re = new short[le];
                    tmp = ReadWords_Core((ushort)(address + i * le), re);
                    ms.Write(Utility.ShortArrayToByteArray(re), 0, le * 2);
                }

                if (progress != null)
                {
                    // Reports i * 100 / rd_cnt, with the last chunk forced to 100: rd_cnt 3 gives
                    // 0, 33, 66, 100, and a single chunk reports only 100, which also avoids
                    // dividing by zero. Progress is reported before the chunk's result is checked.
                    if (i == rd_cnt) { progress.Invoke(100); }
                    else { progress.Invoke(i * 100 / rd_cnt); }
                }

                if (tmp != ErrorCode.Success) { return tmp; }

            }


            // Each chunk was written at 2 bytes per register, so converting back gives
            // result.Length values in read order.
            short[] Values = Utility.ByteArrayToShortArray(ms.ToArray());
            Array.Copy(Values, result, result.Length);

            return ErrorCode.Success;
        }

        private static ErrorCode ReadWords_Core(ushort address, short[] result)
        {
            byte[] buf = ModBusComm.WordsReader.Request_Buffer(address, (ushort)result.Length);
            byte[] recvData = SandR(buf, ModBusComm.WordsReader.CalcNumToReceive(buf));
            return ModBusComm.WordsReader.Response_Buffer(recvData, result);
        }

        /// <summary>
        /// Uses the same chunking as WriteBits, with the chunk size from
        /// WordsWriter.CalcFitLength(); it stops at the first failed chunk.
        /// </summary>
        public static ErrorCode WriteWords(ushort address, short[] result)
        {

            new MemoryStream();
            for (int i = 0; i <= (result.Length - 1) / ModBusComm.WordsWriter.CalcFitLength(); i++)
            {
                ErrorCode tmp;
                if (i == (result.Length - 1) / ModBusComm.WordsWriter.CalcFitLength())
                {
                    int newlenth = result.Length - ModBusComm.WordsWriter.CalcFitLength() * i;
                    int newadd = i * ModBusComm.WordsWriter.CalcFitLength();
                    short[] re = new short[newlenth];
                    Array.Copy(result, newadd, re, 0, re.Length);
                    tmp = WriteWords_Core((ushort)(address + newadd), re, newlenth);
                }
                else
                {
                    short[] re = new short[ModBusComm.WordsWriter.CalcFitLength()];
                    int newadd = i * ModBusComm.WordsWriter.CalcFitLength();
                    Array.Copy(result, newadd, re, 0, ModBusComm.WordsWriter.CalcFitLength());
                    tmp = WriteWords_Core((ushort)(address + newadd), re, ModBusComm.WordsWriter.CalcFitLength());
                }
                if (tmp != ErrorCode.Success) { return tmp; }
            }

            return ErrorCode.Success;
        }

        private static ErrorCode WriteWords_Core(ushort address, short[] result, int num)
        {
            byte[] buf = ModBusComm.WordsWriter.Request_Buffer(address, (ushort)result.Length, result);
            byte[] recvData = SandR(buf, ModBusComm.WordsWriter.CalcNumToReceive(buf));
            return ModBusComm.WordsWriter.Response_Buffer(recvData);
        }
        #endregion
    }
}
