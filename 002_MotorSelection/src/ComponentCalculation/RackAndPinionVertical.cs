/*
 * Converts vertical linear load data into motor-side rotating data through a pinion. Masses
 * reflect at the pitch radius, forces become torques at dp/2 with the efficiency applied, and
 * linear speed becomes rotational speed.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     齿条移动、齿轮驱动（垂直方向）
/// </summary>
[Serializable]
internal class RackAndPinionVertical : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var density = p.GetVal("齿轮密度");
        var tp = p.GetVal("齿轮厚度");
        var dp = p.GetVal("齿轮直径");
        var mr = p.GetVal("齿条质量");
        var mt = p.GetVal("工作台质量");
        var ks = p.GetVal("传输效率");
        var mp = Math.PI * Math.Pow(dp, 2) * tp * density * Math.Pow(10, -3) / 4;
        var jp = mp * Math.Pow(dp, 2) / 8;
        // WJ masses count for inertia only, while WA, rack and table masses also appear in the
        // lift and hold torques below.
        output.JL = (input.WA + mr + mt + input.WJ) * Math.Pow(dp, 2) / 4 + jp;
        // Vertical: rack and table weight add to the driving and holding torques.
        output.TF = input.F * DataInteraction.G * dp * Math.Pow(10, -2) / (2 * ks);
        output.TU = (input.U + input.WA + mr + mt) * DataInteraction.G * dp * Math.Pow(10, -2) / (2 * ks);
        output.TH = (input.H + input.WA + mr + mt) * DataInteraction.G * dp * Math.Pow(10, -2) * ks / 2;
        // Example: V=100 and dp=5 give 100·60/(π·50) ≈ 38.2.
        output.V = input.V * 60 / (Math.PI * dp * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("齿轮质量", mp);
        p.SetVal("齿轮惯量", jp);
    }
}
