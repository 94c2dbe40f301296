/*
 * Child-side version switch: opens a project file of another firmware version through
 * MainForm.OpenParamFile while connected, and prints each question and the conversion list as they
 * appear. RunJob's AnswerDialogs is replaced for this job by an Idle handler that answers every
 * dialog once, marking it in Tag. After the open returns, it prints the converted project. It then
 * compares the displayed values with the drive's and finishes with Print.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Servo;
using Servo.ParametersComparison;
using Servo.VersionSwitch;

namespace ServoTests
{
    /// <summary>
    /// File-menu job done in the child after the connect of RunJob: a project file of another
    /// firmware version (SERVO_TEST_VALUE) opened from the parameter form and converted to the
    /// drive's version, then compared with the values read from the drive.
    /// </summary>
    public static partial class ServoStart
    {
        private static void RunProjectFileJob(Servo.MainForm form, string job)
        {
            // Every other job name is left to the other Run*Job methods.
            if (job != "versionswitch") return;
            var file = Environment.GetEnvironmentVariable("SERVO_TEST_VALUE");
            var asked = 0;
            // RunJob's handler would just close message boxes; here each question must be answered
            // with a chosen result.
            Application.Idle -= AnswerDialogs;
            Application.Idle += (o, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Tag == null).ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        var text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // Numbered ask0, ask1 in order of appearance; newlines are replaced so
                        // each message stays one key=value line.
                        Console.WriteLine("ask" + asked++ + "=" + text.Replace("\n", " "));
                        f.Tag = "answered";
                        // converted, but not saved again
                        f.DialogResult = text.Contains("转换版本后") ? DialogResult.Cancel : DialogResult.OK;
                    }
                    else if (f.GetType().Name == "DialogForm")
                    {
                        // Marked before the click so an idle tick during the click does not pick
                        // the same dialog again.
                        f.Tag = "answered";
                        var dialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic)
                            .GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = file;
                        typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    }
                    else if (f is VersionAttribute)
                    {
                        f.Tag = "answered";
                        // Per listed parameter: cells 0, 2 and 3 joined by spaces, then the list
                        // is accepted.
                        Console.WriteLine("listed=" + string.Join("|", f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                            .Select(r => r.Cells[0].Value + " " + r.Cells[2].Value + " " + r.Cells[3].Value)));
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    }
                }
            };
            // Through Dispatch, so an exception reaches Application.ThreadException as a click's
            // would; the dialogs above are answered within this call.
            Dispatch(() => form.OpenParamFile(form, EventArgs.Empty));
            var project = ServoProject.BackgroundProject;
            // Parameter file name, then every modified parameter as number:value.
            Console.WriteLine("converted=" + project.AllParaFileName + "|" + string.Join(",", project.ModifiedParas.Select(p => p.SerialNumber + ":" + p.Value)));

            Click(form, "toolStripButton1_Click");
            var comp = ParaComparison.Instance.Controls.OfType<DataGridViewComp>().Single();
            Field<ComboBox>(comp, "comboBox1").SelectedIndex = (int)CompareMode.INTEFACE;
            // Right side: the values read from the drive.
            Field<ComboBox>(comp, "comboBox2").SelectedIndex = (int)CompareMode.DRIVE;
            Field<Button>(comp, "button1").PerformClick();
            Console.WriteLine("compared=" + string.Join("|", Field<DataGridView>(comp, "dataGridViewEx1").Rows.Cast<DataGridViewRow>()
                .Select(r => string.Join(",", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
            // Title and status labels after the conversion and comparison.
            Print(form);
        }
    }
}
