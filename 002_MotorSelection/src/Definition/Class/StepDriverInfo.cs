/*
 * Identifies a step driver by serial number and model name.
 */
using System;

namespace MotorSelection.Definition.Class;

[Serializable]
public class StepDriverInfo
{
    /// <summary>
    ///     驱动器型号
    /// </summary>
    public int DriveSerial;

    public string StepDriver;
}
