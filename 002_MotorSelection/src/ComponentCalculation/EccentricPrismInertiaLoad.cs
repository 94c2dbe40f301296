/*
 * Adds the inertia of a rectangular block rotating about an offset axis to the incoming load. All
 * other values pass through unchanged, and the block's mass and inertia go to the Part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

[Serializable]
internal class EccentricPrismInertiaLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        var l1 = p.GetVal("长度（W）");
        var l2 = p.GetVal("高度（H）");
        var l3 = p.GetVal("宽度（D）");
        var um = p.GetVal("偏心量");

        var m = l1 * l2 * l3 * density * Math.Pow(10, -3);
        // Block inertia m·(W²+H²)/12 plus m·e² for the offset. D enters only through the mass.
        var j = m * (Math.Pow(l1, 2) + Math.Pow(l2, 2)) / 12 + m * Math.Pow(um, 2);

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
