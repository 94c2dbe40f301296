/*
 * Drives the monitor, alarm and test-run windows of a running MainForm and prints what they show
 * as key=value lines for the parent process to match. Each case first writes known words into the
 * drive's memory over ModbusComm. It then calls the toolbar handler through Click and pumps the
 * message loop with Wait, so the program's own reads and refreshes happen. The test run differs:
 * its dialog is operated from an Application.Idle handler registered before the click, so the
 * steps run inside whatever message loop shows that dialog.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElbeLia;
using Servo;
using Servo.Alarm;
using Servo.ServoMonitoring;

namespace ServoTests
{
    /// <summary>
    /// Jobs of the monitor, the alarm form and the test run, done in the child through MainForm's
    /// toolbar handlers after the connect of RunJob.
    /// </summary>
    public static partial class ServoStart
    {
        private static void RunMonitorJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
                case "monitor":
                    // U0-00 motor speed, U0-06..09 (temperature, bus voltage, current), U0-19 analog, U0-57～U0-60 absolute position (low word first),
                    // U0-23 input states, U0-50 error state word in the stand-in's memory
                    ModbusComm.WriteWords(0x1000, new short[] { 1234 });
                    // U0-06 to U0-09 in one write: 253 and 150 come back scaled as 25.3 and 1.5,
                    // while 311 at U0-07 is shown as written.
                    ModbusComm.WriteWords(0x1006, new short[] { 253, 311, 0, 150 });
                    ModbusComm.WriteWords(0x1013, new short[] { 1234 });
                    // A short cannot hold 0xFFFF, so -1 writes that low word; the 1 in the next
                    // word supplies the 2^16 part of the counter.
                    ModbusComm.WriteWords(0x1039, new short[] { -1, 1, 0, 0 });
                    ModbusComm.WriteWords(0x1017, new short[] { 1 });
                    ModbusComm.WriteWords(0x1032, new short[] { 0x100 });
                    Click(form, "toolStripMonitor_Click");
                    Wait(1500);
                    // Indexed below by (int)type, so this list must hold one grid per MonitorType
                    // value, at the position of its integer value.
                    var grids = Field<System.Collections.Generic.List<DataGridView>>(ServoMonitorForm.Instance, "_grids");
                    foreach (MonitorType type in Enum.GetValues(typeof(MonitorType)))
                    {
                        // One line per monitor group, keyed by the enum name: rows joined by |,
                        // the cells of a row by ;.
                        Console.WriteLine(type + "=" + string.Join("|", grids[(int)type].Rows.Cast<DataGridViewRow>()
                            .Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
                    }
                    // Only the row colours of the input-signal grid, as colour names, so the
                    // parent can see which terminals show as on.
                    Console.WriteLine("inputsOn=" + string.Join("|", grids[(int)MonitorType.MonisignalIncomingSignal].Rows.Cast<DataGridViewRow>()
                        .Select(r => r.DefaultCellStyle.BackColor.Name)));
                    Console.WriteLine("monitorShown=" + ServoMonitorForm.Instance.Visible);
                    // A new speed is written after the first display; the refresh during the next
                    // wait must bring it into the first grid's first row.
                    ModbusComm.WriteWords(0x1000, new short[] { -56 });
                    Wait(1200);
                    Console.WriteLine("refreshed=" + grids[0].Rows[0].Cells[1].Value);
                    break;
                // SERVO_TEST_VALUE holds comma-separated hex words written from 0x1100 on;
                // Convert.ToInt16 with base 16 also takes four-digit values above 7FFF as negative
                // shorts.
                case "alarm":
                    // error and alarm code words 0x1100, 0x1101
                    ModbusComm.WriteWords(0x1100, Environment.GetEnvironmentVariable("SERVO_TEST_VALUE").Split(',')
                        .Select(w => Convert.ToInt16(w, 16)).ToArray());
                    Click(form, "toolStripAlarm_Click");
                    Wait(300);
                    // The alarm form's grid of current codes; each row is printed with its cells
                    // joined by ;.
                    var current = Field<DataGridView>(AlarmForm.Instance, "_current");
                    Console.WriteLine("alarms=" + string.Join("|", current.Rows.Cast<DataGridViewRow>()
                        .Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
                    Console.WriteLine("alarmShown=" + AlarmForm.Instance.Visible);
                    break;
                case "testrun":
                    // Declared as null first so the lambda can refer to itself when it
                    // unsubscribes.
                    EventHandler run = null;
                    run = (o, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<TestRunForm>().FirstOrDefault(f => f.Visible);
                        // Idle fires on every quiet moment of the loop; until a TestRunForm is
                        // visible the handler just returns.
                        if (dialog == null) return;
                        // Unsubscribed before the steps so the sequence runs once, even though the
                        // clicks below pump the loop again.
                        Application.Idle -= run;
                        Field<NumericUpDown>(dialog, "_nudSpeed").Value = 300;
                        Field<Button>(dialog, "_btnEnable").PerformClick();
                        Console.WriteLine("enabled=" + Read(0x0312) + "|" + Read(0x2100) + "|" + Read(0x2105));
                        var forward = Field<Button>(dialog, "_btnForward");
                        // Press and release of the forward button; 0x2100 is read while it is held
                        // and again after release.
                        Mouse(forward, "OnMouseDown");
                        Console.WriteLine("forward=" + Read(0x2100));
                        Mouse(forward, "OnMouseUp");
                        Console.WriteLine("stopped=" + Read(0x2100));
                        dialog.Close();
                    };
                    Application.Idle += run;
                    Click(form, "toolStripTestRun_Click");
                    // Read after the click returns, when the dialog has been closed by the handler
                    // above.
                    Console.WriteLine("closed=" + Read(0x2100) + "|" + Read(0x2105) + "|" + ServoProject.ServoEnable
                        + "|" + Field<Button>(TestRunForm.Instance, "_btnForward").Enabled);
                    break;
            }
        }

        /// <summary>
        /// Reads one word at the given address from the drive through ModbusComm.
        /// </summary>
        private static short Read(ushort address)
        {
            var word = new short[1];
            ModbusComm.ReadWords(address, word);
            return word[0];
        }

        /// <summary>
        /// Calls a control's protected mouse method by reflection with a single left-button event
        /// at (1,1), which raises the event the control's own handlers are attached to.
        /// </summary>
        private static void Mouse(Control c, string handler)
        {
            c.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
        }
    }
}
