/*
 * Builds a new offline project from three drop-down choices: drive series, drive model and
 * firmware version. Choosing a series reloads the other two lists from that series and preselects
 * its first model and its last firmware entry. Confirming creates a Project, sets its paths and
 * parameter tables for the chosen version, and gives every P parameter its default value. It then
 * stores the result in ServoProject.TempProject and closes with OK; cancelling leaves TempProject
 * untouched.
 */
using System;
using System.Windows.Forms;
using CommonLib;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using SFCModule.Utility;

namespace Servo
{
    /// <summary>
    /// 新建工程：离线选择驱动器系列、型号和固件版本，参数取默认值，结果放在ServoProject.TempProject
    /// </summary>
    public class ServoSeriesForm : Form
    {
        private readonly ComboBox _cbxSerial = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
        private readonly ComboBox _cbxType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ComboBox _cbxVersion = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };

        public ServoSeriesForm()
        {
            Text = Lang.Tr("新建工程");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = Lang.Tr("确定"), AutoSize = true };
            var cancel = new Button { Text = Lang.Tr("取消"), AutoSize = true, DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            var panel = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("系列"), AutoSize = true }, _cbxSerial,
                new Label { Text = Lang.Tr("型号"), AutoSize = true }, _cbxType,
                new Label { Text = Lang.Tr("固件版本"), AutoSize = true }, _cbxVersion,
                ok, cancel
            });
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
            // Items are added in list order, so a combo index is also an index into
            // ServoProject.Serials, which SelectedSerial relies on.
            ServoProject.Serials.ForEach(s => _cbxSerial.Items.Add(new ItemStruct(s.SerialName, s.SerialVal)));
            _cbxSerial.SelectedIndexChanged += (o, e) =>
            {
                var serial = SelectedSerial();
                _cbxType.Items.Clear();
                _cbxVersion.Items.Clear();
                serial.Types.ForEach(t => _cbxType.Items.Add(t.Name));
                serial.FileVersions.ForEach(v => _cbxVersion.Items.Add(v));
                if (_cbxType.Items.Count != 0) _cbxType.SelectedIndex = 0;
                // The last entry of FileVersions is preselected; with three versions, index 2 is
                // chosen.
                if (_cbxVersion.Items.Count != 0) _cbxVersion.SelectedIndex = _cbxVersion.Items.Count - 1;
            };
            // Setting the index fires the handler above, so the model and version lists are filled
            // before the dialog appears.
            if (_cbxSerial.Items.Count != 0) _cbxSerial.SelectedIndex = 0;
        }

        private ServoSerial SelectedSerial()
        {
            return ServoProject.Serials[_cbxSerial.SelectedIndex];
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            // Returning without setting DialogResult keeps the dialog open while any list has
            // nothing selected.
            if (_cbxSerial.SelectedIndex < 0 || _cbxType.SelectedIndex < 0 || _cbxVersion.SelectedIndex < 0) return;
            var project = new Project();
            project.SData.SevroSerial = _cbxType.Text;
            project.SData.ServoSerialNum = SelectedSerial().SerialVal;
            project.SData.FileVersion = _cbxVersion.Text;
            // InitFilePath and InitParaXml run in this order, and both run before AllParas is
            // queried below.
            project.InitFilePath(project.SData.ServoSerialNum, project.SData.SevroSerial, project.SData.FileVersion);
            project.InitParaXml(project.SData.FileVersion);
            // One entry is made for each serial number that SerNumber returns for 'P', each
            // holding that parameter's default value.
            project.PgroupInfo = project.AllParas.SerNumber('P')
                .ConvertAll(p => new ServoParaVal(p.SerialNumber, project.AllParas.FindParam(p.SerialNumber).DefaultValue));
            // Group and PgroupInfo now refer to the same list object, so later edits through
            // either one are seen by both.
            project.SData.Group = project.PgroupInfo;
            ServoProject.TempProject = project;
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
    }
}
