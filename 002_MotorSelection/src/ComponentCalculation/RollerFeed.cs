/*
 * Turns linear workpiece data into motor-side rotating data for a pair of rollers gripping the
 * work. The drive roller diameter sets the torque arm and the speed, the driven roller's inertia
 * is scaled by (d1/d2)², and both rollers' masses and inertias are written to the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     辊子进给（驱动辊与压紧辊夹送工件）
/// </summary>
[Serializable]
internal class RollerFeed : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var density1 = p.GetVal("驱动辊密度");
        var d1 = p.GetVal("驱动辊直径");
        var l1 = p.GetVal("驱动辊长度");
        var density2 = p.GetVal("从动辊密度");
        var d2 = p.GetVal("从动辊直径");
        var l2 = p.GetVal("从动辊长度");
        var mw = p.GetVal("工件质量");
        var mc = p.GetVal("摩擦系数");
        var ks = p.GetVal("传输效率");
        // Both rollers are solid cylinders; the driven roller turns d1/d2 times as fast.
        var m1 = Math.PI * Math.Pow(d1, 2) * l1 * density1 * Math.Pow(10, -3) / 4;
        var m2 = Math.PI * Math.Pow(d2, 2) * l2 * density2 * Math.Pow(10, -3) / 4;
        var j1 = m1 * Math.Pow(d1, 2) / 8;
        var j2 = m2 * Math.Pow(d2, 2) / 8;
        // Example: d1=4 and d2=2 give a ratio of 2, so the driven roller's inertia counts 2² = 4
        // times. A zero d2 makes the ratio infinite.
        output.JL = (input.WA + mw + input.WJ) * Math.Pow(d1, 2) / 4 + j1 + j2 * Math.Pow(d1 / d2, 2);
        // Friction covers the workpiece and WA weight; WJ masses add inertia only.
        output.TF = (input.F + mc * (input.WA + mw)) * DataInteraction.G * d1 * Math.Pow(10, -2) / (2 * ks);
        output.TU = input.U * DataInteraction.G * d1 * Math.Pow(10, -2) / (2 * ks);
        output.TH = input.H * DataInteraction.G * d1 * Math.Pow(10, -2) * ks / 2;
        output.V = input.V * 60 / (Math.PI * d1 * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("驱动辊质量", m1);
        p.SetVal("驱动辊惯量", j1);
        p.SetVal("从动辊质量", m2);
        p.SetVal("从动辊惯量", j2);
    }
}
