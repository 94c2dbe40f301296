/*
 * Carries one line's settings (color, visibility, axis index and scale), with LineIndex naming
 * which line they belong to; all fields are public and mutable.
 */
using System;
using System.Windows.Media;

namespace ServoView.View.Controls
{
    /// <summary>
    /// 通知图线更新
    /// </summary>
    public class LineConfigEventArgs : EventArgs
    {

        public int LineIndex = 0;
        public Color? Value;
        public bool IsDisplay;
        public int AxisIndex;

        /// <summary>
        /// Defaults to 1, but the constructor always overwrites it.
        /// </summary>
        public int ShowScale = 1;

        public LineConfigEventArgs(Color? val, bool dis, int axis, int lindex, int showScale)
        {
            this.LineIndex = lindex;
            this.Value = val;
            this.IsDisplay = dis;
            this.AxisIndex = axis;
            ShowScale = showScale;
        }
    }
}
