/*
 * Holds one parameter value keyed by serial number in two forms: raw register words in
 * ShortsValue, and a decoded number in Value or, for four words, in LongValue. The constructors
 * and SetValue overloads keep both in step, decoding through ParamReader and encoding through
 * WordsHelper, with word counts taken from the current project.
 */
using Servo.BaseTool.Tools;

using ServoView;

using System;
using System.Xml.Serialization;

namespace Servo.Project.Utility;

[Serializable]
public class ServoParaVal {
    public ServoParaVal() {
    }

    public ServoParaVal(string serialNumber) : this() {
        SerialNumber = serialNumber;
    }

    public ServoParaVal(string serialNumber, short[] val) : this(serialNumber) {
        SetValue(val);
    }

    public short[] ShortsValue { get; set; } = new short[0];
    private int _value;
    public int AxisNum;

    public string SerialNumber {
        get;
        set;
    }

    public int Value {
        get => _value;
        set {
            _value = value;
        }
    }

    /// <summary>
    /// 获取默认值存储过来的
    /// </summary>
    public long LongValue {
        get;
        set;
    }

    /// <summary>
    /// Unlike SetValue(int), Value stays 0 here when no parameter info is found.
    /// </summary>
    public ServoParaVal(string serialNumber, int val) : this(serialNumber) {
        var vaitem = ProjectManager.Instance.CurrentProject?.GetParamInfo(serialNumber);
        if(vaitem is not null) {
            var tempShorts = new short[vaitem.ValueLength];
            WordsHelper.Int2Shorts(serialNumber, val, ref tempShorts);
            ShortsValue = tempShorts;
            Value = val;
        }
    }

    public void SetValue(params short[] shorts) {
        if(ShortsValue.Length != shorts.Length) {
            ShortsValue = new short[shorts.Length];
        }

        for(var i = 0; i < shorts.Length; i++) {
            ShortsValue[i] = shorts[i];
        }
        var val = ParamReader.ReadDoubleVal(this);
        // Four words go to LongValue. Otherwise Value is set only when the decoded double prints
        // as an integer, so 12.5 leaves Value unchanged.
        if(shorts.Length == 4) {
            LongValue = (long)val;
        } else if(int.TryParse(val.ToString(), out var iout)) {
            _value = iout;
        }
    }

    /// <summary>
    /// Value is always updated, but the words are re-encoded only when a project knows
    /// SerialNumber; otherwise ShortsValue keeps its old contents.
    /// </summary>
    public void SetValue(int value) {
        _value = value;
        var vaitem = ProjectManager.Instance.CurrentProject?.GetParamInfo(SerialNumber);
        if(vaitem is not null) {
            var tempShorts = new short[vaitem.ValueLength];
            WordsHelper.Int2Shorts(SerialNumber, value, ref tempShorts);
            ShortsValue = tempShorts;
        }
    }
}
