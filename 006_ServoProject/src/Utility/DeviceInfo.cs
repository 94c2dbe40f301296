/*
 * Describes one servo drive by its type string, series number, serial code, firmware version and
 * motor data, and answers model and firmware questions from those values. Most checks pair
 * Servoseries with a ServoModel number and SerialNo with a SerialType code, both kept as plain
 * ints. IsSameModel combines IsSameSerialType on the type strings with IsSameSerialNum on the
 * series numbers, which treat DS5L/DS5L1 and DS5C/DS5C1 as one model. It also records whether only
 * one side is a DS5C1 in the isDS5CWithDS5C1 field. Servotype and Firmversion must be filled
 * first, because several checks parse or compare them.
 */
using System;
using System.Collections.Generic;
using Servo.BaseTool.Enum;

namespace Servo.Project.Utility;

public class DeviceInfo
{
    /// <summary>
    /// These are the codes SerialNo is compared with below; some checks write 0x31 in decimal as
    /// 49.
    /// </summary>
    public enum SerialType
    {
        Normal = 0x31,
        LowPressure = 0x32,
        OneForNAxis = 0x33,
    }

    /// <summary>
    /// Several names share one number (DS5 and DS3ZJ are 50, DF3E and DM5F are 1), so casting such
    /// a number back to ServoModel yields only one of the names.
    /// </summary>
    public enum ServoModel
    {
        DS5B = 51,

        DS5L = 52,

        DS5E = 53,

        DS5C = 54,

        DS5C1 = 59,

        DS5F = 55,

        DS5K = 56,

        DS5K1 = 58,

        DS5L1 = 57,

        DF3E = 1,

        DS5 = 50,

        DS3ZJ = 50,

        DS3 = 30,

        DS3E_L = 31,

        DM5F = 1,

        DM5K = 2,

        DM5C = 3,

        DM6C = 5,

        DS5N = 60,

        DS5P = 64,

        DS5L2 = 61,

        DS5C2 = 63,

        DS5C1_ = 62,

        DS5C5 = 65,

        DS5K2 = 66,

        DS5L1S = 67,

        DS5C2_FS = 68,

        DS5C1S = 69,

        DL6 = 70,

        DS6C = 72,

        DL5C = 74,

        DS5Z = 101
    }

    public string Servotype; //驱伺类型
    public int ServoModelVal; //伺服型号
    public int Servoseries;
    /// <summary>
    /// IsSameModel and IsDS5CToDS5C1 accept 0 from the other side as matching any code.
    /// </summary>
    public int SerialNo;
    public string Firmversion; //固件版本号
    public string Hardversion; //硬件版本号


    public string Runtime;
    public string Powfrequency; //固有频率
    public int NaturalFrequency;
    public int ZJNum;
    /// <summary>
    /// One entry per axis, keyed by ServoAxis; starts empty.
    /// </summary>
    public Dictionary<ServoAxis, MotorBasicInfo> MotorBaiscInfos = new();
    /// <summary>
    /// Overwritten by every IsSameModel call through the out argument of IsSameSerialType.
    /// </summary>
    public bool isDS5CWithDS5C1;

    public bool IsDS5C => Servoseries == 54 && SerialNo == 0x31;

    public bool IsDM5C => Servoseries == 3 && SerialNo == 0x33;

    public bool IsDM6C_S => Servoseries == 5 && SerialNo == 0x33;

    public bool IsDS5L2 => Servoseries == 61 && SerialNo == 0x31;

    public bool IsDS5C2 => Servoseries == 63 && SerialNo == 0x31;

    /// <summary>
    /// DL5C also counts as DL6, so this is true for series 74 as well as 70.
    /// </summary>
    public bool IsDL6 => Servoseries == 70 && SerialNo == 0x31 || IsDL5C;

    public bool IsDL5C => Servoseries == 74 && SerialNo == 0x31;

    public bool IsDL6C => Servoseries == 72 && SerialNo == 0x31;

    public bool IsDS5C1_ => Servoseries == 62 && SerialNo == 0x31;

    /// <summary>
    /// 禁止编辑时改参数
    /// DS5低配 || DS5C D3版本为 &gt;=3770才是禁掉的
    /// </summary>
    public bool IsProhibitParamsModify =>
        (Servoseries == 1 && SerialNo == 50) ||
        (Servoseries == 60 && SerialNo == 49 && Convert.ToInt16(Firmversion, 16) >= Convert.ToInt16("3770", 16));

