/*
 * Child process entry for the tests: starts the program through its non-public Program.Main and
 * hooks Application.Idle before doing so. With no SERVO_TEST_JOB, Report prints the main window
 * once it is visible and exits. Otherwise RunJob answers dialogs, connects over SERVO_PORT through
 * the toolbar handler, and runs the named job before exiting. Handlers are called by reflection
 * through Click and Dispatch, and Wait pumps the message loop so timers and serial replies are
 * handled. Results go to standard output as key=value lines, and End writes the end= marker before
 * exiting.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElbeLia;
using Servo;
using Servo.ParameterConfiguration;
using Servo.SerialCommunication;
using Servo.ServoPara;
using WeifenLuo.WinFormsUI.Docking;

namespace ServoTests
{
    /// <summary>
    /// Child process of the tests: runs the program's own Program.Main with the given arguments
    /// and, once the main window is idle, prints what it shows as "key=value" lines. With
    /// SERVO_TEST_JOB set it first does that job through MainForm's handlers against the drive
    /// stand-in on SERVO_PORT, as a user would (message boxes are printed as "msg=" and closed).
    /// </summary>
    public static partial class ServoStart
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // The handler is chosen once, before the program's message loop starts; Idle begins
            // firing when that loop runs.
            Application.Idle += string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SERVO_TEST_JOB")) ? (EventHandler)Report : RunJob;
            var main = typeof(Servo.MainForm).Assembly.GetType("Servo.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Returns only when the program's own message loop ends; End exits the process before
            // that in the job paths.
            main.Invoke(null, new object[] { args });
            // the program ended by its own File > Exit
            Console.WriteLine("end=exit");
            return 0;
        }

        private static void Report(object sender, EventArgs e)
        {
            // Idle can fire before MainForm is visible; until then nothing happens.
            var form = Application.OpenForms.OfType<Servo.MainForm>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // Unsubscribed first so the window is printed once.
            Application.Idle -= Report;
            Print(form);
            End();
        }

        private static void Print(Servo.MainForm form)
        {
            var menu = Field<MenuStrip>(form, "menuStrip1");
            var dock = Field<DockPanel>(form, "dockPanel1");
            Console.WriteLine("title=" + form.Text);
            Console.WriteLine("menus=" + string.Join("|", menu.Items.Cast<ToolStripItem>().Select(i => i.Text)));
            // Separators have no text of their own and are left out of the toolbar line.
            Console.WriteLine("toolbar=" + string.Join("|", Field<ToolStrip>(form, "toolStrip1").Items.Cast<ToolStripItem>()
                .Where(i => !(i is ToolStripSeparator)).Select(i => i.Text)));
            Console.WriteLine("theme=" + dock.Theme.GetType().Name);
            // Only visible docked contents, by type name.
            Console.WriteLine("documents=" + string.Join("|", dock.Contents.Cast<DockContent>().Where(c => c.Visible).Select(c => c.GetType().Name)));
            foreach (var label in new[] { "toolStripStatusLabel1", "toolStripStatusLabel3", "toolStripStatusLabel4", "toolStripStatusLabel5", "toolStripStatusLabel7" })
            {
                Console.WriteLine(label + "=" + Field<ToolStripStatusLabel>(form, label).Text);
            }
            Console.WriteLine("labStatus=" + Field<Label>(form, "labStatus").Text);
        }

        /// <summary>
        /// Output is flushed before Environment.Exit, which ends the process at once without
        /// returning to Main.
        /// </summary>
        private static void End()
        {
            Console.WriteLine("end=");
            Console.Out.Flush();
            Environment.Exit(0);
        }

        private static void RunJob(object sender, EventArgs e)
        {
            var form = Application.OpenForms.OfType<Servo.MainForm>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // Unsubscribed at once: the clicks below pump the loop and would enter this method
            // again.
            Application.Idle -= RunJob;
            Application.Idle += AnswerDialogs;
            // A job these methods recognise ends the process there; otherwise the connect path
            // follows.
            if (RunOfflineAdjustJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"))) End();
            if (RunUpdateJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"))) End();
            if (Environment.GetEnvironmentVariable("SERVO_TEST_JOB") == "noconnect")
            {
                Application.Idle -= AnswerDialogs;
                // For noconnect the connect dialog is driven by keys instead of the AcceptButton
                // click.
                Application.Idle += AnswerWithKeys;
            }
            // the user's serial settings: the stand-in's device link
            ServoProject.SpConfig.PortName = Environment.GetEnvironmentVariable("SERVO_PORT");
            // The connect dialog is answered on idle ticks during the wait that follows.
            Click(form, "toolStripDriverCom_Click");
            Wait(1200);
            Console.WriteLine("connected=" + ServoProject.SerialPortState);
            if (!ServoProject.SerialPortState)
            {
                Print(form);
                // Other jobs end here; noconnect instead leaves through the program's exit
                // handler, so Main prints end=exit.
                if (Environment.GetEnvironmentVariable("SERVO_TEST_JOB") != "noconnect") End();
                Click(form, "退出XToolStripMenuItem_Click");
                return;
            }
            Console.WriteLine("pcount=" + ServoProject.BackgroundProject.PgroupInfo.Count);
            Console.WriteLine("ucount=" + ServoProject.UgroupInfo.Count);
            // The parameter grid is read for the current value in column 2.
            var grid = Field<DataGridView>(ParameterForm.Instance, "_grid");
            var word = new short[1];
            // Finds the first row whose first cell is the parameter number; First throws when
            // there is none.
            Func<string, DataGridViewRow> row = sn => grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == sn);
            switch (Environment.GetEnvironmentVariable("SERVO_TEST_JOB"))
            {
                case "connect":
                    // The group list sits inside the tree control's own private combo box.
                    var groups = Field<ComboBox>(Field<ComBoxTreeView>(ParameterForm.Instance, "_tree"), "cmbModeSelect");
                    Console.WriteLine("groups=" + string.Join("|", groups.Items.Cast<object>()));
                    Console.WriteLine("P7-11=" + row("P7-11").Cells[2].Value);
                    Console.WriteLine("P0-03=" + row("P0-03").Cells[2].Value);
                    Console.WriteLine("P0-34=" + row("P0-34～P0-35").Cells[2].Value);
                    Console.WriteLine("P1-51=" + ServoProject.BackgroundProject.AllParas.FindParam("P1-51").DefaultValue);
                    // Selecting the last group repopulates the grid, which the next line prints.
                    groups.SelectedIndex = groups.Items.Count - 1;
                    Console.WriteLine("lastgroup=" + string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[2].Value)));
                    Print(form);
                    // The status label double-click; the line after prints its text and the port
                    // state.
                    Click(form, "toolStripStatusLabel1_DoubleClick");
                    Console.WriteLine("after=" + Field<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text + "|" + ServoProject.SerialPortState);
                    break;
                case "write":
                    grid.CurrentCell = row("P3-14").Cells[2];
                    grid.BeginEdit(true);
                    // The typed value comes from SERVO_TEST_VALUE and is committed by EndEdit as a
                    // user's edit would be.
                    grid.EditingControl.Text = Environment.GetEnvironmentVariable("SERVO_TEST_VALUE");
                    grid.EndEdit();
                    var tools = ParameterForm.Instance.Controls.OfType<ToolStrip>().First().Items.Cast<ToolStripItem>();
                    Func<string> rows = () => string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + ":" + r.Cells[2].Value + ":" + r.Cells[3].Value));
                    tools.First(i => i.Text == "已修改参数").PerformClick();
                    Console.WriteLine("modified=" + rows());
                    tools.First(i => i.Text == "非默认值参数").PerformClick();
                    Console.WriteLine("notdefault=" + rows());
                    // The model value is cleared so the read that follows must bring P3-14 back
                    // from the drive.
                    ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P3-14").Value = 0;
                    tools.First(i => i.Text == "读取").PerformClick();
                    // Word 0x030E is read straight from the drive to set beside the program's
                    // value and the cell text.
                    ModbusComm.ReadWords(0x030E, word);
                    Console.WriteLine("read=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P3-14").Value + "|" + row("P3-14").Cells[2].Value + "|" + word[0]);
                    // changed on the drive behind the program's back, then the form's values written back
                    ModbusComm.WriteWords(0x030E, new short[] { 1 });
                    // Must restore the form's value over the 1 written just before, which the read
                    // below checks.
                    tools.First(i => i.Text == "全部写入").PerformClick();
                    ModbusComm.ReadWords(0x030E, word);
                    Console.WriteLine("writeall=" + word[0]);
                    break;
                case "enable":
                    // Two double-clicks, so the enable word and the label colour are printed after
                    // each toggle.
                    for (var i = 0; i < 2; i++)
                    {
                        Click(form, "toolStripStatusLabel2_DoubleClick");
                        // A fresh array each time so every printed value comes from its own read.
                        ModbusComm.ReadWords(0x2105, word = new short[1]);
                        Console.WriteLine("enable" + i + "=" + word[0] + "|" + Field<ToolStripStatusLabel>(form, "toolStripStatusLabel2").BackColor.Name);
                    }
                    break;
                case "status":
                    var n = 0;
                    // Each ;-separated state needs four hex words; for example "1,2,200A,1" writes
                    // 0x0001 to 0x1F00, 0x0002 to 0x1F0A and 0x200A, 0x0001 to 0x1100 and 0x1101.
                    foreach (var state in Environment.GetEnvironmentVariable("SERVO_TEST_VALUE").Split(';'))
                    {
                        // status word 0x1F00, sub-state 0x1F0A, error and alarm codes 0x1100
                        var words = state.Split(',').Select(w => Convert.ToInt16(w, 16)).ToArray();
                        ModbusComm.WriteWords(0x1F00, new[] { words[0] });
                        ModbusComm.WriteWords(0x1F0A, new[] { words[1] });
                        ModbusComm.WriteWords(0x1100, new[] { words[2], words[3] });
                        // Long enough for the program's status poll to show the new words before
                        // the label is printed.
                        Wait(1100);
                        var lab = Field<Label>(form, "labStatus");
                        Console.WriteLine("status" + n++ + "=" + lab.Text + "|" + lab.ForeColor.Name + "|" + ServoProject.ServoAlarm);
                    }
                    break;
                default:
                    // The monitor and project-file methods act only on their own job names and do
                    // nothing for any other.
                    RunMonitorJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"));
                    RunAdjustJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"));
                    RunWaveJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"));
                    RunProjectFileJob(form, Environment.GetEnvironmentVariable("SERVO_TEST_JOB"));
                    break;
            }
            // Every connected job ends here, after its output is written.
            End();
        }

        /// <summary>
        /// Connects in the connect dialog and answers message boxes with their default button.
        /// </summary>
        private static void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                // The first visible tick clicks Connect; when the dialog is still shown on a later
                // tick, the connect failed and it is cancelled.
                if (f is ServoCommunication)
                {
                    // a connect that failed leaves the dialog open: the user cancels it
                    if (f.Tag == null) Dispatch(() => ((IButtonControl)f.AcceptButton).PerformClick());
                    else f.DialogResult = DialogResult.Cancel;
                    f.Tag = "clicked";
                }
                else if (f.GetType().Name == "MessageBoxForm")
                {
                    // The null-conditional leaves the text empty if the field is missing; the box
                    // is then closed without a chosen result.
                    Console.WriteLine("msg=" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f));
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Counts keys sent across idle ticks; it is never reset.
        /// </summary>
        private static int _keys;

        /// <summary>
        /// The connect dialog answered from the keyboard, as the message loop passes a key on:
        /// Enter (Connect) twice, then Escape (Cancel); message boxes are printed and answered OK.
        /// </summary>
        private static void AnswerWithKeys(object sender, EventArgs e)
        {
            // While any message box is open, even an invisible one, no key goes to the connect
            // dialog.
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box != null)
            {
                // Answered only while no result is set, so each box is printed once.
                if (box.Visible && box.DialogResult == DialogResult.None)
                {
                    Console.WriteLine("msg=" + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.OK;
                }
                return;
            }
            var dialog = Application.OpenForms.OfType<ServoCommunication>().FirstOrDefault(f => f.Visible);
            if (dialog == null) return;
            // The count is compared before it is incremented: calls 0 and 1 send Enter, call 2 and
            // later send Escape.
            var key = Message.Create(dialog.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)(_keys++ < 2 ? Keys.Enter : Keys.Escape), IntPtr.Zero);
            // PreProcessMessage handles the key as the message loop would before dispatch, so
            // Enter and Escape reach the dialog's accept and cancel handling.
            dialog.PreProcessMessage(ref key);
        }

        /// <summary>
        /// Pumps messages for the given wall-clock time in 20 ms steps, so timers, serial replies
        /// and Idle handlers run during the wait.
        /// </summary>
        private static void Wait(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void Click(object o, string handler)
        {
            // Only non-public instance handlers are found, and the object itself is passed as
            // sender.
            Dispatch(() => o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty }));
        }

        /// <summary>
        /// As the message loop does for a click: an exception goes to Application.ThreadException.
        /// </summary>
        private static void Dispatch(Action click)
        {
            try
            {
                click();
            }
            catch (Exception ex)
            {
                // The wrapper from reflection is removed so ThreadException sees the handler's own
                // exception.
                Application.OnThreadException(ex is TargetInvocationException ? ex.InnerException : ex);
            }
        }

        /// <summary>
        /// Runs the message loop until done holds, for at most 45 s.
        /// </summary>
        private static void WaitUntil(Func<bool> done)
        {
            // done is checked before each pump; after 45 s the wait returns even while done is
            // false, so callers must check it again.
            var end = DateTime.Now.AddSeconds(45);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Only private instance fields declared on the runtime type are found, not those of a base
        /// class.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
