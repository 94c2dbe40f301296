/*
 * Reflects a rotating load through a gear pair to the input side. It adds both gears' disc
 * inertias, scales torques by the diameter ratio and efficiency, and scales speed by the inverse
 * ratio. It also accumulates backlash into B, and the gear masses and inertias are written to the
 * Part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

[Serializable]
internal class Gear : IDataProcess
{
    /// <summary>
    ///     运算
    /// </summary>
    /// <param name="accept"></param>
    /// <param name="p"></param>
    /// <param name="delivery"></param>
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var density = p.GetVal("齿轮密度");
        var t1 = p.GetVal("输入侧齿轮厚度");
        var dt1 = p.GetVal("输入侧齿轮直径");
        var t2 = p.GetVal("负载侧齿轮厚度");
        var dt2 = p.GetVal("负载侧齿轮直径");
        var ks = p.GetVal("传输效率");
        var bl = p.GetVal("反向间隙系数");
        var libdts = Math.Pow(dt1, 2);
        var libdtl = Math.Pow(dt2, 2);
        var m1 = Math.PI * libdts * t1 * density * Math.Pow(10, -3) / 4;
        var m2 = Math.PI * libdtl * t2 * density * Math.Pow(10, -3) / 4;
        var j1 = m1 * libdts / 8;
        // The load-side gear turns slower, so its inertia is reflected by (dt1/dt2)².
        var j2 = m2 * libdtl / 8 * Math.Pow(dt1 / dt2, 2);
        output.JL = input.JL * Math.Pow(dt1 / dt2, 2) + j1 + j2;
        // Torques scale by dt1/dt2 and are divided by efficiency, because the input must supply
        // the losses.
        output.TF = input.TF * (dt1 / (dt2 * ks));
        output.TU = input.TU * (dt1 / (dt2 * ks));
        output.TH = input.TH * (dt1 * ks / dt2);
        // For example, dt1=20 and dt2=60 turn a load speed of 10 into 30 on the input side.
        output.V = input.V * (dt2 / dt1);
        // The backlash coefficient is divided by the incoming speed ratio, which starts at 1 from
        // RotatingData, and is summed with earlier stages.
        output.B = bl / input.V + input.B;
        delivery = output;
        p.SetVal("输入侧齿轮质量", m1);
        p.SetVal("输入侧齿轮惯量", j1);
        p.SetVal("负载侧齿轮质量", m2);
        p.SetVal("负载侧齿轮惯量", j2);
    }
}
