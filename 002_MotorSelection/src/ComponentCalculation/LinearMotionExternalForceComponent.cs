using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     直线动作部品外力成分
/// </summary>
[Serializable]
internal class LinearMotionExternalForceComponent : IDataProcess
{
    /// <summary>
    ///     运算
    /// </summary>
    /// <param name="accept"></param>
    /// <param name="p"></param>
    /// <param name="delivery"></param>
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new LinearMotionData();
        // Adds to both U and H, so the force enters the driving and holding torques downstream.
        var f = p.GetVal("外力") / DataInteraction.G; // N -> kgf, the unit of U, H and F

        // All other fields are copied, so the part adds force without changing mass or speed.
        output.WA = input.WA;
        output.WJ = input.WJ;
        output.U = input.U + f;
        output.H = input.H + f;
        output.F = input.F;
        output.V = input.V;
        output.A = input.A;
        output.B = input.B;
        delivery = output;
    }
}
