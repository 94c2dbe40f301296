namespace Servo.WaveformCurve.RealtimeMonitor
{
    partial class Real_TimeMonitor
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Real_TimeMonitor));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.zedGraphControl1 = new ZedGraphControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.channelOne = new System.Windows.Forms.ComboBox();
            this.channel1color = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.channel2color = new System.Windows.Forms.Button();
            this.channelTwo = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.channel3color = new System.Windows.Forms.Button();
            this.channelThree = new System.Windows.Forms.ComboBox();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.channel4color = new System.Windows.Forms.Button();
            this.channelFour = new System.Windows.Forms.ComboBox();
            this.comboBox4 = new System.Windows.Forms.ComboBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.nudSampleFre = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nudSampleTime = new System.Windows.Forms.NumericUpDown();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnEnable = new System.Windows.Forms.Button();
            this.StartBtn = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolOpen = new System.Windows.Forms.ToolStripButton();
            this.toolClose = new System.Windows.Forms.ToolStripButton();
            this.toolStop = new System.Windows.Forms.ToolStripButton();
            this.toolRecord = new System.Windows.Forms.ToolStripButton();
            this.toolFilePath = new System.Windows.Forms.ToolStripLabel();
            this.timeDraw = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripFilePath = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleFre)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleTime)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel2);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.zedGraphControl1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // zedGraphControl1
            // 
            resources.ApplyResources(this.zedGraphControl1, "zedGraphControl1");
            this.tableLayoutPanel1.SetColumnSpan(this.zedGraphControl1, 2);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.tableLayoutPanel1.SetRowSpan(this.zedGraphControl1, 4);
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.ResetScale += new System.EventHandler(this.zedGraphControl1_ResetScale);
            this.zedGraphControl1.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseUpEvent);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.groupBox3, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupBox4, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.groupBox5, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.groupBox6, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.groupBox7, 0, 8);
            this.tableLayoutPanel3.Controls.Add(this.groupBox2, 0, 9);
            this.tableLayoutPanel3.Controls.Add(this.panel2, 0, 10);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // groupBox3
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox3, 3);
            this.groupBox3.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.tableLayoutPanel3.SetRowSpan(this.groupBox3, 2);
            this.groupBox3.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.checkBox1, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.channelOne, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.channel1color, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.comboBox1, 2, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // channelOne
            // 
            this.tableLayoutPanel4.SetColumnSpan(this.channelOne, 4);
            resources.ApplyResources(this.channelOne, "channelOne");
            this.channelOne.FormattingEnabled = true;
            this.channelOne.Name = "channelOne";
            this.channelOne.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.channel_KeyPress);
            this.channelOne.Leave += new System.EventHandler(this.channel_Leave);
            // 
            // channel1color
            // 
            this.channel1color.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.channel1color, "channel1color");
            this.channel1color.Name = "channel1color";
            this.channel1color.UseVisualStyleBackColor = false;
            this.channel1color.Click += new System.EventHandler(this.channelcolor_Click);
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.displayAxis_SelectedIndexChange);
            // 
            // groupBox4
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox4, 3);
            this.groupBox4.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.tableLayoutPanel3.SetRowSpan(this.groupBox4, 2);
            this.groupBox4.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.checkBox2, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.channel2color, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.channelTwo, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.comboBox2, 2, 1);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // checkBox2
            // 
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // channel2color
            // 
            this.channel2color.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.channel2color, "channel2color");
            this.channel2color.Name = "channel2color";
            this.channel2color.UseVisualStyleBackColor = false;
            this.channel2color.Click += new System.EventHandler(this.channelcolor_Click);
            // 
            // channelTwo
            // 
            this.tableLayoutPanel6.SetColumnSpan(this.channelTwo, 4);
            resources.ApplyResources(this.channelTwo, "channelTwo");
            this.channelTwo.FormattingEnabled = true;
            this.channelTwo.Name = "channelTwo";
            this.channelTwo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.channel_KeyPress);
            this.channelTwo.Leave += new System.EventHandler(this.channel_Leave);
            // 
            // comboBox2
            // 
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.displayAxis_SelectedIndexChange);
            // 
            // groupBox5
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox5, 3);
            this.groupBox5.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.tableLayoutPanel3.SetRowSpan(this.groupBox5, 2);
            this.groupBox5.TabStop = false;
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.checkBox3, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.channel3color, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.channelThree, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.comboBox3, 2, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // checkBox3
            // 
            this.checkBox3.Checked = true;
            this.checkBox3.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox3, "checkBox3");
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // channel3color
            // 
            this.channel3color.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.channel3color, "channel3color");
            this.channel3color.Name = "channel3color";
            this.channel3color.UseVisualStyleBackColor = false;
            this.channel3color.Click += new System.EventHandler(this.channelcolor_Click);
            // 
            // channelThree
            // 
            this.tableLayoutPanel7.SetColumnSpan(this.channelThree, 4);
            resources.ApplyResources(this.channelThree, "channelThree");
            this.channelThree.FormattingEnabled = true;
            this.channelThree.Name = "channelThree";
            this.channelThree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.channel_KeyPress);
            this.channelThree.Leave += new System.EventHandler(this.channel_Leave);
            // 
            // comboBox3
            // 
            resources.ApplyResources(this.comboBox3, "comboBox3");
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.displayAxis_SelectedIndexChange);
            // 
            // groupBox6
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox6, 3);
            this.groupBox6.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.tableLayoutPanel3.SetRowSpan(this.groupBox6, 2);
            this.groupBox6.TabStop = false;
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.checkBox4, 1, 1);
            this.tableLayoutPanel8.Controls.Add(this.channel4color, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.channelFour, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.comboBox4, 2, 1);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // checkBox4
            // 
            this.checkBox4.Checked = true;
            this.checkBox4.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBox4, "checkBox4");
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // channel4color
            // 
            this.channel4color.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.channel4color, "channel4color");
            this.channel4color.Name = "channel4color";
            this.channel4color.UseVisualStyleBackColor = false;
            this.channel4color.Click += new System.EventHandler(this.channelcolor_Click);
            // 
            // channelFour
            // 
            this.tableLayoutPanel8.SetColumnSpan(this.channelFour, 4);
            resources.ApplyResources(this.channelFour, "channelFour");
            this.channelFour.FormattingEnabled = true;
            this.channelFour.Name = "channelFour";
            this.channelFour.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.channel_KeyPress);
            this.channelFour.Leave += new System.EventHandler(this.channel_Leave);
            // 
            // comboBox4
            // 
            resources.ApplyResources(this.comboBox4, "comboBox4");
            this.comboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox4.FormattingEnabled = true;
            this.comboBox4.Name = "comboBox4";
            this.comboBox4.SelectedIndexChanged += new System.EventHandler(this.displayAxis_SelectedIndexChange);
            // 
            // groupBox7
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox7, 3);
            this.groupBox7.Controls.Add(this.nudSampleFre);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // nudSampleFre
            // 
            resources.ApplyResources(this.nudSampleFre, "nudSampleFre");
            this.nudSampleFre.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nudSampleFre.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            this.nudSampleFre.Name = "nudSampleFre";
            this.nudSampleFre.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // groupBox2
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.groupBox2, 3);
            this.groupBox2.Controls.Add(this.nudSampleTime);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // nudSampleTime
            // 
            resources.ApplyResources(this.nudSampleTime, "nudSampleTime");
            this.nudSampleTime.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nudSampleTime.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            this.nudSampleTime.Name = "nudSampleTime";
            this.nudSampleTime.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // panel2
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel2, 3);
            this.panel2.Controls.Add(this.btnEnable);
            this.panel2.Controls.Add(this.StartBtn);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnEnable
            // 
            resources.ApplyResources(this.btnEnable, "btnEnable");
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.UseVisualStyleBackColor = true;
            this.btnEnable.Click += new System.EventHandler(this.btnEnable_Click);
            // 
            // StartBtn
            // 
            resources.ApplyResources(this.StartBtn, "StartBtn");
            this.StartBtn.Name = "StartBtn";
            this.StartBtn.UseVisualStyleBackColor = true;
            this.StartBtn.Click += new System.EventHandler(this.StartBtn_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOpen,
            this.toolClose,
            this.toolStop,
            this.toolRecord,
            this.toolFilePath});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolOpen
            // 
            resources.ApplyResources(this.toolOpen, "toolOpen");
            this.toolOpen.Name = "toolOpen";
            this.toolOpen.Click += new System.EventHandler(this.toolOpen_Click);
            // 
            // toolClose
            // 
            resources.ApplyResources(this.toolClose, "toolClose");
            this.toolClose.Name = "toolClose";
            this.toolClose.Click += new System.EventHandler(this.toolClose_Click);
            // 
            // toolStop
            // 
            resources.ApplyResources(this.toolStop, "toolStop");
            this.toolStop.Name = "toolStop";
            this.toolStop.Click += new System.EventHandler(this.toolStop_Click);
            // 
            // toolRecord
            // 
            resources.ApplyResources(this.toolRecord, "toolRecord");
            this.toolRecord.Name = "toolRecord";
            this.toolRecord.Click += new System.EventHandler(this.toolRecord_Click);
            // 
            // toolFilePath
            // 
            this.toolFilePath.Name = "toolFilePath";
            resources.ApplyResources(this.toolFilePath, "toolFilePath");
            // 
            // timeDraw
            // 
            this.timeDraw.Interval = 10;
            this.timeDraw.Tick += new System.EventHandler(this.timeDraw_Tick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer2
            // 
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFilePath,
            this.toolStripTime});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripFilePath
            // 
            this.toolStripFilePath.Name = "toolStripFilePath";
            resources.ApplyResources(this.toolStripFilePath, "toolStripFilePath");
            // 
            // toolStripTime
            // 
            this.toolStripTime.Name = "toolStripTime";
            resources.ApplyResources(this.toolStripTime, "toolStripTime");
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "PLayer_back.ico");
            this.imageList1.Images.SetKeyName(1, "player_pause.ico");
            this.imageList1.Images.SetKeyName(2, "player_playt.ico");
            this.imageList1.Images.SetKeyName(3, "PLayer_STop.ico");
            // 
            // timer3
            // 
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // Real_TimeMonitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Real_TimeMonitor";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Real_TimeMonitor_FormClosed);
            this.Load += new System.EventHandler(this.Real_TimeMonitor_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleFre)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleTime)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ZedGraphControl zedGraphControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox channelOne;
        private System.Windows.Forms.Button channel1color;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Button channel2color;
        private System.Windows.Forms.ComboBox channelTwo;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Button channel3color;
        private System.Windows.Forms.ComboBox channelThree;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.Button channel4color;
        private System.Windows.Forms.ComboBox channelFour;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown nudSampleTime;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.NumericUpDown nudSampleFre;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolOpen;
        private System.Windows.Forms.ToolStripButton toolStop;
        private System.Windows.Forms.Timer timeDraw;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripButton toolRecord;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.ToolStripLabel toolFilePath;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripFilePath;
        private System.Windows.Forms.ToolStripButton toolClose;
        private System.Windows.Forms.ToolStripStatusLabel toolStripTime;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnEnable;
        private System.Windows.Forms.Button StartBtn;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.ComboBox comboBox4;
    }
}
