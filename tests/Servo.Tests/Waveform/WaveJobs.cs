using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Servo.WaveformCurve;
using Servo.WaveformCurve.CurveAcquisition;
using Servo.WaveformCurve.RealtimeMonitor;

namespace ServoTests
{
    /// <summary>
    /// Jobs of the Waveform menu, done in the child after the connect of RunJob: a capture from
    /// CurveInterface saved to .svm, exported to CSV and reopened offline; the real-time monitor
    /// recording to .rsvm and replaying it. File dialogs get the names in SERVO_TEST_VALUE.
    /// </summary>
    public static partial class ServoStart
    {
        private static string _dialogFile;

        private static void RunWaveJob(Servo.MainForm form, string job)
        {
            var dir = Environment.GetEnvironmentVariable("SERVO_TEST_VALUE");
            switch (job)
            {
                case "capture":
                    Application.Idle += AnswerFileDialog;
                    Click(form, "曲线采集ToolStripMenuItem_Click");
                    Wait(300);
                    var config = Field<ParaConfig>(CurveInterface.Instance, "paraConfig1");
                    var channels = Field<List<ComboBox>>(config, "_channels");
                    Choose(channels[0], "速度指令");
                    Choose(channels[1], "电流反馈");
                    // tab 2: speed feedback and the acceleration derived from it (virtual channel)
                    Choose(channels[4], "速度反馈");
                    Choose(channels[5], "加速度（虚拟通道RPM/ms）");
                    Console.WriteLine("accelerationItems=" + channels[0].Items.Cast<object>().Count(i => i.ToString() == "加速度（虚拟通道RPM/ms）"));
                    Choose(Field<ComboBox>(config, "_cbxMode"), "1-手动触发");
                    Choose(Field<ComboBox>(config, "_cbxFreq"), "1000");
                    Field<NumericUpDown>(config, "_nudTimes").Value = 1000;
                    Field<Button>(config, "_btnStart").PerformClick();
                    Wait(1500);
                    PrintCurves("captured", "zedGraphControl1");
                    PrintCurves("virtual", "zedGraphControl2");
                    // cursors on the current feedback curve: left click cursor 1, right click cursor 2
                    var cursors = Field<CursorSetting>(CurveInterface.Instance, "cursorSetting1");
                    Field<ComboBox>(cursors, "_cbxCurve").SelectedIndex = 1;
                    Field<Button>(cursors, "_btnAdd").PerformClick();
                    var chart = Field<Servo.ZedGraphControl>(CurveInterface.Instance, "zedGraphControl1");
                    var rect = chart.GraphPane.Chart.Rect;
                    foreach (var button in new[] { MouseButtons.Left, MouseButtons.Right })
                    {
                        var x = (int)(rect.X + rect.Width * (button == MouseButtons.Left ? 0.25 : 0.5));
                        CurveInterface.Instance.GetType().GetMethod("zed_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(CurveInterface.Instance, new object[] { chart, new MouseEventArgs(button, 1, x, (int)rect.Y + 10, 0) });
                    }
                    Wait(300);
                    Console.WriteLine("cursors=" + string.Join("|", Field<DataGridView>(cursors, "_dg").Rows.Cast<DataGridViewRow>()
                        .Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
                    _dialogFile = Path.Combine(dir, "capture.csv");
                    Click(CurveInterface.Instance, "zed_ExportData");
                    _dialogFile = Path.Combine(dir, "capture.svm");
                    Click(CurveInterface.Instance, "保存ToolStripMenuItem_Click_1");
                    // the setup saved under a name and chosen again after a change
                    Field<Button>(config, "_btnSave").PerformClick();
                    Choose(channels[0], "不采样");
                    Choose(Field<ComboBox>(config, "_cbxSaved"), "setup1");
                    Console.WriteLine("setup=" + string.Join("|", channels.Take(6).Select(c => c.Text)));
                    // offline: disconnect, open the file from the File menu
                    Click(form, "toolStripStatusLabel1_DoubleClick");
                    Click(form, "打开工程ToolStripMenuItem_Click");
                    Wait(300);
                    Console.WriteLine("online=" + Servo.ServoProject.SerialPortState);
                    Console.WriteLine("curvesShown=" + (CurveInterface.Instance.Pane.ActiveContent == CurveInterface.Instance));
                    PrintCurves("reopened", "zedGraphControl1");
                    PrintCurves("revirtual", "zedGraphControl2");
                    break;
                case "capturenone":
                    Click(form, "曲线采集ToolStripMenuItem_Click");
                    Wait(300);
                    var none = Field<ParaConfig>(CurveInterface.Instance, "paraConfig1");
                    Field<List<ComboBox>>(none, "_channels").ForEach(c => Choose(c, "不采样"));
                    Field<Button>(none, "_btnStart").PerformClick();
                    Console.WriteLine("start=" + Field<Button>(none, "_btnStart").Enabled);
                    break;
                case "rtmonitor":
                    // the record question is answered with OK (AnswerFileDialog)
                    Application.Idle -= AnswerDialogs;
                    Application.Idle += AnswerFileDialog;
                    EventHandler run = null;
                    run = (o, e) =>
                    {
                        var monitor = Application.OpenForms.OfType<Real_TimeMonitor>().FirstOrDefault(f => f.Visible);
                        if (monitor == null) return;
                        Application.Idle -= run;
                        var one = Field<ComboBox>(monitor, "channelOne");
                        Choose(one, "速度指令");
                        Dispatch(() => monitor.GetType().GetMethod("channel_Leave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(monitor, new object[] { one, EventArgs.Empty }));
                        Field<NumericUpDown>(monitor, "nudSampleFre").Value = 100;
                        Field<NumericUpDown>(monitor, "nudSampleTime").Value = 200;
                        var start = Field<Button>(monitor, "StartBtn");
                        var pane = Field<Servo.ZedGraphControl>(monitor, "zedGraphControl1").GraphPane;
                        start.PerformClick();
                        Field<ToolStripButton>(monitor, "toolRecord").PerformClick();
                        // recorded past the 2 s the chart shows, so that the live view has moved on
                        WaitUntil(() => pane.CurveList[0].Points.Count > 210);
                        PrintRealTime(monitor, "live");
                        _dialogFile = Path.Combine(dir, "monitor.rsvm");
                        start.PerformClick();
                        Field<ToolStripButton>(monitor, "toolOpen").PerformClick();
                        Field<ToolStripButton>(monitor, "toolStop").PerformClick();
                        WaitUntil(() => pane.CurveList.Count > 0 && pane.CurveList[0].Points.Count >= 100);
                        PrintRealTime(monitor, "replay");
                        Console.WriteLine("replayX=" + pane.XAxis.Scale.Min + "," + pane.XAxis.Scale.Max);
                        monitor.Close();
                    };
                    Application.Idle += run;
                    Click(form, "实时观测ToolStripMenuItem_Click");
                    break;
            }
        }

        private static void PrintCurves(string key, string chart)
        {
            var pane = Field<Servo.ZedGraphControl>(CurveInterface.Instance, chart).GraphPane;
            Console.WriteLine(key + "=" + string.Join("|", pane.CurveList.Select(c =>
                c.Label.Text + ":" + string.Join(";", Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].Y)))));
        }

        private static void PrintRealTime(Form monitor, string key)
        {
            var pane = Field<Servo.ZedGraphControl>(monitor, "zedGraphControl1").GraphPane;
            Console.WriteLine(key + "=" + string.Join("|", pane.CurveList.Select(c =>
                c.Label.Text + ":" + string.Join(";", Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].X + "," + c.Points[i].Y)))));
        }

        private static void Choose(ComboBox box, string name)
        {
            box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == name);
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Types _dialogFile into an open or save dialog and confirms it, names a sampling setup
        /// "setup1"; message boxes are printed as "msg=" and answered with OK.
        /// </summary>
        private static void AnswerFileDialog(object sender, EventArgs e)
        {
            foreach (var f in Application.OpenForms.OfType<SaveConfiguration>().Where(f => f.Visible).ToList())
            {
                Field<TextBox>(f, "textBox1").Text = "setup1";
                f.DialogResult = DialogResult.OK;
            }
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                Console.WriteLine("msg=" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.DialogResult = DialogResult.OK;
            }
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "DialogForm").ToList())
            {
                var dialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic)
                    .GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = _dialogFile;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            }
        }
    }
}
