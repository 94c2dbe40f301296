/*
 * Casting a member to int gives the voltage directly, for example (int)V48 is 48, and All maps to
 * 0.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 步进驱动额定母线电压（值为电压）
    /// </summary>
    public enum UseTypicalVoltage
    {
        All = 0,
        V24 = 24,
        V36 = 36,
        V48 = 48,
        V60 = 60,
        V70 = 70,
    }
}
