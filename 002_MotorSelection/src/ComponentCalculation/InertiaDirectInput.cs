/*
 * Adds a directly entered inertia value to the incoming load and passes torques, speed and B
 * through unchanged; it writes nothing back to the Part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     惯量直接输入
/// </summary>
[Serializable]
internal class InertiaDirectInput : IDataProcess
{
    /// <summary>
    ///     运算
    /// </summary>
    /// <param name="accept"></param>
    /// <param name="p"></param>
    /// <param name="delivery"></param>
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();
        // The value comes from GetVal, so it is already converted from its entered unit to the
        // standard unit.
        var j = p.GetVal("惯量");
        output.JL = input.JL + j;
        output.TF = input.TF;
        output.TU = input.TU;
        output.TH = input.TH;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
    }
}
