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
                    Choose(Field<ComboBox>(config, "_cbxMode"), "1-手动触发");
                    Choose(Field<ComboBox>(config, "_cbxFreq"), "1000");
                    Field<NumericUpDown>(config, "_nudTimes").Value = 1000;
                    Field<Button>(config, "_btnStart").PerformClick();
                    Wait(1500);
                    PrintCurves("captured");
                    _dialogFile = Path.Combine(dir, "capture.csv");
                    Click(CurveInterface.Instance, "zed_ExportData");
                    _dialogFile = Path.Combine(dir, "capture.svm");
                    Click(CurveInterface.Instance, "保存ToolStripMenuItem_Click_1");
                    // offline: disconnect, close the window, open the file from the File menu
                    Click(form, "toolStripStatusLabel1_DoubleClick");
                    CurveInterface.Instance.Close();
                    Click(form, "打开工程ToolStripMenuItem_Click");
                    Wait(300);
                    Console.WriteLine("online=" + Servo.ServoProject.SerialPortState);
                    PrintCurves("reopened");
                    break;
            }
        }

        private static void PrintCurves(string key)
        {
            var pane = Field<Servo.ZedGraphControl>(CurveInterface.Instance, "zedGraphControl1").GraphPane;
            Console.WriteLine(key + "=" + string.Join("|", pane.CurveList.Select(c =>
                c.Label.Text + ":" + string.Join(";", Enumerable.Range(0, c.Points.Count).Select(i => c.Points[i].Y)))));
        }

        private static void Choose(ComboBox box, string name)
        {
            box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == name);
        }

        /// <summary>
        /// Types _dialogFile into an open or save dialog and confirms it.
        /// </summary>
        private static void AnswerFileDialog(object sender, EventArgs e)
        {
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
