/*
 * A connect dialog for the drive's serial port. Connect closes ServoProject.SerialPort, reopens it
 * with the stored settings and a timeout of 500, initialises Modbus, reads device information and
 * initialises the project's SData. The dialog closes with OK only when every step succeeds. On
 * failure the port is closed again and the error is shown. The disconnect and cancel buttons close
 * with No or Cancel without touching the port, leaving the caller to act on the result.
 */
using System;
using System.Windows.Forms;
using ElbeLia;
using Servo.ServoAndMotorInfo;
using SFCModule.Utility;

namespace Servo.SerialCommunication
{
    /// <summary>
    /// 连接驱动器：按串口配置打开串口并读取驱动器信息。OK为已连接，No为断开离线
    /// </summary>
    public class ServoCommunication : Form
    {
        private const int TimeOut = 500;
        private readonly SerialPortsConfig _config;
        private readonly Project _project;
        private readonly Label _lblPort = new Label { AutoSize = true };

        public ServoCommunication(SerialPortsConfig config, Project project)
        {
            _config = config;
            _project = project;
            Text = Lang.Tr("连接设备");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var connect = new Button { Text = Lang.Tr("连接"), AutoSize = true };
            var settings = new Button { Text = Lang.Tr("串口设置"), AutoSize = true };
            var offline = new Button { Text = Lang.Tr("断开"), AutoSize = true, DialogResult = DialogResult.No };
            var cancel = new Button { Text = Lang.Tr("取消"), AutoSize = true, DialogResult = DialogResult.Cancel };
            connect.Click += Connect_Click;
            settings.Click += (o, e) =>
            {
                using (var form = new SerialPortConfigForm(_config))
                {
                    // Settings are saved only when the settings dialog returns OK, and the port
                    // label is refreshed either way.
                    if (form.ShowDialog(this) == DialogResult.OK) _config.WriteXml();
                }
                ShowPort();
            };
            var panel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[] { _lblPort, connect, settings, offline, cancel });
            Controls.Add(panel);
            AcceptButton = connect;
            CancelButton = cancel;
            ShowPort();
        }

        private void ShowPort()
        {
            _lblPort.Text = string.Format("{0} {1} {2}", Lang.Tr("串口："), _config.PortName, _config.BaudRate);
        }

        private void Connect_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // Any existing connection is dropped first, so the new settings apply to a freshly
                // opened port.
                SerialPortsConfig.Disconnect(ServoProject.SerialPort);
                _config.InitSerialPort(ServoProject.SerialPort, TimeOut);
                ModbusComm.Init(ServoProject.SerialPort);
                ServoInformation.ReadDeviceInfo();
                _project.SData.Init();
            }
            catch (Exception ex)
            {
                SerialPortsConfig.Disconnect(ServoProject.SerialPort);
                // A timeout gets a fixed translated message; other exceptions show their own
                // message.
                CommonLib.Utility.ShowErrMsg(ex is TimeoutException ? Lang.Tr("通讯超时。") : ex.Message);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // Reached only when no exception occurred, because the catch returns. Setting
            // DialogResult closes the dialog.
            DialogResult = DialogResult.OK;
        }
    }
}
