/*
 * Cuts a Button's visible shape to a small triangle through its Region and flips the triangle on
 * each mouse click. Assigning Circle applies the flat style, the dark background and the downward
 * triangle. OnMouseClick runs the base click handling, toggles buttonClicked and calls
 * DrawStateIcon, which sets the downward triangle when buttonClicked is true and the upward one
 * when it is false. Hover and leave swap the background between blue and the dark system color.
 * The triangle points are fixed pixel coordinates within about 22 by 14, independent of the
 * button's Size.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Servo.WaveformCurve.CurveAcquisition
{
    /// <summary>   按钮圆形效果(可触发的按钮控件)   </summary>
    public class ShapeButton : Button
    {
        private System.ComponentModel.IContainer components;

        public ShapeButton()
        {
            InitializeComponent();
        }

        public ShapeButton(IContainer container)
        {
            // Registers the button with the given container so that disposing the container also
            // disposes the button.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary> 绘制按钮前景    </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="pevent">   参数描述. </param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
        }

        /// <summary> 按钮左键点击响应函数    </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="e">    参数描述. </param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            //  先执行当前所具有的功能
            //  然后将buttonClicked变量取反重绘控件
            buttonClicked = buttonClicked == true ? false : true;
            // Reshapes the button to match the new buttonClicked value.
            DrawStateIcon();
        }

        /// <summary> 鼠标停留函数 </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="e">    参数描述. </param>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.BackColor = Color.Blue;
            // Invalidate forces a repaint with the new background color.
            this.Invalidate();
        }

        /// <summary> 鼠标移开函数 </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="e">    参数描述. </param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.BackColor = SystemColors.ControlDark;
            this.Invalidate();
        }

        /// <summary> 是否为圆形按钮  </summary>
        private bool flag;
        /// <summary>
        /// Starts true, so the first click yields false and the upward triangle, the opposite of
        /// the downward one Circle sets.
        /// </summary>
        private bool buttonClicked = true;

        /// <summary> 获得或设置按钮是否为圆形按钮    </summary>
        [DefaultValue(false), Description("获取或设置按钮圆形效果")]
        public bool Circle
        {
            get
            {
                return flag;
            }
            set
            {
                // The triangle and the flat style are applied on every assignment, whether the
                // value is true or false.
                flag = value;
                GraphicsPath circle = new GraphicsPath();
                circle.AddLines(new Point[] {new Point(2, 1), 
                                             new Point(22, 1), 
                                             new Point(12, 14) 
                                             } );
                // The region limits both drawing and mouse hits to the triangle, so clicks outside
                // it do not reach the button.
                this.Region = new Region(circle);
                this.FlatAppearance.BorderSize = 0;
                this.FlatStyle = FlatStyle.Flat;
                this.BackColor = SystemColors.ControlDark;
                this.Invalidate();
            }
        }

        /// <summary> 绘制按钮状态效果  </summary>
        private void DrawStateIcon()
        {
            // When buttonClicked is false, the apex is at the top (12,1) and the base runs along y
            // = 14, so the triangle points up.
            if (buttonClicked == false)
            {
                GraphicsPath circle = new GraphicsPath();
                circle.AddLines(new Point[] {new Point(12, 1), 
                                             new Point(22, 14),
                                             new Point(2, 14) 
                                             } );
                this.Region = new Region(circle);
                return;
            }

            // 改变图标按下状态
            GraphicsPath circle1 = new GraphicsPath();
            // When buttonClicked is true, the base runs along y = 1 and the apex is at (12,14),
            // pointing down, the same shape Circle applies.
            circle1.AddLines(new Point[] {new Point(2, 1), 
                                         new Point(22, 1),
                                         new Point(12, 14) 
                                         } );
            this.Region = new Region(circle1);
        }

        /// <summary> 释放所使用的资源 </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="disposing">    是否释放托管资源. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
