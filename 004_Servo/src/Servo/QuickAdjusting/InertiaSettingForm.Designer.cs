namespace Servo.QuickAdjusting
{
    partial class InertiaSettingForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InertiaSettingForm));
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnInertiaModel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbInertiaModel = new System.Windows.Forms.ComboBox();
            this.highSpeedtext = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.highSpeedlab = new System.Windows.Forms.Label();
            this.numerUDInertia = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numerUDInertia)).BeginInit();
            this.tableLayoutPanel11.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.tableLayoutPanel1);
            this.groupBox5.Controls.Add(this.tableLayoutPanel11);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.btnInertiaModel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmbInertiaModel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.highSpeedtext, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.highSpeedlab, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.numerUDInertia, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // btnInertiaModel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.btnInertiaModel, 2);
            resources.ApplyResources(this.btnInertiaModel, "btnInertiaModel");
            this.btnInertiaModel.Name = "btnInertiaModel";
            this.btnInertiaModel.UseVisualStyleBackColor = true;
            this.btnInertiaModel.Click += new System.EventHandler(this.btnInertiaModel_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbInertiaModel
            // 
            resources.ApplyResources(this.cmbInertiaModel, "cmbInertiaModel");
            this.cmbInertiaModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInertiaModel.FormattingEnabled = true;
            this.cmbInertiaModel.Name = "cmbInertiaModel";
            this.cmbInertiaModel.SelectedIndexChanged += new System.EventHandler(this.cmbInertiaModel_SelectedIndexChanged);
            // 
            // highSpeedtext
            // 
            resources.ApplyResources(this.highSpeedtext, "highSpeedtext");
            this.highSpeedtext.Name = "highSpeedtext";
            this.highSpeedtext.ShortcutsEnabled = false;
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
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // InertiaSettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox5);
            this.Name = "InertiaSettingForm";
            this.Load += new System.EventHandler(this.InertiaSettingForm_Load);
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numerUDInertia)).EndInit();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown numerUDInertia;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbInertiaModel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox highSpeedtext;
        private System.Windows.Forms.Label highSpeedlab;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnInertiaModel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    }
}
