/*
 * Derives a motion's load-torque phases and its speed and torque profiles over time, and checks
 * them against a step motor's moment-frequency data. GetIntervalTorque splits each motion segment
 * into signed speed-change phases through ConvertMotionInfo and GetTime, and yields one torque per
 * phase. CheckIsSatisfy turns a torque list and MotorProject.CurProject's motions into a step plot
 * and a speed ramp, and pairs the two by time. It then looks up the curve for the motor, its drive
 * and its voltage. GetAverageLoad gives the time-weighted root-mean-square torque.
 */
using MotorSelection.Definition.Class;
using Servo.BaseTool.Tools;
using System;
using System.Collections.Generic;

namespace MotorSelection
{
    public class Calculation
    {
        /// <summary>
        /// Computes sqrt(Σ T²·t / Σ t): torque 2 for 1 s then 0 for 3 s gives sqrt(4/4) = 1. An
        /// empty list, or one whose times are all zero, gives 0/0 and so NaN.
        /// </summary>
        public static double GetAverageLoad(List<TimeTorque> timeTorques)
        {
            double time = 0;
            double torque = 0;
            timeTorques.ForEach(item =>
            {
                time += item.Time;
                torque += Math.Pow(item.Torque, 2) * item.Time;
            });

            return Math.Sqrt(torque / time);
        }

        /// <summary>
        /// Load speed over time: two points per segment in speed mode, four (a trapezoid) otherwise.
        /// </summary>
        public static ValuePair GetSpeedList(List<MotionInfo> motionInfos)
        {
            ValuePair points = new ValuePair();

            double startTime = 0, startSpeed = 0;
            for (int i = 0; i < motionInfos.Count; i++)
            {
                // In speed mode each segment ramps linearly from the previous segment's end speed
                // to its own load speed; the first segment starts from 0.
                if (MotorProject.CurProject.IsSpeedModel)
                {
                    points.Add((startTime, startSpeed));
                    points.Add((startTime + motionInfos[i].TimeInterval, motionInfos[i].LoadSpeed));
                    startSpeed = motionInfos[i].LoadSpeed;
                }
                else
                {
                    // Trapezoid case: interval 1, acceleration 0.2, deceleration 0.3 and speed 100
                    // starting at t = 0 give (0,0), (0.2,100), (0.7,100), (1,0).
                    points.Add((startTime, 0));
                    points.Add((startTime + motionInfos[i].AccelerationTime, motionInfos[i].LoadSpeed));
                    points.Add((startTime + motionInfos[i].TimeInterval - motionInfos[i].DecelerationTime, motionInfos[i].LoadSpeed));
                    points.Add((startTime + motionInfos[i].TimeInterval, 0));
                }
                startTime += motionInfos[i].TimeInterval;
            }
            return points;
        }

        /// <summary>
        /// Each torque yields a start point and an end point, so even indices are segment starts
        /// and odd ones are ends, as GetIntervalTorqueSpeedList expects. For example, (1 s, 2) then
        /// (2 s, -1) give (0,2), (1,2), (1,-1), (3,-1).
        /// </summary>
        public static ValuePair GetTorqueList(List<TimeTorque> timeTorques)
        {
            double time = 0;
            ValuePair points = new ValuePair();
            for (int i = 0; i < timeTorques.Count; i++)
            {
                points.Add((time, timeTorques[i].Torque));
                points.Add((timeTorques[i].Time + time, timeTorques[i].Torque));
                time += timeTorques[i].Time;
            }

            return points;
        }

        /// <summary>
        /// Each phase's torque is the inertia torque for the phase's speed change, plus friction
        /// signed by direction, plus TU in direction 1 and TH in every other direction, standstill
        /// included.
        /// </summary>
        public static List<TimeTorque> GetIntervalTorque(double rotorInertia, RotatingData deliveryData, List<MotionInfo> motionInfos)
        {
            double torqueDynamic, torqueFriction, torqueExternal;
            List<TimeTorque> torque = new List<TimeTorque>();
            var direction = ConvertMotionInfo(motionInfos);
            direction.ForEach(item =>
            {
                // Drops zero-length phases, such as an acceleration phase whose AccelerationTime
                // is 0; this also avoids dividing by zero below.
                if (Math.Abs(item.Time) <= 0) return;

                // With rotor 1, JL 3, speed change 600 and time 0.1: 4·1e-4·2π·600 ≈ 1.508, and
                // dividing by 60·0.1 gives ≈ 0.251. A drop in speed gives a negative torque.
                double inertiaTorque = (rotorInertia + deliveryData.JL) * Math.Pow(10, -4) * 2 * Math.PI * item.Speed;
                torqueDynamic = Math.Abs(inertiaTorque) <= 0 ? 0 : inertiaTorque / (60 * item.Time);
                torqueFriction = deliveryData.TF * item.Direction;
                torqueExternal = item.Direction == 1 ? deliveryData.TU : deliveryData.TH;

                torque.Add(new TimeTorque { Time = item.Time, Torque = torqueDynamic + torqueFriction + torqueExternal });
            });

            return torque;
        }

