namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 适配电压（2 为全部）
    /// </summary>
    public enum UseVoltage
    {
        Standard,
        ThreePhase,
        All,
        LowTension,
    }
}
