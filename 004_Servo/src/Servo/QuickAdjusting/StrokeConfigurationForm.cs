/*
 * Lets the user set a stroke for the servo in one of two ways and reports the result to the owning
 * control through its events. On the first tab the user enables the servo, jogs it with two
 * buttons while timer1 refreshes the relative position, then stores a reverse and then a forward
 * limit, with each group box opened only after the step before it. On the second tab the user
 * types a number of turns, picks a direction and confirms. Both paths write the turn count through
 * ConfigurationLimit.WriteCircle, lock groupBox1 and raise ChangeEnabledState, SetItinerary and
 * InitManualConfig, while timer2 keeps the enable button's color in step with
 * ServoProject.ServoState.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Servo.ServoAndMotorInfo;
using NormalModeInfo = Servo.ServoAndMotorInfo.NormalModeInfo;
using CommonLib;
using Servo.AutomaticTuning;
using SFCModule.Utility;

using System.Linq;


namespace Servo.QuickAdjusting
{
    public partial class StrokeConfigurationForm : UserControl
    {
       /// <summary>
        ///用以改变关联控件启用状态
        /// </summary>
        public event System.Action<bool> ChangeEnabledState;
        /// <summary>
        /// 设置行程
        /// </summary>
        public event CommonLib.Action<int, int> SetItinerary;
        /// <summary>
        /// 初始化手动调整界面方向
        /// </summary>
        public event System.Action<bool> InitManualConfig;
        /// <summary>
        /// 设置方向
        /// </summary>
        public event CommonLib.Action<int, bool> SetTurnsDirection;
        /// <summary>
        /// Feedback position read when the servo is enabled; each shown position is feedback minus
        /// this value, so with 1000 here a feedback of 1500 shows 500, and the stored limits are
        /// offsets from the enable point.
        /// </summary>
        private long _position;
        /// <summary>
        /// Which jog button is held, set on MouseDown and read by timer1_Tick to decide which way
        /// the track bar moves.
        /// </summary>
        private Limitbtn _btnstatus;
        public StrokeConfigurationForm()
        {
            InitializeComponent();
        }
      
      
        private void StrokeConfigurationForm_Load(object sender, EventArgs e)
        {
            // Two decimal places let a fractional number of turns be entered and shown; the
            // Increment is assigned again right after.
            Circlenumeric.DecimalPlaces = 2;
            Circlenumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            var maxInterTrip = ConfigurationLimit.GetMaxInterTrip();
            // The designer maximum of 32 turns is kept unless the stored maximum is positive. It
            // is set before Value, so a stored trip above 32 turns fits.
            if (maxInterTrip>0)
            {
                Circlenumeric.Maximum = maxInterTrip;
            }
            // The stored turn count becomes the shown value; it has to lie within Minimum and
            // Maximum, otherwise the NumericUpDown setter throws.
            Circlenumeric.Value = (decimal)ConfigurationLimit.GetInertiaTrip();
            trackBar1.Maximum = 100;
            trackBar1.Minimum = 0;
            trackBar1.Value = 50;
            // timer2 runs from load onward and repaints btnEnable on every tick.
            timer2.Start();
        }



        /// <summary>
        /// 编码器测试点动运行
        /// </summary>
        private void srvOnBtn_Click(object sender, EventArgs e)
        {
            if (Utility.IsNullOrEmpty(speedTbx)) return;
            //防止多次启用伺服使能
            if (!Equals(Color.Green, btnEnable.BackColor) && ServoInformation.GetServoStatus() == ServoStatus.Idle)
            {
                // Enabling sends the jog speed and enable mode first; only in manual adjust mode
                // is the enable confirmed, the reverse limit group opened and the baseline
                // position taken.
                ConfigurationLimit.InchingSpeed(speedTbx);   
                ConfigurationLimit.OldInchModel(NormalModeInfo.Enable);
            //手动调整界面
            if (ServoInformation.IsManualAdjust())
            {
                    ConfigurationLimit.EnableMode(1);
                btnEnable.BackColor = System.Drawing.Color.Green;
                reversegroupBox.Enabled = true;
                    _position = ConfigurationLimit.PositionFeedback();
            }
        }
            else if (Equals(btnEnable.BackColor, Color.Green))
            {
                // Reached only when the button is green, so a green button toggles the servo off;
                // the button color, which timer2_Tick also sets, is the only enabled flag this
                // method checks.
                ConfigurationLimit.EnableMode(0);
                ConfigurationLimit.OldInchModel(NormalModeInfo.Disable);
                btnEnable.BackColor = SystemColors.Control;
            }
        }

        private void reverseLimitBtn_Click(object sender, EventArgs e)
        {
            // The reverse limit is whatever relative position was last shown; only after it is
            // stored does the forward group open, which keeps the reverse-then-forward order.
            reverseLimitTbx.Text = currentPosTbx.Text;
            forwardgroupBox.Enabled = true;
        }

        private void forwardLimitBtn_Click(object sender, EventArgs e)
        {
            forwardLimitTbx.Text = currentPosTbx.Text;
            // Equal text means a zero-length stroke: a message is shown and nothing is sent, but
            // the forward text box keeps the value, so the user can jog further and press again.
            if (forwardLimitTbx.Text == reverseLimitTbx.Text)
            {
                Utility.ShowInfoMsg("正反限位不能相同！".Tr());
                return;
            }
            // The servo is disabled and the whole group locked before reporting, so the stroke
            // cannot be retaken until ChangeEnableStatus or InitFormShow re-enables groupBox1.
            ConfigurationLimit.EnableMode(0);
            ConfigurationLimit.OldInchModel(NormalModeInfo.Disable);
            btnEnable.BackColor = SystemColors.Control;
            groupBox1.Enabled = false;
            //设置了行程值 更改手动调整界面启用状态
            if(ChangeEnabledState!=null)
            {
                ChangeEnabledState(true);
            }
            //第一次手动按钮沟通成功 配置行程
            if(SetItinerary!=null)
            {
                // Here SetItinerary gets the two relative limit positions parsed from the text
                // boxes; button2_Click raises the same event with direction flags instead.
                SetItinerary(int.Parse(reverseLimitTbx.Text), int.Parse(forwardLimitTbx.Text));
            }
            //第一次手动按钮沟通成功 禁用手动配置
            if(InitManualConfig!=null)
            {
                InitManualConfig(false);
            }
            //配置圈数计算
            var circle = ConfigurationLimit.ConfigCircle(forwardLimitTbx, reverseLimitTbx);
            // The turn count derived from the two limits is shown and then stored through
            // WriteCircle, the same store button2_Click writes to.
            Utility.ShowInfoMsg($"{"行程配置完成！".Tr()}\r\n{"配置圈数：".Tr()}{circle}{"圈。".Tr()}");
            ConfigurationLimit.WriteCircle(circle);
        }

        /// <summary>
        ///向后点动
        /// </summary>
        private void btnReverse_MouseDown(object sender, MouseEventArgs e)
        {
            _btnstatus = Limitbtn.Reverse;
            // The motion runs while the button is held; timer1 polls the position until MouseUp.
            ConfigurationLimit.MotorRotation(3);
            timer1.Start();
        }

        private void btnForward_MouseUp(object sender, MouseEventArgs e)
        {
            // Both jog buttons' MouseUp events are wired here: polling stops, the stop code is
            // sent and one final relative position is shown so the text box matches where the
            // motor came to rest.
            timer1.Stop();
            ConfigurationLimit.MotorRotation(4);
            var position = ConfigurationLimit.PositionFeedback();
            currentPosTbx.Text = (position - _position).ToString();
        }

        /// <summary>
        ///向前点动
        /// </summary>
        private void btnForward_MouseDown(object sender, MouseEventArgs e)
        {
            _btnstatus = Limitbtn.Forward;
            ConfigurationLimit.MotorRotation(2);
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
         
            try
            {
                var position = ConfigurationLimit.PositionFeedback();
                currentPosTbx.Text = (position - _position).ToString();
                if (_btnstatus == Limitbtn.Reverse)
                {
                    // The track bar only shows the direction of travel: it moves 10 per tick,
                    // clamped to 0..100, so from the centre value 50 five forward ticks reach 100
                    // and it stays there.
                    this.trackBar1.Value = (this.trackBar1.Value <= 0) ? 0 : this.trackBar1.Value - 10;
                }
                if (_btnstatus == Limitbtn.Forward)
                {
                    this.trackBar1.Value = (this.trackBar1.Value >= 100) ? 100 : this.trackBar1.Value + 10;
                }
            }
            catch
            {
                // Any failure while reading feedback stops polling and returns the jog page to its
                // starting state: button shown as off, both limit groups closed, all positions 0.
                timer1.Stop();
                btnEnable.BackColor = SystemColors.Control;
                reversegroupBox.Enabled = false;
                forwardgroupBox.Enabled = false;
                reverseLimitTbx.Text = @"0";
                forwardLimitTbx.Text = @"0";
                currentPosTbx.Text = @"0";
            }
        }


        /// <summary>
        /// 确定按钮  往旋转方向改变里面放入了一个行程改变而反向的事件
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            RS232Log.ResetStream("circle\n");
            if (Utility.IsNullOrEmpty(Circlenumeric))
                return;
            // Only when VersionAfter364F is true is the turn count written through
            // SetInterialTrip; ChangeEnabledState below receives the opposite of this flag.
            var b = ServoInformation.VersionAfter364F();
            if (b)
            {
                ConfigurationLimit.SetInterialTrip(Circlenumeric.Value);
            }
            //设置脉冲比 方向
            if (SetItinerary != null)
            {
                // Here SetItinerary carries direction, not limits: forward selected gives (1, 0),
                // reverse gives (0, 1).
                SetItinerary(Freradio.Checked ? 1 : 0, Freradio.Checked ? 0 : 1);
            }
            if (ChangeEnabledState != null)
            {
                ChangeEnabledState(!b);
            }
            if (SetTurnsDirection != null)
            {
                // The cast drops the fractional part, so 2.75 turns is sent here as 2, while
                // WriteCircle below receives the full 2.75.
                SetTurnsDirection((int)Circlenumeric.Value,Freradio.Checked);
            }
            if (InitManualConfig != null)
            {
                InitManualConfig(true);
            }
            groupBox1.Enabled = false;
            //配置圈数确认
            decimal circle = Circlenumeric.Value;
            Utility.ShowInfoMsg($"{"行程配置完成！".Tr()}\r\n{"配置圈数：".Tr()}{circle}{"圈。".Tr()}");
            ConfigurationLimit.WriteCircle((double)circle);
        }



        private void tabControl2_Selected(object sender, TabControlEventArgs e)
        {
           
            // Only a switch to the second tab with the serial port open resets anything; it
            // disables the servo and clears the jog page, so a half-taken stroke is discarded.
            if (tabControl2.SelectedIndex != 1 || !ServoProject.SerialPortState)
                return;
            ConfigurationLimit.EnableMode(0);
            ConfigurationLimit.OldInchModel(NormalModeInfo.Disable);
            ConfigurationLimit.InchMotion(0X0A00);
            btnEnable.BackColor = SystemColors.Control;
            reversegroupBox.Enabled = false;
            forwardgroupBox.Enabled = false;
            reverseLimitTbx.Text = @"0";
            forwardLimitTbx.Text = @"0";
            currentPosTbx.Text = @"0";
        }

        private void tabControl2_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The tab control is set to OwnerDrawFixed, so each tab header is painted by this
            // call.
            ConfigurationLimit.DrawTab(tabControl2, e);
        }

        private void timer2_Tick(object sender, EventArgs e)
        {
            // The color set here is the flag srvOnBtn_Click tests, so the button follows
            // ServoProject.ServoState rather than only the user's clicks.
            btnEnable.BackColor = ServoProject.ServoState ? System.Drawing.Color.Green : System.Drawing.Color.Transparent;
        }
        
           /// <summary>
        /// 改变组件状态
        /// </summary>
        /// <param name="isEnabled"></param>
        public void ChangeEnableStatus(bool isEnabled)
        {
            // Lets the owner unlock or lock the whole stroke area, the counterpart of the
            // groupBox1.Enabled = false set after each configuration.
            groupBox1.Enabled = isEnabled;
        }
        /// <summary>
        /// 初始化操作界面
        /// </summary>
        public void InitFormShow()
        {
            try
            {
                // Without a window handle Invoke cannot run, so the call does nothing; otherwise
                // the reset runs on the UI thread, which lets callers on other threads use this
                // method.
                if (IsHandleCreated)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        // Restores the jog page to its starting state, selects the second tab and
                        // unlocks the group: button shown as off, limit groups closed, positions
                        // 0, track bar centred.
                        tabControl2.SelectedIndex = 1;
                        groupBox1.Enabled = true;
                        btnEnable.BackColor = SystemColors.Control;
                        reversegroupBox.Enabled = false;
                        forwardgroupBox.Enabled = false;
                        reverseLimitTbx.Text = @"0";
                        forwardLimitTbx.Text = @"0";
                        currentPosTbx.Text = @"0";
                        trackBar1.Maximum = 100;
                        trackBar1.Minimum = 0;
                        trackBar1.Value = 50;
                    }));
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void SetTabIndex()
        {
            // Unlike InitFormShow this does not marshal to the UI thread, so it must be called on
            // that thread.
            tabControl2.SelectedIndex = 1;
        }
    }
}
