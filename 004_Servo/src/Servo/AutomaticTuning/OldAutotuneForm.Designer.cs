namespace Servo.AutomaticTuning
{
    partial class OldAutotuneForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OldAutotuneForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.speedTbx = new System.Windows.Forms.NumericUpDown();
            this.srvOnBtn = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.reverseLimitTbx = new System.Windows.Forms.TextBox();
            this.reverseLimitBtn = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.returnAccSpeedTbx = new System.Windows.Forms.NumericUpDown();
            this.panel13 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.returnSpeedTbx = new System.Windows.Forms.NumericUpDown();
            this.returnBtn = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.forwardLimitTbx = new System.Windows.Forms.TextBox();
            this.forwardLimitBtn = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.currentPosTbx = new System.Windows.Forms.TextBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.Inertiamodel1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.initialInertiaTbx = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            this.Inertiamodel2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbInertiaModel = new System.Windows.Forms.ComboBox();
            this.numerUDInertia = new System.Windows.Forms.NumericUpDown();
            this.btnInertiaModel = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.rigidityLevelComb = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tuneModeComb = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.setModeComb = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.updatedParaDG = new System.Windows.Forms.DataGridView();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusRegDG = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel11 = new System.Windows.Forms.Panel();
            this.startBtn = new System.Windows.Forms.Button();
            this.defaultCbx = new System.Windows.Forms.CheckBox();
            this.stopBtn = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.timer4 = new System.Windows.Forms.Timer(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewNumericUpDownColumn1 = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speedTbx)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.panel14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnAccSpeedTbx)).BeginInit();
            this.panel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnSpeedTbx)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.Inertiamodel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.initialInertiaTbx)).BeginInit();
            this.Inertiamodel2.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numerUDInertia)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updatedParaDG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusRegDG)).BeginInit();
            this.panel11.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.TabIndexChanged += new System.EventHandler(this.tabControl1_TabIndexChanged);
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControl1_KeyDown);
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
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            this.srvOnBtn.Click += new System.EventHandler(this.srvOnBtn_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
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
            this.reverseLimitTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.reverseLimitTbx, "reverseLimitTbx");
            this.reverseLimitTbx.Name = "reverseLimitTbx";
            this.reverseLimitTbx.ReadOnly = true;
            // 
            // reverseLimitBtn
            // 
            resources.ApplyResources(this.reverseLimitBtn, "reverseLimitBtn");
            this.reverseLimitBtn.Name = "reverseLimitBtn";
            this.reverseLimitBtn.UseVisualStyleBackColor = true;
            this.reverseLimitBtn.Click += new System.EventHandler(this.reverseLimitBtn_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.panel14, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.panel13, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.returnBtn, 0, 2);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // panel14
            // 
            this.panel14.Controls.Add(this.label12);
            this.panel14.Controls.Add(this.returnAccSpeedTbx);
            resources.ApplyResources(this.panel14, "panel14");
            this.panel14.Name = "panel14";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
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
            this.returnBtn.Click += new System.EventHandler(this.returnBtn_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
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
            this.forwardLimitTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.forwardLimitTbx, "forwardLimitTbx");
            this.forwardLimitTbx.Name = "forwardLimitTbx";
            this.forwardLimitTbx.ReadOnly = true;
            // 
            // forwardLimitBtn
            // 
            resources.ApplyResources(this.forwardLimitBtn, "forwardLimitBtn");
            this.forwardLimitBtn.Name = "forwardLimitBtn";
            this.forwardLimitBtn.UseVisualStyleBackColor = true;
            this.forwardLimitBtn.Click += new System.EventHandler(this.forwardLimitBtn_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.currentPosTbx);
            this.panel2.Controls.Add(this.trackBar1);
            this.panel2.Controls.Add(this.button4);
            this.panel2.Controls.Add(this.button5);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // currentPosTbx
            // 
            this.currentPosTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.currentPosTbx, "currentPosTbx");
            this.currentPosTbx.Name = "currentPosTbx";
            this.currentPosTbx.ReadOnly = true;
            // 
            // trackBar1
            // 
            this.trackBar1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Maximum = 2147483647;
            this.trackBar1.Minimum = -2147483647;
            this.trackBar1.Name = "trackBar1";
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button4_MouseDown);
            this.button4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button5_MouseUp);
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button5_MouseDown);
            this.button5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button5_MouseUp);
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
            this.tableLayoutPanel10.Controls.Add(this.groupBox5, 0, 3);
            this.tableLayoutPanel10.Controls.Add(this.groupBox6, 0, 0);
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
            this.tableLayoutPanel11.Controls.Add(this.Inertiamodel1, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.Inertiamodel2, 1, 0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // Inertiamodel1
            // 
            this.Inertiamodel1.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.Inertiamodel1, "Inertiamodel1");
            this.Inertiamodel1.Name = "Inertiamodel1";
            this.Inertiamodel1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.initialInertiaTbx, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.button1, 1, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // initialInertiaTbx
            // 
            resources.ApplyResources(this.initialInertiaTbx, "initialInertiaTbx");
            this.initialInertiaTbx.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.initialInertiaTbx.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.initialInertiaTbx.Name = "initialInertiaTbx";
            this.initialInertiaTbx.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Inertiamodel2
            // 
            this.Inertiamodel2.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.Inertiamodel2, "Inertiamodel2");
            this.Inertiamodel2.Name = "Inertiamodel2";
            this.Inertiamodel2.TabStop = false;
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.cmbInertiaModel, 0, 2);
            this.tableLayoutPanel8.Controls.Add(this.numerUDInertia, 0, 4);
            this.tableLayoutPanel8.Controls.Add(this.btnInertiaModel, 1, 5);
            this.tableLayoutPanel8.Controls.Add(this.label6, 0, 3);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbInertiaModel
            // 
            this.tableLayoutPanel8.SetColumnSpan(this.cmbInertiaModel, 2);
            resources.ApplyResources(this.cmbInertiaModel, "cmbInertiaModel");
            this.cmbInertiaModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInertiaModel.FormattingEnabled = true;
            this.cmbInertiaModel.Name = "cmbInertiaModel";
            this.cmbInertiaModel.SelectedIndexChanged += new System.EventHandler(this.cmbInertiaModel_SelectedIndexChanged);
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
            // btnInertiaModel
            // 
            resources.ApplyResources(this.btnInertiaModel, "btnInertiaModel");
            this.btnInertiaModel.Name = "btnInertiaModel";
            this.btnInertiaModel.UseVisualStyleBackColor = true;
            this.btnInertiaModel.Click += new System.EventHandler(this.btnInertiaModel_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox6
            // 
            this.tableLayoutPanel10.SetColumnSpan(this.groupBox6, 2);
            this.groupBox6.Controls.Add(this.tableLayoutPanel9);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.tableLayoutPanel10.SetRowSpan(this.groupBox6, 3);
            this.groupBox6.TabStop = false;
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.panel5, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.panel4, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // panel5
            // 
            this.tableLayoutPanel9.SetColumnSpan(this.panel5, 2);
            this.panel5.Controls.Add(this.rigidityLevelComb);
            this.panel5.Controls.Add(this.label10);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // rigidityLevelComb
            // 
            this.rigidityLevelComb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rigidityLevelComb.FormattingEnabled = true;
            resources.ApplyResources(this.rigidityLevelComb, "rigidityLevelComb");
            this.rigidityLevelComb.Name = "rigidityLevelComb";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // panel4
            // 
            this.tableLayoutPanel9.SetColumnSpan(this.panel4, 2);
            this.panel4.Controls.Add(this.tuneModeComb);
            this.panel4.Controls.Add(this.label9);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // tuneModeComb
            // 
            this.tuneModeComb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tuneModeComb.FormattingEnabled = true;
            resources.ApplyResources(this.tuneModeComb, "tuneModeComb");
            this.tuneModeComb.Name = "tuneModeComb";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // panel3
            // 
            this.tableLayoutPanel9.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.setModeComb);
            this.panel3.Controls.Add(this.label8);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // setModeComb
            // 
            this.setModeComb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.setModeComb.FormattingEnabled = true;
            resources.ApplyResources(this.setModeComb, "setModeComb");
            this.setModeComb.Name = "setModeComb";
            this.setModeComb.SelectedIndexChanged += new System.EventHandler(this.setModeComb_SelectedIndexChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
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
            this.updatedParaDG.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.updatedParaDG.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column3,
            this.Column4});
            this.tableLayoutPanel3.SetColumnSpan(this.updatedParaDG, 2);
            resources.ApplyResources(this.updatedParaDG, "updatedParaDG");
            this.updatedParaDG.Name = "updatedParaDG";
            this.updatedParaDG.RowHeadersVisible = false;
            this.updatedParaDG.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.updatedParaDG.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.updatedParaDG.RowTemplate.Height = 23;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // statusRegDG
            // 
            this.statusRegDG.AllowUserToAddRows = false;
            this.statusRegDG.AllowUserToDeleteRows = false;
            this.statusRegDG.AllowUserToResizeColumns = false;
            this.statusRegDG.AllowUserToResizeRows = false;
            this.statusRegDG.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.statusRegDG.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.tableLayoutPanel3.SetColumnSpan(this.statusRegDG, 2);
            resources.ApplyResources(this.statusRegDG, "statusRegDG");
            this.statusRegDG.Name = "statusRegDG";
            this.statusRegDG.RowHeadersVisible = false;
            this.statusRegDG.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.statusRegDG.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.statusRegDG.RowTemplate.Height = 23;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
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
            this.startBtn.Click += new System.EventHandler(this.startBtn_Click);
            // 
            // defaultCbx
            // 
            resources.ApplyResources(this.defaultCbx, "defaultCbx");
            this.defaultCbx.Checked = true;
            this.defaultCbx.CheckState = System.Windows.Forms.CheckState.Checked;
            this.defaultCbx.Name = "defaultCbx";
            this.defaultCbx.UseVisualStyleBackColor = true;
            // 
            // stopBtn
            // 
            resources.ApplyResources(this.stopBtn, "stopBtn");
            this.stopBtn.Name = "stopBtn";
            this.stopBtn.UseVisualStyleBackColor = true;
            this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 200;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // timer3
            // 
            this.timer3.Interval = 10;
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // timer4
            // 
            this.timer4.Tick += new System.EventHandler(this.timer4_Tick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewNumericUpDownColumn1
            // 
            this.dataGridViewNumericUpDownColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewNumericUpDownColumn1, "dataGridViewNumericUpDownColumn1");
            this.dataGridViewNumericUpDownColumn1.Name = "dataGridViewNumericUpDownColumn1";
            this.dataGridViewNumericUpDownColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // OldAutotuneForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OldAutotuneForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OldAutotuneForm_FormClosing);
            this.Load += new System.EventHandler(this.AutotuneForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.speedTbx)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.returnAccSpeedTbx)).EndInit();
            this.panel13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.returnSpeedTbx)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel12.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.Inertiamodel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.initialInertiaTbx)).EndInit();
            this.Inertiamodel2.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numerUDInertia)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.updatedParaDG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusRegDG)).EndInit();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox reverseLimitTbx;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button forwardLimitBtn;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.DataGridView updatedParaDG;
        private System.Windows.Forms.DataGridView statusRegDG;
        private System.Windows.Forms.Button startBtn;
        private System.Windows.Forms.Button stopBtn;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.CheckBox defaultCbx;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.NumericUpDown speedTbx;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox forwardLimitTbx;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.NumericUpDown returnSpeedTbx;
        private System.Windows.Forms.NumericUpDown returnAccSpeedTbx;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox currentPosTbx;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.GroupBox Inertiamodel1;
        private System.Windows.Forms.GroupBox Inertiamodel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown initialInertiaTbx;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbInertiaModel;
        private System.Windows.Forms.NumericUpDown numerUDInertia;
        private System.Windows.Forms.Button btnInertiaModel;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn dataGridViewNumericUpDownColumn1;
        private System.Windows.Forms.Button srvOnBtn;
        private System.Windows.Forms.Button reverseLimitBtn;
        private System.Windows.Forms.Button returnBtn;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.ComboBox rigidityLevelComb;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ComboBox tuneModeComb;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox setModeComb;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.Timer timer4;
    }
}
