/*
 * Jogs the motor from a small docked window. The enable button writes the jog speed, switches jog
 * mode on and enables the drive, then records that in ServoProject.ServoEnable; pressing it again
 * runs the stop routine. While the drive is enabled, holding the forward or reverse button sends a
 * rotation command, releasing either button sends the same stop command, and the speed box is
 * locked. Closing the window while enabled takes the stop path first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Servo.AutomaticTuning;
using Servo.ServoAndMotorInfo;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo
{
    /// <summary>
    /// 试运行：点动速度，使能，按住正转/反转按钮点动
    /// </summary>
    public class TestRunForm : DockContent
    {
        private static TestRunForm m_instance;

        public static TestRunForm Instance
        {
            get
            {
                // A disposed window is replaced, so the shared instance points at a form that can
                // still be shown.
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new TestRunForm();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Jog speed in rpm, limited to 0–6000 and starting at 100.
        /// </summary>
        private readonly NumericUpDown _nudSpeed = new NumericUpDown { Minimum = 0, Maximum = 6000, Value = 100, Width = 80 };
        private readonly Button _btnEnable = new Button { AutoSize = true };
        private readonly Button _btnForward = new Button { AutoSize = true, Enabled = false };
        private readonly Button _btnReverse = new Button { AutoSize = true, Enabled = false };

        public TestRunForm()
        {
            Text = Lang.Tr("试运行");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _btnEnable.Text = Lang.Tr("使能");
            _btnForward.Text = Lang.Tr("正转");
            _btnReverse.Text = Lang.Tr("反转");
            _btnEnable.Click += BtnEnable_Click;
            // Pressing sends 2 for forward and 3 for reverse. Releasing either button sends 4, so
            // letting go ends motion in both directions.
            _btnForward.MouseDown += (o, e) => ConfigurationLimit.MotorRotation(2);
            _btnReverse.MouseDown += (o, e) => ConfigurationLimit.MotorRotation(3);
            _btnForward.MouseUp += (o, e) => ConfigurationLimit.MotorRotation(4);
            _btnReverse.MouseUp += (o, e) => ConfigurationLimit.MotorRotation(4);
            var panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("点动速度(rpm)"), AutoSize = true }, _nudSpeed, _btnEnable, _btnReverse, _btnForward
            });
            Controls.Add(panel);
            FormClosing += (o, e) =>
            {
                // Reuses the button handler so the drive is stopped exactly as a manual click
                // would stop it.
                if (ServoProject.ServoEnable) BtnEnable_Click(this, EventArgs.Empty);
            };
        }

        private void BtnEnable_Click(object sender, EventArgs e)
        {
            if (!ServoProject.ServoEnable)
            {
                // Speed and jog mode are written before EnableMode, so the drive is already
                // configured when it is enabled.
                ConfigurationLimit.InchingSpeed(_nudSpeed);
                ConfigurationLimit.OldInchModel(NormalModeInfo.Enable);
                ConfigurationLimit.EnableMode(1);
                ServoProject.ServoEnable = true;
            }
            else
            {
                // This branch does not clear ServoEnable itself; the lines below read the flag
                // after TestRunStop returns.
                ServoInformation.TestRunStop();
            }
            _btnEnable.BackColor = ServoProject.ServoEnable ? Color.Green : SystemColors.Control;
            _btnForward.Enabled = ServoProject.ServoEnable;
            _btnReverse.Enabled = ServoProject.ServoEnable;
            // Speed is locked while the drive is enabled, since the speed is written only at the
            // moment of enabling.
            _nudSpeed.Enabled = !ServoProject.ServoEnable;
        }
    }
}
