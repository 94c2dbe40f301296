using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     部品的计算方法：由负载侧数据求电机侧数据
/// </summary>
public interface IDataProcess
{
    /// <summary>
    ///     运算
    /// </summary>
    /// <param name="accept">负载侧数据（RotatingData 或 LinearMotionData）</param>
    /// <param name="p">部品，计算结果写入其 CalcMembers</param>
    /// <param name="delivery">电机侧数据</param>
    void Calculation(object accept, ref Part p, out object delivery);
}
