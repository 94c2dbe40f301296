using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     垂直直线运动负载（可带平衡块）
/// </summary>
[Serializable]
internal class VerticalLinearMotion : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new LinearMotionData();

        var m = p.GetVal("质量");
        var mb = p.GetVal("平衡块质量");

        // Load and counterweight both move (inertia only, WJ); their weight difference is lifted
        // and held.
        output.WA = input.WA;
        output.WJ = input.WJ + m + mb;
        output.U = input.U + m - mb;
        output.H = input.H + m - mb;
        output.F = input.F;
        output.V = input.V;
        output.A = input.A;
        output.B = input.B;
        delivery = output;
    }
}
