/*
 * Holds a motor selection project: the ordered part chain, the motion segments, search settings,
 * level factors and unit choices. MotorShaftData runs the part calculations from the load end back
 * toward the front to get the load at the motor shaft. CheckMotionConfig validates the segments
 * before use, and GetMaxSpped reports their highest motor speed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Servo.BaseTool;

namespace MotorSelection.Definition.Class;

[Serializable]
public class Project
{
    /// <summary>
    ///     部品
    /// </summary>
    public List<PartInfo> PartInfos;

    /// <summary>
    ///     运转参数
    /// </summary>
    public List<MotionInfo> MotionInfos;

    /// <summary>
    ///     查询信息
    /// </summary>
    public MotorSearch MotorSearchInfo;

    /// <summary>
    ///     由部品求得的电机轴负载
    /// </summary>
    [XmlIgnore]
    public RotatingData MotorShaftData
    {
        // Every read reruns all part calculations, and those calculations rewrite each part's
        // calculated members.
        get
        {
            // The last part is the load end, and its type decides whether the chain starts with
            // rotating or linear data.
            var input = PartInfos[^1].Component.IsRotateType() ? new RotatingData():(object)new LinearMotionData();
            // 按从后往前依次往出计算
            for (var i = PartInfos.Count - 1; i > 0; i--)
            {
                // The loop stops before index 0, so the first part is never calculated here. The
                // chain must have produced RotatingData by then for the final cast to succeed.
                PartInfos[i].CalculationFormula(input, out input);
            }

            return (RotatingData)input;
        }
    }

    /// <summary>
    ///     是否是直线动作
    /// </summary>
    public bool IsLinearMotion => PartInfos[^1].Component.IsLinearMotion();

    public bool CheckMotionConfig()
    {
        for (var i = 0; i < MotionInfos.Count; i++)
        {
            // A zero interval is reported first and stops the check, even in speed model.
            if (MotionInfos[i].TimeInterval == 0)
            {
                MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("时间间隔不能为0"));
                return false;
            }
            // In speed model, only the interval is checked for each segment.
            if (IsSpeedModel)
            {
                continue;
            }
            // Acceleration and deceleration times are required only when both load and motor
            // speeds are nonzero.
            var isVelocityModel = MotionInfos[i].LoadSpeed != 0 && MotionInfos[i].MotorSpeed != 0;
            if (isVelocityModel && MotionInfos[i].AccelerationTime == 0)
            {
                MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("加速时间不能为0"));
                return false;
            }

            if (isVelocityModel && Math.Abs(MotionInfos[i].DecelerationTime) <= 0)
            {
                MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("减速时间不能为0"));
                return false;
            }
        }

        return true;
    }

    public double GetMaxSpped()
    {
        // Starting at 0 means an empty list, or one with only negative speeds, returns 0.
        var tmp = 0.0;
        MotionInfos.ForEach(item =>
        {
            if (item.MotorSpeed > tmp)
            {
                tmp = item.MotorSpeed;
            }
        });
        return tmp;
    }

    /// <summary>
    ///     水平因子
    /// </summary>
    public List<LevelSet> LevelSets;

    /// <summary>
    ///     初始化水平设置
    /// </summary>
    public void InitLevelSet()
    {
        LevelSets = new List<LevelSet>
        {
            new()
            {
                // Names are localised when this method runs, and the values 30, 6000, 100, 100 and
                // 100 are the defaults.
                Name = LanguageManager.Instance.GetResoucesString("惯量（倍）"),
                Val = 30
            },
            new()
            {
                Name = LanguageManager.Instance.GetResoucesString("最大转速（r/min）"),
                Val = 6000
            },
            new()
            {
                Name = LanguageManager.Instance.GetResoucesString("平均负载（%）"),
                Val = 100
            },
            new()
            {
                Name = LanguageManager.Instance.GetResoucesString("摩擦转矩（%）"),
                Val = 100
            },
            new()
            {
                Name = LanguageManager.Instance.GetResoucesString("最大转矩（%）"),
                Val = 100
            }
        };
    }

    

    /// <summary>
    /// When set, CheckMotionConfig skips the acceleration and deceleration checks.
    /// </summary>
    public bool IsSpeedModel;

    /// <summary>
    /// Unit choices for the interval, speeds, distance and acceleration settings.
    /// </summary>
    public Unit IntervalItem;
    public Unit SpeedRevoItem;
    public Unit SpeedItem;
    public Unit LenDistanceItem;
    public Unit AccelerateItem;
    public Unit ModerateItem;
    public Unit AccelerationItem;
}
