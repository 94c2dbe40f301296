/*
 * Stores one torque-speed curve at a typical voltage and tests required operating points against
 * it. IsSatisfied prepends a point at speed 0 that carries the given torque. For each required
 * point it finds the curve segment around that speed and interpolates the curve torque linearly.
 * The point must lie strictly below that torque.
 */
namespace MotorSelection.Definition.Class
{
    using System;
    using System.Collections.Generic;
    using Servo.BaseTool;
    using Servo.BaseTool.Tools;

    /// <summary>
    /// 电机扭矩频率
    /// </summary>
    [Serializable]
    public class MomentFrequencyInfo
    {
        /// <summary>
        /// 典型电压
        /// </summary>
        public int TypicalVoltage;

        /// <summary>
        /// 力矩频率
        /// </summary>
        public List<MomentFrequencyData> MomentFrequencyList;

        /// <summary>
        /// 是否满足要求
        /// 判断计算结果是否大于电机的频率-力矩曲线
        /// </summary>
        public bool IsSatisfied(ValuePair list,double torque)
        {
            var tmpList = MotorUtility.DeepCopyByXml(MomentFrequencyList);
            // The extra point at speed 0 lets speeds below the first curve point be interpolated
            // between torque and that point. The list must be sorted by ascending Speed for the
            // bracketing search to work.
            tmpList.Insert(0 , new MomentFrequencyData { Speed = 0 , Torque = torque});

            // 每一组数据点都要满足要求
            return list.TrueForAll(item =>
            {
                // 有一点大于电机频率-力矩曲线对应点，那么不满足
                // 找到前置点坐标
                var front = -1;
                var speed = item.Item1;
                // The loop does not stop at the first hit. When the speed equals a point shared by
                // two segments, the later segment is chosen, and both give the same torque.
                for (int i = 0; i < tmpList.Count - 1; i++)
                {
                    if (tmpList[i].Speed <= speed && tmpList[i + 1].Speed >= speed)
                    {
                        front = i;
                    }
                }

                // A speed above the last curve point, or below 0, finds no segment and fails the
                // whole check.
                if (front == -1)
                    return false;

                var torqueOne = 0d;
                if (tmpList[front].Speed == item.Item1)
                {
                    torqueOne = tmpList[front].Torque;
                }
                else if (tmpList[front + 1].Speed == item.Item1)
                {
                    torqueOne = tmpList[front + 1].Torque;
                }
                else
                {
                    // 列表第front个点与第front+1个点的连线上的点的坐标计算方法：
                    // y坐标差值：
                    var deltaY = tmpList[front + 1].Torque - tmpList[front].Torque;
                    // x坐标差值：
                    var deltaX = tmpList[front + 1].Speed - tmpList[front].Speed;
                    // 与front点的x坐标差值：
                    var value = item.Item1 - tmpList[front].Speed;
                    // 与front点的y坐标差值：
                    var real = value * (deltaY / deltaX);
                    // Example: points (0, 2.0) and (600, 1.0) at speed 300 give deltaY -1.0,
                    // deltaX 600, value 300 and real -0.5, so the curve torque is 1.5. deltaX
                    // cannot be 0 here, because two equal speeds send the search into one of the
                    // exact-match branches first.
                    torqueOne = tmpList[front].Torque + real;
                }

                // The comparison is strict, so a required torque equal to the curve value fails.
                return item.Item2 < torqueOne;
            });
        }
    }
}
