namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// 点动按钮方向
    /// </summary>
    public enum Limitbtn
    {
        Positive,
        Reverse
    }

    /// <summary>
    /// Tuning mode written to F1-07 (0x2107).
    /// </summary>
    public enum SelfTuningMode : short
    {
        Inertia = 1,
    }

    /// <summary>
    /// Tuning state the drive reports while identifying the inertia.
    /// </summary>
    public enum SelfTuningState
    {
        ServoAndBreakNotDone = 8,
        SmallOperationCompleted = 9,
    }
}
