/*
 * Configures curve acquisition on four tab pages, each with four rows of channel combo, colour
 * button, show check box and axis combo. Each row's controls sit in four parallel flat lists at
 * index pane*4+row, so every list holds 16 entries. InitParaConfig fills the option lists and then
 * loads the drive's current configuration. Start writes the UI configuration to the drive through
 * SampleConfig, and a 200 ms timer then polls the sample state until it is DONE before raising the
 * data events. Saved configurations go to an XML file named after the servo series or model and
 * its firmware. Edits to a configured curve raise events that carry a CruveAttribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;
using Servo.WaveformCurve.CurveAcquisition;

namespace Servo.WaveformCurve
{
    /// <summary>
    /// 曲线采集的采样配置：四个画布各四个通道（对应P8-00～P8-15），采样模式、频率、次数、周期，开始采样
    /// </summary>
    public class ParaConfig : UserControl
    {
        /// <summary>
        /// Raised once sampling is DONE, with a SampConfigAndData built from the UI passed as the
        /// EventArgs.
        /// </summary>
        public event EventHandler GetSampConfigAndData;
        public event EventHandler ReadSampleData;
        public event EventHandler ChangeCruveColor;
        public event EventHandler ChangeCruveVisiable;
        public event EventHandler ChangeCruveDisplayAxis;
        public event EventHandler ChangeProcessBarVisible;
        /// <summary>
        /// Raised with a TabIndex whose Tabindex is the 1-based page number.
        /// </summary>
        public event EventHandler ChangeTabPage;

        /// <summary>
        /// Together these fix the flat index used by all four control lists: pane p, row j is at
        /// p*4+j, for 16 rows in all.
        /// </summary>
        private const int PaneCount = 4;
        private const int ChannelsPerPane = 4;

        private readonly TabControl _tabPanes = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// These four lists stay parallel; one index always names one row.
        /// </summary>
        private readonly List<ComboBox> _channels = new List<ComboBox>();
        private readonly List<Button> _colors = new List<Button>();
        private readonly List<CheckBox> _shows = new List<CheckBox>();
        private readonly List<ComboBox> _axes = new List<ComboBox>();
        private readonly ComboBox _cbxMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly ComboBox _cbxFreq = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };
        private readonly NumericUpDown _nudTimes = new NumericUpDown { Minimum = 1, Maximum = 32768, Value = 1000, Width = 80 };
        private readonly NumericUpDown _nudRatio = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 1, Width = 80 };
        private readonly Button _btnStart = new Button { AutoSize = true };
        private readonly ComboBox _cbxSaved = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly Button _btnSave = new Button { AutoSize = true };
        /// <summary>
        /// Polls the drive's sample state after Start and is stopped as soon as the state is DONE.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 200 };

        public ParaConfig()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2 };
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            for (var pane = 0; pane < PaneCount; pane++)
            {
                var page = new TabPage((pane + 1).ToString());
                var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, AutoScroll = true };
                for (var i = 0; i < ChannelsPerPane; i++)
                {
                    // Left editable rather than DropDownList, so SelectChannel can show a value
                    // with no matching item as hex text.
                    var channel = new ComboBox { Width = 150 };
                    var color = new Button { Width = 24, FlatStyle = FlatStyle.Flat };
                    var show = new CheckBox { Checked = true, AutoSize = true };
                    var axis = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
                    color.Click += Color_Click;
                    // Changing one channel can change which virtual channels the other combos may
                    // offer, so all 16 are refreshed.
                    channel.SelectionChangeCommitted += (o, e) => ResetVirtualChannels();
                    // IndexOf turns the sender back into its flat row index for RaiseCurveEvent.
                    show.CheckedChanged += (o, e) => RaiseCurveEvent(ChangeCruveVisiable, _shows.IndexOf((CheckBox)o));
                    axis.SelectionChangeCommitted += (o, e) => RaiseCurveEvent(ChangeCruveDisplayAxis, _axes.IndexOf((ComboBox)o));
                    grid.Controls.AddRange(new Control[] { channel, color, show, axis });
                    _channels.Add(channel);
                    _colors.Add(color);
                    _shows.Add(show);
                    _axes.Add(axis);
                }
                page.Controls.Add(grid);
                _tabPanes.TabPages.Add(page);
            }
            // Tab pages are reported 1-based, so the second page gives Tabindex 2.
            _tabPanes.SelectedIndexChanged += (o, e) => ChangeTabPage?.Invoke(this, new TabIndex { Tabindex = _tabPanes.SelectedIndex + 1 });

            var settings = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            settings.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("触发模式"), AutoSize = true }, _cbxMode,
                new Label { Text = Lang.Tr("采样频率"), AutoSize = true }, _cbxFreq,
                new Label { Text = Lang.Tr("采样次数"), AutoSize = true }, _nudTimes,
                new Label { Text = Lang.Tr("采样周期"), AutoSize = true }, _nudRatio,
                _btnStart,
                new Label { Text = Lang.Tr("配置"), AutoSize = true }, _cbxSaved, _btnSave
            });
            _btnStart.Text = Lang.Tr("开始采样");
            _btnStart.Click += BtnStart_Click;
            _btnSave.Text = Lang.Tr("保存配置");
            _btnSave.Click += BtnSave_Click;
            _cbxSaved.SelectionChangeCommitted += CbxSaved_SelectionChangeCommitted;
            _timer.Tick += Timer_Tick;

            layout.Controls.Add(_tabPanes, 0, 0);
            layout.Controls.Add(settings, 0, 1);
            Controls.Add(layout);
        }

        /// <summary>
        /// 初始化通道、显示轴、颜色、触发模式和采样频率的选项，并显示驱动器中的采样配置
        /// </summary>
        public void InitParaConfig()
        {
            InitControl.InitAllCombox(_channels);
            InitControl.InitDisplayAxis(_axes);
            InitControl.InitColor(_colors);
            InitControl.InitSampMode(_cbxMode);
            InitControl.InitSampleFre(_cbxFreq);
            InitControl.InitSaveConfig(_cbxSaved);
            // Without a connection only the option lists are filled and the drive's configuration
            // is not read.
            if (!ServoProject.SerialPortState) return;
            var config = ServoAndMotorInfo.ServoInformation.SampleConfigInfo();
            // Bounded by both counts, so a configuration with fewer or more than 16 channels never
            // indexes out of range.
            for (var i = 0; i < _channels.Count && i < config.ChannelConfig.Count; i++)
            {
                SelectChannel(_channels[i], config.ChannelConfig[i]);
            }
            // Runs after every channel is selected, so virtual-channel availability reflects the
            // complete set.
            ResetVirtualChannels();
            Utility.SetCombBoxIndex<ItemStruct>(_cbxMode, item => item.Value.ToString() == config.SamplingMode.ToString());
            Utility.SetCombBoxIndex<ItemStruct>(_cbxFreq, item => item.Name == config.SamplingFre);
            // SetValue ignores unparsable or out-of-range text, and the spinner then keeps its
            // previous value.
            SetValue(_nudTimes, config.SamplingNum);
            SetValue(_nudRatio, config.SamplingRatio);
        }

        /// <summary>
        /// Returns four lists, one per pane, each holding four axis indexes parsed as int from the
        /// axis combo's GetUIControl string.
        /// </summary>
        public List<List<int>> GetDisplayAxis()
        {
            return PerPane(i => int.Parse(_axes[i].GetUIControl()));
        }

        /// <summary>
        /// Returns the show check-box state of all 16 rows, grouped as four lists of four by pane.
        /// </summary>
        public List<List<bool>> GetShowStatus()
        {
            return PerPane(i => _shows[i].Checked);
        }

        /// <summary>
        /// 按文件中的配置设置界面
        /// </summary>
        public void InitAllConfigWithFile(SampConfigAndData data)
        {
            // Merges the file's settings into SampleConfig.SaveConfig, and ResetChannel then
            // receives that merged channel list before any combo is selected.
            SampleConfig.SaveConfig = data.TranToConfig(SampleConfig.SaveConfig);
            SampleConfig.ResetChannel(_channels, SampleConfig.SaveConfig.ChannelConfig);
            for (var pane = 0; pane < PaneCount; pane++)
            {
                for (var j = 0; j < ChannelsPerPane; j++)
                {
                    var i = pane * ChannelsPerPane + j;
                    // The file holds per-pane lists of used channels only, as BuildSampData writes
                    // them. With pane 1 holding two entries, rows 0 and 1 get those channels, and
                    // rows 2 and 3 are set to not sampled and keep their other controls.
                    var used = pane < data.ChannelConfig.Count && j < data.ChannelConfig[pane].Count;
                    SelectChannel(_channels[i], used ? (short)data.ChannelConfig[pane][j] : (short)0);
                    if (!used) continue;
                    if (pane < data.ChannelColor.Count && j < data.ChannelColor[pane].Count)
                        _colors[i].BackColor = ColorTranslator.FromHtml(data.ChannelColor[pane][j]);
                    if (pane < data.ChannelState.Count && j < data.ChannelState[pane].Count)
                        _shows[i].Checked = data.ChannelState[pane][j];
                    // The index is also checked against the combo's item count, so an out-of-range
                    // stored axis is skipped and the current selection stays.
                    if (pane < data.DisplayAxis.Count && j < data.DisplayAxis[pane].Count && data.DisplayAxis[pane][j] < _axes[i].Items.Count)
                        _axes[i].SelectedIndex = data.DisplayAxis[pane][j];
                }
            }
            Utility.SetCombBoxIndex<ItemStruct>(_cbxMode, item => item.Value.ToString() == data.SampMode.ToString());
            Utility.SetCombBoxIndex<ItemStruct>(_cbxFreq, item => item.Name == data.SampFreq);
            SetValue(_nudTimes, data.SampTimes);
            SetValue(_nudRatio, data.SampRatio);
        }

        /// <summary>
        /// 采样通道取最近一次写入驱动器的通道配置中的实际通道（虚拟通道与不采样除外）
        /// </summary>
        public static void ChannelAssignment()
        {
            // Only positive values are kept, in row order, so 0 (not sampled) and any negative
            // value drop out of ServoProject.SampleChannel.
            ServoProject.SampleChannel = SampleConfig.SaveConfig.ChannelConfig.FindAll(val => val > 0);
        }

        private void BtnStart_Click(object sender, EventArgs e)
        {
            if (!ServoProject.SerialPortState)
            {
                Utility.ShowInfoMsg(Lang.Tr("伺服未连接"));
                return;
            }
            var config = CurrentConfig();
            // At least one row must hold a positive channel value; otherwise nothing is written to
            // the drive.
            if (!config.ChannelConfig.Exists(val => val > 0))
            {
                Utility.ShowInfoMsg(Lang.Tr("请选择需要监控的通道！"));
                return;
            }
            // SaveConfig must hold the new configuration before ChannelAssignment, which reads its
            // channel list. The order that follows is write to the drive, assign channels, reset
            // sampling, then trigger manually in mode 1.
            SampleConfig.SaveConfig = config;
            SampleConfig.WriteSample(config);
            ChannelAssignment();
            SampleConfig.SampleReset();
            if (config.SamplingMode == 1)
            {
                SampleConfig.TrigManualMode();
            }
            // Stays disabled until Timer_Tick re-enables it in its finally block, which prevents a
            // second start while sampling runs.
            _btnStart.Enabled = false;
            _timer.Start();
        }

        private Config CurrentConfig()
        {
            // The mode comes from the selected item's GetUIControl string parsed as int, and the
            // other three settings are kept as text.
            var config = new Config
            {
                SamplingMode = int.Parse(_cbxMode.GetUIControl()),
                SamplingFre = _cbxFreq.Text,
                SamplingNum = _nudTimes.Value.ToString(),
                SamplingRatio = _nudRatio.Value.ToString()
            };
            // Adds all 16 rows in flat order, including 0 for unused rows, with no colours; only
            // BtnSave_Click adds colours.
            _channels.ForEach(c => config.ChannelConfig.Add(ChannelValue(c)));
            return config;
        }

        /// <summary>
        /// 以输入的名称保存当前的采样配置（同名覆盖）
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            using (var dlg = new SaveConfiguration())
            {
                if (dlg.ShowDialog() != DialogResult.OK) return;
                var config = CurrentConfig();
                config.Name = dlg.TextBoxVal;
                // Colours are stored as HTML colour strings, one per row, in the same flat order
                // as ChannelConfig.
                _colors.ForEach(b => config.ChannelColor.Add(ColorTranslator.ToHtml(b.BackColor)));
                // The new configuration is placed in SampleConfig.SaveConfig before the name check
                // and the file write, which receive only the combo, the name and the path.
                SampleConfig.SaveConfig = config;
                SampleConfig.IsSameName(_cbxSaved, new ItemStruct { Name = config.Name });
                SampleConfig.SaveToFile(SavedConfigPath());
            }
        }

        /// <summary>
        /// 选择已保存的配置时显示它的通道、颜色和采样设置
        /// </summary>
        private void CbxSaved_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Typed as object because XMLFile.Read takes it by ref.
            object o = new SaveParaConfig();
            // If the file cannot be read, the UI is left unchanged.
            if (!XMLFile.Read(ref o, SavedConfigPath())) return;
            var config = ((SaveParaConfig)o).SaveConfig.Find(c => c.Name == _cbxSaved.Text);
            if (config == null) return;
            // ResetChannel receives the saved channel values first, so virtual channels that
            // depend on them can be selected in the loop below; show state and axis are not
            // restored here.
            SampleConfig.ResetChannel(_channels, config.ChannelConfig);
            for (var i = 0; i < _channels.Count && i < config.ChannelConfig.Count; i++)
            {
                SelectChannel(_channels[i], config.ChannelConfig[i]);
            }
            for (var i = 0; i < _colors.Count && i < config.ChannelColor.Count; i++)
            {
                _colors[i].BackColor = ColorTranslator.FromHtml(config.ChannelColor[i]);
            }
            Utility.SetCombBoxIndex<ItemStruct>(_cbxMode, item => item.Value.ToString() == config.SamplingMode.ToString());
            Utility.SetCombBoxIndex<ItemStruct>(_cbxFreq, item => item.Name == config.SamplingFre);
            SetValue(_nudTimes, config.SamplingNum);
            SetValue(_nudRatio, config.SamplingRatio);
        }

        /// <summary>
        /// 与InitControl.InitSaveConfig读取的文件相同：DS3/DS3E按系列共用，其余按型号，再按固件版本
        /// </summary>
        private static string SavedConfigPath()
        {
            var info = ServoAndMotorInfo.ServoInformation.SerMotInfo;
            // Series 31 maps to "DS3E_L" and series 30 to "DS3", and any other series uses
            // Servotype. Series 30 with firmware F, for example, gives
            // "<startup>/DS3_F_Config.xml".
            var model = info.Servoseries == 31 ? "DS3E_L" : info.Servoseries == 30 ? "DS3" : info.Servotype;
            return string.Format(@"{0}/{1}_{2}_Config.xml", Application.StartupPath, model, info.Firmversion);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Keeps polling every 200 ms until the drive reports DONE.
            if (SampleConfig.GetStat() != SampleStat.DONE) return;
            // Stopped before the handlers run, so a long handler cannot be re-entered by further
            // ticks.
            _timer.Stop();
            try
            {
                ReadSampleData?.Invoke(this, EventArgs.Empty);
                // Built after the ReadSampleData handlers return, so it sees DataSampled as they
                // left it; a null becomes an empty list.
                GetSampConfigAndData?.Invoke(this, BuildSampData());
            }
            finally
            {
                // The finally block hides the progress bar and re-enables Start even if a handler
                // throws.
                ChangeProcessBarVisible?.Invoke(this, EventArgs.Empty);
                _btnStart.Enabled = true;
            }
        }

        private SampConfigAndData BuildSampData()
        {
            var data = new SampConfigAndData
            {
                SampMode = int.Parse(_cbxMode.GetUIControl()),
                SampFreq = _cbxFreq.Text,
                SampTimes = _nudTimes.Value.ToString(),
                SampRatio = _nudRatio.Value.ToString(),
                SampData = SampleConfig.DataSampled ?? new List<List<double>>()
            };
            for (var pane = 0; pane < PaneCount; pane++)
            {
                var config = new List<int>();
                var colors = new List<string>();
                var states = new List<bool>();
                var axes = new List<int>();
                // Rows with channel 0 are skipped, and their colour, state and axis are skipped
                // too, so the four lists of a pane stay parallel and compacted. An empty pane
                // still adds empty lists, so the outer lists always hold four entries.
                for (var j = 0; j < ChannelsPerPane; j++)
                {
                    var i = pane * ChannelsPerPane + j;
                    var val = ChannelValue(_channels[i]);
                    if (val == 0) continue;
                    config.Add(val);
                    colors.Add(ColorTranslator.ToHtml(_colors[i].BackColor));
                    states.Add(_shows[i].Checked);
                    axes.Add(int.Parse(_axes[i].GetUIControl()));
                }
                data.ChannelConfig.Add(config);
                data.ChannelColor.Add(colors);
                data.ChannelState.Add(states);
                data.DisplayAxis.Add(axes);
            }
            return data;
        }

        private void Color_Click(object sender, EventArgs e)
        {
            using (var dlg = new ColorDialog())
            {
                // A cancelled dialog changes nothing and raises no event.
                if (dlg.ShowDialog() != DialogResult.OK) return;
                ((Button)sender).BackColor = dlg.Color;
            }
            RaiseCurveEvent(ChangeCruveColor, _colors.IndexOf((Button)sender));
        }

        /// <summary>
        /// 曲线序号为所有画布中已配置曲线的连续编号（从1开始）
        /// </summary>
        private void RaiseCurveEvent(EventHandler handler, int index)
        {
            // A handler-less event or a sender not found in its list, which gives index -1, is
            // ignored.
            if (handler == null || index < 0) return;
            var pane = index / ChannelsPerPane;
            // Rows without a channel are not curves, so editing them raises nothing.
            if (ChannelValue(_channels[index]) == 0) return;
            var curve = 0;
            // Counts configured rows up to and including this one across all panes. With rows 0
            // and 2 used, row 2 gives CruveIndex 2 and PaneIndex 2/4+1 = 1.
            for (var i = 0; i <= index; i++)
            {
                if (ChannelValue(_channels[i]) != 0) curve++;
            }
            handler(this, new CruveAttribute
            {
                PaneIndex = pane + 1,
                CruveIndex = curve,
                CruveColor = _colors[index].BackColor,
                ShowState = _shows[index].Checked,
                DisplayIndex = int.Parse(_axes[index].GetUIControl())
            });
        }

        /// <summary>
        /// 虚拟通道只在其来源通道已配置时可选
        /// </summary>
        private void ResetVirtualChannels()
        {
            // Passes the current value of all 16 rows, with 0 for unused ones.
            SampleConfig.ResetChannel(_channels, _channels.ConvertAll(ChannelValue));
        }

        private static short ChannelValue(ComboBox c)
        {
            // Empty text or the not-sampled text gives 0; any other text is converted by
            // SampleConfig.ChannelConfigVal.
            if (string.IsNullOrEmpty(c.Text) || c.Text == Lang.Tr("不采样")) return 0;
            return SampleConfig.ChannelConfigVal(c);
        }

        private static void SelectChannel(ComboBox c, short val)
        {
            // Matches by the item's Value as text, not by the displayed name.
            for (var i = 0; i < c.Items.Count; i++)
            {
                if (((ItemStruct)c.Items[i]).Value.ToString() == val.ToString())
                {
                    c.SelectedIndex = i;
                    return;
                }
            }
            // With no matching item, 0 shows the not-sampled text and any other value shows four
            // hex digits, so 0xA1 is shown as "00A1".
            c.Text = val == 0 ? Lang.Tr("不采样") : val.ToString("X4");
        }

        private static void SetValue(NumericUpDown nud, string text)
        {
            decimal val;
            // Keeps the current value on bad input; "70000" for the count spinner, whose maximum
            // is 32768, changes nothing.
            if (decimal.TryParse(text, out val) && val >= nud.Minimum && val <= nud.Maximum) nud.Value = val;
        }

        /// <summary>
        /// Builds four lists of four, calling get with each flat index 0 to 15 in pane order.
        /// </summary>
        private List<List<T>> PerPane<T>(Func<int, T> get)
        {
            var result = new List<List<T>>();
            for (var pane = 0; pane < PaneCount; pane++)
            {
                var list = new List<T>();
                for (var j = 0; j < ChannelsPerPane; j++) list.Add(get(pane * ChannelsPerPane + j));
                result.Add(list);
            }
            return result;
        }
    }
}
