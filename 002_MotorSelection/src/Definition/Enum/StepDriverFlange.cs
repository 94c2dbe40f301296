/*
 * Step motor frame sizes; All is 0 and St86 is 4.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 步进电机机座号
    /// </summary>
    public enum StepDriverFlange
    {
        All,
        St42,
        St57,
        St60,
        St86,
    }
}
