/*
 * Converts linear load data from a vertical belt drive into rotating load data at the drive pulley
 * shaft. Each pulley is treated as a solid disc, moving masses are reflected to the drive pulley
 * radius, and forces become torques through the drive pulley diameter and the transfer efficiency.
 * Pulley masses and inertias are written back to the Part's calculated members.
 */
using MotorSelection.Definition.Class;
using System;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     直行带式机构（垂直方向）
/// </summary>
[Serializable]
internal class ConveyorBeltVertical : IDataProcess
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
        // Disc volume π·d²/4·h times density, scaled by 10⁻³; d=20, h=10, density 7.9 gives about
        // 24.8.
        var ms = Math.PI * Math.Pow(dsv, 2) * hsv * densityDrv * Math.Pow(10, -3) / 4;
        var mp = Math.PI * Math.Pow(dpv, 2) * hpv * densityDriv * Math.Pow(10, -3) / 4;
        var js = ms * Math.Pow(dsv, 2) / 8;
        var jp = mp * Math.Pow(dpv, 2) / 8;
        // Masses moving at radius d/2 add m·d²/4, and the driven pulley's inertia is reflected
        // through (dsv/dpv)².
        output.JL = (input.WA + mq + mt + input.WJ) * Math.Pow(dsv, 2) / 4 + js + jp * Math.Pow(dsv / dpv, 2);
        // Here U joins the friction load, and Abs keeps TF non-negative whatever the sign of F.
        output.TF = Math.Abs((input.F + mc * (input.U + input.WA + mt + mq)) * DataInteraction.G * dsv *
                             Math.Pow(10, -2) / (2 * ks)); // 长度单位为mm
        output.TU = (input.U + input.WA + mt) * DataInteraction.G * dsv * Math.Pow(10, -2) / (2 * ks);
        output.TH = (input.H + input.WA + mt) * DataInteraction.G * dsv * Math.Pow(10, -2) * ks / 2;
        // For example, V=100 and dsv=20 give 100·60/(π·200) ≈ 9.55.
        output.V = input.V * 60 / (Math.PI * dsv * 10); // mm -> cm
        output.B = input.A;
        delivery = output;
        p.SetVal("驱动滑轮重量", ms);
        p.SetVal("驱动滑轮惯量", js);
        p.SetVal("从动滑轮重量", mp);
        p.SetVal("从动滑轮惯量", jp);
    }
}
