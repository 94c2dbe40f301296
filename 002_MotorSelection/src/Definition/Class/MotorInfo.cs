using System;

namespace MotorSelection.Definition.Class;

/// <summary>
/// Data for one motor. The integer option fields share their names with those in MotorSearch.
/// </summary>
[Serializable]
public class MotorInfo
{
    /// <summary>
    ///     电机型号
    /// </summary>
    public string MotorName;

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
    /// Ratings are stored as given; this class does no unit conversion.
    /// </summary>
    public double Power;
    public double RotorInertia;
    public double RatedSpeed;
    public double MaximumSpeed;
    public double RatedTorque;
    public double MaximumTorque;
    public double OverloadMultiple;
    public double RatedCurrent;
    public double MaximumCurrent;
    public double InertiaMultiple;
}
