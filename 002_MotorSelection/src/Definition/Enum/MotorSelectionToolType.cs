/*
 * Selection tool kinds, numbered 0 to 3 in order, with Standard first.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 选型工具类型
    /// </summary>
    public enum MotorSelectionToolType
    {
        Standard,
        RotationalModel,
        LinearMomentum,
        StepDriver,
    }
}
