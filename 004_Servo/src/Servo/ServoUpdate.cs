using System;
using System.Net;
using System.Windows.Forms;
using Servo.ServoPara;
using SFCModule.Utility;

namespace Servo
{
    /// <summary>
    /// 检查更新：从../setup.ini [General] updateurl读取最新版本号并与当前版本比较
    /// </summary>
    public class ServoUpdate : Form
    {
        private readonly Label _lblResult = new Label { AutoSize = true };

        public ServoUpdate()
        {
            Text = Lang.Tr("检查更新");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = Lang.Tr("确定"), DialogResult = DialogResult.OK };
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("当前版本：") + ServoProject.SoftCurrentVer, AutoSize = true }, _lblResult, ok
            });
            Controls.Add(panel);
            AcceptButton = ok;
            Shown += (o, e) => Check();
        }

        private void Check()
        {
            var url = ServoConfig.ReadString("General", "updateurl", "", Application.StartupPath + "/../setup.ini");
            if (url == "")
            {
                _lblResult.Text = Lang.Tr("未设置更新地址");
                return;
            }
            try
            {
                string latest;
                using (var client = new WebClient())
                {
                    latest = client.DownloadString(url).Trim();
                }
                _lblResult.Text = string.Compare(latest, ServoProject.SoftCurrentVer, StringComparison.Ordinal) > 0
                    ? Lang.Tr("有新版本：") + latest
                    : Lang.Tr("已是最新版本");
            }
            catch (WebException ex)
            {
                _lblResult.Text = Lang.Tr("检查更新失败：") + ex.Message;
            }
        }
    }
}
