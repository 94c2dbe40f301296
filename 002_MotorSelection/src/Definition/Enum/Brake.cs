namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 抱闸
    /// </summary>
    public enum Brake
    {
        No,
        Exist,
    }
}
