/*
 * Checks a server for a newer program version and can fetch it. When the dialog is shown, it
 * downloads the version list into memory and keeps the entry with the highest version above the
 * current one. The update button is enabled only if such an entry exists. The button then saves
 * the version list to disk and unpacks that entry's package beside the program folder. Network
 * errors are shown in the label; other exceptions are not caught here.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Ionic.Zip;
using Login;
using Servo.ServoPara;
using SFCModule.Utility;
using UninstallHelper;

namespace Servo
{
    /// <summary>
    /// 检查更新：从../setup.ini [General] updateurl所指的服务器读取ServoVer/Version.xml，
    /// 有新版本时显示版本号与更新内容，更新时把Version.xml存入../ServoVer，新版本包解压到../DateValue
    /// </summary>
    public class ServoUpdate : Form
    {
        private readonly Label _lblResult = new Label { AutoSize = true, MaximumSize = new System.Drawing.Size(400, 0) };
        private readonly Button _btnUpdate = new Button { AutoSize = true, Enabled = false };
        /// <summary>
        /// Set only by Check, and only when an entry beats the current version. Download is
        /// reachable only through the button that is enabled afterwards, so it always finds this
        /// non-null.
        /// </summary>
        private SetUpVersion _newVersion;

        public ServoUpdate()
        {
            Text = Lang.Tr("检查更新");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _btnUpdate.Text = Lang.Tr("更新");
            _btnUpdate.Click += (o, e) => Download();
            var ok = new Button { Text = Lang.Tr("确定"), DialogResult = DialogResult.OK };
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = Lang.Tr("当前版本：") + ServoProject.SoftCurrentVer, AutoSize = true }, _lblResult, _btnUpdate, ok
            });
            Controls.Add(panel);
            AcceptButton = ok;
            // Check runs once, when the dialog is first displayed, on the UI thread, so the dialog
            // waits while the list downloads.
            Shown += (o, e) => Check();
        }

        private static string ServerUrl
        {
            // Trailing slashes are trimmed and exactly one is added back, so a configured value
            // with or without trailing slashes ends with a single slash.
            get { return ServoConfig.ReadString("General", "updateurl", "http://127.0.0.1:8088/", Application.StartupPath + "/../setup.ini").TrimEnd('/') + "/"; }
        }

        private void Check()
        {
            _lblResult.Text = Lang.Tr("正在连接");
            try
            {
                object versions = new SoftWareVersion();
                using (var client = new WebClient())
                {
                    XMLFile.Read(ref versions, new StreamReader(new MemoryStream(client.DownloadData(ServerUrl + "ServoVer/Version.xml"))));
                }
                Version newest;
                // If the current version string does not parse, newest is null and the first
                // parsable entry is accepted as newer.
                Version.TryParse(ServoProject.SoftCurrentVer, out newest);
                foreach (var item in ((SoftWareVersion)versions).setupVersion)
                {
                    Version v;
                    // Only an entry strictly above the best so far wins, so equal versions and
                    // unparsable entries are skipped. With current 1.0.9000.100 and entries
                    // 1.0.9000.50 and 1.0.9001.10, the second entry is chosen.
                    if (Version.TryParse(item.Version, out v) && (newest == null || v > newest))
                    {
                        newest = v;
                        _newVersion = item;
                    }
                }
                if (_newVersion == null)
                {
                    _lblResult.Text = Lang.Tr("已是最新版本");
                    return;
                }
                _lblResult.Text = Lang.Tr("有新版本：") + _newVersion.Version + "\n" + Lang.Tr("更新内容：") + "\n"
                    + (Lang.Nation == Lang.N_EN ? _newVersion.UpdateMessage_en : _newVersion.UpdateMessage);
                _btnUpdate.Enabled = true;
            }
            catch (WebException ex)
            {
                _lblResult.Text = Lang.Tr("检查更新失败：") + ex.Message;
            }
        }

        private void Download()
        {
            // Disabled at once so the download can't be started twice; it is re-enabled only after
            // a network failure.
            _btnUpdate.Enabled = false;
            var root = Path.GetFullPath(Application.StartupPath + "/..");
            try
            {
                using (var client = new WebClient())
                {
                    Directory.CreateDirectory(Path.Combine(root, "ServoVer"));
                    client.DownloadFile(ServerUrl + "ServoVer/Version.xml", Path.Combine(root, "ServoVer", "Version.xml"));
                    // The whole package is downloaded into memory and read as a zip from there.
                    // Files it contains replace existing ones in the target folder without asking.
                    using (var zip = ZipFile.Read(new MemoryStream(client.DownloadData(ServerUrl + _newVersion.DateValue + ".zip"))))
                    {
                        zip.ExtractAll(Path.Combine(root, _newVersion.DateValue), ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                _lblResult.Text = Lang.Tr("下载完成：") + Path.Combine(root, _newVersion.DateValue);
            }
            catch (WebException ex)
            {
                _lblResult.Text = Lang.Tr("下载失败：") + ex.Message;
                _btnUpdate.Enabled = true;
            }
        }
    }
}
