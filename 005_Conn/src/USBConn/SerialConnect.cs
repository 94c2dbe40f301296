/*
 * Implements IConnect over a System.IO.Ports serial port, collecting received bytes into a
 * concurrent queue by polling rather than through a DataReceived event. Connect reuses the
 * existing port when the config matches and rebuilds it otherwise. Send clears the driver buffers
 * and the queue before writing. The Receive methods then poll the port until the wanted byte count
 * arrives or the port's read timeout ends.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.InterfaceLibs.Communication;
using Error = Servo.BaseTool.Enum.ErrorCode;
namespace USBConn
{
    /// <summary>
    /// 串口通信基础类
    /// </summary>
    public class SerialConnect : IConnect
    {
        SerialPort _serialPort;     // 通讯串口
        SerialPortConfig _config;    // 串口配置
        /// <summary>
        /// Counts consecutive receives that returned no bytes; any non-empty receive resets it.
        /// </summary>
        int _errTimes = 0;  // 出错次数

        public bool IsConnected => _serialPort != null && _serialPort.IsOpen;

        public IConnConfig Config => _config;

        public void Close()
        {
            Disconnect();
            if (_serialPort != null)
            {
                _serialPort.Dispose();
                _serialPort = null;
            }
        }

        public bool Connect()
        {
            return Connect(_config);
        }

        public bool Connect(IConnConfig config)
        {
            if (config == null) return false;
            if (!(config is SerialPortConfig serialPortConfig)) return false;
            _config = serialPortConfig;
            // With an unchanged config the existing port is reopened if needed instead of rebuilt.
            if (CompareConfig(serialPortConfig))
            {
                if (!_serialPort.IsOpen)
                {
                    try { _serialPort.Open(); }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        return false;
                    }
                }
                return _serialPort.IsOpen;
            }
            // Any config difference closes the old port first. A null or empty PortName then
            // returns false with no port left.
            Close();
            if (string.IsNullOrEmpty(serialPortConfig.PortName))
                return false;
            _serialPort = new SerialPort()
            {
                // 获取串口配置，没有则为默认配置
                PortName = serialPortConfig.PortName,
                BaudRate = serialPortConfig.BaudRate,
                DataBits = serialPortConfig.DataBits,
                StopBits = serialPortConfig.StopBits,
                Parity = serialPortConfig.Parity,
                ReadTimeout = serialPortConfig.ReadTimeout,
                WriteTimeout = serialPortConfig.WriteTimeout,
                ReadBufferSize = ConstValue.SerialBufferSize,
                WriteBufferSize = ConstValue.SerialBufferSize,
            };
            _serialPort.ReceivedBytesThreshold = 1;
            _serialPort.PinChanged += _serialPort_PinChanged;

            // 打开串口
            try
            {
                _serialPort.Open();
                LogHelper.Info("Connect");
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
            return _serialPort.IsOpen;
        }

        private void _serialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            var _evErtType = e.EventType;
        }

        public void Disconnect()
        {
            LogHelper.Info("DisConnect");
            if (_serialPort == null) return;

            if (_serialPort.IsOpen)
            {
                // RTS is dropped before closing so the line is left deasserted; a pseudo-terminal
                // has no RTS line and refuses it.
                try { _serialPort.RtsEnable = false; } catch (System.IO.IOException) { }
                _serialPort.Close();
            }
            // Cleared whether or not the port was open, so IsConnected turns false and a later
            // Connect builds a new port.
            _serialPort = null;

        }

        /// <summary>
        /// Parity is part of the comparison, so a config that changes only parity rebuilds the
        /// port.
        /// </summary>
        private bool CompareConfig(SerialPortConfig config)
        {
            if (config == null) return false;
            if (_serialPort == null) return false;
            return _serialPort.DataBits == config.DataBits
                && _serialPort.ReadTimeout == config.ReadTimeout
                && _serialPort.BaudRate == config.BaudRate
                && _serialPort.StopBits == config.StopBits
                && _serialPort.PortName == config.PortName
                && _serialPort.Parity == config.Parity
                && _serialPort.WriteTimeout == config.WriteTimeout;
        }

        internal static string Tr(Error err)
        {
            // Looks up the localized text for an error by the enum member's name.
            return LanguageManager.Instance.GetResoucesString(err.ToString());
        }

        #region 接收字节

        /// <summary>
        /// Shared between polling and the receive methods. Send clears it so stale bytes never come
        /// before a reply.
        /// </summary>
        ConcurrentQueue<byte> _receiveBytes = new ConcurrentQueue<byte>();
        private void HandlingPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort port = sender as SerialPort;
            if (port == null || !port.IsOpen)
                return;
            // Reads whatever the driver holds, enqueues it byte by byte, and repeats while more
            // has arrived. Only sender is used, which lets the receive methods call this directly
            // with a null e.
            do
            {
                // 读取缓冲区大小的数据
                byte[] data = new byte[port.BytesToRead];
                int length = port.Read(data, 0, data.Length);
                // A zero-length read jumps to the while condition, so the loop ends once
                // BytesToRead is 0.
                if (length <= 0)
                    continue;
                for (int i = 0, j = data.Length; i < length; i++)
                {
                    _receiveBytes.Enqueue(data[i]);
                }
            }
            while (port.BytesToRead > 0);
        }

        /// <summary>
        /// Drains the driver buffer into the queue when the queue is empty, then asks for exactly
        /// the bytes queued.
        /// </summary>
        public byte[] ReceiveAll()
        {
            if (_receiveBytes.IsEmpty && IsConnected)
                HandlingPort_DataReceived(_serialPort, null);
            // Size is taken from the queue count at this moment, so bytes arriving later are left
            // for the next call. An empty queue yields an empty array and increments _errTimes.
            byte[] bytes = new byte[_receiveBytes.Count];
            ReceiveBytes(ref bytes);
            return bytes;
        }

        public byte[] Receive(int length)
        {
            if (length <= 0)
                return Array.Empty<byte>();

            byte[] bytes = new byte[length];
            ReceiveBytes(ref bytes);
            return bytes;
        }

        public void Receive(ref byte[] bytes)
        {
            if (bytes is null || bytes.Length == 0)
                return;
            ReceiveBytes(ref bytes);
        }

        private void ReceiveBytes(ref byte[] bytes)
        {
            // The wait budget is the port's ReadTimeout in milliseconds, or 100 ms when there is
            // no port. A ReadTimeout of -1 (SerialPort.InfiniteTimeout) means no polling at all.
            int timeOut = _serialPort?.ReadTimeout ?? 100;
            DateTime start = DateTime.Now;

            // Polls every millisecond until enough bytes are queued. Example: asking for 13 bytes
            // when 9 arrive before the timeout fills bytes[0..8] and leaves bytes[9..12] as they
            // were.
            while (_receiveBytes.Count < bytes.Length
                && (DateTime.Now - start).TotalMilliseconds < timeOut)  // 应收集到长度，或者超时
            {
                System.Threading.Thread.Sleep(1);
                HandlingPort_DataReceived(_serialPort, null);
            }

            int len = Math.Min(bytes.Length, _receiveBytes.Count);
            if (len == 0)
            {
                _errTimes++;
            }
            else
            {
                _errTimes = 0;
            }
            for (int i = 0; i < len; i++)
            {
                _receiveBytes.TryDequeue(out bytes[i]);
            }
        }

        #endregion

        #region 发送字节
        public bool Send(byte[] message)
        {
            return Send(message, 0, message?.Length ?? 0);
        }

        public bool Send(byte[] message, int offset, int count)
        {
            if (!IsConnected)
                return false;
            if (message is null || message.Length == 0)
                return false;
            // An offset plus count beyond the array rejects the send before any buffer is cleared.
            if (offset + count > message.Length)
                return false;

            // Discards both driver buffers and the queue so the next Receive sees only bytes
            // arriving after this write.
            _serialPort.DiscardInBuffer();
            _serialPort.DiscardOutBuffer();
            _receiveBytes.Clear();
            // Returns true once Write returns, without waiting for a reply. SerialPort.Write can
            // throw, for example TimeoutException after WriteTimeout, and that exception is not
            // caught here.
            _serialPort.Write(message, offset, count);
            return true;
        }

        #endregion

    }

}
