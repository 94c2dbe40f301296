/*
 * Shows sampled servo waveforms on four ZedGraph charts, one per tab, all fed from the shared
 * ServoSaveData.ServoDatas.SampData. Data reach the charts in one of two ways. A device read
 * through paraConfig1 raises ReadSampleData, which splits raw bytes into channel values, scales
 * them and derives virtual channels; GetSampConfigAndData then draws. An .svm file opened from the
 * menu goes through InitAndDrawCharts. Both paths end in DrawAllCharts. Curve visibility, axis and
 * color changes arrive as paraConfig1 events carrying a 1-based pane number and a global curve
 * number, which is turned into a pane-local index by subtracting the curve counts of earlier tabs.
 * Cursor mode, started from cursorSetting1, turns off zoom and context menus and redraws cursor
 * lines on a timer until ResetCursorMark ends it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using ZedGraph;
using Servo.ServoPara;
using Ionic.Zip;
using Newtonsoft.Json;
using CommonLib;
using SFCModule.Utility;
using Servo.ServoAndMotorInfo;

namespace Servo.WaveformCurve.CurveAcquisition
{
    /// <summary>
    /// Dock window whose four charts share one set of handlers; those handlers work on
    /// tabControl1.SelectedIndex or on the sender, so the list index, tab index and HasChart index
    /// must stay the same for a given chart.
    /// </summary>
    public class CurveInterface : DockContent
    {
        /// <summary>
        /// Creates a new window when none exists or the last one was disposed, so reopening after a
        /// close yields a fresh form; the setter lets callers replace or clear the stored instance.
        /// </summary>
        public static CurveInterface Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new CurveInterface();
                }
                return m_instance;
            }
            set => m_instance = value;
        }
        /// <summary>
        /// Multiplier applied to the speed channels in ReadSampleData when
        /// ServoInformation.SerMotInfo.Check() fails.
        /// </summary>
        private const double Rate = 95.49296585513720;
        private static CurveInterface m_instance;

        #region  变量
        /// <summary>
        /// 是否显示X轴时间坐标或次数坐标，初始状态为显示X时间坐标
        /// </summary>
        public static bool SwitchCoordinate = true;
        /// <summary>
        /// 当开启会话的时候才能画图线，此变量用来标识当前会话与关闭会话的状态
        /// true:标识当前为会话打开状态，false:标识当前会话关闭状态
        /// </summary>
        public static bool CoordinateChang = false;
        /// <summary>
        /// 画布的绘画状态，初始化状态为空画布，不可保存文件
        /// </summary>
        public static bool[] HasChart = new bool[4];
        /// <summary>
        /// True from the add-cursor click until ResetCursorMark; it gates the timer redraw, click
        /// drawing, cursor refresh and the mouse-up refresh of all charts.
        /// </summary>
        private bool _hascursor;
        /// <summary>
        /// Visibility flag of panel3, flipped on each qualifying splitter click.
        /// </summary>
        private bool _panelSize;
        /// <summary>
        /// Running index into SampData used while DrawAllCharts walks the tabs in order; it
        /// advances only for non-virtual curves, so real-channel lists are consumed across all
        /// panes in sequence.
        /// </summary>
        private int _actualDataIndex;
        /// <summary>
        /// Sampling frequency cached by ChangeZedChartUnits the first time it runs after
        /// CoordinateChang was cleared.
        /// </summary>
        private double _frequency;
        /// <summary>
        /// Derived channel data keyed by negative virtual codes; cleared at the start of a device
        /// read, filled by JudgeVirtualChannel, replaced by the loaded file's list, and stored back
        /// into SampData by HandleSaveData.
        /// </summary>
        private List<VCInfo> _virtualDataList = new List<VCInfo>();
        /// <summary>
        /// Per tab, the local positions and codes of virtual curves, rebuilt on every
        /// DrawAllCharts.
        /// </summary>
        private List<List<VirtualCurveInfo>> _virtualChannel = new List<List<VirtualCurveInfo>>();
        /// <summary>
        /// 通道配置选中值的汉字名称存储
        /// </summary>
        private List<List<string>> _channelconfignames = new List<List<string>>();
        /// <summary>
        /// Last CruveAttribute received from a paraConfig1 event; it is null when the event
        /// argument was of another type.
        /// </summary>
        private CruveAttribute _cruveAttribute = new CruveAttribute();
        /// <summary>
        /// The four chart controls in tab order, filled in CurveInterface_Load; anything iterating
        /// it before Load sees an empty list.
        /// </summary>
        private List<ZedGraphControl> _zedList = new List<ZedGraphControl>();
        #endregion
        /// <summary>
        /// Builds the controls only; chart styling waits for Load, because _zedList is empty until
        /// then.
        /// </summary>
        public CurveInterface()
        {
            InitializeComponent();
        }

        #region 公共方法
        #endregion
        #region 私有方法
        /// <summary>
        /// Runs once from Load after _zedList is filled, styling every chart and preparing the
        /// progress bar and parameter panel.
        /// </summary>
        private void InitCurveInterface()
        {
            _zedList.ForEach(InitChart);
            InitProgressBar();
            paraConfig1.InitParaConfig();
            SetStyle(ControlStyles.Selectable, false);//不接受用户的输入焦点
        }

        /// <summary>
        /// Hides the pane and axis titles and sets the common 17-point font on axis scales and
        /// legend.
        /// </summary>
        private void InitChart(ZedGraphControl z)
        {
            GraphPane pane = z.GraphPane;
            pane.Title.IsVisible = false;
            pane.XAxis.Title.IsVisible = false;
            pane.YAxis.Title.IsVisible = false;
            pane.XAxis.Scale.FontSpec.Size = 17;
            pane.XAxis.Title.FontSpec.Size = 17;
            pane.Legend.FontSpec.Size = 17;
            pane.YAxis.Scale.FontSpec.Size = 17;
            // Makes ZedGraph show the value of a point under the mouse.
            z.IsShowPointValues = true;
        }

        /// <summary>
        /// Progress runs 0 to 100 and stays hidden until a device read starts.
        /// </summary>
        private void InitProgressBar()
        {
            progressBarRead.Maximum = 100;
            progressBarRead.Minimum = 0;
            progressBarRead.Value = 0;
            progressBarRead.Visible = false;
        }

        /// <summary>
        /// 初始化光标选择项
        /// </summary>
        private void InitCompareCursorComb()
        {
            List<ItemStruct> itemList = new List<ItemStruct>();
            // Tabs not yet drawn leave the combo box untouched, so it keeps whatever items it had
            // before.
            if (!HasChart[tabControl1.SelectedIndex])
            {
                return;
            }

            // Each item pairs a channel display name with its local position in the selected tab.
            for (int i = 0; i < _channelconfignames[tabControl1.SelectedIndex].Count; i++)
            {
                itemList.Add(new ItemStruct(_channelconfignames[tabControl1.SelectedIndex][i], i));
            }

            cursorSetting1.InitCbx(itemList);
        }

        /// <summary>
        /// 主函数初始化波形按钮，进行初始化和绘制
        /// </summary>
        private void InitAndDrawCharts()
        {
            // Reconciles the loaded file with the panel's current settings before drawing;
            // showStatus[i] and displayAxis[i] must hold at least ChannelState[i].Count entries,
            // or GetRange throws.
            List<List<int>> displayAxis = paraConfig1.GetDisplayAxis();
            List<List<bool>> showStatus = paraConfig1.GetShowStatus();
            List<List<bool>> showStatus2 = new List<List<bool>>();

            // The show-state lists are cut to each tab's channel count. The loaded display-axis
            // lists are kept; only a tab without one takes the panel's axes.
            for (int i = 0; i < ServoSaveData.ServoDatas.SampData.ChannelState.Count; i++)
            {
                // Each tab keeps only as many show flags as the file has channels in that tab,
                // e.g. three channels keep the first three flags.
                showStatus2.Add(showStatus[i]
                    .GetRange(0, ServoSaveData.ServoDatas.SampData.ChannelState[i].Count));
                // Display-axis lists already in the file are kept; only tabs beyond the stored
                // count take the panel's codes, cut to the tab's channel count.
                if (i >= ServoSaveData.ServoDatas.SampData.DisplayAxis.Count)
                {
                    ServoSaveData.ServoDatas.SampData.DisplayAxis.Add(displayAxis[i]
                        .GetRange(0, ServoSaveData.ServoDatas.SampData.ChannelState[i].Count));
                }
            }

            // The file's own ChannelState lists are replaced by the panel flags built above.
            ServoSaveData.ServoDatas.SampData.ChannelState = showStatus2;
            // Names are resolved with a null second argument here, while the device path passes
            // InitControl.SampRegVal.
            _channelconfignames =
                SampleConfig.ChannelConfig_Name(ServoSaveData.ServoDatas.SampData.ChannelConfig, null);
            // The working virtual list becomes the very list held by the loaded data, so later
            // clears or additions change the file data as well.
            _virtualDataList = ServoSaveData.ServoDatas.SampData.VirtualDataList;
            // The panel is filled from the file before channel assignment and drawing, which then
            // read the same SampData.
            paraConfig1.InitAllConfigWithFile(ServoSaveData.ServoDatas.SampData);
            ParaConfig.ChannelAssignment();
            DrawAllCharts(ServoSaveData.ServoDatas.SampData);
        }
        #endregion
        #region 画布
        #region curveinterface1

        /// <summary>
        /// _zedList must be built before InitCurveInterface, which styles each chart in it; stored
        /// data are redrawn only when a project file is open.
        /// </summary>
        private void CurveInterface_Load(object sender, EventArgs e)
        {
            _zedList = new List<ZedGraphControl> { zedGraphControl1, zedGraphControl2, zedGraphControl3, zedGraphControl4 };
            InitCurveInterface();

            if (ServoProject.IsOpenFile)
            {
                UpdateUi();
            }
        }

        /// <summary>
        /// Only HasChart is reset, so a new instance starts with no drawn canvases;
        /// SwitchCoordinate and CoordinateChang keep their values.
        /// </summary>
        private void CurveInterface_FormClosing(object sender, FormClosingEventArgs e)
        {
            HasChart = new bool[4];
        }

        private void 保存ToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            // Saving requires at least one sampled channel list.
            if (ServoSaveData.ServoDatas.SampData == null || ServoSaveData.ServoDatas.SampData.SampData == null
                || ServoSaveData.ServoDatas.SampData.SampData.Count == 0)
            {
                Utility.ShowInfoMsg(Lang.Tr("当前无可保存的数据！"));
                return;
            }

            // Runs before the dialog, so even a cancelled save leaves every ChannelState flag true
            // and the virtual list stored in SampData.
            HandleSaveData();
            SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "SVM|*.svm" };
            // The timestamp ends the default file name, after the servo serial and file version.
            string dateTime = DateTime.Now.ToString("yyyyMMddhhmmss");
            saveFileDialog.FileName = $"{ServoProject.BackgroundProject.SData.SevroSerial}_" +
                                      $"{ServoProject.BackgroundProject.SData.FileVersion}_{dateTime}";

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string filename = saveFileDialog.FileName;

            // Any existing file is removed before XMLFile.Write creates the new one.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            XMLFile.Write(ServoSaveData.ServoDatas.SampData, filename);
        }

        /// <summary>
        /// 添加SVM文件至当前会话
        /// </summary>
        private void toolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            // Clearing this makes the next X-axis unit switch reread the sampling frequency for
            // the new data.
            CoordinateChang = false;
            OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "SVM|*.svm" };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string filename = openFileDialog.FileName;
            // The target starts as a SampConfigAndData so Read has an object to fill; the type
            // test below rejects anything else.
            object temp = new SampConfigAndData();
            XMLFile.Read(ref temp, filename);

            if (!(temp is SampConfigAndData))
            {
                return;
            }

            // A true result from CheckData rejects the file with a format error and leaves the
            // current data in place.
            if (((SampConfigAndData)temp).CheckData())
            {
                Utility.ShowErrMsg(Lang.Tr("该图表数据格式不正确，请重新选择文件！"));
                return;
            }

            // Shared data are replaced only after both checks pass; the path is shown before the
            // charts are rebuilt.
            ServoSaveData.ServoDatas.SampData = (SampConfigAndData)temp;
            NotifyManager.ChangeControlState.Show_FilePath(filename);
            InitAndDrawCharts();//初始化波形界面
        }
        #endregion
        #region timer
        /// <summary>
        /// 光标状态下的图形绘制
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Repaints the cursor lines on the visible chart at each tick while cursor mode is on;
            // the timer is started by the add-cursor button and stopped by the clear button.
            if (!_hascursor)
            {
                return;
            }

            ZedGraphControl z = _zedList[tabControl1.SelectedIndex];

            if (z == null)
            {
                return;
            }

            // Lines drawn through CreateGraphics are not part of the chart's own paint, which is
            // why they are redrawn on every tick.
            Graphics g = z.CreateGraphics();

            if (g == null)
            {
                return;
            }

            Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Solid };
            var rectangle = z.GraphPane.Chart.Rect;
            cursorSetting1.DrawCursors(z, pen, rectangle, g);
        }
        #endregion

        #region tabcontrol
        /// <summary>
        /// Switching tabs reloads the cursor channel list for the new tab and leaves cursor mode.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitCompareCursorComb();
            ResetCursorMark();
            cursorSetting1.ChangeAddCursorBtnState(false);
        }
        #endregion
        #region zedgraph
        /// <summary>
        /// 导出当前选择页面数据
        /// </summary>
        private void zed_ExportData(object sender, EventArgs e)
        {
            // Export needs data with at least one channel color entry for the selected tab.
            if (ServoSaveData.ServoDatas.SampData == null || ServoSaveData.ServoDatas.SampData.ChannelColor.Count == 0
                || ServoSaveData.ServoDatas.SampData.ChannelColor[tabControl1.SelectedIndex].Count == 0)
            {
                Utility.ShowInfoMsg(Lang.Tr("当前无可导出的数据！"));
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "CSV|*.csv" };
            string dateTime = DateTime.Now.ToString("yyyyMMddhhmmss");
            saveFileDialog.FileName = $"{ServoProject.BackgroundProject.SData.SevroSerial}_" +
                                      $"{ServoProject.BackgroundProject.SData.FileVersion}_{dateTime}";

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string path = saveFileDialog.FileName;
            // WriteCsv picks out the selected tab's columns from the full SampData list.
            WriteCsv(path, ServoSaveData.ServoDatas.SampData.SampData);
        }

        /// <summary>
        /// 恢复原始缩放比例
        /// </summary>
        private void zed_ResetScale(object sender, EventArgs e)
        {
            // Works on the selected tab, not the sender, so a call with null arguments, as made by
            // paraConfig1_ChangeCruveVisiable, rescales whatever tab is showing.
            int index = tabControl1.SelectedIndex;
            ZedGraphControl z = _zedList[index];

            if (ServoSaveData.ServoDatas.SampData != null
                && ServoSaveData.ServoDatas.SampData.DisplayAxis != null)
            {
                // Y ranges are recomputed from the visible data instead of restoring any zoom
                // state.
                AdjustYxisScaleRange(z.GraphPane, ServoSaveData.ServoDatas.SampData.DisplayAxis, index);
            }

            RefreshZed(z);
        }

        private void zed_ContextMenuBuilder(ZedGraphControl sender
        , ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // Every item is cast to ToolStripMenuItem; menu items named copy, page_setup, print,
            // undo_all and show_cursorval are hidden, and the rest get translated captions.
            foreach (ToolStripMenuItem menu in menuStrip.Items)
            {
                switch (menu.Name)
                {
                    case "copy": menu.Visible = false; menu.Text = "复制"; break;
                    case "page_setup": menu.Visible = false; menu.Text = "页面设置"; break;
                    case "print": menu.Visible = false; menu.Text = "打印"; break;
                    case "save_as": menu.Text = Lang.Tr("另存图表"); break;
                    case "export": menu.Text = Lang.Tr("导出数据"); break;
                    case "set_default": menu.Text = Lang.Tr("还原至原始缩放比例"); break;
                    case "show_val": menu.Text = Lang.Tr("显示节点数值"); break;
                    case "undo_all": menu.Visible = false; menu.Text = "还原缩放/移动"; break;
                    case "unzoom": menu.Text = Lang.Tr("还原至上一次缩放比例"); break;
                    case "vertical_zoom": menu.Text = Lang.Tr("纵向缩放"); break;
                    case "horizontal_zoom": menu.Text = Lang.Tr("横向缩放"); break;
                    case "show_cursorval": menu.Visible = false; menu.Text = "显示游标数值"; break;
                }
            }
        }


        /// <summary>
        /// 控制X轴小线格的绘画
        /// </summary>
        private void zed_Paint(object sender, PaintEventArgs e)
        {
            var pane = ((ZedGraphControl)sender).GraphPane;
            // Sets the X axis major step on every paint of any of the four charts.
            pane.XAxis.Scale.MajorStep = 10;
        }

        /// <summary>
        /// 鼠标左键画光标，右键画光标
        /// </summary>
        private void zed_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks count only in cursor mode and when the selected tab has configured channels.
            if (!_hascursor || ServoSaveData.ServoDatas.SampData.ChannelConfig[tabControl1.SelectedIndex].Count <= 0)
            {
                return;
            }

            Graphics g = ((ZedGraphControl)sender).CreateGraphics();
            Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Solid };
            var rectangle = ((ZedGraphControl)sender).GraphPane.Chart.Rect;

            // Clicks outside the plotting rectangle, such as on axes or legend, are ignored.
            if (!rectangle.Contains(e.Location))
            {
                return;
            }

            // The left button places the first cursor and the right button the second; holding
            // exactly Control alone suppresses both.
            if (e.Button == MouseButtons.Left && ModifierKeys != Keys.Control)
            {
                cursorSetting1.DrawCursor_1(sender, e, pen, rectangle, g);
            }

            if (e.Button == MouseButtons.Right && ModifierKeys != Keys.Control)
            {
                cursorSetting1.DrawCursor_2(sender, e, pen, rectangle, g);
            }
        }

        /// <summary>
        /// 非光标状态下，鼠标抬起时刷新全部图表
        /// </summary>
        private bool zed_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // Returning false leaves ZedGraph's own mouse-up handling in place; outside cursor
            // mode all four charts are refreshed, which also clears drawn cursor lines.
            if (_hascursor)
            {
                return false;
            }

            _zedList.ForEach(z => z.Refresh());
            return false;
        }

        //双击坐标轴Y，坐标跳出窗口
        //双击坐标轴X，切换坐标单位
        private void zed_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Position decides the action: left of the plot rectangle and within its height means
            // the Y axis, below it and within its width means the X axis.
            RectangleF rectangle = ((ZedGraphControl)sender).GraphPane.Chart.Rect;

            if (e.Location.X < rectangle.X
                && e.Location.Y > rectangle.Y
                && e.Location.Y < rectangle.Bottom)
            {
                CurveXisAttributeForm curveXisAtti = new CurveXisAttributeForm
                {
                    Location = Cursor.Position
                };
                // The dialog starts from the current magnitude of the first Y axis of the clicked
                // chart, but the result is applied to the selected tab.
                CurveXisAttributeForm.Yxispower = ((ZedGraphControl)sender).GraphPane.YAxisList[0].Scale.Mag;

                if (curveXisAtti.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                ChangeChartYxis(tabControl1.SelectedIndex);
            }
            else if (e.Location.X > rectangle.X
                     && e.Location.X < rectangle.Right)
            {
                if (e.Location.Y > rectangle.Bottom)
                {
                    // Labels are rewritten while SwitchCoordinate still holds the old unit, and
                    // the flag is flipped afterwards; true means time labels are shown, so
                    // ChangeZedChartUnits writes counts and the flag becomes false.
                    _zedList.ForEach(ChangeZedChartUnits);
                    SwitchCoordinate = !SwitchCoordinate;
                }
            }
        }

        /// <summary>
        /// 重绘游标
        /// </summary>
        private void zed_RefreshCursor(object sender, EventArgs e)
        {
            // Handles the chart's DrawCursor event by redrawing cursors on the selected tab, and
            // only in cursor mode.
            if (!_hascursor)
            {
                return;
            }

            ZedGraphControl z = _zedList[tabControl1.SelectedIndex];

            if (z == null)
            {
                return;
            }

            Graphics g = z.CreateGraphics();
            Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Solid };
            RectangleF rectangle = z.GraphPane.Chart.Rect;
            cursorSetting1.DrawCursor(z, pen, rectangle, g);
        }
        #endregion

        #region paraconfig
        //头数据读取正确后，启动采样数据接受线程
        private void paraConfig1_ReadSampleData(object sender, EventArgs e)
        {
            // Clears the previous virtual data and cursor rows, shows a wait cursor and progress
            // bar, reads the raw samples, splits them into per-channel lists in
            // SampleConfig.DataSampled, scales speed and torque channels and derives virtual
            // channels; drawing waits for GetSampConfigAndData.
            _virtualDataList.Clear();
            Cursor = Cursors.WaitCursor;
            cursorSetting1.ChangeAddCursorBtnState(false);
            cursorSetting1.ClearDGRows();
            progressBarRead.Value = 0;
            progressBarRead.Visible = true;
            // The maximum sample count is set before reading so ReadData knows how much to fetch.
            SampleConfig.SampMaxNumber = SampleConfig.GetByteNum();
            SampleConfig.DataSampled = new List<List<double>>();

            int i;
            List<double> tempdata;

            //初始化存储数据集
            for (i = 0; i < ServoProject.SampleChannel.Count; i++)
            {
                tempdata = new List<double>();
                SampleConfig.DataSampled.Add(tempdata);
            }

            //获取每个通道数据所占用的字节数
            int[] wordlength = new int[ServoProject.SampleChannel.Count];

            // Byte width of each channel from its data type; widths other than 4 are later read as
            // 8 bytes.
            for (int j = 0; j < ServoProject.SampleChannel.Count; j++)
            {
                wordlength[j] = SampleConfig.GetLengthByDataType(
                    SampleConfig.GetDataTypeByChannelType(ServoProject.SampleChannel[j]));
            }

            //获取一次采样所获取的数据字节长度
            int temp = 0;

            // temp is the length of one sample record, the sum of all channel widths.
            for (i = 0; i < wordlength.Length; i++)
            {
                temp += wordlength[i];
            }

            //获取每个通道数据的累计字节偏移
            int[] temp2 = new int[wordlength.Length];
            Array.Copy(wordlength, 0, temp2, 0, wordlength.Length);

            // Turns widths into cumulative end offsets; widths 4, 8, 4 give record length 16 and
            // offsets 4, 12, 16.
            for (int j = 0; j < temp2.Length; j++)
            {
                if (j != 0)
                {
                    temp2[j] += temp2[j - 1];
                }
            }

            // A zero record length returns before any device read.
            if (temp == 0)
            {
                return;
            }

            byte[] getdata;

            try
            {
                // ProgressNotify receives progress during the read; a null stream ends the handler
                // without parsing.
                MemoryStream ms = SampleConfig.ReadData(ProgressNotify);
                if (ms == null)
                {
                    return;
                }

                getdata = ms.ToArray();
                ms.Dispose();
                ms.Close();
            }
            catch (Exception)
            {
                this.Cursor = Cursors.Arrow;
                throw;
            }


            // Only whole records are parsed, because the integer division drops a trailing partial
            // record.
            for (int i2 = 0; i2 < getdata.Length / temp; i2++)
            {
                for (int j = 0; j < wordlength.Length; j++)
                {
                    if (wordlength[j] == 4)
                    {
                        if (i2 * temp + temp2[j] <= getdata.Length)
                        {
                            // A 4-byte channel takes the four bytes ending at its offset; with the
                            // widths above, channel 0 of record 2 uses bytes 32 to 35.
                            byte[] bytedata = {
                                getdata[i2*temp + temp2[j] - 4], getdata[i2*temp + temp2[j] - 3],
                                getdata[i2 * temp+temp2[j] - 2], getdata[i2 * temp + temp2[j] - 1]
                            };
                            // The bytes are converted by the channel's data type and the result is
                            // parsed back to double through its string form.
                            SampleConfig.ByteConvert(out object convertdata,
                                bytedata, SampleConfig.GetDataTypeByChannelType(ServoProject.SampleChannel[j]));
                            SampleConfig.DataSampled[j].Add(double.Parse(convertdata.ToString()));
                        }
                    }
                    else
                    {
                        if (i2 * temp + temp2[j] <= getdata.Length)
                        {
                            // An 8-byte channel ends at its offset; channel 1 of record 2 uses
                            // bytes 2*16+12-8 = 40 through 47.
                            byte[] bytedata = {
                                getdata[i2*temp + temp2[j] - 8], getdata[i2*temp + temp2[j] - 7],
                                getdata[i2*temp + temp2[j] - 6], getdata[i2*temp + temp2[j] - 5],
                                getdata[i2*temp + temp2[j] - 4], getdata[i2*temp + temp2[j] - 3],
                                getdata[i2 * temp+temp2[j] - 2], getdata[i2 * temp + temp2[j] - 1]
                            };
                            SampleConfig.ByteConvert(out object convertdata,
                                bytedata, SampleConfig.GetDataTypeByChannelType(ServoProject.SampleChannel[j]));
                            SampleConfig.DataSampled[j].Add(double.Parse(convertdata.ToString()));
                        }
                    }
                }
            }

            // Scaling runs after all records are parsed, once per channel list.
            for (int i2 = 0; i2 < SampleConfig.DataSampled.Count; i2++)
            {
                //转速单位换算
                if (ServoProject.SampleChannel[i2] == 769 || ServoProject.SampleChannel[i2] == 770
                    || ServoProject.SampleChannel[i2] == 800 || ServoProject.SampleChannel[i2] == 29441
                    || ServoProject.SampleChannel[i2] == 29442 || ServoProject.SampleChannel[i2] == 29472)
                {
                    // With valid motor info a speed value is scaled by maximum speed and 1.1, e.g.
                    // 0.5 with Maxspeed 3000 gives 1650; otherwise it is multiplied by Rate.
                    if (ServoInformation.SerMotInfo.Check())
                    {
                        var max = Convert.ToInt32(ServoInformation.SerMotInfo.Maxspeed);
                        for (int o = 0; o < SampleConfig.DataSampled[i2].Count; o++)
                        {
                            SampleConfig.DataSampled[i2][o] = SampleConfig.DataSampled[i2][o] * max * 1.1;
                        }
                    }
                    else
                    {
                        for (int o = 0; o < SampleConfig.DataSampled[i2].Count; o++)
                        {
                            SampleConfig.DataSampled[i2][o] = SampleConfig.DataSampled[i2][o] * Rate;
                        }
                    }
                }

                //扭矩单位换算
                if (ServoProject.SampleChannel[i2] == 1282 || ServoProject.SampleChannel[i2] == 29954)
                {
                    // Torque channels are multiplied by 10.
                    for (int o = 0; o < SampleConfig.DataSampled[i2].Count; o++)
                    {
                        SampleConfig.DataSampled[i2][o] = SampleConfig.DataSampled[i2][o] * 10;
                    }
                }

                // Virtual channels are derived from the already scaled values, so a scaled speed
                // channel yields a scaled difference.
                JudgeVirtualChannel(ServoProject.SampleChannel[i2], SampleConfig.DataSampled[i2]);
            }
        }

        //关闭进度条
        private void paraConfig1_ChangeProcessBarVisible(object sender, EventArgs e)
        {
            // Hides the progress bar on the panel's request.
            progressBarRead.Visible = false;
        }

        //改变Chart的默认值，为了防止Cleared数组为空
        private void paraConfig1_ChangeTabPage(object sender, EventArgs e)
        {
            // The tab number in the event is 1-based; values below 1 keep the current tab but
            // still refresh it and leave cursor mode.
            if (((TabIndex)e).Tabindex >= 1)
            {
                tabControl1.SelectedIndex = ((TabIndex)e).Tabindex - 1;
            }

            _zedList[tabControl1.SelectedIndex].Refresh();
            InitCompareCursorComb();
            cursorSetting1.ChangeAddCursorBtnState(false);
            ResetCursorMark();
        }

        /// <summary>
        /// 从文件中获取SampConfigAndData中的数据
        /// </summary>
        private void paraConfig1_GetSampConfigAndData(object sender, EventArgs e)
        {
            // Receives the assembled data after a device read and makes it the shared data before
            // drawing.
            ServoSaveData.ServoDatas.SampData = e as SampConfigAndData;

            //设置通道列表显示值
            _channelconfignames =
                SampleConfig.ChannelConfig_Name(ServoSaveData.ServoDatas.SampData.ChannelConfig, InitControl.SampRegVal);
            DrawAllCharts(ServoSaveData.ServoDatas.SampData);
            // Completes the bar, which ProgressNotify held at most at 90, and ends the wait cursor
            // set in ReadSampleData.
            progressBarRead.Value = 100;
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 响应选择框状态发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paraConfig1_ChangeCruveVisiable(object sender, EventArgs e)
        {
            // Ignores null arguments and panes not yet drawn; PaneIndex is 1-based.
            _cruveAttribute = e as CruveAttribute;

            if (_cruveAttribute == null || !HasChart[_cruveAttribute.PaneIndex - 1])
            {
                return;
            }

            GraphPane myPane = _zedList[_cruveAttribute.PaneIndex - 1].GraphPane;

            //选中曲线序号
            int shift = 0;
            // Sums the curve counts of earlier tabs; for PaneIndex 3 with 4 and 3 curves before
            // it, shift is 7 and global curve 9 becomes local index 9-1-7 = 1.
            for (int i = _cruveAttribute.PaneIndex; i-- > 1;)
            {
                shift += ServoSaveData.ServoDatas.SampData.ChannelColor[i - 1].Count;
            }

            myPane.CurveList[_cruveAttribute.CruveIndex - 1 - shift].IsVisible = _cruveAttribute.ShowState;
            // Axis titles and visibility follow the visible curves, then Y ranges are recomputed
            // through the selected tab.
            SetPanelYxisState(myPane);
            zed_ResetScale(null, null);
        }

        //改变曲线的显示轴
        private void paraConfig1_ChangeCrvueDisplayAxis(object sender, EventArgs e)
        {
            // Same pane and index mapping as the visibility handler; ignores null arguments and
            // undrawn panes.
            _cruveAttribute = e as CruveAttribute;

            if (_cruveAttribute == null || !HasChart[_cruveAttribute.PaneIndex - 1])
            {
                return;
            }

            GraphPane myPane = _zedList[_cruveAttribute.PaneIndex - 1].GraphPane;

            //选中曲线序号
            int shift = 0;
            for (int i = _cruveAttribute.PaneIndex; i-- > 1;)
            {
                shift += ServoSaveData.ServoDatas.SampData.ChannelColor[i - 1].Count;
            }

            // Display code 0 maps to YAxisList[1], 1 to YAxis, 2 to Y2Axis and 3 to Y2AxisList[1],
            // as in SetCurveYxisAttr.
            myPane.CurveList[_cruveAttribute.CruveIndex - 1 - shift].IsY2Axis = _cruveAttribute.DisplayIndex > 1;
            myPane.CurveList[_cruveAttribute.CruveIndex - 1 - shift].YAxisIndex =
                _cruveAttribute.DisplayIndex > 1 ? _cruveAttribute.DisplayIndex - 2 :
                _cruveAttribute.DisplayIndex == 1 ? 0 : 1;
            // The stored code is updated too, so later resets and redraws keep the new axis.
            ServoSaveData.ServoDatas.SampData.DisplayAxis[_cruveAttribute.PaneIndex - 1]
                [_cruveAttribute.CruveIndex - 1 - shift] = _cruveAttribute.DisplayIndex;
            SetPanelYxisState(myPane);

            if (myPane.CurveList.Count != 0)
            {
                AdjustYxisScaleRange(myPane, ServoSaveData.ServoDatas.SampData.DisplayAxis,
                    _cruveAttribute.PaneIndex - 1);
            }

            _zedList[_cruveAttribute.PaneIndex - 1].AxisChange();
            _zedList[_cruveAttribute.PaneIndex - 1].Invalidate();
            // Processes pending window messages so the chart repaints at once.
            Application.DoEvents();
        }

        //改变曲线颜色
        private void paraConfig1_ChangeCruveColor(object sender, EventArgs e)
        {
            // Same pane and index mapping as the other curve handlers; only the color of the one
            // curve changes.
            _cruveAttribute = e as CruveAttribute;

            if (_cruveAttribute == null || !HasChart[_cruveAttribute.PaneIndex - 1])
            {
                return;
            }

            GraphPane myPane = _zedList[_cruveAttribute.PaneIndex - 1].GraphPane;

            //选中曲线序号
            int shift = 0;
            for (int i = _cruveAttribute.PaneIndex; i-- > 1;)
            {
                shift += ServoSaveData.ServoDatas.SampData.ChannelColor[i - 1].Count;
            }

            myPane.CurveList[_cruveAttribute.CruveIndex - 1 - shift].Color = _cruveAttribute.CruveColor;
            _zedList[_cruveAttribute.PaneIndex - 1].AxisChange();
            _zedList[_cruveAttribute.PaneIndex - 1].Invalidate();
        }
        #endregion
        #region cursorsetting
        /// <summary>
        /// Enters cursor mode: the flag gates drawing, the timer repaints cursors, and zoom and
        /// context menus are turned off on all four charts so clicks place cursors.
        /// </summary>
        private void cursorSetting1_AddCursorBtnClicked(object sender, EventArgs e)
        {
            _hascursor = true;
            timer1.Start();
            _zedList.ForEach(z => ChangeZedGraphAttr(z, false));
        }

        /// <summary>
        /// ResetCursorMark ends cursor mode and restores zoom; refreshing the charts removes lines
        /// that were drawn outside their paint.
        /// </summary>
        private void cursorSetting1_ClearCursorBtnClicked(object sender, EventArgs e)
        {
            ResetCursorMark();
            timer1.Stop();
            _zedList.ForEach(z => z.Refresh());
        }
        #endregion

        #region shpaebutton
        /// <summary>
        /// 曲线关闭与打开图形显示按钮，隐藏conflistcontrol
        /// </summary>
        private void shapeButton1_Click_1(object sender, EventArgs e)
        {
            // paraConfig1 sits in panel2, so its Visible flag reflects whether the side panels are
            // shown; shown panels are hidden with 13-point fonts, hidden ones are shown with
            // 17-point fonts.
            bool boo = paraConfig1.Visible;

            panel1.Visible = !boo;
            panel2.Visible = !boo;
            SetAllTextSize(boo ? 13 : 17);
        }
        #endregion

        #region shpesplitter
        /// <summary>
        /// 显示隐藏增加波形和减少波形的界面
        /// </summary>
        private void shapeSplitter1_MouseClick(object sender, MouseEventArgs e)
        {
            // Acts only while the mouse cursor is the hand shape or no current cursor is set.
            if (Cursor.Current != null && !Cursor.Current.Equals(Cursors.Hand))
            {
                return;
            }

            _panelSize = !_panelSize;
            panel3.Visible = _panelSize;
            shapeSplitter1.Invalidate();
            shapeButton1.Visible = false;
            shapeButton1.Visible = true;
        }
        #endregion
        #endregion
        #region 方法

        /// <summary>
        /// 重置鼠标标记数据
        /// </summary>
        private void ResetCursorMark()
        {
            // Clears the cursor flag and cursor settings and re-enables zoom and context menus on
            // all charts.
            _hascursor = false;
            cursorSetting1.ResetCursorAttr();
            _zedList.ForEach(z => ChangeZedGraphAttr(z, true));
        }

        /// <summary>
        /// With visible false the context menu, horizontal and vertical zoom are off and no mouse
        /// button zooms.
        /// </summary>
        private static void ChangeZedGraphAttr(ZedGraphControl z, bool visible)
        {
            z.IsShowContextMenu = visible;
            z.ZoomButtons = visible ? MouseButtons.Left : 0;
            z.IsEnableHZoom = visible;
            z.IsEnableVZoom = visible;
        }

        /// <summary>
        /// 把采样数据存储为csv格式文件
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="data">数据源</param>
        private void WriteCsv(string path, IList<List<double>> data)
        {
            // Writes the selected tab's real channels only; virtual names are dropped from each
            // tab's list, so column offsets count real channels alone.
            int index = 0;

            List<List<string>> strs = new List<List<string>>();
            List<string> vstrs = new List<string>
            {
                Lang.Tr("速度反馈（虚拟通道RPM）"),
                Lang.Tr("速度指令（虚拟通道RPM）"),
                Lang.Tr("加速度（虚拟通道RPM/ms）")
            }; //虚拟量太长跳过
            _channelconfignames.ForEach(names => strs.Add(names.FindAll(n => !vstrs.Contains(n))));

            // index counts real channels in earlier tabs and len ends after this tab; with 3 real
            // channels before and 2 here, data columns 3 and 4 are written.
            int len = strs[tabControl1.SelectedIndex].Count;

            for (int i = tabControl1.SelectedIndex; i > 0; i--)
            {
                index += strs[i - 1].Count;
                len += strs[i - 1].Count;
            }

            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);

            // Text is written in the system default ANSI code page.
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);

            string tempstr = "Count,Time/ms,";

            for (int i = 0; i < strs[tabControl1.SelectedIndex].Count; i++)
            {
                tempstr += strs[tabControl1.SelectedIndex][i];
                if (i < strs[tabControl1.SelectedIndex].Count - 1)
                {
                    tempstr += ",";
                }
            }

            sw.WriteLine(tempstr);
            // The time column is i*1000/frequency in ms, e.g. at 4000 Hz row 2 reads 0.5.
            double samplingFre = double.Parse(SampleConfig.SaveConfig.SamplingFre);//按采样频率进行

            // Row count comes from the first column of the selected tab.
            for (int i = 0; i < data[index].Count; i++)
            {
                tempstr = $"{i},{i * 1000 * (1 / samplingFre)},";
                for (int j = index; j < len; j++)
                {
                    tempstr += data[j][i];
                    if (j < len - 1)
                    {
                        tempstr += ",";
                    }
                }

                sw.WriteLine(tempstr);
            }

            // Closing the writer also closes the file stream beneath it.
            sw.Close();
        }

        /// <summary>
        /// Redraws stored data on load only when frequency, ratio and times are present and the
        /// mode is nonzero.
        /// </summary>
        private void UpdateUi()
        {
            if (ServoSaveData.ServoDatas.SampData == null)
            {
                return;
            }

            if (ServoSaveData.ServoDatas.SampData.SampFreq == null
                || ServoSaveData.ServoDatas.SampData.SampMode == 0
                || ServoSaveData.ServoDatas.SampData.SampRatio == null
                || ServoSaveData.ServoDatas.SampData.SampTimes == null)
            {
                return;
            }

            InitAndDrawCharts();//初始化波形界面
        }

        /// <summary>
        /// Maps read progress onto 0 to 90 with integer math, e.g. 50 becomes 45; the last step to
        /// 100 happens in GetSampConfigAndData.
        /// </summary>
        private void ProgressNotify(int progress)
        {
            progressBarRead.Value = progress * 9 / 10;
        }

        /// <summary>
        /// 处理关闭文件时的数据
        /// </summary>
        private void HandleSaveData()
        {
            // Puts the derived curves into the saved data and marks every channel as shown,
            // changing the shared ChannelState lists in place.
            ServoSaveData.ServoDatas.SampData.VirtualDataList = _virtualDataList;

            foreach (var list in ServoSaveData.ServoDatas.SampData.ChannelState)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = true;
                }
            }
        }

        /// <summary>
        /// 设定X,Y轴的绘制比例，曲线名称，曲线颜色，创建线及线节点
        /// </summary>
        private static void SetCurveAttribute(GraphPane myPane,
            string name, PointPairList list, List<string> color, int index, List<bool> Isshown)
        {
            // Adds the curve with its HTML color, then sets visibility through CurveList[index],
            // which is the curve just added because the pane was cleared and curves are added in
            // local order.
            LineItem myCurve = myPane.AddCurve(name, list, ColorTranslator.FromHtml(color[index]), SymbolType.None);
            myCurve.Symbol.Fill = new Fill(Color.White);

            myPane.CurveList[index].IsVisible = Isshown[index];

            // Local positions above 3 keep their curve but skip axis styling.
            if (index < 0 || index > 3)
            {
                return;
            }

            // Styling cascades by position: 3 styles Y2AxisList[1], 2 and up Y2Axis, 1 and up
            // YAxis, and every position YAxisList[1]; the axis visibility set here is replaced
            // later by SetPanelYxisState.
            if (index == 3)
            {
                myPane.Y2AxisList[1].IsVisible = Isshown[3];
                myPane.Y2AxisList[1].Scale.FontSpec.Size = 17;
                myPane.Y2AxisList[1].Title.FontSpec.Size = 17;
                myPane.Y2AxisList[1].MajorTic.IsInside = false;
                myPane.Y2AxisList[1].MinorTic.IsInside = false;
                myPane.Y2AxisList[1].MajorTic.IsOpposite = false;
                myPane.Y2AxisList[1].MinorTic.IsOpposite = false;
                myPane.Y2AxisList[1].Scale.Align = AlignP.Inside;
            }

            if (index >= 2)
            {
                myPane.Y2Axis.IsVisible = Isshown[2];
                myPane.Y2Axis.Scale.FontSpec.Size = 17;
                myPane.Y2Axis.Title.FontSpec.Size = 17;
                myPane.Y2Axis.MajorTic.IsOpposite = false;
                myPane.Y2Axis.MinorTic.IsOpposite = false;
                myPane.Y2Axis.Scale.Align = AlignP.Inside;
            }

            if (index >= 1)
            {
                myPane.YAxisList[0].IsVisible = Isshown[1];
                myPane.YAxisList[0].Title.IsVisible = Isshown[1];
                myPane.YAxis.Scale.FontSpec.Size = 17;
                myPane.YAxis.Title.FontSpec.Size = 17;
                myPane.YAxis.MajorTic.IsOpposite = false;
                myPane.YAxis.MinorTic.IsOpposite = false;
                myPane.YAxis.Scale.Align = AlignP.Inside;
            }

            myPane.YAxisList[1].IsVisible = Isshown[0];
            myPane.YAxisList[1].Scale.FontSpec.Size = 17;
            myPane.YAxisList[1].Title.FontSpec.Size = 17;
            myPane.YAxisList[1].MajorTic.IsInside = false;
            myPane.YAxisList[1].MinorTic.IsInside = false;
            myPane.YAxisList[1].MajorTic.IsOpposite = false;
            myPane.YAxisList[1].MinorTic.IsOpposite = false;
            myPane.YAxisList[1].Scale.Align = AlignP.Inside;
        }

        private void ChangeZedChartUnits(ZedGraphControl z)
        {
            // Panes never drawn are skipped; labels cover SampData[0].Count points.
            int idx = _zedList.IndexOf(z);

            if (!HasChart[idx])
            {
                return;
            }

            GraphPane myPane = z.GraphPane;

            int length = ServoSaveData.ServoDatas.SampData.SampData != null
                ? ServoSaveData.ServoDatas.SampData.SampData[0].Count
                : 0;

            string[] textlabels = new string[length];

            // The frequency is read once per session from SampleConfig.SaveConfig, while DrawLines
            // labels use SampData.SampFreq.
            if (!CoordinateChang)
            {
                _frequency = double.Parse(SampleConfig.SaveConfig.SamplingFre);//按采样频率进行
                CoordinateChang = true;
            }

            if (ServoSaveData.ServoDatas.SampData.SampData != null)
            {
                for (int j = 0; j < ServoSaveData.ServoDatas.SampData.SampData[0].Count; j++)
                {
                    // Writes the opposite of the current unit: with SwitchCoordinate false, point
                    // 5 at 1000 Hz is labelled 5 ms; with true, it is labelled 5.
                    textlabels[j] = !SwitchCoordinate
                      ? Utility.GetAccurateVal(j * 1000 * (1 / _frequency)).ToString() : j.ToString();
                }
            }

            myPane.XAxis.Scale.TextLabels = textlabels;
            myPane.XAxis.Title.Text = !SwitchCoordinate ? "/ms" : Lang.Tr("/次");
            myPane.XAxis.Scale.MinorStepAuto = true;
            myPane.XAxis.Scale.MajorStepAuto = true;
            RefreshZed(z);
        }

        /// <summary>
        /// 设置全部文本
        /// </summary>
        private void SetAllTextSize(int size)
        {
            // Panes without curves are skipped, and only visible Y axes get the new size.
            _zedList.ForEach(z =>
            {
                var pane = z.GraphPane;

                if (pane.CurveList.Count <= 0)
                {
                    return;
                }

                try
                {
                    if (pane.Y2Axis.IsVisible)
                    {
                        pane.Y2Axis.Scale.FontSpec.Size = size;
                        pane.Y2Axis.Title.FontSpec.Size = size;
                    }

                    if (pane.Y2AxisList[1].IsVisible)
                    {
                        pane.Y2AxisList[1].Scale.FontSpec.Size = size;
                        pane.Y2AxisList[1].Title.FontSpec.Size = size;
                    }

                    if (pane.YAxisList[1].IsVisible)
                    {
                        pane.YAxisList[1].Scale.FontSpec.Size = size;
                        pane.YAxisList[1].Title.FontSpec.Size = size;
                    }

                    if (pane.YAxis.IsVisible)
                    {
                        pane.YAxis.Scale.FontSpec.Size = size;
                        pane.YAxis.Title.FontSpec.Size = size;
                    }

                    pane.XAxis.Scale.FontSpec.Size = size;
                    pane.XAxis.Title.FontSpec.Size = size;
                    pane.Legend.FontSpec.Size = size;
                }
                catch
                {
                    //ignored
                }
            });
        }

        /// <summary>
        /// 绘画全部曲线
        /// </summary>
        /// <param name="data"></param>
        private void DrawAllCharts(SampConfigAndData data)
        {
            // Resets the real-channel cursor, finds virtual positions from the shared
            // ChannelConfig, draws every tab in order, then reloads the cursor channel list and
            // leaves cursor mode; both callers pass the shared SampData.
            _actualDataIndex = 0;
            GetVirtualChannelIndexInCharts(ServoSaveData.ServoDatas.SampData.ChannelConfig, out _virtualChannel);
            _zedList.ForEach(z => DrawLines(z, data, _virtualChannel));
            InitCompareCursorComb();
            ResetCursorMark();
        }

        /// <summary>
        /// 绘画曲线
        /// </summary>
        /// <param name="z"></param>
        /// <param name="data"></param>
        /// <param name="virtualchannel"></param>
        private void DrawLines(ZedGraphControl z, SampConfigAndData data, List<List<VirtualCurveInfo>> virtualchannel)
        {
            int tabindex = _zedList.IndexOf(z);
            // Marked drawn even when the tab ends up with no curves.
            HasChart[tabindex] = true;

            z.GraphPane.CurveList.Clear();
            GraphPane myPane = z.GraphPane;

            myPane.XAxis.Type = AxisType.Text;
            myPane.XAxis.Scale.MinorStepAuto = true;
            myPane.XAxis.Scale.MajorStepAuto = true;
            myPane.XAxis.Scale.FontSpec.Size = 17;
            myPane.XAxis.Title.FontSpec.Size = 17;
            myPane.Legend.FontSpec.Size = 17;
            myPane.Title.IsVisible = false;
            myPane.XAxis.Title.IsVisible = true;

            // Each pane gets a second Y and Y2 axis so positions 0 to 3 always have an axis to
            // use.
            if (myPane.YAxisList.Count < 2)
            {
                myPane.YAxisList.Add(new YAxis());
            }

            myPane.YAxisList[1].IsVisible = false;

            if (myPane.Y2AxisList.Count < 2)
            {
                myPane.Y2AxisList.Add(new Y2Axis());
            }

            myPane.YAxis.Title.Text = "";
            myPane.YAxisList[1].Title.Text = "";
            myPane.Y2Axis.Title.Text = "";
            myPane.Y2AxisList[1].Title.Text = "";
            // All axes start hidden; SetPanelYxisState later shows those carrying visible curves.
            myPane.YAxis.IsVisible = false;
            myPane.YAxisList[1].IsVisible = false;
            myPane.Y2Axis.IsVisible = false;
            myPane.Y2AxisList[1].IsVisible = false;
            myPane.XAxis.Title.Text = !SwitchCoordinate ? Lang.Tr("/次") : "/ms";

            myPane.Chart.Fill = new Fill(Color.WhiteSmoke);

            int datalength = data.SampData != null
                ? data.SampData[0].Count
                : 0;
            string[] textLabels = new string[datalength];

            //选中控件中需要进行绘画的曲线数量
            int shift = 0, sum = data.ChannelColor[tabindex].Count;

            for (int i = tabindex; i > 0; i--)
            {
                shift += data.ChannelColor[i - 1].Count;
                sum += data.ChannelColor[i - 1].Count;
            }

            //i序号为全部曲线序号，j为当前画布中的曲线序号
            for (int i = shift, j = 0; i < sum; i++, j++)
            {
                PointPairList curvedatasource = new PointPairList();

                // A real channel consumes the next SampData list; a virtual one takes the first
                // _virtualDataList entry with its code, or stays empty when none matches.
                if (!JudgeCurveDataSource(j, virtualchannel[tabindex]))
                {
                    if (data.SampData != null)
                    {
                        AddDataToCurveDataSource(curvedatasource, data.SampData[_actualDataIndex],
                            i, textLabels);
                    }

                    _actualDataIndex++;
                }
                else
                {
                    List<double> vsData = new List<double>();

                    foreach (var vsdata in _virtualDataList)
                    {
                        if (vsdata.vcVal == data.ChannelConfig[tabindex][j])
                        {
                            vsData = vsdata.vcData;
                            break;
                        }
                    }

                    AddDataToCurveDataSource(curvedatasource, vsData, i, textLabels);
                }

                SetCurveAttribute(myPane, _channelconfignames[tabindex][j], curvedatasource,
                    data.ChannelColor[tabindex],
                    j, data.ChannelState[tabindex]);
            }

            if (myPane.CurveList.Count > 0)
            {
                // Axis assignment from the stored codes comes before axis titles, which depend on
                // it.
                SetCurveYxisAttr(myPane, data.DisplayAxis[tabindex]);
                SetPanelYxisState(myPane);
            }

            myPane.XAxis.Scale.TextLabels = textLabels;
            // The default scale is restored first, then fixed Y limits are set from the data.
            z.RestoreScale(myPane);

            if (myPane.CurveList.Count != 0)
            {
                AdjustYxisScaleRange(myPane, data.DisplayAxis, tabindex);
            }

            RefreshZed(z);
        }

        /// <summary>
        /// 向曲线数据源中添加数据
        /// </summary>
        /// <param name="list">曲线主体</param>
        /// <param name="datasource">曲线数据</param>
        /// <param name="curveindex">横轴</param>
        /// <param name="labels">X轴显示数据</param>
        private void AddDataToCurveDataSource(PointPairList list, List<double> datasource,
            int curveindex, string[] labels)
        {
            // Every point gets the curve's global index as its X value on this Text-type X axis,
            // and labels are filled by position, so the array must be at least as long as the
            // data.
            for (int i = 0; i < datasource.Count; i++)
            {
                list.Add(curveindex, Utility.GetAccurateVal(datasource[i]));
                // With SwitchCoordinate true the label is time in ms, e.g. SampFreq 2000 at point
                // 3 gives 1.5; otherwise it is the point number.
                labels[i] = !SwitchCoordinate
                    ? i.ToString()
                    : Utility.GetAccurateVal(i * 1000 * (1 / double.Parse(ServoSaveData.ServoDatas.SampData.SampFreq)))
                        .ToString();
            }
        }

        /// <summary>
        /// 判断是否为虚拟通道，若存在将差分后的数据添加至虚拟数据集
        /// </summary>
        /// <param name="value">通道号</param>
        /// <param name="data">数据</param>
        private void JudgeVirtualChannel(short value, List<double> data)
        {
            //校正编码器位置指令偏差量通道，校正编码器位置指令偏差量通道(32bit)，电机辅助编码器速度反馈，
            //负载侧编码器速度反馈，外置绝对值编码器掉电计圈数，插补后的光栅尺反馈值
            if (value != 17412 && value != 17490 && value != 5684 && value != 1604
                && value != 29442 && value != 770 && value != 17409 && value != 17410)
            {
                return;
            }

            // Factors: k1 is frequency times 60 over feed precision, k2 is k1 times gear ratio, k3
            // is frequency over 1000; at 4000 Hz k3 is 4.
            int a = Convert.ToInt32(SampleConfig.SaveConfig.SamplingFre) * 60;
            double k1 = a / Convert.ToDouble(ServoInformation.SerMotInfo.Feedprecision);
            double k2 = k1 * ServoInformation.GetGearRatio();
            double k3 = Convert.ToInt32(SampleConfig.SaveConfig.SamplingFre) / 1000.0;

            //负载侧编码器速度反馈
            if (value == 17490)
            {
                AddVirtualData(-770, data, k2);
            }

            //校正编码器位置偏差速度，电机辅助编码器速度反馈
            if (value == 5684 || value == 1604)
            {
                AddVirtualData(-769, data, k2);
            }

            //校正编码器位置指令偏差量通道，校正编码器位置指令偏差量通道(32bit)
            //插补后的光栅尺反馈值K = a/反馈分辨率1/反馈分辨率
            if (value == 17409 || value == 17410)
            {
                AddVirtualData(-769, data, k1);
            }

            //外置绝对值编码器掉电计圈数
            if (value == 17412)
            {
                AddVirtualData(-770, data, k1);
            }

            // These two codes feed the acceleration virtual channel.
            if (value == 29442 || value == 770)
            {
                AddVirtualData(-2, data, k3);
            }
        }

        /// <summary>
        /// Stores the first-order difference of the data, weighted by k, under a negative virtual
        /// code; two source channels with the same target add two entries, and DrawLines uses the
        /// first.
        /// </summary>
        private void AddVirtualData(short channel, List<double> virtualData, double k)
        {
            VCInfo temp;
            temp.vcVal = channel;
            temp.vcData = DataAlgorithm.First_Order_Difference(virtualData, k);
            _virtualDataList.Add(temp);
        }

        /// <summary>
        /// 获取画布上两个虚拟通道的位置
        /// </summary>
        /// <param name="channelCofig">画布通道配置信息集</param>
        /// <param name="virtualChannel">虚拟通道位置输出</param>
        private void GetVirtualChannelIndexInCharts(
            List<List<int>> channelCofig, out List<List<VirtualCurveInfo>> virtualChannel)
        {
            // Per tab, records the local position, display name and code of each curve whose
            // configured channel is one of the three virtual codes.
            virtualChannel = new List<List<VirtualCurveInfo>>();

            for (int i = 0; i < channelCofig.Count; i++)
            {
                List<VirtualCurveInfo> vlist = new List<VirtualCurveInfo>();

                for (int j = 0; j < channelCofig[i].Count; j++)
                {
                    if (channelCofig[i][j] == -770)
                    {
                        vlist.Add(new VirtualCurveInfo
                        {
                            CurveIndex = j,
                            CurveName = Lang.Tr("速度反馈（虚拟通道RPM）"),
                            CruveVal = -770
                        });
                    }

                    if (channelCofig[i][j] == -769)
                    {
                        vlist.Add(new VirtualCurveInfo
                        {
                            CurveIndex = j,
                            CurveName = Lang.Tr("速度指令（虚拟通道RPM）"),
                            CruveVal = -769
                        });
                    }

                    if (channelCofig[i][j] == -2)
                    {
                        vlist.Add(new VirtualCurveInfo
                        {
                            CurveIndex = j,
                            CurveName = Lang.Tr("加速度（虚拟通道RPM/ms）"),
                            CruveVal = -2
                        });
                    }
                }

                virtualChannel.Add(vlist);
            }
        }

        /// <summary>
        /// True when the local position belongs to a virtual curve in that tab.
        /// </summary>
        private static bool JudgeCurveDataSource(int index, List<VirtualCurveInfo> virtualchannel)
        {
            return virtualchannel.Exists(item => item.CurveIndex == index);
        }

        /// <summary>
        /// 根据Chart的状态设置PanelY轴标签
        /// </summary>
        /// <param name="mypane"></param>
        private static void SetPanelYxisState(GraphPane mypane)
        {
            // For each of the four axes, gathers the visible curves on it, shows the axis only if
            // any exist and sets its title to their labels, one per line.
            string str = string.Empty;

            var list = mypane.CurveList.FindAll(c => !c.IsY2Axis && c.YAxisIndex == 1 && c.IsVisible);
            list.ForEach(c => str += $"{c.Label.Text}\n");
            mypane.YAxisList[1].IsVisible = list.Count != 0;
            mypane.YAxisList[1].Title.Text = str;
            mypane.YAxisList[1].Title.IsVisible = list.Count != 0;
            list.Clear();
            str = string.Empty;

            list = mypane.CurveList.FindAll(c => !c.IsY2Axis && c.YAxisIndex == 0 && c.IsVisible);
            list.ForEach(c => str += $"{c.Label.Text}\n");
            mypane.YAxis.IsVisible = list.Count != 0;
            mypane.YAxis.Title.Text = str;
            mypane.YAxis.Title.IsVisible = list.Count != 0;
            list.Clear();
            str = string.Empty;

            list = mypane.CurveList.FindAll(c => c.IsY2Axis && c.YAxisIndex == 0 && c.IsVisible);
            list.ForEach(c => str += $"{c.Label.Text}\n");
            mypane.Y2Axis.IsVisible = list.Count != 0;
            mypane.Y2Axis.Title.Text = str;
            mypane.Y2Axis.Title.IsVisible = list.Count != 0;
            list.Clear();
            str = string.Empty;

            list = mypane.CurveList.FindAll(c => c.IsY2Axis && c.YAxisIndex == 1 && c.IsVisible);
            list.ForEach(c => str += $"{c.Label.Text}\n");
            mypane.Y2AxisList[1].IsVisible = list.Count != 0;
            mypane.Y2AxisList[1].Title.Text = str;
            mypane.Y2AxisList[1].Title.IsVisible = list.Count != 0;
        }

        /// <summary>
        /// 获取y轴数据的极值
        /// </summary>
        private void GetYxisRange(List<CurveItem> curves, GraphPane myPane,
            out double tMax, out double tMin)
        {
            // With no visible curves the range starts at 0 to 1 and ends at -0.1 to 1 after the
            // zero rule below.
            tMin = 0;
            tMax = 1;
            int i = 0;

            for (int j = 0; j < curves.Count; j++)
            {
                if (!curves[j].IsVisible)
                {
                    continue;
                }

                // Only the Y range of each curve is used.
                curves[j].GetRange(out _, out _, out double min, out double max, false, false, myPane);

                if (i++ == 0)
                {
                    tMax = max;
                    tMin = min;
                }

                if (max > tMax)
                {
                    tMax = max;
                }

                if (min < tMin)
                {
                    tMin = min;
                }
            }

            // Zero limits are moved to plus or minus 0.1, so the logarithm below never sees zero
            // at the top.
            if (tMax == 0)
            {
                tMax = 0.1;
            }

            if (tMin == 0)
            {
                tMin = -0.1;
            }

            // Pads both ends by a fraction of their size and centers on the data midpoint; 200 and
            // -50 give fraction 0.1, padded 220 and -55, and final limits 212.5 and -62.5.
            double middle = (tMax + tMin) / 2;
            double expo = Math.Floor(Math.Log10(Math.Abs(tMax)));
            expo = GetSuitableYxisExponential(expo);
            double allocateMax = tMax + expo * Math.Abs(tMax);
            double allocateMin = tMin - expo * Math.Abs(tMin);
            double allocateMean = allocateMax - allocateMin;
            tMax = middle + allocateMean / 2;
            tMin = middle - allocateMean / 2;
        }

        /// <summary>
        /// 校正Y轴坐标极值
        /// </summary>
        private void AdjustYxisScaleRange(GraphPane mypane,
            IList<List<int>> group, int index)
        {
            // Only the main Y axis has its automatic limits turned off here; the other axes get
            // explicit limits below.
            mypane.YAxis.Scale.MinAuto = false;
            mypane.YAxis.Scale.MaxAuto = false;

            // Runs once per curve's display code, so an axis shared by several curves is computed
            // several times with the same result.
            for (int j = 0; j < group[index].Count; j++)
            {
                List<CurveItem> curves = new List<CurveItem>();
                mypane.CurveList.ForEach(c =>
                {
                    // A non-Y2 curve is taken when its YAxisIndex is 0 for code 1 and 1 for any
                    // other code; a Y2 curve when its index equals the code minus 2.
                    if (!c.IsY2Axis)
                    {
                        if (c.YAxisIndex != (group[index][j] == 1 ? 0 : 1))
                        {
                            return;
                        }

                        curves.Add(c);
                        return;
                    }

                    if (c.YAxisIndex != group[index][j] - 2)
                    {
                        return;
                    }

                    curves.Add(c);
                });

                GetYxisRange(curves, mypane, out double max, out double min);

                switch (group[index][j])
                {
                    case 0:
                        mypane.YAxisList[1].Scale.Max = max;
                        mypane.YAxisList[1].Scale.Min = min;
                        break;
                    case 1:
                        mypane.YAxis.Scale.Max = max;
                        mypane.YAxis.Scale.Min = min;
                        break;
                    case 2:
                        mypane.Y2Axis.Scale.Max = max;
                        mypane.Y2Axis.Scale.Min = min;
                        break;
                    case 3:
                        mypane.Y2AxisList[1].Scale.Max = max;
                        mypane.Y2AxisList[1].Scale.Min = min;
                        break;
                    default:
                        // Codes outside 0 to 3 leave every scale unchanged.
                        continue;
                }
            }
        }

        /// <summary>
        /// 根据数据实时设计曲线对应放的Y轴
        /// </summary>
        /// <param name="mypane"></param>
        /// <param name="displayAxis"></param>
        private static void SetCurveYxisAttr(GraphPane mypane, List<int> displayAxis)
        {
            // Maps each code to an axis, e.g. code 3 sets IsY2Axis with index 1 and code 0 sets
            // YAxisList[1]; the pane must hold at least as many curves as codes.
            for (int j = 0; j < displayAxis.Count; j++)
            {
                mypane.CurveList[j].IsY2Axis = displayAxis[j] > 1;
                mypane.CurveList[j].YAxisIndex = displayAxis[j] > 1 ? displayAxis[j] - 2 :
                                                 displayAxis[j] == 1 ? 0 : 1;
            }
        }

        /// <summary>
        /// 改变绘图纵坐标放大倍数
        /// </summary>
        private void ChangeChartYxis(int index)
        {
            ZedGraphControl z = _zedList[index];
            GraphPane myPane = z.GraphPane;

            if (myPane.CurveList.Count <= 0)
            {
                return;
            }

            // Every Y and Y2 axis of the tab gets the same magnitude from the dialog.
            foreach (YAxis axis in myPane.YAxisList)
            {
                axis.Scale.Mag = CurveXisAttributeForm.Yxispower;
            }

            foreach (Y2Axis axis in myPane.Y2AxisList)
            {
                axis.Scale.Mag = CurveXisAttributeForm.Yxispower;
            }

            RefreshZed(z);
        }

        /// <summary>
        /// 设置坐标轴的放大倍数指数
        /// </summary>
        /// <param name="e">原始放大倍数指数</param>
        /// <returns>用户设置范围的放大倍数指数</returns>
        private double GetSuitableYxisExponential(double e)
        {
            // Maps the exponent of the largest value to a padding fraction: below -3 none, -3 to
            // -1 gives 5, 0 gives 0.5, 1 to 3 gives 1, 0.1 or 0.01, and larger values 0.005.
            if (e < -3)
            {
                return 0;
            }

            if (e < 0)
            {
                return 5;
            }

            if (e < 1)
            {
                return 0.5;
            }

            if (e <= 3)
            {
                return Math.Pow(10, (1 - e));
            }

            return 5 * Math.Pow(10, (-3));
        }

        /// <summary>
        /// Recalculates axes and then schedules a repaint.
        /// </summary>
        private void RefreshZed(ZedGraphControl z)
        {
            z.AxisChange();
            z.Invalidate();
        }
        #endregion

        #region 窗体设计器生成的代码
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem 保存ToolStripMenuItem;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private ParaConfig paraConfig1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private GroupBox groupBox2;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private TableLayoutPanel tableLayoutPanel4;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private ZedGraphControl zedGraphControl1;
        private TabPage tabPage2;
        private ZedGraphControl zedGraphControl2;
        private TabPage tabPage3;
        private ZedGraphControl zedGraphControl3;
        private TabPage tabPage4;
        private ZedGraphControl zedGraphControl4;
        private ProgressBar progressBarRead;
        private ShapeButton shapeButton1;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel3;
        private Panel panel4;
        private Panel panel3;
        private ShapeSplitter shapeSplitter1;
        private CursorSetting cursorSetting1;
        private System.Windows.Forms.Timer timer1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the layout and wires the same handler set to all four charts; the second split
        /// panel starts collapsed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveInterface));
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.progressBarRead = new ProgressBar();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.zedGraphControl1 = new ZedGraphControl();
            this.tabPage2 = new TabPage();
            this.zedGraphControl2 = new ZedGraphControl();
            this.tabPage3 = new TabPage();
            this.zedGraphControl3 = new ZedGraphControl();
            this.tabPage4 = new TabPage();
            this.zedGraphControl4 = new ZedGraphControl();
            this.groupBox2 = new GroupBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.checkBox2 = new CheckBox();
            this.checkBox1 = new CheckBox();
            this.menuStrip1 = new MenuStrip();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.保存ToolStripMenuItem = new ToolStripMenuItem();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.splitContainer1 = new SplitContainer();
            this.panel4 = new Panel();
            this.panel3 = new Panel();
            this.cursorSetting1 = new CursorSetting();
            this.paraConfig1 = new ParaConfig();
            this.shapeSplitter1 = new ShapeSplitter(this.components);
            this.shapeButton1 = new ShapeButton(this.components);
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel4.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.progressBarRead, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.shapeButton1, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.tabControl1, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // progressBarRead
            // 
            resources.ApplyResources(this.progressBarRead, "progressBarRead");
            this.progressBarRead.Name = "progressBarRead";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.zedGraphControl1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl1
            // 
            resources.ApplyResources(this.zedGraphControl1, "zedGraphControl1");
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.ExportData += new EventHandler(this.zed_ExportData);
            this.zedGraphControl1.DrawCursor += new EventHandler(this.zed_RefreshCursor);
            this.zedGraphControl1.ResetScale += new EventHandler(this.zed_ResetScale);
            this.zedGraphControl1.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.zed_ContextMenuBuilder);
            this.zedGraphControl1.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zed_MouseUpEvent);
            this.zedGraphControl1.Paint += new PaintEventHandler(this.zed_Paint);
            this.zedGraphControl1.MouseClick += new MouseEventHandler(this.zed_MouseClick);
            this.zedGraphControl1.MouseDoubleClick += new MouseEventHandler(this.zed_MouseDoubleClick);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.zedGraphControl2);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl2
            // 
            resources.ApplyResources(this.zedGraphControl2, "zedGraphControl2");
            this.zedGraphControl2.Name = "zedGraphControl2";
            this.zedGraphControl2.ScrollGrace = 0D;
            this.zedGraphControl2.ScrollMaxX = 0D;
            this.zedGraphControl2.ScrollMaxY = 0D;
            this.zedGraphControl2.ScrollMaxY2 = 0D;
            this.zedGraphControl2.ScrollMinX = 0D;
            this.zedGraphControl2.ScrollMinY = 0D;
            this.zedGraphControl2.ScrollMinY2 = 0D;
            this.zedGraphControl2.ExportData += new EventHandler(this.zed_ExportData);
            this.zedGraphControl2.DrawCursor += new EventHandler(this.zed_RefreshCursor);
            this.zedGraphControl2.ResetScale += new EventHandler(this.zed_ResetScale);
            this.zedGraphControl2.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.zed_ContextMenuBuilder);
            this.zedGraphControl2.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zed_MouseUpEvent);
            this.zedGraphControl2.Paint += new PaintEventHandler(this.zed_Paint);
            this.zedGraphControl2.MouseClick += new MouseEventHandler(this.zed_MouseClick);
            this.zedGraphControl2.MouseDoubleClick += new MouseEventHandler(this.zed_MouseDoubleClick);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.zedGraphControl3);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl3
            // 
            resources.ApplyResources(this.zedGraphControl3, "zedGraphControl3");
            this.zedGraphControl3.Name = "zedGraphControl3";
            this.zedGraphControl3.ScrollGrace = 0D;
            this.zedGraphControl3.ScrollMaxX = 0D;
            this.zedGraphControl3.ScrollMaxY = 0D;
            this.zedGraphControl3.ScrollMaxY2 = 0D;
            this.zedGraphControl3.ScrollMinX = 0D;
            this.zedGraphControl3.ScrollMinY = 0D;
            this.zedGraphControl3.ScrollMinY2 = 0D;
            this.zedGraphControl3.ExportData += new EventHandler(this.zed_ExportData);
            this.zedGraphControl3.DrawCursor += new EventHandler(this.zed_RefreshCursor);
            this.zedGraphControl3.ResetScale += new EventHandler(this.zed_ResetScale);
            this.zedGraphControl3.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.zed_ContextMenuBuilder);
            this.zedGraphControl3.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zed_MouseUpEvent);
            this.zedGraphControl3.Paint += new PaintEventHandler(this.zed_Paint);
            this.zedGraphControl3.MouseClick += new MouseEventHandler(this.zed_MouseClick);
            this.zedGraphControl3.MouseDoubleClick += new MouseEventHandler(this.zed_MouseDoubleClick);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.zedGraphControl4);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl4
            // 
            resources.ApplyResources(this.zedGraphControl4, "zedGraphControl4");
            this.zedGraphControl4.Name = "zedGraphControl4";
            this.zedGraphControl4.ScrollGrace = 0D;
            this.zedGraphControl4.ScrollMaxX = 0D;
            this.zedGraphControl4.ScrollMaxY = 0D;
            this.zedGraphControl4.ScrollMaxY2 = 0D;
            this.zedGraphControl4.ScrollMinX = 0D;
            this.zedGraphControl4.ScrollMinY = 0D;
            this.zedGraphControl4.ScrollMinY2 = 0D;
            this.zedGraphControl4.ExportData += new EventHandler(this.zed_ExportData);
            this.zedGraphControl4.DrawCursor += new EventHandler(this.zed_RefreshCursor);
            this.zedGraphControl4.ResetScale += new EventHandler(this.zed_ResetScale);
            this.zedGraphControl4.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.zed_ContextMenuBuilder);
            this.zedGraphControl4.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(this.zed_MouseUpEvent);
            this.zedGraphControl4.Paint += new PaintEventHandler(this.zed_Paint);
            this.zedGraphControl4.MouseClick += new MouseEventHandler(this.zed_MouseClick);
            this.zedGraphControl4.MouseDoubleClick += new MouseEventHandler(this.zed_MouseDoubleClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.checkBox2, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.checkBox1, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // checkBox2
            // 
            resources.ApplyResources(this.checkBox2, "checkBox2");
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = CheckState.Checked;
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // menuStrip1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.menuStrip1, 3);
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItem1, this.保存ToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Click += new EventHandler(this.toolStripMenuItem1_Click_1);
            // 
            // 保存ToolStripMenuItem
            // 
            resources.ApplyResources(this.保存ToolStripMenuItem, "保存ToolStripMenuItem");
            this.保存ToolStripMenuItem.Name = "保存ToolStripMenuItem";
            this.保存ToolStripMenuItem.Click += new EventHandler(this.保存ToolStripMenuItem_Click_1);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.menuStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cursorSetting1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.paraConfig1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 3);
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.shapeSplitter1);
            this.splitContainer1.Panel1.Controls.Add(this.panel4);
            this.splitContainer1.Panel1.Controls.Add(this.panel3);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2Collapsed = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // cursorSetting1
            // 
            resources.ApplyResources(this.cursorSetting1, "cursorSetting1");
            this.cursorSetting1.Name = "cursorSetting1";
            this.cursorSetting1.AddCursorBtnClicked += new EventHandler(this.cursorSetting1_AddCursorBtnClicked);
            this.cursorSetting1.ClearCursorBtnClicked += new EventHandler(this.cursorSetting1_ClearCursorBtnClicked);
            // 
            // paraConfig1
            // 
            resources.ApplyResources(this.paraConfig1, "paraConfig1");
            this.paraConfig1.Name = "paraConfig1";
            this.paraConfig1.GetSampConfigAndData += new EventHandler(this.paraConfig1_GetSampConfigAndData);
            this.paraConfig1.ReadSampleData += new EventHandler(this.paraConfig1_ReadSampleData);
            this.paraConfig1.ChangeCruveColor += new EventHandler(this.paraConfig1_ChangeCruveColor);
            this.paraConfig1.ChangeCruveVisiable += new EventHandler(this.paraConfig1_ChangeCruveVisiable);
            this.paraConfig1.ChangeCruveDisplayAxis += new EventHandler(this.paraConfig1_ChangeCrvueDisplayAxis);
            this.paraConfig1.ChangeProcessBarVisible += new EventHandler(this.paraConfig1_ChangeProcessBarVisible);
            this.paraConfig1.ChangeTabPage += new EventHandler(this.paraConfig1_ChangeTabPage);
            // 
            // shapeSplitter1
            // 
            resources.ApplyResources(this.shapeSplitter1, "shapeSplitter1");
            this.shapeSplitter1.Name = "shapeSplitter1";
            this.shapeSplitter1.TabStop = false;
            this.shapeSplitter1.MouseClick += new MouseEventHandler(this.shapeSplitter1_MouseClick);
            // 
            // shapeButton1
            // 
            this.shapeButton1.BackColor = SystemColors.ControlDark;
            this.shapeButton1.Circle = true;
            resources.ApplyResources(this.shapeButton1, "shapeButton1");
            this.shapeButton1.FlatAppearance.BorderSize = 0;
            this.shapeButton1.Name = "shapeButton1";
            this.shapeButton1.UseVisualStyleBackColor = false;
            this.shapeButton1.Click += new EventHandler(this.shapeButton1_Click_1);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn6.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn7.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // CurveInterface
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "CurveInterface";
            this.FormClosing += new FormClosingEventHandler(this.CurveInterface_FormClosing);
            this.Load += new EventHandler(this.CurveInterface_Load);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
