/*
 * Runs a docked WinForms wizard that takes a servo drive through three steps over Modbus: travel
 * configuration, inertia setting or identification, and automatic tuning. The first tab gets the
 * travel in one of two ways: the user jogs to a reverse and then a forward position, or enters a
 * number of turns and a direction. The drive then returns to a safe position, and the travel ends
 * up in the shared _pn and _pp values. The second tab sets inertia by hand or starts
 * identification, and picks tuning mode, rigidity and setting mode; the third starts tuning and
 * shows live status grids. Drive work runs on a background thread, whose outcome reaches the UI
 * only through static flags and the result string that timers poll.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;
using Servo;
using Servo.AutomaticTuning;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.AutomaticTuning
{
    /// <summary>
    /// Most working state is static. It outlives a disposed instance and is shared with the static
    /// worker methods; FormClosing resets the flags and _pn/_pp but not _tabflag or _tuneresult.
    /// </summary>
    public class AutotuneForm : DockContent
    {
        private static AutotuneForm m_instance = null;

        /// <summary>
        /// Returns the cached form, or builds a new one when none exists or the last one was
        /// disposed. FormClosing disposes the instance, so reopening after a close always yields a
        /// fresh form.
        /// </summary>
        public static AutotuneForm Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new AutotuneForm();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Snapshot of P2-01.0 read at the start of inertia identification. On firmware before
        /// 365C, UpdataP0_07 writes it back afterwards if its value is not 0.
        /// </summary>
        private readonly ServoParaVal P2_01_0 = new ServoParaVal("P2-01.0");

        private static bool _update07 = false;      //是否更新P0-07平标识
        private static bool _isManualConfig = false;//是否手动配置
        /// <summary>
        /// After jog travel these hold the reverse and forward positions; after manual turns they
        /// hold either 1/0 direction flags or stroke counts, depending on firmware. They reach
        /// SetLimit by ref and SetSelftuningMode in the order (_pp, _pn).
        /// </summary>
        private static int _pn;                     //反转限位配置
        private static int _pp;                     //正转限位配置
        /// <summary>
        /// Only the most recent worker is kept. The stop button, FormClosing and the worker itself
        /// call Abort on it.
        /// </summary>
        private static Thread _thread;              //自整定线程
        /// <summary>
        /// Clearing this flag makes the worker loops exit and lets timer2 stop itself. It is set by
        /// the workers and by InstructionSetting.
        /// </summary>
        private static bool _threadFlag = false;    //线程运行标识
        private static bool _isInertialMode = false;//是否属于惯量设定方式
        private static bool _monitorThread = false; //是否启动/监控参数线程
        private static bool _threadStart = false;   //读值线程是否开启
        /// <summary>
        /// Values 0, 1 and 2 record the furthest tabControl1 page reached; tabControl1_Selected
        /// checks them.
        /// </summary>
        private int _tabflag = 0;                   //tab页跳转标识
        private Limitbtn _btnstatus;                //点动按钮标识
        /// <summary>
        /// Position feedback captured when the drive is enabled. Jog positions are shown relative
        /// to it, so the display starts at 0.
        /// </summary>
        private long feedbase;                      //反馈偏置
        /// <summary>
        /// Filled by JudgeCycle. A value of -1 or lower is turned into a message by GetErrorState.
        /// </summary>
        private int attstate = 0;                   //问询状态
        /// <summary>
        /// Snapshot of P0-01 and P0-03 taken in button1_Click. ResetControlAndEnableMode restores
        /// it after a stop or after a result is shown.
        /// </summary>
        private List<ServoParaVal> _enableAndModel; //存储使能值和控制模式参数值
        /// <summary>
        /// An empty string means no result yet. timer3 polls it, and AbortorEndSelftuning fills it
        /// with a success or failure text.
        /// </summary>
        private static string _tuneresult = "";     //存储自整定结果

        private IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn dataGridViewNumericUpDownColumn1;
        private System.Windows.Forms.Timer timer4;
        private TabPage tabPage2;
        private TableLayoutPanel tableLayoutPanel3;
        private DataGridView updatedParaDG;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridView statusRegDG;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private Panel panel11;
        private Button startBtn;
        private CheckBox defaultCbx;
        private Button stopBtn;
        private TabPage tabPage4;
        private TableLayoutPanel tableLayoutPanel10;
        private GroupBox groupBox5;
        private TableLayoutPanel tableLayoutPanel11;
        private NumericUpDown numerUDInertia;
        private TextBox highSpeedtext;
        private ComboBox cmbInertiaModel;
        private Label label4;
        private Label label6;
        private Label highSpeedlab;
        private Button btnInertiaModel;
        private GroupBox settinggroupBox;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label2;
        private ComboBox rigidityLevelComb;
        private ComboBox tuneModeComb;
        private Label label9;
        private ComboBox setModeComb;
        private Label label8;
        private Button button1;
        private Label label10;
        private TextBox maxspeedtbx;
        private TabPage tabPage1;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox returngroupBox;
        private TableLayoutPanel tableLayoutPanel7;
        private Panel panel13;
        private Label label7;
        private NumericUpDown returnSpeedTbx;
        private Button returnBtn;
        private Panel panel3;
        private NumericUpDown returnAccSpeedTbx;
        private Label label12;
        private GroupBox groupBox1;
        private TabControl tabControl2;
        private TabPage tabPage5;
        private TableLayoutPanel tableLayoutPanel8;
        private Panel Motormovement;
        private TextBox currentPosTbx;
        private Button btnReverse;
        private Button btnForward;
        private GroupBox forwardgroupBox;
        private TableLayoutPanel tableLayoutPanel6;
        private Panel panel12;
        private Label label3;
        private TextBox forwardLimitTbx;
        private Button forwardLimitBtn;
        private GroupBox reversegroupBox;
        private TableLayoutPanel tableLayoutPanel5;
        private Panel panel1;
        private Label label5;
        private TextBox reverseLimitTbx;
        private Button reverseLimitBtn;
        private GroupBox enablegroupBox;
        private TableLayoutPanel tableLayoutPanel4;
        private Panel panel6;
        private Label label1;
        private NumericUpDown speedTbx;
        private Button srvOnBtn;
        private TabPage tabPage6;
        private TableLayoutPanel tableLayoutPanel9;
        private GroupBox CyclesgroupBox;
        private Panel panel2;
        private NumericUpDown Circlenumeric;
        private Label label11;
        private GroupBox DirectiongroupBox;
        private Button button2;
        private RadioButton Revradio;
        private RadioButton Freradio;
        private Label label13;
        private TabControl tabControl1;
        private TrackBar trackBar1;

        public AutotuneForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads. The order matters: InitAllControls narrows trackBar1, and
        /// the lines below widen it again to 0..100 centered at 50.
        /// </summary>
        private void AutotuneForm_Load(object sender, EventArgs e)
        {
            InitAllControls();
            // When the index actually changes, this raises tabControl2_Selected. With a port open,
            // that handler drops enable and resets the jog controls.
            tabControl2.SelectedIndex = 1;
            Circlenumeric.DecimalPlaces = 2;
            // The step becomes 0.01 turns, matching the two decimal places set just before.
            Circlenumeric.Increment = new decimal(1, 0, 0, false, 2);
            int maxV = (int)ConfigurationLimit.GetMaxInterTrip();
            // The configured maximum is applied only when positive; otherwise the designer maximum
            // of 32 turns stays. It is set before Value, so a stored trip above 32 turns fits.
            if (maxV > 0) Circlenumeric.Maximum = maxV;
            // The turn count is read back only with a live connection; offline the designer
            // default of 1 turn stays.
            if (ServoProject.SerialPortState) Circlenumeric.Value = (decimal)ConfigurationLimit.GetInertiaTrip();
            SetEnter();
            trackBar1.Maximum = 100;
            trackBar1.Minimum = 0;
            trackBar1.Value = 50;
            //对应之前页面updataparaDG读值的timer，尽可能保持原始逻辑
            _monitorThread = false;
            // _threadStart keeps the reader thread alive until FormClosing clears it.
            // _monitorThread stays false, so nothing is read until ProphaseSetting sets it.
            _threadStart = true;
            ThreadPool.QueueUserWorkItem(ReadAutoStatus);
        }

        /// <summary>
        /// 监控报警等信息读值线程
        /// </summary>
        /// <param name="o"></param>
        private void ReadAutoStatus(object o)
        {
            // The outer loop checks about every 500 ms whether monitoring is on. Once
            // _monitorThread is true, the inner loop calls ReadStatue back to back, with no pause,
            // until timer3 or FormClosing clears the flag.
            while (_threadStart)
            {
                Thread.Sleep(500);
                // Exceptions from a read are swallowed, so one failed poll does not end the
                // thread.
                while (_monitorThread)
                {
                    try
                    {
                        RS232Log.RS232_Log("读取更新参数数值\n");
                        ConfigurationLimit.ReadStatue();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// 页面所有控件初始化
        /// </summary>
        private void InitAllControls()
        {
            this.Cursor = Cursors.Arrow;
            // The trackbar is briefly set to -1..1 at value 0. AutotuneForm_Load then resets it to
            // 0..100 at 50 right after this method returns.
            trackBar1.Maximum = 1;
            trackBar1.Minimum = -1;
            trackBar1.Value = 0;
            reverseLimitTbx.Text = @"0";
            forwardLimitTbx.Text = @"0";
            // All three combos are filled before the grids. Tune-mode and rigidity combos also
            // read the drive's current P2-02.0 and P2-02.2 selections when a port is open.
            InitSetMode(setModeComb);
            InitTuneMode(tuneModeComb);
            InitRigidityLevel(rigidityLevelComb);
            ConfigurationLimit.InitstatusRegDg(statusRegDG);
            ConfigurationLimit.InitupdatedParaDG(updatedParaDG);
            // Offline (browse mode) the inertia combo stays empty: its selection handler reads the drive.
            if (ServoProject.SerialPortState) InitcmbInertiaModel(cmbInertiaModel);
        }

        /// <summary>
        /// 初始化设定方式下拉菜单
        /// 两种模式：  无指令整定（可进行惯量辨识指令整定，无法设定惯量）
        ///            有指令整定（可进行指令整定，可设定惯量）
        /// </summary>
        /// <param name="a"></param>
        private void InitSetMode(ComboBox a)
        {
            // Item values 3 and 5 are the setting-mode codes. startBtn_Click and button1_Click
            // branch on them, configuration_setting_mode receives them, and
            // DifferentSettingModeConfiguration uses them to pick a worker.
            var collection = new ItemStruct[]
            {
                new ItemStruct(Lang.Tr("无指令整定（不包含惯量辨识)"), 3)
                , new ItemStruct(Lang.Tr("有指令整定（不包含惯量辨识)"), 5)
            };
            Utility.InitCombox(a, collection);
            // Selecting index 0 raises setModeComb_SelectedIndexChanged. Mode 3 then shows the
            // max-speed label and box.
            a.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化cmbInertiaModel
        /// 两种方式： 惯量辨识
        ///           手动设定
        /// </summary>
        /// <param name="a"></param>
        private void InitcmbInertiaModel(ComboBox a)
        {
            // Value 0 starts identification and value 1 writes P0-07 directly;
            // btnInertiaModel_Click switches on exactly these.
            var collection = new ItemStruct[]
            {
                new ItemStruct(Lang.Tr("惯量辨识"), 0)
                , new ItemStruct(Lang.Tr("手动设定"), 1)
            };
            Utility.InitCombox(a, collection);
            // Selecting index 0 raises cmbInertiaModel_SelectedIndexChanged, which fills
            // numerUDInertia's limits and value from the drive.
            a.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化整定模式下拉菜单
        /// P2-02.0:[0x0001]柔和
        ///         [0x0002]快速定位
        ///         [0x0003]快速定位(控制超调)
        /// </summary>
        /// <param name="a"></param>
        private void InitTuneMode(ComboBox a)
        {
            // Item values 1 to 3 match the P2-02.0 codes in the summary, so SetUIControl can
            // select the item whose value equals the value read from the drive.
            var collection = new ItemStruct[]
            {
                new ItemStruct(Lang.Tr("柔和"), 1)
                , new ItemStruct(Lang.Tr("快速定位"), 2)
                , new ItemStruct(Lang.Tr("快速定位(控制超调)"), 3)
            };
            Utility.InitCombox(a, collection);
            //初始化P2-02.0值（当前伺服刷新的值）
            if (ServoProject.SerialPortState) Utility.SetUIControl(a, ServoComm.Read(new ServoParaVal("P2-02.0")).Value);
        }

        /// <summary>
        /// 初始化刚性等级
        ///P2-02.2:[0x0001]同步带
        ///         [0x0002]丝杆
        ///         [0x0003]直连
        /// </summary>
        /// <param name="a"></param>
        private void InitRigidityLevel(ComboBox a)
        {
            // Item values 1 to 3 follow the P2-02.2 codes listed above and are passed to
            // SetTuneParas as the rigidity argument.
            var collection = new ItemStruct[]
            {
                new ItemStruct(Lang.Tr("同步带"), 1)
                , new ItemStruct(Lang.Tr("丝杆"), 2)
                , new ItemStruct(Lang.Tr("刚性连接"), 3)
            };
            Utility.InitCombox(a, collection);
            //初始化P2-02.2值（当前伺服刷新的值）
            if (ServoProject.SerialPortState) Utility.SetUIControl(a, ServoComm.Read(new ServoParaVal("P2-02.2")).Value);
        }

        private void cmbInertiaModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // P2-18 supplies the limits for the identification start value and P0-07 the limits
            // for a manual value. Both come from the background project's parameter table.
            var instance = ServoProject.BackgroundProject.AllParas.FindParam("P2-18");
            var maxInstance = ServoProject.BackgroundProject.AllParas.FindParam("P0-07");

            //读数以及类型处理
            ElbeLia.ModbusComm.WriteWords(0x2E04, new[] { (short)instance.ModbusAddress });//不上序列化写数据
            var oldData = new short[1];
            ElbeLia.ModbusComm.ReadWords(0x1F09, oldData);
            int val = ReadwriteOperation.TypeConversion(oldData[0], instance.IsUnsigned);

            // Limits are set before Value so the new value falls inside the range of the selected
            // mode.
            numerUDInertia.Maximum = (decimal)(cmbInertiaModel.SelectedIndex == 1 ? maxInstance.Max : instance.Max);
            numerUDInertia.Minimum = (decimal)(cmbInertiaModel.SelectedIndex == 1 ? maxInstance.Min : instance.Min);

            label6.Text = cmbInertiaModel.SelectedIndex == 1 ? Lang.Tr("惯量设定：") : Lang.Tr("初始惯量：");
            var ff = ServoProject.BackgroundProject.PgroupInfo.Find(item => item.SerialNumber == "P0-07");
            // In manual mode the project's stored P0-07 is shown, unless it is 0; then the value
            // read from P2-18 is shown instead. For example, a stored 0 with a read value of 250
            // shows 250. Identification mode always shows the read value.
            numerUDInertia.Value = cmbInertiaModel.SelectedIndex == 1 ? ff.Value == 0 ? val : ff.Value : val;
        }

        //button4_MouseDown：反转按钮按下
        private void button4_MouseDown(object sender, MouseEventArgs e)
        {
            // Remembering the direction lets timer1 move the trackbar the same way while the
            // button is held. Both jog buttons share button5_MouseUp for release.
            _btnstatus = Limitbtn.Reverse;
            ConfigurationLimit.MotorRotation(3);
            timer1.Start();
        }

        //button5_MouseDown：正转按钮按下
        private void button5_MouseDown(object sender, MouseEventArgs e)
        {
            _btnstatus = Limitbtn.Forward;
            ConfigurationLimit.MotorRotation(2);
            timer1.Start();
        }

        //button5_MouseUp：按钮抬起后停止点动运行以及使能设置
        private void button5_MouseUp(object sender, MouseEventArgs e)
        {
            // The timer is stopped before the stop command so no tick reads the position mid-stop.
            // The position is then read once more so the box shows where the motor came to rest.
            timer1.Stop();
            ConfigurationLimit.MotorRotation(4);
            //按键抬起须刷新位置
            long curV = ConfigurationLimit.PositionFeedback();
            // Positions are relative to feedbase. With feedbase 1000 and feedback 1500 the box
            // shows 500.
            currentPosTbx.Text = (curV - feedbase).ToString();
        }

        /// <summary>
        /// 实时刷新trackbar进度条
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Runs every 50 ms while a jog button is held. It refreshes the relative position
                // and moves the trackbar 10 steps toward the held direction.
                long curV = ConfigurationLimit.PositionFeedback();
                currentPosTbx.Text = (curV - feedbase).ToString();
                if (_btnstatus == Limitbtn.Reverse)
                {
                    // Starting from 50, reverse ticks give 40, 30, ... 0 and then hold at 0;
                    // forward ticks run up to 100 and hold there.
                    trackBar1.Value = trackBar1.Value <= 0 ? 0 : trackBar1.Value - 10;
                }
                if (_btnstatus == Limitbtn.Forward)
                {
                    trackBar1.Value = trackBar1.Value >= 100 ? 100 : trackBar1.Value + 10;
                }
            }
            catch
            {
                // Any failure while reading stops jogging and returns the travel controls to their
                // initial state, so the user must start the travel configuration again.
                timer1.Stop();
                srvOnBtn.BackColor = SystemColors.Control;
                reversegroupBox.Enabled = false;
                forwardgroupBox.Enabled = false;
                reverseLimitTbx.Text = @"0";
                forwardLimitTbx.Text = @"0";
                currentPosTbx.Text = @"0";
            }
        }

        //伺服使能
        private void srvOnBtn_Click(object sender, EventArgs e)
        {
            // The button's green color is the only record of the enabled state. Green means a
            // click disables; any other color means a click tries to enable.
            if (Utility.IsNullOrEmpty(speedTbx)) return;
            if (!Color.Green.Equals(srvOnBtn.BackColor))
            {
                // Enabling happens only from the idle state. The sequence stops early, leaving the
                // button uncolored, if IsManualAdjust fails after the inching setup.
                if (ServoInformation.GetServoStatus() == ServoStatus.Idle)
                {
                    ConfigurationLimit.InchingSpeed(speedTbx);
                    ConfigurationLimit.OldInchModel(1);//是否为不上序列化读写变量
                    if (!ServoInformation.IsManualAdjust()) return;
                    ConfigurationLimit.EnableMode(1);
                    srvOnBtn.BackColor = Color.Green;
                    reversegroupBox.Enabled = true;
                    // The baseline is captured after enabling, so every later jog position is
                    // measured from this point.
                    feedbase = ConfigurationLimit.PositionFeedback();
                }
            }
            else
            {
                if (Equals(srvOnBtn.BackColor, Color.Green))
                {
                    ConfigurationLimit.EnableMode(0);
                    ConfigurationLimit.OldInchModel(0);
                    srvOnBtn.BackColor = SystemColors.Control;
                }
            }
        }
        //反向行程确认
        private void reverseLimitBtn_Click(object sender, EventArgs e)
        {
            // The reverse position must be confirmed first: only this step unlocks the forward
            // group.
            reverseLimitTbx.Text = currentPosTbx.Text;
            forwardgroupBox.Enabled = true;
        }

        //正向行程确认
        private void forwardLimitBtn_Click(object sender, EventArgs e)
        {
            forwardLimitTbx.Text = currentPosTbx.Text;
            // The positions are compared as text. Equal values mean zero travel, so the user must
            // jog further before confirming.
            if (forwardLimitTbx.Text == reverseLimitTbx.Text)
            {
                Utility.ShowInfoMsg(Lang.Tr("正反限位不能相同！"));
                return;
            }

            // With both ends known, the drive is disabled and only the safe-return group stays
            // usable.
            ConfigurationLimit.EnableMode(0);
            ConfigurationLimit.OldInchModel(0);
            srvOnBtn.BackColor = SystemColors.Control;
            reversegroupBox.Enabled = false;
            forwardgroupBox.Enabled = false;
            groupBox1.Enabled = false;
            returngroupBox.Enabled = true;
            maxspeedtbx.Text = ConfigurationLimit.MaxSpeed();
            highSpeedtext.Text = maxspeedtbx.Text;

            var agg = ServoProject.BackgroundProject.AllParas.FindParam("P2-15");//取P2-15出来进行辨识内部限幅
            //计算圈数，并将圈数写入
            var circle = ConfigurationLimit.ConfigCircle(forwardLimitTbx, reverseLimitTbx);
            var tip = string.Format("{0}\r\n{1}{2}{3}。\r\n", Lang.Tr("行程配置完成！"), Lang.Tr("配置圈数："), circle, Lang.Tr("圈"));
            // ConfigCircle returns turns, and P2-15's Max is compared in hundredths of a turn. If
            // Max were 3000, 35 turns gives 3500 > 3000, so the count is clamped to 30 and the
            // message's "30" is replaced by Max/100.
            if (circle * 100 > agg.Max)
            {
                tip += Lang.Tr("已超出最大行程30圈，伺服以30圈进行惯量辨识").Replace("30", (agg.Max / 100d).ToString());
                circle = agg.Max / 100d;
            }
            Utility.ShowInfoMsg(tip);
            ConfigurationLimit.WriteCircle(circle);
        }

        //配置圈数，按钮点击
        private void button2_Click(object sender, EventArgs e)
        {
            RS232Log.ResetStream("circle\n");
            if (Utility.IsNullOrEmpty(Circlenumeric)) return;
            // Newer firmware writes the trip and skips the safe-return step, jumping straight to
            // the inertia tab with _pn/_pp as direction flags. Older firmware unlocks the return
            // group, and returnBtn later runs ManualConfiguration because _isManualConfig is set
            // below.
            if (ServoInformation.VersionAfter364F())
            {
                ConfigurationLimit.SetInterialTrip(Circlenumeric.Value);
                _pn = Freradio.Checked ? 1 : 0;
                _pp = Freradio.Checked ? 0 : 1;
                _tabflag = 1;
                
                settinggroupBox.Enabled = false;
                groupBox5.Enabled = true;
                tabControl1.SelectedIndex = 1;
            }
            else
            {
                returngroupBox.Enabled = true;
                groupBox1.Enabled = false;
            }
            _isManualConfig = true;
            maxspeedtbx.Text = ConfigurationLimit.MaxSpeed();
            highSpeedtext.Text = maxspeedtbx.Text;
            var circle = Circlenumeric.Value;
            Utility.ShowInfoMsg(string.Format("{0}\r\n{1}{2}{3}。", Lang.Tr("行程配置完成！"), Lang.Tr("配置圈数："), circle, Lang.Tr("圈")));
            ConfigurationLimit.WriteCircle((double)circle);
        }

        //回安全位置
        private void returnBtn_Click(object sender, EventArgs e)
        {
            RS232Log.ResetStream("return safe pos\n");
            // The gear ratio is stored on ConfigurationLimit before any validation;
            // ManualConfiguration reads it from there to convert turns to counts.
            var gearRatio = ConfigurationLimit.ReadGearRatio();
            ConfigurationLimit.gearRatio = gearRatio;
            if (Utility.IsNullOrEmpty(returnSpeedTbx) || Utility.IsNullOrEmpty(returnAccSpeedTbx))
                return;
            try
            {
                // _isManualConfig picks the manual-turns path and is cleared once that path runs,
                // so the next return uses the jog path unless button2 sets it again.
                if (!_isManualConfig)
                {
                    JogRunConfiguration();
                }
                else
                {
                    ManualConfiguration();
                    _isManualConfig = false;
                }
            }
            catch
            {
                // An exception on either path resets the travel controls and sends the user back
                // to configuring the travel.
                srvOnBtn.BackColor = SystemColors.Control;
                Utility.ShowErrMsg(Lang.Tr("回归错误，重新配置行程！"));
                returngroupBox.Enabled = false;
                groupBox1.Enabled = true;
                reverseLimitTbx.Text = @"0";
                forwardLimitTbx.Text = @"0";
                currentPosTbx.Text = @"0";
            }
        }

        //点动版回安全位置
        private void JogRunConfiguration()
        {
            srvOnBtn.BackColor = Color.Green;
            ConfigurationLimit.InchCycleTimes();
            // The inch stroke is 5% of the jogged span. Reverse -2000 and forward 8000 give 10000
            // * 0.05 = 500.
            ConfigurationLimit.InchStroke(Math.Abs(Convert.ToInt32(reverseLimitTbx.Text) - Convert.ToInt32(forwardLimitTbx.Text)) * 0.05);
            // The move direction is true when the forward position is numerically greater than the
            // reverse one.
            ConfigurationLimit.MoveDirection(Convert.ToInt32(forwardLimitTbx.Text) > Convert.ToInt32(reverseLimitTbx.Text));
            EnableOperation();
            // JudgeCycle decides success. On failure it leaves a code in attstate, which is turned
            // into text only when -1 or lower.
            if (ConfigurationLimit.JudgeCycle(ref attstate))
            {
                Utility.ShowInfoMsg(Lang.Tr("成功回归安全位置！"));
                // The raw jog positions become the limits used later by SetLimit and
                // SetSelftuningMode.
                _pn = Int32.Parse(reverseLimitTbx.Text);
                _pp = Int32.Parse(forwardLimitTbx.Text);
                _tabflag = 1;

                settinggroupBox.Enabled = false;
                groupBox5.Enabled = true;
                tabControl1.SelectedIndex = 1;
            }
            else
            {
                string attstring = attstate <= -1 ? ConfigurationLimit.GetErrorState(attstate) : "";
                Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("回归错误，重新配置行程！"), attstring));
                groupBox1.Enabled = true;
            }
            // Whatever the outcome, the jog fields reset to "0", which is what ProphaseSetting
            // checks later.
            srvOnBtn.BackColor = SystemColors.Control;
            returngroupBox.Enabled = false;
            reverseLimitTbx.Text = @"0";
            forwardLimitTbx.Text = @"0";
            currentPosTbx.Text = @"0";
            // Enable is dropped here only on firmware before 365C.
            if (!ServoInformation.VersionAfter365C())
                ConfigurationLimit.EnableMode(0);
        }

        //非点动回安全位置
        private void ManualConfiguration()
        {
            ConfigurationLimit.InchCycleTimes();
            // Turns are converted to counts as turns * 2^26 / gearRatio, then scaled by 0.05 like
            // the jog path. With 2 turns and gear ratio 1 this is 134217728 * 0.05, about
            // 6710886.4.
            double stroke = Double.Parse(Circlenumeric.Value.ToString(CultureInfo.InvariantCulture)) * (Math.Pow(2, 26) / ConfigurationLimit.gearRatio)*0.05;
            ConfigurationLimit.InchStroke(stroke);
            ConfigurationLimit.MoveDirection(Freradio.Checked);
            EnableOperation();
            if (ConfigurationLimit.JudgeCycle(ref attstate))
            {
                Utility.ShowInfoMsg(Lang.Tr("成功回归安全位置！"));
                // Dividing by 0.05 recovers roughly the unscaled count, truncated by the int cast.
                // The direction radio decides whether the reverse or the forward limit gets it;
                // the other limit is 0.
                _pn = Freradio.Checked ? 0 : (int)(stroke / 0.05);
                _pp = Freradio.Checked ? (int)(stroke / 0.05) : 0;
                _tabflag = 1;

                settinggroupBox.Enabled = false;
                groupBox5.Enabled = true;
                tabControl1.SelectedIndex = 1;
            }
            else
            {
                string attstring = attstate <= -1 ? ConfigurationLimit.GetErrorState(attstate) : "";
                Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("回归错误，重新配置行程！"), attstring));
                groupBox1.Enabled = true;
            }
            srvOnBtn.BackColor = SystemColors.Control;
            returngroupBox.Enabled = false;
            // Unlike the jog path, enable is always dropped here.
            ConfigurationLimit.EnableMode(0);
        }

        private void ProphaseSetting()
        {
            // A non-zero reverse field with a usable return button means a travel was captured but
            // the drive has not returned to the safe position. WinForms reports Enabled as false
            // when the parent group is disabled. Callers detect the early return because startBtn
            // stays enabled.
            if (reverseLimitTbx.Text != "0" && returnBtn.Enabled)
            {
                Utility.ShowInfoMsg(Lang.Tr("请先点击回安全位置按钮！"));
                return;
            }
            // Status is read once on this thread before the background reader starts polling.
            ConfigurationLimit.ReadStatue();                    //先进行报警，状态值读取
            _monitorThread = true;                              //启动参数更新线程
            returngroupBox.Enabled = false;
            startBtn.Enabled = false;
            defaultCbx.Enabled = false;
        }

        private void EnableOperation()
        {
            // Speed and acceleration go out in invariant culture so a comma decimal separator
            // cannot change the written value.
            var speed = returnSpeedTbx.Value;
            ConfigurationLimit.SpeedSet(speed.ToString(CultureInfo.InvariantCulture),
                returnAccSpeedTbx.Value.ToString(CultureInfo.InvariantCulture));
            // Each drive check can end the sequence silently. The order is alarm clear, then
            // inching start, then enable, and finally the safe-return start command once the drive
            // reports running.
            if (!ServoInformation.IsBbStatus()) return;
            ConfigurationLimit.InchMotion(0x0A00);//清除报警码
            ConfigurationLimit.InchMotion(1);
            if (!ServoInformation.IsManualAdjust()) return;
            ConfigurationLimit.EnableMode(1);
            if (!ServoInformation.IsRun()) return;
            ConfigurationLimit.InchMotion(0x0200); //回安全位置启动
            // The one-second pause gives the move time to start before the caller's JudgeCycle
            // checks the cycle.
            Thread.Sleep(1000);
        }

        //惯量设置
        private void btnInertiaModel_Click(object sender, EventArgs e)
        {
            //惯量辨识只能单开线程进行
            if (_isInertialMode) return;
            // This guard stops a second identification while one is running. Every early return
            // below clears it again; in mode 0 it stays set until the worker outcome, ErrorStatus
            // or UpdataP0_07 clears it.
            _isInertialMode = true;
            UpDownBase numerUD = numerUDInertia;
            // An empty box is reset to 300, the designer default.
            if (string.IsNullOrEmpty(numerUD.Text))
            {
                Utility.ShowInfoMsg(label6.Text + "不能为空。");
                numerUDInertia.Value = 300;
                _isInertialMode = false;
                return;
            }

            int maxspeed;
            if (!Int32.TryParse(highSpeedtext.Text, out maxspeed))
            {
                Utility.ShowInfoMsg(Lang.Tr("最高速度设置错误，请重新设置！"));
                _isInertialMode = false;
                return;
            }

            if (maxspeed == 0)
            {
                Utility.ShowInfoMsg(Lang.Tr("最高速度不能为0，请重新设置！"));
                _isInertialMode = false;
                return;
            }

            if (!ServoInformation.IsAllowOperating())
            {
                _isInertialMode = false;
                return;
            }
            // The max speed goes into P2-17 before either branch, so a manual inertia write also
            // updates it.
            ServoComm.Write(new ServoParaVal("P2-17", maxspeed));

            // The mode is the item value (0 or 1) of the selected text, not its index.
            int mode = Utility.GetCombBoxItemValue(cmbInertiaModel, cmbInertiaModel.Text);
            //惯量识别线程单开
            if (mode == 0)
            {
                //惯量辨识
                try
                {
                    // An exception clears the guard flag before it propagates, so the button can
                    // be used again.
                    InertiaIdentification();
                }
                catch (Exception)
                {
                    _isInertialMode = false;
                    throw;
                }
            }
            else if(mode==1)
            {
                //手动设定值
                ServoComm.Write(new ServoParaVal("P0-07", Int32.Parse(numerUDInertia.Text)));//p0-07设置
                Utility.ShowInfoMsg(Lang.Tr("手动设置完成！"));
                var aa = ServoComm.Read(new ServoParaVal("P0-07"));      //惯量设定下读P0-07的值，刷新，显示
                ServoInformation.UpdataPara(aa);
                NotifyManager.ModbusRead.Notify(null, null);
                settinggroupBox.Enabled = true;
                _isInertialMode = false;
                groupBox5.Enabled = false;
            }
        }

        /// <summary>
        /// 惯量辨识
        /// </summary>
        private void InertiaIdentification()
        {
            // If the self-tuning precondition fails, the guard flag is cleared so the user can
            // retry.
            if(!ConfigurationLimit.ServoSelftuningCondition()) { _isInertialMode = false; return; }
            // The read fills the field's Value; UpdataP0_07 later uses it to decide whether to
            // write it back.
            ServoComm.Read(P2_01_0);  //写P0-07之前先读出并且保存P2-01.0的值
            // P2-17 and P2-18 are written together, taken from the max-speed text and the initial
            // inertia box.
            ServoComm.Write(new List<ServoParaVal>{new ServoParaVal("P2-17", int.Parse(highSpeedtext.Text)),new ServoParaVal("P2-18", int.Parse(numerUDInertia.Text))});
            if(!ServoInformation.VersionAfter365C())
                ServoComm.Write(new ServoParaVal("P2-01.0", 0));

            ConfigurationLimit.SoftStaringServo();   //关闭魔方软启功能
            // On newer firmware with manual turns, the limits were already written as a trip, so
            // at most a manual-configuration word is written. Otherwise the captured limits go
            // through SetLimit by ref.
            if(ServoInformation.VersionAfter364F()&&_isManualConfig)
            {
                if(!ServoInformation.VersionAfter365C())
                    ElbeLia.ModbusComm.WriteWords(0x210B, new[] { (short)1 });//手动配置
            }
            else
            {
                ConfigurationLimit.SetLimit(ref _pn, ref _pp);
            }
            // Mode 1 is the identification mode. The 100 ms pauses around the status check let the
            // drive take the mode change before it is read.
            ConfigurationLimit.configuration_setting_mode(1); //进入系统辨识模式(1)和自整定模式(0)
            Thread.Sleep(100);
            // JudgeStatus(true, true) checks entry and enable with the identification message; on
            // failure ErrorStatus has already reset the UI.
            if (!JudgeStatus(true, true)) return;
            Thread.Sleep(100);
            //启动白名单和EZ2调机停止线程
            timer4.Start();
            //写入行程,同时写入自整定模式
            ConfigurationLimit.SetSelftuningMode(_pp, _pn);
            DifferentSettingModeConfiguration(1);
        }


        /// <summary>
        /// 惯量辨识完成后读取并显示P0-07惯量值
        /// </summary>
        private void UpdataP0_07()
        {
            // Called from timer4 on the UI thread after the worker sets _update07. Both flags are
            // cleared first so the button is usable again.
            _isInertialMode = false;
            _update07 = false;
            btnInertiaModel.Enabled = true;
            var aa = ServoComm.Read(new ServoParaVal("P0-07"));
            RS232Log.RS232_Log("read P0-07,ready!");
            Utility.ShowInfoMsg(string.Format("{0}\r\n{1}{2}",Lang.Tr("惯量辨识成功!"),Lang.Tr("惯量值为："),aa.Value));
            if (!ServoInformation.VersionAfter365C())
            {
                //惯量辨识启动魔方软启
                if (P2_01_0.Value != 0)
                {
                    ServoComm.Write(P2_01_0);
                    ConfigurationLimit.SoftStaringServo();
                }
            }
            ServoInformation.UpdataPara(aa);
            NotifyManager.ModbusRead.Notify(null, null);
            // Identification is done, so the inertia group is locked and the tuning settings
            // unlocked.
            settinggroupBox.Enabled = true;
            groupBox5.Enabled = false;
        }

        /// <summary>
        /// 开始整定（判断整定模式）
        /// </summary>
        private void startBtn_Click(object sender, EventArgs e)
        {
            // Clearing the previous result keeps timer3 from showing a stale message as soon as it
            // starts.
            _tuneresult = "";
            int setModeVal = Utility.GetCombBoxItemValue(setModeComb, setModeComb.Text);
            // Mode 3 requires the BB status. Mode 5 requires it only on firmware before 365C.
            if (setModeVal == 3)
            {
                if (!ServoInformation.IsBbStatus()) return;
                InstructionFreeTuning();
            }
            else if (setModeVal == 5)
            {
                if(ServoInformation.VersionAfter365C()||ServoInformation.IsBbStatus())
                    InstructionSetting();
            }
        }

        /// <summary>
        /// 无指令整定
        /// </summary>
        private void InstructionFreeTuning()
        {
            if (!ServoInformation.IsAllowOperating())return;
            ProphaseSetting();
            // ProphaseSetting disables startBtn only when it proceeds, so an enabled button here
            // means it refused.
            if (startBtn.Enabled) return;

            // The max speed for instruction-free tuning comes from maxspeedtbx, which is shown
            // only in mode 3.
            ServoComm.Write(new ServoParaVal("P2-17",int.Parse(maxspeedtbx.Text)));
            //判断有错误就解锁有警告就进入整定
            if(!ConfigurationLimit.ServoSelftuningCondition()) return;
            // timer2 refreshes both grids every 200 ms and stops itself once _threadFlag is false.
            timer2.Start();//dg刷新
            ConfigurationLimit.DefaultValWrite(defaultCbx,false);
            if (ServoInformation.VersionAfter364F() && _isManualConfig)//判断新旧协议
            {
                if (!ServoInformation.VersionAfter365C())
                    ElbeLia.ModbusComm.WriteWords(0x210B, new[] { (short)1 });//手动配置
            }
            else
            {
                ConfigurationLimit.SetLimit(ref _pn, ref _pp);
            }

            // The selected item value (3) is written as the setting mode. The same value later
            // picks SelftuningModeThree.
            ConfigurationLimit.configuration_setting_mode(Convert.ToInt16(Utility.GetUIControl(setModeComb)));//进入设置模式
            if (!JudgeStatus(true, false)) return;
            // timer3 runs from here until a result appears. Inertia identification uses timer4
            // instead.
            timer3.Start();    //用于弹出整定结果的定时器
            ConfigurationLimit.SetSelftuningMode(_pp, _pn);//写入行程,同时写入自整定模式
            DifferentSettingModeConfiguration(Convert.ToInt32(Utility.GetUIControl(setModeComb)));//启动功能处理线程
        }

        /// <summary>
        /// 有指令整定
        /// </summary>
        private void InstructionSetting()
        {
            // The flag is set before the checks so timer2 keeps refreshing; the worker sets it
            // again when it starts.
            _threadFlag = true;
            ProphaseSetting();
            if (startBtn.Enabled) return;
            //判断使能和控制模式条件 没有错误进入指令整定模式
            if (ServoInformation.VersionAfter365C())
            {
                // The command-setting check differs by firmware: IsAllowCommandSetting on 365C and
                // later, SettingCondition before.
                if (!ServoInformation.IsAllowCommandSetting()) return;
            }
            else
            {
                if (!ConfigurationLimit.SettingCondition()) return;
            }
            timer2.Start();
            ConfigurationLimit.DefaultValWrite(defaultCbx,true);
            ConfigurationLimit.configuration_setting_mode(Convert.ToInt16(Utility.GetUIControl(setModeComb)));//进入设置模式
            // JudgeStatus(false, false) polls for the user to enable the drive before continuing.
            if (!JudgeStatus(false, false)) return;
            timer3.Start();
            // The pause lets the mode write settle before the 0x100 word goes to the register that
            // the log labels F1-07.
            Thread.Sleep(200);
            RS232Log.RS232_Log("写入0x100到F1-07");
            ElbeLia.ModbusComm.WriteWords((ushort)8455, new[] { (short)256 });  //写入0x100后PB异步开始进入指令整定模式
            DifferentSettingModeConfiguration(Convert.ToInt32(Utility.GetUIControl(setModeComb)));//启动功能处理线程
        }

        /// <summary>
        /// 判断当前状态，成功进入返回true
        /// </summary>
        /// <returns></returns>
        private bool JudgeStatus(bool state,bool isRecognition)
        {
            RS232Log.RS232_Log("判断整定模式与使能状态\n");
            // A true ReadStatus counts as failure to enter the mode. ErrorStatus shows the tuning
            // or identification message, chosen by isRecognition.
            if (ConfigurationLimit.ReadStatus())
                return ErrorStatus(true,isRecognition);
            if (state)//惯量辨识
                return !ConfigurationLimit.SetServoEnable() || ErrorStatus(false,isRecognition);
            var loopCount = 0;
            short statusWord = ServoProject.ServoStatusWord();
            // For command tuning, the status word is re-read until
            // ReadwriteOperation.BitsRead(statusWord, 2, 1) holds, asking for enable before each
            // retry. After three 2-second waits (about 6 s) it gives up.
            while (!ReadwriteOperation.BitsRead(statusWord, 2, 1) && loopCount < 3)//指令整定
            {
                ConfigurationLimit.CheckEnableMode();
                loopCount += 1;
                Thread.Sleep(2000);
                statusWord = ServoProject.ServoStatusWord(); 
            }

            if (loopCount == 3)
            {
                Utility.ShowInfoMsg(Lang.Tr("用户未设置使能，退出自整定！"));
                // Giving up ends tuning as a failure, stops both timers and unlocks the start
                // controls. Clearing _tuneresult afterwards keeps timer3 from reporting it.
                AbortorEndSelftuning(true, false);
                _tuneresult = "";
                timer3.Stop();
                timer2.Stop();
                startBtn.Enabled = true;
                defaultCbx.Enabled = true;
                
                return false;
            }
            return true;
        }

        /// <summary>
        /// 开启线程前状态错误
        /// </summary>
        /// <param name="isstatus"></param>
        /// <returns></returns>
        private bool ErrorStatus(bool isstatus, bool isRecognition)
        {
            // isstatus picks between the mode-entry message and the enable-state message. Every
            // path ends tuning as a failure and unlocks the start controls.
            Utility.ShowErrMsg(isstatus ? (!isRecognition? Lang.Tr("整定模式进入失败，请重新配置！") : Lang.Tr("辨识状态进入失败，请重新配置！"))
                : Lang.Tr("使能状态错误，请重新配置！"));
            _isInertialMode = false;
            AbortorEndSelftuning(true, false);
            timer2.Stop();
            startBtn.Enabled = true;
            defaultCbx.Enabled = true;
            // Always false, so callers can return its result directly.
            return false;
        }

        /// <summary>
        /// 根据写入的整定参数值启动不同的线程
        /// </summary>
        /// <param name="val">整定模式</param>
        private void DifferentSettingModeConfiguration(int val)
        {
            // 1 comes from InertiaIdentification; 3 and 5 are the setting-mode item values. Each
            // starts one static worker that reports back only through static fields.
            switch (val)
            {
                case 1:
                    _thread = new Thread(SelftuningModeOne);
                    break;
                case 3:
                    _thread = new Thread(SelftuningModeThree);
                    break;
                case 5:
                    _thread = new Thread(SelftuningModeFive);
                    break;
                default:
                    break;
            }
            _thread.Start();
        }

        /// <summary>
        /// 惯量辨识判断线程
        /// </summary>
        private static void SelftuningModeOne()
        {
            // Polls identification state for up to 30 s. It exits on state 5 (success), on a
            // non-zero error word, on a negative alarm state, on both state and error being 0
            // (tuning from outside), or when _threadFlag is cleared.
            try
            {
                _threadFlag = true;
                RS232Log.RS232_Log("start while");
                Stopwatch sw = new Stopwatch();
                sw.Start();
                var v700 = ServoInformation.VersionAfter365C();
                int aacstatus = 0;
                int unknown = 0;
                int selftuningstatus = 0;
                while (selftuningstatus != 0x5 && sw.ElapsedMilliseconds <= 30000 && unknown == 0 && aacstatus >= 0)
                {
                    // The three words are taken by position: [0] alarm state, [1] identification
                    // state, [2] error word, as the names below use them.
                    var aa = ConfigurationLimit.IIDAndAATState();
                    selftuningstatus = aa[1];
                    aacstatus = aa[0];
                    unknown = aa[2];              
                    // Only firmware before 365C waits a second between reads; newer firmware is
                    // polled back to back.
                    if (!v700) Thread.Sleep(1000);
                    if (selftuningstatus == 0x00 && unknown == 0x00) break;
                    RS232Log.RS232_Log("Inertia recognition error status:" + unknown);
                    RS232Log.RS232_Log("current running time:" + sw.ElapsedMilliseconds);
                    if (!_threadFlag)
                    {
                        RS232Log.RS232_Log("break retry");
                        break;
                    }
                        
                }
                sw.Stop();
               
                // A timeout stops the motor and reports, without setting _update07, so timer4
                // never shows a success.
                if (sw.ElapsedMilliseconds > 30000)
                {
                    string attstring = aacstatus <= -1 ? ConfigurationLimit.GetErrorState(aacstatus) : "";
                    Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("惯量推定超时。"), attstring));
                    _isInertialMode = false;
                    _update07 = false;
                    ServoInformation.MotorStop(v700);
                    ConfigurationLimit.SoftStaringServo();
                    _thread.Abort();
                    return;
                }
                // The "tuning done externally" text appears only when state and error are both 0.
                // Otherwise a negative alarm state is translated, or the text stays empty.
                if (selftuningstatus == 0x00 || unknown != 0 || aacstatus <= -1)
                {
                    string attstring = selftuningstatus == 0x00 && unknown == 0x00 ? Lang.Tr("外部进行整定操作") :
                        aacstatus <= -1 ? ConfigurationLimit.GetErrorState(aacstatus) : "";
                    Utility.ShowErrMsg(string.Format("{0}\n{1}", Lang.Tr("惯量推定失败，请重新配置行程！"), attstring));
                    _isInertialMode = false;
                    _update07 = false;
                }
                ServoInformation.MotorStop(v700);
                ConfigurationLimit.SoftStaringServo();
                // Only a clean state 5 raises _update07. timer4 then reads and shows P0-07 on the
                // UI thread.
                if (unknown == 0x00 && selftuningstatus == 0x5)
                {
                    RS232Log.RS232_Log("success,update07");
                    _update07 = true;
                }
                
                _thread.Abort();
            }
            catch (Exception e)
            {
                RS232Log.RS232_Log(string.Format("{0}\n{1}", e.Message, e.StackTrace));
                _threadFlag = false;
            }
        }

        /// <summary>
        /// 无指令整定判断线程
        /// </summary>
        private static void SelftuningModeThree()
        {
            // Instruction-free tuning: settingstatus false, so AbortorEndSelftuning also calls
            // SoftStaringServo.
            Judge(false);
        }

        /// <summary>
        /// 有指令整定判断线程
        /// </summary>
        private static void SelftuningModeFive()
        {
            // Command tuning: settingstatus true, so SoftStaringServo is skipped on exit.
            Judge(true);
        }

        /// <summary>
        /// 判断
        /// </summary>
        /// <param name="settingstatus">指令整定或者无终整定</param>
        private static void Judge(bool settingstatus)
        {
            try
            {
                _threadFlag = true;
                // ReSharper disable once LoopVariableIsNeverChangedInsideLoop
                while (!ServoInformation.VersionAfter365C() && CheckAutoStatus(settingstatus) != 0x08)
                {
                    if (!_threadFlag) break;
                }
                if (!ServoInformation.VersionAfter365C())
                {
                    RS232Log.RS232_Log("写入0xC00到F1-07");
                    ElbeLia.ModbusComm.WriteWords((ushort)8455, new[] { (short)3072 });  //写入0xC00后PB异步开始进入整定模式
                }
                // Each check sleeps one second inside CheckAutoStatus. A failure reading aborts
                // the thread from inside that call.
                while (CheckAutoStatus(settingstatus) != 0x09)          //判断整定是否成功，外部是否有操作
                {
                    if (!_threadFlag) break;
                }
            }
            catch (ThreadAbortException)
            {
                _threadFlag = false;
            }
            catch (Exception e)
            {
                RS232Log.RS232_Log(e.Message + e.StackTrace);
                _thread.Abort();
                _threadFlag = false;
            }
            // A normal exit is reported as success. status false makes _tuneresult the success
            // text that timer3 compares against.
            AbortorEndSelftuning(false, settingstatus);//退出自整定
            _thread.Abort();
        }

        //获取报警，整定结果
        private static int CheckAutoStatus(bool settingstatus)
        {
            // The one-second sleep sets the polling pace for both loops in Judge.
            Thread.Sleep(1000);
            var debugTextData = new short[2];//调试结果 UF-24调试结果8=成功，UF-25调试失败码
            ElbeLia.ModbusComm.ReadWords((ushort)7960, debugTextData);
            RS232Log.RS232_Log("UF-24"+debugTextData[0]);
            RS232Log.RS232_Log("UF-25"+debugTextData[1]);
            // A UF-25 of -1 or lower, or a UF-24 of 0, ends tuning as a failure. UF-24 of 0 with
            // UF-25 not negative means tuning was done from outside; otherwise the UF-25 code is
            // translated.
            if (debugTextData[1] <= -1 || debugTextData[0] == 0)
            {
                _threadFlag = false;
                _tuneresult = debugTextData[0]==0 && debugTextData[1] > -1 ? Lang.Tr("外部进行整定操作") :
                    ConfigurationLimit.GetErrorState(debugTextData[1]);
                // The failure call prefixes the text. A translated error "E" becomes "自整定失败\nE".
                AbortorEndSelftuning(true, settingstatus);
                _thread.Abort();
            }
            return debugTextData[0];
        }

        /// <summary>
        /// 线程退出
        /// </summary>
        /// <param name="status">失败或成功</param>
        /// <param name="settingstatus"></param>
        private static void AbortorEndSelftuning(bool status, bool settingstatus)
        {
            // The motor is stopped first; the soft-start call is made only for instruction-free
            // tuning.
            ServoInformation.MotorStop(false);
            if(!settingstatus)
                ConfigurationLimit.SoftStaringServo();
            RS232Log.RS232_Log(!status ? "自整定成功" : "自整定失败");
            // status true means failure and keeps any detail already in _tuneresult under the
            // failure heading. false replaces it with the success text.
            _tuneresult = status ? string.Format("{0}\n{1}", Lang.Tr("自整定失败"), _tuneresult) : Lang.Tr("自整定成功");
           _threadFlag = false;
        }

        private void stopBtn_Click(object sender, EventArgs e)
        {
            // Aborting the worker stops its polling; timer2 and timer3 are stopped so no result or
            // refresh follows the stop.
            if (_thread != null) //关闭线程
                _thread.Abort();
            timer2.Stop();
            timer3.Stop();
            ServoInformation.MotorStop(false);
            int auto = Utility.GetCombBoxItemValue(setModeComb, setModeComb.Text);
            // As in AbortorEndSelftuning, the soft-start call is limited to mode 3.
            if (auto == 3)
                ConfigurationLimit.SoftStaringServo();
            ConfigurationLimit.UpdateAndNotify();
            // Control and enable modes return to the P0-01/P0-03 snapshot taken in button1_Click.
            ConfigurationLimit.ResetControlAndEnableMode(_enableAndModel);
            _threadFlag = false;
            startBtn.Enabled = true;
            defaultCbx.Enabled = true;
            srvOnBtn.Enabled = true;
            speedTbx.Enabled = true;
            Utility.ShowInfoMsg(Lang.Tr("自整定中止"));
            // Switching to the first tab raises tabControl1_Selected, which resets _tabflag to 0.
            tabControl1.SelectedIndex = 0;
        }

        /// <summary>
        /// 更新选配功能，时间200毫秒
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            try
            {
                // Status-grid read errors are swallowed each tick. A parameter-grid error is not
                // caught here.
                ConfigurationLimit.UpDataStatusRegDg(statusRegDG);
            }
            catch {
            }
            ConfigurationLimit.UpdataParaDg(updatedParaDG);
            if (!_threadFlag)
            {
                RS232Log.RS232_Log("线程停止，定时器关闭\n");
                timer2.Stop();
            }
        }

        /// <summary>
        /// 弹出自整定结果
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            // An alarm seen by the project during tuning triggers the same path as the stop
            // button.
            if (ServoProject.ServoAlarm) stopBtn_Click(sender, e);
            if (_tuneresult=="") return;
            timer3.Stop();
            // Turning monitoring off lets the reader thread drop back to its 500 ms idle loop.
            _monitorThread = false;
            ConfigurationLimit.UpdateAndNotify();
            Utility.ShowInfoMsg(_tuneresult);
            ConfigurationLimit.ResetControlAndEnableMode(_enableAndModel);
            srvOnBtn.Enabled = true;
            speedTbx.Enabled = true;
            startBtn.Enabled = true;
            defaultCbx.Enabled = true;
            // The compared text is the same translated success string AbortorEndSelftuning stores,
            // so a successful tuning closes the form. Any other result returns to the first tab.
            if (_tuneresult == Lang.Tr("自整定成功"))
                Instance.Close();
            else tabControl1.SelectedIndex = 0;
            _tuneresult = "";
        }

        /// <summary>
        /// 限制页面的切换
        /// 执行步骤：1:行程配置反向行程确认--->2:正向行程确认--->3:惯量设定->正常设定--->自整定</para>
        /// 1及2点击后可选限位按钮为3
        /// 3点击后可选位6
        /// <para>
        /// if(按键为可用)
        /// {
        /// 	1->2->3->6功能
        /// }
        /// else
        /// chang to 3</para>
        /// </summary>
        /// <para>整定中可选所有按钮</para>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // While tuning has not started, _tabflag 0 allows only the travel tab: choosing tab 1
            // or 2 shows a message and snaps back to 0. Setting SelectedIndex here raises this
            // handler again for the new tab.
            if (startBtn.Enabled)                //自整定未开始
            {
                if (_tabflag == 0)
                    if (tabControl1.SelectedIndex == 1 || tabControl1.SelectedIndex == 2)
                    {
                        Utility.ShowInfoMsg(Lang.Tr("请配置行程！"));
                        tabControl1.SelectedIndex = 0;
                    }
                if (_tabflag == 1)
                {
                    // At stage 1, tab 2 needs both the settings group and the inertia group
                    // enabled; otherwise the user is sent back to tab 1.
                    if (tabControl1.SelectedIndex == 2)
                    {
                        if (!settinggroupBox.Enabled)
                        {
                            Utility.ShowInfoMsg(Lang.Tr("请进行惯量设定。"));
                            tabControl1.SelectedIndex = 1;
                        }
                        if (!groupBox5.Enabled)
                        {
                            Utility.ShowInfoMsg(Lang.Tr("请进行整定配置。"));
                            tabControl1.SelectedIndex = 1;
                        }
                    }
                }
            }
            if (tabControl1.SelectedIndex == 0)
            {
                _tabflag = 0;
                // Returning to the travel tab makes jogging usable only when the safe-return group
                // is not, so the two steps never run together.
                groupBox1.Enabled = !returngroupBox.Enabled;//按键不可用时反之
                // While identification runs, the travel tab cannot be shown; selection is pushed
                // back to tab 1.
                if (_isInertialMode)
                {
                    _tabflag = 1;
                    tabControl1.SelectedIndex = 1;
                }
            }
            if (tabControl1.SelectedIndex == 1)
                _tabflag = 1;
            if (tabControl1.SelectedIndex == 2)
                _tabflag = 2;
            // Once tuning has started (start button disabled), any move to tab 0 or 1 is
            // redirected to the run tab.
            if (startBtn.Enabled == false)       //自整定开始后可选配按钮
                if (tabControl1.SelectedIndex == 1 || tabControl1.SelectedIndex == 0)
                    tabControl1.SelectedIndex = 2;
        }

        private void control_Keyup(object sender, KeyEventArgs e)
        {
            // This handler is wired as KeyUp on the input boxes and as KeyDown on tabControl1.
            // Enter moves focus to the tab control, and Escape acts as the stop button.
            if (e.KeyCode == Keys.Return) tabControl1.Focus();
            if (e.KeyCode == Keys.Escape) stopBtn_Click(sender, e);
        }

        /// <summary>
        /// 回车跳转页面
        /// </summary>
        private void SetEnter()
        {
            // Only these inputs get the Enter/Escape handling.
            List<Control> enterControl = new List<Control>
            {
                speedTbx, reverseLimitTbx, forwardLimitTbx, currentPosTbx, returnSpeedTbx, returnAccSpeedTbx, numerUDInertia
            };
            enterControl.ForEach(item => item.KeyUp += control_Keyup);
        }

        /// <summary>
        /// 页面关闭使能状态初始化
        /// </summary>
        private void AutotuneForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Aborting the worker first keeps it from touching the drive while enable is
                // dropped below.
                if (_thread != null)
                    _thread.Abort();
            }
            catch (Exception ex)
            {
                RS232Log.RS232_Log("close form abort thread");
                RS232Log.RS232_Log(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
                Instance.Dispose();
            }
            try
            {
                _isInertialMode = false;
                // Clearing both flags ends the reader thread: the inner loop exits, then the outer
                // loop.
                _threadStart = false;
                _monitorThread = false;
                // The drive is disabled, inching mode is reset and the alarm-clear command is
                // sent, the same reset tabControl2_Selected performs.
                ConfigurationLimit.EnableMode(0);
                ConfigurationLimit.OldInchModel(0);
                ConfigurationLimit.InchMotion(0x0A00);
                // Disposing marks the singleton disposed, so Instance builds a new form next time.
                // Both catch paths also dispose and reset _pn/_pp.
                Instance.Dispose();
                _pn = 0;
                _pp = 0;
            }
            catch (Exception ex)
            {
                RS232Log.RS232_Log(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
                Instance.Dispose();
                _pn = 0;
                _pp = 0;
            }
            
        }

        /// <summary>
        /// 指令整定选中，将相应转速设置显示
        /// </summary>
        private void setModeComb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only mode 3 uses maxspeedtbx, which InstructionFreeTuning writes to P2-17. Mode 5
            // hides it.
            int selectedMode = Utility.GetCombBoxItemValue(setModeComb, setModeComb.Text);
            if (selectedMode == 3)
            {
                label2.Visible = true;
                maxspeedtbx.Visible = true;
            }
            if (selectedMode == 5)
            {
                label2.Visible = false;
                maxspeedtbx.Visible = false;
            }
        }

        /// <summary>
        /// 整定配置按下
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            //检查标识读取
            if (!ServoInformation.IsAllowOperating()) return;
            int selectedMode = Utility.GetCombBoxItemValue(setModeComb, setModeComb.Text);
            // Rigidity and tune mode are passed as item values. SetTuneParas receives rigidity
            // first.
            ConfigurationLimit.SetTuneParas(Utility.GetCombBoxItemValue(rigidityLevelComb, rigidityLevelComb.Text),
                Utility.GetCombBoxItemValue(tuneModeComb, tuneModeComb.Text));

            // The P2-01.0 clear and SoftStart run for mode 5, and for mode 3 only on firmware
            // before 365C.
            if ((selectedMode == 3 && !ServoInformation.VersionAfter365C()) || selectedMode == 5)
            {
                ServoComm.Write(new ServoParaVal("P2-01.0", 0));//魔方软启断开，对4K有效果，对700无效果
                ConfigurationLimit.SoftStart();
            }
            
            _tabflag = 2;
            tabControl1.SelectedIndex = 2;
            settinggroupBox.Enabled = false;
            groupBox5.Enabled = true;
            // The snapshot is taken here, before tuning changes them, so stop or result handling
            // can restore control and enable modes.
            _enableAndModel = ServoComm.Read(new List<ServoParaVal>()
            {
                new ServoParaVal("P0-01"),
                new ServoParaVal("P0-03")
            });

            if (selectedMode == 5)
            {
                //只适用于新协议
                if (!ConfigurationLimit.JudgeControlAndEnableMode())
                {
                    // If the command-tuning preconditions fail, the close routine runs directly.
                    // It drops enable and disposes the form; the null arguments are never read.
                    AutotuneForm_FormClosing(null,null);
                }
            }
        }

        /// <summary>
        /// 设置页面tab标签头文字显示
        /// </summary>
        private void tabControl2_DrawItem(object sender, DrawItemEventArgs e)
        {
            ConfigurationLimit.DrawTab(tabControl2, e);
        }

        /// <summary>
        /// 页面切换刷新按钮背景色
        /// </summary>
        private void tabControl2_Selected(object sender, TabControlEventArgs e)
        {
            // Selecting the manual-turns page with a port open drops enable and clears jog
            // progress, so the two travel methods cannot mix.
            if (tabControl2.SelectedIndex == 1 && ServoProject.SerialPortState)
            {
                ConfigurationLimit.EnableMode(0);
                ConfigurationLimit.OldInchModel(0);
                ConfigurationLimit.InchMotion(0x0A00);

                srvOnBtn.BackColor = SystemColors.Control;
                reversegroupBox.Enabled = false;
                forwardgroupBox.Enabled = false;
                reverseLimitTbx.Text = @"0";
                forwardLimitTbx.Text = @"0";
                currentPosTbx.Text = @"0";
                settinggroupBox.Enabled = false;
                groupBox5.Enabled = true;
            }
        }

        /// <summary>
        /// 惯量辨识成功后更新P0-07
        /// </summary>
        private void timer4_Tick(object sender, EventArgs e)
        {
            // Waits on the UI thread for SelftuningModeOne to signal success. It then shows P0-07
            // once, clears the result text and stops polling.
            if (!_update07) return;
            UpdataP0_07();
            _update07 = false;  //这里提前清零
            _tuneresult = "";
            timer4.Stop();
        }

        /// <summary>
        /// Disposing the container also disposes the four timers created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three tabs: travel with jog and manual-turns sub-tabs, inertia and tuning
        /// settings, and tuning run with status grids. Timer intervals are set here: 50 ms for jog
        /// refresh, 200 ms for grid refresh, and the default for the result and P0-07 timers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AutotuneForm));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.timer4 = new System.Windows.Forms.Timer(this.components);
            this.tabPage2 = new TabPage();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.updatedParaDG = new DataGridView();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewTextBoxColumn();
            this.statusRegDG = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.panel11 = new Panel();
            this.startBtn = new Button();
            this.defaultCbx = new CheckBox();
            this.stopBtn = new Button();
            this.tabPage4 = new TabPage();
            this.tableLayoutPanel10 = new TableLayoutPanel();
            this.groupBox5 = new GroupBox();
            this.tableLayoutPanel11 = new TableLayoutPanel();
            this.numerUDInertia = new NumericUpDown();
            this.highSpeedtext = new TextBox();
            this.cmbInertiaModel = new ComboBox();
            this.label4 = new Label();
            this.label6 = new Label();
            this.highSpeedlab = new Label();
            this.btnInertiaModel = new Button();
            this.settinggroupBox = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.label2 = new Label();
            this.rigidityLevelComb = new ComboBox();
            this.tuneModeComb = new ComboBox();
            this.label9 = new Label();
            this.setModeComb = new ComboBox();
            this.label8 = new Label();
            this.button1 = new Button();
            this.label10 = new Label();
            this.maxspeedtbx = new TextBox();
            this.tabPage1 = new TabPage();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.returngroupBox = new GroupBox();
            this.tableLayoutPanel7 = new TableLayoutPanel();
            this.panel13 = new Panel();
            this.label7 = new Label();
            this.returnSpeedTbx = new NumericUpDown();
            this.returnBtn = new Button();
            this.panel3 = new Panel();
            this.returnAccSpeedTbx = new NumericUpDown();
            this.label12 = new Label();
            this.groupBox1 = new GroupBox();
            this.tabControl2 = new TabControl();
            this.tabPage5 = new TabPage();
            this.tableLayoutPanel8 = new TableLayoutPanel();
            this.Motormovement = new Panel();
            this.currentPosTbx = new TextBox();
            this.trackBar1 = new TrackBar();
            this.btnReverse = new Button();
            this.btnForward = new Button();
            this.forwardgroupBox = new GroupBox();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.panel12 = new Panel();
            this.label3 = new Label();
            this.forwardLimitTbx = new TextBox();
            this.forwardLimitBtn = new Button();
            this.reversegroupBox = new GroupBox();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.label5 = new Label();
            this.reverseLimitTbx = new TextBox();
            this.reverseLimitBtn = new Button();
            this.enablegroupBox = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.panel6 = new Panel();
            this.label1 = new Label();
            this.speedTbx = new NumericUpDown();
            this.srvOnBtn = new Button();
            this.tabPage6 = new TabPage();
            this.tableLayoutPanel9 = new TableLayoutPanel();
            this.CyclesgroupBox = new GroupBox();
            this.panel2 = new Panel();
            this.Circlenumeric = new NumericUpDown();
            this.label11 = new Label();
            this.DirectiongroupBox = new GroupBox();
            this.button2 = new Button();
            this.Revradio = new RadioButton();
            this.Freradio = new RadioButton();
            this.label13 = new Label();
            this.tabControl1 = new TabControl();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewNumericUpDownColumn1 = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)(this.updatedParaDG)).BeginInit();
            ((ISupportInitialize)(this.statusRegDG)).BeginInit();
            this.panel11.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((ISupportInitialize)(this.numerUDInertia)).BeginInit();
            this.settinggroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.returngroupBox.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.panel13.SuspendLayout();
            ((ISupportInitialize)(this.returnSpeedTbx)).BeginInit();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.returnAccSpeedTbx)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.Motormovement.SuspendLayout();
            ((ISupportInitialize)(this.trackBar1)).BeginInit();
            this.forwardgroupBox.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.panel12.SuspendLayout();
            this.reversegroupBox.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel1.SuspendLayout();
            this.enablegroupBox.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel6.SuspendLayout();
            ((ISupportInitialize)(this.speedTbx)).BeginInit();
            this.tabPage6.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.CyclesgroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.Circlenumeric)).BeginInit();
            this.DirectiongroupBox.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 200;
            this.timer2.Tick += new EventHandler(this.timer2_Tick);
            // 
            // timer3
            // 
            this.timer3.Tick += new EventHandler(this.timer3_Tick);
            // 
            // timer4
            // 
            this.timer4.Tick += new EventHandler(this.timer4_Tick);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.updatedParaDG, 2, 4);
            this.tableLayoutPanel3.Controls.Add(this.statusRegDG, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.panel11, 0, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // updatedParaDG
            // 
            this.updatedParaDG.AllowUserToAddRows = false;
            this.updatedParaDG.AllowUserToDeleteRows = false;
            this.updatedParaDG.AllowUserToResizeColumns = false;
            this.updatedParaDG.AllowUserToResizeRows = false;
            this.updatedParaDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.updatedParaDG.Columns.AddRange(new DataGridViewColumn[] {
            this.Column3,
            this.Column4});
            this.tableLayoutPanel3.SetColumnSpan(this.updatedParaDG, 2);
            resources.ApplyResources(this.updatedParaDG, "updatedParaDG");
            this.updatedParaDG.Name = "updatedParaDG";
            this.updatedParaDG.RowHeadersVisible = false;
            this.updatedParaDG.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            this.updatedParaDG.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.updatedParaDG.RowTemplate.Height = 23;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // statusRegDG
            // 
            this.statusRegDG.AllowUserToAddRows = false;
            this.statusRegDG.AllowUserToDeleteRows = false;
            this.statusRegDG.AllowUserToResizeColumns = false;
            this.statusRegDG.AllowUserToResizeRows = false;
            this.statusRegDG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.statusRegDG.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.tableLayoutPanel3.SetColumnSpan(this.statusRegDG, 2);
            resources.ApplyResources(this.statusRegDG, "statusRegDG");
            this.statusRegDG.Name = "statusRegDG";
            this.statusRegDG.RowHeadersVisible = false;
            this.statusRegDG.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            this.statusRegDG.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.statusRegDG.RowTemplate.Height = 23;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // panel11
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel11, 4);
            this.panel11.Controls.Add(this.startBtn);
            this.panel11.Controls.Add(this.defaultCbx);
            this.panel11.Controls.Add(this.stopBtn);
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // startBtn
            // 
            resources.ApplyResources(this.startBtn, "startBtn");
            this.startBtn.Name = "startBtn";
            this.startBtn.UseVisualStyleBackColor = true;
            this.startBtn.Click += new EventHandler(this.startBtn_Click);
            // 
            // defaultCbx
            // 
            resources.ApplyResources(this.defaultCbx, "defaultCbx");
            this.defaultCbx.Checked = true;
            this.defaultCbx.CheckState = CheckState.Checked;
            this.defaultCbx.Name = "defaultCbx";
            this.defaultCbx.UseVisualStyleBackColor = true;
            // 
            // stopBtn
            // 
            resources.ApplyResources(this.stopBtn, "stopBtn");
            this.stopBtn.Name = "stopBtn";
            this.stopBtn.UseVisualStyleBackColor = true;
            this.stopBtn.Click += new EventHandler(this.stopBtn_Click);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.tableLayoutPanel10);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.groupBox5, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.settinggroupBox, 0, 1);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // groupBox5
            // 
            this.tableLayoutPanel10.SetColumnSpan(this.groupBox5, 2);
            this.groupBox5.Controls.Add(this.tableLayoutPanel11);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.numerUDInertia, 1, 3);
            this.tableLayoutPanel11.Controls.Add(this.highSpeedtext, 1, 5);
            this.tableLayoutPanel11.Controls.Add(this.cmbInertiaModel, 1, 1);
            this.tableLayoutPanel11.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel11.Controls.Add(this.label6, 0, 3);
            this.tableLayoutPanel11.Controls.Add(this.highSpeedlab, 0, 5);
            this.tableLayoutPanel11.Controls.Add(this.btnInertiaModel, 2, 7);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // numerUDInertia
            // 
            resources.ApplyResources(this.numerUDInertia, "numerUDInertia");
            this.numerUDInertia.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numerUDInertia.Name = "numerUDInertia";
            this.numerUDInertia.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            // 
            // highSpeedtext
            // 
            resources.ApplyResources(this.highSpeedtext, "highSpeedtext");
            this.highSpeedtext.Name = "highSpeedtext";
            this.highSpeedtext.ShortcutsEnabled = false;
            // 
            // cmbInertiaModel
            // 
            resources.ApplyResources(this.cmbInertiaModel, "cmbInertiaModel");
            this.cmbInertiaModel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbInertiaModel.FormattingEnabled = true;
            this.cmbInertiaModel.Name = "cmbInertiaModel";
            this.cmbInertiaModel.SelectedIndexChanged += new EventHandler(this.cmbInertiaModel_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // highSpeedlab
            // 
            resources.ApplyResources(this.highSpeedlab, "highSpeedlab");
            this.highSpeedlab.Name = "highSpeedlab";
            // 
            // btnInertiaModel
            // 
            resources.ApplyResources(this.btnInertiaModel, "btnInertiaModel");
            this.btnInertiaModel.Name = "btnInertiaModel";
            this.btnInertiaModel.UseVisualStyleBackColor = true;
            this.btnInertiaModel.Click += new EventHandler(this.btnInertiaModel_Click);
            // 
            // settinggroupBox
            // 
            this.tableLayoutPanel10.SetColumnSpan(this.settinggroupBox, 2);
            this.settinggroupBox.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.settinggroupBox, "settinggroupBox");
            this.settinggroupBox.Name = "settinggroupBox";
            this.tableLayoutPanel10.SetRowSpan(this.settinggroupBox, 3);
            this.settinggroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label2, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.rigidityLevelComb, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.tuneModeComb, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label9, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.setModeComb, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.label8, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.button1, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.label10, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.maxspeedtbx, 1, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // rigidityLevelComb
            // 
            this.rigidityLevelComb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.rigidityLevelComb.FormattingEnabled = true;
            resources.ApplyResources(this.rigidityLevelComb, "rigidityLevelComb");
            this.rigidityLevelComb.Name = "rigidityLevelComb";
            // 
            // tuneModeComb
            // 
            this.tuneModeComb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tuneModeComb.FormattingEnabled = true;
            resources.ApplyResources(this.tuneModeComb, "tuneModeComb");
            this.tuneModeComb.Name = "tuneModeComb";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // setModeComb
            // 
            this.setModeComb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.setModeComb.FormattingEnabled = true;
            resources.ApplyResources(this.setModeComb, "setModeComb");
            this.setModeComb.Name = "setModeComb";
            this.setModeComb.SelectedIndexChanged += new EventHandler(this.setModeComb_SelectedIndexChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // maxspeedtbx
            // 
            resources.ApplyResources(this.maxspeedtbx, "maxspeedtbx");
            this.maxspeedtbx.Name = "maxspeedtbx";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.returngroupBox, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // returngroupBox
            // 
            this.returngroupBox.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.returngroupBox, "returngroupBox");
            this.returngroupBox.Name = "returngroupBox";
            this.returngroupBox.TabStop = false;
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.panel13, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.returnBtn, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.label7);
            this.panel13.Controls.Add(this.returnSpeedTbx);
            resources.ApplyResources(this.panel13, "panel13");
            this.panel13.Name = "panel13";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // returnSpeedTbx
            // 
            resources.ApplyResources(this.returnSpeedTbx, "returnSpeedTbx");
            this.returnSpeedTbx.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.returnSpeedTbx.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.returnSpeedTbx.Name = "returnSpeedTbx";
            this.returnSpeedTbx.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // returnBtn
            // 
            resources.ApplyResources(this.returnBtn, "returnBtn");
            this.returnBtn.Name = "returnBtn";
            this.returnBtn.UseVisualStyleBackColor = true;
            this.returnBtn.Click += new EventHandler(this.returnBtn_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.returnAccSpeedTbx);
            this.panel3.Controls.Add(this.label12);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // returnAccSpeedTbx
            // 
            resources.ApplyResources(this.returnAccSpeedTbx, "returnAccSpeedTbx");
            this.returnAccSpeedTbx.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.returnAccSpeedTbx.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.returnAccSpeedTbx.Name = "returnAccSpeedTbx";
            this.returnAccSpeedTbx.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tabControl2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.tableLayoutPanel1.SetRowSpan(this.groupBox1, 4);
            this.groupBox1.TabStop = false;
            // 
            // tabControl2
            // 
            resources.ApplyResources(this.tabControl2, "tabControl2");
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tabControl2.Multiline = true;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.DrawItem += new DrawItemEventHandler(this.tabControl2_DrawItem);
            this.tabControl2.Selected += new TabControlEventHandler(this.tabControl2_Selected);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.Motormovement, 0, 3);
            this.tableLayoutPanel8.Controls.Add(this.forwardgroupBox, 0, 2);
            this.tableLayoutPanel8.Controls.Add(this.reversegroupBox, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.enablegroupBox, 0, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // Motormovement
            // 
            this.Motormovement.Controls.Add(this.currentPosTbx);
            this.Motormovement.Controls.Add(this.trackBar1);
            this.Motormovement.Controls.Add(this.btnReverse);
            this.Motormovement.Controls.Add(this.btnForward);
            resources.ApplyResources(this.Motormovement, "Motormovement");
            this.Motormovement.Name = "Motormovement";
            // 
            // currentPosTbx
            // 
            this.currentPosTbx.BackColor = Color.White;
            resources.ApplyResources(this.currentPosTbx, "currentPosTbx");
            this.currentPosTbx.Name = "currentPosTbx";
            this.currentPosTbx.ReadOnly = true;
            this.currentPosTbx.ShortcutsEnabled = false;
            // 
            // trackBar1
            // 
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Cursor = Cursors.Default;
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Value = 50;
            // 
            // btnReverse
            // 
            resources.ApplyResources(this.btnReverse, "btnReverse");
            this.btnReverse.Name = "btnReverse";
            this.btnReverse.UseVisualStyleBackColor = true;
            this.btnReverse.MouseDown += new MouseEventHandler(this.button4_MouseDown);
            this.btnReverse.MouseUp += new MouseEventHandler(this.button5_MouseUp);
            // 
            // btnForward
            // 
            resources.ApplyResources(this.btnForward, "btnForward");
            this.btnForward.Name = "btnForward";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.MouseDown += new MouseEventHandler(this.button5_MouseDown);
            this.btnForward.MouseUp += new MouseEventHandler(this.button5_MouseUp);
            // 
            // forwardgroupBox
            // 
            this.forwardgroupBox.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.forwardgroupBox, "forwardgroupBox");
            this.forwardgroupBox.Name = "forwardgroupBox";
            this.forwardgroupBox.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.panel12, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.forwardLimitBtn, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.label3);
            this.panel12.Controls.Add(this.forwardLimitTbx);
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // forwardLimitTbx
            // 
            this.forwardLimitTbx.BackColor = Color.White;
            resources.ApplyResources(this.forwardLimitTbx, "forwardLimitTbx");
            this.forwardLimitTbx.Name = "forwardLimitTbx";
            this.forwardLimitTbx.ReadOnly = true;
            this.forwardLimitTbx.ShortcutsEnabled = false;
            // 
            // forwardLimitBtn
            // 
            resources.ApplyResources(this.forwardLimitBtn, "forwardLimitBtn");
            this.forwardLimitBtn.Name = "forwardLimitBtn";
            this.forwardLimitBtn.UseVisualStyleBackColor = true;
            this.forwardLimitBtn.Click += new EventHandler(this.forwardLimitBtn_Click);
            // 
            // reversegroupBox
            // 
            this.reversegroupBox.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.reversegroupBox, "reversegroupBox");
            this.reversegroupBox.Name = "reversegroupBox";
            this.reversegroupBox.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.reverseLimitBtn, 1, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.reverseLimitTbx);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // reverseLimitTbx
            // 
            this.reverseLimitTbx.BackColor = Color.White;
            resources.ApplyResources(this.reverseLimitTbx, "reverseLimitTbx");
            this.reverseLimitTbx.Name = "reverseLimitTbx";
            this.reverseLimitTbx.ReadOnly = true;
            this.reverseLimitTbx.ShortcutsEnabled = false;
            // 
            // reverseLimitBtn
            // 
            resources.ApplyResources(this.reverseLimitBtn, "reverseLimitBtn");
            this.reverseLimitBtn.Name = "reverseLimitBtn";
            this.reverseLimitBtn.UseVisualStyleBackColor = true;
            this.reverseLimitBtn.Click += new EventHandler(this.reverseLimitBtn_Click);
            // 
            // enablegroupBox
            // 
            this.enablegroupBox.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.enablegroupBox, "enablegroupBox");
            this.enablegroupBox.Name = "enablegroupBox";
            this.enablegroupBox.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.panel6, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.srvOnBtn, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.label1);
            this.panel6.Controls.Add(this.speedTbx);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // speedTbx
            // 
            resources.ApplyResources(this.speedTbx, "speedTbx");
            this.speedTbx.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.speedTbx.Name = "speedTbx";
            this.speedTbx.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // srvOnBtn
            // 
            resources.ApplyResources(this.srvOnBtn, "srvOnBtn");
            this.srvOnBtn.Name = "srvOnBtn";
            this.srvOnBtn.UseVisualStyleBackColor = true;
            this.srvOnBtn.Click += new EventHandler(this.srvOnBtn_Click);
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.tableLayoutPanel9);
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.CyclesgroupBox, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.DirectiongroupBox, 0, 1);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // CyclesgroupBox
            // 
            this.tableLayoutPanel9.SetColumnSpan(this.CyclesgroupBox, 2);
            this.CyclesgroupBox.Controls.Add(this.panel2);
            resources.ApplyResources(this.CyclesgroupBox, "CyclesgroupBox");
            this.CyclesgroupBox.Name = "CyclesgroupBox";
            this.CyclesgroupBox.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.Circlenumeric);
            this.panel2.Controls.Add(this.label11);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // Circlenumeric
            // 
            this.Circlenumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.Circlenumeric, "Circlenumeric");
            this.Circlenumeric.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.Circlenumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.Circlenumeric.Name = "Circlenumeric";
            this.Circlenumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // DirectiongroupBox
            // 
            this.tableLayoutPanel9.SetColumnSpan(this.DirectiongroupBox, 2);
            this.DirectiongroupBox.Controls.Add(this.button2);
            this.DirectiongroupBox.Controls.Add(this.Revradio);
            this.DirectiongroupBox.Controls.Add(this.Freradio);
            this.DirectiongroupBox.Controls.Add(this.label13);
            resources.ApplyResources(this.DirectiongroupBox, "DirectiongroupBox");
            this.DirectiongroupBox.Name = "DirectiongroupBox";
            this.DirectiongroupBox.TabStop = false;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // Revradio
            // 
            resources.ApplyResources(this.Revradio, "Revradio");
            this.Revradio.Name = "Revradio";
            this.Revradio.UseVisualStyleBackColor = true;
            // 
            // Freradio
            // 
            resources.ApplyResources(this.Freradio, "Freradio");
            this.Freradio.Checked = true;
            this.Freradio.Name = "Freradio";
            this.Freradio.TabStop = true;
            this.Freradio.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selected += new TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.KeyDown += new KeyEventHandler(this.control_Keyup);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewNumericUpDownColumn1
            // 
            this.dataGridViewNumericUpDownColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewNumericUpDownColumn1, "dataGridViewNumericUpDownColumn1");
            this.dataGridViewNumericUpDownColumn1.Name = "dataGridViewNumericUpDownColumn1";
            this.dataGridViewNumericUpDownColumn1.Resizable = DataGridViewTriState.True;
            // 
            // AutotuneForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutotuneForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.AutotuneForm_FormClosing);
            this.Load += new EventHandler(this.AutotuneForm_Load);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((ISupportInitialize)(this.updatedParaDG)).EndInit();
            ((ISupportInitialize)(this.statusRegDG)).EndInit();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            ((ISupportInitialize)(this.numerUDInertia)).EndInit();
            this.settinggroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.returngroupBox.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            ((ISupportInitialize)(this.returnSpeedTbx)).EndInit();
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)(this.returnAccSpeedTbx)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.Motormovement.ResumeLayout(false);
            this.Motormovement.PerformLayout();
            ((ISupportInitialize)(this.trackBar1)).EndInit();
            this.forwardgroupBox.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel12.PerformLayout();
            this.reversegroupBox.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.enablegroupBox.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            ((ISupportInitialize)(this.speedTbx)).EndInit();
            this.tabPage6.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.CyclesgroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.Circlenumeric)).EndInit();
            this.DirectiongroupBox.ResumeLayout(false);
            this.DirectiongroupBox.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
