 /*
  * Plain holder of eight double fields for linear-motion input. The constructor sets V to 1 and
  * leaves the other seven at 0.
  */
 namespace MotorSelection.Definition.Class
{
    using MotorSelection.Definition.Enum;
    using Servo.BaseTool;
    using System.Xml.Serialization;

    /// <summary>
    /// 直线运动数据
    /// </summary>
    internal class LinearMotionData
    {
        public double WA;
        public double WJ;
        public double U;
        public double H;
        public double F;
        public double V;
        public double B;
        public double A;

        /// <summary>
        /// 初始化
        /// </summary>
        public LinearMotionData()
        {
            V = 1;
        }
    }
}
