/*
 * A dockable WinForms window that samples up to four servo channels live into a ZedGraph chart,
 * records the samples and replays saved recordings. In live mode, StartMonitor fills the static
 * lists and hands them to RTMonitor; a background ReadData loop started on load is gated by
 * RTMonitor.MonitorFlag, and timer1 pulls values through AddVals into _lists. While recordFlag is
 * set, AddVals also copies each value into _saveRealTimeDatas, which SaveRecordFile writes to an
 * .rsvm file. Replay loads such a file into _historyLists, and timeDraw plots one point per
 * channel per tick. timer2 advances the shared _stime clock for both recording and replay.
 */
using CommonLib;
using Servo.ServoPara;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ZedGraph;
using ElbeLia;
using static Servo.ServoPara.NotifyEvent;

namespace Servo.WaveformCurve.RealtimeMonitor
{
    public partial class Real_TimeMonitor : DockContent
    {

        #region 字段

        #region 控件成员


        /// <summary>
        /// The four channel selectors. The list is reassigned in InitAllChannelCombox, and its
        /// order (channel one to four) is the index used by every parallel list below.
        /// </summary>
        private static List<ComboBox> _channelSet = new List<ComboBox>();

        /// <summary>
        /// Y-axis selector per channel, parallel to _channelSet by index.
        /// </summary>
        private static List<ComboBox> _channelDisplayAxis = new List<ComboBox>();

        /// <summary>
        /// Colour button per channel, parallel to _channelSet; the button's BackColor is the curve
        /// colour.
        /// </summary>
        private static List<Button> _channelColorBtn = new List<Button>();

        /// <summary>
        /// Visibility check box per channel, parallel to _channelSet.
        /// </summary>
        private static List<CheckBox> _channelShow = new List<CheckBox>();

        //所有曲线的集合，
        private static List<RollingPointPairList> _lists = new List<RollingPointPairList>();

        #endregion
        #region 录制和回放功能


        //实时采集的厉史数据集合
        private readonly List<List<double>> _historyLists = new List<List<double>>();

        //保存数据时用到
        private static RealTimeDatas _saveRealTimeDatas = new RealTimeDatas();

        /// <summary>
        /// Static, so AddVals, which is static, can test it on every sample.
        /// </summary>
        private static bool recordFlag = false;                  //保存数据时用到，启用录制功能为true
        /// <summary>
        /// Counts timer2 ticks; recording stops on its own once this passes 600.
        /// </summary>
        private int tickStart;                  //录制功能的时间计时器
        /// <summary>
        /// Index of the next sample to plot during replay; it is shared by all channels of
        /// _historyLists.
        /// </summary>
        private int starttime;                  //读取波形计时器
        /// <summary>
        /// A value-type field, so timer2_Tick and the replay code change its members in place.
        /// </summary>
        private static DisplayTime _stime;

        //停放数据标志，播放时为false，否则为true
        private bool playFlag;

        //图表中是否已有曲线
        private bool _hasChart;

        #endregion


        #region 静态实例

        /// <summary>
        /// Reset lazily by Instance once the previous form has been disposed, so a closed window is
        /// replaced on the next access.
        /// </summary>
        private static Real_TimeMonitor m_instance;       //静态实例

