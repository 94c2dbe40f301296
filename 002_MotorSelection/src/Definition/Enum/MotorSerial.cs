/*
 * Motor series filter; All is 0, followed by the series at 1 to 4.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 电机系列
    /// </summary>
    public enum MotorSerial
    {
        All,
        Ms,
        Ms5,
        Ms6,
        MF,
    }
}
