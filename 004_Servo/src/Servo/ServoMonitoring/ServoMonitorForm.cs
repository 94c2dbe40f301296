/*
 * Shows the drive's live monitor data in six tabbed read-only grids that refresh once a second
 * while the serial link is up. Each timer tick asks ServoMonitor to read and then convert the
 * data. Each resulting list is written into the grid whose tab position matches its MonitorType
 * value, and the grid's rows grow or shrink to the list length. The form is reached through a
 * shared instance that is rebuilt after disposal. The timer stops when the form closes, when the
 * port state drops, or when a read throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.ServoMonitoring
{
    /// <summary>
    /// 监视分组，顺序与参数库ServoMonitor.xml中的分组一致
    /// </summary>
    public enum MonitorType
    {
        /// <summary>
        /// Values are cast to int to index _grids, so this order must match the order of the
        /// AddPage calls in the constructor.
        /// </summary>
        MoniServoU0GroupOutPut,
        MoniPulsePulseOutPut,
        MoniAnalogOutPut,
        MonisignalIncomingSignal,
        MonisignalOutputSignal,
        MoniAlarmInfo
    }

    /// <summary>
    /// 监视器：定时读取实时监视数据，按分组显示
    /// </summary>
    public class ServoMonitorForm : DockContent
    {
        private static ServoMonitorForm m_instance;

        public static ServoMonitorForm Instance
        {
            get
            {
                // A disposed window can't be shown again, so a new form is made on the next access
                // instead of returning the dead one.
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new ServoMonitorForm();
                }
                return m_instance;
            }
        }

        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly List<DataGridView> _grids = new List<DataGridView>();
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread and can update the grids
        /// directly.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 1000 };

        public ServoMonitorForm()
        {
            Text = Lang.Tr("监视器");
            AddPage(Lang.Tr("伺服状态"), Lang.Tr("名称"), Lang.Tr("值"), Lang.Tr("单位"));
            AddPage(Lang.Tr("脉冲"), Lang.Tr("名称"), Lang.Tr("值"), Lang.Tr("单位"));
            AddPage(Lang.Tr("模拟量"), Lang.Tr("名称"), Lang.Tr("值"), Lang.Tr("单位"));
            AddPage(Lang.Tr("输入信号"), Lang.Tr("端子"), Lang.Tr("信号"), Lang.Tr("符号"));
            AddPage(Lang.Tr("输出信号"), Lang.Tr("端子"), Lang.Tr("信号"), Lang.Tr("符号"));
            AddPage(Lang.Tr("报警信息"), Lang.Tr("名称"), Lang.Tr("状态"), Lang.Tr("信息"));
            Controls.Add(_tabs);
            _timer.Tick += Timer_Tick;
            Load += (o, e) =>
            {
                // The timer starts only if the port is already open when the form loads; opening
                // the port later does not start it from here.
                if (ServoProject.SerialPortState) _timer.Start();
            };
            FormClosed += (o, e) => _timer.Stop();
        }

        /// <summary>
        /// Each call appends one tab and one grid, so a grid's index in _grids equals its tab
        /// position.
        /// </summary>
        private void AddPage(string title, params string[] columns)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            foreach (var col in columns) grid.Columns.Add(col, col);
            var page = new TabPage(title);
            page.Controls.Add(grid);
            _tabs.TabPages.Add(page);
            _grids.Add(grid);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Checked on every tick so that a port closed elsewhere stops the polling.
            if (!ServoProject.SerialPortState)
            {
                _timer.Stop();
                return;
            }
            try
            {
                // ReadMonitorInfo runs before GetMonitorData; the lists read below come from
                // ServoMonitor's static state after both calls.
                ServoMonitor.ReadMonitorInfo();
                ServoMonitor.GetMonitorData();
            }
            catch (Exception)
            {
                // 与主窗口的状态刷新一样，出错时先停止定时器再交给全局异常处理
                _timer.Stop();
                // Stopping before the rethrow keeps one failure from raising the same exception
                // every second.
                throw;
            }
            Fill(_grids[(int)MonitorType.MoniServoU0GroupOutPut], ServoMonitor.ServoU0GroupInfo);
            Fill(_grids[(int)MonitorType.MoniPulsePulseOutPut], ServoMonitor.PulseInfo);
            Fill(_grids[(int)MonitorType.MoniAnalogOutPut], ServoMonitor.AnalogInfo);
            Fill(_grids[(int)MonitorType.MonisignalIncomingSignal], ServoMonitor.IncomingSignal);
            Fill(_grids[(int)MonitorType.MonisignalOutputSignal], ServoMonitor.OutputSignal);
            var alarm = _grids[(int)MonitorType.MoniAlarmInfo];
            // The alarm tab has its own fill loop because its items carry Name, State and Message
            // rather than the shapes the Fill overloads take.
            Resize(alarm, ServoMonitor.AlarmInfo.Count);
            for (var i = 0; i < ServoMonitor.AlarmInfo.Count; i++)
            {
                SetRow(alarm.Rows[i], ServoMonitor.AlarmInfo[i].Name, ServoMonitor.AlarmInfo[i].State, ServoMonitor.AlarmInfo[i].Message);
            }
        }

        private static void Fill(DataGridView grid, List<NameValueUnit> items)
        {
            Resize(grid, items.Count);
            for (var i = 0; i < items.Count; i++) SetRow(grid.Rows[i], items[i].Content, items[i].Value, items[i].Unit);
        }

        private static void Fill(DataGridView grid, List<PortSignalSign> items)
        {
            Resize(grid, items.Count);
            for (var i = 0; i < items.Count; i++)
            {
                SetRow(grid.Rows[i], items[i].Port, items[i].Signal, items[i].Sign);
                // Every row's colour is reset on each tick, so a signal that turns off goes back
                // to white.
                grid.Rows[i].DefaultCellStyle.BackColor = items[i].IsOn ? Color.LightGreen : Color.White;
            }
        }

        /// <summary>
        /// With AllowUserToAddRows off there is no placeholder row, so Rows.Count is the data row
        /// count. A grid of 5 rows asked for 3 drops its last two rows; asked for 7, it gains 2
        /// empty rows in one call.
        /// </summary>
        private static void Resize(DataGridView grid, int count)
        {
            while (grid.Rows.Count > count) grid.Rows.RemoveAt(grid.Rows.Count - 1);
            if (grid.Rows.Count < count) grid.Rows.Add(count - grid.Rows.Count);
        }

        private static void SetRow(DataGridViewRow row, params object[] values)
        {
            // Values go into cells by position, so no more values may be passed than the grid has
            // columns, which is three on every tab.
            for (var i = 0; i < values.Length; i++) row.Cells[i].Value = values[i];
        }
    }
}
