/*
 * Defines event argument types: CruveAttribute carries a curve's pane, index, colour, visibility
 * and display position, and TabIndex carries one tab number, both filled through properties after
 * parameterless construction.
 */
using System;
using System.Drawing;

namespace Servo.WaveformCurve.CurveAcquisition
{
    public class CruveAttribute : EventArgs
    {
        /// <summary>
        /// 曲线所在框的索引
        /// </summary>
        public int PaneIndex { set; get; }
        //曲线索引
        public int CruveIndex{ set;get; }
        //曲线颜色
        public Color CruveColor { set; get; }
        //是否显示
        public bool ShowState { set; get; }
        //显示索引
        public int DisplayIndex { set; get; }
        public CruveAttribute()
        {

        }
    }
    public class TabIndex:EventArgs
    {
        public int Tabindex { set; get; }
        public TabIndex()
        {

        }
    }
    
}
