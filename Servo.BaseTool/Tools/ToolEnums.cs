namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Line kinds of a fast-write script.
    /// </summary>
    public enum InputDataEnum
    {
        Write,
        Sleep,
    }

    /// <summary>
    /// Line kinds of a read/write script.
    /// </summary>
    public enum CommandType
    {
        Write,
        Read,
        Sleep,
    }

    /// <summary>
    /// Drive series by name (SerialName of ServoSerial.xml) with its series code (SerialVal).
    /// </summary>
    public enum ServoModel
    {
        DS5B = 51,
        ES2_NB = 60,
        EC5_A,
        EC3_A,
        ET5_B,
        ETP,
        ET3_B,
        ET3P_B,
        DL6 = 70,
    }
}
