using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     旋转动作部品外力成分
/// </summary>
[Serializable]
internal class RotatingExternalForceComponent : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var f = p.GetVal("外力");
        var r = p.GetVal("作用半径");
        // Force (N) at radius r (cm) gives the torque f·r·10⁻² N·m, added to driving and holding.
        var t = f * r * Math.Pow(10, -2);

        output.JL = input.JL;
        output.TF = input.TF;
        output.TU = input.TU + t;
        output.TH = input.TH + t;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
        p.SetVal("外力转矩", t);
    }
}
