/*
 * Step motor types; All is 0 and MP3 is 1.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 步进电机类型
    /// </summary>
    public enum StepDriverMotorType
    {
        All,
        MP3,
    }
}
