namespace Servo.ParameterConfiguration
{
    partial class ComBoxTreeView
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmbModeSelect = new System.Windows.Forms.ComboBox();
            this.tView = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.cmbModeSelect, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tView, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(150, 150);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // cmbModeSelect
            // 
            this.cmbModeSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbModeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModeSelect.FormattingEnabled = true;
            this.cmbModeSelect.Location = new System.Drawing.Point(3, 3);
            this.cmbModeSelect.Name = "cmbModeSelect";
            this.cmbModeSelect.Size = new System.Drawing.Size(144, 20);
            this.cmbModeSelect.TabIndex = 0;
            this.cmbModeSelect.SelectedIndexChanged += new System.EventHandler(this.cmbModelSelect_SelectedIndexChanged);
            // 
            // tView
            // 
            this.tView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tView.Location = new System.Drawing.Point(3, 29);
            this.tView.Name = "tView";
            this.tView.Size = new System.Drawing.Size(144, 118);
            this.tView.TabIndex = 1;
            this.tView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // ComBoxTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ComBoxTreeView";
            this.Load += new System.EventHandler(this.ComBoxTreeView_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox cmbModeSelect;
        private System.Windows.Forms.TreeView tView;
    }
}
