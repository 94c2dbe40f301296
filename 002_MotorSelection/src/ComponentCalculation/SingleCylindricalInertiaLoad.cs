/*
 * Adds one solid cylinder's inertia to the incoming rotating data. Torques, speed and B are
 * copied, and the cylinder's mass and inertia are written to the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     圆柱惯量负载
/// </summary>
[Serializable]
internal class SingleCylindricalInertiaLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        var thickness = p.GetVal("厚度");
        var size = p.GetVal("外径");

        // Solid cylinder about its own axis: m·d²/8.
        var m = Math.PI * Math.Pow(size, 2) * thickness * density * Math.Pow(10, -3) / 4;
        // Example: density 7.9, diameter 10 and thickness 2 give a mass of about 1.24 and an
        // inertia of about 1.24·100/8 ≈ 15.5.
        var j = m * Math.Pow(size, 2) / 8;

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
