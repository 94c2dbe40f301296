/*
 * Adds a rectangular block's inertia, about an axis through the centre of its W×H face, to the
 * incoming rotating data. Torques, speed and B pass through, and the block's mass and inertia are
 * recorded on the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     棱柱惯量负载（旋转轴通过 W×H 面的中心）
/// </summary>
[Serializable]
internal class PrismaticInertiaLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        var l1 = p.GetVal("长度（W）");
        var l2 = p.GetVal("高度（H）");
        var l3 = p.GetVal("宽度（D）");

        var m = l1 * l2 * l3 * density * Math.Pow(10, -3);
        // Block formula m·(W²+H²)/12: the depth D enters only through the mass.
        var j = m * (Math.Pow(l1, 2) + Math.Pow(l2, 2)) / 12;

        output.JL = input.JL + j;
        output.TF = input.TF;
        output.TU = input.TU;
        output.TH = input.TH;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
        p.SetVal("质量", m);
        p.SetVal("惯量", j);
    }
}
