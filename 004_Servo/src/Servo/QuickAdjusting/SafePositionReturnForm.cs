using System.Windows.Forms;
using SFCModule.Utility;

namespace Servo.QuickAdjusting
{
    /// <summary>
    /// 安全归位：行程配置完成后，确认负载已回到行程内的安全位置，再把行程交给惯量辨识
    /// </summary>
    public class SafePositionReturnForm : UserControl
    {
        public event System.Action<bool> ChangeInertiaEnableState;
        public event CommonLib.Action<int, int> SetItinerary;

        private readonly GroupBox _group = new GroupBox { Dock = DockStyle.Fill };
        private readonly Label _lblStroke = new Label { AutoSize = true };
        private readonly Button _btnConfirm = new Button { AutoSize = true };
        private int _reverseLimit;
        private int _forwardLimit;
        private bool _isManualConfig = true;

        public SafePositionReturnForm()
        {
            _group.Text = Lang.Tr("安全归位");
            _btnConfirm.Text = Lang.Tr("已回到安全位置");
            _btnConfirm.Click += (o, e) =>
            {
                SetItinerary?.Invoke(_reverseLimit, _forwardLimit);
                ChangeInertiaEnableState?.Invoke(true);
            };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { _lblStroke, _btnConfirm });
            _group.Controls.Add(panel);
            Controls.Add(_group);
            ChangeEnableState(false);
        }

        public void ChangeEnableState(bool isEnabled)
        {
            _group.Enabled = isEnabled;
        }

        public void InitManualConfig(bool isManualConfig)
        {
            _isManualConfig = isManualConfig;
        }

        /// <summary>
        /// 手动点动配置的正反限位
        /// </summary>
        public void GetItinerary(int reverseLimit, int forwardLimit)
        {
            _reverseLimit = reverseLimit;
            _forwardLimit = forwardLimit;
            _lblStroke.Text = string.Format("{0}{1} ~ {2}", Lang.Tr("行程："), reverseLimit, forwardLimit);
        }

        /// <summary>
        /// 直接设定的圈数与方向
        /// </summary>
        public void GetTurnsDirection(int turns, bool isForward)
        {
            _lblStroke.Text = string.Format("{0}{1} {2}", Lang.Tr("配置圈数："), turns, isForward ? Lang.Tr("正向") : Lang.Tr("反向"));
            ChangeEnableState(true);
        }
    }
}
