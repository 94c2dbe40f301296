/*
 * Wraps an InertiaIdentificationForm in a dockable window sized to it, and initialises the inner
 * form on Load. On close, the window shuts the inner form down, re-enables the parameter, curve
 * and mechanical property windows through their Instance properties, and disposes itself. The next
 * Instance call therefore builds a fresh window.
 */
using System.Windows.Forms;
using Servo.MechanicalProperties;
using Servo.ParameterConfiguration;
using Servo.WaveformCurve.CurveAcquisition;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.QuickAdjusting
{
    /// <summary>
    /// 快速调整：行程配置、安全归位与惯量辨识；打开期间主窗口的参数、曲线和机械特性窗口被禁用
    /// </summary>
    public class QuickAdjustingForm : DockContent
    {
        private static QuickAdjustingForm m_instance;

        public static QuickAdjustingForm Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new QuickAdjustingForm();
                }
                return m_instance;
            }
        }

        private readonly InertiaIdentificationForm _inertiaIdentification = new InertiaIdentificationForm { Dock = DockStyle.Fill };

        public QuickAdjustingForm()
        {
            Text = Lang.Tr("快速调整");
            ClientSize = _inertiaIdentification.Size;
            Controls.Add(_inertiaIdentification);
            Load += (o, e) => _inertiaIdentification.InitForm();
            FormClosed += (o, e) =>
            {
                _inertiaIdentification.CloseForm();
                // Each Instance getter creates its window if none exists, so re-enabling can also
                // construct a window that was closed.
                ParameterForm.Instance.Enabled = true;
                CurveInterface.Instance.Enabled = true;
                MechanicalPropertyForm.Instance.Enabled = true;
                Dispose();
            };
        }
    }
}
