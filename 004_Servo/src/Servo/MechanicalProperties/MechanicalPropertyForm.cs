/*
 * Dockable window that shows a measured frequency response as a gain chart and a phase chart, and
 * writes notch filter settings to a servo drive. Sampled data sits in the static
 * MechanicalProConfig.SamplingData. It can come from a measurement run in MechanicalProConfigForm,
 * from an .svp XML file, or from ServoSaveData when the window is built. Each load runs the
 * config's processing and then smoothNumer_ValueChanged, which mean-filters the samples and
 * redraws both charts through DrawChart and AdjustYxisScale. With the cursor box checked, a left
 * click on either chart draws a vertical line on both and fills the frequency, gain and phase
 * boxes via AchieveVals and ShowVal. The notch group reads and writes paired switch and frequency
 * parameters over ServoComm, picked by the combo box index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;
using Servo.ServoPara;
using Servo.ServoAndMotorInfo;
using WeifenLuo.WinFormsUI.Docking;
using ZedGraph;

namespace Servo.MechanicalProperties {
    public class MechanicalPropertyForm : DockContent {
        /// <summary>
        /// Single shared window; the getter builds a new form when none exists or the last one was
        /// disposed, so closing the window never leaves a dead instance behind.
        /// </summary>
        private static MechanicalPropertyForm m_instance;
        public static MechanicalPropertyForm Instance {
            get {
                if (m_instance == null || m_instance.IsDisposed) {
                    m_instance = new MechanicalPropertyForm();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Measurement configuration handed to MechanicalProConfigForm; its SaveDataProcess and
        /// DataProcess work on the static SamplingData, so that data must be assigned before they
        /// run.
        /// </summary>
        private MechanicalProConfig _mConfig = new MechanicalProConfig();
        /// <summary>
        /// Range of the selected notch frequency parameter, looked up in
        /// cbxNotchfilter_SelectedIndexChanged; btnWrite_Click checks input against its Min and
        /// Max, so before any selection it holds the bounds of a freshly built item.
        /// </summary>
        private RealParaItem _r = new RealParaItem();
        /// <summary>
        /// Switch parameters of the five notches, parallel to _notchFilterFre: the combo item value
        /// 0 to 4 picks the same position in both lists.
        /// </summary>
        private readonly List<string> _notchFilter = new List<string> { "P2-69.0", "P2-69.1", "P2-69.3", "P2-70.0", "P2-70.1" };
        private readonly List<string> _notchFilterFre = new List<string> { "P2-71", "P2-74", "P2-77", "P2-80", "P2-83" };
        /// <summary>
        /// Cursor points in pixels: entry 0 is on the gain chart and entry 1 on the phase chart,
        /// matching the {gain, phase} order passed to ShowVal. The list is rebuilt empty on each
        /// accepted click.
        /// </summary>
        private List<PointF> _mouseClick = new List<PointF>();

        /// <summary>
        /// Set on every mouse-up; z_ResetScale uses it to know which chart to rescale, so a reset
        /// relies on a mouse-up having come first.
        /// </summary>
        private ZedGraphControl _zed; //记录出发事件对应的zedgrar控件

        private IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem 打开文件ToolStripMenuItem;
        private ToolStripMenuItem 保存文件ToolStripMenuItem;
        private ToolStripMenuItem 测定ToolStripMenuItem;
        private TableLayoutPanel tableLayoutPanel1;
        private NumericUpDown smoothNumer;
        private SplitContainer splitContainer4;
        private TableLayoutPanel tableLayoutPanel3;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel2;
        private CheckBox checkBox1;
        private ZedGraphControl gain;
        private ZedGraphControl phase;
        private SplitContainer splitContainer2;
        private TableLayoutPanel tableLayoutPanel4;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel5;
        private TextBox textBox1;
        private System.Windows.Forms.Label label4;
        private TextBox phasetbx;
        private System.Windows.Forms.Label label3;
        private GroupBox groupBox4;
        private TableLayoutPanel tableLayoutPanel6;
        private TextBox gaintbx;
        private System.Windows.Forms.Label label2;
        private TextBox freqtbx;
        private System.Windows.Forms.Label label1;
        private GroupBox groupBox5;
        private Button btnWrite;
        private TextBox txtFreq;
        private System.Windows.Forms.Label label5;
        private Button btnErase;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label label6;
        private TableLayoutPanel tableLayoutPanel7;
        private Panel panel1;
        private ComboBox cbxNotchfilter;
        private System.Windows.Forms.Label label7;

        /// <summary>
        /// The click handlers are hooked after InitializeComponent creates the charts. UpdateUi
        /// runs last so that restored data is drawn on charts that are already set up.
        /// </summary>
        public MechanicalPropertyForm() {
            InitializeComponent();
            InitAllControls();
            gain.MouseClick += gain_MouseClick;
            phase.MouseClick += phase_MouseClick;
            UpdateUi();
        }
        /// <summary>
        /// 初始化所有控件
        /// </summary>
        private void InitAllControls() {
            // Both charts get the same fonts, menu handling, mouse-up and reset handlers and a
            // fixed plot area.
            Initzedgraph(gain);
            Initzedgraph(phase);
        }

        /// <summary>
        /// 初始化zedgraph
        /// </summary>
        private void Initzedgraph(ZedGraphControl z) {
            var pane = z.GraphPane;
            pane.Title.IsVisible = false;
            pane.XAxis.Title.IsVisible = false;
            pane.YAxis.Title.IsVisible = false;
            pane.YAxis.Scale.FontSpec.Size = 17;
            pane.XAxis.Scale.FontSpec.Size = 17;
            pane.XAxis.Title.FontSpec.Size = 17;
            pane.Legend.FontSpec.Size = 17;
            // The context menu handler renames or hides ZedGraph's built-in menu items each time
            // the menu is built.
            z.ContextMenuBuilder += zed_ContextMenuBuilder;
            z.MouseUpEvent += z_MouseUpEvent;       // 记录触发事件的zedgraphcontrol
            z.ResetScale += z_ResetScale;           //重置事件

            //固定图表绘图区域
            RectangleF r = new RectangleF(z.Location.X + (float)(z.Width * 0.06), z.Location.Y + (float)(z.Height * 0.12), (float)(z.Width * 0.92), (float)(z.Height * 0.7));
            // With IsRectAuto off, ZedGraph keeps the plot rectangle set here instead of sizing it
            // to the labels. Example for a 1000×500 control: the rect starts 60 px right and 60 px
            // down from Location and is 920×350. zedGraph_Resize repeats the same formula, so the
            // two must stay in step.
            z.GraphPane.Chart.IsRectAuto = false;
            z.GraphPane.Chart.Rect = r;
        }
        /// <summary>
        /// 初始化第几个陷波
        /// </summary>
        private void InitComboBox() {
            // Item values 0 to 4 are the indexes into _notchFilter and _notchFilterFre used by the
            // write, erase and selection handlers.
            var items = new List<ItemStruct> { new ItemStruct(Lang.Tr("第一陷波器"), 0), new ItemStruct(Lang.Tr("第二陷波器"), 1), new ItemStruct(Lang.Tr("第三陷波器"), 2), new ItemStruct(Lang.Tr("第四陷波器"), 3), new ItemStruct(Lang.Tr("第五陷波器"), 4) };
            Utility.InitCombox(cbxNotchfilter, items);
            Utility.SetUIControl(cbxNotchfilter, 0);
        }

        #region Form响应事件
        /// <summary>
        /// 初始化页面
        /// </summary>
        private void MechanicalPropertyForm_Load(object sender, EventArgs e) {
            // The notch controls are enabled only when all five switch parameters and all five
            // frequency parameters exist in the project's parameter set. The combo box is filled
            // only when that holds and the serial port is connected, so offline it stays empty.
            var flag = _notchFilter.TrueForAll(o => ServoProject.BackgroundProject.AllParas.IsExist(o)) && _notchFilterFre.TrueForAll(o => ServoProject.BackgroundProject.AllParas.IsExist(o));
            btnWrite.Enabled = flag;
            cbxNotchfilter.Enabled = flag;
            txtFreq.Enabled = flag;
            btnErase.Enabled = flag;
            if (!flag || !ServoProject.SerialPortState) {
                return;
            }
            InitComboBox();
        }

        /// <summary>
        /// 关闭页面事件处理数据
        /// </summary>
        private void MechanicalPropertyForm_FormClosing(object sender, FormClosingEventArgs e) {
            // Replaces the shared data with an empty SampData on close. ServoDatas keeps whatever
            // reference it was given earlier, and UpdateUi restores that reference when the window
            // is built again.
            MechanicalProConfig.SamplingData = new SampData();
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        private void 打开文件ToolStripMenuItem_Click(object sender, EventArgs e) {
            var openFileDialog1 = new OpenFileDialog() { Filter = "SVP|*.svp" };
            if (openFileDialog1.ShowDialog() != DialogResult.OK) {
                return;
            }
            var path = openFileDialog1.FileName;
            object data = new SampData();
            // XMLFile.Read fills the object through ref; the type test after it catches a file
            // whose contents did not become a SampData.
            XMLFile.Read(ref data, path);
            if (!(data is SampData)) {
                Utility.ShowErrMsg(Lang.Tr("该图表数据格式不正确，请重新选择文件！"));
                return;
            }
            MechanicalProConfig.SamplingData = (SampData)data;
            // The path is announced before validation, so it is shown even when Check then rejects
            // the data.
            NotifyManager.ChangeControlState.Show_FilePath(path);
            // A true result from Check is treated as a bad format here, and the data stays
            // assigned to SamplingData.
            if (MechanicalProConfig.SamplingData != null && MechanicalProConfig.SamplingData.Check()) {
                Utility.ShowErrMsg(Lang.Tr("该图表数据格式不正确，请重新选择文件！"));
                return;
            }
            // Same sequence as UpdateUi: process the loaded data, then redraw with the current
            // smoothing width.
            _mConfig.SaveDataProcess();
            _mConfig.DataProcess();
            smoothNumer_ValueChanged(null, null);
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        private void 保存文件ToolStripMenuItem_Click(object sender, EventArgs e) {
            // An empty sample list means there is nothing to save, so no dialog is shown.
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {
                Utility.ShowInfoMsg(Lang.Tr("当前无可保存的数据！"));
                return;
            }
            var saveFileDialog1 = new SaveFileDialog() { Filter = "SVP|*.svp" };
            var time = DateTime.Now.ToString("yyyyMMddhhmmss");
            // Default name is the drive serial, the file version and the current time joined by
            // underscores.
            saveFileDialog1.FileName = string.Format("{0}_{1}_{2}",
                ServoProject.BackgroundProject.SData.SevroSerial, ServoProject.BackgroundProject.SData.FileVersion, time);
            if (saveFileDialog1.ShowDialog() != DialogResult.OK) {
                return;
            }
            var path = saveFileDialog1.FileName;
            // An existing file is deleted before XMLFile.Write, so the new data fully replaces it.
            if (File.Exists(path)) {
                File.Delete(path);
            }
            XMLFile.Write(MechanicalProConfig.SamplingData, path);
        }

        /// <summary>
        /// 测定
        /// </summary>
        private void 测定ToolStripMenuItem_Click(object sender, EventArgs e) {
            // A measurement needs the serial link; offline only a message is shown.
            if (ServoProject.SerialPortState) {
                MechanicalProConfigForm frm = new MechanicalProConfigForm(_mConfig);
                if (frm.ShowDialog() == DialogResult.OK) {
                    // On OK the config form has filled SamplingData. Its reference is stored in
                    // ServoDatas so UpdateUi can bring it back, then it is processed and drawn.
                    // Unlike loading a file, SaveDataProcess is not called here.
                    Servo.ServoPara.ServoSaveData.ServoDatas.MechanicalSampData = MechanicalProConfig.SamplingData;   // 传送到保存数据类 
                    _mConfig.DataProcess();
                    smoothNumer_ValueChanged(null, null);
                }
            } else {
                Utility.ShowInfoMsg(Lang.Tr("离线状态无法进行此操作。"));
            }
        }

        /// <summary>
        /// 重置缩放时重新调整Y轴范围
        /// </summary>
        private void z_ResetScale(object sender, EventArgs e) {
            // The Y range is recomputed with the same padding rule used when the chart was drawn,
            // instead of keeping ZedGraph's automatic range.
            AdjustYxisScale(_zed);
            _zed.AxisChange();
            _zed.Refresh();
        }

        /// <summary>
        /// zedgraph的鼠标抬起监听事件
        /// </summary>
        private bool z_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e) {
            _zed = sender; //记录当前的zed控件
            if (checkBox1.Checked) {
                // With the cursor on, the charts are not refreshed, so the lines drawn with
                // CreateGraphics stay on screen. Returning false lets ZedGraph's own mouse-up
                // handling run either way.
                return false;
            }
            //刷新图表
            gain.Refresh();
            // Refresh repaints both charts, which wipes any cursor line drawn directly on them.
            phase.Refresh();
            return false;
        }

        /// <summary>
        /// zedgraph控件大小改变再处理事件
        /// </summary>
        private void zedGraph_Resize(object sender, EventArgs e) {
            var z = (ZedGraphControl)sender;
            // Same proportions as in Initzedgraph, recomputed from the new size so the fixed plot
            // area follows the control.
            RectangleF r = new RectangleF(z.Location.X + (float)(z.Width * 0.06), z.Location.Y + (float)(z.Height * 0.12), (float)(z.Width * 0.92), (float)(z.Height * 0.7));
            z.GraphPane.Chart.Rect = r;
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        private void zed_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState) {
            // Menu items are matched by their ZedGraph names. Copy, page setup, print, export,
            // undo-all and cursor value are hidden, and the remaining items get translated
            // captions.
            foreach (ToolStripMenuItem item in menuStrip.Items) {
                switch (item.Name) {
                    case "copy":
                        item.Visible = false;
                        item.Text = "复制";
                        break;
                    case "page_setup":
                        item.Visible = false;
                        item.Text = "页面设置";
                        break;
                    case "print":
                        item.Visible = false;
                        item.Text = "打印";
                        break;
                    case "save_as":
                        item.Text = Lang.Tr("另存图表");
                        break;
                    case "export":
                        item.Visible = false;
                        item.Text = Lang.Tr("导出数据");
                        break;
                    case "set_default":
                        item.Text = Lang.Tr("还原至原始缩放比例");
                        break;
                    case "show_val":
                        item.Text = Lang.Tr("显示节点数值");
                        break;
                    case "undo_all":
                        item.Visible = false;
                        item.Text = "还原缩放/移动";
                        break;
                    case "unzoom":
                        item.Text = Lang.Tr("还原至上一次缩放比例");
                        break;
                    case "vertical_zoom":
                        item.Text = Lang.Tr("纵向缩放");
                        break;
                    case "horizontal_zoom":
                        item.Text = Lang.Tr("横向缩放");
                        break;
                    case "show_cursorval":
                        item.Visible = false;
                        item.Text = "显示游标数值";
                        break;
                }
            }
        }
        /// <summary>
        /// 设置是否能使用游标
        /// </summary>
        private void checkBox1_Click(object sender, EventArgs e) {
            // With no data the cursor has nothing to point at, so the click is ignored.
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {          // 无数据时按钮无效
                return;
            }
            // Unchecking refreshes both charts, which removes the cursor lines.
            if (!checkBox1.Checked) {
                //刷新图表
                gain.Refresh();
                phase.Refresh();
                return;
            }
            // Re-checking redraws the last stored cursor only if a click was recorded. Both
            // entries of _mouseClick are then used, and ShowVal needs two of them.
            if (_mouseClick.Count <= 0) {
                return;
            }
            var g1 = gain.CreateGraphics();
            var g2 = phase.CreateGraphics();
            var gr1 = gain.GraphPane.Chart.Rect;
            var gr2 = phase.GraphPane.Chart.Rect;
            Pen pen = new Pen(Color.Gray);
            DrawCursor(_mouseClick[0], pen, gr1, g1);       // 画增益曲线游标线
            DrawCursor(_mouseClick[1], pen, gr2, g2);       // 画相位曲线游标线
            ShowVal(new List<ZedGraphControl>() { gain, phase });
        }
        #endregion

        /// <summary>
        /// 增益曲线鼠标监听事件
        /// </summary>
        private void gain_MouseClick(object sender, MouseEventArgs e) {
            // Clicks count only when data exists, the left button is used and the cursor box is
            // checked.
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {
                return;
            } else if (e.Button != MouseButtons.Left || !checkBox1.Checked) {
                return;
            }
            _mouseClick = new List<PointF>();
            var g1 = gain.CreateGraphics();
            var g2 = phase.CreateGraphics();
            Pen pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid };
            var gr1 = gain.GraphPane.Chart.Rect;
            var gr2 = phase.GraphPane.Chart.Rect;
            // The click must fall inside the gain chart's plot rectangle; outside it the old
            // cursor and its values stay as they were.
            if (!gr1.Contains(e.Location)) {
                return;
            }
            //刷新图表
            gain.Refresh();
            phase.Refresh();
            DrawCursor(new PointF(e.X, e.Y), pen, gr1, g1);
            // The phase chart's point is the click shifted by the difference between the two
            // controls' Location.Y. Only X sets where the vertical line goes, and Coordinate later
            // maps both points back to frequencies.
            DrawCursor(new PointF(e.X, e.Y + (phase.Location.Y - gain.Location.Y)), pen, gr2, g2);
            // The gain point is added first and the phase point second, the order ShowVal and
            // AchieveVals expect.
            _mouseClick.Add(new PointF(e.X, e.Y));
            _mouseClick.Add(new PointF(e.X, e.Y + (phase.Location.Y - gain.Location.Y)));
            ShowVal(new List<ZedGraphControl>() { gain, phase });
        }
        /// <summary>
        /// 相位曲线鼠标监听事件
        /// </summary>
        private void phase_MouseClick(object sender, MouseEventArgs e) {
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {
                return;
            } else if (e.Button != MouseButtons.Left || !checkBox1.Checked) {
                return;
            }
            _mouseClick = new List<PointF>();
            var g1 = phase.CreateGraphics();
            var g2 = gain.CreateGraphics();
            Pen pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Solid };
            var gr1 = phase.GraphPane.Chart.Rect;
            var gr2 = gain.GraphPane.Chart.Rect;
            // Mirror of gain_MouseClick, with the vertical offset subtracted because the click
            // starts on the phase chart.
            if (!gr1.Contains(e.Location)) {        //如果点击位置不在图表区域内，就退出
                return;
            }
            //刷新图表
            gain.Refresh();
            phase.Refresh();
            DrawCursor(new PointF(e.X, e.Y), pen, gr1, g1);         //第一个 e.x , e.y 是相位曲线坐标轴中的坐标
            DrawCursor(new PointF(e.X, e.Y - (phase.Location.Y - gain.Location.Y)), pen, gr2, g2);
            // The gain point still goes in first so index 0 always refers to the gain chart.
            _mouseClick.Add(new PointF(e.X, e.Y - (phase.Location.Y - gain.Location.Y)));
            _mouseClick.Add(new PointF(e.X, e.Y));
            ShowVal(new List<ZedGraphControl>() { gain, phase });
        }
        /// <summary>
        /// 平均值滤波器的值修改
        /// </summary>
        private void smoothNumer_ValueChanged(object sender, EventArgs e) {
            // Called with null arguments after any data load as well as by the control; with no
            // samples there is nothing to draw.
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {
                return;
            }
            var data = MechanicalProConfig.SamplingData;
            // The window is always odd: 2n−1. The designer default of 12 gives a 23-point mean,
            // and the minimum of 1 gives a window of 1. Result 0 is drawn as the gain curve with
            // Names and Colors entry 2, and result 1 as the phase curve with entry 3.
            var datalist = MechanicalProConfig.MeanFilter(data.DataSampled, 2 * (int)smoothNumer.Value - 1);
            DrawChart(gain, data, datalist[0], 2);
            DrawChart(phase, data, datalist[1], 3);
        }
        private void txtFreq_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.Enter) {
                return;
            }
            // Enter on an empty box shows an error. Otherwise focus moves to the group box, so the
            // text box loses focus.
            if (string.IsNullOrEmpty(((TextBox)sender).Text)) {
                Utility.ShowErrMsg(Lang.Tr("输入值不能为空！请重新输入"));
                return;
            }
            groupBox5.Focus();
        }
        private void txtFreq_KeyPress(object sender, KeyPressEventArgs e) {
            // Only numeric characters and backspace (char 8) are accepted; btnWrite_Click still
            // runs int.TryParse and a range check on the text.
            e.Handled = !(char.IsNumber(e.KeyChar) || e.KeyChar == 8);
        }
        private void btnWrite_Click(object sender, EventArgs e) {
            try {
                if (string.IsNullOrEmpty(txtFreq.Text)) {
                    Utility.ShowErrMsg(Lang.Tr("输入值不能为空！请重新输入"));
                    return;
                }
                if (!int.TryParse(txtFreq.Text, out var val)) {
                    Utility.ShowErrMsg(Lang.Tr("设置值超出范围！！！"));
                    return;
                }
                // Bounds come from _r, the frequency parameter found for the currently selected
                // notch.
                if (val > _r.Max || val < _r.Min) {
                    Utility.ShowErrMsg(Lang.Tr("设置值超出范围！！！"));
                    return;
                }
                // The combo item value picks matching entries from the two parameter lists.
                var i = Utility.GetCombBoxItemValue(cbxNotchfilter, cbxNotchfilter.Text);
                // One write turns the chosen notch on (switch value 1) and sets its frequency.
                var paraVals = new List<ServoParaVal>() { new ServoParaVal(_notchFilter[i], 1), new ServoParaVal(_notchFilterFre[i], val) };
                ServoComm.Write(paraVals);

                // The same pair is copied into the locally cached parameters, then listeners are
                // told to reload, so other windows show the new values without reading them back
                // from the drive.
                new List<ServoParaVal>() { new ServoParaVal(_notchFilter[i], 1), new ServoParaVal(_notchFilterFre[i], val) }
               .ForEach(ServoInformation.UpdataPara);                                               //把参数值更新到ServoInformation中Param里
                NotifyManager.ModbusRead.Notify(null, null);                                        //通知 各个窗口需要更新数据的函数（在不同 类 中被定义）    

                Utility.ShowInfoMsg(Lang.Tr("参数写入成功！"));
                lblState.Text = Lang.Tr("开启");
            } catch (Exception ex) {
                Console.WriteLine(ex);
                throw;
            }
        }
        private void btnErase_Click(object sender, EventArgs e) {
            try {
                var i = Utility.GetCombBoxItemValue(cbxNotchfilter, cbxNotchfilter.Text);
                // Erase writes switch value 0 and frequency value 5000 for the chosen notch. The
                // text box is set to the same 5000 below so the display matches what was written.
                var paraVals = new List<ServoParaVal>() { new ServoParaVal(_notchFilter[i], 0), new ServoParaVal(_notchFilterFre[i], 5000) };
                ServoComm.Write(paraVals);

                // Mirrors the written values into the local cache and notifies other windows, as
                // btnWrite_Click does.
                new List<ServoParaVal>() { new ServoParaVal(_notchFilter[i], 0), new ServoParaVal(_notchFilterFre[i], 5000) }
               .ForEach(ServoInformation.UpdataPara);                                               //把参数值更新到ServoInformation中Param里
                NotifyManager.ModbusRead.Notify(null, null);                                        //通知 各个窗口需要更新数据的函数（在不同 类 中被定义）


                Utility.ShowInfoMsg(Lang.Tr("参数擦除成功！"));
                txtFreq.Text = "5000";
                lblState.Text = Lang.Tr("关闭");
            } catch (Exception ex) {
                Console.WriteLine(ex);
                throw;
            }
        }

        private void cbxNotchfilter_SelectedIndexChanged(object sender, EventArgs e) {
            // Reads the drive's current frequency and switch value for the chosen notch and loads
            // the frequency's range into _r for later checks. A switch value of 1 shows as on; any
            // other value shows as off.
            var i = Utility.GetCombBoxItemValue(cbxNotchfilter, cbxNotchfilter.Text);
            _r = ServoProject.BackgroundProject.AllParas.FindParam(_notchFilterFre[i]);
            var p = new ServoParaVal(_notchFilterFre[i], 0);
            p = ServoComm.Read(p);
            txtFreq.Text = p.Value.ToString();
            p = new ServoParaVal(_notchFilter[i], 0);
            p = ServoComm.Read(p);
            lblState.Text = p.Value == 1 ? Lang.Tr("开启") : Lang.Tr("关闭");
        }
        /// <summary>
        /// 打开软件时默认看到的界面
        /// </summary>
        private void UpdateUi() {
            //保存的数据为空
            if (ServoSaveData.ServoDatas.MechanicalSampData == null) {
                ServoSaveData.ServoDatas.MechanicalSampData = MechanicalProConfig.SamplingData;
                return;
            }
            //未打开文件
            if (!ServoProject.IsOpenFile) {
                return;
            }
            //将保存的数据传回
            MechanicalProConfig.SamplingData = ServoSaveData.ServoDatas.MechanicalSampData;
            if (MechanicalProConfig.SamplingData.DataSampled.Count == 0) {
                return;
            }
            _mConfig.SaveDataProcess();
            _mConfig.DataProcess();
            smoothNumer_ValueChanged(null, null);
        }
        /// <summary>
        /// 绘制一条曲线
        /// </summary>
        private void DrawChart(ZedGraphControl z, SampData data, List<double> datalist, int index) {
            // Old curves are removed first so each call leaves exactly one curve on the chart.
            z.GraphPane.CurveList.Clear();
            var pane = z.GraphPane;
            pane.XAxis.Title.IsVisible = true;
            pane.YAxis.Title.IsVisible = true;
            pane.YAxis.IsVisible = true;
            pane.XAxis.Scale.IsUseTenPower = false;// 禁止使用科学计数法
            pane.XAxis.Scale.FontSpec.Size = 17;
            pane.XAxis.Title.FontSpec.Size = 17;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.XAxis.MinorGrid.DashOn = pane.XAxis.MajorGrid.DashOn;
            pane.XAxis.MinorGrid.DashOff = pane.XAxis.MajorGrid.DashOff;
            pane.XAxis.MinorGrid.IsVisible = true;
            pane.Legend.FontSpec.Size = 17;
            // Names entries hold two parts split by '|': part 1 is the Y axis title, and parts 0
            // and 1 joined form the legend text.
            pane.YAxis.Title.Text = data.Names[index].Split(new[] { '|' })[1];
            pane.YAxis.Title.FontSpec.Angle = 90;
            pane.Chart.Fill = new Fill(Color.WhiteSmoke);
            var list = new List<PointPairList>();
            var pointPairList = new PointPairList();
            pane.XAxis.Scale.Min = 1;
            // The X axis is logarithmic from 1 up to the last sampled frequency, so Frequence is
            // read as ascending.
            pane.XAxis.Scale.Max = data.Frequence[data.Frequence.Count - 1];
            pane.XAxis.Type = AxisType.Log;
            pane.XAxis.Title.Text = "[hz]";
            // Point i pairs Frequence[i] with the filtered value i rounded to 3 decimals, so
            // Frequence must hold at least as many entries as datalist.
            for (int i = 0; i < datalist.Count; i++) {
                pointPairList.Add(data.Frequence[i], Math.Round(datalist[i], 3));

            }
            list.Add(pointPairList);
            var names = data.Names[index].Split(new[] { '|' });
            var name = names[0] + names[1];
            var lineItem = pane.AddCurve(name, pointPairList, ColorTranslator.FromHtml(data.Colors[index]), SymbolType.None);
            lineItem.Symbol.Fill = new Fill(Color.White);

            // The Y range is set by hand after the curve is added, because AdjustYxisScale
            // measures the curves now in the pane.
            if (pane.CurveList.Count != 0) {
                AdjustYxisScale(z);
            }
            z.AxisChange();
            z.Refresh();
        }
        /// <summary>
        /// 根据数量级获取坐标轴扩展系数
        /// </summary>
        private double GetSuitableExponential(double e) {

            // Maps the power of ten of the largest Y value to a padding factor. Below −3 the
            // factor is 0; −3 to −1 gives 5; 0 gives 0.5; 1 to 3 gives 10^(1−e), that is 1, 0.1 or
            // 0.01; above 3 gives 0.005.
            if (e < -3) {
                return 0;
            } else if (e < 0) {
                return 5;
            } else if (e < 1) {
                return 0.5;
            } else if (e <= 3) {
                return Math.Pow(10, 1 - e);
            } else {
                return 5 * Math.Pow(10, -3);
            }
        }
        /// <summary>
        /// 调整图表Y轴范围
        /// </summary>
        private void AdjustYxisScale(ZedGraphControl z) {
            GraphPane pane = z.GraphPane;
            // Automatic Y limits are switched off so the values computed below stay in place.
            pane.YAxis.Scale.MinAuto = false;
            pane.YAxis.Scale.MaxAuto = false;
            double yMax = 0.0;
            double yMin = 1.0;
            for (int i = 0; i < pane.CurveList.Count; i++) {
                if (pane.CurveList[i].IsVisible) {
                    // The Y extent is taken from each visible curve and the largest and smallest
                    // values are kept.
                    pane.CurveList[i].GetRange(out var tmpX1, out var tmpX2, out var tmpY1, out var tmpY2,
                        false, false, pane);
                    if (i == 0) {
                        yMax = tmpY2;
                        yMin = tmpY1;
                    }
                    if (tmpY2 > yMax) {
                        yMax = tmpY2;
                    }
                    if (tmpY1 < yMin) {
                        yMin = tmpY1;
                    }
                }
            }
            // Zero limits are moved off zero so Log10 below gets a finite argument for yMax and
            // the range has width.
            if (yMax == 0) {
                yMax = 0.1;
            }
            if (yMin == 0) {
                yMin = -0.1;
            }
            // Each limit is padded by the factor times its own size, then the range is re-centred
            // on the original midpoint, which splits the padding evenly. Example: yMax 250, yMin
            // −50 gives exponent 2 and factor 0.1; the padded limits are 275 and −55, width 330,
            // midpoint 100, so the final range is −65 to 265.
            var mid = (yMax + yMin) / 2;                                            //总体曲线中点值
            var e = Math.Floor(Math.Log10(Math.Abs(yMax)));                         //最大值的数量级
            e = GetSuitableExponential(e);                                          //内部调整坐标轴缩放用
            var yMaxTmp = yMax + e * Math.Abs(yMax);
            var yMinTmp = yMin - e * Math.Abs(yMin);
            var y = yMaxTmp - yMinTmp;
            yMax = mid + y / 2;                                                     //以中点为中心重新计算范围
            yMin = mid - y / 2;
            pane.YAxis.Scale.Max = yMax;
            pane.YAxis.Scale.Min = yMin;
        }
        /// <summary>
        /// 画一条游标线
        /// </summary>
        /// <param name="e">PointF</param>
        /// <param name="rect">图表绘制区域</param>
        private static void DrawCursor(PointF e, Pen pen, RectangleF rect, Graphics gc) {
            // Vertical line at the cursor's X spanning the plot rectangle. It is drawn straight
            // onto the control, so the next Refresh erases it.
            gc.DrawLine(pen, e.X, rect.Top, e.X, rect.Bottom);
        }
        private void ShowVal(IList<ZedGraphControl> controls) {           //只在图表进行操作时才会调用
            // xs holds the snapped frequencies and indexes the sample positions for the gain and
            // phase cursors. It needs both entries of _mouseClick to be present.
            AchieveVals(controls, out var xs, out var indexes);            //游标线的横坐标
            freqtbx.Text = xs[0].ToString(CultureInfo.CurrentCulture);
            textBox1.Text = xs[1].ToString(CultureInfo.CurrentCulture);
            //该频率位置对应的真实数据
            var data1 = Math.Round(MechanicalProConfig.SamplingData.DataSampled[0][indexes[0]], 3);
            var data2 = Math.Round(MechanicalProConfig.SamplingData.DataSampled[1][indexes[1]], 3);
            gaintbx.Text = double.IsNaN(data1) ? "0.000" : data1.ToString(CultureInfo.CurrentCulture);
            phasetbx.Text = double.IsNaN(data2) ? "0.000" : data2.ToString(CultureInfo.CurrentCulture);
        }
        private static double Coordinate(ZedGraphControl control, PointF point) {
            var val = 0d;
            var mouse = point;
            // FindChartRect returns null when the point is outside every chart area, and the
            // frequency is then 0.
            var pane = control.MasterPane.FindChartRect(mouse);
            if (pane == null) {
                return val;
            }
            // ReverseTransform turns pixels into axis values; only X, the frequency, is used,
            // rounded to 3 decimals.
            pane.ReverseTransform(mouse, out var x, out var y);
            val = Math.Round(x, 3);
            return val;
        }
        private void AchieveVals(IList<ZedGraphControl> controls, out List<double> datas, out List<int> indexes) {
            datas = new List<double>();
            indexes = new List<int>();
            var len = _mouseClick.Count;
            for (int i = 0; i < len; i++) {
                // Control i is paired with click point i, which is why both lists keep gain first
                // and phase second.
                var x = Coordinate(controls[i], _mouseClick[i]);   //得到点击位置处的频率

                // If the frequency lies outside all sample intervals, the index stays 0 and the
                // unsnapped frequency is kept.
                var t = 0;
                for (int j = 0; j < MechanicalProConfig.SamplingData.Frequence.Count - 1; j++) {
                    // Snaps to the nearer end of the interval that contains the frequency.
                    // Example: samples at 10 and 12 have midpoint 11, so 10.8 becomes 10 with
                    // index j and 11.5 becomes 12 with index j+1.
                    if (MechanicalProConfig.SamplingData.Frequence[j] <= x && x <= MechanicalProConfig.SamplingData.Frequence[j + 1]) {
                        var temp = x < (MechanicalProConfig.SamplingData.Frequence[j + 1] + MechanicalProConfig.SamplingData.Frequence[j]) / 2;
                        x = temp ? MechanicalProConfig.SamplingData.Frequence[j] : MechanicalProConfig.SamplingData.Frequence[j + 1];
                        t = temp ? j : j + 1;

                    }
                }
                datas.Add(x);
                indexes.Add(t);
            }
        }

        protected override void Dispose(bool disposing) {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: the two charts sit in the split container on the left, and the
        /// smoothing, cursor readout and notch groups sit on the right. The event wiring for
        /// resize, buttons, text input, combo box, menu items, Load and FormClosing is done here.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MechanicalPropertyForm));
            splitContainer2 = new SplitContainer();
            tableLayoutPanel4 = new TableLayoutPanel();
            splitContainer4 = new SplitContainer();
            gain = new ZedGraphControl();
            phase = new ZedGraphControl();
            tableLayoutPanel3 = new TableLayoutPanel();
            groupBox5 = new GroupBox();
            tableLayoutPanel7 = new TableLayoutPanel();
            lblState = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            txtFreq = new TextBox();
            panel1 = new Panel();
            btnWrite = new Button();
            btnErase = new Button();
            label6 = new System.Windows.Forms.Label();
            cbxNotchfilter = new ComboBox();
            label7 = new System.Windows.Forms.Label();
            groupBox1 = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            groupBox4 = new GroupBox();
            tableLayoutPanel6 = new TableLayoutPanel();
            gaintbx = new TextBox();
            label2 = new System.Windows.Forms.Label();
            freqtbx = new TextBox();
            label1 = new System.Windows.Forms.Label();
            checkBox1 = new CheckBox();
            groupBox3 = new GroupBox();
            tableLayoutPanel5 = new TableLayoutPanel();
            textBox1 = new TextBox();
            label4 = new System.Windows.Forms.Label();
            phasetbx = new TextBox();
            label3 = new System.Windows.Forms.Label();
            groupBox2 = new GroupBox();
            smoothNumer = new NumericUpDown();
            menuStrip1 = new MenuStrip();
            打开文件ToolStripMenuItem = new ToolStripMenuItem();
            保存文件ToolStripMenuItem = new ToolStripMenuItem();
            测定ToolStripMenuItem = new ToolStripMenuItem();
            tableLayoutPanel1 = new TableLayoutPanel();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            splitContainer4.Panel1.SuspendLayout();
            splitContainer4.Panel2.SuspendLayout();
            splitContainer4.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            groupBox5.SuspendLayout();
            tableLayoutPanel7.SuspendLayout();
            panel1.SuspendLayout();
            groupBox1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            groupBox4.SuspendLayout();
            tableLayoutPanel6.SuspendLayout();
            groupBox3.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)smoothNumer).BeginInit();
            menuStrip1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // splitContainer2
            resources.ApplyResources(splitContainer2, "splitContainer2");
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(tableLayoutPanel4);
            splitContainer2.Panel2.Controls.Add(tableLayoutPanel3);
            tableLayoutPanel1.SetRowSpan(splitContainer2, 2);
            // tableLayoutPanel4
            resources.ApplyResources(tableLayoutPanel4, "tableLayoutPanel4");
            tableLayoutPanel4.Controls.Add(splitContainer4, 0, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            // splitContainer4
            resources.ApplyResources(splitContainer4, "splitContainer4");
            splitContainer4.Name = "splitContainer4";
            splitContainer4.Panel1.Controls.Add(gain);
            splitContainer4.Panel2.Controls.Add(phase);
            // gain
            resources.ApplyResources(gain, "gain");
            gain.IsShowPointValues = true;
            gain.Name = "gain";
            gain.ScrollGrace = 0D;
            gain.ScrollMaxX = 0D;
            gain.ScrollMaxY = 0D;
            gain.ScrollMaxY2 = 0D;
            gain.ScrollMinX = 0D;
            gain.ScrollMinY = 0D;
            gain.ScrollMinY2 = 0D;
            gain.Resize += zedGraph_Resize;
            // phase
            resources.ApplyResources(phase, "phase");
            phase.IsShowPointValues = true;
            phase.Name = "phase";
            phase.ScrollGrace = 0D;
            phase.ScrollMaxX = 0D;
            phase.ScrollMaxY = 0D;
            phase.ScrollMaxY2 = 0D;
            phase.ScrollMinX = 0D;
            phase.ScrollMinY = 0D;
            phase.ScrollMinY2 = 0D;
            phase.Resize += zedGraph_Resize;
            // tableLayoutPanel3
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(groupBox5, 0, 2);
            tableLayoutPanel3.Controls.Add(groupBox1, 0, 1);
            tableLayoutPanel3.Controls.Add(groupBox2, 0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // groupBox5
            groupBox5.Controls.Add(tableLayoutPanel7);
            resources.ApplyResources(groupBox5, "groupBox5");
            groupBox5.Name = "groupBox5";
            groupBox5.TabStop = false;
            // tableLayoutPanel7
            resources.ApplyResources(tableLayoutPanel7, "tableLayoutPanel7");
            tableLayoutPanel7.Controls.Add(lblState, 1, 1);
            tableLayoutPanel7.Controls.Add(label5, 0, 2);
            tableLayoutPanel7.Controls.Add(txtFreq, 1, 2);
            tableLayoutPanel7.Controls.Add(panel1, 0, 3);
            tableLayoutPanel7.Controls.Add(label6, 0, 1);
            tableLayoutPanel7.Controls.Add(cbxNotchfilter, 1, 0);
            tableLayoutPanel7.Controls.Add(label7, 0, 0);
            tableLayoutPanel7.Name = "tableLayoutPanel7";
            // lblState
            resources.ApplyResources(lblState, "lblState");
            lblState.Name = "lblState";
            // label5
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // txtFreq
            resources.ApplyResources(txtFreq, "txtFreq");
            txtFreq.Name = "txtFreq";
            txtFreq.ShortcutsEnabled = false;
            txtFreq.KeyDown += txtFreq_KeyDown;
            txtFreq.KeyPress += txtFreq_KeyPress;
            // panel1
            tableLayoutPanel7.SetColumnSpan(panel1, 2);
            panel1.Controls.Add(btnWrite);
            panel1.Controls.Add(btnErase);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // btnWrite
            resources.ApplyResources(btnWrite, "btnWrite");
            btnWrite.Name = "btnWrite";
            btnWrite.UseVisualStyleBackColor = true;
            btnWrite.Click += btnWrite_Click;
            // btnErase
            resources.ApplyResources(btnErase, "btnErase");
            btnErase.Name = "btnErase";
            btnErase.UseVisualStyleBackColor = true;
            btnErase.Click += btnErase_Click;
            // label6
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // cbxNotchfilter
            resources.ApplyResources(cbxNotchfilter, "cbxNotchfilter");
            cbxNotchfilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxNotchfilter.FormattingEnabled = true;
            cbxNotchfilter.Name = "cbxNotchfilter";
            cbxNotchfilter.SelectedIndexChanged += cbxNotchfilter_SelectedIndexChanged;
            // label7
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // groupBox1
            groupBox1.Controls.Add(tableLayoutPanel2);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // tableLayoutPanel2
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(groupBox4, 0, 1);
            tableLayoutPanel2.Controls.Add(checkBox1, 0, 0);
            tableLayoutPanel2.Controls.Add(groupBox3, 0, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // groupBox4
            tableLayoutPanel2.SetColumnSpan(groupBox4, 2);
            groupBox4.Controls.Add(tableLayoutPanel6);
            resources.ApplyResources(groupBox4, "groupBox4");
            groupBox4.Name = "groupBox4";
            tableLayoutPanel2.SetRowSpan(groupBox4, 2);
            groupBox4.TabStop = false;
            // tableLayoutPanel6
            resources.ApplyResources(tableLayoutPanel6, "tableLayoutPanel6");
            tableLayoutPanel6.Controls.Add(gaintbx, 1, 1);
            tableLayoutPanel6.Controls.Add(label2, 0, 1);
            tableLayoutPanel6.Controls.Add(freqtbx, 1, 0);
            tableLayoutPanel6.Controls.Add(label1, 0, 0);
            tableLayoutPanel6.Name = "tableLayoutPanel6";
            // gaintbx
            resources.ApplyResources(gaintbx, "gaintbx");
            gaintbx.Name = "gaintbx";
            gaintbx.ReadOnly = true;
            // label2
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // freqtbx
            resources.ApplyResources(freqtbx, "freqtbx");
            freqtbx.Name = "freqtbx";
            freqtbx.ReadOnly = true;
            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // checkBox1
            resources.ApplyResources(checkBox1, "checkBox1");
            tableLayoutPanel2.SetColumnSpan(checkBox1, 2);
            checkBox1.Name = "checkBox1";
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.Click += checkBox1_Click;
            // groupBox3
            tableLayoutPanel2.SetColumnSpan(groupBox3, 2);
            groupBox3.Controls.Add(tableLayoutPanel5);
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.Name = "groupBox3";
            tableLayoutPanel2.SetRowSpan(groupBox3, 2);
            groupBox3.TabStop = false;
            // tableLayoutPanel5
            resources.ApplyResources(tableLayoutPanel5, "tableLayoutPanel5");
            tableLayoutPanel5.Controls.Add(textBox1, 1, 0);
            tableLayoutPanel5.Controls.Add(label4, 0, 0);
            tableLayoutPanel5.Controls.Add(phasetbx, 0, 1);
            tableLayoutPanel5.Controls.Add(label3, 0, 1);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            // textBox1
            resources.ApplyResources(textBox1, "textBox1");
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            // label4
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // phasetbx
            resources.ApplyResources(phasetbx, "phasetbx");
            phasetbx.Name = "phasetbx";
            phasetbx.ReadOnly = true;
            // label3
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // groupBox2
            groupBox2.Controls.Add(smoothNumer);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // smoothNumer
            resources.ApplyResources(smoothNumer, "smoothNumer");
            smoothNumer.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            smoothNumer.Name = "smoothNumer";
            smoothNumer.Value = new decimal(new int[] { 12, 0, 0, 0 });
            smoothNumer.ValueChanged += smoothNumer_ValueChanged;
            // menuStrip1
            menuStrip1.Items.AddRange(new ToolStripItem[] { 打开文件ToolStripMenuItem, 保存文件ToolStripMenuItem, 测定ToolStripMenuItem });
            resources.ApplyResources(menuStrip1, "menuStrip1");
            menuStrip1.Name = "menuStrip1";
            // 打开文件ToolStripMenuItem
            resources.ApplyResources(打开文件ToolStripMenuItem, "打开文件ToolStripMenuItem");
            打开文件ToolStripMenuItem.Name = "打开文件ToolStripMenuItem";
            打开文件ToolStripMenuItem.Click += 打开文件ToolStripMenuItem_Click;
            // 保存文件ToolStripMenuItem
            resources.ApplyResources(保存文件ToolStripMenuItem, "保存文件ToolStripMenuItem");
            保存文件ToolStripMenuItem.Name = "保存文件ToolStripMenuItem";
            保存文件ToolStripMenuItem.Click += 保存文件ToolStripMenuItem_Click;
            // 测定ToolStripMenuItem
            resources.ApplyResources(测定ToolStripMenuItem, "测定ToolStripMenuItem");
            测定ToolStripMenuItem.Name = "测定ToolStripMenuItem";
            测定ToolStripMenuItem.Click += 测定ToolStripMenuItem_Click;
            // tableLayoutPanel1
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(splitContainer2, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // MechanicalPropertyForm
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(menuStrip1);
            Name = "MechanicalPropertyForm";
            FormClosing += MechanicalPropertyForm_FormClosing;
            Load += MechanicalPropertyForm_Load;
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            splitContainer2.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            splitContainer4.Panel1.ResumeLayout(false);
            splitContainer4.Panel2.ResumeLayout(false);
            splitContainer4.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            tableLayoutPanel7.ResumeLayout(false);
            tableLayoutPanel7.PerformLayout();
            panel1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            groupBox4.ResumeLayout(false);
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel6.PerformLayout();
            groupBox3.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            groupBox2.ResumeLayout(false);
            ((ISupportInitialize)smoothNumer).EndInit();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
