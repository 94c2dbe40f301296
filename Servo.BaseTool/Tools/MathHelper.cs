using System.Collections.Generic;

namespace Servo.BaseTool.Tools
{
    public static class MathHelper
    {
        /// <summary>
        /// Ticks of a log axis from 1 up to the decade that holds max: 1..9, 10..90, 100..
        /// </summary>
        public static List<double> GetLogDatas(double max)
        {
            var datas = new List<double>();
            for (double decade = 1; ; decade *= 10)
            {
                for (int i = 1; i < 10; i++)
                {
                    datas.Add(decade * i);
                    if (decade * i >= max)
                        return datas;
                }
            }
        }
    }
}
