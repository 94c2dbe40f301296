using System;

namespace MotorSelection.Definition.Class;

/// <summary>
/// Search criteria saved with a project as Project.MotorSearchInfo. Each field is an integer option
/// code, and no meaning for the codes is defined here.
/// </summary>
[Serializable]
public class MotorSearch
{
    /// <summary>
    ///     索引型号
    /// </summary>
    public int MotorSerial;

    /// <summary>
    ///     惯量类型
    /// </summary>
    public int InertiaType;

    /// <summary>
    ///     线缆接口类型
    /// </summary>
    public int CableInterfaceType;

    /// <summary>
    ///     方式法兰
    /// </summary>
    public int Flange;

    /// <summary>
    ///     油封
    /// </summary>
    public int OilSeal;

    /// <summary>
    ///     编码器类型
    /// </summary>
    public int EncoderType;

    /// <summary>
    ///     制动器
    /// </summary>
    public int Brake;

    /// <summary>
    ///     适配电压
    /// </summary>
    public int UseVoltage;

    /// <summary>
    ///     步进机型
    /// </summary>
    public int StepDriverMotorType;

    /// <summary>
    ///     驱动法兰
    /// </summary>
    public int StepDriverFlange;

    /// <summary>
    ///     驱动类型
    /// </summary>
    public int DriveType;

    /// <summary>
    ///     用法典电压
    /// </summary>
    public int UseTypicalVoltage;

    /// <summary>
    ///     Z相信号
    /// </summary>
    public int ZPhaseSignal;
}
