/*
 * Shows a dockable alarm view with two read-only grids. The lower grid lists every alarm
 * description read from XML at construction, in Chinese or English depending on Lang.Nation. The
 * upper grid shows the drive's active fault and warning. The two words at 0x1100 are read on Load
 * and from the refresh and clear buttons. Each active code is looked up by its text in the lower
 * grid to copy its description columns.
 */
using System;
using System.Windows.Forms;
using ElbeLia;
using Servo.AutomaticTuning;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.Alarm
{
    /// <summary>
    /// 报警：当前的故障与警告（0x1100），报警说明表，清除报警
    /// </summary>
    public class AlarmForm : DockContent
    {
        private static AlarmForm m_instance;

        /// <summary>
        /// The form is recreated once the previous one has been disposed, so callers never receive
        /// a disposed window.
        /// </summary>
        public static AlarmForm Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new AlarmForm();
                }
                return m_instance;
            }
        }

        private readonly AllServoAlarm _alarms = new AllServoAlarm();
        private readonly DataGridView _current = NewGrid();
        private readonly DataGridView _list = NewGrid();

        public AlarmForm()
        {
            Text = Lang.Tr("报警");
            var zh = Lang.Nation == Lang.N_ZH;
            foreach (var grid in new[] { _current, _list })
            {
                grid.Columns.Add("code", Lang.Tr("代码"));
                grid.Columns.Add("desc", Lang.Tr("描述"));
                grid.Columns.Add("reason", Lang.Tr("原因"));
                grid.Columns.Add("resolvent", Lang.Tr("处理方法"));
            }
            _alarms.ReadFromXml();
            foreach (var item in _alarms.AlarmLists)
            {
                _list.Rows.Add(item.ErrorCode, zh ? item.ErrorDescription : item.ErrorDescription_En,
                    zh ? item.ErrorReason : item.ErrorReason_En, zh ? item.ErrorResolvent : item.ErrorResolvent_En);
            }
            var tools = new ToolStrip();
            tools.Items.Add(Lang.Tr("刷新"), null, (o, e) => ReadCurrentAlarm());
            tools.Items.Add(Lang.Tr("清除报警"), null, (o, e) =>
            {
                // Clearing needs an open serial port. When offline, the click returns without
                // sending anything or refreshing.
                if (!ServoProject.SerialPortState) return;
                ConfigurationLimit.InchMotion(0x0A00);
                ReadCurrentAlarm();
            });
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(_current);
            split.Panel2.Controls.Add(_list);
            Controls.Add(split);
            Controls.Add(tools);
            Load += (o, e) => ReadCurrentAlarm();
        }

        private static DataGridView NewGrid()
        {
            return new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
        }

        /// <summary>
        /// 第一个字为故障（E-xxx），第二个字为警告（A-xxx），低12位为代码
        /// </summary>
        private void ReadCurrentAlarm()
        {
            // The upper grid is emptied before the port check, so when offline it is left blank
            // rather than showing stale alarms.
            _current.Rows.Clear();
            if (!ServoProject.SerialPortState) return;
            var data = new short[2];
            ModbusComm.ReadWords(0x1100, data);
            for (var i = 0; i < 2; i++)
            {
                if (data[i] == 0) continue;
                // Only the low 12 bits form the number, padded to three digits. Example: a first
                // word of 0x2005 gives E-005.
                var code = string.Format("{0}-{1:D3}", i == 0 ? "E" : "A", data[i] & 0xfff);
                // Count serves as the not-found marker. The loop keeps the last matching row, and
                // an unmatched code gets empty description cells.
                var row = _list.Rows.Count;
                foreach (DataGridViewRow r in _list.Rows)
                {
                    if ((string)r.Cells[0].Value == code) row = r.Index;
                }
                if (row < _list.Rows.Count)
                    _current.Rows.Add(code, _list[1, row].Value, _list[2, row].Value, _list[3, row].Value);
                else
                    _current.Rows.Add(code, "", "", "");
            }
        }
    }
}
