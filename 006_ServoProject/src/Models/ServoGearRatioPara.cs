namespace Servo.Project.Models;

/// <summary>
/// One Modbus register address paired with the 16-bit values to write at it
/// (the class of 004 Servo/AutomaticTuning/ServoGearRatioPara.cs; that file needs WinForms/ZedGraph usings).
/// </summary>
public class ServoGearRatioPara
{
    public ushort SerialNumberModbus;
    public short[] Value;

    public ServoGearRatioPara()
    {
    }

    public ServoGearRatioPara(ushort serialNumber, short[] val)
    {
        SerialNumberModbus = serialNumber;
        Value = val;
    }
}
