/*
 * Drives MainForm's adjust toolbar and mechanical-properties handlers in the child process and
 * prints what they leave behind as key=value lines, which the tests read back as the shown
 * dictionary. Each job arms a watcher (OnDialog, OnFileDialog, CloseAfter) and then clicks the
 * handler. The arming has to come first, because the click opens a modal dialog and returns only
 * after it closes. Drive values are staged with ModbusComm.WriteWords and checked with Read.
 * Results also come from ServoProject.BackgroundProject, which the handlers update after a run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElbeLia;
using Servo;
using Servo.AutomaticTuning;
using Servo.MechanicalProperties;
using Servo.QuickAdjusting;

namespace ServoTests
{
    /// <summary>
    /// Jobs of the Adjust toolbar (quick adjust, gain adjust) and of the mechanical properties,
    /// done in the child through MainForm's handlers; the gain adjust also offline (browse mode).
    /// </summary>
    public static partial class ServoStart
    {
        /// <summary>
        /// Returns true when it ran the job and false for any other job name, so only
        /// "autotune-offline" is handled here.
        /// </summary>
        private static bool RunOfflineAdjustJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
                case "autotune-offline":
                    // Kept outside the callback so that IsDisposed can be checked once the modal
                    // click has returned.
                    AutotuneForm shown = null;
                    OnDialog<AutotuneForm>(dialog =>
                    {
                        shown = dialog;
                        Console.WriteLine("autotuneShown=" + dialog.Visible);
                        // The first cell of the status grid, which the test expects to name the
                        // tuning status.
                        Console.WriteLine("status=" + Field<DataGridView>(dialog, "statusRegDG")[0, 0].Value);
                        Console.WriteLine("related=" + string.Join("|", Field<DataGridView>(dialog, "updatedParaDG").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value)));
                        dialog.Close();
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    // This runs after dialog.Close inside the callback has ended the modal loop,
                    // so true means closing disposed the dialog.
                    Console.WriteLine("disposed=" + shown.IsDisposed);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// There is no default case, so an unknown job name does nothing here.
        /// </summary>
        private static void RunAdjustJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
                case "quickadjust":
                    QuickAdjust(form);
                    break;
                case "mechanical":
                    Mechanical(form);
                    break;
                case "autotune":
                    OnDialog<AutotuneForm>(dialog =>
                    {
                        // travel: 2 turns forward; inertia set by hand; rigidity 丝杆 (2), mode 快速定位(控制超调) (3)
                        Field<NumericUpDown>(dialog, "Circlenumeric").Value = 2;
                        Field<RadioButton>(dialog, "Freradio").Checked = true;
                        Click(dialog, "button2_Click");
                        Field<ComboBox>(dialog, "cmbInertiaModel").SelectedIndex = 1;
                        Field<NumericUpDown>(dialog, "numerUDInertia").Value = 500;
                        Click(dialog, "btnInertiaModel_Click");
                        Field<ComboBox>(dialog, "rigidityLevelComb").SelectedIndex = 1;
                        Field<ComboBox>(dialog, "tuneModeComb").SelectedIndex = 2;
                        Click(dialog, "button1_Click");
                        Click(dialog, "startBtn_Click");
                        CloseAfter(dialog, 30000);
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    // Printed as hex. The test expects C8|1F4|203|A00: 200 is 2.00 turns, 500 is
                    // the inertia, and 0x203 packs rigidity 2 in the high byte and mode 3 in the
                    // low byte.
                    Console.WriteLine("tuned=" + string.Join("|", new ushort[] { 0x020F, 0x0007, 0x0202, 0x2107 }.Select(a => Read(a).ToString("X"))));
                    Console.WriteLine("P1-00=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P1-00").Value);
                    break;
                case "strokemax":
                    // a parameter library whose P2-15 allows 50 turns, and 40 turns stored on the drive
                    ServoProject.BackgroundProject.AllParas.FindParam("P2-15").Max = 5000;
                    ModbusComm.WriteWords(0x020F, new short[] { 4000 });
                    Click(form, "toolStripQuickAdjusting_Click");
                    Wait(300);
                    var stroke = Field<StrokeConfigurationForm>(Field<InertiaIdentificationForm>(QuickAdjustingForm.Instance, "_inertiaIdentification"), "strokeConfiguration");
                    Console.WriteLine("turns=" + Field<NumericUpDown>(stroke, "Circlenumeric").Value);
                    QuickAdjustingForm.Instance.Close();
                    break;
                case "tuningmode":
                    // the drive does not report servo-on (0x1F00 bit 2)
                    typeof(AutotuneForm).Assembly.GetType("Servo.AutomaticTuning.ConfigurationLimit").GetMethod("SetSelftuningMode").Invoke(null, new object[] { 1, 0 });
                    Console.WriteLine("mode=" + Read(0x2107).ToString("X"));
                    break;
                case "oldinertia":
                    OnDialog<OldAutotuneForm>(dialog =>
                    {
                        // inertia identification (combo value 0) from 300, no travel limits
                        Field<ComboBox>(dialog, "cmbInertiaModel").SelectedIndex = 0;
                        Field<NumericUpDown>(dialog, "numerUDInertia").Value = 300;
                        Click(dialog, "btnInertiaModel_Click");
                        CloseAfter(dialog, 8000);
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    Console.WriteLine("P0-07=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P0-07").Value);
                    break;
                case "oldautotune":
                    OnDialog<OldAutotuneForm>(dialog =>
                    {
                        // no travel limits; tuning without commands (with inertia identification) from the
                        // initial inertia 200, rigidity 同步带 (1), mode 快速定位 (2)
                        Field<NumericUpDown>(dialog, "initialInertiaTbx").Value = 200;
                        Field<ComboBox>(dialog, "rigidityLevelComb").SelectedIndex = 0;
                        Field<ComboBox>(dialog, "tuneModeComb").SelectedIndex = 1;
                        Click(dialog, "button1_Click");
                        Click(dialog, "startBtn_Click");
                        CloseAfter(dialog, 30000);
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    // The test expects 102|C8|0|42: rigidity 1 and mode 2 in P2-02, initial
                    // inertia 200, F1-07 back to 0, and gain 66.
                    Console.WriteLine("tuned=" + string.Join("|", new ushort[] { 0x0202, 0x0212, 0x2107, 0x0100 }.Select(a => Read(a).ToString("X"))));
                    Console.WriteLine("P1-00=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P1-00").Value);
                    break;
            }
        }

        /// <summary>
        /// The position starts at 10000. Jogging to 7000 and then to 17000 marks a travel from
        /// -3000 to +7000, which is 10000 pulses.
        /// </summary>
        private static void QuickAdjust(Servo.MainForm form)
        {
            // message boxes shown from timers while the job waits are answered too
            var answer = new Timer { Interval = 200 };
            // AnswerDialogs runs every 200 ms while the job is waiting.
            answer.Tick += AnswerDialogs;
            answer.Start();
            Feedback(10000);
            Click(form, "toolStripQuickAdjusting_Click");
            Wait(300);
            var identification = Field<InertiaIdentificationForm>(QuickAdjustingForm.Instance, "_inertiaIdentification");
            var stroke = Field<StrokeConfigurationForm>(identification, "strokeConfiguration");
            var inertia = Field<InertiaSettingForm>(identification, "inertiaSetting");
            // travel by jogging: enable, jog back to -3000, mark, jog on to +7000, mark
            Field<TabControl>(stroke, "tabControl2").SelectedIndex = 0;
            Click(stroke, "srvOnBtn_Click");
            Jog(stroke, "btnReverse_MouseDown", 7000);
            Click(stroke, "reverseLimitBtn_Click");
            Jog(stroke, "btnForward_MouseDown", 17000);
            Click(stroke, "forwardLimitBtn_Click");
            // The safe return is 5 % of 10000 times 2^26 / 2^17 = 512, giving 256000 = 0x3E800.
            // Read back, that is E800 in 0x0257, 3 in 0x0258 and 1 in 0x0256.
            Click(Field<SafePositionReturnForm>(identification, "safePositionReturn"), "returnBtn_Click");
            Console.WriteLine("return=" + string.Join("|", new ushort[] { 0x0257, 0x0258, 0x0256 }.Select(a => Read(a).ToString("X"))));
            Field<NumericUpDown>(inertia, "numerUDInertia").Value = 300;
            Click(inertia, "btnInertiaModel_Click");
            // Waits in 100 ms steps for at most 200 steps (20 s) while identification is still
            // running.
            for (var i = 0; i < 200 && inertia.IsInertialMode; i++) Wait(100);
            // The travel is -(10000 * 0.9 * 512) = -4608000 = 0xFFB9B000, split over 0x2109/0x210A
            // as B000 and FFB9. Its size 0x465000 goes to 0x0257/0x0258.
            Console.WriteLine("limits=" + string.Join("|", new ushort[] { 0x2109, 0x210A, 0x0257, 0x0258, 0x020F, 0x0212 }.Select(a => Read(a).ToString("X"))));
            Console.WriteLine("P0-07=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P0-07").Value);
            QuickAdjustingForm.Instance.Close();
        }

        private static void Mechanical(Servo.MainForm form)
        {
            Click(form, "toolStripMechanicalProperties_Click");
            // Taken right after the click, so the form must already exist.
            var mech = MechanicalPropertyForm.Instance;
            OnDialog<MechanicalProConfigForm>(dialog =>
            {
                Field<NumericUpDown>(dialog, "stopFreqNumer").Value = 2000;
                Click(dialog, "btnenable1_Click");
                // Printed in decimal, unlike the hex of the other jobs.
                Console.WriteLine("chirp=" + string.Join("|", new ushort[] { 0x0B00, 0x0B06, 0x0811, 0x0817, 0x0B08, 0x0B09, 0x0B0A, 0x0B0B, 0x210E, 0x2105 }.Select(a => Read(a))));
                // The recording is written before btnForward_Click, while the configuration dialog
                // is still open.
                Sweep();
                Click(dialog, "btnForward_Click");
            });
            Click(mech, "测定ToolStripMenuItem_Click");
            Console.WriteLine("peak=" + Peak(mech));
            var file = Path.Combine(Path.GetTempPath(), "servo-test-" + Guid.NewGuid().ToString("N") + ".svp");
            OnFileDialog(file);
            Click(mech, "保存文件ToolStripMenuItem_Click");
            Console.WriteLine("saved=" + File.Exists(file));
            // Clears the sampled data so the peak printed as reopened can only come from the saved
            // file.
            MechanicalProConfig.SamplingData = new SampData();
            OnFileDialog(file);
            Click(mech, "打开文件ToolStripMenuItem_Click");
            Console.WriteLine("reopened=" + Peak(mech));
            File.Delete(file);
        }

        /// <summary>
        /// What the drive records for the chirp it was configured with (PB-08 start, stop frequency,
        /// amplitude; 4096 points at 36000 / P8-17 Hz): the command, and as feedback the command
        /// through a resonance at 200 Hz; speeds as floats, interleaved, from 0x4000.
        /// </summary>
        private static void Sweep()
        {
            // With P8-17 = 9, fs = 4000 Hz and t = 4096 / 4000 = 1.024 s.
            double fs = 36000.0 / Read(0x0811), f0 = Read(0x0B08), f1 = Read(0x0B09), amp = Read(0x0B0A), t = 4096 / fs;
            double r = 0.97, w = 2 * Math.PI * 200 / fs, y1 = 0, y2 = 0;
            var bytes = new List<byte>();
            for (var n = 0; n < 4096; n++)
            {
                // The phase is linear in frequency, so the chirp sweeps from f0 to f1 over t
                // seconds.
                var x = amp * Math.Sin(2 * Math.PI * (f0 * n / fs + (f1 - f0) * n * n / (fs * fs * 2 * t)));
                // A two-pole filter with poles at radius r and angle w, which resonates at 200 Hz.
                var y = x + 2 * r * Math.Cos(w) * y1 - r * r * y2;
                y2 = y1;
                y1 = y;
                bytes.AddRange(BitConverter.GetBytes((float)x));
                // Scaling by (1 - r) reduces the filter's gain. Each sample writes two floats
                // (command, then feedback), 8 bytes in all.
                bytes.AddRange(BitConverter.GetBytes((float)(y * (1 - r))));
            }
            // 4096 * 8 bytes become 16384 words, each packed low byte first.
            ModbusComm.WriteWords(0x4000, Enumerable.Range(0, bytes.Count / 2).Select(i => (short)(bytes[2 * i] | bytes[2 * i + 1] << 8)).ToArray());
        }

        /// <summary>
        /// Frequency of the highest gain the Bode plot shows within the swept band.
        /// </summary>
        private static string Peak(MechanicalPropertyForm mech)
        {
            var gain = Field<ZedGraphControl>(mech, "gain");
            // With no curve there is no peak, and "none" makes the assertion fail.
            if (gain.GraphPane.CurveList.Count == 0) return "none";
            var points = gain.GraphPane.CurveList[0].Points;
            // Only the band from 10 to 2000 Hz is searched. On ties the lowest index wins, because
            // the ordering is stable.
            var best = Enumerable.Range(0, points.Count).Where(i => points[i].X >= 10 && points[i].X <= 2000).OrderByDescending(i => points[i].Y).First();
            return Math.Round(points[best].X) + "|" + points.Count;
        }

        /// <summary>
        /// Answers the next file dialog with the given file, as the user typing it and pressing OK
        /// (Mono's dialog: its form's owner is the FileDialog).
        /// </summary>
        private static void OnFileDialog(string file)
        {
            EventHandler idle = null;
            idle = (o, e) =>
            {
                // Polls on every idle pass until the dialog's form is visible.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dialog == null) return;
                // Unsubscribes first, so only the next file dialog is answered.
                Application.Idle -= idle;
                var fileDialog = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fileDialog)).Text = file;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null)
                    .Invoke(fileDialog, new object[] { null, EventArgs.Empty });
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// The drive's position feedback U0-57～U0-60, low word first.
        /// </summary>
        private static void Feedback(long position)
        {
            // Each word is a 16-bit slice of the position. For example 17000 gives 17000, 0, 0, 0.
            ModbusComm.WriteWords(0x1039, new[] { (short)position, (short)(position >> 16), (short)(position >> 32), (short)(position >> 48) });
        }

        private static void Jog(Control stroke, string down, long position)
        {
            var args = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // The press handler is invoked, then the feedback moves to the target position. Both
            // directions release through btnForward_MouseUp.
            Dispatch(() => stroke.GetType().GetMethod(down, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stroke, new object[] { stroke, args }));
            Feedback(position);
            Dispatch(() => stroke.GetType().GetMethod("btnForward_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stroke, new object[] { stroke, args }));
        }

        /// <summary>
        /// Closes a dialog the job left open after ms (the job's end never came).
        /// </summary>
        private static void CloseAfter(Form dialog, int ms)
        {
            // Runs once. It prints timeout with the dialog's title only if the dialog is still
            // open, and the tests check for that key.
            var timer = new Timer { Interval = ms };
            timer.Tick += (o, e) =>
            {
                timer.Stop();
                // Nothing is reported when the job already closed the dialog.
                if (dialog.IsDisposed || !dialog.Visible) return;
                Console.WriteLine("timeout=" + dialog.Text);
                dialog.Close();
            };
            timer.Start();
        }

        /// <summary>
        /// Acts once on the first visible form of type T (a modal dialog the handler opens).
        /// </summary>
        private static void OnDialog<T>(Action<T> act) where T : Form
        {
            EventHandler idle = null;
            idle = (o, e) =>
            {
                // The first visible form of type T is taken, so a hidden or earlier instance is
                // ignored.
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Unsubscribes before acting, so act runs once even if it opens further dialogs.
                Application.Idle -= idle;
                Dispatch(() => act(dialog));
            };
            Application.Idle += idle;
        }
    }
}
