/*
 * Shared connection settings: timeouts defaulting to 200, a station number list, a port and a port
 * name. Type has no value here, so it reads as ConnectType.None, and WriteXml does nothing unless
 * a subclass overrides it.
 */
using System.Collections.Generic;
using Servo.InterfaceLibs.Communication;

namespace Conn.Config;

public class BaseConfig : IConnConfig
{
    public virtual ConnectType Type { get; }
    public int ReadTimeout { get; set; } = 200;
    public int WriteTimeout { get; set; } = 200;
    public List<int> StationNo { get; set; } = new();
    public int Port { get; set; }
    private string _portName;

    public string PortName
    {
        get
        {
            return _portName;
        }
        set
        {
            _portName = value;

        }
    }
    public virtual void WriteXml() { }
}
