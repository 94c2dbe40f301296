namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// Z相信号
    /// </summary>
    public enum ZPhaseSignal
    {
        No,
        Exist,
    }
}
