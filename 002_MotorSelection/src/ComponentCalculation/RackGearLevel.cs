using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     齿条驱动齿轮（直线运动->旋转）
/// </summary>
[Serializable]
internal class RackGearLevel : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new LinearMotionData();

        var density = p.GetVal("齿轮密度");
        var tg = p.GetVal("齿轮厚度");
        var dg = p.GetVal("齿轮直径");
        var mr = p.GetVal("齿条质量");
        var ks = p.GetVal("传输效率");
        var mg = Math.PI * Math.Pow(dg, 2) * tg * density * Math.Pow(10, -3) / 4;
        var jg = mg * Math.Pow(dg, 2) / 8;
        // Rotating inertia at the pitch radius becomes an equivalent mass J·4/d², which has no
        // weight (WJ). A torque T becomes the force T/(d/2), in kgf like the other linear forces.
        var arm = dg * Math.Pow(10, -2) / 2;
        output.WA = mr;
        output.WJ = (input.JL + jg) * 4 / Math.Pow(dg, 2);
        output.F = input.TF / (arm * DataInteraction.G * ks);
        output.U = input.TU / (arm * DataInteraction.G * ks);
        output.H = input.TH * ks / (arm * DataInteraction.G);
        // r/min to mm/s: one turn moves the rack π·d.
        output.V = input.V * Math.PI * dg * 10 / 60;
        output.A = input.B;
        delivery = output;
        p.SetVal("齿轮质量", mg);
        p.SetVal("齿轮惯量", jg);
    }
}
