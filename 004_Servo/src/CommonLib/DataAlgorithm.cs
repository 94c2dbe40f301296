/*
 * Estimates the rate of change of a sampled series and scales it by a caller-given unit factor.
 * The first point uses a forward difference, the last a backward difference, and interior points a
 * central difference averaged over two steps.
 */
using System.Collections.Generic;

namespace CommonLib
{
    /// <summary>
    /// 数据算法类
    /// </summary>
    public class DataAlgorithm
    {
        /// <summary>
        /// 对rawDatas求一阶差分（自动转换为正确的速度单位）
        /// </summary>
        public static List<double> First_Order_Difference(List<double> rawDatas, double unitCoefficient)
        {
            List<double> Difference = new List<double>();
            for (int i = 0; i < rawDatas.Count; ++i)
            {
                //首尾使用向前或向后差分
                if (i == 0)
                {
                    // A one-element list is both first and last, so this guard skips it and the
                    // result is empty. Example with coefficient 1: [0, 2, 6] gives [2, 3, 4].
                    if (i != rawDatas.Count - 1) { Difference.Add((rawDatas[i + 1] - rawDatas[i]) * unitCoefficient); }
                }
                else
                {
                    Difference.Add(i == rawDatas.Count - 1 ? (rawDatas[i] - rawDatas[i - 1]) * unitCoefficient : (rawDatas[i + 1] - rawDatas[i - 1]) / 2 * unitCoefficient);
                }
            }
            return Difference;
        }
    }
}
