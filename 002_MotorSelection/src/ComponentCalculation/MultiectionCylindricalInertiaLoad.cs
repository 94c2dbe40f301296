/*
 * Adds the inertia of up to three coaxial solid cylinder sections to the incoming rotating data.
 * Every torque, the speed and B pass through unchanged, and the summed mass and inertia are
 * written back onto the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     多段圆柱惯量负载（同轴的三段圆柱，不用的段长度填0）
/// </summary>
[Serializable]
internal class MultiectionCylindricalInertiaLoad : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("密度");
        double m = 0, j = 0;
        // Keys are numbered 1 to 3. A section whose length is 0 adds zero mass and zero inertia.
        for (var i = 1; i <= 3; i++)
        {
            var size = p.GetVal("外径" + i);
            var length = p.GetVal("长度" + i);
            var mi = Math.PI * Math.Pow(size, 2) * length * density * Math.Pow(10, -3) / 4;
            m += mi;
            j += mi * Math.Pow(size, 2) / 8;
        }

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
