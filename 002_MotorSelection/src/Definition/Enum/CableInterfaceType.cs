/*
 * Cable interface options; All comes first, with value 0.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 线缆接口类型
    /// </summary>
    public enum CableInterfaceType
    {
        All,
        Amp,
        Aviation,
        Connector,
    }
}