    /// <summary>
    /// Bit 0 or bit 1 of PA_Value marks a linear motor: PA_Value 2 makes both this and IsDDR true,
    /// PA_Value 1 only this.
    /// </summary>
    public bool IsLinerMotor => (PA_Value & 0x01) == 0x01 || (PA_Value & 0x02) == 0x02;


    public int PA_Value { get; set; }


    public bool IsDDR => (PA_Value & 0x02) == 0x02;

    /// <summary>
    /// 正常版DS5
    /// </summary>
    /// <returns></returns>

    public bool IsNormalDs5()
    {
        // Series 30 with code 0x31 gives false, series 50 with 0x31 gives true; an empty Servotype
        // always gives false.
        return !string.IsNullOrEmpty(Servotype) && (Servoseries > 0x1F || SerialNo != 0x31);
    }

    /// <summary>
    /// 多轴版DS5
    /// </summary>
    /// <returns></returns>

    public bool IsMultiAxisModel()
    {
        return !string.IsNullOrEmpty(Servotype) && SerialNo == 0x33;
    }

    /// <summary>
    /// 高中低配一样
    /// DS5 &gt;=3630
    /// DS3E &gt;=3270
    /// </summary>
    /// <returns></returns>

    public bool Check2()
    {
        // && binds tighter than ||, so there are two branches. Series 51 or above, or a code above
        // 0x31, needs firmware of at least "3630". Series below 51 with code 0x31 needs "3270".
        // The comparison is ordinal text, so "3700" passes "3630", and a null Firmversion sorts
        // below both.
        return !string.IsNullOrEmpty(Servotype) &&
               ((Servoseries >= 0x33 || SerialNo > 0x31) &&
                string.Compare(Firmversion, "3630", StringComparison.Ordinal) >= 0 ||
                Servoseries < 0x33 && SerialNo == 0x31 &&
                string.Compare(Firmversion, "3270", StringComparison.Ordinal) >= 0);
    }

    /// <summary>
    /// DS5K2
    /// </summary>
    /// <returns></returns>

    public bool IsDS5K2 => Servoseries == 66 && SerialNo == 49;

    /// <summary>
    /// DS5C5
    /// </summary>
    /// <returns></returns>

    public bool IsDS5C5 => Servoseries == 65 && SerialNo == 49;

    /// <summary>
    /// DS5C2_FS
    /// </summary>
    /// <returns></returns>

    public bool IsDS5C2_FS => Servoseries == 68 && SerialNo == 49;

    /// <summary>
    /// 是否支持第二组增益切换
    /// </summary>
    /// <returns></returns>

    public bool IsDS5C2OfTheSameKind => IsDS5C2 || IsDS5C5 || IsDS5K2 || IsDM6C_S || IsDS5C2_FS || IsDL6 || IsDL6C ||
                                        IsDL5C || IsDS5L2;


    /// <summary>
    /// Same series numbers as IsDS5C2OfTheSameKind, but no serial code is checked, so a series
    /// number alone is enough.
    /// </summary>
    public static bool IsDS5C2ofTheSameKind(int servoseries)
    {
        return servoseries == 63 || servoseries == 65 || servoseries == 66 || servoseries == 5 ||
               servoseries == 68 || servoseries is 70 or 72 or 74 or 61;
    }

    /// <summary>
    /// 判断是否型号相同
    /// DS5C和DS5C1例外
    /// </summary>
    /// <param name="deviceInfo"></param>
    /// <returns></returns>

    public bool IsSameModel(DeviceInfo deviceInfo)
    {
        var isSameServerType = IsSameSerialType(deviceInfo.Servotype, out isDS5CWithDS5C1);
        // Runs on the other device with this series, so a series of 0 on the other device matches
        // anything.
        var isSameServerNum = deviceInfo.IsSameSerialNum(Servoseries);
        return (isSameServerNum && isSameServerType) && (SerialNo == deviceInfo.SerialNo || deviceInfo.SerialNo == 0);
    }

    /// <summary>
    /// 判断是否是同种驱编号
    /// DS5C类和DS5C1不一样
    /// </summary>

    public bool IsSameSerialNum(int lastSerialNum)
    {
        // 0x34 (DS5L) pairs with 0x39 (DS5L1), and 0x36 (DS5C) with 0x3B (DS5C1); for example, 54
        // against 59 returns true.
        return lastSerialNum == Servoseries
               || Servoseries == 0 ||
               ((lastSerialNum == 0x39 || lastSerialNum == 0x34) && (Servoseries == 0x39 || Servoseries == 0x34)) ||
               ((lastSerialNum == 0x36 || lastSerialNum == 0x3B) && (Servoseries == 0x36 || Servoseries == 0x3B));
    }

