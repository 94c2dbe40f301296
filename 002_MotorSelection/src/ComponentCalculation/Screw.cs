/*
 * Reflects rotating data across a screw into linear data. Screw and load inertia become an
 * inertia-only mass WJ, torques become forces through the lead, and speed follows one lead per
 * turn.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     丝杠（直线运动->旋转，螺母直线运动带动丝杠旋转）
/// </summary>
[Serializable]
internal class Screw : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new LinearMotionData();

        var density = p.GetVal("丝杠密度");
        var lb = p.GetVal("丝杠长度");
        var db = p.GetVal("丝杠直径");
        var pb = p.GetVal("丝杠导程");
        var ks = p.GetVal("传输效率");
        var mb = Math.PI * Math.Pow(db, 2) * lb * density * Math.Pow(10, -3) / 4;
        var jb = mb * Math.Pow(db, 2) / 8;
        // Inverse of the screw drive: inertia J becomes the mass J·(2π/P)², a torque T the force
        // 2π·T/P.
        var arm = pb * Math.Pow(10, -2) / (2 * Math.PI);
        // Example: lead 1 gives a factor of (2π)² ≈ 39.5 per unit of inertia.
        output.WJ = (input.JL + jb) * Math.Pow(2 * Math.PI / pb, 2);
        output.F = input.TF / (arm * DataInteraction.G * ks);
        output.U = input.TU / (arm * DataInteraction.G * ks);
        output.H = input.TH * ks / (arm * DataInteraction.G);
        // Example: V=600 and pb=1 give 600·10/60 = 100.
        output.V = input.V * pb * 10 / 60;
        output.A = input.B;
        delivery = output;
        p.SetVal("丝杠质量", mb);
        p.SetVal("丝杠惯量", jb);
    }
}
