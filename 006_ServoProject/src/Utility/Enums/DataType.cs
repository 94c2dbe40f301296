/*
 * Signed and unsigned integer types of 8, 16 and 32 bits.
 */
namespace Servo.Project.Utility.Enums;

/// <summary>
/// CANopen对象数据类型
/// </summary>
public enum DataType
{
    INT8,
    UINT8,
    INT16,
    UINT16,
    INT32,
    UINT32
}
