using System;

namespace Servo.Project.Utility;

/// <summary>
/// 单一项目结构体
/// </summary>
[Serializable]
public class ItemStruct
{
    /// <summary>
    /// 描述
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Holds an int, short or string depending on the constructor used, so readers must check the
    /// boxed type.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// 带值的描述
    /// </summary>
    /// <param name="name"></param>
    /// <param name="val"></param>
    public ItemStruct(string name, int val)
    {
        Name = name;
        Value = val;
    }

    public ItemStruct(string name, short val)
    {
        Name = name;
        Value = val;
    }

    public ItemStruct(string name, string val)
    {
        Name = name;
        Value = val;
    }

    /// <summary>
    /// Parameterless constructor needed for serialization.
    /// </summary>
    public ItemStruct()
    {
    }
}
