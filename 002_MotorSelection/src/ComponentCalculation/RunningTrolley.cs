using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     行走台车（电机驱动车轮）
/// </summary>
[Serializable]
internal class RunningTrolley : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var mt = p.GetVal("台车质量");
        var density = p.GetVal("车轮密度");
        var dw = p.GetVal("车轮直径");
        var tw = p.GetVal("车轮厚度");
        var nw = p.GetVal("车轮个数");
        var mc = p.GetVal("摩擦系数");
        var ks = p.GetVal("传输效率");
        // Each wheel rolls: it travels with the trolley and turns about its axle (m·d²/8).
        var mw = Math.PI * Math.Pow(dw, 2) * tw * density * Math.Pow(10, -3) / 4;
        var jw = mw * Math.Pow(dw, 2) / 8;
        output.JL = (input.WA + mt + nw * mw + input.WJ) * Math.Pow(dw, 2) / 4 + nw * jw;
        // Rolling resistance of the whole trolley at the wheel radius.
        output.TF = (input.F + mc * (input.WA + mt + nw * mw)) * DataInteraction.G * dw * Math.Pow(10, -2) / (2 * ks);
        output.TU = input.U * DataInteraction.G * dw * Math.Pow(10, -2) / (2 * ks);
        output.TH = input.H * DataInteraction.G * dw * Math.Pow(10, -2) * ks / 2;
        output.V = input.V * 60 / (Math.PI * dw * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("车轮质量", mw);
        p.SetVal("车轮惯量", jw);
    }
}
