/*
 * Inertia classes; by implicit order All is 0 and Special is 4.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 惯量类型
    /// </summary>
    public enum InertiaType
    {
        All,
        LowInertia,
        MediumInertia,
        HighInertia,
        Special,
    }
}
