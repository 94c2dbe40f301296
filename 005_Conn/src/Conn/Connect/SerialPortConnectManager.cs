/*
 * Drives a serial Modbus link to servo stations through SerialConnect and a SerialPortConfig.
 * AutoConnect scans ports, baud rates and station numbers in the background. Register reads and
 * writes are split into chunks. A logical slave index is mapped to a real station number through
 * the config's StationNo list, which AutoConnect fills and Write can change. Every request goes
 * through SendAsync under one static lock, so exchanges made through any instance of this class
 * run one at a time. Read frames use function 0x03, write frames use 0x10, and PDO frames come
 * from WordsHelper and PdoWriter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.InterfaceLibs.Communication;
using USBConn;

namespace Conn.Connect;

internal class SerialPortConnectManager : IConnManager
{
    /// <summary>
    /// AutoConnect casts this to SerialPortConfig with as, so assigning another config type makes
    /// those casts null.
    /// </summary>
    public BaseConfig ConnectionConfig { get; set; } = new SerialPortConfig();

    public IConnect Connection { get; set; } = new SerialConnect();

    public bool ForceBreak { get; set; } //强行断开

    public SerialPortConnectManager()
    {
    }

    /// <summary>
    /// An exception is logged and reported as false, which lets AutoConnect move on to the next
    /// port and rate.
    /// </summary>
    public bool Connect()
    {
        try
        {
            return Connection.Connect(ConnectionConfig);
        }
        catch (Exception e)
        {
            LogHelper.Error(e);
            return false;
        }
    }

    /// <summary>
    /// Returns at once because the scan runs on a task. setFlag gets false when the task starts and
    /// true when it ends, and ProcessChanged reports progress starting from 0.
    /// </summary>
    public void AutoConnect(byte axisType, Action getInfo, Action<bool> setFlag)
    {
        double curProcess = 0;
        ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(curProcess));
        Task.Factory.StartNew(() =>
          {
              ForceBreak = false;
              setFlag.Invoke(false);
              List<string> ports = USBScanHelper.ScanCom();
              curProcess += 10;
              ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(curProcess));
              // step spreads 40 progress points over one pass of every port and rate, e.g. 2 ports
              // and 4 rates give 5 points per attempt.
              var step = 40f / (ports.Count * ConstValue.LinkedBaudRates.Count);
              // StationNo restarts as a single slot, so index 0 can be mapped to each station
              // tried below.
              int index = 0;
              (ConnectionConfig as SerialPortConfig).StationNo = new List<int>() {0};

              void Scan()
              {
                  // Stations are tried in the order 1, 2, 3, 4, 0, and for each station every baud
                  // rate is tried on every port.
                  foreach (byte sta in new byte[] { 1, 2, 3, 4,0})
                  {
                      foreach (var rate in ConstValue.LinkedBaudRates)
                      {
                          foreach (var item in ports)
                          {
                              // The flag is checked before each attempt, so setting ForceBreak
                              // ends the scan once the current attempt finishes.
                              if (ForceBreak)
                                  return;
                              (ConnectionConfig as SerialPortConfig).PortName = item;
                              (ConnectionConfig as SerialPortConfig).BaudRate = rate;
                              var flag = Connect();
                              curProcess += step;
                              if (flag)
                              {
                                  (ConnectionConfig as SerialPortConfig).StationNo[index] = sta;
                                  // ReadWords maps index through StationNo, so this reads one
                                  // register from the station just stored in slot index.
                                  var res = ReadWords((byte) index, 1, new short[] {0});
                                  if (res == ErrorCode.Success)  //读取到ID 
                                  {
                                      // A successful read confirms the station, and the added
                                      // trailing 0 slot keeps StationNo one entry longer than the
                                      // number of stations found.
                                      index++;
                                      (ConnectionConfig as SerialPortConfig).StationNo.Add(0);
                                  }
                                  ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(10 + curProcess));

                                  // The scan stops at the first station that answers, reporting
                                  // progress 50 and the zero-based axis index.
                                  if (index > 0)
                                  {
                                      ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(50));
                                      ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(index - 1));
                                      return;
                                  }
                              }

                          }
                      }
                  }
              }

              Scan();
              // getInfo runs only when a station was found; otherwise DeviceChanged is raised with
              // null event data.
              if (index > 0)
              {
                  getInfo?.Invoke();
                  ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(100));
              }
              else ServoEvents.DeviceChanged?.Invoke(this, null);

              // Runs after either outcome, unless an exception escapes the task.
              setFlag.Invoke(true);
          });
    }

    public void DisConnect()
    {
        Connection.Disconnect();
        // Progress jumps to 100 once the link is closed.
        ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(100));
    }

    public ErrorCode ReadWords(byte slaveAdd, ushort address, short[] result)
    {
        using var ms = new MemoryStream();
        // Reads are split into chunks of len registers. E.g. 130 words with len 125 give times 1:
        // chunk 0 reads 125 words at address, and chunk 1 reads the remaining 5 at address + 125.
        int len = result.Length.CalcReadFitLength();
        // A slave index inside StationNo is replaced by the stored station number; any other value
        // is sent as the station number itself.
        var staNo = slaveAdd >= 0 && slaveAdd < ConnectionConfig.StationNo.Count
            ? (byte) ConnectionConfig.StationNo[slaveAdd]
            : slaveAdd;
        int times = (result.Length - 1) / len;
        for (int i = 0; i <= times; i++)
        {
            ErrorCode tmp;
            // The last chunk takes the remainder, which may be shorter than len.
            if (i == (result.Length - 1) / len)
            {
                var tmpLen = result.Length - len * i;
                short[] tmpResult = new short[tmpLen];
                tmp = InternalReadWords(staNo, (ushort) (address + i * len), tmpResult);
                // Chunks are collected in ms in order, and result is only overwritten at the end,
                // after every chunk has succeeded.
                ms.Write(tmpResult.ShortArrayToByteArray(), 0, tmpLen * 2);
            }
            else
            {
                short[] tmpResult = new short[len];
                tmp = InternalReadWords(staNo, (ushort) (address + i * len), tmpResult);
                ms.Write(tmpResult.ShortArrayToByteArray(), 0, len * 2);
            }

            // Progress is reported only for reads of more than one chunk; e.g. times 4 gives 1,
            // 26, 51 and so on, and the +1 keeps the first value above zero.
            if (times != 0)
            {
                var process = i * (100 / (double) times) + 1; //防止取整为0
                ServoEvents.ProcessChanged?.Invoke(null, new IntEventArgs(process));
            }

            // The progress event for a failed chunk is raised before this check, and the first
            // failure ends the read with its code.
            if (tmp != ErrorCode.Success)
            {
                LogHelper.Info($"restmp error : {tmp}");
                return tmp;
            }
        }

        Array.Copy(ms.ToArray().ByteArrayToShortArray(), result, result.Length);
        return ErrorCode.Success;
    }

    /// <summary>
    /// One request and response for a single chunk: build the 0x03 frame, exchange it, then decode
    /// it into result.
    /// </summary>
    private ErrorCode InternalReadWords(byte staNo, ushort address, short[] result)
    {
        //Modbus请求
        var sbuf = HandleRequestBuffer(staNo, address, (ushort)result.Length);
        //发送接收
        var rbuf = SendAsync(CommProtocol.Modbus, sbuf, sbuf.CalcNumToReceive(),false, out var error);
        // A failed exchange returns its code without decoding the buffer.
        if (error != ErrorCode.Success)
            return error;
        //处理
        return HandleResponseBuffer(rbuf, result);
    }
    /// <summary>
    /// Checks the reply against function 0x03, then takes buf[2] data bytes starting at offset 3
    /// and turns each pair of bytes into one short.
    /// </summary>
    private ErrorCode HandleResponseBuffer(byte[] buf, short[] result)
    {
        var errCode = ErrorCode.Success;
        try
        {
            errCode = buf.CheckData(CommProtocol.Modbus, 0x03);
            if (errCode != ErrorCode.Success)
                return errCode;
            // buf[2] is the reply's byte count; e.g. a value of 4 covers two registers, copied
            // from buf[3] through buf[6].
            using var stream = new MemoryStream(buf[2]);
            for (int i = 0; i < buf[2]; i++)
                stream.WriteByte(buf[i + 3]);
            var tmpBuf = stream.ToArray();
            for (int i = 0; i < result.Length; i++)
            {
                // Each pass rewinds the stream and overwrites its first two bytes, so the first
                // two bytes of ToArray() hold the current pair.
                stream.Flush();
                stream.Position = 0;
                stream.WriteByte(tmpBuf[i * 2]);
                stream.WriteByte(tmpBuf[i * 2 + 1]);
                result[i] = BitConverter.ToInt16(stream.ToArray(), 0);
            }
        }
        catch
        {
            // Any exception, such as a reply shorter than its byte count, is logged and rethrown
            // to the caller of ReadWords.
            LogHelper.Error($"ERR:{errCode}, read reg count:{result.Length}, {buf} receive");
            throw;
        }

        return errCode;
    }
    /// <summary>
    /// Write replies are only checked for function 0x10, and no data is read from them.
    /// </summary>
    private ErrorCode ResponseWriteBuffer(byte[] buf)
    {
        return buf.CheckData(CommProtocol.Modbus, 0x10);
    }

    #region ModBus读取
    /// <summary>
    /// 处理发送ModRdu
    /// </summary>
    /// <param name="staNo"></param>
    /// <param name="addresss"></param>
    /// <param name="count">16bit的个数，范围为1-0x7D</param>
    /// <returns></returns>
    private byte[] HandleRequestBuffer(byte staNo, ushort addresss, ushort count)
    {
        // The frame is the station, 0x03, the address, the count, and then a CRC over those 6
        // bytes appended as crcH then crcL, 8 bytes in all.
        using var ms = new MemoryStream(8);
        ms.WriteByte(staNo);
        ms.WriteByte(0x03); //读取Holding寄存器
                            //地址
        ms.Write(addresss.UshortToByteArray(), 0, 2);
        //个数
        ms.Write(count.UshortToByteArray(), 0, 2);
        //CRC
        CRCHelper.CalcCrc(ms.ToArray(), 6, out var crcH, out var crcL);
        ms.WriteByte(crcH);
        ms.WriteByte(crcL);

        var buf = ms.ToArray();
        ms.Close();
        return buf;
    }
    #endregion
    #region ModbusRTU写操作
    /// <summary>
    /// Writes one chunk and expects an 8-byte reply.
    /// </summary>
    private ErrorCode InternalWriteWords(byte staNo, ushort address, short[] result)
    {
        var sbuf = RequestWriteBuffer(staNo, address, result);
        var rbuf = SendAsync(CommProtocol.Modbus, sbuf, 8,false, out var error);
        // Writes to 11522 report Success whatever the exchange returned.
        if (address == 11522)
        {
            return ErrorCode.Success;
        }
        if (error != ErrorCode.Success)
        {
            LogHelper.Debug("write fail");
            return error;
        }
        // After a successful exchange for 8453, the thread waits 10 ms before the reply is
        // checked.
        if(address == 8453)
            Thread.Sleep(10);
        return ResponseWriteBuffer(rbuf);
    }

    private byte[] RequestWriteBuffer(byte staNo, ushort addresss, short[] val)
    {
        // The frame is the station, 0x10, the start address, the register count, the byte count
        // and the values, then a CRC over all earlier bytes.
        using var ms = new MemoryStream(7 + val.Length * 2);
        ms.WriteByte(staNo);
        ms.WriteByte(0x10); //写多个Holding寄存器
        //参数起始地址
        ms.Write(addresss.UshortToByteArray(), 0, 2);
        //寄存器个数
        ms.Write(((ushort) val.Length).UshortToByteArray(), 0, 2);
        //字节数
        ms.WriteByte((byte) (val.Length * 2));
        //数值
        for (int i = 0; i < val.Length; i++)
        {
            // GetBytes uses host byte order, so on a little-endian host buf[1] is the high byte
            // and each value is sent high byte first.
            var buf = BitConverter.GetBytes(val[i]);
            ms.WriteByte(buf[1]);
            ms.WriteByte(buf[0]);
        }

        var tmp = ms.ToArray();
        CRCHelper.CalcCrc(tmp, tmp.Length, out var crcH, out var crcL);
        ms.WriteByte(crcH);
        ms.WriteByte(crcL);

        var buf1 = ms.ToArray();
        ms.Close();
        return buf1;
    }
    #endregion

    #region Helper
    /// <summary>
    /// 发送
    /// </summary>
    /// <param name="protocol"></param>
    /// <param name="sbuf"></param>
    /// <param name="s">接收的缓存大小</param>
    /// <param name="isPDO"></param>
    /// <param name="errCode"></param>
    /// <returns></returns>
    private byte[] SendAsync(CommProtocol protocol, byte[] sbuf, int s, bool isPDO, out ErrorCode errCode)
    {
        // Runs synchronously under the static lock: it sends, receives into rbuf, and checks the
        // reply against the request's function code in sbuf[1].
        int n = 0;
        var rbuf = new byte[s];
        errCode = ErrorCode.Success;
        try
        {
            lock (_obj)
            {
                // Retries up to RetryNum times while Send succeeds. A PDO request adds RetryNum to
                // n, so it gets a single attempt.
                while (n < ConstValue.RetryNum && Connection.Send(sbuf, 0, sbuf.Length))
                {
                    // Receive takes rbuf by ref, so it may replace the array that was sized from
                    // s.
                    Connection.Receive(ref rbuf);
                    errCode = rbuf.CheckData(protocol, sbuf[1]);
                    if (errCode == ErrorCode.Success)
                        break;
                    // Waits 10 ms before resending after a bad reply.
                    Thread.Sleep(10); //请求太快了
                    n += isPDO ? ConstValue.RetryNum : 1;
                }
                // A 2 ms pause after every exchange, still inside the lock, spaces out consecutive
                // requests.
                Thread.Sleep(2);
            }
        }
        catch (Exception)
        {
            // An exception yields an empty buffer instead of propagating.
            Array.Resize(ref rbuf, 0);
        }
        return rbuf;
    }
    /// <summary>
    /// Static, so every instance of this class shares the same lock.
    /// </summary>
    private static readonly object _obj = new();
    #endregion
    #region PDO

    /// <summary>
    /// Uses the same mapping as ReadWords but only below Count - 1, so an index equal to Count - 1
    /// is sent as a raw station number.
    /// </summary>
    public ErrorCode ReadPdo(byte slaveAdd, uint address, byte type, out short[] result)
    {
        //请求
       
       var staNo = slaveAdd >= 0 && slaveAdd < ConnectionConfig.StationNo.Count - 1
            ? (byte) ConnectionConfig.StationNo[slaveAdd]
            : slaveAdd;
       var sbuf = WordsHelper.RequestPdoBuffer(staNo, address, type);
        // PDO replies are read into 13 bytes with a single attempt.
        var rbuf = SendAsync(CommProtocol.PDO, sbuf, 4 * 3 + 1,true, out var error);
        if (error != ErrorCode.Success)
        {
            // A failed exchange leaves result as an empty array rather than null.
            result = Array.Empty<short>();
            return error;
        }
        //解析
        return WordsHelper.ResponsePdoBuffer(rbuf, type, out result);
    }

    public ErrorCode WritePdo(byte slaveAdd, uint address, byte type, uint value)
    {
        //请求
        var staNo = slaveAdd >= 0 && slaveAdd < ConnectionConfig.StationNo.Count - 1
            ? (byte) ConnectionConfig.StationNo[slaveAdd]
            : slaveAdd;
        // Frames come from PdoWriter and use the same 13-byte, single-attempt exchange as ReadPdo.
        var sbuf = PdoWriter.Request_Buffer(staNo, address, type, value);
        var rbuf = SendAsync(CommProtocol.PDO, sbuf, 4 * 3 + 1,true, out var error);
        if (error != ErrorCode.Success)
            return error;
        //解析
        return PdoWriter.Response_Buffer(rbuf);
    }
    #endregion

    public ErrorCode Write(byte slaveAdd, ushort address, short[] vals)
    {
        ErrorCode errorCode;
        var staNo = slaveAdd >= 0 && slaveAdd < ConnectionConfig.StationNo.Count
            ? (byte) ConnectionConfig.StationNo[slaveAdd]
            : slaveAdd;
        // Uses the same chunking as ReadWords: e.g. 10 values with len 4 give times 2, with chunks
        // of 4, 4 and 2 written at address, address + 4 and address + 8.
        int len = vals.Length.CalcWriteFitLength();
        int times = (vals.Length - 1) / len;
        //按len分段写
        for (int i = 0; i <= times; i++)
        {
            if (i == (vals.Length - 1) / len)
            {
                //最后一段
                var tmpLen = vals.Length - len * i;
                int tmpAddress = i * len;
                short[] tmpVals = new short[tmpLen];
                Array.Copy(vals, tmpAddress, tmpVals, 0, tmpVals.Length);
                //写
                errorCode = InternalWriteWords(staNo, (ushort)(address + tmpAddress), tmpVals);
            }
            else
            {
                short[] tmpVals = new short[len];
                int tmpAddress = i * len;
                Array.Copy(vals, tmpAddress, tmpVals, 0, len);
                //写
                errorCode = InternalWriteWords(staNo, (ushort)(address + tmpAddress), tmpVals);
            }

            // The first failed chunk stops the write, and chunks written before it stay written.
            if (errorCode != ErrorCode.Success)
                return errorCode;
            // After a successful write to 1802, vals[0] becomes the stored station number for
            // slaveAdd, so later calls with that index address the new value. Remaining chunks of
            // this call still use the staNo computed above.
            if (address == 1802 && vals.Length > 0 && slaveAdd < ConnectionConfig.StationNo.Count)
            {
                ConnectionConfig.StationNo[slaveAdd] = vals[0];
            }
        }
        return ErrorCode.Success;
    }
    public void CloseForm()
    {
        // Closes the link without the progress event that DisConnect raises.
        Connection?.Disconnect();
    }
}
