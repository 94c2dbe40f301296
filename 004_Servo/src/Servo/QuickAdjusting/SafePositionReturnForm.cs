/*
 * A user control that sends the load back toward a safe position before inertia identification.
 * The stroke comes either from jog limits given to GetItinerary or from turns and direction given
 * to GetTurnsDirection. InitManualConfig(false) selects the limits and the default true selects
 * turns. On click the return stroke is set to 5% of the travel, EnableOperation sets speed and
 * starts motion, and JudgeCycle decides success. On success the control disables itself, raises
 * SetItinerary with the limits and enables inertia identification.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Servo.AutomaticTuning;
using Servo.ServoAndMotorInfo;
using SFCModule.Utility;

namespace Servo.QuickAdjusting
{
    /// <summary>
    /// 安全归位：行程配置完成后，以回归速度把负载送回行程内的安全位置，再把行程交给惯量辨识
    /// </summary>
    public class SafePositionReturnForm : UserControl
    {
        public event System.Action<bool> ChangeInertiaEnableState;
        public event CommonLib.Action<int, int> SetItinerary;

        private readonly GroupBox _group = new GroupBox { Dock = DockStyle.Fill };
        private readonly Label _lblStroke = new Label { AutoSize = true };
        private readonly NumericUpDown _returnSpeedTbx = new NumericUpDown { Minimum = 1, Maximum = 10000, Value = 500 };
        private readonly NumericUpDown _returnAccSpeedTbx = new NumericUpDown { Minimum = 1, Maximum = 10000, Value = 100 };
        private readonly Button _returnBtn = new Button { AutoSize = true };
        private int _reverseLimit;
        private int _forwardLimit;
        private int _turns;
        private bool _isForward;
        /// <summary>
        /// True by default, which selects the turns-and-direction branch. False selects the limit
        /// pair.
        /// </summary>
        private bool _isManualConfig = true;
        /// <summary>
        /// Filled by JudgeCycle. Values of -1 or less are converted to an error text.
        /// </summary>
        private int _attstate;

        public SafePositionReturnForm()
        {
            _group.Text = Lang.Tr("安全归位");
            _returnBtn.Text = Lang.Tr("回安全位置");
            _returnBtn.Click += returnBtn_Click;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[]
            {
                _lblStroke, new Label { AutoSize = true, Text = Lang.Tr("回归速度(rpm)：") }, _returnSpeedTbx,
                new Label { AutoSize = true, Text = Lang.Tr("加减速时间(ms)：") }, _returnAccSpeedTbx, _returnBtn
            });
            _group.Controls.Add(panel);
            Controls.Add(_group);
            Load += (o, e) =>
            {
                if (ServoProject.SerialPortState) ConfigurationLimit.ReadSpeedAccSpeed(_returnSpeedTbx, _returnAccSpeedTbx);
            };
            // The group starts disabled until a caller enables it through ChangeEnableState.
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
            _turns = turns;
            _isForward = isForward;
            _lblStroke.Text = string.Format("{0}{1} {2}", Lang.Tr("配置圈数："), turns, isForward ? Lang.Tr("正向") : Lang.Tr("反向"));
        }

        //回安全位置
        private void returnBtn_Click(object sender, EventArgs e)
        {
            // The gear ratio is re-read on each click because the turns branch divides by it.
            ConfigurationLimit.gearRatio = ConfigurationLimit.ReadGearRatio();
            if (CommonLib.Utility.IsNullOrEmpty(_returnSpeedTbx) || CommonLib.Utility.IsNullOrEmpty(_returnAccSpeedTbx))
                return;
            try
            {
                ConfigurationLimit.InchCycleTimes();
                if (!_isManualConfig)
                {
                    //点动版：回归行程为点动行程的5%
                    ConfigurationLimit.InchStroke(Math.Abs(_reverseLimit - _forwardLimit) * 0.05);
                    // The direction is forward when the forward limit is the larger value.
                    // Example: limits -1000 and 9000 give a stroke of 500 moving forward.
                    ConfigurationLimit.MoveDirection(_forwardLimit > _reverseLimit);
                }
                else
                {
                    //非点动版：圈数换算为脉冲后取5%，行程放在所选方向一侧
                    double stroke = _turns * (Math.Pow(2, 26) / ConfigurationLimit.gearRatio) * 0.05;
                    ConfigurationLimit.InchStroke(stroke);
                    ConfigurationLimit.MoveDirection(_isForward);
                    // Dividing by 0.05 recovers the full travel, placed between 0 and about
                    // 134217728 in the example, on the chosen side.
                    _reverseLimit = _isForward ? 0 : (int)(stroke / 0.05);
                    _forwardLimit = _isForward ? (int)(stroke / 0.05) : 0;
                }
                EnableOperation();
                if (ConfigurationLimit.JudgeCycle(ref _attstate))
                {
                    CommonLib.Utility.ShowInfoMsg(Lang.Tr("成功回归安全位置！"));
                    ChangeEnableState(false);
                    SetItinerary?.Invoke(_reverseLimit, _forwardLimit);
                    ChangeInertiaEnableState?.Invoke(true);
                }
                else
                {
                    // A state of 0 or above adds no text, so only the general error line is shown.
                    string attstring = _attstate <= -1 ? ConfigurationLimit.GetErrorState(_attstate) : "";
                    CommonLib.Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("回归错误，重新配置行程！"), attstring));
                }
                // Enable mode is reset to 0 on every turns-branch attempt that gets this far. In
                // the limits branch it is reset only when VersionAfter365C is false.
                if (_isManualConfig || !ServoInformation.VersionAfter365C())
                    ConfigurationLimit.EnableMode(0);
            }
            catch
            {
                CommonLib.Utility.ShowErrMsg(Lang.Tr("回归错误，重新配置行程！"));
            }
        }

        private void EnableOperation()
        {
            // Speeds are sent before any state check. Invariant culture keeps the decimal text
            // free of locale separators.
            ConfigurationLimit.SpeedSet(_returnSpeedTbx.Value.ToString(CultureInfo.InvariantCulture),
                _returnAccSpeedTbx.Value.ToString(CultureInfo.InvariantCulture));
            // Each step needs the next drive state. If a check fails the method just returns, and
            // JudgeCycle still runs afterwards.
            if (!ServoInformation.IsBbStatus()) return;
            ConfigurationLimit.InchMotion(0x0A00);//清除报警码
            ConfigurationLimit.InchMotion(1);
            if (!ServoInformation.IsManualAdjust()) return;
            ConfigurationLimit.EnableMode(1);
            if (!ServoInformation.IsRun()) return;
            ConfigurationLimit.InchMotion(0x0200); //回安全位置启动
            // Waits one second on the UI thread before JudgeCycle is called.
            System.Threading.Thread.Sleep(1000);
        }
    }
}
