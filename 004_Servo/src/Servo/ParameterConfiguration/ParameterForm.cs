/*
 * A dockable parameter editor. Clicking a group in the left tree fills the grid with that group's
 * visible parameters; the toolbar can instead list modified or non-default parameters, read
 * everything back from the drive, or write all writable values. _shown holds the parameters in row
 * order, so row i describes _shown[i]. Only the current-value column is editable. An edit is
 * parsed, range-checked and passed to SetValue, which writes online or patches local lists offline
 * and records the change in ModifiedParas. ModbusRead notifications refresh only the value column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using CommonLib;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using SFCModule.Utility;
using WeifenLuo.WinFormsUI.Docking;

namespace Servo.ParameterConfiguration
{
    /// <summary>
    /// 参数配置：左侧参数分组树，右侧所选分组的参数表，修改当前值时在线写入驱动器
    /// </summary>
    public class ParameterForm : DockContent
    {
        private static ParameterForm m_instance;

        public static ParameterForm Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new ParameterForm();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Index of the current-value column, the only column whose cells can be edited.
        /// </summary>
        private const int ColValue = 2;
        private readonly ComBoxTreeView _tree = new ComBoxTreeView { Dock = DockStyle.Fill };
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };
        private readonly List<RealParaItem> _shown = new List<RealParaItem>();
        /// <summary>
        /// While true, Grid_CellEndEdit returns at once, so values set by code are never treated as
        /// user edits.
        /// </summary>
        private bool _filling;

        public ParameterForm()
        {
            Text = Lang.Tr("参数配置");
            _grid.Columns.Add("sn", Lang.Tr("参数"));
            _grid.Columns.Add("name", Lang.Tr("名称"));
            _grid.Columns.Add("value", Lang.Tr("当前值"));
            _grid.Columns.Add("default", Lang.Tr("默认值"));
            _grid.Columns.Add("range", Lang.Tr("范围"));
            _grid.Columns.Add("unit", Lang.Tr("单位"));
            _grid.Columns.Add("desc", Lang.Tr("说明"));
            foreach (DataGridViewColumn col in _grid.Columns) col.ReadOnly = col.Index != ColValue;
            _grid.CellEndEdit += Grid_CellEndEdit;

            var tools = new ToolStrip();
            tools.Items.Add(Lang.Tr("打开"), null, (o, e) => NotifyManager.ChangeControlState.Mouse_Click(this, e));
            tools.Items.Add(Lang.Tr("读取"), null, (o, e) => ReadFromDrive());
            tools.Items.Add(Lang.Tr("全部写入"), null, (o, e) => WriteAll());
            tools.Items.Add(Lang.Tr("已修改参数"), null, (o, e) => ShowList(ServoProject.BackgroundProject.ModifiedParas));
            // Keeps current values for which IsUnEqualValue returns true against at least one
            // entry of DefaultParmsData.
            tools.Items.Add(Lang.Tr("非默认值参数"), null, (o, e) => ShowList(ServoProject.BackgroundProject.CurrentFormData
                .FindAll(p => ServoProject.BackgroundProject.DefaultParmsData.Exists(p.IsUnEqualValue))));

            var split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(_tree);
            split.Panel2.Controls.Add(_grid);
            Controls.Add(split);
            split.SplitterDistance = 220;
            Controls.Add(tools);

            _tree.TreeViewClick += Tree_TreeViewClick;
            NotifyManager.ModbusRead.OnEvent += RefreshValues;
            // Unsubscribes on close so the shared notifier stops calling into a closed form.
            FormClosed += (o, e) => NotifyManager.ModbusRead.OnEvent -= RefreshValues;
            Load += (o, e) =>
            {
                // The first tree entry is selected only when groups were read, so an empty project
                // leaves the grid empty.
                if (ServoProject.BackgroundProject.AllGroupParas.Count != 0) _tree.SetComBox(0);
            };
        }

        private void Tree_TreeViewClick(object sender, EventArgs e)
        {
            // Only tree entries tagged with a ParmGroupNode fill the grid. Other clicks leave the
            // current rows in place.
            var node = ((ComboxClass)e).NodeTag as ParmGroupNode;
            if (node == null) return;
            _shown.Clear();
            _shown.AddRange(node.FindParams().FindAll(item => item != null && !item.Hide));
            FillGrid();
        }

        private void ShowList(List<ServoParaVal> list)
        {
            _shown.Clear();
            // Entries without a definition in AllParas are dropped, because each row needs the
            // definition for name, range and format.
            _shown.AddRange(list.FindAll(p => ServoProject.BackgroundProject.AllParas.IsExist(p.SerialNumber))
                .ConvertAll(p => ServoProject.BackgroundProject.AllParas.FindParam(p.SerialNumber)));
            FillGrid();
        }

        private void FillGrid()
        {
            _filling = true;
            _grid.Rows.Clear();
            foreach (var item in _shown)
            {
                _grid.Rows.Add(item.SerialNumber, item.Name, FormatValue(item, CurrentValue(item.SerialNumber)),
                    FormatValue(item, item.DefaultValue), FormatRange(item), item.Unit, item.Description);
                // Rows.Count - 1 is the row just added. Parameters that are not writable get a
                // locked value cell.
                _grid.Rows[_grid.Rows.Count - 1].DefaultCellStyle.BackColor = item.ChangeStateColor();
                _grid.Rows[_grid.Rows.Count - 1].Cells[ColValue].ReadOnly = !item.IsWR;
            }
            _filling = false;
        }

        private void RefreshValues(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // ModbusRead may fire off the UI thread, so the call is re-posted to the form's
                // thread before the grid is touched.
                BeginInvoke(new MethodInvoker(() => RefreshValues(sender, e)));
                return;
            }
            _filling = true;
            for (var i = 0; i < _shown.Count && i < _grid.Rows.Count; i++)
            {
                _grid.Rows[i].Cells[ColValue].Value = FormatValue(_shown[i], CurrentValue(_shown[i].SerialNumber));
            }
            _filling = false;
        }

        /// <summary>
        /// Looks in CurrentFormData first, then PgroupInfo, then falls back to the definition's
        /// DefaultValue. Example: a parameter missing from both lists shows its default.
        /// </summary>
        private static int CurrentValue(string serialNumber)
        {
            var project = ServoProject.BackgroundProject;
            var index = project.CurrentFormData.FindIndex(p => p.SerialNumber == serialNumber);
            if (index != -1) return project.CurrentFormData[index].Value;
            index = project.PgroupInfo.FindIndex(p => p.SerialNumber == serialNumber);
            return index != -1 ? project.PgroupInfo[index].Value : project.AllParas.FindParam(serialNumber).DefaultValue;
        }

        private static string FormatValue(RealParaItem item, int value)
        {
            // Values are compared as text, so a number with a named entry in Items shows that name
            // instead of digits.
            var named = item.Items.Find(it => it.Value.ToString() == value.ToString());
            if (named != null) return named.Name;
            // Hex parameters show four uppercase digits. Example: 255 shows as 00FF.
            return item.IsHex ? value.ToString("X4") : value.ToString();
        }

        private static string FormatRange(RealParaItem item)
        {
            return item.IsHex ? string.Format("{0:X4}~{1:X4}", item.Min, item.Max) : string.Format("{0}~{1}", item.Min, item.Max);
        }

        private static bool ParseValue(RealParaItem item, string text, out int value)
        {
            var named = item.Items.Find(it => it.Name == text);
            // A typed name maps back through Items, the reverse of FormatValue. Hex text is parsed
            // without a 0x prefix, so ff or 00FF gives 255.
            if (named != null) return int.TryParse(named.Value.ToString(), out value);
            return item.IsHex
                ? int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)
                : int.TryParse(text, out value);
        }

        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (_filling || e.ColumnIndex != ColValue) return;
            // The row index maps straight into _shown because FillGrid adds rows in list order.
            var item = _shown[e.RowIndex];
            var text = Convert.ToString(_grid[e.ColumnIndex, e.RowIndex].Value);
            int value;
            // A parse failure and an out-of-range number both show the range message. Example:
            // with Min 0 and Max 100, typing 150 shows 0~100, the cell is restored from the stored
            // value, and nothing is written.
            if (!ParseValue(item, text, out value) || value < item.Min || value > item.Max)
            {
                Utility.ShowErrMsg(Lang.Tr("超出范围：") + FormatRange(item));
                _grid[e.ColumnIndex, e.RowIndex].Value = FormatValue(item, CurrentValue(item.SerialNumber));
                return;
            }
            SetValue(new ServoParaVal(item.SerialNumber, value));
            // The accepted number is re-formatted, so typing ff in a hex cell leaves 00FF
            // displayed.
            _grid[e.ColumnIndex, e.RowIndex].Value = FormatValue(item, value);
        }

        /// <summary>
        /// 在线时写入驱动器；修改过的参数记入ModifiedParas以便保存
        /// </summary>
        private static void SetValue(ServoParaVal para)
        {
            var project = ServoProject.BackgroundProject;
            // Online, the value is sent with ServoComm.Write and passed to
            // ServoInformation.UpdataPara. Offline, it only replaces existing entries in
            // CurrentFormData and PgroupInfo; serial numbers missing from those lists are not
            // added.
            if (ServoProject.SerialPortState)
            {
                ServoComm.Write(para);
                ServoInformation.UpdataPara(para);
            }
            else
            {
                SetIn(project.CurrentFormData, para);
                SetIn(project.PgroupInfo, para);
            }
            // ModifiedParas changes in both cases and keeps one entry per serial number, holding
            // the latest value.
            var index = project.ModifiedParas.FindIndex(p => p.SerialNumber == para.SerialNumber);
            if (index != -1) project.ModifiedParas[index].Value = para.Value;
            else project.ModifiedParas.Add(new ServoParaVal(para.SerialNumber, para.Value));
        }

        private static void SetIn(List<ServoParaVal> list, ServoParaVal para)
        {
            var index = list.FindIndex(p => p.SerialNumber == para.SerialNumber);
            if (index != -1) list[index].Value = para.Value;
        }

        /// <summary>
        /// 将界面中全部可写参数写入驱动器
        /// </summary>
        private void WriteAll()
        {
            if (!ServoProject.SerialPortState) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                var project = ServoProject.BackgroundProject;
                // Only parameters with a definition whose IsWR is true are sent.
                var list = project.CurrentFormData.FindAll(p => project.AllParas.IsExist(p.SerialNumber) && project.AllParas.FindParam(p.SerialNumber).IsWR);
                // Write merges bit fields into the values it is given, so it gets copies
                ServoComm.Write(list.ConvertAll(p => new ServoParaVal(p.SerialNumber, p.Value)));
                list.ForEach(ServoInformation.UpdataPara);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 从驱动器重新读取P组参数
        /// </summary>
        private void ReadFromDrive()
        {
            if (!ServoProject.SerialPortState) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                var project = ServoProject.BackgroundProject;
                // The request list copies PgroupInfo's serial numbers with value 0, and the result
                // replaces PgroupInfo. CurrentFormData becomes a separate copy, so later edits do
                // not alter the read values.
                project.PgroupInfo = ServoComm.Read(project.PgroupInfo.ConvertAll(p => new ServoParaVal(p.SerialNumber, 0)));
                project.CurrentFormData = project.PgroupInfo.ConvertAll(p => new ServoParaVal(p.SerialNumber, p.Value));
                // The displayed values now come from the drive, so the modified list is emptied.
                project.ModifiedParas.Clear();
                NotifyManager.ChangeControlState.Blanking_Label(this, EventArgs.Empty);
                // Updates the value column of the rows already shown; the rows themselves are not
                // rebuilt.
                RefreshValues(this, EventArgs.Empty);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
