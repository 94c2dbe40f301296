/*
 * Computes servo electronic gear ratios for three mechanisms (ball screw, round table, belt and
 * pulley) from values entered in a Windows Forms dialog. Selecting a tree node calls one of the
 * Init methods, which relabel the inputs and reset their ranges and defaults. Any change to an
 * input clears the result grid. The calculate click first reduces the entered specification,
 * reduction ratio and command unit to a fraction with FractionalFormPulse. It then scales that
 * fraction by the encoder pulse count, reduces again with MaximumCommonDivisor, and
 * ConfigGroupVals turns the results into up to three rows that RefreshDg shows. The active
 * mechanism is read back from the text of lblSpec rather than from the tree.
 */
namespace Servo.Tool.ElectronicGearRatio
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using CommonLib;
    using DataGridViewEx.DataGridViewEx;
    using SFCModule.Utility;

    /// <summary>    电子齿轮比计算器
    ///              电子齿轮比，根据使用的机械分滚珠丝杠、圆台、带轮三种类型；
    ///              需要配置的数据包括：机械结构、丝杠节距、机械减速比、反馈脉冲分辨率。
    ///              具体计算参考：《电子齿轮比计算器》
    /// </summary>
    public class ElectronicGearRatio : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds one root node whose three children, in order, select the screw, round-table and
        /// belt-pulley setups by their index.
        /// </summary>
        private System.Windows.Forms.TreeView tvwMechStructure;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblSpec;
        private System.Windows.Forms.NumericUpDown nudSpecification;
        private System.Windows.Forms.Label lblSpecUnit;
        private System.Windows.Forms.Label lblReduRatio;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown nudDeceRatDen;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown nudDeceRatMol;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Encoder resolution choice; each item carries the value 0, 1 or 2 given in InitComboBox,
        /// which btnCalculation_Click maps to a pulse count.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbResolution;
        private System.Windows.Forms.NumericUpDown nudCommUnit;
        private System.Windows.Forms.Label lblCommUnit;
        private System.Windows.Forms.Button btnCalculation;
        /// <summary>
        /// Result grid whose columns are added as Column2, Column3, Column1, Column4, Column5,
        /// Column6. Index 0 is the row number, 1 the whole-number ratio, 2 and 3 the pair limited
        /// to 65535, and 4 and 5 the larger pair, hidden for item value 2.
        /// </summary>
        private global::DataGridViewEx.DataGridViewEx.DataGridViewEx DG;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;

        private readonly List<string> _serialName = new List<string> { "P0-11～P0-12", "P0-13", "P0-14", "P0-92～P0-93", "P0-94～P0-95" };

        public ElectronicGearRatio()
        {
            // InitializeComponent must run first, since InitControl fills the controls it creates.
            this.InitializeComponent();
            this.InitControl();
        }

        /// <summary>   树控件左键选取不同的机械结构给出不同的显示   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="sender">   事件参数. </param>
        /// <param name="e">        事件参数. </param>
        private void tvwMechStructure_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Ignores the root itself (no parent) and anything not under the first root, so only
            // the three mechanism children reach the switch.
            if (e.Node.Parent == null || e.Node.Parent.Index != 0)
            {
                return;
            }

            // The child index follows the order in which InitTreeView adds the nodes; reordering
            // them there changes which setup runs.
            switch (e.Node.Index)
            {
                case 0:
                    this.InitScrew();
                    break;
                case 1:
                    this.InitRoundTable();
                    break;
                case 2:
                    this.InitBeltPulley();
                    break;
                default:
                    break;
            }
        }

        /// <summary>   按键计算出不同编码脉冲下的电子齿轮比   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="sender">   事件参数. </param>
        /// <param name="e">        事件参数. </param>
        private void btnCalculation_Click(object sender, EventArgs e)
        {
            // These decimal-to-int casts stay in range because InitReduRatio and the Init methods
            // cap the controls at 2147483646.
            int specification = (int)this.nudSpecification.Value;
            double commUnit = (double)this.nudCommUnit.Value;
            int deceRatDen = (int)this.nudDeceRatDen.Value;
            int deceRatMol = (int)this.nudDeceRatMol.Value;

            int resolution = Utility.GetCombBoxItemValue(this.cmbResolution, this.cmbResolution.Text);
            // Item value 0 gives 2^17 = 131072 pulses, 1 gives 2^23 = 8388608, and any other value
            // 10000.
            double pulse = resolution == 0 ? Math.Pow(2, 17) : resolution == 1 ? Math.Pow(2, 23) : 10000;
            List<double> vals = new List<double>();

            // The belt-pulley case is detected by comparing lblSpec.Text with the same translated
            // string InitBeltPulley writes, so the two strings must stay identical.
            var diff = this.FractionalFormPulse(specification,
                                                       deceRatDen,
                                                       deceRatMol,
                                                       commUnit,
                                                        this.lblSpec.Text == Lang.Tr("滑轮直径："));

            // Multiplying by 1.0 forces floating division, keeping the fractional part that
            // ConfigGroupVals tests before adding the whole-number row.
            vals.Add(1.0 * diff[0] / diff[1]);

            // Reduces pulses times the denominator against the numerator. With the screw defaults,
            // diff = [6000, 1] and pulse = 131072, so the divisor is 16, giving unit1 = 8192 and
            // unit2 = 375.
            long commDivNum = this.MaximumCommonDivisor(new List<long> { (long)pulse * diff[1], diff[0] });
            double unit1 = (int)pulse * diff[1] / commDivNum;
            double unit2 = diff[0] / commDivNum;

            // If either part exceeds 65535, both entries are set to 0, which makes ConfigGroupVals
            // drop the second row through its greater-than-zero check.
            bool val = unit1 > 65535 || unit2 > 65535;
            vals.Add(val ? 0 : unit1);
            vals.Add(val ? 0 : unit2);

            // For item value 2 only three values are added, so ConfigGroupVals skips the third
            // row, matching the columns hidden in cmbResolution_SelectedIndexChanged.
            if (resolution != 2)
            {
                vals.Add(unit1);
                vals.Add(unit2);
            }

            List<List<double>> groupVals = this.ConfigGroupVals(vals);

            this.RefreshDg(groupVals);
        }

        /// <summary>   转换编码器脉冲数改变结果表中栏位的显示   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="sender">   事件参数. </param>
        /// <param name="e">        事件参数. </param>
        private void cmbResolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.DG.Rows.Clear();
            // Columns 4 and 5 show the third result row, which is never produced for item value 2.
            this.DG.Columns[4].Visible = Utility.GetCombBoxItemValue(this.cmbResolution, this.cmbResolution.Text) != 2;
            this.DG.Columns[5].Visible = Utility.GetCombBoxItemValue(this.cmbResolution, this.cmbResolution.Text) != 2;
        }

        /// <summary>   输入的值改变清除结果表的数据   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="sender">   事件参数. </param>
        /// <param name="e">        事件参数. </param>
        private void nud_ValueChanged(object sender, EventArgs e)
        {
            // Shared by the three numeric inputs so a shown result never disagrees with the
            // current inputs; value assignments in the Init methods trigger it too.
            this.DG.Rows.Clear();
        }

        /// <summary>   计算可约分的最大整数   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="num">  输入参数. </param>
        /// <returns>   返回约分的最大值. </returns>
        private long MaximumCommonDivisor(List<long> num)
        {
            long x = num[0];
            long y = num[1];
            long tmp;
            if (x < y)
            {
                tmp = x;
                x = y;
                y = tmp;
            }

            // Euclid's algorithm: each pass replaces the pair with the divisor and the remainder,
            // so m ends as the greatest common divisor (131072 and 6000 end at 16). When y is 0
            // the loop is skipped and m stays x.
            var m = x;
            for (var r = y; r != 0; r = tmp)
            {
                tmp = m % r;
                m = r;
            }

            // Returning at least 1 keeps the later divisions from dividing by zero when both
            // inputs are 0.
            return m < 1 ? 1 : m;
        }

        /// <summary>   分数化脉冲数   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="specification">    输入参数. </param>
        /// <param name="deceRatDen">       输入参数. </param>
        /// <param name="deceRatMol">       输入参数. </param>
        /// <param name="commUnit">         输入参数. </param>
        /// <param name="isBeltPulley">     输入参数. </param>
        /// <returns>   返回分数化后的两个子母列表. </returns>
        private List<long> FractionalFormPulse(int specification,
                                                      int deceRatDen,
                                                      int deceRatMol,
                                                      double commUnit,
                                                      bool isBeltPulley)
        {
            List<long> vals = new List<long>();
            // The long cast comes before the multiplications, so a specification near 2147483646
            // times 1000 does not overflow int.
            long val1 = (long)specification * 1000 * deceRatDen;
            // The value is rounded to the nearest whole thousandth after scaling, so 0.001 becomes
            // 1 and 0.1 becomes 100.
            long val2 = deceRatMol * (long)Math.Round(commUnit * 1000);
            if (isBeltPulley)
            {
                // Multiplies the diameter by 314/100, that is 3.14 kept as an integer fraction.
                // Defaults 100, nudDeceRatMol 2, nudDeceRatDen 1 and 0.02 give 31400000 and 4000.
                val1 *= 314;
                val2 *= 100;
            }

            vals.Add(val1);
            vals.Add(val2);
            // Dividing both parts by their common divisor leaves the fraction in lowest terms:
            // 31400000 and 4000 become [7850, 1], and the round-table defaults 360000 and 300
            // become [1200, 1].
            long num = this.MaximumCommonDivisor(vals);
            vals[0] = vals[0] / num;
            vals[1] = vals[1] / num;
            return vals;
        }

        /// <summary>   根据列表数据配置配置需要刷新结果表的数据组   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="vals"> Config.</param>
        /// <returns>   返回需要刷新结果表的数据组. </returns>
        private List<List<double>> ConfigGroupVals(List<double> vals)
        {
            List<List<double>> result = new List<List<double>>();
            // The first row is added only when the ratio is a positive whole number, shown as that
            // number over 1.
            if (Math.Abs(vals[0] - (int)vals[0]) <= 0 && vals[0] > 0)
            {
                result.Add(new List<double> { vals[0], 1.0, 1.0, 1.0, 1.0 });
            }

            // The second row needs both reduced parts in 1..65535; the zeros btnCalculation_Click
            // sets on overflow fail here.
            if (vals[1] <= 65535 && vals[2] <= 65535 && vals[1] > 0 && vals[2] > 0)
            {
                result.Add(new List<double> { 0, vals[1], vals[2], 1.0, 1.0 });
            }

            // The third row needs the two extra values, which are omitted for item value 2, and
            // both must lie between 1 and 655359999.
            if (vals.Count > 3 && vals[3] <= 655359999 && vals[4] <= 655359999 && vals[3] >= 1 && vals[4] >= 1)
            {
                result.Add(new List<double> { 0, 0, 0, vals[3], vals[4] });
            }

            // The list may be empty, in which case RefreshDg shows a message instead of rows.
            return result;
        }

        /// <summary>   初始化控件   </summary>
        private void InitControl()
        {
            this.InitTreeView();
            this.InitComboBox();
            this.InitReduRatio();
        }

        /// <summary>   初始化树控件   </summary>
        private void InitTreeView()
        {
            // Clearing first makes a repeated call rebuild a single root instead of adding
            // another.
            this.tvwMechStructure.Nodes.Clear();
            TreeNode treeNode = this.tvwMechStructure.Nodes.Add(Lang.Tr("机械结构"));
            // Redrawing is suspended while the children are added and expanded, until EndUpdate.
            this.tvwMechStructure.BeginUpdate();
            treeNode.Nodes.Clear();
            var objName = new List<TreeNode>
                              {
                                  new TreeNode(Lang.Tr("滚珠丝杠")),
                                  new TreeNode(Lang.Tr("圆台")),
                                  new TreeNode(Lang.Tr("皮带+滑轮"))
                              };
            treeNode.Nodes.AddRange(objName.ToArray());
            treeNode.ExpandAll();
            // Starts with the ball screw selected, matching the screw defaults InitializeComponent
            // gives nudSpecification and nudCommUnit.
            this.tvwMechStructure.SelectedNode = treeNode.Nodes[0];
            this.tvwMechStructure.EndUpdate();
        }

        /// <summary>   初始化组合框   </summary>
        private void InitComboBox()
        {
            // Item values 0, 1 and 2 are what btnCalculation_Click and
            // cmbResolution_SelectedIndexChanged compare against.
            var items = new List<ItemStruct>
                            {
                                new ItemStruct(Lang.Tr("17位"), 0),
                                new ItemStruct(Lang.Tr("23位"), 1),
                                new ItemStruct(Lang.Tr("2500线"), 2)
                            };

            Utility.InitCombox(this.cmbResolution, items);
            Utility.SetUIControl(this.cmbResolution, 0);
        }

        /// <summary>   刷新结果表中的数据   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="vals"> 需要刷新的数据. </param>
        private void RefreshDg(List<List<double>> vals)
        {
            this.DG.Rows.Clear();
            // An empty list means no representation passed the range checks, so the user is asked
            // to check the settings.
            if (vals.Count == 0)
            {
                Utility.ShowInfoMsg(Lang.Tr("请检查配置是否正确"));
                return;
            }

            // Adds all rows at once, then fills each one: column 0 gets a 1-based row number and
            // the other columns get values rounded to two decimals.
            this.DG.Rows.Add(vals.Count);
            for (var i = 0; i < vals.Count; i++)
            {
                this.DG[0, i].Value = i + 1;
                this.DG[1, i].Value = Math.Round(vals[i][0], 2);
                this.DG[2, i].Value = Math.Round(vals[i][1], 2);
                this.DG[3, i].Value = Math.Round(vals[i][2], 2);
                this.DG[4, i].Value = Math.Round(vals[i][3], 2);
                this.DG[5, i].Value = Math.Round(vals[i][4], 2);
            }
        }

        /// <summary>   初始化机械减速比窗体值的上下限   </summary>
        private void InitReduRatio()
        {
            // Keeps these values within int range so the casts in btnCalculation_Click cannot
            // overflow.
            this.nudDeceRatDen.Maximum = 2147483646;
            this.nudDeceRatMol.Maximum = 2147483646;
        }

        /// <summary>   初始化滚珠丝杠界面值   </summary>
        private void InitScrew()
        {
            // 更新界面参数
            this.lblSpec.Text = Lang.Tr("滚珠丝杠节距：");
            this.lblSpecUnit.Text = "mm";
            this.lblReduRatio.Text = Lang.Tr("机械减速比：");
            this.lblCommUnit.Text = "mm";

            // 配置界面设置
            this.nudCommUnit.Maximum = 100;
            this.nudCommUnit.Minimum = (decimal)0.001;
            this.nudCommUnit.Increment = (decimal)0.001;
            this.nudCommUnit.DecimalPlaces = 3;
            // The range is set before Value because NumericUpDown rejects a value outside
            // Minimum..Maximum. 0.001 mm becomes 1 after the thousandfold scaling in
            // FractionalFormPulse.
            this.nudCommUnit.Value = (decimal)0.001;
            // Restores the wide maximum that InitRoundTable lowers to 360, before the screw
            // default is assigned.
            this.nudSpecification.Maximum = 2147483646;

            // 默认参数值
            this.nudSpecification.Value = 6;
            // Each assignment that changes a value fires nud_ValueChanged, which clears the grid.
            this.nudDeceRatMol.Value = 1;
            this.nudDeceRatDen.Value = 1;
        }

        /// <summary>   初始化圆台的界面值   </summary>
        private void InitRoundTable()
        {
            // 更新界面参数
            this.lblSpec.Text = Lang.Tr("1 圈旋转角：");
            this.lblSpecUnit.Text = Lang.Tr("度");
            this.lblReduRatio.Text = Lang.Tr("减速比：");
            this.lblCommUnit.Text = Lang.Tr("度");

            // 配置界面设置
            this.nudCommUnit.Maximum = 360;
            this.nudCommUnit.Minimum = (decimal)0.1;
            this.nudCommUnit.Increment = (decimal)0.1;
            this.nudCommUnit.DecimalPlaces = 1;
            // 0.1 degree becomes 100 after the thousandfold scaling in FractionalFormPulse.
            this.nudCommUnit.Value = (decimal)0.1;
            // Lowering Maximum to 360 clamps any larger specification before the default of 360 is
            // assigned.
            this.nudSpecification.Maximum = 360;

            // 默认参数值
            this.nudSpecification.Value = 360;
            this.nudDeceRatMol.Value = 3;
            this.nudDeceRatDen.Value = 1;
        }

        /// <summary>   初始化皮带加滑轮的界面值   </summary>
        private void InitBeltPulley()
        {
            // 更新界面参数
            this.lblSpec.Text = Lang.Tr("滑轮直径：");
            // The lblSpec text set just above is what btnCalculation_Click compares to detect the
            // belt-pulley case.
            this.lblSpecUnit.Text = "mm";
            this.lblReduRatio.Text = Lang.Tr("减速比：");
            this.lblCommUnit.Text = "mm";

            // 配置界面设置
            this.nudCommUnit.Maximum = 100;
            this.nudCommUnit.Minimum = (decimal)0.01;
            this.nudCommUnit.Increment = (decimal)0.01;
            this.nudCommUnit.DecimalPlaces = 2;
            // 0.02 mm with two decimals becomes 20 after scaling by 1000.
            this.nudCommUnit.Value = (decimal)0.02;
            this.nudSpecification.Maximum = 2147483646;

            // 默认参数值
            this.nudSpecification.Value = 100;
            this.nudDeceRatMol.Value = 2;
            this.nudDeceRatDen.Value = 1;
        }

        /// <summary>   释放所使用的资源   </summary>
        /// -------------------------------------------------------------------------------------
        /// <param name="disposing">    是否释放托管资源. </param>
        protected override void Dispose(bool disposing)
        {
            // Releases components only on explicit disposal, then lets the base form free its
            // controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>   初始化窗体布局   </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElectronicGearRatio));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tvwMechStructure = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.DG = new global::DataGridViewEx.DataGridViewEx.DataGridViewEx();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSpec = new System.Windows.Forms.Label();
            this.nudSpecification = new System.Windows.Forms.NumericUpDown();
            this.lblSpecUnit = new System.Windows.Forms.Label();
            this.lblReduRatio = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.nudDeceRatDen = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.nudDeceRatMol = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbResolution = new System.Windows.Forms.ComboBox();
            this.nudCommUnit = new System.Windows.Forms.NumericUpDown();
            this.lblCommUnit = new System.Windows.Forms.Label();
            this.btnCalculation = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.DG).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudSpecification).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.nudDeceRatDen).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudDeceRatMol).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nudCommUnit).BeginInit();
            this.SuspendLayout();

            // tableLayoutPanel1
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tvwMechStructure, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            // tvwMechStructure
            resources.ApplyResources(this.tvwMechStructure, "tvwMechStructure");
            this.tvwMechStructure.Name = "tvwMechStructure";
            this.tvwMechStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwMechStructure_AfterSelect);

            // tableLayoutPanel2
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.DG, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblSpec, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.nudSpecification, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblSpecUnit, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblReduRatio, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.label7, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.cmbResolution, 2, 3);
            this.tableLayoutPanel2.Controls.Add(this.nudCommUnit, 2, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblCommUnit, 3, 4);
            this.tableLayoutPanel2.Controls.Add(this.btnCalculation, 2, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";

            // DG
            this.DG.AllowUserToAddRows = false;
            this.DG.AllowUserToResizeColumns = false;
            this.DG.AllowUserToResizeRows = false;
            this.DG.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DG.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Column2, this.Column3, this.Column1, this.Column4, this.Column5, this.Column6 });
            this.tableLayoutPanel2.SetColumnSpan(this.DG, 4);
            resources.ApplyResources(this.DG, "DG");
            this.DG.Name = "DG";
            this.DG.RowHeadersVisible = false;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.DG.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.DG.RowTemplate.Height = 23;

            // Column2
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // Column3
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // Column1
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // Column4
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // Column5
            resources.ApplyResources(this.Column5, "Column5");
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // Column6
            resources.ApplyResources(this.Column6, "Column6");
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // label1
            resources.ApplyResources(this.label1, "label1");
            this.tableLayoutPanel2.SetColumnSpan(this.label1, 3);
            this.label1.Name = "label1";

            // label3
            resources.ApplyResources(this.label3, "label3");
            this.tableLayoutPanel2.SetColumnSpan(this.label3, 2);
            this.label3.Name = "label3";

            // lblSpec
            resources.ApplyResources(this.lblSpec, "lblSpec");
            this.lblSpec.Name = "lblSpec";

            // nudSpecification
            resources.ApplyResources(this.nudSpecification, "nudSpecification");
            this.nudSpecification.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSpecification.Name = "nudSpecification";
            this.nudSpecification.Value = new decimal(new int[] { 6, 0, 0, 0 });
            this.nudSpecification.ValueChanged += new System.EventHandler(this.nud_ValueChanged);

            // lblSpecUnit
            resources.ApplyResources(this.lblSpecUnit, "lblSpecUnit");
            this.lblSpecUnit.Name = "lblSpecUnit";

            // lblReduRatio
            resources.ApplyResources(this.lblReduRatio, "lblReduRatio");
            this.lblReduRatio.Name = "lblReduRatio";

            // panel1
            this.tableLayoutPanel2.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.nudDeceRatDen);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.nudDeceRatMol);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";

            // nudDeceRatDen
            resources.ApplyResources(this.nudDeceRatDen, "nudDeceRatDen");
            this.nudDeceRatDen.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDeceRatDen.Name = "nudDeceRatDen";
            this.nudDeceRatDen.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDeceRatDen.ValueChanged += new System.EventHandler(this.nud_ValueChanged);

            // label6
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";

            // nudDeceRatMol
            resources.ApplyResources(this.nudDeceRatMol, "nudDeceRatMol");
            this.nudDeceRatMol.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDeceRatMol.Name = "nudDeceRatMol";
            this.nudDeceRatMol.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDeceRatMol.ValueChanged += new System.EventHandler(this.nud_ValueChanged);

            // label7
            resources.ApplyResources(this.label7, "label7");
            this.tableLayoutPanel2.SetColumnSpan(this.label7, 2);
            this.label7.Name = "label7";

            // cmbResolution
            resources.ApplyResources(this.cmbResolution, "cmbResolution");
            this.cmbResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbResolution.FormattingEnabled = true;
            this.cmbResolution.Name = "cmbResolution";
            this.cmbResolution.SelectedIndexChanged += new System.EventHandler(this.cmbResolution_SelectedIndexChanged);

            // nudCommUnit
            this.nudCommUnit.DecimalPlaces = 3;
            resources.ApplyResources(this.nudCommUnit, "nudCommUnit");
            this.nudCommUnit.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            this.nudCommUnit.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.nudCommUnit.Name = "nudCommUnit";
            this.nudCommUnit.Value = new decimal(new int[] { 1, 0, 0, 196608 });
            this.nudCommUnit.ValueChanged += new System.EventHandler(this.nud_ValueChanged);

            // lblCommUnit
            resources.ApplyResources(this.lblCommUnit, "lblCommUnit");
            this.lblCommUnit.Name = "lblCommUnit";

            // btnCalculation
            this.tableLayoutPanel2.SetColumnSpan(this.btnCalculation, 2);
            resources.ApplyResources(this.btnCalculation, "btnCalculation");
            this.btnCalculation.Name = "btnCalculation";
            this.btnCalculation.UseVisualStyleBackColor = true;
            this.btnCalculation.Click += new System.EventHandler(this.btnCalculation_Click);

            // ElectronicGearRatio
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ElectronicGearRatio";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.DG).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudSpecification).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.nudDeceRatDen).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudDeceRatMol).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nudCommUnit).EndInit();
            this.ResumeLayout(false);
        }
    }
}
