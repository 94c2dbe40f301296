/*
 * Holds two static delegate fields that, once assigned, supply the step drive motor list and the
 * motor moment-frequency list.
 */
using MotorSelection.Definition.Class;
using System.Collections.Generic;

namespace MotorSelection
{
    public class Comm
    {
        public static MotorUtility.Func<List<StepDriveMotorInfo>> GetStepDriveMotorInfoFunc;
        public static MotorUtility.Func<List<MotorMomentFrequency>> GetMotorMomentFrequencyFunc;
    }
}
