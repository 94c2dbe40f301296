namespace MotorSelection.Definition.Class
{
    using System;

    /// <summary>
    /// 扭矩频率
    /// </summary>
    [Serializable]
    public class MomentFrequencyData
    {
        /// <summary>
        /// 速度
        /// </summary>
        public int Speed;

        /// <summary>
        /// 扭矩
        /// </summary>
        public double Torque;
    }
}
