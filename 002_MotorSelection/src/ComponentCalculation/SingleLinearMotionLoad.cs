using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     直线运动负载
/// </summary>
[Serializable]
internal class SingleLinearMotionLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new LinearMotionData();

        var m = p.GetVal("质量");

        // A moving mass: its inertia, and its weight wherever the converting part takes weight.
        output.WA = input.WA + m;
        output.WJ = input.WJ;
        output.U = input.U;
        output.H = input.H;
        output.F = input.F;
        output.V = input.V;
        output.A = input.A;
        output.B = input.B;
        delivery = output;
    }
}
