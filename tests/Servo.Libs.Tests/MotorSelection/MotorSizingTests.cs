using System;
using System.Collections.Generic;
using System.Linq;
using MotorSelection;
using MotorSelection.Definition.Class;
using Xunit;

namespace Servo.Libs.Tests.MotorSelection
{
    using Project = global::MotorSelection.Definition.Class.Project;

    [Collection("MotorSelection")]
    public class MotorSizingTests
    {
        /// <summary>
        /// Motor -> reducer 1:2 -> timing belt -> horizontal ball screw (10 kg table, lead 10 mm),
        /// moved at 250 mm/s with 0.1 s ramps in a 1 s step: the load seen at the motor shaft and
        /// the torque a motor needs (MotorSelectJobTests judges the catalogue through the view).
        /// </summary>
        [Fact]
        public void SizesMotorForScrewBeltReducerChain()
        {
            var step = MotorSelectionData.ScrewBeltReducerProject();
            var accept = MotorProject.CurProject.MotorShaftData;

            // JL = ((10·(P/2π)² + J_screw) + 2·J_pulley + m_belt·d²/4) / 2² + J_reducer, in kg·cm².
            Assert.Equal(1.977827, accept.JL, 1e-5);
            Assert.Equal(0.010705, accept.TF, 1e-6);
            Assert.Equal(12, accept.V, 1e-9);
            Assert.Equal(3000, step.MotorSpeed, 1e-6);

            // Ramp torque of the 200 W motor (J_rotor + JL)·10⁻⁴·2π·3000/(60·0.1) + TF, and the 1 s RMS.
            var m = MotorInformation.MotorInfos.Motors.First(x => x.Power == 200);
            var t = Calculation.GetIntervalTorque(m.RotorInertia * Math.Pow(10, -3), accept, MotorProject.CurProject.MotionInfos);
            Assert.Equal(0.694889, t[0].Torque, 1e-5);
            Assert.Equal(0.306164, Calculation.GetAverageLoad(t), 1e-5);
        }

        [Fact]
        public void SpeedListFollowsTheProfileItIsGiven()
        {
            MotorProject.CurProject = new Project { MotionInfos = new List<MotionInfo> { new MotionInfo() }, IsSpeedModel = false };
            var profile = new List<MotionInfo>
            {
                new MotionInfo { TimeInterval = 1, AccelerationTime = 0.2, DecelerationTime = 0.2, LoadSpeed = 100 },
                new MotionInfo { TimeInterval = 2, AccelerationTime = 0.5, DecelerationTime = 0.5, LoadSpeed = 50 }
            };

            var points = Calculation.GetSpeedList(profile);

            Assert.Equal(8, points.Count);
            Assert.Equal((1.5, 50.0), points[5]);
            Assert.Equal(3, points.Xs.Last());
        }
    }
}
