namespace Servo
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDriverCom = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripParameterSet = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.曲线采集ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.实时观测ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripAdjust = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripQuickAdjust = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripGainAdjust = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMechanicalProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripTestRun = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMonitor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripAlarm = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.文件FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.新建工程ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打开工程ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.保存工程SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关闭CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.退出XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.工具TToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.齿轮比换算ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.计算器CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.信捷的帮助PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.版本信息VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.版本切换ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.显示DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.参数PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.波形曲线WToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.试运行DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.警报AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.监视器MToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.增益调整TToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.适合增益GToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.频率特性FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labStatus = new System.Windows.Forms.Label();
            this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.statusStrip2 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
            this.processbar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel7 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.menuStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDriverCom,
            this.toolStripSeparator1,
            this.toolStripParameterSet,
            this.toolStripSeparator4,
            this.toolStripDropDownButton1,
            this.toolStripSeparator5,
            this.toolStripAdjust,
            this.toolStripSeparator6,
            this.toolStripMechanicalProperties,
            this.toolStripSeparator7,
            this.toolStripButton1,
            this.toolStripSeparator8,
            this.toolStripTestRun,
            this.toolStripSeparator9,
            this.toolStripMonitor,
            this.toolStripSeparator10,
            this.toolStripAlarm,
            this.toolStripSeparator2});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripDriverCom
            // 
            resources.ApplyResources(this.toolStripDriverCom, "toolStripDriverCom");
            this.toolStripDriverCom.Name = "toolStripDriverCom";
            this.toolStripDriverCom.Click += new System.EventHandler(this.toolStripDriverCom_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripParameterSet
            // 
            resources.ApplyResources(this.toolStripParameterSet, "toolStripParameterSet");
            this.toolStripParameterSet.Name = "toolStripParameterSet";
            this.toolStripParameterSet.Click += new System.EventHandler(this.toolStripParameterSet_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.曲线采集ToolStripMenuItem,
            this.实时观测ToolStripMenuItem});
            resources.ApplyResources(this.toolStripDropDownButton1, "toolStripDropDownButton1");
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.ShowDropDownArrow = false;
            // 
            // 曲线采集ToolStripMenuItem
            // 
            this.曲线采集ToolStripMenuItem.Name = "曲线采集ToolStripMenuItem";
            resources.ApplyResources(this.曲线采集ToolStripMenuItem, "曲线采集ToolStripMenuItem");
            this.曲线采集ToolStripMenuItem.Click += new System.EventHandler(this.曲线采集ToolStripMenuItem_Click);
            // 
            // 实时观测ToolStripMenuItem
            // 
            this.实时观测ToolStripMenuItem.Name = "实时观测ToolStripMenuItem";
            resources.ApplyResources(this.实时观测ToolStripMenuItem, "实时观测ToolStripMenuItem");
            this.实时观测ToolStripMenuItem.Click += new System.EventHandler(this.实时观测ToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripAdjust
            // 
            this.toolStripAdjust.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripQuickAdjust,
            this.toolStripGainAdjust});
            resources.ApplyResources(this.toolStripAdjust, "toolStripAdjust");
            this.toolStripAdjust.Image = global::Servo.Properties.Resources.自整定;
            this.toolStripAdjust.Name = "toolStripAdjust";
            this.toolStripAdjust.ShowDropDownArrow = false;
            // 
            // toolStripQuickAdjust
            // 
            this.toolStripQuickAdjust.Name = "toolStripQuickAdjust";
            resources.ApplyResources(this.toolStripQuickAdjust, "toolStripQuickAdjust");
            this.toolStripQuickAdjust.Click += new System.EventHandler(this.toolStripQuickAdjusting_Click);
            // 
            // toolStripGainAdjust
            // 
            this.toolStripGainAdjust.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripGainAdjust.Name = "toolStripGainAdjust";
            resources.ApplyResources(this.toolStripGainAdjust, "toolStripGainAdjust");
            this.toolStripGainAdjust.Click += new System.EventHandler(this.toolStripAutoTuring_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripMechanicalProperties
            // 
            resources.ApplyResources(this.toolStripMechanicalProperties, "toolStripMechanicalProperties");
            this.toolStripMechanicalProperties.Name = "toolStripMechanicalProperties";
            this.toolStripMechanicalProperties.Click += new System.EventHandler(this.toolStripMechanicalProperties_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // toolStripButton1
            // 
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // toolStripTestRun
            // 
            resources.ApplyResources(this.toolStripTestRun, "toolStripTestRun");
            this.toolStripTestRun.Name = "toolStripTestRun";
            this.toolStripTestRun.Click += new System.EventHandler(this.toolStripTestRun_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // toolStripMonitor
            // 
            resources.ApplyResources(this.toolStripMonitor, "toolStripMonitor");
            this.toolStripMonitor.Name = "toolStripMonitor";
            this.toolStripMonitor.Click += new System.EventHandler(this.toolStripMonitor_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // toolStripAlarm
            // 
            resources.ApplyResources(this.toolStripAlarm, "toolStripAlarm");
            this.toolStripAlarm.Name = "toolStripAlarm";
            this.toolStripAlarm.Click += new System.EventHandler(this.toolStripAlarm_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件FToolStripMenuItem,
            this.工具TToolStripMenuItem,
            this.HelpToolStripMenuItem,
            this.显示DToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // 文件FToolStripMenuItem
            // 
            this.文件FToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.新建工程ToolStripMenuItem,
            this.打开工程ToolStripMenuItem,
            this.保存工程SToolStripMenuItem,
            this.关闭CToolStripMenuItem,
            this.toolStripSeparator3,
            this.退出XToolStripMenuItem});
            this.文件FToolStripMenuItem.Name = "文件FToolStripMenuItem";
            resources.ApplyResources(this.文件FToolStripMenuItem, "文件FToolStripMenuItem");
            // 
            // 新建工程ToolStripMenuItem
            // 
            this.新建工程ToolStripMenuItem.Name = "新建工程ToolStripMenuItem";
            resources.ApplyResources(this.新建工程ToolStripMenuItem, "新建工程ToolStripMenuItem");
            this.新建工程ToolStripMenuItem.Click += new System.EventHandler(this.新建工程ToolStripMenuItem_Click);
            // 
            // 打开工程ToolStripMenuItem
            // 
            this.打开工程ToolStripMenuItem.Name = "打开工程ToolStripMenuItem";
            resources.ApplyResources(this.打开工程ToolStripMenuItem, "打开工程ToolStripMenuItem");
            this.打开工程ToolStripMenuItem.Click += new System.EventHandler(this.打开工程ToolStripMenuItem_Click);
            // 
            // 保存工程SToolStripMenuItem
            // 
            this.保存工程SToolStripMenuItem.Name = "保存工程SToolStripMenuItem";
            resources.ApplyResources(this.保存工程SToolStripMenuItem, "保存工程SToolStripMenuItem");
            this.保存工程SToolStripMenuItem.Click += new System.EventHandler(this.保存工程SToolStripMenuItem_Click);
            // 
            // 关闭CToolStripMenuItem
            // 
            this.关闭CToolStripMenuItem.Name = "关闭CToolStripMenuItem";
            resources.ApplyResources(this.关闭CToolStripMenuItem, "关闭CToolStripMenuItem");
            this.关闭CToolStripMenuItem.Click += new System.EventHandler(this.关闭CToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // 退出XToolStripMenuItem
            // 
            this.退出XToolStripMenuItem.Name = "退出XToolStripMenuItem";
            resources.ApplyResources(this.退出XToolStripMenuItem, "退出XToolStripMenuItem");
            this.退出XToolStripMenuItem.Click += new System.EventHandler(this.退出XToolStripMenuItem_Click);
            // 
            // 工具TToolStripMenuItem
            // 
            this.工具TToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.齿轮比换算ToolStripMenuItem,
            this.计算器CToolStripMenuItem});
            this.工具TToolStripMenuItem.Name = "工具TToolStripMenuItem";
            resources.ApplyResources(this.工具TToolStripMenuItem, "工具TToolStripMenuItem");
            // 
            // 齿轮比换算ToolStripMenuItem
            // 
            this.齿轮比换算ToolStripMenuItem.Name = "齿轮比换算ToolStripMenuItem";
            resources.ApplyResources(this.齿轮比换算ToolStripMenuItem, "齿轮比换算ToolStripMenuItem");
            this.齿轮比换算ToolStripMenuItem.Click += new System.EventHandler(this.齿轮比换算ToolStripMenuItem_Click);
            // 
            // 计算器CToolStripMenuItem
            // 
            this.计算器CToolStripMenuItem.Name = "计算器CToolStripMenuItem";
            resources.ApplyResources(this.计算器CToolStripMenuItem, "计算器CToolStripMenuItem");
            this.计算器CToolStripMenuItem.Click += new System.EventHandler(this.计算器CToolStripMenuItem_Click);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.信捷的帮助PToolStripMenuItem,
            this.版本信息VToolStripMenuItem,
            this.版本切换ToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            resources.ApplyResources(this.HelpToolStripMenuItem, "HelpToolStripMenuItem");
            // 
            // 信捷的帮助PToolStripMenuItem
            // 
            this.信捷的帮助PToolStripMenuItem.Name = "信捷的帮助PToolStripMenuItem";
            resources.ApplyResources(this.信捷的帮助PToolStripMenuItem, "信捷的帮助PToolStripMenuItem");
            this.信捷的帮助PToolStripMenuItem.Click += new System.EventHandler(this.信捷的帮助PToolStripMenuItem_Click);
            // 
            // 版本信息VToolStripMenuItem
            // 
            this.版本信息VToolStripMenuItem.Name = "版本信息VToolStripMenuItem";
            resources.ApplyResources(this.版本信息VToolStripMenuItem, "版本信息VToolStripMenuItem");
            this.版本信息VToolStripMenuItem.Click += new System.EventHandler(this.版本信息VToolStripMenuItem_Click);
            // 
            // 版本切换ToolStripMenuItem
            // 
            this.版本切换ToolStripMenuItem.Name = "版本切换ToolStripMenuItem";
            resources.ApplyResources(this.版本切换ToolStripMenuItem, "版本切换ToolStripMenuItem");
            this.版本切换ToolStripMenuItem.Click += new System.EventHandler(this.检查更新ToolStripMenuItem_Click);
            // 
            // 显示DToolStripMenuItem
            // 
            this.显示DToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.参数PToolStripMenuItem,
            this.波形曲线WToolStripMenuItem,
            this.试运行DToolStripMenuItem,
            this.警报AToolStripMenuItem,
            this.监视器MToolStripMenuItem,
            this.增益调整TToolStripMenuItem,
            this.适合增益GToolStripMenuItem,
            this.频率特性FToolStripMenuItem});
            resources.ApplyResources(this.显示DToolStripMenuItem, "显示DToolStripMenuItem");
            this.显示DToolStripMenuItem.Name = "显示DToolStripMenuItem";
            // 
            // 参数PToolStripMenuItem
            // 
            this.参数PToolStripMenuItem.Name = "参数PToolStripMenuItem";
            resources.ApplyResources(this.参数PToolStripMenuItem, "参数PToolStripMenuItem");
            // 
            // 波形曲线WToolStripMenuItem
            // 
            this.波形曲线WToolStripMenuItem.Name = "波形曲线WToolStripMenuItem";
            resources.ApplyResources(this.波形曲线WToolStripMenuItem, "波形曲线WToolStripMenuItem");
            // 
            // 试运行DToolStripMenuItem
            // 
            this.试运行DToolStripMenuItem.Name = "试运行DToolStripMenuItem";
            resources.ApplyResources(this.试运行DToolStripMenuItem, "试运行DToolStripMenuItem");
            // 
            // 警报AToolStripMenuItem
            // 
            resources.ApplyResources(this.警报AToolStripMenuItem, "警报AToolStripMenuItem");
            this.警报AToolStripMenuItem.Name = "警报AToolStripMenuItem";
            // 
            // 监视器MToolStripMenuItem
            // 
            resources.ApplyResources(this.监视器MToolStripMenuItem, "监视器MToolStripMenuItem");
            this.监视器MToolStripMenuItem.Name = "监视器MToolStripMenuItem";
            // 
            // 增益调整TToolStripMenuItem
            // 
            resources.ApplyResources(this.增益调整TToolStripMenuItem, "增益调整TToolStripMenuItem");
            this.增益调整TToolStripMenuItem.Name = "增益调整TToolStripMenuItem";
            // 
            // 适合增益GToolStripMenuItem
            // 
            resources.ApplyResources(this.适合增益GToolStripMenuItem, "适合增益GToolStripMenuItem");
            this.适合增益GToolStripMenuItem.Name = "适合增益GToolStripMenuItem";
            // 
            // 频率特性FToolStripMenuItem
            // 
            resources.ApplyResources(this.频率特性FToolStripMenuItem, "频率特性FToolStripMenuItem");
            this.频率特性FToolStripMenuItem.Name = "频率特性FToolStripMenuItem";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labStatus);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.tableLayoutPanel1.SetRowSpan(this.panel1, 2);
            this.panel1.MouseEnter += new System.EventHandler(this.TimeOutScroll);
            this.panel1.MouseLeave += new System.EventHandler(this.RestartScroll);
            // 
            // labStatus
            // 
            resources.ApplyResources(this.labStatus, "labStatus");
            this.labStatus.ForeColor = System.Drawing.Color.Red;
            this.labStatus.Name = "labStatus";
            this.labStatus.MouseEnter += new System.EventHandler(this.TimeOutScroll);
            this.labStatus.MouseLeave += new System.EventHandler(this.RestartScroll);
            // 
            // dockPanel1
            // 
            this.dockPanel1.ActiveAutoHideContent = null;
            this.dockPanel1.DefaultFloatWindowSize = new System.Drawing.Size(351, 326);
            resources.ApplyResources(this.dockPanel1, "dockPanel1");
            this.dockPanel1.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanel1.DockBottomPortion = 0.3D;
            this.dockPanel1.DockLeftPortion = 0.3D;
            this.dockPanel1.DockRightPortion = 0.3D;
            this.dockPanel1.DockTopPortion = 0.09D;
            this.dockPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dockPanel1.Name = "dockPanel1";
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.InactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.InactiveCaptionText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanel1.Theme = new WeifenLuo.WinFormsUI.Docking.VS2005Theme(dockPanelSkin1);
            // 
            // statusStrip2
            // 
            this.statusStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel5,
            this.toolStripStatusLabel6,
            this.processbar,
            this.toolStripStatusLabel7});
            resources.ApplyResources(this.statusStrip2, "statusStrip2");
            this.statusStrip2.Name = "statusStrip2";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.DoubleClickEnabled = true;
            this.toolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(20, 3, 20, 2);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.DoubleClick += new System.EventHandler(this.toolStripStatusLabel1_DoubleClick);
            this.toolStripStatusLabel1.MouseLeave += new System.EventHandler(this.toolStripStatusLabel1_MouseLeave);
            this.toolStripStatusLabel1.MouseHover += new System.EventHandler(this.toolStripStatusLabel1_MouseHover);
            // 
            // toolStripStatusLabel2
            // 
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            this.toolStripStatusLabel2.DoubleClickEnabled = true;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.DoubleClick += new System.EventHandler(this.toolStripStatusLabel2_DoubleClick);
            this.toolStripStatusLabel2.MouseLeave += new System.EventHandler(this.toolStripStatusLabel2_MouseLeave);
            this.toolStripStatusLabel2.MouseHover += new System.EventHandler(this.toolStripStatusLabel2_MouseHover);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            resources.ApplyResources(this.toolStripStatusLabel3, "toolStripStatusLabel3");
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            resources.ApplyResources(this.toolStripStatusLabel4, "toolStripStatusLabel4");
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            resources.ApplyResources(this.toolStripStatusLabel5, "toolStripStatusLabel5");
            // 
            // toolStripStatusLabel6
            // 
            this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
            resources.ApplyResources(this.toolStripStatusLabel6, "toolStripStatusLabel6");
            this.toolStripStatusLabel6.Spring = true;
            // 
            // processbar
            // 
            this.processbar.Name = "processbar";
            resources.ApplyResources(this.processbar, "processbar");
            // 
            // toolStripStatusLabel7
            // 
            this.toolStripStatusLabel7.Name = "toolStripStatusLabel7";
            resources.ApplyResources(this.toolStripStatusLabel7, "toolStripStatusLabel7");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip2);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.IsMdiContainer = true;
            this.Name = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.statusStrip2.ResumeLayout(false);
            this.statusStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripDriverCom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripParameterSet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem 曲线采集ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 实时观测ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripMechanicalProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton toolStripTestRun;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton toolStripMonitor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton toolStripAlarm;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 文件FToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 新建工程ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打开工程ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 保存工程SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关闭CToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem 退出XToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 工具TToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 计算器CToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 信捷的帮助PToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 版本信息VToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 版本切换ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 显示DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 参数PToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 波形曲线WToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 试运行DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 警报AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 监视器MToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 增益调整TToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 适合增益GToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 频率特性FToolStripMenuItem;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labStatus;
        private System.Windows.Forms.ToolStripMenuItem 齿轮比换算ToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripAdjust;
        private System.Windows.Forms.ToolStripMenuItem toolStripQuickAdjust;
        private System.Windows.Forms.ToolStripMenuItem toolStripGainAdjust;
        private System.Windows.Forms.StatusStrip statusStrip2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripProgressBar processbar;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel7;
    }
}
