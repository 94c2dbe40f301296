/*
 * Data holders pairing motor names with the step drivers adapted to them, each carrying its
 * moment-frequency entries.
 */
using System;
using System.Collections.Generic;

namespace MotorSelection.Definition.Class;

[Serializable]
public class MotorMomentFrequency
{
    public List<string> MotorList;

    public List<StepDriveModel> AdaptationModel;
}

[Serializable]
public class StepDriveModel
{
    public StepDriverInfo StepDriver;
    public List<MomentFrequencyInfo> Info;

}
