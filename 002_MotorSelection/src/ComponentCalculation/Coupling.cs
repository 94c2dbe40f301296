/*
 * Adds a hollow-cylinder coupling's inertia to the incoming rotating load and passes torques,
 * speed and B through unchanged, then stores the coupling's mass and inertia in the Part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

[Serializable]
internal class Coupling : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        var length = p.GetVal("长度");
        var outDia = p.GetVal("外径");
        var inDia = p.GetVal("内径");

        var m = Math.PI * (Math.Pow(outDia, 2) / 4 - Math.Pow(inDia, 2) / 4) * length * density * Math.Pow(10, -3);
        // Hollow-cylinder inertia m·(D²+d²)/8 with mass from the annulus area π(D²−d²)/4.
        var j = Math.PI * (Math.Pow(outDia, 2) / 4 - Math.Pow(inDia, 2) / 4) * length * density *
                ((Math.Pow(outDia, 2) + Math.Pow(inDia, 2)) / 8) * Math.Pow(10, -3);

        // The coupling shares the shaft with the load, so its inertia adds with no ratio.
        output.JL = input.JL + j;
        output.TF = input.TF;
        output.TU = input.TU;
        output.TH = input.TH;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
        p.SetVal("联轴器质量", m);
        p.SetVal("联轴器惯量", j);
    }
}
