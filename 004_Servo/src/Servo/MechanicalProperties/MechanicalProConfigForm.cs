/*
 * Dialog that sets up and runs a frequency sweep test on a servo drive. The user picks a sample
 * interval, an excitation unit (current or speed) and a test mode, enables the servo, and then
 * starts the sweep. The constructor fills the controls and copies the MechanicalProConfig into
 * them; UIToData and GetVal copy the controls back, including the channels and names on
 * MechanicalProConfig.SamplingData. On Load, the P8-00..P8-19 parameters (plus P3-09/P3-10 when
 * ServoInformation.VersionAfter3730 is true) are read from the drive, and on closing they are
 * written back with the saved P8-23 value. The enable click has to come first, because btnForward
 * is only enabled after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using Servo.WaveformCurve.RealtimeMonitor;


namespace Servo.MechanicalProperties
{
    public class MechanicalProConfigForm : Form
    {
        /// <summary>
        /// Shared with the caller: the form writes the user's choices into it and calls Reset on it
        /// when the dialog does not end with OK.
        /// </summary>
        private MechanicalProConfig m_config;

        public MechanicalProConfigForm(MechanicalProConfig config)
        {
            // Order matters here: combo items must exist before DataToUI selects them by value.
            // The SelectedIndexChanged handlers, attached in InitializeComponent, also fire during
            // InitAllControls, so stopFreqNumer.Maximum and totalTimeTbx are already set before
            // the stored values are applied.
            InitializeComponent();
            m_config = config;
            InitAllControls();
            DataToUI();
        }

        private void InitAllControls()
        {
            InitSampleIntervalCombx();
            InitSingnalUnitCombx();
            InitNumericupdown();
            InithistortConfig();
            timer1.Start();
        }
        /// <summary>
        /// 初始化采样间隔下拉框
        /// </summary>
        private void InitSampleIntervalCombx()
        {
            var items = new ItemStruct[] 
			{
				new ItemStruct("1",1),
				new ItemStruct("2",2),
				new ItemStruct("3",3),
				new ItemStruct("4",4),
				new ItemStruct("6",6),
				new ItemStruct("9",9), 
				new ItemStruct("12", 12),
				new ItemStruct("18", 18),
				new ItemStruct("24", 24),
				new ItemStruct("36", 36)
			};
            CommonLib.Utility.InitCombox(sampleIntrevalCombx, items);
            // Index 5 selects interval 9, so the handler sets the stop frequency maximum to 2000
            // and the total time to 1024.
            sampleIntrevalCombx.SelectedIndex = 5;
        }
        /// <summary>
        /// 初始化激振信号单位下拉框
        /// </summary>
        private void InitSingnalUnitCombx()
        {
            var items = new ItemStruct[] 
			{
				new ItemStruct(Lang.Tr("电流(%)"), 5),
				new ItemStruct(Lang.Tr("速度(rpm)"), 3)
			};
            CommonLib.Utility.InitCombox(singnalUnitCombx, items);
            // Index 1 selects the speed unit (value 3), so the handler shows amplitudeNumer1 and
            // collapses the current-mode radio panel.
            singnalUnitCombx.SelectedIndex = 1;
        }
        /// <summary>
        /// 初始化数值控件
        /// </summary>
        private void InitNumericupdown()
        {
            // int.Parse throws a FormatException if Maxspeed is not an integer string, which would
            // make construction of the form fail.
            amplitudeNumer1.Maximum = int.Parse(ServoInformation.SerMotInfo.Maxspeed);
        }
        /// <summary>
        /// 记录轴参数配置
        /// </summary>
        private void InithistortConfig()
        {
            // Builds the list of parameters to snapshot: P8-00 to P8-19. The zero values are
            // placeholders that ReadHistoryConfig replaces with the drive's values on Load.
            for (int i = 0; i < 20; i++)
            {
                _histortConfig.Add(new ServoParaVal(string.Format("P8-{0:D2}",i), 0));
            }
            if (!ServoInformation.VersionAfter3730())
            {
                return;
            }
            _histortConfig.Add(new ServoParaVal(string.Format("P3-09"), 0));
            _histortConfig.Add(new ServoParaVal(string.Format("P3-10"), 0));

        }
        /// <summary>
        /// Unit value 5 means current and 3 means speed. The mode mapping matches GetVal: modes 2
        /// and 4 select the first radio button of each pair, and any other mode selects the second.
        /// </summary>
        private void DataToUI()
        {
            // The interval combo is set before stopFreqNumer, so if the selection changes, its
            // handler has already adjusted the stop frequency maximum.
            CommonLib.Utility.SetUIControl(sampleIntrevalCombx, (int)m_config.SampleInterval);
            CommonLib.Utility.SetUIControl(singnalUnitCombx, (int)m_config.SignalUnit);
            if (m_config.SignalUnit == 5)
            {               
                currentOrder1Rbtn.Checked = m_config.Mode == 2;
                currentOrder2Rbtn.Checked = !currentOrder1Rbtn.Checked;
            }
            else
            {               
                speedOrder1Rbtn.Checked = m_config.Mode == 4;
                speedOrder2Rbtn.Checked = !speedOrder1Rbtn.Checked;
            }
            CommonLib.Utility.SetUIControl(stopFreqNumer, m_config.StopFreq);
        }
        private void UIToData()
        {
            m_config.SampleInterval = (short)CommonLib.Utility.GetCombBoxItemValue(sampleIntrevalCombx, sampleIntrevalCombx.Text);
            m_config.SignalUnit = (short)CommonLib.Utility.GetCombBoxItemValue(singnalUnitCombx, singnalUnitCombx.Text);
            // Both text boxes are read-only. startFreqTbx keeps its resource text and totalTimeTbx
            // is filled by SetToalTime; short.Parse throws if either holds a non-numeric value.
            m_config.StartFreq = short.Parse(startFreqTbx.Text);
            m_config.StopFreq = (short)stopFreqNumer.Value;
            m_config.TotalTime = short.Parse(totalTimeTbx.Text);
            GetVal(m_config, MechanicalProConfig.SamplingData);

        }
        /// <summary>
        /// The branch follows the unit combo. In both branches the first channel is the command
        /// channel for that unit, and the second is 517 (named as current feedback) when the first
        /// radio button is checked, or 1576 (named as speed feedback) otherwise.
        /// </summary>
        private void GetVal(MechanicalProConfig config, SampData data)
        {
            int signalUnit = CommonLib.Utility.GetCombBoxItemValue(singnalUnitCombx, singnalUnitCombx.Text);
            if (signalUnit == 3)
            {
                config.Amplitude = (short)amplitudeNumer1.Value;              
                config.Mode = speedOrder1Rbtn.Checked ? (short)4 : (short)5;
                data.SampleChannel = speedOrder1Rbtn.Checked ? new List<short>() { 1595, 517 } : new List<short>() { 1595, 1576 };
                data.Names[0] = Lang.Tr("速度指令|[rpm]");
                data.Names[1] = speedOrder1Rbtn.Checked ? Lang.Tr("电流反馈|[%]") : Lang.Tr("速度反馈|[rpm]");
            }
            else
            {
                config.Amplitude = (short)amplitudeNumer2.Value;
                config.Mode = currentOrder1Rbtn.Checked ? (short)2 : (short)3;
                data.SampleChannel = currentOrder1Rbtn.Checked ? new List<short>() { 515, 517 } : new List<short>() { 515, 1576 }; data.Names[0] = Lang.Tr("电流指令|[%]");
                data.Names[1] = currentOrder1Rbtn.Checked ? Lang.Tr("电流反馈|[%]") : Lang.Tr("速度反馈|[rpm]");
            }
        }

		/// <summary>
		/// The P8-23 value read before the first enable; it is only meaningful once
		/// _sampPercentSaved is true.
		/// </summary>
		private int _beforeSampPercent;
		private bool _sampPercentSaved;
		private ServoParaVal _p = new ServoParaVal("P8-23", 100);
		/// <summary>
		/// Starts with placeholder values. ReadHistoryConfig replaces the whole list with the
		/// drive's response, and FormClosing writes that list back.
		/// </summary>
		private List<ServoParaVal> _histortConfig = new List<ServoParaVal>();

        /// <summary>
        /// 读取之前修改的参数
        /// </summary>
        private void ReadHistoryConfig()
        {
            // With the serial port closed, the placeholder zeros stay in the list, but FormClosing
            // also skips the write-back in that state.
            if (!ServoProject.SerialPortState)
            {
                return;
            }
            List<ServoParaVal> rsp = ServoComm.Read(_histortConfig, null, 0, 0);
            _histortConfig = rsp;
        }
        /// <summary>
        /// 刷新界面伺服状态
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            btnenable1.BackColor = ServoProject.ServoState ? Color.Green : SystemColors.Control;
        }
        #region 激振信号参数区域
        /// <summary>
        /// 镜像终止频率
        /// </summary>
        private void sampleIntrevalCombx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Example for interval 36: the stop frequency maximum becomes 36000/36/2 = 500, and
            // the total time becomes floor(4096/1 + 0.5) = 4096.
            SetMaxStopFreq(CommonLib.Utility.GetCombBoxItemValue(sampleIntrevalCombx, sampleIntrevalCombx.Text));
            SetToalTime(CommonLib.Utility.GetCombBoxItemValue(sampleIntrevalCombx, sampleIntrevalCombx.Text));
        }
        private void SetMaxStopFreq(int interval)
        {
            int max = 36000 / interval;
            // Halves the rate and caps it at 2000. Only intervals of 9 or less hit the cap: for
            // interval 1, 18000 becomes 2000, while interval 12 gives 1500.
            max = max / 2 > 2000 ? 2000 : max / 2;
            stopFreqNumer.Maximum = max;
        }
        /// <summary>
        /// 计算总时间=4096个 ×  采样周期
        /// </summary>
        /// <param name="interval">采样间隔</param>
        private void SetToalTime(int interval)
        {
            // Rounds to the nearest integer. For interval 1: 4096/36 = 113.78, which gives 114.
            int totaltime = (int)Math.Floor(4096 / (36.0 / interval) + 0.5);
            totalTimeTbx.Text = totaltime.ToString();
        }

        private void singnalUnitCombx_SelectedIndexChanged(object sender, EventArgs e)
        {
            int singnalUnit = CommonLib.Utility.GetCombBoxItemValue(singnalUnitCombx, singnalUnitCombx.Text);
            if (singnalUnit == 3)
            {
                amplitudeNumer1.Visible = true;
                amplitudeNumer2.Visible = false;
                // The splitter hides the current-mode radio panel for speed and widens it to hide
                // the speed panel for current, so only the matching radio pair is visible.
                splitContainer1.SplitterDistance = 0;
                ChangesignalaAplitudeLabText("(rpm)");
            }
            else
            {
                amplitudeNumer2.Visible = true;
                amplitudeNumer1.Visible = false;
                splitContainer1.SplitterDistance = splitContainer1.Width;
                ChangesignalaAplitudeLabText("(%)");
            }
        }
        private void ChangesignalaAplitudeLabText(string unit)
        {
            // The label text must contain '(': IndexOf returns -1 otherwise, and Substring then
            // throws ArgumentOutOfRangeException. Everything from the first '(' onward is
            // replaced.
            string temp = signalaAplitudeLab.Text.Substring(0, signalaAplitudeLab.Text.IndexOf('('));
            signalaAplitudeLab.Text = string.Format("{0}{1}", temp, unit);
        }
        #endregion
        private void MechanicalProConfigForm_Load(object sender, EventArgs e)
        {
            ReadHistoryConfig();
        }
        private void MechanicalProConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any result other than OK, including closing with the window button, resets the
            // shared config.
            if (DialogResult != DialogResult.OK)
            {
                m_config.Reset();
            }
            if (!ServoProject.SerialPortState)
            {
                return;
            }
            // Writes back the parameter values read on Load, so changes made on the drive during
            // the test (such as the P3-09/P3-10 zeroing) are undone.
            ServoComm.Write(_histortConfig);
            // Restores the P8-23 value that was read before the first enable, if there was one.
            if (_sampPercentSaved)
            {
                _p.Value = _beforeSampPercent;
                ServoComm.Write(_p);
            }
        }
        /// <summary>
        /// 启动伺服使能
        /// </summary>
        private void btnenable1_Click(object sender, EventArgs e)
        {           
            // The button toggles on the current servo state. While disabled, it validates,
            // configures and enables; while enabled, it unlocks the settings and resets the
            // config.
            if (!ServoProject.ServoState)
            {
                // Both amplitude controls are checked, including the hidden one.
                if (CommonLib.Utility.IsNullOrEmpty(stopFreqNumer, Lang.Tr("终止频率不能设置为空！"))
                    || CommonLib.Utility.IsNullOrEmpty(amplitudeNumer1, Lang.Tr("信号幅值不能设置为空！"))
                    || CommonLib.Utility.IsNullOrEmpty(amplitudeNumer2, Lang.Tr("信号幅值不能设置为空！")))
                {
                    return;
                }
                UIToData();
                ServoPara.NotifyManager.ChangeControlState.Blanking_Label(sender,e);                
                MechanicalProConfig.ClearData();
                //设置采数据点
                if (!_sampPercentSaved)
                {
                    ServoComm.Read(_p);
                    _beforeSampPercent = _p.Value;
                    _sampPercentSaved = true;
                }
                _p.Value = 100;
                ServoComm.Write(_p);
                if (ServoInformation.VersionAfter3730())
                {
                    List<ServoParaVal> list = new List<ServoParaVal>()
                    {
                        new ServoParaVal("P3-09",0),
                        new ServoParaVal("P3-10",0),
                    };
                    ServoComm.Write(list);
                }
                // The chirp signal is configured after the parameter writes and before enabling,
                // using the values UIToData just stored.
                m_config.PBChirpSinnalConfig();
                m_config.InitAndEnable();
                btnForward.Enabled = true;
                // The settings are locked while enabled, so the config cannot drift from what was
                // sent to the drive before the sweep.
                testConditionGb.Enabled = false;
                testModeGb.Enabled = false;                
            }
            else
            {
                testConditionGb.Enabled = true;
                testModeGb.Enabled = true;
                btnForward.Enabled = false;
                m_config.Reset();
            }
        }
        private void ProcessbarNotify(int value)
        {
            // Progress callback for StartSweepFreq. ProgressBar.Value throws
            // ArgumentOutOfRangeException for values outside the bar's Minimum..Maximum.
            pgb.Value = value;
        }
        private void ForwardDetermination()
        {
            m_config.StartSweepFreq(MechanicalProConfig.SamplingData, true, ProcessbarNotify);
        }
        /// <summary>
        /// 启动扫频测定
        /// </summary>
        private void btnForward_Click(object sender, EventArgs e)
        {
            // Requires a prior enable click, since that is what enables this button and fills
            // m_config.
            ServoPara.NotifyManager.ChangeControlState.Close_Timer(null, null);
            bool sucess = true;
            try
            {
                pgb.Value = 0;
                pgb.Visible = true;
                this.Cursor = Cursors.WaitCursor;
                ForwardDetermination();
                btnenable1.Enabled = true;
                RTMonitor.MonitorFlag = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                sucess = false;
                // The exception is rethrown after finally has run, so DialogResult becomes Cancel.
                // A modal form closes when DialogResult is set, which runs FormClosing and resets
                // the config.
                throw;
            }
            finally
            {                
                btnForward.Enabled = false;
                ServoPara.NotifyManager.ChangeControlState.Open_Timer(null, null);
                this.Cursor = Cursors.Arrow;               
                pgb.Visible = false;
                RTMonitor.MonitorFlag = true;
                // Setting DialogResult here ends a modally shown dialog after every sweep, whether
                // it succeeded or failed.
                this.DialogResult = sucess ? DialogResult.OK : DialogResult.Cancel;
            }
        }

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox testConditionGb;
        private TableLayoutPanel tableLayoutPanel2;
        private Label totalTimeLab;
        private Label signalUnitLab;
        private Label startFreqLab;
        private Label stopFreqLab;
        private Label signalaAplitudeLab;
        private Panel panel1;
        private NumericUpDown amplitudeNumer2;
        private NumericUpDown amplitudeNumer1;
        private NumericUpDown stopFreqNumer;
        private ComboBox singnalUnitCombx;
        private RadioButton currentOrder1Rbtn;
        private RadioButton speedOrder2Rbtn;
        private RadioButton currentOrder2Rbtn;
        private RadioButton speedOrder1Rbtn;
        private GroupBox testModeGb;
        private TableLayoutPanel tableLayoutPanel4;
        private SplitContainer splitContainer1;
        private TextBox totalTimeTbx;
        private TextBox startFreqTbx;
        private Label sampleIntrevalLbl;
        private ComboBox sampleIntrevalCombx;
        private ProgressBar pgb;
        private Panel panel4;
        private Button btnenable1;
        private PictureBox pictureBox1;
        private Button btnForward;
        private Timer timer1;
        private TableLayoutPanel tableLayoutPanel6;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel5;

        /// <summary>
        /// Disposes the container that owns timer1, which stops its ticks, before the base form
        /// disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, applies localized text and layout from the form's resources,
        /// and attaches the event handlers. The combo box handlers attached here are the ones that
        /// fire during InitAllControls. The radio buttons default to the first option of each pair,
        /// the amplitudes default to 30 and 100, and stopFreqNumer allows 10 to 2000 with a default
        /// of 1000.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MechanicalProConfigForm));
            this.splitContainer1 = new SplitContainer();
            this.currentOrder2Rbtn = new RadioButton();
            this.currentOrder1Rbtn = new RadioButton();
            this.speedOrder2Rbtn = new RadioButton();
            this.speedOrder1Rbtn = new RadioButton();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.panel4 = new Panel();
            this.pgb = new ProgressBar();
            this.pictureBox1 = new PictureBox();
            this.btnForward = new Button();
            this.btnenable1 = new Button();
            this.testConditionGb = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.totalTimeTbx = new TextBox();
            this.panel1 = new Panel();
            this.amplitudeNumer2 = new NumericUpDown();
            this.amplitudeNumer1 = new NumericUpDown();
            this.stopFreqNumer = new NumericUpDown();
            this.totalTimeLab = new Label();
            this.signalUnitLab = new Label();
            this.startFreqLab = new Label();
            this.stopFreqLab = new Label();
            this.signalaAplitudeLab = new Label();
            this.singnalUnitCombx = new ComboBox();
            this.startFreqTbx = new TextBox();
            this.sampleIntrevalLbl = new Label();
            this.sampleIntrevalCombx = new ComboBox();
            this.testModeGb = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.timer1 = new Timer(this.components);
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel4.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.testConditionGb.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.amplitudeNumer2)).BeginInit();
            ((ISupportInitialize)(this.amplitudeNumer1)).BeginInit();
            ((ISupportInitialize)(this.stopFreqNumer)).BeginInit();
            this.testModeGb.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.currentOrder2Rbtn);
            this.splitContainer1.Panel1.Controls.Add(this.currentOrder1Rbtn);
            this.splitContainer1.Panel2.Controls.Add(this.speedOrder2Rbtn);
            this.splitContainer1.Panel2.Controls.Add(this.speedOrder1Rbtn);
            // 
            // currentOrder2Rbtn
            // 
            resources.ApplyResources(this.currentOrder2Rbtn, "currentOrder2Rbtn");
            this.currentOrder2Rbtn.Name = "currentOrder2Rbtn";
            this.currentOrder2Rbtn.UseVisualStyleBackColor = true;
            // 
            // currentOrder1Rbtn
            // 
            resources.ApplyResources(this.currentOrder1Rbtn, "currentOrder1Rbtn");
            this.currentOrder1Rbtn.Checked = true;
            this.currentOrder1Rbtn.Name = "currentOrder1Rbtn";
            this.currentOrder1Rbtn.TabStop = true;
            this.currentOrder1Rbtn.UseVisualStyleBackColor = true;
            // 
            // speedOrder2Rbtn
            // 
            resources.ApplyResources(this.speedOrder2Rbtn, "speedOrder2Rbtn");
            this.speedOrder2Rbtn.Name = "speedOrder2Rbtn";
            this.speedOrder2Rbtn.UseVisualStyleBackColor = true;
            // 
            // speedOrder1Rbtn
            // 
            resources.ApplyResources(this.speedOrder1Rbtn, "speedOrder1Rbtn");
            this.speedOrder1Rbtn.Checked = true;
            this.speedOrder1Rbtn.Name = "speedOrder1Rbtn";
            this.speedOrder1Rbtn.TabStop = true;
            this.speedOrder1Rbtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel6.SetColumnSpan(this.tableLayoutPanel1, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.testConditionGb, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.testModeGb, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel6.SetRowSpan(this.tableLayoutPanel1, 2);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.panel4, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.pgb);
            this.panel4.Controls.Add(this.pictureBox1);
            this.panel4.Controls.Add(this.btnForward);
            this.panel4.Controls.Add(this.btnenable1);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // pgb
            // 
            resources.ApplyResources(this.pgb, "pgb");
            this.pgb.Name = "pgb";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Servo.Properties.Resources.rightArrow;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnForward
            // 
            resources.ApplyResources(this.btnForward, "btnForward");
            this.btnForward.Name = "btnForward";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new EventHandler(this.btnForward_Click);
            // 
            // btnenable1
            // 
            resources.ApplyResources(this.btnenable1, "btnenable1");
            this.btnenable1.Name = "btnenable1";
            this.btnenable1.UseVisualStyleBackColor = true;
            this.btnenable1.Click += new EventHandler(this.btnenable1_Click);
            // 
            // testConditionGb
            // 
            this.testConditionGb.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.testConditionGb, "testConditionGb");
            this.testConditionGb.Name = "testConditionGb";
            this.tableLayoutPanel1.SetRowSpan(this.testConditionGb, 2);
            this.testConditionGb.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.totalTimeTbx, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.stopFreqNumer, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.totalTimeLab, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.signalUnitLab, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.startFreqLab, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.stopFreqLab, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.signalaAplitudeLab, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.singnalUnitCombx, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.startFreqTbx, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.sampleIntrevalLbl, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.sampleIntrevalCombx, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // totalTimeTbx
            // 
            resources.ApplyResources(this.totalTimeTbx, "totalTimeTbx");
            this.totalTimeTbx.Name = "totalTimeTbx";
            this.totalTimeTbx.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.amplitudeNumer2);
            this.panel1.Controls.Add(this.amplitudeNumer1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // amplitudeNumer2
            // 
            resources.ApplyResources(this.amplitudeNumer2, "amplitudeNumer2");
            this.amplitudeNumer2.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.amplitudeNumer2.Name = "amplitudeNumer2";
            this.amplitudeNumer2.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // amplitudeNumer1
            // 
            resources.ApplyResources(this.amplitudeNumer1, "amplitudeNumer1");
            this.amplitudeNumer1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.amplitudeNumer1.Name = "amplitudeNumer1";
            this.amplitudeNumer1.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // stopFreqNumer
            // 
            resources.ApplyResources(this.stopFreqNumer, "stopFreqNumer");
            this.stopFreqNumer.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.stopFreqNumer.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.stopFreqNumer.Name = "stopFreqNumer";
            this.stopFreqNumer.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // totalTimeLab
            // 
            resources.ApplyResources(this.totalTimeLab, "totalTimeLab");
            this.totalTimeLab.Name = "totalTimeLab";
            // 
            // signalUnitLab
            // 
            resources.ApplyResources(this.signalUnitLab, "signalUnitLab");
            this.signalUnitLab.Name = "signalUnitLab";
            // 
            // startFreqLab
            // 
            resources.ApplyResources(this.startFreqLab, "startFreqLab");
            this.startFreqLab.Name = "startFreqLab";
            // 
            // stopFreqLab
            // 
            resources.ApplyResources(this.stopFreqLab, "stopFreqLab");
            this.stopFreqLab.Name = "stopFreqLab";
            // 
            // signalaAplitudeLab
            // 
            resources.ApplyResources(this.signalaAplitudeLab, "signalaAplitudeLab");
            this.signalaAplitudeLab.Name = "signalaAplitudeLab";
            // 
            // singnalUnitCombx
            // 
            resources.ApplyResources(this.singnalUnitCombx, "singnalUnitCombx");
            this.singnalUnitCombx.DropDownStyle = ComboBoxStyle.DropDownList;
            this.singnalUnitCombx.FormattingEnabled = true;
            this.singnalUnitCombx.Name = "singnalUnitCombx";
            this.singnalUnitCombx.SelectedIndexChanged += new EventHandler(this.singnalUnitCombx_SelectedIndexChanged);
            // 
            // startFreqTbx
            // 
            resources.ApplyResources(this.startFreqTbx, "startFreqTbx");
            this.startFreqTbx.Name = "startFreqTbx";
            this.startFreqTbx.ReadOnly = true;
            // 
            // sampleIntrevalLbl
            // 
            resources.ApplyResources(this.sampleIntrevalLbl, "sampleIntrevalLbl");
            this.sampleIntrevalLbl.Name = "sampleIntrevalLbl";
            // 
            // sampleIntrevalCombx
            // 
            resources.ApplyResources(this.sampleIntrevalCombx, "sampleIntrevalCombx");
            this.sampleIntrevalCombx.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sampleIntrevalCombx.FormattingEnabled = true;
            this.sampleIntrevalCombx.Name = "sampleIntrevalCombx";
            this.sampleIntrevalCombx.SelectedIndexChanged += new EventHandler(this.sampleIntrevalCombx_SelectedIndexChanged);
            // 
            // testModeGb
            // 
            this.testModeGb.Controls.Add(this.splitContainer1);
            this.testModeGb.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.testModeGb, "testModeGb");
            this.testModeGb.Name = "testModeGb";
            this.testModeGb.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // MechanicalProConfigForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel6);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MechanicalProConfigForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.MechanicalProConfigForm_FormClosing);
            this.Load += new EventHandler(this.MechanicalProConfigForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.testConditionGb.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.amplitudeNumer2)).EndInit();
            ((ISupportInitialize)(this.amplitudeNumer1)).EndInit();
            ((ISupportInitialize)(this.stopFreqNumer)).EndInit();
            this.testModeGb.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