        /// <summary>
        /// 将一个MotionInfo时段拆分为加速、减速、匀速3个时段
        /// </summary>
        /// <param name="motoInfos">运动信息</param>
        /// <returns>TimeDirection[]</returns>
        private static List<TimeDirection> ConvertMotionInfo(List<MotionInfo> motoInfos)
        {
            List<TimeDirection> timeDirections = new List<TimeDirection>();
            // Each segment starts from the previous segment's MotorSpeed; the first segment starts
            // from 0.
            double speed = 0;
            motoInfos.ForEach(item =>
            {
                //第一次加载天加0数据
                timeDirections.AddRange(ConvertMotionInfo(item, speed));
                speed = item.MotorSpeed;
            });

            return timeDirections;
        }

        private static List<TimeDirection> ConvertMotionInfo(MotionInfo motorInfo, double beforeSpeed)
        {
            List<TimeDirection> timeDirections = new List<TimeDirection>();

            // With no ramp times, the whole interval is one ramp from the previous speed.
            // Otherwise it is a trapezoid that starts at 0 and returns to 0; its middle phase has
            // zero speed change and so no inertia torque.
            if (motorInfo.AccelerationTime == 0 && motorInfo.DecelerationTime == 0)
            {
                timeDirections.AddRange(GetTime(motorInfo.TimeInterval, beforeSpeed, motorInfo.MotorSpeed));
            }
            else
            {
                //两边都不为空
                timeDirections.AddRange(GetTime(motorInfo.AccelerationTime, 0, motorInfo.MotorSpeed));
                timeDirections.AddRange(GetTime(motorInfo.TimeInterval - motorInfo.DecelerationTime - motorInfo.AccelerationTime, motorInfo.MotorSpeed, motorInfo.MotorSpeed));
                timeDirections.AddRange(GetTime(motorInfo.DecelerationTime, motorInfo.MotorSpeed, 0));
            }

            return timeDirections;
        }

        /// <summary>
        /// Returns (speed change, duration, direction) phases: direction is 1 for positive speed,
        /// -1 for negative speed, and 0 only when both speeds are 0. A ramp that passes through
        /// zero is split at the crossing, with the time shared in proportion to the speed on each
        /// side.
        /// </summary>
        private static List<TimeDirection> GetTime(double time, double beforeSpeed, double curSpeed)
        {
            List<TimeDirection> timeDirections = new List<TimeDirection>();
            if (beforeSpeed > 0)
            {
                if (curSpeed >= 0)
                {
                    timeDirections.Add(new TimeDirection(curSpeed - beforeSpeed, time, 1));
                }
                else
                {
                    // Example, 100 to -50 over 3 s: unitDistance is 0.02, giving 2 s with change
                    // -100 in direction 1, then 1 s with change -50 in direction -1.
                    double unitDistance = time / (beforeSpeed - curSpeed);
                    timeDirections.Add(new TimeDirection(0 - beforeSpeed, unitDistance * beforeSpeed, 1));
                    timeDirections.Add(new TimeDirection(curSpeed - 0, Math.Abs(unitDistance * curSpeed), -1));
                }
            }

            if (beforeSpeed == 0)
            {
                if (curSpeed > 0)
                {
                    timeDirections.Add(new TimeDirection(curSpeed - beforeSpeed, time, 1));
                }
                else if (curSpeed == 0)
                {
                    timeDirections.Add(new TimeDirection(curSpeed - beforeSpeed, time, 0));
                }
                else
                {
                    timeDirections.Add(new TimeDirection(curSpeed - beforeSpeed, time, -1));
                }
            }

            if (beforeSpeed < 0)
            {
                if (curSpeed > 0)
                {
                    double unitDistance = time / (curSpeed - beforeSpeed);
                    timeDirections.Add(new TimeDirection(0 - beforeSpeed, Math.Abs(unitDistance * beforeSpeed), -1));
                    timeDirections.Add(new TimeDirection(curSpeed - 0, Math.Abs(unitDistance * curSpeed), 1));
                }
                else
                {
                    timeDirections.Add(new TimeDirection(curSpeed - beforeSpeed, time, -1));
                }
            }

            return timeDirections;
        }

