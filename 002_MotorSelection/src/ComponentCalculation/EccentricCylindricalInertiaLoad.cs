/*
 * Adds the inertia of a disc rotating about an offset axis to the incoming load. Torques, speed
 * and B pass through unchanged, and the disc's mass and inertia go to the Part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

[Serializable]
internal class EccentricCylindricalInertiaLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        var thickness = p.GetVal("厚度");
        var size = p.GetVal("外径");
        var um = p.GetVal("偏心量");

        var m = Math.PI * Math.Pow(size, 2) * thickness * density * Math.Pow(10, -3) / 4;
        // Own-axis disc inertia m·d²/8 plus the parallel-axis term m·e². For example, e=0 leaves
        // only the first term.
        var j = m * Math.Pow(size, 2) / 8 + m * Math.Pow(um, 2);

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
