/*
 * Serial link settings with defaults of 9600 baud, 8 data bits, two stop bits and even parity,
 * saved to and loaded from an XML file through XmlHelper. ReadXml gives an empty or missing
 * station list the single station 1. Clone copies every setting into a new object that has its own
 * StationNo list.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Xml.Serialization;
using Servo.BaseTool;
using Servo.BaseTool.Tools;

namespace Conn.Config;

[XmlRoot(elementName: "SerialPortsConfig")]
public class SerialPortConfig:BaseConfig
{
    public override ConnectType Type { get; } = ConnectType.SerialPort;
    public int BaudRate { get; set; } = 9600;
    public int DataBits { get; set; } = 8;
    public StopBits StopBits { get; set; } = StopBits.Two;
    public Parity Parity { get; set; } = Parity.Even;

    public void UpdateStopBits(int index)
    {
        // Index 0 maps to Two and 2 maps to One. Any other index is cast directly, so 1 gives One
        // and 3 gives OnePointFive.
        StopBits = index switch
        {
            0 => StopBits.Two,
            2 => StopBits.One,
            _ => (StopBits)index
        };
    }

    public void UpdateParity(int index)
    {
        // The index is cast unchanged, so 0 gives None, 1 gives Odd and 2 gives Even.
        Parity = (Parity)index;
    }

    public override void WriteXml()
    {
        XmlHelper.WriteXml(this, ConstValue.SerialConfigFile);
    }

    public static SerialPortConfig ReadXml(string path = "")
    {
        if (string.IsNullOrWhiteSpace(path))
            path = ConstValue.SerialConfigFile;
        var config = XmlHelper.LoadXml<SerialPortConfig>(path);
        if (config != null)
            if ( config.StationNo == null || config.StationNo.Count == 0)
                config.StationNo = new List<int> { 1 };
        return config;
    }

    /// <summary>
    /// Type is fixed per class.
    /// </summary>
    public SerialPortConfig Clone() => new()
    {
        StationNo = new List<int>(StationNo),
        BaudRate = BaudRate,
        Parity = Parity,
        StopBits = StopBits,
        DataBits = DataBits,
        Port = Port,
        ReadTimeout = ReadTimeout,
        WriteTimeout = WriteTimeout,
        PortName = PortName
     };
}
