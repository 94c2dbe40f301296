// Stand-in for the modified ZedGraph control the program was built against (not available):
// stock ZedGraph 5.2.1 lacks the ResetScale, ExportData and DrawCursor events the forms
// subscribe to, and its ContextMenuBuilder / MouseUpEvent handlers take the stock control
// type where the forms' handlers take this one. Declared in namespace Servo, it is found
// before the `using ZedGraph;` import by the forms under Servo.*. ResetScale is raised by the
// stock "set_default" menu item, ExportData by an added "export" item (the forms' menu
// builders name, translate or hide both), DrawCursor after every paint so that cursors are
// drawn over the chart; ContextMenuBuilder and MouseUpEvent pass the stock events on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo
{
    public class ZedGraphControl : ZedGraph.ZedGraphControl
    {
        public new delegate void ContextMenuBuilderEventHandler(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ContextMenuObjectState objState);

        public new delegate bool ZedMouseEventHandler(ZedGraphControl sender, MouseEventArgs e);

        public event EventHandler ResetScale;
        public event EventHandler ExportData;
        public event EventHandler DrawCursor;
        public new event ContextMenuBuilderEventHandler ContextMenuBuilder;
        public new event ZedMouseEventHandler MouseUpEvent;

        public ZedGraphControl()
        {
            base.ContextMenuBuilder += (sender, menuStrip, mousePt, objState) =>
            {
                foreach (ToolStripItem item in menuStrip.Items)
                {
                    if (item.Name == "set_default") item.Click += (o, e) => ResetScale?.Invoke(this, EventArgs.Empty);
                }
                menuStrip.Items.Add(new ToolStripMenuItem("Export Data", null, (o, e) => ExportData?.Invoke(this, EventArgs.Empty)) { Name = "export" });
                ContextMenuBuilder?.Invoke(this, menuStrip, mousePt, objState);
            };
            base.MouseUpEvent += (sender, e) => MouseUpEvent != null && MouseUpEvent(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawCursor?.Invoke(this, EventArgs.Empty);
        }
    }
}