        /// <summary>
        /// Gives one shared window. A disposed form cannot be shown again, so IsDisposed is checked
        /// as well as null.
        /// </summary>
        public static Real_TimeMonitor Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new Real_TimeMonitor();
                }
                return m_instance;
            }
        }

        #endregion

        /// <summary>
        /// Builds the controls and loads their settings from RTMonitorConfig. When the serial port
        /// is not open, the inputs stay disabled until a state-change notification enables them.
        /// </summary>
        public Real_TimeMonitor()
        {
            // ReSharper disable once DoNotCallOverridableMethodsInConstructor
            InitializeComponent();
            InitAllControls();
            // ChangeControlEnable ignores enable requests while the port is closed, so only the
            // disable case is handled here.
            if (!ServoProject.SerialPortState)
            {
                ChangeControlEnable(false);
            }
            // Lets other parts of the program enable or disable this window's controls when the
            // connection state changes.
            NotifyManager.ChangeControlState.ChangeRTControlsState += Change_RTControlsState;
            //将本地缓存数组与ServoSaveData中的缓存关联在一起， 这样，当退出时，ServoSaveData会自动保存这些缓存的内容
            ServoSaveData.ServoDatas.RealTimeData = _saveRealTimeDatas;
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// A null or foreign EventArgs counts as "disable". Only a real enable notice goes on to
        /// reload the channel boxes from RTMonitorConfig.
        /// </summary>
        private void Change_RTControlsState(object sender, EventArgs e)
        {
            var controlenablestate = e as ControlEnableState;
            ChangeControlEnable(controlenablestate != null && controlenablestate.EnableState);
            if ((controlenablestate == null) || !controlenablestate.EnableState)
            {
                return;
            }
            InitAllChannelCombox();

        }
        #endregion
        #region 初始化

        //初始化控件
        private void InitAllControls()
        {
            // Channel boxes come first because the later steps and ChangeChannel index into
            // _channelSet.
            InitAllChannelCombox();             //初始化通道
            InitChannelDisplayAxis();            //初始化通道对应的显示轴
            InitAllChannelColorBtn();            //初始化颜色选择
            InitSampFreqAndSampTimes();  //初始化采样频率和采样次数
            // Hooked after InitSampFreqAndSampTimes, so loading the saved values does not run the
            // clamp in nudSample_ValueChanged.
            nudSampleFre.ValueChanged += nudSample_ValueChanged; //采样频率框的响应事件
            nudSampleTime.ValueChanged += nudSample_ValueChanged; //采样次数框的响应事件
            // Adds the extra Y axes that the display-axis combo boxes refer to by index.
            InitZedGraph(zedGraphControl1);             //初始化Zedgraph
            RTMonitor.InithistortConfig();
            //设置System Parameter和焦点位置
            StartBtn.Focus();

        }

        //初始化ZedGraph控件
        private void InitZedGraph(ZedGraphControl z)
        {
            // Hides all titles and shrinks the fonts to keep space for up to four curves.
            GraphPane myPane = z.GraphPane;
            myPane.Title.IsVisible = false;
            myPane.XAxis.Title.IsVisible = false;
            myPane.YAxis.Title.IsVisible = false;
            myPane.XAxis.Scale.FontSpec.Size = 10;
            myPane.XAxis.Title.FontSpec.Size = 10;
            myPane.YAxis.Scale.FontSpec.Size = 8;
            myPane.YAxis.Title.FontSpec.Size = 8;
            myPane.Legend.FontSpec.Size = 10;

            // Clones the primary axis three times, giving four Y axes with indexes 0 to 3 (one per
            // possible display axis). The clones start hidden, and ChangeCurveVisible shows an
            // axis only while a visible curve uses it.
            for (var i = 0; i < 3; i++)
            {
                z.GraphPane.YAxisList.Add(myPane.YAxis.Clone());
                z.GraphPane.YAxisList[i + 1].IsVisible = false;
            }
            // Hooks z_ContextMenuBuilder so the right-click menu is relabelled and trimmed every
            // time it opens.
            z.ContextMenuBuilder += z_ContextMenuBuilder;
            z.IsShowPointValues = true;
            z.GraphPane.CurveList.Clear();
            z.AxisChange();
            z.Refresh();
        }
        //初始化通道下拉控件groupbox1里面的下拉控件
        private void InitAllChannelCombox()
        {
            // The fixed order one to four is what ties each box to its colour, axis and visibility
            // control.
            var ui = new List<ComboBox>() { channelOne, channelTwo, channelThree, channelFour };
            InitControl.InitAllCombox(ui);

            // Saved channels are shown as four-digit hex, e.g. 26 becomes "001A". If more than
            // four values were stored, the loop would index past ui.
            for (var i = 0; i < RTMonitorConfig.RtSampleChannel.Count; i++)
            {
                ui[i].Text = RTMonitorConfig.RtSampleChannel[i].ToString("X4");
            }
            // Replacing the static list with the current form's boxes keeps it valid after a fresh
            // instance is created.
            _channelSet = ui;
        }

        private void InitChannelDisplayAxis()
        {
            // Fills each axis box and then stores the list in the same channel order as
            // _channelSet.
            var ui = new List<ComboBox>() { comboBox1, comboBox2, comboBox3, comboBox4 };
            InitControl.InitDisplayAxis(ui);
            _channelDisplayAxis = ui;
        }

        //初始化通道的颜色选择groupbox2里面的按钮控件
        private void InitAllChannelColorBtn()
        {
            var ui = new List<Button>() { channel1color, channel2color, channel3color, channel4color };
            var us = new List<CheckBox> { checkBox1, checkBox2, checkBox3, checkBox4 };
            // Applies only as many saved colours and visibility flags as the config holds. Buttons
            // without a saved entry keep the designer's transparent colour.
            for (var i = 0; i < RTMonitorConfig.ChannelColor.Count; i++)
            {
                ui[i].BackColor = RTMonitorConfig.ChannelColor[i];
            }
            for (var i = 0; i < RTMonitorConfig.ChannelVisible.Count; i++)
            {
                us[i].Checked = RTMonitorConfig.ChannelVisible[i];
            }
            _channelColorBtn = ui;
            _channelShow = us;
        }

        //初始化采样频率和采样次数
        private void InitSampFreqAndSampTimes()
        {
            // Throws if the stored text is not an integer. The assignment also throws if the
            // number lies outside the control's 50 to 500 range.
            nudSampleFre.Value = int.Parse(RTMonitorConfig.SampFreq);
            nudSampleTime.Value = int.Parse(RTMonitorConfig.SampTimes);
        }

        //保存数据的初始化，设置采样频率，采样次数，通道数值
        private void InitSavedata()
        {
            // Starts a new recording buffer stamped with the start time from _stime and the
            // current sampling settings, so a replay can restore them.
            _saveRealTimeDatas = new RealTimeDatas
            {
                hour = _stime.hour,
                min = _stime.min,
                sec = _stime.sec,
                today = _stime.today,
                sampFreq = nudSampleFre.Value,
                times = nudSampleTime.Value
            };

            // Adds one sample list and one channel entry per box, so SampData and ChannelSet keep
            // the same four-slot order that AddVals indexes into.
            _channelSet.ForEach(item =>
            {
                _saveRealTimeDatas.SampData.Add(new List<double>());
                // A box holding a named item is stored by that item's value. Otherwise its text is
                // read as hex, e.g. "001A" is stored as the decimal string "26".
                var a = SampleConfig.FindNameInCombox(item)
                    ? short.Parse(Utility.GetUIControl(item))
                    : short.Parse(item.Text, System.Globalization.NumberStyles.HexNumber);
                var s = a.ToString();
                _saveRealTimeDatas.ChannelSet.Add(s);
            });
        }

        /// <summary>
        /// Rebuilds the saved colour and visibility lists from the controls, in channel order.
        /// </summary>
        private void UpdateChannelColorAndVisibleConfig()
        {
            RTMonitorConfig.ChannelColor.Clear();
            RTMonitorConfig.ChannelVisible.Clear();
            _channelColorBtn.ForEach(item => RTMonitorConfig.ChannelColor.Add(item.BackColor));
            _channelShow.ForEach(item => RTMonitorConfig.ChannelVisible.Add(item.Checked));
        }
        /// <summary>
        /// Stores both numbers as text, which InitSampFreqAndSampTimes parses back with int.Parse.
        /// </summary>
        private void UpdateSampFreqAndTimesConfig()
        {
            var a = nudSampleFre.Value;
            RTMonitorConfig.SampFreq = a.ToString();
            RTMonitorConfig.SampTimes = nudSampleTime.Value.ToString();
        }

        /// <summary>
        /// Collects everything the window persists: the channels through
        /// RTMonitor.GetChannelConfigVal, then colours, visibility and sampling values.
        /// </summary>
        private void UpdateRTmonitorConfig()
        {
            RTMonitorConfig.RtSampleChannel.Clear();
            _channelSet.ForEach(RTMonitor.GetChannelConfigVal);
            UpdateChannelColorAndVisibleConfig();
            UpdateSampFreqAndTimesConfig();
        }
        #endregion
        #region 窗口事件响应
        //Real_TimeMonitor载入的时候进行初始化，并且开启监控线程
        private void Real_TimeMonitor_Load(object sender, EventArgs e)
        {
            // Starts with no replay and no recording, whatever the previous instance left in the
            // static flags.
            playFlag = false;
            recordFlag = false;
            RTMonitor.IsChangeYxisColor = false;
            // Without an open port no sampling thread is started, so the window can only open and
            // replay files.
            if (!ServoProject.SerialPortState)
            {
                return;
            }

            RTMonitor.ReadHistoryConfig();

            // Pushes each box's current selection into RTMonitor before the channel list is
            // cleared.
            _channelSet.ForEach(ChangeChannel);//把界面上下拉框选择的通道设置到采样项
            RTMonitor.ClearChannel();
            // The flag is set false before ThreadFlag is set true, so the new loop starts idle
            // until StartMonitor sets MonitorFlag.
            RTMonitor.MonitorFlag = false;      //默认监控标志不开启
            RTMonitor.ThreadFlag = true;        //在监控控件的load事件中启动监控线程，线程通过改变MonitorFlag开启和关闭功能。
            // timer3 keeps the enable button colour in step with the servo state.
            timer3.Start();        //初始化使能状态
            //启线程
            System.Threading.ThreadPool.QueueUserWorkItem(RTMonitor.ReadData);
        }
        /// <summary>
        /// Stops the timers first so no tick runs against a form that is being torn down. It then
        /// saves the settings and clears ThreadFlag so the background loop can end.
        /// </summary>
        private void Real_TimeMonitor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // timer1 stops live plotting.
            timer1.Stop();
            // timer3 stops updating the enable button.
            timer3.Stop();

            // Written before the sample buffers are cleared so the chosen channels and settings
            // persist.
            UpdateRTmonitorConfig();
            _saveRealTimeDatas.SampData.Clear();
            RTMonitor.MonitorFlag = false;      //默认监控标志不开启
            RTMonitor.ThreadFlag = false;       //关闭线程
            RTMonitor.WriteHistoryConfig();
            // Instance still returns this form here, since it is not yet disposed. The next
            // Instance access then builds a new window.
            Instance.Dispose();
        }
        #endregion

        #region 图表事件响应
        /// <summary>
        /// Matches ZedGraph's built-in menu item names. It hides copy, page setup, print, export,
        /// undo-all and cursor-value, and translates the labels it keeps.
        /// </summary>
        private void z_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {

            // Each item is cast to ToolStripMenuItem as it is enumerated.
            foreach (ToolStripMenuItem curMenu in menuStrip.Items)
            {
                switch (curMenu.Name)
                {

                    case "copy":
                        curMenu.Visible = false;
                        curMenu.Text = @"复制";
                        break;
                    case "page_setup":
                        curMenu.Visible = false;
                        curMenu.Text = @"页面设置";
                        break;
                    case "print":
                        curMenu.Visible = false;
                        curMenu.Text = @"打印";
                        break;
                    case "save_as":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("另存图表");
                        break;
                    case "export":
                        curMenu.Visible = false;
                        curMenu.Text = SFCModule.Utility.Lang.Tr("导出数据");
                        break;
                    case "set_default":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("还原至原始缩放比例");
                        break;
                    case "show_val":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("显示节点数值");
                        break;
                    case "undo_all":
                        curMenu.Visible = false;
                        curMenu.Text = @"还原缩放/移动";
                        break;
                    case "unzoom":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("还原至上一次缩放比例");
                        break;
                    case "vertical_zoom":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("纵向缩放");
                        break;
                    case "horizontal_zoom":
                        curMenu.Text = SFCModule.Utility.Lang.Tr("横向缩放");
                        break;
                    case "show_cursorval":
                        curMenu.Visible = false;
                        curMenu.Text = @"显示游标数值";
                        break;
                    default:
                        break;

                }
            }
        }
        //把坐标复原成初始状态
        private void zedGraphControl1_ResetScale(object sender, EventArgs e)
        {
            // Uses RTMonitor's own scaling instead of ZedGraph's default reset, so the zoom-out
            // matches the rest of the window.
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }

        //支持ZedGraph现场移动时时修改坐标值，避免移动后刷新会复原
        private bool zedGraphControl1_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // Redraws right after a pan or zoom. Returning false lets ZedGraph go on with its own
            // mouse-up handling.
            zedGraphControl1.Refresh();
            return false;
        }
        #endregion

        #region 控件响应

        ///enble响应，控制所有数值得可更改状态
        private void btnEnable_Click(object sender, EventArgs e)
        {
            // Refuses to toggle while ServoProject.ServoEnable is set and asks the user to turn
            // enable off first.
            if (ServoProject.ServoEnable)
            {
                Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("请先关闭使能"));
                return;
            }
            //P0-03 = 2 P0-03的地址0
            var controlmode = ServoComm.Read(new ServoParaVal("P0-03", 0)).Value;
            // Writes only when P0-03 reads 2; any other mode returns without writing.
            if (controlmode != 2) return;//如果控制模式不是软件使能时，就不写数据了
            //软件使能的地址  8453
            const ushort address = 8453;
            short[] values;
            // Toggles the state: writes 0 when ServoState is set and 1 otherwise.
            if (ServoProject.ServoState)
                values = new short[] { 0 };
            else
                values = new short[] { 1 };
            ModbusComm.WriteWords(address, values);
        }

        //使能标志
        private void timer3_Tick(object sender, EventArgs e)
        {
            // Green marks ServoState as on. The button otherwise uses the normal control colour.
            btnEnable.BackColor = ServoProject.ServoState ? Color.Green : SystemColors.Control;
        }

        //开始曲线的监控
        private void StartBtn_Click(object sender, EventArgs e)
        {
            // Uses the translated button caption as the run state: "开始" means idle, any other
            // caption means running.
            if (StartBtn.Text == SFCModule.Utility.Lang.Tr("开始"))
            {
                StartMonitor();
            }
            else
            {
                StopMonitor();
            }
        }

        //通过定时器每50毫秒获取一个新的值放到曲线里面，并刷新界面
        private void timer1_Tick(object sender, EventArgs e)
        {
            // RTMonitor.Refresh calls AddVals for each new value and RefreshMath to rescale the
            // chart.
            var uis = new List<ZedGraphControl> { zedGraphControl1 };

            RTMonitor.Refresh(uis, AddVals, RefreshMath);
            // Marks that curves exist, which turns on the colour, visibility and axis handlers.
            _hasChart = true;
        }
        //通道的颜色和显示轴改变
        //选颜色
        private void channelcolor_Click(object sender, EventArgs e)
        {
            // Cancel leaves the colour unchanged. The clicked button itself holds the chosen
            // colour, so the curve update reads it back from there.
            var colorDlg = new ColorDialog();
            if (!colorDlg.ShowDialog().Equals(DialogResult.OK))
            {
                return;
            }
            ((Button)sender).BackColor = colorDlg.Color;
            ChangeCurveColor();
        }
        //显示曲线不会导致坐标值重置，只在曲线参考值重设的时候才进行重置
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            ChangeCurveVisible();
        }
        //显示轴改变
        private void displayAxis_SelectedIndexChange(object sender, EventArgs e)
        {
            ChangeCurveDisplayAxis();
        }

        //通道下拉控件的按键判断
        private void channel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets only digits and Backspace through. Hex letters A to F are blocked when typed,
            // although IsExis can parse them.
            e.Handled = !char.IsNumber(e.KeyChar);//是数字键时response事件
            if (e.KeyChar == (char)8) //Backspace键
            {
                e.Handled = false;
            }
            // Moving focus to the chart fires the box's Leave event, so Enter applies the channel.
            if (e.KeyChar == '\r') //Enter键
            {
                zedGraphControl1.Focus();
            }
        }

        //通道下拉控件的响应事件
        private void channel_Leave(object sender, EventArgs e)
        {
            // Applies the channel when focus leaves the box, whether the user typed it or picked
            // it.
            ChangeChannel((ComboBox)sender);
        }


        //选择sample的时候最大间隔不能超过时间
        //sample的频率需要根据采样通道决定

        private void nudSample_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the time value at or above the frequency, e.g. raising the frequency to 200
            // while the time is 100 sets the time to 200. The second ValueChanged this causes
            // returns at once because the values are then equal.
            if (nudSampleTime.Value >= nudSampleFre.Value)
            {
                return;
            }
            nudSampleTime.Value = nudSampleFre.Value;
        }
        #endregion

        #region ToolStrip Item响应事件
        //打开录制文件
        private void toolOpen_Click(object sender, EventArgs e)
        {
            // Replay and live sampling share the chart, so a file cannot be opened while timer1
            // runs.
            if (timer1.Enabled)
            {
                Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("请先关闭实时采集！"));
                return;
            }
            var s = new RealTimeDataSave();
            var fileProc = new OpenFileDialog
            {
                Filter = @"RSVM|*.rsvm",
                RestoreDirectory = true,
            };
            if (fileProc.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                // Only the first record of the file is used. It replaces the recording buffer, and
                // PlayShampDatas and GetChannelset then rebuild the boxes and curves from it.
                s.ReadSampeDates(fileProc.FileName);
                _saveRealTimeDatas = s.saveSampData[0];     //将读取到的文件信息赋值
                PlayShampDatas();
                GetChannelset();
                toolStop.Enabled = true;
                // Rewinds replay to the first sample. The inputs stay disabled until
                // toolClose_Click.
                starttime = 0;
                ChangeControlEnable(false);
                toolStripFilePath.Text = SFCModule.Utility.Lang.Tr("文件路径：") + fileProc.FileName;
            }
            catch (Exception e2)
            {
                Utility.ShowErrMsg(SFCModule.Utility.Lang.Tr("打开文件出错：") + e2.Message);
            }
        }

        //关闭当前的播放
        private void toolClose_Click(object sender, EventArgs e)
        {
            // A non-empty path label means a file is loaded. Closing re-enables the inputs and
            // drops the loaded data.
            if (toolStripFilePath.Text != string.Empty)
            {
                ChangeControlEnable(true);
                toolStop.Enabled = false;
                toolStripTime.Text = string.Empty;
                toolStripFilePath.Text = string.Empty;
                _saveRealTimeDatas = new RealTimeDatas();
            }
            // Stops a running replay and resets the play button, so the next press starts playing
            // again.
            if (playFlag)
            {
                timeDraw.Stop();
                timer2.Stop();
                toolStop.Text = SFCModule.Utility.Lang.Tr("播放");
                toolStop.Image = imageList1.Images[2];
                playFlag = !playFlag;
            }
            // Clearing _hasChart makes the colour, visibility and axis handlers do nothing until
            // curves are drawn again.
            _hasChart = false;
            zedGraphControl1.GraphPane.CurveList.Clear();
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
            tickStart = 0;
        }

        //暂停
        private void toolStop_Click(object sender, EventArgs e)
        {
            // toolStop is enabled only after a file is opened, so _historyLists is filled before
            // this runs.
            tickStart = Environment.TickCount;
            playFlag = !playFlag;
            if (playFlag)
            {
                // If the previous replay reached the end, it restarts: the clock is set back to
                // the recorded start, the index to 0, and the curves are rebuilt.
                if (starttime >= _historyLists[0].Count)       //如果读到的数据长度为0则不再继续读取
                {
                    _stime.hour = _saveRealTimeDatas.hour;
                    _stime.min = _saveRealTimeDatas.min;
                    _stime.sec = _saveRealTimeDatas.sec;
                    starttime = 0;
                    zedGraphControl1.GraphPane.CurveList.Clear();
                    RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
                    GetChannelset();
                }
                // Gives one tick per sample per channel using integer division. For example,
                // sampFreq 100 with two non-"0" channels gives 100 / 2 = 50 samples per second,
                // and 1000 / 50 = 20 ms.
                timeDraw.Interval = 1000 / ((int)(_saveRealTimeDatas.sampFreq) / (_saveRealTimeDatas.ChannelSet.FindAll(c => c != "0").Count));
                timeDraw.Start();

                // Runs the clock in the status bar alongside the replay.
                timer2.Start();
                toolStop.Text = SFCModule.Utility.Lang.Tr("暂停");
                toolStop.Image = imageList1.Images[1];
            }
            else
            {
                timeDraw.Stop();   //图像停止绘制
                timer2.Stop();     //停止时间的流逝
                toolStop.Text = SFCModule.Utility.Lang.Tr("播放");
                toolStop.Image = imageList1.Images[2];
            }
        }

        //录制功能按钮点击响应
        private void toolRecord_Click(object sender, EventArgs e)
        {

            // Toggles recording. A second press saves through SaveRecord.
            recordFlag = !recordFlag;
            if (recordFlag)
            {
                // Stamps the start with the current wall-clock time. Parsing the two-digit strings
                // gives the plain hour, minute and second numbers.
                _stime.today = (DateTime.Today).ToString("yyyy-MM-dd");
                _stime.hour = int.Parse(DateTime.Now.Hour.ToString("D2"));
                _stime.min = int.Parse(DateTime.Now.Minute.ToString("D2"));
                _stime.sec = int.Parse(DateTime.Now.Second.ToString("D2"));
                // Resets the tick count that limits recording length, then builds an empty buffer
                // that AddVals fills while the flag is set.
                tickStart = 0;
                InitSavedata();
                toolRecord.Text = SFCModule.Utility.Lang.Tr("停止");
                timer2.Start();
            }
            else
            {
                SaveRecord();
            }
        }
        //每隔一段时间读一个值，画图
        private void timeDraw_Tick(object sender, EventArgs e)
        {
            // Does nothing until GetChannelset has created the curves.
            if (zedGraphControl1.GraphPane.CurveList.Count <= 0)
            {
                return;
            }
            var lines = new List<LineItem>();
            var pointLists = new List<IPointListEdit>();

            // Assumes the first _historyLists.Count curves line up, in order, with the history
            // lists. Any non-line or read-only curve aborts the tick.
            for (var k = 0; k < _historyLists.Count; k++)
            {
                var curveCurLine = zedGraphControl1.GraphPane.CurveList[k] as LineItem;
                if (curveCurLine == null)
                {
                    return;
                }
                var curveCurList = curveCurLine.Points as IPointListEdit;
                if (curveCurList == null)
                {
                    return;
                }
                pointLists.Add(curveCurList);
                lines.Add(curveCurLine);
            }
            // Converts the sample index to seconds using the per-channel rate. For example,
            // frequency 100 over two channels is 50 per second, so starttime 25 gives x = 0.5.
            var x = starttime / (double)(nudSampleFre.Value / _historyLists.Count);
            for (var j = 0; j < _historyLists.Count; j++)      //j代表通道的个数，i的读取频率是j个周期画一次
            {

                // A channel that runs out of samples stops replay, so the play button shows "播放"
                // again and the next press restarts from the beginning.
                if (starttime < _historyLists[j].Count)
                {
                    pointLists[j].Add(x, _historyLists[j][starttime]);
                }
                else
                {
                    timeDraw.Stop();   //图像停止绘制
                    timer2.Stop();     //停止时间的流逝
                    toolStop.Text = SFCModule.Utility.Lang.Tr("播放");
                    toolStop.Image = imageList1.Images[2];
                    playFlag = false;
                }
            }
            starttime++;
            Scale xScale = zedGraphControl1.GraphPane.XAxis.Scale;
            // Scrolls the x window once a point nears the right edge. With Max 5 and MajorStep 1,
            // x = 4.02 moves the range to 0.02 to 5.02, keeping a five-second span.
            if (x > (xScale.Max - xScale.MajorStep))
            {
                xScale.Max = x + xScale.MajorStep;
                xScale.Min = xScale.Max - 5;
            }
            _hasChart = true;
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }

        //时间计数器，用于录制时的时间计数
        private void timer2_Tick(object sender, EventArgs e)
        {
            // Advances the display clock by one second per tick (Interval 1000) and wraps it, e.g.
            // 23:59:59 becomes 0:0:0. The values are not zero-padded.
            tickStart++;
            _stime.sec++;
            if (_stime.sec >= 60)
            {
                _stime.sec = 0;
                _stime.min++;
            }
            if (_stime.min >= 60)
            {
                _stime.min = 0;
                _stime.hour++;
            }
            if (_stime.hour >= 24)
            {
                _stime.hour = 0;
            }
            toolStripTime.Text = string.Format(" {0} {1}:{2}:{3}", _stime.today, _stime.hour, _stime.min, _stime.sec);
            // During recording, the 601st tick (about ten minutes at 1000 ms) turns recording off
            // and asks to save. Replay only updates the clock.
            if (tickStart <= 600 || (!recordFlag))
            {
                return;
            }
            recordFlag = !recordFlag;
            SaveRecord();
            tickStart = 0;
        }
        #endregion

        #region 通道选择的统一响应事件

        //改变采样通道，修改频率的输入范围
        private void ChangeChannel(ComboBox a)
        {
            //停止曲线的显示
            _hasChart = false;

            //记录通道通道名称
            RTMonitor.SetChannelVal(a, _channelSet);
            // The allowed frequency range depends on how many channels are sampled, so it is
            // refreshed on every channel change.
            SetnudSampleFreMinAndMax(GetChannelNum());

            int index;
            // Selects the list item that matches the typed text, either by name or by hex value.
            if (IsExis(a, out index))
            {
                a.SelectedIndex = index;
            }
            // Drops the old curve point lists. StartMonitor passes the new list to RTMonitor.Init
            // after calling this for every channel.
            _lists = new List<RollingPointPairList>();

            // Clears the chart only when curves exist, then rescales it and moves focus to the
            // start button.
            if ((zedGraphControl1.GraphPane == null) || (zedGraphControl1.GraphPane.CurveList.Count == 0))
            {
                return;
            }

            zedGraphControl1.GraphPane.CurveList.Clear();
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
            StartBtn.Focus();

        }
        //判断当前通道是不是已经存在
        private static bool IsExis(ComboBox a, out int index)
        {
            // First tries an exact match of the text against item names, and returns that index.
            index = 0;
            foreach (ItemStruct itemStruct in a.Items)
            {
                if (itemStruct.Name != a.Text)
                {
                    continue;
                }
                index = a.Items.IndexOf(itemStruct);
                return true;
            }
            short i;
            try
            {
                // Reads the text as hex and keeps the low 16 bits as a signed short
                // (little-endian), e.g. "FFFF" gives -1. Text that is not hex returns false.
                i = BitConverter.ToInt16(BitConverter.GetBytes(Convert.ToInt32(a.Text, 16)), 0);
            }
            catch (Exception)
            {
                return false;
            }
            // Second pass: matches the parsed number against each item's value, compared as text.
            foreach (ItemStruct itemStruct in a.Items)
            {
                if (itemStruct.Value.ToString() != i.ToString())
                {
                    continue;
                }
                index = a.Items.IndexOf(itemStruct);
                return true;
            }
            return false;
        }

        //为图表刷新添加的方法，因为第一次启GraphSample的时候图表的范围为（-1，1），在启动的时用会有意外的情况，所以调用该方法即刷新后重新设置范围
        private void RefreshMath()
        {
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }
        //添加曲线采样点
        private static void AddVals(int index, double x, double data)
        {
            // index is the channel slot in _lists. The same index picks the SampData list in the
            // recording buffer, so recording needs InitSavedata to have created all four lists.
            _lists[index].Add(x, data);
            if (!recordFlag)
            {
                return;
            }
            _saveRealTimeDatas.SampData[index].Add(data);
        }
        #endregion

        #region 曲线开始监控&停止监控功能

        /// <summary>
        /// Returns the window to idle: it stops the sampling gate and timer1, saves an open
        /// recording, disables recording and allows a chart reset through toolClose.
        /// </summary>
        private void StopMonitor()
        {
            StartBtn.Text = SFCModule.Utility.Lang.Tr("开始");
            ChangeControlEnable(true);
            RTMonitor.MonitorFlag = false;
            timer1.Stop();

            // SaveRecord runs before the flag is flipped, and its prompt appears every time.
            if (recordFlag)
            {
                SaveRecord();
                recordFlag = !recordFlag;
            }
            RTMonitor.EnableControlAttr(false, zedGraphControl1);
            toolRecord.Enabled = false;
            toolClose.Enabled = true;
        }

        /// <summary>
        /// The order matters. It locks the inputs, rebuilds the channel list, aborts if no channel
        /// is chosen, resets _lists through ChangeChannel, then initialises RTMonitor with those
        /// lists. Only after all that does it set MonitorFlag and start timer1.
        /// </summary>
        private void StartMonitor()
        {
            RTMonitor.EnableControlAttr(true, zedGraphControl1);
            ChangeControlEnable(false);
            StartBtn.Enabled = true;
            SampleConfig.SampleReset();
            RTMonitor.RtSampleChannel.Clear();
            _channelSet.ForEach(RTMonitor.GetChannelConfigVal);
            // When no channel is selected, the inputs are unlocked again and nothing starts.
            if (RTMonitor.RtSampleChannel.Count == 0)
            {
                Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("请选择需要监控的通道！"));
                ChangeControlEnable(true);
                return;
            }
            _channelSet.ForEach(ChangeChannel);
            StartBtn.Text = SFCModule.Utility.Lang.Tr("停止");
            RTMonitor.Sample_TimesAndIntervals((int)nudSampleFre.Value, (int)nudSampleTime.Value);
            RTMonitor.Init(zedGraphControl1, _lists, GetCurrentCurvesColor());
            RTMonitor.InitGlobalParams();
            // Takes the starting x range from RTMonitor after InitGlobalParams.
            zedGraphControl1.GraphPane.XAxis.Scale.Max = RTMonitor.ScaleMax;
            zedGraphControl1.GraphPane.XAxis.Scale.Min = RTMonitor.ScaleMin;
            SampleConfig.SampleReset();
            //等待之前的线程完全退出
            System.Threading.Thread.Sleep(50);//等待之前的线程完全退出
            toolStripTime.Text = string.Empty;
            toolRecord.Enabled = true;
            toolClose.Enabled = false;
            // Opening the gate last means the background loop never sees half-built lists.
            RTMonitor.MonitorFlag = true;
            timer1.Start();
        }
        #endregion

        #region 实时监控采样时的使能状态修改

        //实时监控需要开始的时候调用该方法
        private void AutoEnable()
        {
            // Once CheckMode has switched modes, later calls just write 1 to address 8453 and ask
            // nothing.
            if (_changedEnableMode)
            {
                //软件使能的地址  8453
                const ushort address = 8453;
                ModbusComm.WriteWords(address, new short[] { 1 });
                return;
            }
            CheckMode();
        }
        /// <summary>
        /// Set when CheckMode writes the enable value, so AutoEnable stops prompting.
        /// </summary>
        private bool _changedEnableMode;
        /// <summary>
        /// Asks up to two questions. The first comes when P0-03 is 2 and ServoState is off. The
        /// second comes when P0-03 is 1 and the low byte of P5-20 is 0, and then writes 2 to
        /// address 3 and 1 to address 8453.
        /// </summary>
        private void CheckMode()
        {
            var mode = ServoComm.Read(new ServoParaVal("P0-03", 0)).Value;
            var enable = ServoComm.Read(ServoProject.BackgroundProject.AllParas.FindFirstParam("P5-20")).Value;
            DialogResult dia;
            if ((mode == 2) && !ServoProject.ServoState)
            {
                dia = Utility.ShowAskMsg(string.Format("{0}\r\n{1}", SFCModule.Utility.Lang.Tr("当前处于软件使能模式，"), SFCModule.Utility.Lang.Tr("是否开启使能？")));
                if (dia == DialogResult.OK)
                {
                    //软件使能的地址  8453
                    const ushort address = 8453;
                    ModbusComm.WriteWords(address, new short[] { 1 });
                    _changedEnableMode = true;
                }
            }
            if (mode != 1 || (enable & 0xFF) != 0)
            {
                return;
            }
            dia = Utility.ShowAskMsg(string.Format("{0}\r\n{1}", SFCModule.Utility.Lang.Tr("当前使能设定状态无法进行实时监测，"), SFCModule.Utility.Lang.Tr("是否将使能模式切换为软件使能并开启使能？")));
            if (dia != DialogResult.OK)
            {
                return;
            }
            //控制模式改为软件使能
            ModbusComm.WriteWords(3, new short[] { 2 });
            const ushort address2 = 8453;
            ModbusComm.WriteWords(address2, new short[] { 1 });
            _changedEnableMode = true;
        }

        /// <summary>
        /// Compares the live P0-03 with the value held in the background project and, if they
        /// differ and the user agrees, writes the stored value back.
        /// </summary>
        private static void ResetEnableMode()
        {
            var mode = ServoComm.Read(new ServoParaVal("P0-03", 0)).Value;
            var enable = ServoProject.BackgroundProject.PgroupInfo.Find(item => item.SerialNumber == "P0-03");
            if (enable.Value == mode)
            {
                return;
            }
            var dia = Utility.ShowAskMsg(SFCModule.Utility.Lang.Tr("是否需要还原使能状态设置？"));
            if (dia != DialogResult.OK)
            {
                return;
            }
            ServoComm.Write(enable);
        }



        #endregion
        #region 录制与保存

        //关闭当前的录制，存储录制文件
        private void SaveRecord()
        {
            // Asks first. timer2 stops and the button caption resets whether or not the user
            // saves.
            var dia = Utility.ShowAskMsg(SFCModule.Utility.Lang.Tr("确认保存录制?"));
            timer2.Stop();
            if (dia == DialogResult.OK)
            {
                SaveRecordFile();
            }
            toolRecord.Text = SFCModule.Utility.Lang.Tr("录制");
            toolStripTime.Text = string.Empty;
        }

        //存储数据
        private void SaveRecordFile()
        {
            // The suggested file name is the serial, file version and a timestamp; hh is a 12-hour
            // hour.
            var s = new RealTimeDataSave();

            saveFileDialog1.Filter = @"RSVM|*.rsvm";
            var t = DateTime.Now.ToString("yyyyMMddhhmmss");
            saveFileDialog1.FileName = string.Format("{0}_{1}_{2}", ServoProject.BackgroundProject.SData.SevroSerial,
                                                      ServoProject.BackgroundProject.SData.FileVersion, t);
            saveFileDialog1.RestoreDirectory = true;
            var des = saveFileDialog1.ShowDialog();
            // Cancelling the dialog keeps the unsaved buffer.
            if (des != DialogResult.OK || (saveFileDialog1.FileName.Length <= 0))
            {
                return;
            }
            s.SaveSampeDate(_saveRealTimeDatas, saveFileDialog1.FileName);
            // After a save the buffer is replaced, so the next recording starts empty.
            _saveRealTimeDatas = new RealTimeDatas();
            Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("存储文件成功！"));
        }
        //数据恢复
        private void PlayShampDatas()
        {
            //读取数据，更新界面上的控件信息
            _stime.hour = _saveRealTimeDatas.hour;
            // Restores the clock to the recorded start so timer2 shows the recording's own time
            // during replay.
            _stime.min = _saveRealTimeDatas.min;
            _stime.sec = _saveRealTimeDatas.sec;
            _stime.today = _saveRealTimeDatas.today;

            // Channels are stored as decimal strings, e.g. "26". A known item is selected by
            // value, and anything else is shown as hex "001A".
            _channelSet.ForEach(item =>
            {
                var sc = Utility.GetCombBoxItemName(item,
                                                    int.Parse(_saveRealTimeDatas.ChannelSet[_channelSet.IndexOf(item)]));
                if (string.IsNullOrEmpty(sc))
                {
                    item.Text = int.Parse(_saveRealTimeDatas.ChannelSet[_channelSet.IndexOf(item)]).ToString("X4");
                }
                else
                {
                    Utility.SetUIControl(item, int.Parse(_saveRealTimeDatas.ChannelSet[_channelSet.IndexOf(item)]));
                }
            });

            // Time is set before frequency. Values outside the controls' current limits throw,
            // which toolOpen_Click reports as a file error.
            nudSampleTime.Value = _saveRealTimeDatas.times;
            nudSampleFre.Value = _saveRealTimeDatas.sampFreq;
            _historyLists.Clear();
            // Creates one history list per non-"0" channel. SampData index i fills
            // _historyLists[i], and empty sample lists are skipped.
            _saveRealTimeDatas.ChannelSet.FindAll(item => item != "0").ForEach(member => _historyLists.Add(new List<double>()));
            for (var i = 0; i < _saveRealTimeDatas.SampData.Count; i++)
            {
                if (_saveRealTimeDatas.SampData[i].Count != 0)
                {
                    _historyLists[i].AddRange(_saveRealTimeDatas.SampData[i]);
                }
            }
        }
        #endregion
        #region 新添加方法
        //根据通道上面的数据设置曲线的范围，控制波形的显示区域
        private void GetChannelset()
        {
            // Rebuilds the chart for replay. Each sampled channel gets a curve in _channelSet
            // order, which timeDraw_Tick and the colour and visibility handlers rely on.
            new List<RollingPointPairList>();
            zedGraphControl1.GraphPane.CurveList.Clear();
            zedGraphControl1.GraphPane.XAxis.Type = AxisType.Linear;
            zedGraphControl1.GraphPane.XAxis.Title.Text = "/s";
            zedGraphControl1.GraphPane.XAxis.Title.IsVisible = true;
            var cc = GetCurrentCurvesColor();
            for (var i = 0; i < cc.Names.Count; i++)
            {
                // Each curve holds at most 100000 points, after which the rolling list drops the
                // oldest.
                var list = new RollingPointPairList(100000);
                var curve = zedGraphControl1.GraphPane.AddCurve(cc.Names[i], list, cc.Colors[i], SymbolType.None);
                curve.IsVisible = cc.Shown[i];
            }
            RTMonitor.RefreshYAxes(zedGraphControl1.GraphPane, cc.Names, cc.DiaplayAxis, cc.Colors);
            // Starts with a 0 to 5 s window, which timeDraw_Tick then scrolls.
            zedGraphControl1.GraphPane.XAxis.Scale.Max = 5;
            zedGraphControl1.GraphPane.XAxis.Scale.Min = 0;
            zedGraphControl1.GraphPane.XAxis.Scale.MinorStep = 0.1;
            zedGraphControl1.GraphPane.XAxis.Scale.MajorStep = 1;//默认1个大的间隔是1s
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        //获取当前的曲线的名称和它对应的颜色和是否显示
        private static CurveAttr GetCurrentCurvesColor()
        {
            // Skips boxes showing the translated "不采样" text, so the four returned lists match the
            // order of the curves that are created.
            var attr = new CurveAttr();
            for (var i = 0; i < _channelSet.Count; i++)
            {
                if (_channelSet[i].Text == SFCModule.Utility.Lang.Tr("不采样"))
                {
                    continue;
                }
                attr.Names.Add(_channelSet[i].Text);
                attr.Colors.Add(_channelColorBtn[i].BackColor);
                attr.Shown.Add(_channelShow[i].Checked);
                // Stores the axis value behind the selected entry. ChangeCurveVisible uses it
                // directly as a YAxisList index.
                attr.DiaplayAxis.Add(Utility.GetCombBoxItemValue(_channelDisplayAxis[i], _channelDisplayAxis[i].Text));
            }
            return attr;
        }

        //改变曲线颜色
        private void ChangeCurveColor()
        {
            // Skipped until a chart exists, since CurveList index i is matched to attr index i.
            if (!_hasChart)
            {
                return;
            }
            //显示曲线的颜色
            var myPane = zedGraphControl1.GraphPane;
            var attr = GetCurrentCurvesColor();
            for (var i = 0; i < myPane.CurveList.Count; i++)
            {
                myPane.CurveList[i].Color = attr.Colors[i];
            }
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }

        //修改曲线是否显示，和是否显示相应的轴（多轴曲线）
        private void ChangeCurveVisible()
        {
            if (!_hasChart)
            {
                return;
            }
            var myPane = zedGraphControl1.GraphPane;
            var attr = GetCurrentCurvesColor();
            for (var i = 0; i < myPane.CurveList.Count; i++)
            {
                // Updates the curve first and then its axis. The axis stays visible while any
                // visible curve on it remains.
                myPane.CurveList[i].IsVisible = attr.Shown[i];
                var ya1 = myPane.YAxisList[attr.DiaplayAxis[i]];
                var cv1 = myPane.CurveList;
                ya1.IsVisible = cv1.Exists(c => (c.YAxisIndex == attr.DiaplayAxis[i]) && c.IsVisible);
            }
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }

        //修改曲线对应的显示轴
        private void ChangeCurveDisplayAxis()
        {
            if (!_hasChart)
            {
                return;
            }
            var myPane = zedGraphControl1.GraphPane;
            var attr = GetCurrentCurvesColor();
            // Reassigns the Y axes from the current combo selections for all curves at once.
            RTMonitor.RefreshYAxes(myPane, attr.Names, attr.DiaplayAxis, attr.Colors);
            RTMonitor.ZedGraphResetScale(zedGraphControl1, null);
        }

        //控件响应的关联控制
        private void ChangeControlEnable(bool enable)
        {
            // Disabling always works. Enabling is refused while the port is closed.
            if (!ServoProject.SerialPortState && enable)
            {
                return;
            }
            channelOne.Enabled = enable;
            channelTwo.Enabled = enable;
            channelThree.Enabled = enable;
            channelFour.Enabled = enable;
            nudSampleTime.Enabled = enable;
            nudSampleFre.Enabled = enable;
            StartBtn.Enabled = enable;
            // The caption resets to "开始" only on enable, which StartBtn_Click reads as the idle
            // state.
            if (!enable)
            {
                return;
            }
            StartBtn.Text = SFCModule.Utility.Lang.Tr("开始");
        }
        //获取采样通道数
        private static int GetChannelNum()
        {
            // Counts channels that are really sampled. For example "001A", "不采样", "0000", "0012"
            // gives 2.
            return
                _channelSet.FindAll(
                    item =>
                    (item.Text != SFCModule.Utility.Lang.Tr("不采样")) &&
                    (item.Text != "0") && (item.Text != "0000")).Count;
        }

        /// <summary>
        /// Reads the P7-11.0～1 value, finds the matching entry in RTMonitor.RtFreq, then the limits
        /// for this channel count. With no entry for the count, the current limits stay.
        /// </summary>
        private void SetnudSampleFreMinAndMax(int channelnum)
        {
            if (!ServoProject.SerialPortState)
            {
                return;
            }
            //读取波特率
            var temp = ServoComm.Read(new ServoParaVal("P7-11.0～1", 0));
            var baundRate = RTMonitor.RtFreq.BaudRates.Find(item => item.BaundRateNum == temp.Value);
            var info = baundRate.Infos.Find(item => item.ChannelNum == channelnum);
            if (info == null)
            {
                return;
            }
            nudSampleFre.Minimum = info.FreqMin;
            nudSampleFre.Maximum = info.FreqMax;//采样频率绑定
            // Both boxes get the same range, which keeps the rule in nudSample_ValueChanged
            // satisfiable.
            nudSampleTime.Minimum = info.FreqMin; ;
            nudSampleTime.Maximum = info.FreqMax;//采样时间
        }
        #endregion

        //录制与回放时显示的时间
        private struct DisplayTime
        {
            public string today;
            public int year;
            public int month;
            public int day;
            public int hour;
            public int min;
            public int sec;
        }
    }
}
