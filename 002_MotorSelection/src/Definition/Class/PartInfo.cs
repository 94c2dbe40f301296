/*
 * Ties a Part's data to its toolbar images and its calculation strategy. It runs that strategy
 * against the part and clones the whole entry. The images and calculation object are excluded from
 * XML and JSON serialization.
 */
using MotorSelection.ComponentCalculation;
using Servo.BaseTool.Tools;
using System;
using System.Text.Json.Serialization;
using System.Windows.Media;
using System.Xml.Serialization;

namespace MotorSelection.Definition.Class;

/// <summary>
///     工具栏成员
/// </summary>
[Serializable]
public class PartInfo
{
    /// <summary>
    /// Initialised to an empty Part, so a new entry never starts with a null Component.
    /// </summary>
    public Part Component = new();

    [XmlIgnore]
    [JsonIgnore]
    public ImageSource PicFilePath { get; set; }

    [XmlIgnore]
    [JsonIgnore]
    public ImageSource PicSelectedFilePath { get; set; }

    /// <summary>
    ///     部品的计算方法
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public IDataProcess Calculation { get; set; }

    /// <summary>
    ///     实际计算方法
    /// </summary>
    /// <param name="accept"></param>
    /// <param name="delivery"></param>
    public void CalculationFormula(object accept, out object delivery)
    {
        // Component is passed by ref so the strategy can write computed values into the part's
        // calculated members.
        Calculation.Calculation(accept, ref Component, out delivery);
    }

    public void CalculationFormula()
    {
        // Feeds default input of the matching kind and discards the output; the point is the side
        // effect of refreshing the part's calculated masses and inertias.
        var input = Component.IsRotateType() ? new RotatingData():(object)new LinearMotionData();
        Calculation.Calculation(input, ref Component, out var _);
    }

    public PartInfo DeepClone()
    {
        // Component and Calculation go through Clone.SerialClone, while the image sources are
        // assigned by reference and shared with the original.
        return new PartInfo
        {
            Component = Clone.SerialClone(Component),
            PicFilePath = PicFilePath,
            PicSelectedFilePath = PicSelectedFilePath,
            Calculation = Clone.SerialClone(Calculation)
        };
    }
}