        /// <summary>
        /// 获取速矩 合成的值
        /// </summary>
        public static ValuePair GetIntervalTorqueSpeedList(ValuePair speedList, ValuePair torquesList)
        {
            ValuePair valuePairs = new();
            // Pairs each torque point with the speed at the same time on the speed ramp.
            for (int i = 0; i < torquesList.Count; i++)
            {
                // Segment starts (even indices) take the speed just after their time, and segment
                // ends take the speed just before it.
                double speed = GetSpeedAtTime(speedList, torquesList[i].Item1, i % 2 == 0);
                valuePairs.Add((Math.Abs(speed), Math.Abs(torquesList[i].Item2)));
            }

            return valuePairs;
        }

        /// <summary>
        /// Interpolates along the speed polyline and skips zero-length steps. Across a vertical
        /// jump, atStart therefore takes the later value and otherwise the earlier one: for (0,0),
        /// (0,100), (1,100), (1,0), a start at 0 and an end at 1 both give 100. Times outside the
        /// points clamp to the first or last speed, and an empty list gives 0.
        /// </summary>
        private static double GetSpeedAtTime(ValuePair speedList, double time, bool atStart)
        {
            if (speedList.Count == 0) return 0;
            for (int j = 0; j + 1 < speedList.Count; j++)
            {
                double t0 = speedList[j].Item1, t1 = speedList[j + 1].Item1;
                if (t1 <= t0) continue;
                bool inside = atStart ? time >= t0 && time < t1 : time > t0 && time <= t1;
                if (inside)
                    return speedList[j].Item2 + (speedList[j + 1].Item2 - speedList[j].Item2) * (time - t0) / (t1 - t0);
            }
            return time <= speedList[0].Item1 ? speedList[0].Item2 : speedList[speedList.Count - 1].Item2;
        }

        /// <summary>
        /// 判断数据是否满足
        /// </summary>
        public static bool CheckIsSatisfy(List<TimeTorque> t, StepDriveMotorInfo m)
        {
            //计算出速矩 合成
            var speedList = Calculation.GetSpeedList(MotorProject.CurProject.MotionInfos);
            //转换单位s
            double speedFactor = MotorProject.CurProject.MotorShaftData.V;
            // Scales the speeds by the shaft's V factor. GetSpeedList returns a new list on each
            // call, so only this copy changes.
            for (int i = 0; i < speedList.Count; i++)
                speedList[i] = (speedList[i].Item1, speedList[i].Item2 * speedFactor);

            var torquesList = Calculation.GetTorqueList(t);

            var speedSynTorque = Calculation.GetIntervalTorqueSpeedList(speedList, torquesList);

            //获取力矩频率图
            int pos = MotorInformation.MotorInfos.MomentFrequencies.FindIndex(item =>
                                    item.MotorList.Contains(m.MotorName) && item.AdaptationModel.Exists(tmp =>
                                    tmp.StepDriver.DriveSerial == m.StepDrive.DriveSerial
                                    && tmp.StepDriver.StepDriver == m.StepDrive.StepDriver));

            if (pos == -1) return false;
            var frequency = MotorInformation.MotorInfos.MomentFrequencies[pos];
            pos = frequency.AdaptationModel.FindIndex(item => item.StepDriver.DriveSerial == m.StepDrive.DriveSerial
                                                && item.StepDriver.StepDriver == m.StepDrive.StepDriver);
            if (pos == -1) return false;

            var adaptation = frequency.AdaptationModel[pos];

            //匹配典型电压
            pos = adaptation.Info.FindIndex(item => item.TypicalVoltage == m.Voltage);
            if (pos == -1) return false;

            if (!adaptation.Info[pos].IsSatisfied(speedSynTorque, m.HoldingTorque)) return false;

            return true;
        }
    }
}
