namespace Servo.Project.Utility;

public class ProjectEnums
{
}

/// <summary>
/// 参数类型：传统参数 / CANopen对象
/// </summary>
public enum ParameterType
{
    Normal,
    CanOpen
}

/// <summary>
/// PDO映射类型
/// </summary>
public enum PdoType
{
    Invalid,
    RPdo,
    TPdo,
    All
}

/// <summary>
/// 采样状态（0x1F15）
/// </summary>
public enum SampleStat : int
{
    OFF = 0x00,
    RESET = 0x01,
    WAITRIG = 0x02,
    DONE = 0x03,
    SAMPLING = 0x04,
}

/// <summary>
/// 锁定状态信息
/// </summary>
public class LockDataSample
{
}
