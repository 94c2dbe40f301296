/*
 * Adds a friction force acting at a radius to the incoming rotating data as extra TF torque.
 * Inertia, TU, TH, speed and B are left unchanged, and the resulting torque is stored on the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     旋转动作部品摩擦力成分
/// </summary>
[Serializable]
internal class RotatingFrictionComponent : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var ff = p.GetVal("摩擦力");
        var r = p.GetVal("作用半径");
        // Example: a force of 50 at radius 4 gives 50·4·10⁻² = 2.
        var t = ff * r * Math.Pow(10, -2);

        output.JL = input.JL;
        output.TF = input.TF + t;
        output.TU = input.TU;
        output.TH = input.TH;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
        p.SetVal("摩擦转矩", t);
    }
}
