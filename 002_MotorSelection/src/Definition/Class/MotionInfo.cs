/*
 * Holds one motion segment's timing, speed and position settings for a project. Values are kept as
 * raw fields in standard units and as separate display values. The Show setters convert input
 * through the unit returned by the static GetFunc, check that acceleration plus deceleration time
 * fits the interval, and store the result in the raw field. They then raise the static
 * RefreshHandler but never write the display backing fields; only SetValue does, and it announces
 * all display properties at once. Motor and load speeds are tied together through the speed ratio
 * of the project's current motor shaft data.
 */
using MotorSelection.Definition.Enum;
using Servo.BaseTool;
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace MotorSelection.Definition.Class;

/// <summary>
///     运转参数
/// </summary>
[Serializable]
public class MotionInfo : INotifyPropertyChanged
{
    /// <summary>
    ///     SetValue 的显示字段序号：V0 时间间隔，V1 电机转速，V2 负载转速，V3 绝对位置，V4 加速时间，V5 减速时间，V6 加速度
    /// </summary>
    public enum EmValueIndex
    {
        V0,
        V1,
        V2,
        V3,
        V4,
        V5,
        V6
    }

    /// <summary>
    /// Static and shared by every instance; it maps a display slot number to its Unit. The setters
    /// use keys 1–6 while SetValue uses 0–6.
    /// </summary>
    public static Func<int, Unit> GetFunc;

    /// <summary>
    /// Static, so one handler serves every instance; it is raised after a successful Show setter.
    /// </summary>
    public static EventHandler RefreshHandler;

    /// <summary>
    ///     时间间隔
    /// </summary>
    public double TimeInterval;

    /// <summary>
    ///     电机转速
    /// </summary>
    public double MotorSpeed;

    /// <summary>
    ///     负载转速
    /// </summary>
    public double LoadSpeed;

    /// <summary>
    ///     绝对位置
    /// </summary>
    public double AbsolutePosition;

    /// <summary>
    ///     加速时间
    /// </summary>
    public double AccelerationTime;

    /// <summary>
    ///     减速时间
    /// </summary>
    public double DecelerationTime;

    /// <summary>
    /// Backing values for display, written only through SetValue.
    /// </summary>
    private double _showTimeinterval;
    private double _showMotorSpeed;
    private double _showLoadSpeed;
    private double _showAbsolutePosition;
    private double _showAccelerationTime;
    private double _showDecelerationTime;

    public double ShowTotalTime { get; set; }

