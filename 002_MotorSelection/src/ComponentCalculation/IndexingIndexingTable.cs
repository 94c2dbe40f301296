/*
 * Adds an indexing table and its workpieces to the incoming rotating load. It models the table as
 * a disc and each workpiece as a disc offset from the axis. The table's friction torque at its
 * support diameter is added to TF, and the table's mass and inertia are stored in the Part.
 */
using System;
using MotorSelection.Definition.Class;
using static System.Math;

namespace MotorSelection.ComponentCalculation;

[Serializable]
internal class IndexingIndexingTable : IDataProcess
{
    public void Calculation(object accept, ref Part p, out object delivery)
    {
        var input = (RotatingData)accept;
        var output = new RotatingData();

        var densityT = p.GetVal("工作台密度");
        var dtT = p.GetVal("工作台外径");
        var lt1 = p.GetVal("工作台厚度");
        var dp = p.GetVal("工作台支持部直径");
        var mc = p.GetVal("摩擦系数");
        var dw = p.GetVal("工件外径");
        var mw = p.GetVal("工件质量");
        var di = p.GetVal("工件位置偏心量");
        var nw = p.GetVal("工件个数");
        var mt = PI * Pow(dtT, 2) * lt1 * densityT * Pow(10, -3) / 4;
        var jt1 = mt * Pow(dtT, 2) / 8;
        // Each of the nw workpieces adds its own disc inertia mw·dw²/8 plus the offset term
        // mw·di².
        output.JL = input.JL + jt1 + nw * mw * Pow(dw, 2) / 8 + nw * mw * Pow(di, 2);
        // Friction acts on the table and workpiece masses at the support radius dp/2.
        output.TF = input.TF + mc * (mt + nw * mw) * DataInteraction.G * dp * Pow(10, -2) / 2;
        output.TU = input.TU;
        output.TH = input.TH;
        output.V = input.V;
        output.B = input.B;
        delivery = output;
        p.SetVal("工作台质量", mt);
        p.SetVal("工作台惯量", jt1);
    }
}
