using System;
using System.Linq;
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
        private static bool RunOfflineAdjustJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
                case "autotune-offline":
                    OnDialog<AutotuneForm>(dialog =>
                    {
                        Console.WriteLine("autotuneShown=" + dialog.Visible);
                        dialog.Close();
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    return true;
            }
            return false;
        }

        private static void RunAdjustJob(Servo.MainForm form, string job)
        {
            switch (job)
            {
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
                        WaitClosed(dialog, 30000);
                    });
                    Click(form, "toolStripAutoTuring_Click");
                    Console.WriteLine("tuned=" + string.Join("|", new ushort[] { 0x020F, 0x0007, 0x0202, 0x2107 }.Select(a => Read(a).ToString("X"))));
                    Console.WriteLine("P1-00=" + ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P1-00").Value);
                    break;
            }
        }

        private static void WaitClosed(Form dialog, int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (dialog.Visible && DateTime.Now < end) Wait(50);
            if (!dialog.Visible) return;
            Console.WriteLine("timeout=" + dialog.Text);
            dialog.Close();
        }

        /// <summary>
        /// Acts once on the first visible form of type T (a modal dialog the handler opens).
        /// </summary>
        private static void OnDialog<T>(Action<T> act) where T : Form
        {
            EventHandler idle = null;
            idle = (o, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                Application.Idle -= idle;
                Dispatch(() => act(dialog));
            };
            Application.Idle += idle;
        }
    }
}