    /// <summary>
    /// 判断是否驱动器型号是否相同
    /// </summary>

    public bool IsSameSerialType(string serialtwo, out bool isDS5CWithDS5C1)
    {
        var a = Servotype;
        var b = serialtwo;
        isDS5CWithDS5C1 = false;
        // Two empty strings count as the same type; exactly one empty string never matches.
        if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b)) return true;
        if (string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b)) return false;
        if (!string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b)) return false;

        if (Servotype.Contains("DS5L") && serialtwo.Contains("DS5L"))
        {
            // Folding DS5L1 into DS5L makes "DS5L1" and "DS5L" compare equal.
            a = Servotype.Replace("DS5L1", "DS5L");
            b = serialtwo.Replace("DS5L1", "DS5L");
        }

        if (Servotype.Contains("DS5C") && serialtwo.Contains("DS5C"))
        {
            a = Servotype.Replace("DS5C1", "DS5C");
            b = serialtwo.Replace("DS5C1", "DS5C");
            // The flag is raised only when exactly one side contains "DS5C1".
            if (Servotype.Contains("DS5C1") && !serialtwo.Contains("DS5C1") ||
                !Servotype.Contains("DS5C1") && serialtwo.Contains("DS5C1"))
                isDS5CWithDS5C1 = true;
        }

        return a.Equals(b);
    }

    /// <summary>
    /// ds5c和ds5c1转换时，除了型号外，识别还是DS5C
    /// </summary>

    public bool IsDS5CToDS5C1(DeviceInfo deviceInfo)
    {
        // True only for a 54 and 59 pair in either order, each with code 49 or 0.
        return (deviceInfo.Servoseries == 54 && (deviceInfo.SerialNo == 49 || deviceInfo.SerialNo == 0) &&
                Servoseries == 59 && (SerialNo == 49 || SerialNo == 0)) ||
               (deviceInfo.Servoseries == 59 && (deviceInfo.SerialNo == 49 || deviceInfo.SerialNo == 0) &&
                Servoseries == 54 && (SerialNo == 49 || SerialNo == 0));
    }

    /// <summary>
    /// 判断IO端子布局图片是否需要转到DS5C类的布局图片
    /// </summary>

    public bool IsDS5CToDS5C1(SaveSevroPgroupData saveServo)
    {
        // Same rule as the DeviceInfo overload, with ServoSerialNo in the series role and
        // ServoSerialNum as the code.
        return (saveServo.ServoSerialNo == 54 && (saveServo.ServoSerialNum == 49 || saveServo.ServoSerialNum == 0) &&
                Servoseries == 59 && (SerialNo == 49 || SerialNo == 0)) ||
               (saveServo.ServoSerialNo == 59 && (saveServo.ServoSerialNum == 49 || saveServo.ServoSerialNum == 0) &&
                Servoseries == 54 && (SerialNo == 49 || SerialNo == 0));
    }

    /// <summary>
    /// 判断是否是热功率计算的参数
    /// </summary>

    public bool IsThermalPowerParas(string ver1)
    {
        // Only the first three characters are read, as hex: "3750" gives 0x375, which passes
        // 0x374. Both strings need three hex digits or Convert throws.
        var first = Convert.ToInt16(ver1[..3], 16) >= Convert.ToInt16("374", 16);
        var second = Convert.ToInt16(Firmversion[..3], 16) >= Convert.ToInt16("374", 16);
        // With ver1 "3750" and a Firmversion of "3700" (0x370), exactly one side passes, so the
        // result is true.
        var isComplex = first != second;
        return (Servoseries >= 0x32 || SerialNo > 0x31) && isComplex;
    }
}

/// <summary>
/// Speeds, torque and encoder precision are stored as strings, while the two currents are decimals.
/// </summary>
public class MotorBasicInfo
{
    /// <summary>
    /// 电机编号
    /// </summary>
    public string Motormodel { get; set; }

    /// <summary>
    /// 电机代码
    /// </summary>
    public string Motorcode { get; set; }

    /// <summary>
    /// 额定转速
    /// </summary>
    public string Ratedspeed { get; set; }

    /// <summary>
    /// 最大转速
    /// </summary>
    public string Maxspeed { get; set; }

    /// <summary>
    /// 额定电流
    /// </summary>
    public decimal Ratedcurrent { get; set; }

    /// <summary>
    /// 最大电流
    /// </summary>
    public decimal Peakcurrent { get; set; }

    /// <summary>
    /// 额定扭矩
    /// </summary>
    public string Ratedtorque { get; set; }

    /// <summary>
    /// 编码器精度
    /// </summary>
    public string Feedprecision { get; set; }
}
