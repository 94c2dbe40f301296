/*
 * Step drive kinds; by order All is 0 and Bus is 3.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 步进驱动类型
    /// </summary>
    public enum StepDriveType
    {
        All,
        OpenLoop,
        CloseLoop,
        Bus,
    }
}
