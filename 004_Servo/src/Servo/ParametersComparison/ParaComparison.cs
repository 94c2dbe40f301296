/*
 * Declares the four sources a parameter comparison can use. It also defines a dockable window
 * whose only content is a DataGridViewComp filling its client area. One instance is shared through
 * Instance and recreated after disposal.
 */
using System.Windows.Forms;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.ParametersComparison
{
    /// <summary>
    /// 参数比较的数据来源
    /// </summary>
    public enum CompareMode
    {
        INTEFACE,
        DRIVE,
        DEFAULT,
        FILE
    }

    /// <summary>
    /// 参数比较窗口
    /// </summary>
    public class ParaComparison : DockContent
    {
        private static ParaComparison m_instance;

        public static ParaComparison Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new ParaComparison();
                }
                return m_instance;
            }
        }

        public ParaComparison()
        {
            Text = Lang.Tr("参数比较");
            ClientSize = new System.Drawing.Size(760, 480);
            Controls.Add(new DataGridViewComp { Dock = DockStyle.Fill });
        }
    }
}
