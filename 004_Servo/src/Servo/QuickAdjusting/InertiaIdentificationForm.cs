/*
 * Hosts three panels (stroke configuration, safe-position return and inertia setting) and wires
 * their events on load so a change in one panel drives the others. Stroke events fan out to both
 * other panels. Safe-return events feed the inertia panel. The inertia panel's ChangeEnableState
 * calls back into the stroke panel's InitFormShow.
 */
using System;
using System.Windows.Forms;

namespace Servo.QuickAdjusting
{
    public partial class InertiaIdentificationForm : UserControl
    {

        /// <summary>
        /// 获取惯量辨识模式状态
        /// </summary>
        public bool IsIdentification
        {
            // Read live from the child panel on every access; nothing is cached here.
            get { return inertiaSetting.IsInertialMode; }
        }
        /// <summary>
        /// 惯性识别窗口
        /// </summary>
        public InertiaIdentificationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached only when Load fires, so events the panels raise before then reach
        /// no subscriber.
        /// </summary>
        private void InertiaIdentificationForm_Load(object sender, EventArgs e)
        {
            //Tab按键移位
            strokeConfiguration.SetTabIndex();
            //设定行程部分启用事件
            strokeConfiguration.ChangeEnabledState += b =>
            {
                //行程启用时，安全归位禁用
                safePositionReturn.ChangeEnableState(b);
                //展示行程配置中的全部控件
                inertiaSetting.ChangeShowStatus(!b);
            };
            //初始化手动配置
            strokeConfiguration.InitManualConfig += b =>
            {
                //安全归位初始化手动配置
                safePositionReturn.InitManualConfig(b);
                inertiaSetting.InitManualConfig(b);
            };
            // The inertia panel also receives itinerary values from the safe-return panel, so it
            // ends up holding whichever of the two was raised last.
            strokeConfiguration.SetItinerary += (r, f) =>
            {
                //安全归位获取初始化点数和频率
                safePositionReturn.GetItinerary(r, f);
                inertiaSetting.GetItinerary(r, f);
            };
            strokeConfiguration.SetTurnsDirection += (i, b) =>
            {
                safePositionReturn.GetTurnsDirection(i, b);
            };
            safePositionReturn.ChangeInertiaEnableState += ib =>
            {
                inertiaSetting.ChangeShowStatus(ib);
            };
            safePositionReturn.SetItinerary += (r, f) =>
            {
                inertiaSetting.GetItinerary(r, f);
            };
            // This closes the loop: the inertia panel can reinitialise the stroke panel, whose
            // events in turn reach the other two.
            inertiaSetting.ChangeEnableState += strokeConfiguration.InitFormShow;
        }

        /// <summary>
        /// 释放控件使用的资源
        /// </summary>
        public void CloseForm()
        {
            // Stops the inertia panel's worker through its AbortThread method.
            inertiaSetting.AbortThread();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitForm()
        {
            // The reset runs stroke first, then passes false to the safe-return panel's enable
            // state and to the inertia panel's show status.
            strokeConfiguration.InitFormShow();
            safePositionReturn.ChangeEnableState(false);
            inertiaSetting.ChangeShowStatus(false);
        }
    }
}
