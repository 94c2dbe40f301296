/*
 * Flange sizes with implicit values in order: All is 0, St40 is 1 and St265 is 11.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 法兰
    /// </summary>
    public enum Flange
    {
        All,
        St40,
        St60,
        St80,
        St90,
        St100,
        St110,
        St130,
        St180,
        St200,
        St220,
        St265,
    }
}
