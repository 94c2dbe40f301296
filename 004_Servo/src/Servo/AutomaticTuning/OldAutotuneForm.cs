/*
 * A single-instance docked window walks a servo drive through three tabs: limit capture, inertia,
 * and the tuning run. On the first tab the user turns on jogging, holds two buttons to jog the
 * motor while timer1 polls position feedback, captures a reverse and then a forward position, and
 * runs a return motion that copies both positions into the static Pn and Pp. The second tab either
 * runs inertia identification or writes a hand-set inertia. The third tab starts a run on a
 * background thread that polls the drive and writes Modbus words. The worker reports back only
 * through static flags (threadFlag, f, Isupdate, SettingStatus, tuneresult), which timer2, timer3
 * and timer4 poll on the UI thread to refresh grids, re-enable controls and show the result.
 */
using ElbeLia;
using CommonLib;
using Servo.ServoPara;
using Servo.AutomaticTuning;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.AutomaticTuning
{
    public partial class OldAutotuneForm : DockContent
    {

        /// <summary>
        /// Cached form returned by Instance; it is rebuilt on the next access after the previous
        /// one has been disposed.
        /// </summary>
        private static OldAutotuneForm m_instance;
        /// <summary>
        /// Returns the cached form, creating a fresh one when none exists yet or the old one is
        /// disposed, so a closed window reopens with designer defaults.
        /// </summary>
        public static OldAutotuneForm Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new OldAutotuneForm();
                }
                return OldAutotuneForm.m_instance;
            }
        }
        public OldAutotuneForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set to true by AbortorEndSelftuning on the worker thread; timer3_Tick consumes it to
        /// re-enable jogging, refresh parameters and show tuneresult, then clears it.
        /// </summary>
        private static bool Isupdate = false;
        /// <summary>
        /// True only while a run started by InstructionSetting is in flight; AbortorEndSelftuning
        /// then skips WritetoStatusRegister and SoftStaringServo, and clears the flag either way.
        /// </summary>
        private static bool SettingStatus = false;
        /// <summary>
        /// Raised at the end of every run by AbortorEndSelftuning; timer4_Tick and UpdataP0_07 wait
        /// for it before reading P0-07 back, and clear it afterwards.
        /// </summary>
        private static bool f = false;
        /// <summary>
        /// Result message built by AbortorEndSelftuning; timer3_Tick shows it only when it is
        /// non-empty, then empties it.
        /// </summary>
        private static string tuneresult = "";
        /// <summary>
        /// Pn and Pp are filled from the reverse and forward boxes after a successful return. They
        /// are zeroed when the first tab is selected, when the user confirms skipping limits, and
        /// on closing. They are passed by ref to OldSetLimit and then to SetSelftuningMode.
        /// </summary>
        private static int Pn = 0;
        private static int Pp = 0;
        /// <summary>
        /// One-shot threading timer created in ProphaseSetting; its callback re-arms it, and it is
        /// disposed by stopBtn_Click or timer3_Tick.
        /// </summary>
        public static System.Threading.Timer timer_Thread;
        /// <summary>
        /// Worker started by DifferentSettingModeConfiguration; it is static so the static worker
        /// methods, stopBtn_Click and the closing handler can all abort it.
        /// </summary>
        private static System.Threading.Thread thread;
        /// <summary>
        /// Raised to 1 by returnBtn_Click and to 2 by the inertia steps; tabControl1_Selected reads
        /// it to keep the user from jumping ahead and rewrites it from the final tab.
        /// </summary>
        private int tabflag = 0;
        // 0 no guarding; 1 no config positioning 2 ok
        private Limitbtn _btnstatus = new Limitbtn();
        // record which button press
        private int attstate = 0; 
        // inching return istate store
        private static bool threadFlag = false;
        private void AutotuneForm_Load(object sender, EventArgs e)
        {
            // Combo boxes and grids are filled before SetEnter hooks the Enter key and before the
            // first tab is shown.
            InitAllControls();
            SetEnter();
            tabControl1.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs on a thread-pool thread. After ConfigurationLimit.ReadStatue it re-arms the timer
        /// for one more call 500 ms later, because a period of -1 disables repeating. If ReadStatue
        /// throws, Change is never reached and polling stops for good.
        /// </summary>
        private void MyTimeCallBack(object o)
        {
            try
            {
                ConfigurationLimit.ReadStatue();
                timer_Thread.Change(500, -1);
            }
            catch (TimeoutException)
            {
            }
            catch
            {
            }
        }

        private void InitAllControls()
        {
            this.Cursor = Cursors.Arrow;
            // The designer range of ±2147483647 is replaced by 0..100, because the bar only serves
            // as a jog indicator that timer1_Tick steps in tens.
            trackBar1.Maximum = 100;
            trackBar1.Minimum = 0;
            trackBar1.Value = 0;
            // "0" in the limit boxes marks "not captured"; ProphaseSetting tests the reverse box
            // against this text.
            reverseLimitTbx.Text = "0";
            forwardLimitTbx.Text = "0";
            InitSetMode(setModeComb);
            InitTuneMode(tuneModeComb);
            InitRigidityLevel(rigidityLevelComb);
            ConfigurationLimit.InitstatusRegDg(statusRegDG);
            ConfigurationLimit.InitupdatedParaDG(updatedParaDG);
            InitcmbInertiaModel(cmbInertiaModel);
        }
        
        private void InitSetMode(ComboBox a)
        {
            // Each ItemStruct pairs a translated label with a value, and startBtn_Click branches
            // on these values (2 and 5), not on the index; index 0 makes value 2 the default.
            ItemStruct[] b = new ItemStruct[2];
            b[0] = new ItemStruct(Lang.Tr("无指令整定（含惯量辨识)"), 2);
            b[1] = new ItemStruct(Lang.Tr("有指令整定（不包含惯量辨识)"), 5);
            Utility.InitCombox<ItemStruct>(a, b);
            a.SelectedIndex = 0;
        }

        private void InitcmbInertiaModel(ComboBox a)
        {
            // Values 0 and 1 pick the branch in btnInertiaModel_Click.
            ItemStruct[] b = new ItemStruct[2];
            b[0] = new ItemStruct(Lang.Tr("惯量辨识"), 0);
            b[1] = new ItemStruct(Lang.Tr("手动设定"), 1);
            Utility.InitCombox<ItemStruct>(a, b);
            a.SelectedIndex = 0;
        }

        private void InitTuneMode(ComboBox a)
        {
            // Tune-mode values 1..3 reach the drive through SetTuneParas or the P2-02.0 write;
            // index 2 makes value 3 the default.
            ItemStruct[] b = new ItemStruct[3];
            b[0] = new ItemStruct(Lang.Tr("柔和"), 1);
            b[1] = new ItemStruct(Lang.Tr("快速定位"), 2);
            b[2] = new ItemStruct(Lang.Tr("快速定位(控制超调)"), 3);
            Utility.InitCombox<ItemStruct>(a, b);
            a.SelectedIndex = 2;
        }

        private void InitRigidityLevel(ComboBox a)
        {
            // Rigidity values 1..3 reach the drive through SetTuneParas or the P2-02.2 write;
            // index 1 makes value 2 the default.
            ItemStruct[] b = new ItemStruct[3];
            b[0] = new ItemStruct(Lang.Tr("同步带"), 1);
            b[1] = new ItemStruct(Lang.Tr("丝杆"), 2);
            b[2] = new ItemStruct(Lang.Tr("刚性连接"), 3);
            Utility.InitCombox<ItemStruct>(a, b);
            a.SelectedIndex = 1;
        }

        private void cmbInertiaModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the hand-set entry, which preloads the box with the project's current
            // P0-07; any other index resets it to the 300 start value.
            if (cmbInertiaModel.SelectedIndex == 1)
            {
              label6.Text = Lang.Tr("惯量设定：");  
              // Walks every parameter of the background project. If several entries carry P0-07
              // the last one wins, and if none does the box keeps its previous value.
              ServoProject.BackgroundProject.PgroupInfo.ForEach(new Action<ServoParaVal>
                (
                    (ServoParaVal item) =>
                    {
                        if (item.SerialNumber == "P0-07")
                        {
                            numerUDInertia.Value = item.Value;
                        }
                    }
                ));
            }
            else
            {
                label6.Text = Lang.Tr("初始惯量：");
                numerUDInertia.Value = 300;
            }
        }

        /// <summary>
        /// Both jog buttons share button5_MouseUp. MouseDown records the direction for timer1_Tick,
        /// sends rotation command 3 (button5 sends 2), and starts 50 ms position polling.
        /// </summary>
        private void button4_MouseDown(object sender, MouseEventArgs e)
        {
            _btnstatus = Limitbtn.Reverse;
            ConfigurationLimit.MotorRotation(3);
            timer1.Start();
        }

        private void button5_MouseDown(object sender, MouseEventArgs e)
        {
            _btnstatus = Limitbtn.Forward;
            ConfigurationLimit.MotorRotation(2);
            timer1.Start();

        }

        /// <summary>
        /// Polling stops before rotation command 4 is sent. A final feedback read then shows where
        /// the motor came to rest, and that text is what the limit buttons later copy.
        /// </summary>
        private void button5_MouseUp(object sender, MouseEventArgs e)
        {
            timer1.Stop();
            ConfigurationLimit.MotorRotation(4);
            long num = ConfigurationLimit.PositionFeedback();
            currentPosTbx.Text = num.ToString();
        }

        /// <summary>
        /// Every 50 ms: shows feedback and moves the indicator 10 towards the jog direction,
        /// clamped to 0..100. Starting from 0 the value stays a multiple of 10, so at 90 a forward
        /// tick gives 100 and later ticks hold it there.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            
            try
            {
                long num = ConfigurationLimit.PositionFeedback();
                currentPosTbx.Text = num.ToString();
                if (_btnstatus == Limitbtn.Reverse)
                {
                    if (trackBar1.Value <= 0)
                    {
                        trackBar1.Value = 0;
                    }
                    else
                    {
                        trackBar1.Value -= 10;
                    }
                }
                if (_btnstatus == Limitbtn.Forward)
                {
                    if (trackBar1.Value >= 100)
                    {
                        trackBar1.Value = 100;
                    }
                    else
                    {
                        System.Console.WriteLine(trackBar1.Value);
                        trackBar1.Value += 10;
                    }
                }
            }
            catch
            {
                // Any failure while jogging stops polling and returns the limit section to its
                // starting state, so capture has to begin again with the servo-on button.
                timer1.Stop();
                srvOnBtn.BackColor = SystemColors.Control;
                reverseLimitBtn.Enabled = false;
                reverseLimitTbx.Enabled = false;
                forwardLimitTbx.Enabled = false;
                forwardLimitBtn.Enabled = false;
                reverseLimitTbx.Text = "0";
                forwardLimitTbx.Text = "0";
                currentPosTbx.Text = "0";
            }
        }

        private void srvOnBtn_Click(object sender, EventArgs e)
        {
            // The button's green colour serves as the on/off state. Jogging is switched on only
            // when it is not green and ServoProject.ServoState is false: speed first, then inch
            // mode, then enable.
            if ( srvOnBtn.BackColor != Color.Green && !ServoProject.ServoState )
            {
               ConfigurationLimit.InchingSpeed(speedTbx);
               ConfigurationLimit.OldInchModel(1);
               ConfigurationLimit.EnableMode(1);
               srvOnBtn.BackColor = Color.Green;
               reverseLimitBtn.Enabled = true;
               reverseLimitTbx.Enabled = true;
               button4.Enabled = true;
               button5.Enabled = true;
               currentPosTbx.Enabled = true;
            }
            else
            {
               // Turning off undoes the steps in reverse order: enable first, then inch mode. A
               // non-green click while the servo state is set does nothing.
               if ( srvOnBtn.BackColor == Color.Green )
               {
                  ConfigurationLimit.EnableMode(0);
                  ConfigurationLimit.OldInchModel(0);
                  srvOnBtn.BackColor = SystemColors.Control;
               }
            }
        }

        private void reverseLimitBtn_Click(object sender, EventArgs e)
        {
            // The reverse position must be captured first; only this step enables the forward
            // controls, so the order is always reverse then forward.
            reverseLimitTbx.Text = currentPosTbx.Text;
            forwardLimitTbx.Enabled = true;
            forwardLimitBtn.Enabled = true;
        }

        private void forwardLimitBtn_Click(object sender, EventArgs e)
        {
            // The forward capture also switches the drive out of enable and inch mode before
            // checking the range, so the motor is idle whatever the outcome.
            forwardLimitTbx.Text = currentPosTbx.Text;
            ConfigurationLimit.EnableMode(0);
            ConfigurationLimit.OldInchModel(0);
            srvOnBtn.BackColor = SystemColors.Control;
            // On success the jog buttons are locked and the return controls opened. On failure
            // everything is cleared to "0" and disabled, and only the servo-on button remains to
            // start over.
            if (ConfigurationLimit.JudgeLimitRange(reverseLimitTbx, forwardLimitTbx))
            {
                MessageBoxEx.ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION;
                Utility.ShowInfoMsg(Lang.Tr("限位配置成功！"));
                returnSpeedTbx.Enabled = true;
                returnAccSpeedTbx.Enabled = true;
                returnBtn.Enabled = true;
                reverseLimitBtn.Enabled = false;
                forwardLimitBtn.Enabled = false;
                button4.Enabled = false;
                button5.Enabled = false;
            }
            else
            {
                Utility.ShowInfoMsg(Lang.Tr("限位范围过小请重新设置!"));
                reverseLimitBtn.Enabled = false;
                reverseLimitTbx.Enabled = false;
                button4.Enabled = false;
                button5.Enabled = false;
                currentPosTbx.Enabled = false;
                forwardLimitTbx.Enabled = false;
                forwardLimitBtn.Enabled = false;
                reverseLimitTbx.Text = "0";
                forwardLimitTbx.Text = "0";
                currentPosTbx.Text = "0";
            }
        }

        private void returnBtn_Click(object sender, EventArgs e)
        {
            // tabflag is raised before the outcome is known, so tab 1 counts as reached even if
            // the return then fails.
            tabflag = 1;
            srvOnBtn.BackColor = Color.Green;
            // Cycle count, stroke between the two boxes, direction and speed/acceleration are sent
            // first. The one-second sleep blocks the UI before inching is armed (2560, 1), enabled
            // and started (512).
            ConfigurationLimit.InchCycleTimes();
            ConfigurationLimit.InchStroke(reverseLimitTbx, forwardLimitTbx);
            ConfigurationLimit.MoveDirection(forwardLimitTbx, reverseLimitTbx);
            string str;
            decimal num = returnSpeedTbx.Value;
            ConfigurationLimit.SpeedSet(num.ToString(), returnAccSpeedTbx.Value.ToString());
            System.Threading.Thread.Sleep(1000);
            ConfigurationLimit.InchMotion(2560);
            ConfigurationLimit.InchMotion(1);
            ConfigurationLimit.EnableMode(1);
            ConfigurationLimit.InchMotion(512);		//inching start
            try
            {
                // JudgeCycle fills attstate, which GetErrorState turns into the detail text on
                // failure.
                if (ConfigurationLimit.JudgeCycle(ref attstate))
                { 
                    srvOnBtn.BackColor = SystemColors.Control;
                    Utility.ShowInfoMsg(Lang.Tr("成功回归安全位置！"));
                    reverseLimitBtn.Enabled = false;
                    reverseLimitTbx.Enabled = false;
                    button4.Enabled = false;
                    button5.Enabled = false;
                    currentPosTbx.Enabled = false;
                    forwardLimitTbx.Enabled = false;
                    forwardLimitBtn.Enabled = false;
                    returnSpeedTbx.Enabled = false;
                    returnAccSpeedTbx.Enabled = false;
                    returnBtn.Enabled = false;
                    // The limits are copied into Pn and Pp before the boxes are reset to "0"; the
                    // boxes stop holding the values once the flow moves to tab 1.
                    Pn = Int32.Parse(reverseLimitTbx.Text.ToString());
                    Pp = Int32.Parse(forwardLimitTbx.Text.ToString());
                    reverseLimitTbx.Text = "0";
                    forwardLimitTbx.Text = "0";
                    currentPosTbx.Text = "0";
                    tabControl1.SelectedIndex = 1;
                }
                else
                {
                    srvOnBtn.BackColor = SystemColors.Control;
                    str = ConfigurationLimit.GetErrorState(attstate);
                    Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("回归错误，重新配置行程！"), str));
                    reverseLimitBtn.Enabled = false;
                    reverseLimitTbx.Enabled = false;
                    button4.Enabled = false;
                    button5.Enabled = false;
                    currentPosTbx.Enabled = false;
                    forwardLimitTbx.Enabled = false;
                    forwardLimitBtn.Enabled = false;
                    returnSpeedTbx.Enabled = false;
                    returnAccSpeedTbx.Enabled = false;
                    returnBtn.Enabled = false;
                    reverseLimitTbx.Text = "0";
                    forwardLimitTbx.Text = "0";
                    currentPosTbx.Text = "0";
                }
            }
            catch
            {
                // Exceptions from JudgeCycle, or an Int32.Parse of box text that is not an
                // integer, land here: the same reset as a failed return, but with no detail text.
                srvOnBtn.BackColor = SystemColors.Control;
                Utility.ShowErrMsg(Lang.Tr("回归错误，重新配置限位！"));
                reverseLimitBtn.Enabled = false;
                reverseLimitTbx.Enabled = false;
                button4.Enabled = false;
                button5.Enabled = false;
                currentPosTbx.Enabled = false;
                forwardLimitTbx.Enabled = false;
                forwardLimitBtn.Enabled = false;
                returnSpeedTbx.Enabled = false;
                returnAccSpeedTbx.Enabled = false;
                returnBtn.Enabled = false;
                reverseLimitTbx.Text = "0";
                forwardLimitTbx.Text = "0";
                currentPosTbx.Text = "0";
            }

        }

        private void ProphaseSetting()
        {
            // Limits that were captured but not yet returned block the run. The message appears
            // and the method leaves startBtn enabled, which the callers test right afterwards to
            // abandon the start.
            if ( reverseLimitTbx.Text != "0" && returnBtn.Enabled )
            {
                Utility.ShowInfoMsg(Lang.Tr("请先点击回安全位置按钮！"));
                return;
            }
            ConfigurationLimit.ReadStatue();
            // Status is read once, then the one-shot polling in MyTimeCallBack begins 10 ms later
            // and keeps itself alive until disposed.
            OldAutotuneForm.timer_Thread = new System.Threading.Timer(new TimerCallback(MyTimeCallBack), null, 10, -1);
            reverseLimitBtn.Enabled =false;
            reverseLimitTbx.Enabled = false;
            button4.Enabled =  false;
            button5.Enabled =  false;
            currentPosTbx.Enabled = false;
            forwardLimitTbx.Enabled = false;
            forwardLimitBtn.Enabled = false;
            speedTbx.Enabled = false;
            srvOnBtn.Enabled = false;
            defaultCbx.Enabled = false;
            startBtn.Enabled = false;
            OldAutotuneForm.Isupdate = false;
            // timer2 refreshes both grids every 200 ms until threadFlag falls.
            timer2.Start();
        }
        private void setModeComb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Exactly one inertia group is usable. Set-mode index 1 (value 5) opens the group
            // holding cmbInertiaModel; index 0 opens the initial-inertia group.
            Inertiamodel2.Enabled = setModeComb.SelectedIndex == 1;
            Inertiamodel1.Enabled = setModeComb.SelectedIndex != 1;
        }

        private void btnInertiaModel_Click(object sender, EventArgs e)
        {
            // The value is looked up from the combo text. 0 runs identification; 1 writes P0-07
            // from the box and jumps straight to the run tab.
            int val = Utility.GetCombBoxItemValue(cmbInertiaModel, cmbInertiaModel.Text);
            if ( val == 0 )
            {
                InertiaIdentification();
            }
            if (val == 1)
            {
                ServoComm.Write(new ServoParaVal("P0-07", Int32.Parse(numerUDInertia.Text)));
                Utility.ShowInfoMsg(Lang.Tr("手动设置完成！"));
                tabflag = 2;
                tabControl1.SelectedIndex = 2;
            }
        }

        private void InertiaIdentification()
        {
            // This path does not go through ProphaseSetting, so timer2 and timer3 are not started;
            // timer4, started below, is what reports the result.
            if (ConfigurationLimit.ServoSelftuningCondition() == false)
            {
                return;
            }
            // The initial inertia goes to P2-18 and P2-01.0 is cleared before gear and
            // feed-precision values are written. OldSetLimit may rewrite Pn and Pp through ref
            // before they are used in SetSelftuningMode.
            ServoComm.Write(new ServoParaVal("P2-18", Int32.Parse(numerUDInertia.Text)));
            ServoComm.Write(new ServoParaVal("P2-01.0", 0));
            ConfigurationLimit.ReadGearRatioLocaWidth();
            ConfigurationLimit.CalculatedCoin();
            ServoComm.Write(new ServoParaVal("P0-11～P0-12", Int32.Parse( ServoAndMotorInfo.ServoInformation.SerMotInfo.Feedprecision)));
            ConfigurationLimit.OldSetLimit(ref Pn, ref Pp);
            ConfigurationLimit.configuration_setting_mode(1);
            if (!JudgeStatus(true))
            {
                return;
            }
            // timer4 is started before the worker, so when f rises the P0-07 read-back follows
            // within one tick.
            timer4.Start();
            ConfigurationLimit.SetSelftuningMode(Pp,Pn);
            // Mode 1 selects SelftuningModeOne, which waits for identification alone.
            DifferentSettingModeConfiguration(1);
        }

        private void UpdataP0_07()
        {
            if ( !f )
            {
                return;
            }
            f = false;
            Isupdate = false;
            var var0_7 = ServoComm.Read(new ServoParaVal("P0-07", 0));
            Utility.ShowInfoMsg( Lang.Tr("惯量辨识成功!") + "\r\n" + Lang.Tr("惯量值为：") + var0_7.Value.ToString());
            ServoAndMotorInfo.ServoInformation.UpdataPara(var0_7);
            NotifyManager.ModbusRead.Notify(null,null);
            timer3.Stop();
            tabflag = 2;
            tabControl1.SelectedIndex = 2;
        }

        private void startBtn_Click(object sender, EventArgs e)
        {
            // Isupdate is cleared before a new run so a result left from a previous run is not
            // shown again.
            Isupdate = false;
            int val = Utility.GetCombBoxItemValue(setModeComb, setModeComb.Text);
            if ( val == 2)
            {
                InstructionFreeTuning();
            }
            if ( val == 5)
            {
                InstructionSetting();
            }
        }

        private void InstructionFreeTuning()
        {
            // ProphaseSetting disables startBtn on success; if startBtn is still enabled
            // afterwards its guard fired, and nothing is sent to the drive.
            ProphaseSetting();
            if (startBtn.Enabled)
            {
                return;
            }
            // Initial inertia, rigidity value and tune-mode value are written together before gear
            // ratio and feed precision.
            ConfigurationLimit.SetTuneParas( Int32.Parse(initialInertiaTbx.Text),
                Utility.GetCombBoxItemValue(rigidityLevelComb,rigidityLevelComb.Text),
                Utility.GetCombBoxItemValue(tuneModeComb,tuneModeComb.Text) );
            ConfigurationLimit.ReadGearRatioLocaWidth();
            ServoComm.Write(new ServoParaVal("P0-11～P0-12", Int32.Parse(ServoAndMotorInfo.ServoInformation.SerMotInfo.Feedprecision)));
            if (!ConfigurationLimit.ServoSelftuningCondition())
            {
                return;
            }
            ConfigurationLimit.DefaultValWrite(defaultCbx, false);
            ConfigurationLimit.CalculatedCoin();
            ConfigurationLimit.OldSetLimit(ref Pn, ref Pp);
            // The value Utility.GetUIControl reads from setModeComb sets the drive's setting mode
            // and also picks the worker in DifferentSettingModeConfiguration.
            ConfigurationLimit.configuration_setting_mode(Convert.ToInt16(Utility.GetUIControl(setModeComb)));
            if (!JudgeStatus(true))
            {
                return;
            }
            // timer3 watches for an alarm and for Isupdate; the worker is started only after it
            // runs.
            timer3.Start();
            ConfigurationLimit.SetSelftuningMode(Pp, Pn);
            DifferentSettingModeConfiguration(Convert.ToInt32(Utility.GetUIControl(setModeComb)));
        }

        private void InstructionSetting()
        {
            // threadFlag is raised before ProphaseSetting so timer2 treats the run as active from
            // its first tick.
            threadFlag = true;
            // Rigidity, tune mode and P2-01.0 are written before the ProphaseSetting guard, so
            // they reach the drive even when the start is then abandoned.
            ServoComm.Write(new ServoParaVal("P2-02.2", Utility.GetCombBoxItemValue(rigidityLevelComb, rigidityLevelComb.Text)));
            ServoComm.Write(new ServoParaVal("P2-02.0", Utility.GetCombBoxItemValue(tuneModeComb, tuneModeComb.Text)));
            ServoComm.Write(new ServoParaVal("P2-01.0", 0));
            ProphaseSetting();
            if (startBtn.Enabled)
            {
                return;
            }
            ConfigurationLimit.SoftStaringServo();
            if (!ConfigurationLimit.SettingCondition())
            {
                return;
            }
            ConfigurationLimit.DefaultValWrite(defaultCbx, true);
            ConfigurationLimit.configuration_setting_mode(Convert.ToInt16(Utility.GetUIControl(setModeComb)));
            // false selects the branch of JudgeStatus that waits for the user to enable the drive
            // instead of enabling it here.
            if (!JudgeStatus(false))
            {
                return;
            }
            timer3.Start();
            // The word is written to register 8455 before SettingStatus is raised; SettingStatus
            // makes AbortorEndSelftuning leave the status register and soft start alone.
            short[] value2 = new short[] { 256 };
            ModbusComm.WriteWords(8455, value2);
            SettingStatus = true;
            DifferentSettingModeConfiguration(Convert.ToInt32(Utility.GetUIControl(setModeComb)));
            
        }

        /// <summary>
        /// ReadStatus returning true is treated as a failure. With state true the drive is then
        /// enabled here, and a true result from SetServoEnable also counts as failure. Each failure
        /// calls AbortorEndSelftuning(true), which sets the shared flags, stops timer2 and re-opens
        /// Start.
        /// </summary>
        private bool JudgeStatus(bool state)
        {
            if ( ConfigurationLimit.ReadStatus() )
            {
                string a = ConfigurationLimit.GetErrorState();
                Utility.ShowErrMsg( Lang.Tr("自整定失败") + "\n" + a);
                AbortorEndSelftuning(true);
                timer2.Stop();
                startBtn.Enabled = true;
                defaultCbx.Enabled = true;
                return false;
            }
            if ( state )
            {
                if (ConfigurationLimit.SetServoEnable())
                {
                    string b = ConfigurationLimit.GetErrorState(); ;
                    Utility.ShowErrMsg(Lang.Tr("自整定失败") + "\n" + b);
                    AbortorEndSelftuning(true);
                    timer2.Stop();
                    startBtn.Enabled = true;
                    defaultCbx.Enabled = true;
                    return false;
                }
            }
            else
            {
                int n = 0;
                // Waits for the status-word bit read by BitsRead(…, 2, 1) for up to three prompts
                // two seconds apart. If it never appears, n runs 0,1,2 and reaches 3, ending the
                // run; if it appears after the second prompt, n stays 2 and the run goes on.
                while ( !ReadwriteOperation.BitsRead(ServoProject.ServoStatusWord(), 2, 1) && n < 3 )
                {
                     Utility.ShowInfoMsg( Lang.Tr("请点击使能，再点击确认！") );
                    n++;
                    System.Threading.Thread.Sleep(2000);

                }
                if (n == 3)
                {
                    Utility.ShowInfoMsg(Lang.Tr("用户未设置使能，退出自整定！"));
                    AbortorEndSelftuning(true);
                    OldAutotuneForm.Isupdate = false;
                    timer2.Stop();
                    startBtn.Enabled = true;
                    defaultCbx.Enabled = true;
                    return false;
                }
            }
            return true;
        }

        private void DifferentSettingModeConfiguration(int val)
        {
            int n = val;
            // Mode values map to workers: 1 is identification only, 2 is identification then
            // tuning, 3 is tuning only, and 5 is tuning after the instruction-based setup.
            switch (n)
            {
                case 1:
                    thread = new Thread(SelftuningModeOne);
                    break;
                case 2:
                    thread = new Thread(SelftuningModeTwo);
                    break;
                case 3:
                    thread = new Thread(SelftuningModeThree);
                    break;
                case 5:
                    thread = new Thread(SelftuningModeFive);
                    break;
                default:
                    break;
            }
            thread.Start();
        }

        /// <summary>
        /// Polls IIDState once a second until it reaches 5, or until threadFlag is cleared. A
        /// non-zero IIDErrorState then reports failure; either way AbortorEndSelftuning runs before
        /// the thread aborts itself, so the UI timers see the flags.
        /// </summary>
        private static void SelftuningModeOne()
        {
            try
            {
                threadFlag = true;
                while (ConfigurationLimit.IIDState() != 5)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (threadFlag == false)
                    {
                        break;
                    }
                }
                if (ConfigurationLimit.IIDErrorState() != 0)
                {
                    AbortorEndSelftuning(true);
                    thread.Abort();
                    return;
                }
                else
                {
                    AbortorEndSelftuning(false);
                    thread.Abort();
                    return;
                }
            }
            catch (Exception)
            {
                thread.Abort();
                threadFlag = false;
            }
        }

        /// <summary>
        /// Same identification wait as mode one. On success it programs tuning with Pp and Pn and
        /// carries on in Judge on this same thread.
        /// </summary>
        private static void SelftuningModeTwo()
        {
            try
            {
                threadFlag = true;
                while (ConfigurationLimit.IIDState() != 5)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (threadFlag == false)
                    {
                        break;
                    }
                }
                if (ConfigurationLimit.IIDErrorState() != 0)
                {
                    AbortorEndSelftuning(true);
                    thread.Abort();
                    return;
                }
                ConfigurationLimit.SetSelftuningMode(Pp, Pn);
                Judge();
                return;
            }
            catch
            {
                thread.Abort();
                threadFlag = false;
            }
        }

        /// <summary>
        /// Skips identification and goes straight to programming the limits and waiting in Judge.
        /// </summary>
        private static void SelftuningModeThree()
        {
            threadFlag = true;
            try
            {
                ConfigurationLimit.SetSelftuningMode(Pp, Pn);
                Judge();
            }
            catch
            {
                thread.Abort();
                threadFlag = false;
            }
        }
        
        /// <summary>
        /// InstructionSetting has already written its start word to 8455, so only the sequence wait
        /// remains.
        /// </summary>
        private static void SelftuningModeFive()
        {
            Judge();
        }

        /// <summary>
        /// Two waits polled once a second: AATSequence reaches 8, then 9 after the 3072 write. Each
        /// wait also ends when threadFlag is cleared; the write still goes out if the first wait
        /// ended that way. A negative AATErrorState reports failure.
        /// </summary>
        private static void Judge()
        { 
            try
            {
                threadFlag = true;
                while ( ConfigurationLimit.AATSequence() != 8 )
                {
                    System.Threading.Thread.Sleep(1000);
                    if ( threadFlag == false )
                    {
                        break;
                    }
                }
                
                short[] value2 = new short[] { 3072 }; //write 0x0C00 into the register to enable the AAT 
                ModbusComm.WriteWords(8455, value2);
                 
                while (ConfigurationLimit.AATSequence() != 9)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (threadFlag == false)
                    {
                        break;
                    }
                }

                if (ConfigurationLimit.AATErrorState() < 0)
                { 
                    AbortorEndSelftuning(true);
                    thread.Abort();
                    return;
                }
                else
                {
                    AbortorEndSelftuning(false);
                    thread.Abort();
                    return;
                }
            }
            catch
            {
                thread.Abort();
                threadFlag = false;
            }
        }

        /// <summary>
        /// Shared end path for worker threads and JudgeStatus. It writes 0 to 8453, then 2560 and 0
        /// to 8455 in that order, restores status and soft start unless SettingStatus is set, and
        /// records the result text. Raising f and Isupdate hands the result to timer4 or timer3;
        /// clearing threadFlag lets timer2 re-open Start.
        /// </summary>
        private static void AbortorEndSelftuning(bool Status)
        {
            short[] value2 = new short[1] {0}; 
            ModbusComm.WriteWords(8453, value2);
            ModbusComm.WriteWords(8455, new short[] { 2560 });
            // The array is reused for the last write and already holds 0.
            value2[0] = 0;
            ModbusComm.WriteWords(8455, value2);
            if ( SettingStatus == false )
            {
                ConfigurationLimit.WritetoStatusRegister();
                ConfigurationLimit.SoftStaringServo();
            }
            SettingStatus = false;
            tuneresult = Status ? Lang.Tr("自整定失败") + "\n" + ConfigurationLimit.GetErrorState() : Lang.Tr("自整定成功");
            f = true;
            Isupdate = true;
            threadFlag = false;
           
        }
        
        /// <summary>
        /// Also reached from timer3 on a drive alarm and from Escape. The worker is aborted first,
        /// then the same register sequence as AbortorEndSelftuning runs, but status register and
        /// soft start are always restored.
        /// </summary>
        private void stopBtn_Click(object sender, EventArgs e)
        {
            if ( thread != null )
            {
                thread.Abort(); 
            }
            threadFlag = false; 
            srvOnBtn.Enabled = true;
            speedTbx.Enabled = true;
            timer2.Stop();
            timer3.Stop();

            short[] value2 = new short[1] {0}; //write 0 into the register
            ModbusComm.WriteWords(8453, value2);
            ModbusComm.WriteWords(8455, new short[] { 2560 });
            value2[0] = 0;
            ModbusComm.WriteWords(8455, value2);
            ConfigurationLimit.WritetoStatusRegister();
            ConfigurationLimit.SoftStaringServo();
            Utility.ShowInfoMsg(Lang.Tr("自整定中止"));

            // A disabled Start means ProphaseSetting ran and created timer_Thread, so only then is
            // it disposed.
            if ( startBtn.Enabled == false )
            {
                OldAutotuneForm.timer_Thread.Dispose();
            }
            ConfigurationLimit.UpdateAndNotify();
            startBtn.Enabled = true;
            defaultCbx.Enabled = true;
        }
        
        /// <summary>
        /// Failures refreshing the status grid are swallowed; the parameter grid refresh is outside
        /// that try. Once threadFlag falls, Start and the default checkbox are re-enabled and
        /// polling ends.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            try
            {
                ConfigurationLimit.UpDataStatusRegDg(statusRegDG);
            }
            catch
            {
                
            }
            ConfigurationLimit.UpdataParaDg(updatedParaDG);
            if ( threadFlag  == false)
            {
                startBtn.Enabled = true;
                defaultCbx.Enabled = true;
                timer2.Stop();
            }
        }

        private void timer3_Tick(object sender, EventArgs e)
        {
            // Every 10 ms: a drive alarm triggers the full stop path.
            if (ServoProject.ServoAlarm)
            {
                stopBtn_Click(sender,e);
            }
            if (OldAutotuneForm.Isupdate)
            {
                srvOnBtn.Enabled = true;
                speedTbx.Enabled = true;
                ConfigurationLimit.UpdateAndNotify();
                OldAutotuneForm.Isupdate = false;
                timer3.Stop();
                // Success is detected by comparing with the same translated text
                // AbortorEndSelftuning used. On success the window closes through Instance, and
                // tuneresult is emptied afterwards either way.
                if ( tuneresult != "" )
                { 
                    Utility.ShowInfoMsg(tuneresult);
                    if ( tuneresult == Lang.Tr("自整定成功") )
                    {
                        Instance.Close();
                    }
                    tuneresult = "";
                }
                OldAutotuneForm.timer_Thread.Dispose();
            }
        }

        private void tabControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape while the tab control has focus stops any run, exactly like the stop button.
            if (e.KeyCode == Keys.Escape)
            {
                stopBtn_Click(sender, e);
            }
        }

        private void tabControl1_TabIndexChanged(object sender, EventArgs e)
        {
           
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {

            // Tab guards apply only while no run is active. From tabflag 0, tab 1 asks for
            // confirmation: Cancel returns to tab 0, OK drops Pn and Pp. Tab 2 from tabflag 0 goes
            // back to tab 0, and tab 2 from tabflag 1 goes back to tab 1.
            if ( startBtn.Enabled )
            {
                if (tabflag == 0 && tabControl1.SelectedIndex == 1)
                {
                    DialogResult result = CommonLib.Utility.ShowAskMsg(Lang.Tr("确定不设置限位整定吗？"));
                    if (result == DialogResult.Cancel)
                    {
                        tabControl1.SelectedIndex = 0;
                    }
                    else if (result == DialogResult.OK)
                    {
                        Pn = 0;
                        Pp = 0;
                    }
                    tabflag = 1;
                }
                if (tabflag == 0 && tabControl1.SelectedIndex == 2)
                {
                    CommonLib.Utility.ShowInfoMsg(Lang.Tr("请先对自整定进行配置，") + "\r\n" + Lang.Tr("再进行下一步操作！"));
                    tabControl1.SelectedIndex = 0;
                    tabflag = 0;
                }
                if (tabflag == 1 && tabControl1.SelectedIndex == 2)
                {
                    tabControl1.SelectedIndex = 1;
                }
            }
            // Going back to the first tab discards any captured limits, so the limits must be
            // captured again.
            if (tabControl1.SelectedIndex == 0)
            {
                tabflag = 0;
                Pn = 0;
                Pp = 0;
            }
            if (tabControl1.SelectedIndex == 1)
            {
                tabflag = 1;
            }
            if (tabControl1.SelectedIndex == 2)
            {
                tabflag = 2;
            }
            // While a run is active the first two tabs redirect to the run tab.
            if ( startBtn.Enabled == false )
            {
                if (tabControl1.SelectedIndex == 1 || tabControl1.SelectedIndex == 0)
                {
                    tabControl1.SelectedIndex = 2;
                }
            }
        }

        private void control_Keyup(object sender, KeyEventArgs e)
        {
            // Return moves focus from the edited box to the tab control, so a typed value is
            // committed.
            if (e.KeyCode == Keys.Return)
            { 
               tabControl1.Focus();
            }
        }

        public void SetEnter()
        {
            // Hooks Return on the eight input controls; Load calls it once, after InitAllControls.
            List<Control> source = new List<Control>
            {
                speedTbx,
                reverseLimitTbx,
                forwardLimitTbx,
                currentPosTbx,
                returnSpeedTbx,
                returnAccSpeedTbx,
                initialInertiaTbx,
                numerUDInertia
            };
            source.ForEach(new Action<Control>(
                (Control item) => 
                {
                    item.KeyUp += new KeyEventHandler(control_Keyup);
                }
            ));
        }

        private void OldAutotuneForm_FormClosing(
            object sender, FormClosingEventArgs e)
        {
            // Any worker is aborted before the drive leaves enable and inch mode and inching is
            // sent 2560. The cached instance is disposed and Pn and Pp are zeroed even if a drive
            // call throws.
            if (thread != null)
            {
                thread.Abort();
            }
            try
            {
                ConfigurationLimit.EnableMode(0);
                ConfigurationLimit.OldInchModel(0);
                ConfigurationLimit.InchMotion(2560);
                OldAutotuneForm.Instance.Dispose();
                OldAutotuneForm.Pn = 0;
                OldAutotuneForm.Pp = 0;
            }
            catch
            {
                OldAutotuneForm.Instance.Dispose();
                OldAutotuneForm.Pn = 0;
                OldAutotuneForm.Pp = 0;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Continues to the run tab; InstructionFreeTuning reads initialInertiaTbx from there
            // when Start is pressed.
            tabflag = 2;
            tabControl1.SelectedIndex = 2;
        }

        /// <summary>
        /// timer4 keeps the WinForms default 100 ms interval. Once f rises it empties Isupdate and
        /// tuneresult, so timer3 does not also report, then shows the read-back inertia and stops.
        /// </summary>
        private void timer4_Tick(object sender, EventArgs e)
        {
            if ( f )
            {
                Isupdate = false;
                tuneresult = "";
                UpdataP0_07();
                f = false;
                timer4.Stop();
            }
        }

    }
}
