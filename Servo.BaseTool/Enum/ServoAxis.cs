namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// Axis index on a link; the value is the index into the station list.
    /// </summary>
    public enum ServoAxis : byte
    {
        Axis_1 = 0,
        X1 = Axis_1,
        Axis_2,
        Axis_3,
        Axis_4,
        Axis_5,
        Axis_6,
        Axis_7,
        Axis_8,
        Axis_9,
    }
}
