/*
 * Serializable motor parameter sets. NewMotorInfo groups RealParaItemSave entries into pages. Each
 * entry holds one parameter's metadata plus its raw words in Shorts. Convert builds a RealParaItem
 * from these fields and, by default, loads Shorts into it as its shown value. SetShorts refreshes
 * the stored words before a later Convert.
 */
using System;
using System.Collections.Generic;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;

namespace Servo.Project.Utility;

[Serializable]
public class NewMotorInfo
{
    public string Name { get; set; }
    public int MotorType { get; set; }
    public RealParaItemSave EncoderType { get; set; }

    /// <summary>
    /// 一级参数
    /// </summary>
    public List<RealParaItemSave> Page1 { get; set; } = new();

    /// <summary>
    /// 二级参数
    /// </summary>
    public List<RealParaItemSave> Page2 { get; set; } = new();

    /// <summary>
    /// DDR
    /// </summary>
    public List<RealParaItemSave> PageDDR { get; set; } = new();

    /// <summary>
    /// 二级参数的Pa05-10参数
    /// </summary>
    public List<RealParaItemSave> Page2PA05To10 { get; set; } = new();

    /// <summary>
    /// 三级参数
    /// </summary>
    public List<RealParaItemSave> Page3Params { get; set; } = new();

    public List<ServoParaVal> SpecialParams { get; set; } = new();
}

[Serializable]
public class RealParaItemSave
{
    public string SerialNumber { get; set; }
    public string Name { get; set; }

    public string Description { get; set; }

    public string Unit { get; set; }
    public int DefaultValue { get; set; }
    public bool IsHex { get; set; }

    public bool IsUnsigned { get; set; }

    public bool IsReadOnly { get; set; }

    /// <summary>
    /// 参数范围最小值
    /// </summary>
    public long Min { get; set; }

    /// <summary>
    /// 参数范围最大值
    /// </summary>
    public long Max { get; set; }

    /// <summary>
    /// 0:不变，1：当退出id5方式变化才可生效;2:断电后发送开始编码设定后生效;3：只在伺服断电后生效
    ///4：modbus等通讯地址 5.电源重启生效
    /// </summary>
    public int ChangeState { get; set; }

    /// <summary>
    /// 参数在modbus中的地址
    /// </summary>
    public ushort ModbusAddress { get; set; }

    public int StartBit { get; set; }
    public int BitLength { get; set; }

    public bool Hide { get; set; }

    public List<int> FitMode = new();

    public int AxisFitMode { get; set; }

    public ParameterType Type { get; set; }

    public List<ItemStruct> Items { get; set; } = new();

    /// <summary>
    /// Raw words of the value: SetShorts fills them and Convert hands them to SetShowValue.
    /// </summary>
    public short[] Shorts { get; set; }

    public RealParaItem Convert(bool setValue = true)
    {
        var rpi = new RealParaItem
        {
            SerialNumber = this.SerialNumber,
            Name = Name,
            Unit = Unit,
            DefaultValue = DefaultValue,
            Max = Max,
            Min = Min,
            ModbusAddress = ModbusAddress,
            AxisFitMode = AxisFitMode,
            FitMode = FitMode,
            BitLength = BitLength,
            ChangeState = ChangeState,
            Description = Description,
            Hide = Hide,
            IsHex = IsHex,
            IsReadOnly = IsReadOnly,
            IsUnsigned = IsUnsigned,
            StartBit = StartBit,
            Type = Type,
            Items = Items,
        };
        // With setValue false, the RealParaItem carries metadata only.
        if (setValue)
        {
            rpi.SetShowValue(Shorts);
        }

        // For the encoder-type parameter PA-01.0, this object's option list is rebuilt after rpi
        // is built. It gets four base entries valued 0 to 3. Four more, valued 4, 8, 9 and 10, are
        // added only when the current project reports IsDDR true; with no current project, only
        // the base four remain.
        if (SerialNumber == "PA-01.0")
        {
            Items.Clear();
            // Names go through LanguageManager, so the text is localized while the values stay
            // fixed.
            Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("未配置编码器类型"), 0));
            Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器"), 1));
            Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("ABZ编码器+HALL"), 2));
            Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("BISS-C编码器"), 3));
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsDDR == true)
            {
                Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川17位编码器"), 4));
                Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 19位编码器"), 8));
                Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("多摩川23位编码器"), 9));
                Items.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("PELTARO 23位编码器"), 10));
            }
        }

        return rpi;
    }

    public void SetShorts(short[] vals)
    {
        // A null Shorts yields a null length, which never equals vals.Length, so the array is
        // created on first use. When the lengths match, the existing array is reused and
        // overwritten in place.
        if (Shorts?.Length != vals.Length)
        {
            this.Shorts = new short[vals.Length];
        }

        // vals must not be null; after the resize both arrays have equal length, so every index is
        // in range.
        for (var i = 0; i < Shorts.Length; i++)
        {
            Shorts[i] = vals[i];
        }
    }
}
