/*
 * Reflects rotating load data through a belt drive to the motor. The load and driven pulley
 * inertia scale by (ds/dp)², the drive pulley adds directly, and the belt mass acts at the drive
 * pulley radius. Torques scale by ds/dp with the efficiency, and both pulleys' masses and inertias
 * go onto the part.
 */
using System;
using MotorSelection.Definition.Class;

namespace MotorSelection.ComponentCalculation;

/// <summary>
///     同步带（旋转->旋转）
/// </summary>
[Serializable]
internal class SynchronousToothedBelt : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var densityDrv = p.GetVal("驱动滑轮密度");
        var densityDriv = p.GetVal("从动滑轮密度");
        var mq = p.GetVal("传动带质量");
        var hsv = p.GetVal("驱动滑轮厚度");
        var dsv = p.GetVal("驱动滑轮直径");
        var hpv = p.GetVal("从动滑轮厚度");
        var dpv = p.GetVal("从动滑轮直径");
        var ks = p.GetVal("传输效率");
        var ms = Math.PI * Math.Pow(dsv, 2) * hsv * densityDrv * Math.Pow(10, -3) / 4;
        var mp = Math.PI * Math.Pow(dpv, 2) * hpv * densityDriv * Math.Pow(10, -3) / 4;
        var js = ms * Math.Pow(dsv, 2) / 8;
        var jp = mp * Math.Pow(dpv, 2) / 8;
        // The driven pulley and the load turn ds/dp times as fast as the motor; the belt moves at
        // the drive pulley radius.
        var r = dsv / dpv;
        output.JL = (input.JL + jp) * Math.Pow(r, 2) + js + mq * Math.Pow(dsv, 2) / 4;
        output.TF = input.TF * r / ks;
        output.TU = input.TU * r / ks;
        output.TH = input.TH * r * ks;
        output.V = input.V / r;
        output.B = input.B;
        delivery = output;
        p.SetVal("驱动滑轮重量", ms);
        p.SetVal("驱动滑轮惯量", js);
        p.SetVal("从动滑轮重量", mp);
        p.SetVal("从动滑轮惯量", jp);
    }
}
