/*
 * Builds a small fixed-border dialog entirely in code. Three translated labels show a title and
 * the version and date taken from ServoProject, stacked top-down above an OK button in an
 * auto-sizing panel. The form grows and shrinks to fit that panel. Because OK is the AcceptButton,
 * Enter closes the dialog with DialogResult.OK.
 */
using System.Windows.Forms;
using SFCModule.Utility;

namespace Servo
{
    /// <summary>
    /// 版本信息
    /// </summary>
    public class AboutInfoFrom : Form
    {
        public AboutInfoFrom()
        {
            Text = Lang.Tr("版本信息");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = Lang.Tr("确定"), DialogResult = DialogResult.OK };
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("信捷伺服"), AutoSize = true },
                new Label { Text = Lang.Tr("版本：") + ServoProject.SoftCurrentVer, AutoSize = true },
                new Label { Text = Lang.Tr("日期：") + ServoProject.SoftCurrentDate, AutoSize = true },
                ok
            });
            Controls.Add(panel);
            AcceptButton = ok;
        }
    }
}
