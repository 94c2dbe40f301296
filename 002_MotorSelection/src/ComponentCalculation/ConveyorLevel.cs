/*
 * Converts linear load data from a horizontal belt drive into rotating load data at the drive
 * pulley shaft, using the same pulley disc model, inertia reflection and speed conversion as the
 * vertical case. The torque formulas differ: U and H are not combined with the table and load
 * masses, and U is left out of the friction load. Pulley masses and inertias are written back to
 * the Part's calculated members.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     直行带式机构（水平方向）
/// </summary>
[Serializable]
internal class ConveyorLevel : IDataProcess
{
    /// <summary>
    ///     运算
    /// </summary>
    /// <param name="accept"></param>
    /// <param name="p"></param>
    /// <param name="delivery"></param>
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (LinearMotionData)accept;
        var output = new RotatingData();

        var densityDrv = p.GetVal("驱动滑轮密度");
        var densityDriv = p.GetVal("从动滑轮密度");
        var mq = p.GetVal("传动带质量");
        var hsv = p.GetVal("驱动滑轮厚度");
        var dsv = p.GetVal("驱动滑轮直径");
        var hpv = p.GetVal("从动滑轮厚度");
        var dpv = p.GetVal("从动滑轮直径");
        var mt = p.GetVal("工作台质量");
        var mc = p.GetVal("摩擦系数");
        var ks = p.GetVal("传输效率");
        var ms = Math.PI * Math.Pow(dsv, 2) * hsv * densityDrv * Math.Pow(10, -3) / 4;
        var mp = Math.PI * Math.Pow(dpv, 2) * hpv * densityDriv * Math.Pow(10, -3) / 4;
        var js = ms * Math.Pow(dsv, 2) / 8;
        var jp = mp * Math.Pow(dpv, 2) / 8;
        output.JL = (input.WA + mq + mt + input.WJ) * Math.Pow(dsv, 2) / 4 + js + jp * Math.Pow(dsv / dpv, 2);
        // The friction load counts only F plus μ times the load, table and belt masses. No Abs is
        // applied here, so a negative F can make TF negative.
        output.TF = (input.F + mc * (input.WA + mt + mq)) * DataInteraction.G * dsv * Math.Pow(10, -2) / (2 * ks);
        // Only U becomes torque here, since gravity on the masses does not act along a horizontal
        // belt.
        output.TU = input.U * DataInteraction.G * dsv * Math.Pow(10, -2) / (2 * ks);
        // Efficiency multiplies TH where it divides TF and TU, so it lowers this torque and raises
        // the others.
        output.TH = input.H * DataInteraction.G * dsv * Math.Pow(10, -2) * ks / 2;
        output.V = input.V * 60 / (Math.PI * dsv * 10);
        output.B = input.A;
        delivery = output;
        p.SetVal("驱动滑轮重量", ms);
        p.SetVal("驱动滑轮惯量", js);
        p.SetVal("从动滑轮重量", mp);
        p.SetVal("从动滑轮惯量", jp);
    }
}
