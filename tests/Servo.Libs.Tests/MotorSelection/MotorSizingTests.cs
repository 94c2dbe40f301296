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
        /// moved at 250 mm/s with 0.1 s ramps in a 1 s step; then the catalogue is judged as the
        /// motor selection view does it.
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

            var results = new List<JudgementResult>();
            foreach (var m in MotorInformation.MotorInfos.Motors)
            {
                var t = Calculation.GetIntervalTorque(m.RotorInertia * Math.Pow(10, -3), accept, MotorProject.CurProject.MotionInfos);
                var result = new JudgementResult
                {
                    MotorName = m.MotorName,
                    Power = m.Power,
                    InertiaRatio = accept.JL / (m.RotorInertia * Math.Pow(10, -3)),
                    Speed = MotorProject.CurProject.GetMaxSpped(),
                    AverageLoad = Calculation.GetAverageLoad(t) / m.RatedTorque,
                    FrictionTorque = accept.TF / m.RatedTorque,
                    MaximumTorque = t.Max(item => item.Torque) / m.MaximumTorque
                };
                if (m.Power == 200)
                {
                    // Ramp torque (J_rotor + JL)·10⁻⁴·2π·3000/(60·0.1) + TF, and the 1 s RMS.
                    Assert.Equal(0.694889, t[0].Torque, 1e-5);
                    Assert.Equal(0.306164, Calculation.GetAverageLoad(t), 1e-5);
                }
                results.Add(result);
            }
            var shown = results.FindAll(item => item.IsShow(MotorProject.CurProject.LevelSets)).OrderBy(item => item.Power).Select(item => item.MotorName);

            // The 100 W motor fails the 30x inertia ratio (JL / 0.051 = 38.8).
            Assert.Equal(new[] { "MS-60ST-M00230", "MS-60ST-M00430", "MS-80ST-M00730", "MS-80ST-M01030", "MS-130ST-M01520" }, shown);
        }

        [Fact]
        public void FilterListsOfferEveryOption()
        {
            MotorInformation.Init();

            // Each list walks its whole enum; a member without a text would throw.
            var counts = new[]
            {
                MotorInformation.GetMotorSerial().Count, MotorInformation.GetInertiaType().Count, MotorInformation.GetFlange().Count,
                MotorInformation.GetUseVoltage().Count, MotorInformation.GetEncoderType().Count, MotorInformation.GetBrake().Count,
                MotorInformation.GetOilSeal().Count, MotorInformation.GetCableInterfaceType().Count, MotorInformation.GetStepDriverMotorType().Count,
                MotorInformation.GetStepDriverFlange().Count, MotorInformation.GetStepDriveType().Count, MotorInformation.GetUseTypicalVoltage().Count,
                MotorInformation.GetZPhaseSignal().Count
            };
            Assert.Equal(new[] { 5, 5, 12, 4, 6, 2, 2, 4, 2, 5, 4, 6, 2 }, counts);
            // The selection view takes voltage 2 and encoder 4 as "any".
            Assert.Equal("全部", MotorInformation.GetUseVoltage(2));
            Assert.Equal("全部", MotorInformation.GetEncoderType(4));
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
