/*
 * Lets the user pick the Y-axis scale exponent n, meaning 10^n, within -9 to 9, and keeps it in
 * the static Yxispower so the choice outlives each dialog instance. On Load the spinner shows
 * Yxispower. Yxispower is written back only when the dialog closes with OK, so Cancel or the close
 * box leave it unchanged.
 */
using System;
using System.Windows.Forms;
using SFCModule.Utility;

namespace Servo.WaveformCurve.CurveAcquisition
{
    /// <summary>
    /// Y轴属性：设定Y轴刻度的数量级（10的幂）
    /// </summary>
    public class CurveXisAttributeForm : Form
    {
        /// <summary>
        /// Shared by every instance of the dialog and starts at 0, meaning 10^0.
        /// </summary>
        public static int Yxispower;

        private readonly NumericUpDown _nudPower = new NumericUpDown { Minimum = -9, Maximum = 9, Width = 60 };

        public CurveXisAttributeForm()
        {
            Text = Lang.Tr("Y轴属性");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = Lang.Tr("确定"), DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Lang.Tr("取消"), DialogResult = DialogResult.Cancel };
            var panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[] { new Label { Text = Lang.Tr("数量级（10^n）"), AutoSize = true }, _nudPower, ok, cancel });
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
            // The clamp is needed because assigning a NumericUpDown value outside Minimum..Maximum
            // throws; a stored 12, for example, is shown as 9.
            Load += (o, e) => _nudPower.Value = Math.Max(_nudPower.Minimum, Math.Min(_nudPower.Maximum, Yxispower));
            FormClosing += (o, e) =>
            {
                // FormClosing sees the DialogResult set by the OK or Cancel button, so the value
                // is stored only on OK.
                if (DialogResult == DialogResult.OK) Yxispower = (int)_nudPower.Value;
            };
        }
    }
}
