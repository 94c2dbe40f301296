/*
 * Places up to two vertical cursors on a ZedGraph chart and shows the selected curve's values at
 * them. The host calls the draw methods from its mouse and paint handlers. Each placing call
 * converts the mouse X into a rounded data X and stores it as cursor 1 or 2. It then draws the
 * placed cursors inside the plot rectangle and rebuilds the table with both cursor rows and their
 * difference. The add and clear buttons only raise events for the host and toggle the add button;
 * ResetCursorAttr forgets both positions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;

namespace Servo.WaveformCurve
{
    /// <summary>
    /// 曲线光标：左键放置光标1，右键放置光标2，表中列出所选曲线在两光标处的值及差值
    /// </summary>
    public class CursorSetting : UserControl
    {
        public event EventHandler AddCursorBtnClicked;
        public event EventHandler ClearCursorBtnClicked;

        private readonly ComboBox _cbxCurve = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly Button _btnAdd = new Button { AutoSize = true };
        private readonly Button _btnClear = new Button { AutoSize = true };
        private readonly DataGridView _dg = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        // 光标在X轴上的位置，NaN表示未放置
        private double _x1 = double.NaN;
        private double _x2 = double.NaN;

        public CursorSetting()
        {
            _btnAdd.Text = Lang.Tr("添加光标");
            _btnClear.Text = Lang.Tr("清除光标");
            _btnAdd.Click += (o, e) =>
            {
                ChangeAddCursorBtnState(false);
                // The add button is disabled before the event is raised, so a second click can't
                // fire while the host waits for placement. Clearing re-enables it after the host
                // has handled its own event.
                AddCursorBtnClicked?.Invoke(this, e);
            };
            _btnClear.Click += (o, e) =>
            {
                ClearCursorBtnClicked?.Invoke(this, e);
                ChangeAddCursorBtnState(true);
            };
            _dg.Columns.Add("name", "");
            _dg.Columns.Add("x", "X");
            _dg.Columns.Add("y", "Y");
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { _cbxCurve, _btnAdd, _btnClear });
            Controls.Add(_dg);
            Controls.Add(top);
        }

        public void InitCbx(List<ItemStruct> items)
        {
            Utility.InitCombox(_cbxCurve, items);
            ChangeAddCursorBtnState(items.Count != 0);
        }

        public void ChangeAddCursorBtnState(bool enable)
        {
            // The button stays disabled whenever the curve list is empty, whatever the caller
            // passes.
            _btnAdd.Enabled = enable && _cbxCurve.Items.Count != 0;
        }

        public void ClearDGRows()
        {
            _dg.Rows.Clear();
        }

        public void ResetCursorAttr()
        {
            _x1 = double.NaN;
            _x2 = double.NaN;
            ClearDGRows();
        }

        public void DrawCursor_1(object sender, MouseEventArgs e, Pen pen, RectangleF rectangle, Graphics g)
        {
            // sender must be the ZedGraphControl that raised the mouse event; the cast throws
            // otherwise.
            _x1 = ToX((ZedGraphControl)sender, e.X);
            DrawCursor((ZedGraphControl)sender, pen, rectangle, g);
        }

        public void DrawCursor_2(object sender, MouseEventArgs e, Pen pen, RectangleF rectangle, Graphics g)
        {
            _x2 = ToX((ZedGraphControl)sender, e.X);
            DrawCursor((ZedGraphControl)sender, pen, rectangle, g);
        }

        public void DrawCursors(ZedGraphControl z, Pen pen, RectangleF rectangle, Graphics g)
        {
            DrawCursor(z, pen, rectangle, g);
        }

        /// <summary>
        /// 画出已放置的光标并刷新光标值
        /// </summary>
        public void DrawCursor(ZedGraphControl z, Pen pen, RectangleF rectangle, Graphics g)
        {
            foreach (var x in new[] { _x1, _x2 })
            {
                if (double.IsNaN(x)) continue;
                // The data X is turned back into a pixel position. Cursors that fall outside the
                // plot rectangle after a scroll or zoom are not drawn but keep their stored X.
                var px = z.GraphPane.XAxis.Scale.Transform(x);
                if (px < rectangle.Left || px > rectangle.Right) continue;
                g.DrawLine(pen, px, rectangle.Top, px, rectangle.Bottom);
            }
            // Values are refreshed on every draw, so the table follows the curve selection and the
            // data on each repaint.
            RefreshValues(z);
        }

        private static double ToX(ZedGraphControl z, int px)
        {
            // Rounded to the nearest whole data unit, so a click at 12.6 stores 13.
            return Math.Round(z.GraphPane.XAxis.Scale.ReverseTransform(px));
        }

        private void RefreshValues(ZedGraphControl z)
        {
            _dg.Rows.Clear();
            var index = _cbxCurve.SelectedIndex;
            // The combo index is used directly as a CurveList index, so the combo items must be
            // listed in curve order.
            if (index < 0 || index >= z.GraphPane.CurveList.Count) return;
            var points = z.GraphPane.CurveList[index].Points;
            double y1 = ValueAt(z, points, _x1), y2 = ValueAt(z, points, _x2);
            _dg.Rows.Add(Lang.Tr("光标1"), Format(_x1), Format(y1));
            _dg.Rows.Add(Lang.Tr("光标2"), Format(_x2), Format(y2));
            // If either cursor is unplaced its value is NaN, so the difference is NaN and shows as
            // an empty cell.
            _dg.Rows.Add(Lang.Tr("差值"), Format(_x2 - _x1), Format(y2 - y1));
        }

        private static double ValueAt(ZedGraphControl z, ZedGraph.IPointList points, double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            if (z.GraphPane.XAxis.Scale.IsAnyOrdinal)
            {
                // 文本坐标轴：第i个点画在i+1处
                var i = (int)x - 1;
                // On an ordinal axis x = 3 reads points[2]; an x below 1 or past the last point
                // gives NaN.
                return i >= 0 && i < points.Count ? points[i].Y : double.NaN;
            }
            for (var i = 0; i < points.Count; i++)
            {
                // On a value axis the first point within half a unit wins: for x = 10 with points
                // at 9.6 and 10.2, the point at 9.6 is taken.
                if (Math.Abs(points[i].X - x) < 0.5) return points[i].Y;
            }
            return double.NaN;
        }

        private static string Format(double val)
        {
            // Rounded to four decimals, so 1.234567 shows as 1.2346; NaN becomes an empty string.
            return double.IsNaN(val) ? "" : Math.Round(val, 4).ToString();
        }
    }

    /// <summary>
    /// 带箭头的分隔条，点击时显示或隐藏相邻面板
    /// </summary>
    public class ShapeSplitter : Control
    {
        public ShapeSplitter(System.ComponentModel.IContainer container)
        {
            // A null container is allowed; the control is then not registered with one.
            container?.Add(this);
            Cursor = Cursors.Hand;
            // ResizeRedraw repaints on every size change, so the arrow stays centred.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var cx = Width / 2f;
            var cy = Height / 2f;
            // Draws a right-pointing triangle 8 wide and 12 tall, centred on the control. For a
            // 10×40 control the corners are (1,14), (9,20) and (1,26).
            e.Graphics.FillPolygon(Brushes.Gray, new[]
            {
                new PointF(cx - 4, cy - 6), new PointF(cx + 4, cy), new PointF(cx - 4, cy + 6)
            });
        }
    }
}
