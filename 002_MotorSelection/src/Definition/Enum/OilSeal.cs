namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 油封
    /// </summary>
    public enum OilSeal
    {
        No,
        Exist,
    }
}
