/*
 * Adds a friction force from the Part to the friction component F of the linear load data. Every
 * other field passes through unchanged.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     直线动作部品摩擦力成分
/// </summary>
[Serializable]
internal class LinearMotionFrictionComponent : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new LinearMotionData();

        var ff = p.GetVal("摩擦力") / DataInteraction.G; // N -> kgf, the unit of F

        output.WA = input.WA;
        output.WJ = input.WJ;
        output.U = input.U;
        output.H = input.H;
        // Friction from successive parts accumulates here, leaving U and H unaffected.
        output.F = input.F + ff;
        output.V = input.V;
        output.A = input.A;
        output.B = input.B;
        delivery = output;
    }
}
