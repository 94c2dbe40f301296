/*
 * Presents one connection API over two transport managers: a serial-port one, and an EtherCAT one
 * reached through SDO calls. The ConnectionType setter swaps the active IConnManager together with
 * its IConnect and its config. Every connect, read, write and close call is forwarded to whichever
 * manager is active, and word reads and writes are also written to the debug log.
 */
using USBConn;
using Conn.Connect;
using Conn.Config;
using Servo.BaseTool.Enum;
using Servo.InterfaceLibs.Communication;
using System;

namespace Conn
{
    public class ConnManager
    {
        /// <summary>
        /// Active transport. The Connection and ConnectionConfig properties below read and write
        /// through it, so it must be assigned before either of them is set.
        /// </summary>
        private IConnManager connManager;

        ConnectType _type = ConnectType.SerialPort;
        public ConnectType ConnectionType
        {
            get => _type;
            set
            {
                // Assigning the current type again does nothing, so the open connection survives.
                // A value other than SerialPort or EtherNet updates _type but keeps the previous
                // manager.
                if (_type != value)
                {
                    // The old link is closed before the manager is replaced, because afterwards
                    // Connection refers to the new manager's object.
                    Connection?.Disconnect();
                    _type = value;
                    if (_type is ConnectType.SerialPort)
                    {
                        connManager = new SerialPortConnectManager();
                        Connection = new SerialConnect();
                        ConnectionConfig = new SerialPortConfig();
                    }
                    else if (_type is ConnectType.EtherNet)
                    {
                        connManager = new EtherCatConnectManager();
                        Connection = new EthernetConnect();
                        ConnectionConfig = new EtherNetConfig();
                    }
                }
            }
        }

        public BaseConfig ConnectionConfig
        {
            get => connManager.ConnectionConfig;
            set => connManager.ConnectionConfig = value;
        }

        public IConnect Connection
        {
            get => connManager.Connection;
            private set => connManager.Connection = value;
        }

        public bool IsSyncWrite;
        public bool IsOpenGate;

        public ConnManager()
        {
            connManager = new SerialPortConnectManager();               // 串口通信
            Connection = new SerialConnect();                           // 连接
            ConnectionConfig = new SerialPortConfig();                  // 串口通信配置
        }

        public bool Connect()
        {
            return connManager.Connect();
        }

        public void AutoConnect(byte axisType, Action getInfo, Action<bool> setFlag)
        {
            connManager.AutoConnect(axisType, getInfo, setFlag);
        }

        public void ForceStopAuto()
        {
            // Only raises the manager's ForceBreak flag and does not wait for anything to stop.
            if (connManager != null)
                connManager.ForceBreak = true;
        }

        public void DisConnect()
        {
            // 断开连接
            connManager.DisConnect();
        }


        public ErrorCode ReadWords(byte slaveAdd, ushort address, short[] result)
        {
            Servo.BaseTool.LogHelper.Debug($"==> read , address:{address.ToString("X")}");
            return connManager.ReadWords(slaveAdd, address, result);
        }

        public ErrorCode ReadPdo(byte slaveAdd, uint address, byte type, out short[] result)
        {
            return connManager.ReadPdo(slaveAdd, address, type, out result);
        }

        public ErrorCode WritePdo(byte slaveAdd, uint address, byte type, uint value)
        {
            return connManager.WritePdo(slaveAdd, address, type, value);
        }

        /// <summary>
        /// 写入报文
        /// </summary>
        public ErrorCode Write(byte slaveAdd, ushort address, short[] vals)
        {
            // The write is issued before logging, and the log reads vals[0], so an empty vals
            // throws IndexOutOfRangeException after the write call has returned.
            var result = connManager.Write(slaveAdd, address, vals);
            Servo.BaseTool.LogHelper.Debug($"==> write , address:{address.ToString("X")} vals0:{vals[0]}");
            return result;
        }

        public void CloseForm()
        {
            connManager?.CloseForm();
        }

    }
}
