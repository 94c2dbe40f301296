/*
 * Contract for a connection manager. It owns a config and an IConnect link, opens and closes that
 * link, and scans for a device. It reads and writes registers and PDO values by slave index, and
 * each read or write returns an ErrorCode.
 */
using System;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.InterfaceLibs.Communication;
using USBConn;

namespace Conn.Connect;

interface IConnManager
{
    public BaseConfig ConnectionConfig { get; set; }
    public IConnect Connection { get; set; }
    public bool ForceBreak { get; set; } //强行断开
    bool Connect();
    void AutoConnect(byte axisType, Action getInfo, Action<bool> setFlag);
    void DisConnect();
    ErrorCode ReadWords(byte slaveAdd, ushort address, short[] result);
    ErrorCode ReadPdo(byte slaveAdd, uint address, byte type, out short[] result);
    ErrorCode WritePdo(byte slaveAdd, uint address, byte type,uint value);
    ErrorCode Write(byte slaveAdd, ushort address, short[] vals);
    void CloseForm();
}
