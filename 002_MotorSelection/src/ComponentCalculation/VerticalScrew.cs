/*
 * Converts vertical linear load data into motor-side rotating data through a ball screw. Masses
 * reflect through (pb/2π)², forces become torques through the lead with the efficiency, and the
 * screw's mass and inertia are stored on the part. No friction coefficient is read.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     滚珠丝杠（垂直方向）
/// </summary>
[Serializable]
internal class VerticalScrew : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var density = p.GetVal("丝杠密度");
        var lb = p.GetVal("丝杠长度");
        var db = p.GetVal("丝杠直径");
        var pb = p.GetVal("丝杠导程");
        var mt = p.GetVal("工作台质量");
        var ks = p.GetVal("传输效率");
        var mb = Math.PI * Math.Pow(db, 2) * lb * density * Math.Pow(10, -3) / 4;
        var jb = mb * Math.Pow(db, 2) / 8;
        // WJ adds inertia only; WA and the table mass appear again in the weight terms below.
        output.JL = (input.WA + mt + input.WJ) * Math.Pow(pb / (2 * Math.PI), 2) + jb;
        // Vertical: the weight acts along the screw, so it adds to the driving and holding torques.
        output.TF = input.F * DataInteraction.G * pb * Math.Pow(10, -2) / (2 * Math.PI * ks);
        output.TU = (input.U + input.WA + mt) * DataInteraction.G * pb * Math.Pow(10, -2) / (2 * Math.PI * ks);
        output.TH = (input.H + input.WA + mt) * DataInteraction.G * pb * Math.Pow(10, -2) * ks / (2 * Math.PI);
        // Example: V=100 and pb=1 give 100·60/10 = 600.
        output.V = input.V * 60 / (pb * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("丝杠质量", mb);
        p.SetVal("丝杠惯量", jb);
    }
}
