namespace Conn;

/// <summary>
/// None is zero, so it is the default of an unset value.
/// </summary>
public enum ConnectType
{
    None=0,
    SerialPort =1,
    EtherNet=2,
}
