using System;

namespace MotorSelection.Definition.Class;

/// <summary>
/// Step motor data with its paired driver. The integer fields are option codes.
/// </summary>
[Serializable]
public class StepDriveMotorInfo
{
    /// <summary>
    ///     电机型号
    /// </summary>
    public string MotorName;

    /// <summary>
    ///     制动器
    /// </summary>
    public int Brake;

    /// <summary>
    ///     步进机型
    /// </summary>
    public int StepDriverMotorType;

    /// <summary>
    ///     驱动法兰
    /// </summary>
    public int StepDriverFlange;

    /// <summary>
    ///     适配电压
    /// </summary>
    public int Voltage;

    /// <summary>
    ///     驱动器
    /// </summary>
    public StepDriverInfo StepDrive;

    /// <summary>
    ///     Z相信号
    /// </summary>
    public int ZPhaseSignal;

    /// <summary>
    /// Dimensions and ratings are stored as given, with no conversion here.
    /// </summary>
    public double FlangeStop;
    public double BodyLength;
    public double ShaftLength;
    public double ShaftDiameter;
    public string Shaft;
    public double HoldingTorque;
    public double PhaseCurrent;
    public double MomentInertia;
}
