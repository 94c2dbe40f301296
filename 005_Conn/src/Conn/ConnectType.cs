namespace Conn;

/// <summary>
/// None is zero, so it is the default of an unset value. The serial link is also named RS485,
/// Serial and SERIALPORT by its callers, the EtherCAT link Ethernet.
/// </summary>
public enum ConnectType
{
    None=0,
    SerialPort =1,
    EtherNet=2,
    RS485 = SerialPort,
    Serial = SerialPort,
    SERIALPORT = SerialPort,
    Ethernet = EtherNet,
}
