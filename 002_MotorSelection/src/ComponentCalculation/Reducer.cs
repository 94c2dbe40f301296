using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     减速机
/// </summary>
[Serializable]
internal class Reducer : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var i = p.GetVal("减速比");
        var jg = p.GetVal("减速机惯量");
        var ks = p.GetVal("传输效率");
        // Ratio 1:i: load inertia divides by i², torques by i, speed multiplies by i.
        output.JL = input.JL / Math.Pow(i, 2) + jg;
        output.TF = input.TF / (i * ks);
        output.TU = input.TU / (i * ks);
        output.TH = input.TH * ks / i;
        output.V = input.V * i;
        output.B = input.B;
        delivery = output;
    }
}
