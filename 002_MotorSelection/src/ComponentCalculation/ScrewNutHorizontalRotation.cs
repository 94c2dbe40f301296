/*
 * Converts horizontal linear data into rotating data for a fixed screw whose nut is driven. The
 * nut's hollow-cylinder mass travels with the table, so it joins the reflected mass and the
 * friction load. Its own spin inertia adds directly, and its mass and inertia are stored on the
 * part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     丝杠固定、螺母旋转（水平方向）
/// </summary>
[Serializable]
internal class ScrewNutHorizontalRotation : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var density = p.GetVal("螺母密度");
        var ln = p.GetVal("螺母长度");
        var dno = p.GetVal("螺母外径");
        var dni = p.GetVal("螺母内径");
        var pb = p.GetVal("丝杠导程");
        var mt = p.GetVal("工作台质量");
        var mc = p.GetVal("摩擦系数");
        var ks = p.GetVal("传输效率");
        // The nut is a hollow cylinder that turns and also travels with the table.
        var mn = Math.PI * (Math.Pow(dno, 2) - Math.Pow(dni, 2)) / 4 * ln * density * Math.Pow(10, -3);
        // Hollow-cylinder inertia m·(do²+di²)/8. With di=0 it equals the solid-cylinder m·d²/8,
        // and a di larger than do makes the mass negative.
        var jn = mn * (Math.Pow(dno, 2) + Math.Pow(dni, 2)) / 8;
        output.JL = (input.WA + mt + mn + input.WJ) * Math.Pow(pb / (2 * Math.PI), 2) + jn;
        output.TF = (input.F + mc * (input.WA + mt + mn)) * DataInteraction.G * pb * Math.Pow(10, -2) / (2 * Math.PI * ks);
        output.TU = input.U * DataInteraction.G * pb * Math.Pow(10, -2) / (2 * Math.PI * ks);
        output.TH = input.H * DataInteraction.G * pb * Math.Pow(10, -2) * ks / (2 * Math.PI);
        // One lead per turn, the same speed conversion as the ball screw.
        output.V = input.V * 60 / (pb * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("螺母质量", mn);
        p.SetVal("螺母惯量", jn);
    }
}