    [XmlIgnore]
    [JsonIgnore]
    public double ShowTimeinterval
    {
        get =>  _showTimeinterval;
        set
        {
            // If no unit is registered for this slot, the input is dropped without a message.
            var item = GetFunc(1);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);
            // The negated test rejects NaN as well as a too-short interval. For example,
            // acceleration 0.1 and deceleration 0.1 reject an interval of 0.15 but accept 0.2.
            if (!(AccelerationTime + DecelerationTime <= val))
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("加速时间+减速时间>=时间间隔"));
                return;
            }
            TimeInterval = val;
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    [XmlIgnore]
    [JsonIgnore]
    public double ShowMotorSpeed
    {
        get => _showMotorSpeed;
        set
        {
            var item = GetFunc(2);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);
            MotorSpeed = val;
            // Reading MotorShaftData recomputes the whole part chain and uses its V as the
            // motor-to-load ratio, so the load speed follows.
            ChangeMotorSpeed(MotorSpeed, MotorProject.CurProject.MotorShaftData.V);
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    [XmlIgnore]
    [JsonIgnore]
    public double ShowLoadSpeed
    {
        get =>  _showLoadSpeed;
        set
        {
            var item = GetFunc(3);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);
            LoadSpeed = val;
            // This is the inverse direction: load speed 300 with ratio 10 gives motor speed 3000.
            ChangeLoadSpeed(LoadSpeed, MotorProject.CurProject.MotorShaftData.V);
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    [XmlIgnore]
    [JsonIgnore]
    public double ShowAbsolutePosition
    {
        get =>_showAbsolutePosition;
        set
        {
            var item = GetFunc(4);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);
            AbsolutePosition = val;
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    public double ShowAccelerationTime
    {
        get => _showAccelerationTime;
        set
        {
            var item = GetFunc(5);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);

            // The new acceleration time is checked against the stored interval and deceleration
            // before being accepted.
            if (!(val + DecelerationTime <= TimeInterval))
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("加速时间+减速时间>=时间间隔"));
                return;
            }
            AccelerationTime = val;
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    public double ShowDecelerationTime
    {
        get => _showDecelerationTime;
        set
        {
            var item = GetFunc(6);
            if (item == null)
            {
                return;
            }

            var val = UnitProcess.GetStandardVal(value, item.Name, item.Type);

            if (!(AccelerationTime + val <= TimeInterval))
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("加速时间+减速时间>=时间间隔"));
                return;
            }
            DecelerationTime = val;
            RefreshHandler?.Invoke(this, new EventArgs());
        }
    }

    public double ShowAngularAcceleration { get; set; }

    /// <summary>
    /// Indexes follow EmValueIndex; an unknown type changes nothing but still raises all change
    /// notifications.
    /// </summary>
    public void SetValue(double val, int type = (int)EmValueIndex.V0)
    {
        switch (type)
        {
            case 0:
                _showTimeinterval = val;
                break;
            case 1:
                _showMotorSpeed = val;
                break;
            case 2:
                _showLoadSpeed = val;
                break;
            case 3:
                _showAbsolutePosition = val;
                break;
            case 4:
                _showAccelerationTime = val;
                break;
            case 5:
                _showDecelerationTime = val;
                break;
            case 6:
                ShowAngularAcceleration = val;
                break;
        }
        RaiseChanged();
    }

    public double ShowDeceleration { get; set; }

    /// <summary>
    /// The load speed is the motor speed divided by the ratio; a ratio of 0 yields infinity or NaN.
    /// </summary>
    public void ChangeMotorSpeed(double val, double speedCoefficient)
    {
        MotorSpeed = val;
        LoadSpeed = val / speedCoefficient;
    }

    public void ChangeLoadSpeed(double val, double speedCoefficient)
    {
        LoadSpeed = val;
        MotorSpeed = val * speedCoefficient;
    }

    /// <summary>
    /// Recomputes the load speed from the kept motor speed when the ratio changes.
    /// </summary>
    public void RefreshLoadSpeed(double speedCoefficient)
    {
        LoadSpeed = MotorSpeed / speedCoefficient;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises every display name on each call, so bound views reread all values even if only one
    /// changed.
    /// </summary>
    public void RaiseChanged()
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowTotalTime"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowTimeinterval"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowMotorSpeed"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowLoadSpeed"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowAbsolutePosition"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowAccelerationTime"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowDecelerationTime"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowAngularAcceleration"));
    }

    /// <summary>
    /// Raw fields are copied by the object initializer, so the Show setters' unit lookup and
    /// validation are bypassed. Display values then go through SetValue on the new instance.
    /// </summary>
    public MotionInfo DeepClone()
    {
        var info = new MotionInfo
        {
            TimeInterval = TimeInterval,
            MotorSpeed = MotorSpeed,
            LoadSpeed = LoadSpeed,
            AbsolutePosition = AbsolutePosition,
            AccelerationTime = AccelerationTime,
            DecelerationTime = DecelerationTime,
            ShowTotalTime = ShowTotalTime
        };
        info.SetValue(ShowTimeinterval, 0);
        info.SetValue(ShowMotorSpeed, 1);
        info.SetValue(ShowLoadSpeed, 2);
        info.SetValue(ShowAbsolutePosition, 3);
        info.SetValue(ShowAccelerationTime, 4);
        info.SetValue(ShowDecelerationTime, 5);
        info.SetValue(ShowAngularAcceleration, 6);
        return info;
    }
}
