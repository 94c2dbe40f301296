using System;
using System.Collections.Generic;
using MotorSelection.Definition.Enum;
using static MotorSelection.Definition.Enum.UnitProcess;

namespace MotorSelection.Definition.Class;

/// <summary>
///     部品
/// </summary>
[Serializable]
public class Part
{
    /// <summary>
    ///     部品类型
    /// </summary>
    public PartType Type;

    /// <summary>
    ///     部品型号
    /// </summary>
    public string PartName;

    /// <summary>
    ///     部品备注
    /// </summary>
    public string Comment;

    /// <summary>
    ///     类型数量
    /// </summary>
    public int Num;

    /// <summary>
    ///     成员变量
    /// </summary>
    public List<PartMember> Members;


    /// <summary>
    ///     计算列表
    /// </summary>
    public List<PartMember> CalcMembers;


    /// <summary>
    ///     获取参数值
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public double GetVal(string name)
    {
        // Find returns null when no member has this name, so a mismatched name throws here. The
        // result is in the standard unit.
        return Members.Find(item => item.Name == name).GetVal();
    }

    /// <summary>
    ///     设置参数值，用于计算输出设置
    /// </summary>
    /// <param name="name"></param>
    /// <param name="val"></param>
    public void SetVal(string name, double val)
    {
        if (CalcMembers == null || CalcMembers.Count <= 0)
        {
            return;
        }

        // A name missing from CalcMembers is ignored, so a calculation may write results that a
        // part type does not list.
        var member = CalcMembers.Find(item => item.Name == name);
        member?.SetVal(val);
    }

    public void SetMembersVal(string name, double val, string unit = "")
    {
        if (Members?.Count <= 0)
        {
            return;
        }
        var member = Members.Find(item => item.Name == name);
        if (member != null)
        {
            // An empty unit keeps the member's current unit.
            if (!string.IsNullOrEmpty(unit))
            {
                member.Unit = unit;
            }
            // Stored as given, in the member's own unit, with no conversion.
            member.Val = val;
        }
    }

    /// <summary>
    ///     是否旋转类型
    /// </summary>
    public bool IsRotateType()
    {
        // Chooses whether the chain starts from RotatingData or LinearMotionData. Motor counts as
        // rotating.
        return Type is PartType.Rotate or PartType.LinearToRotate or PartType.RotateLoad or PartType.Motor;
    }

    /// <summary>
    ///     是否直线动作类型
    /// </summary>
    public bool IsLinearMotion()
    {
        return Type is PartType.LinearLoad or PartType.RotateToLinear;
    }

}
