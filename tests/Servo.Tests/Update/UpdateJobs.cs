using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Servo;

namespace ServoTests
{
    /// <summary>
    /// Help-menu and close jobs against the update-server stand-in, done offline before the
    /// connect of RunJob: "update" checks for updates and downloads the newer version,
    /// "upload" closes the program with a ServoData.zip beside it.
    /// </summary>
    public static partial class ServoStart
    {
        private static bool RunUpdateJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
                case "update":
                    Application.Idle += (o, e) =>
                    {
                        var f = Application.OpenForms.OfType<ServoUpdate>().FirstOrDefault(u => u.Visible && u.Tag == null);
                        if (f == null) return;
                        f.Tag = "answered";
                        Console.WriteLine("check=" + Field<Label>(f, "_lblResult").Text.Replace("\n", "|"));
                        Field<Button>(f, "_btnUpdate").PerformClick();
                        Console.WriteLine("download=" + Field<Label>(f, "_lblResult").Text);
                        f.Close();
                    };
                    Click(form, "检查更新ToolStripMenuItem_Click");
                    return true;
                case "upload":
                    File.WriteAllText(Path.Combine(Application.StartupPath, "ServoData.zip"), "servo data");
                    Application.Idle -= AnswerDialogs;
                    Application.Idle += (o, e) =>
                    {
                        foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                        {
                            f.DialogResult = DialogResult.OK;
                        }
                    };
                    form.Close();
                    // the upload thread outlives the window: it deletes the file once sent
                    var until = DateTime.Now.AddSeconds(20);
                    while (File.Exists(Path.Combine(Application.StartupPath, "ServoData.zip")) && DateTime.Now < until) Thread.Sleep(100);
                    return true;
            }
            return false;
        }
    }
}
