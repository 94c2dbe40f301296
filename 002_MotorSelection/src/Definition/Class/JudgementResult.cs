/*
 * Holds the computed figures for one motor, voltage and driver combination, and decides whether it
 * passes the user's limits. IsShow checks inertia ratio, speed, average load, friction torque and
 * maximum torque against the LevelSet entries. IsShowStepDrive checks only the last three. Load
 * and torque are stored as fractions and scaled by 100 to compare with percentage limits.
 */
namespace MotorSelection.Definition.Class
{
    using MotorSelection.Definition.Enum;
    using System.Collections.Generic;
    using Servo.BaseTool;

    /// <summary>
    /// 判断结果
    /// </summary>
    public class JudgementResult
    {
        /// <summary>
        /// 电机名称
        /// </summary>
        public string MotorName;

        /// <summary>
        /// 典型电压
        /// </summary>
        public int Voltage;

        /// <summary>
        /// 驱动器
        /// </summary>
        public StepDriverInfo StepDrive;

        /// <summary>
        /// 功率
        /// </summary>
        public double Power;

        /// <summary>
        /// 惯量比
        /// </summary>
        public double InertiaRatio;

        /// <summary>
        /// 速度
        /// </summary>
        public double Speed;

        /// <summary>
        /// 平均负载
        /// </summary>
        public double AverageLoad;

        /// <summary>
        /// 摩擦力矩
        /// </summary>
        public double FrictionTorque;

        /// <summary>
        /// 最大转矩
        /// </summary>
        public double MaximumTorque;

        /// <summary>
        /// 是否显示
        /// </summary>
        /// <param name="levelSets"></param>
        /// <returns></returns>
        public bool IsShow(List<LevelSet> levelSets)
        {
            // Each LevelSet is found by its translated name, so levelSets must hold an entry for
            // every name in the current language. Otherwise Find returns null and reading Val
            // throws. Every test uses <=, so a value equal to its limit passes.
            if (InertiaRatio <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("惯量（倍）")).Val)
            {
                if (Speed <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("最大转速（r/min）")).Val)
                {
                    // For example, an AverageLoad of 0.8 becomes 80, which passes a limit of 85
                    // but fails one of 75.
                    if (AverageLoad * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("平均负载（%）")).Val)
                    {
                        if (FrictionTorque * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("摩擦转矩（%）")).Val)
                        {
                            if (MaximumTorque * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("最大转矩（%）")).Val)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 步进驱动这个声明页面
        /// </summary>
        /// <param name="levelSets"></param>
        /// <returns></returns>
        public bool IsShowStepDrive(List<LevelSet> levelSets)
        {
            // Inertia ratio and speed are not checked here, so a step-drive result passes on the
            // load and torque limits alone.
            if (AverageLoad * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("平均负载（%）")).Val)
            {
                if (FrictionTorque * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("摩擦转矩（%）")).Val)
                {
                    if (MaximumTorque * 100 <= levelSets.Find(item => item.Name == Lang.Tr.Invoke("最大转矩（%）")).Val)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
