/*
 * Lists the parameters of a project being converted whose meaning or range changed, and lets the
 * user edit their stored values. Rows come from VersionConversion.Paras_Propertychange, kept only
 * when the parameter is present in Myproject's group. Each row's name and range come from the
 * background project's parameter library. Edited values are written back into the group whenever
 * the form closes.
 */
using System;
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;

namespace Servo.VersionSwitch
{
    /// <summary>
    /// 版本转换时列出含义或范围有变化的参数，可在转换前修改文件中的值
    /// </summary>
    public class VersionAttribute : Form
    {
        private static VersionAttribute m_instance;

        public static VersionAttribute Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new VersionAttribute();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Must be assigned before the form loads, since both FillGrid and ApplyValues read its
        /// group.
        /// </summary>
        public Project Myproject;

        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        public VersionAttribute()
        {
            Text = Lang.Tr("版本转换");
            ClientSize = new System.Drawing.Size(560, 360);
            StartPosition = FormStartPosition.CenterParent;
            _grid.Columns.Add("sn", Lang.Tr("参数"));
            _grid.Columns.Add("name", Lang.Tr("名称"));
            _grid.Columns.Add("range", Lang.Tr("范围"));
            _grid.Columns.Add("value", Lang.Tr("文件值"));
            // Only the last column, the file value, stays editable.
            for (var i = 0; i < 3; i++) _grid.Columns[i].ReadOnly = true;
            var ok = new Button { Text = Lang.Tr("确定"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_grid);
            Controls.Add(ok);
            AcceptButton = ok;
            Load += (o, e) => FillGrid();
            // Runs on every close, including the window's close box, so edits are kept even
            // without pressing OK.
            FormClosing += (o, e) => ApplyValues();
        }

        private void FillGrid()
        {
            _grid.Rows.Clear();
            var allParas = ServoProject.BackgroundProject.AllParas;
            foreach (var change in VersionConversion.Paras_Propertychange)
            {
                var index = Myproject.SData.Group.FindIndex(p => p.SerialNumber == change.SerialName);
                // Changed parameters missing from this project's group are not listed.
                if (index == -1) continue;
                var exists = allParas.IsExist(change.SerialName);
                // When the library lacks the parameter, the name and range cells are left empty
                // but the row is still shown.
                var item = exists ? allParas.FindParam(change.SerialName) : null;
                _grid.Rows.Add(change.SerialName, item == null ? "" : item.Name,
                    item == null ? "" : string.Format("{0}~{1}", item.Min, item.Max), Myproject.SData.Group[index].Value);
            }
        }

        private void ApplyValues()
        {
            foreach (DataGridViewRow row in _grid.Rows)
            {
                int value;
                // Cells that don't parse as an int are skipped and the group keeps its old value,
                // so "12.5" or an empty cell changes nothing.
                if (!int.TryParse(Convert.ToString(row.Cells[3].Value), out value)) continue;
                var sn = (string)row.Cells[0].Value;
                // Rows are matched back by the serial number in the first column, not by row
                // position.
                var index = Myproject.SData.Group.FindIndex(p => p.SerialNumber == sn);
                if (index != -1) Myproject.SData.Group[index].Value = value;
            }
        }
    }
}
