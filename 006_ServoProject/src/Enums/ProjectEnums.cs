/*
 * Enumerations for drive status flags, operating mode and the result of the check before
 * auto-tuning.
 */
namespace Servo.Project.Enums;

/// <summary>
/// 伺服状态：0x1F0A子状态n对应标志2^(n-1)（0为Init），其余由0x1F00标志位及通讯状态给出
/// </summary>
[Flags]
public enum ServoStatus
{
    /// <summary>
    /// Because Init is zero, HasFlag(Init) is true for every value, so test Init by equality.
    /// </summary>
    Init = 0,
    Idle = 1,
    Run = 2,
    Error = 4,
    Rse = 8,
    Pot = 16,
    Not = 32,
    PowerOff = 64,
    STO = 128,
    USBPower = 256,
    UnComm = 512
}

/// <summary>
/// 0x1F0E中的运行模式
/// </summary>
public enum OperatingMode
{
    Normal,
    Interactive
}

/// <summary>
/// 进入自整定界面的判断结果
/// </summary>
public enum ReturnCode
{
    Successful,
    NoConnect,
    HardwarVersionNo,
    NeedEnableDeviceOff,
    NeedAlarnClear,
    NeedRTVibraSuppressionOff,
    OldVersion
}
