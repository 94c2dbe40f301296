namespace Servo.QuickAdjusting
{
    partial class InertiaIdentificationForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private StrokeConfigurationForm strokeConfiguration;
        private SafePositionReturnForm safePositionReturn;
        private InertiaSettingForm inertiaSetting;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer 支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.strokeConfiguration = new StrokeConfigurationForm();
            this.inertiaSetting = new InertiaSettingForm();
            this.safePositionReturn = new SafePositionReturnForm();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.strokeConfiguration, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.inertiaSetting, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.safePositionReturn, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 43.99038F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 56.00962F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(815, 412);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // strokeConfiguration
            // 
            this.strokeConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.strokeConfiguration.Location = new System.Drawing.Point(3, 3);
            this.strokeConfiguration.Name = "strokeConfiguration";
            this.tableLayoutPanel1.SetRowSpan(this.strokeConfiguration, 2);
            this.strokeConfiguration.Size = new System.Drawing.Size(401, 406);
            this.strokeConfiguration.TabIndex = 0;
            // 
            // inertiaSetting
            // 
            this.inertiaSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inertiaSetting.Location = new System.Drawing.Point(410, 184);
            this.inertiaSetting.Name = "inertiaSetting";
            this.inertiaSetting.Size = new System.Drawing.Size(402, 225);
            this.inertiaSetting.TabIndex = 2;
            // 
            // safePositionReturn
            // 
            this.safePositionReturn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.safePositionReturn.Location = new System.Drawing.Point(410, 3);
            this.safePositionReturn.Name = "safePositionReturn";
            this.safePositionReturn.Size = new System.Drawing.Size(402, 175);
            this.safePositionReturn.TabIndex = 1;
            // 
            // InertiaIdentificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "InertiaIdentificationForm";
            this.Size = new System.Drawing.Size(815, 412);
            this.Load += new System.EventHandler(this.InertiaIdentificationForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
