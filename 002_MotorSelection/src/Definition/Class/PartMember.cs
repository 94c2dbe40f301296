using MotorSelection.Definition.Enum;
using Servo.BaseTool;
using System;
using static MotorSelection.Definition.Enum.UnitProcess;

namespace MotorSelection.Definition.Class;

/// <summary>
///     单个成员
/// </summary>
[Serializable]
public class PartMember
{
    /// <summary>
    ///     成员参数名称
    /// </summary>
    public string Name;

    /// <summary>
    ///     成员值
    /// </summary>
    public double Val;

    /// <summary>
    ///     单位类型
    /// </summary>
    public UnitType UnitType;

    /// <summary>
    ///     单位名称
    /// </summary>
    public string Unit;

    /// <summary>
    ///     显示名称
    /// </summary>
    public string ShowName
    {
        get
        {
            // Internal names are matched ordinally. The reduction ratio gets a longer label
            // telling the user to enter 10 for 1:10.
            if (!string.Equals(Name, "减速比", StringComparison.Ordinal))
            {
                return LanguageManager.Instance.GetResoucesString(Name);
            }
            return LanguageManager.Instance.GetResoucesString("减速比（1:10，则输入10）");
        }
    }

    /// <summary>
    ///     获取标准参数值
    /// </summary>
    /// <returns></returns>
    public double GetVal()
    {
        // Val is in the member's display unit. GetVal converts it to the standard unit the
        // calculations use, and SetVal converts back.
        return GetStandardVal(Val, Unit, UnitType);
    }

    /// <summary>
    ///     设置标准参数值
    /// </summary>
    /// <param name="val"></param>
    public void SetVal(double val)
    {
        Val = DataConversion(val, Unit, UnitType);
    }
}
