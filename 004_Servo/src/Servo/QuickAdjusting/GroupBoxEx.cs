/*
 * A GroupBox that paints its own frame in a configurable color. The paint override clears the
 * background, draws the caption at (8, 1), then draws four 10×10 quarter arcs as rounded corners
 * and five straight lines joining them. The top edge sits at half the caption height so it runs
 * through the text line. Setting BorderColor invalidates the control so the next paint uses the
 * new color.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Servo.QuickAdjusting
{
    /// <summary>
    /// 自定义GroupBox控件类
    /// </summary>
    public class GroupBoxEx : GroupBox
    {
        #region 控件属性

        private System.ComponentModel.IContainer components;

        // 图像边框颜色
        private Color _borderColor = Color.Black;

        /// <summary>
        /// These attributes list the property in the designer's property grid under its own
        /// category.
        /// </summary>
        [Category("自定义分组"),
        Description("边框颜色"),
        Browsable(true)]
        /// <summary>
        /// 控件边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            // Invalidate is needed because the color is only used inside OnPaint; without it the
            // old border stays until something else triggers a repaint.
            set { _borderColor = value; this.Invalidate(); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public GroupBoxEx()
        {
            //窗体初始化（自动生成的）
            InitializeComponent();
        }
        /// <summary>
        /// 带参构造函数
        /// </summary>
        /// <param name="container"></param>
        public GroupBoxEx(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            //窗体初始化（自动生成的）
            InitializeComponent();
        }
        #endregion

        #region 重绘边框
        /// <summary>
        /// 重绘控件（边框）
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //以备重用
            base.OnPaint(e);
            //测出控件长宽(占了多少的尺寸[字体])
            SizeF theSize = e.Graphics.MeasureString(this.Text, this.Font);
            //控件的背景色
            e.Graphics.Clear(this.BackColor);
            //用控件的前景色绘图
            e.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), 8, 1);
            //定义画笔
            Pen curPen = new Pen(_borderColor);
            //取得控件字体高度的一半
            int nHalfHeight = (int)theSize.Height / 2;
            //创建一个矩形，其左上角位于 (1, nHalfHeight)，其宽度和高度均为 10。
            Rectangle Arc1Rect = new Rectangle(1, nHalfHeight, 10, 10);
            //分别绘制
            Rectangle Arc2Rect;
            {
                // Top-right corner: with a client width of 200, X is 189, so the 10-wide arc ends
                // at x 199, the same column the right edge line uses (Width - 1).
                Arc2Rect = default(Rectangle);
                {
                    // Corner and edge positions come from the control bounds, so the full border
                    // is placed correctly even when only part of the control is repainted.
                    Rectangle ClipRect = this.ClientRectangle;
                    //创建一个矩形，其左上角位于 (this.ClientRectangle.Width - 11, nHalfHeight)，其宽度和高度均为 10
                    Arc2Rect.X = ClipRect.Width - 11; Arc2Rect.Y = nHalfHeight; Arc2Rect.Width = 10; Arc2Rect.Height = 10;
                }
            }
            // Bottom-left corner, placed 11 pixels above the client bottom so its lower edge meets
            // the bottom line at Height - 1.
            Rectangle Arc3Rect;
            {
                Arc3Rect = default(Rectangle);
                {
                    Rectangle ClipRect = this.ClientRectangle;
                    Arc3Rect.X = 1;
                    Arc3Rect.Y = ClipRect.Height - 11;
                    Arc3Rect.Width = 10;
                    Arc3Rect.Height = 10;
                }
            }
            // Bottom-right corner, combining the right offset of the top-right arc and the bottom
            // offset of the bottom-left arc.
            Rectangle Arc4Rect;
            {
                Arc4Rect = default(Rectangle);
                Rectangle ClipRect = this.ClientRectangle;
                Arc4Rect.X = ClipRect.Width - 11;
                Rectangle ClipRect1 = this.ClientRectangle;
                Arc4Rect.Y = ClipRect1.Height - 11; Arc4Rect.Width = 10; Arc4Rect.Height = 10;
            }

            // GDI+ measures angles clockwise from the positive x axis, so 180/270/90/0, each with
            // a 90-degree sweep, give the top-left, top-right, bottom-left and bottom-right
            // quarters.
            e.Graphics.DrawArc(curPen, Arc1Rect, 180, 90);
            e.Graphics.DrawArc(curPen, Arc2Rect, 270, 90);
            e.Graphics.DrawArc(curPen, Arc3Rect, 90, 90);
            e.Graphics.DrawArc(curPen, Arc4Rect, 0, 90);
            // A short stub from the end of the top-left arc (x 6) to where the caption starts (x
            // 8). This leaves a gap in the top edge for the text.
            e.Graphics.DrawLine(curPen, 6, nHalfHeight, 8, nHalfHeight);
            // The top edge resumes right after the measured caption width and stops where the
            // top-right arc begins.
            e.Graphics.DrawLine(curPen, theSize.Width + 8, nHalfHeight, this.ClientRectangle.Width - 6, nHalfHeight);
            // Side lines start at nHalfHeight + 5, the midpoint of the top arcs, and stop 6 pixels
            // above the bottom, where the lower arcs take over.
            e.Graphics.DrawLine(curPen, 1, nHalfHeight + 5, 1, this.ClientRectangle.Height - 6);
            e.Graphics.DrawLine(curPen, 6, this.ClientRectangle.Height - 1, this.ClientRectangle.Width - 6, this.ClientRectangle.Height - 1);
            e.Graphics.DrawLine(curPen, this.ClientRectangle.Width - 1, nHalfHeight + 5, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 6);
        }
        #endregion

        #region 控件默认自动释放方法Dispose（）
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The base class is always disposed, even when components is null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 初始化控件
        /// <summary>
        /// Designer 支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        } 
        #endregion
    }
}
