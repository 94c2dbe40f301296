namespace Servo.QuickAdjusting
{
    partial class StrokeConfigurationForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrokeConfigurationForm));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.Motormovement = new System.Windows.Forms.Panel();
            this.currentPosTbx = new System.Windows.Forms.TextBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.btnReverse = new System.Windows.Forms.Button();
            this.btnForward = new System.Windows.Forms.Button();
            this.forwardgroupBox = new System.Windows.Forms.GroupBox();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.forwardLimitBtn = new System.Windows.Forms.Button();
            this.forwardLimitTbx = new System.Windows.Forms.TextBox();
            this.reversegroupBox = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.reverseLimitBtn = new System.Windows.Forms.Button();
            this.reverseLimitTbx = new System.Windows.Forms.TextBox();
            this.enablegroupBox = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnEnable = new System.Windows.Forms.Button();
            this.speedTbx = new System.Windows.Forms.NumericUpDown();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.CyclesgroupBox = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.Circlenumeric = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.DirectiongroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button2 = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.Revradio = new System.Windows.Forms.RadioButton();
            this.Freradio = new System.Windows.Forms.RadioButton();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.Motormovement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.forwardgroupBox.SuspendLayout();
            this.panel12.SuspendLayout();
            this.reversegroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.enablegroupBox.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speedTbx)).BeginInit();
            this.tabPage6.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.CyclesgroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Circlenumeric)).BeginInit();
            this.DirectiongroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tabControl2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tabControl2
            // 
            resources.ApplyResources(this.tabControl2, "tabControl2");
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl2.Multiline = true;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl2_DrawItem);
            this.tabControl2.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl2_Selected);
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
            this.currentPosTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.currentPosTbx, "currentPosTbx");
            this.currentPosTbx.Name = "currentPosTbx";
            this.currentPosTbx.ReadOnly = true;
            this.currentPosTbx.ShortcutsEnabled = false;
            // 
            // trackBar1
            // 
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Cursor = System.Windows.Forms.Cursors.Default;
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Value = 50;
            // 
            // btnReverse
            // 
            resources.ApplyResources(this.btnReverse, "btnReverse");
            this.btnReverse.Name = "btnReverse";
            this.btnReverse.UseVisualStyleBackColor = true;
            this.btnReverse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnReverse_MouseDown);
            this.btnReverse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseUp);
            // 
            // btnForward
            // 
            resources.ApplyResources(this.btnForward, "btnForward");
            this.btnForward.Name = "btnForward";
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseDown);
            this.btnForward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseUp);
            // 
            // forwardgroupBox
            // 
            this.forwardgroupBox.Controls.Add(this.panel12);
            resources.ApplyResources(this.forwardgroupBox, "forwardgroupBox");
            this.forwardgroupBox.Name = "forwardgroupBox";
            this.forwardgroupBox.TabStop = false;
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.label3);
            this.panel12.Controls.Add(this.forwardLimitBtn);
            this.panel12.Controls.Add(this.forwardLimitTbx);
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // forwardLimitBtn
            // 
            resources.ApplyResources(this.forwardLimitBtn, "forwardLimitBtn");
            this.forwardLimitBtn.Name = "forwardLimitBtn";
            this.forwardLimitBtn.UseVisualStyleBackColor = true;
            this.forwardLimitBtn.Click += new System.EventHandler(this.forwardLimitBtn_Click);
            // 
            // forwardLimitTbx
            // 
            this.forwardLimitTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.forwardLimitTbx, "forwardLimitTbx");
            this.forwardLimitTbx.Name = "forwardLimitTbx";
            this.forwardLimitTbx.ReadOnly = true;
            this.forwardLimitTbx.ShortcutsEnabled = false;
            // 
            // reversegroupBox
            // 
            this.reversegroupBox.Controls.Add(this.panel1);
            resources.ApplyResources(this.reversegroupBox, "reversegroupBox");
            this.reversegroupBox.Name = "reversegroupBox";
            this.reversegroupBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.reverseLimitBtn);
            this.panel1.Controls.Add(this.reverseLimitTbx);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // reverseLimitBtn
            // 
            resources.ApplyResources(this.reverseLimitBtn, "reverseLimitBtn");
            this.reverseLimitBtn.Name = "reverseLimitBtn";
            this.reverseLimitBtn.UseVisualStyleBackColor = true;
            this.reverseLimitBtn.Click += new System.EventHandler(this.reverseLimitBtn_Click);
            // 
            // reverseLimitTbx
            // 
            this.reverseLimitTbx.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.reverseLimitTbx, "reverseLimitTbx");
            this.reverseLimitTbx.Name = "reverseLimitTbx";
            this.reverseLimitTbx.ReadOnly = true;
            this.reverseLimitTbx.ShortcutsEnabled = false;
            // 
            // enablegroupBox
            // 
            this.enablegroupBox.Controls.Add(this.panel6);
            resources.ApplyResources(this.enablegroupBox, "enablegroupBox");
            this.enablegroupBox.Name = "enablegroupBox";
            this.enablegroupBox.TabStop = false;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.label1);
            this.panel6.Controls.Add(this.btnEnable);
            this.panel6.Controls.Add(this.speedTbx);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnEnable
            // 
            resources.ApplyResources(this.btnEnable, "btnEnable");
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.UseVisualStyleBackColor = true;
            this.btnEnable.Click += new System.EventHandler(this.srvOnBtn_Click);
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
            this.DirectiongroupBox.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.DirectiongroupBox, "DirectiongroupBox");
            this.DirectiongroupBox.Name = "DirectiongroupBox";
            this.DirectiongroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.button2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel3
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.label13);
            this.panel3.Controls.Add(this.Revradio);
            this.panel3.Controls.Add(this.Freradio);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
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
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // StrokeConfigurationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "StrokeConfigurationForm";
            this.Load += new System.EventHandler(this.StrokeConfigurationForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.Motormovement.ResumeLayout(false);
            this.Motormovement.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.forwardgroupBox.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel12.PerformLayout();
            this.reversegroupBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.enablegroupBox.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.speedTbx)).EndInit();
            this.tabPage6.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.CyclesgroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Circlenumeric)).EndInit();
            this.DirectiongroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Panel Motormovement;
        private System.Windows.Forms.TextBox currentPosTbx;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Button btnReverse;
        private System.Windows.Forms.Button btnForward;
        private System.Windows.Forms.GroupBox forwardgroupBox;
        private System.Windows.Forms.GroupBox reversegroupBox;
        private System.Windows.Forms.GroupBox enablegroupBox;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.GroupBox CyclesgroupBox;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.NumericUpDown Circlenumeric;
        private System.Windows.Forms.GroupBox DirectiongroupBox;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.RadioButton Revradio;
        private System.Windows.Forms.RadioButton Freradio;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button forwardLimitBtn;
        private System.Windows.Forms.TextBox forwardLimitTbx;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button reverseLimitBtn;
        private System.Windows.Forms.TextBox reverseLimitTbx;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnEnable;
        private System.Windows.Forms.NumericUpDown speedTbx;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Label label11;
    }
}
