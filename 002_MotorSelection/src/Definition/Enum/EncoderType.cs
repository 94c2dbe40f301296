/*
 * Members take the implicit values 0 to 5 in order, so inserting one shifts All and every later
 * value.
 */
namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 编码器类型（4 为全部）
    /// </summary>
    public enum EncoderType
    {
        SingleCircl17MagneticEncoder,
        MultCircl17MagneticEncoder,
        MultCircl17LightEncoder,
        MultCircl23LightEncoder,
        All,
        SingleMultiturn19MagneticEncoder,
    }
}
