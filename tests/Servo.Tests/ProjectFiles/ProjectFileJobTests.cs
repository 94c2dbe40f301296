/*
 * Runs the program's file and tool menus inside the test process on one dedicated STA thread that
 * owns MainForm and every window it opens. Each test posts its steps with ServoUi.Run, which
 * blocks until the thread has run them, and sets Answer before clicking a MainForm handler by
 * reflection. The thread runs no message loop of its own between actions, so dialogs are answered
 * by the Idle hook only while a modal dialog, or another message loop, is pumping. Message boxes
 * are recorded in Messages and answered there; other dialogs go to Answer. The version-switch test
 * instead starts a child process against a drive started from a shell script.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Action = System.Action;
using System.Windows.Forms;
using Ionic.Zip;
using Servo;
using Servo.ParameterConfiguration;
using Servo.ParametersComparison;
using Servo.ServoAndMotorInfo;
using Servo.ServoPara;
using Servo.Tool.ElectronicGearRatio;
using Xunit;

namespace ServoTests.ProjectFiles
{
    /// <summary>
    /// One thread that owns the program's windows for all jobs of <see cref="ProjectFileJobTests"/>:
    /// a MainForm, the parameter library
    /// beside the tests, and an Application.Idle hook that answers the dialogs the jobs open.
    /// </summary>
    public sealed class ServoUi : IDisposable
    {
        /// <summary>
        /// Actions are taken in order by the one thread; all access to the forms must go through
        /// here, because the forms were created on that thread.
        /// </summary>
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly Thread _thread;

        /// <summary>
        /// Set inside the first Run of the constructor, so it is ready once the constructor
        /// returns.
        /// </summary>
        public MainForm Main;
        /// <summary>Answers a visible dialog; returns false while it is not the expected one.</summary>
        public Func<Form, bool> Answer = f => false;
        /// <summary>
        /// Texts of the message boxes answered so far; emptied by each ProjectFileJobTests
        /// constructor.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A GUID in the name keeps this process's recently-used list apart from that of other
        /// processes; the file is deleted in Dispose.
        /// </summary>
        private static readonly string RecentlyUsed = Path.Combine(Path.GetTempPath(), "servo-files-recent-" + Guid.NewGuid().ToString("N"));

        public ServoUi()
        {
            // a foreground thread: CommonLib.Utility shows messages of foreground threads directly
            _thread = new Thread(() => { foreach (var a in _work.GetConsumingEnumerable()) a(); });
            // The apartment must be set before Start; Windows Forms dialogs need an STA thread.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            // Blocks until MainForm exists and is shown, so the constructor returns a ready
            // fixture.
            Run(() =>
            {
                // The parameter library is read from the file of that name next to the test
                // assembly.
                ServoProject.ParaLibZip = ZipFile.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServoProject.ParaLibFileName));
                // The Load handler removed next is found by delegate equality: a delegate created
                // for this instance and the same method compares equal to the one attached.
                Main = new MainForm();
                // shown as at start, but without MainForm_Load's writes beside the test host
                Main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Main, "MainForm_Load");
                ServoInformation.InitMotorParas();
                Main.Show();
                // Added on the UI thread itself, so it runs during the message loops of dialogs
                // that thread shows.
                Application.Idle += AnswerDialogs;
            });
        }

        /// <summary>
        /// Must be called from another thread: from inside a posted action it would wait on its own
        /// queue forever.
        /// </summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                // The completion flag is set even when the action throws, so the caller is never
                // left waiting.
                _work.Add(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex is TargetInvocationException ? ex.InnerException : ex; }
                    done.Set();
                });
                done.Wait();
            }
            // Rethrown on the caller's thread with the UI thread's exception as the inner one, so
            // its stack trace survives.
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Runs a MainForm menu handler as a click does.</summary>
        public void Click(string handler, object sender = null)
        {
            // Public and non-public methods are both searched; an exception from the handler
            // surfaces as TargetInvocationException and is unwrapped by Run.
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                .Invoke(Main, new[] { sender ?? Main, EventArgs.Empty });
        }

        /// <summary>
        /// Forms marked in Tag are skipped, so a dialog that is still open on a later idle tick is
        /// not answered twice.
        /// </summary>
        private void AnswerDialogs(object sender, EventArgs e)
        {
            // Copied with ToList because setting DialogResult closes the form and changes
            // OpenForms during the loop.
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Tag == null).ToList())
            {
                if (f.GetType().Name == "MessageBoxForm")
                {
                    // The text comes from a private field of the message box form, as the field is
                    // read by name.
                    var text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    Messages.Add(text);
                    f.Tag = "answered";
                    // questions are confirmed, except the offer to save a converted project again
                    f.DialogResult = text.Contains("转换版本后") ? DialogResult.Cancel : DialogResult.OK;
                }
                else if (Answer(f))
                {
                    f.Tag = "answered";
                }
            }
        }

        /// <summary>Types a path into the open/save file dialog and confirms it.</summary>
        public static bool FileDialog(Form f, string path)
        {
            // Returns false for any other form so that Answer keeps waiting for the file dialog.
            if (f.GetType().Name != "DialogForm") return false;
            // Mono's file dialog records each choice in ~/.recently-used, which parallel test
            // processes rewrite at the same time: this process keeps its own list
            var dialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            // The private path is reached through the dialog's owner, its vfs field and that
            // object's fileSystem field.
            var fileSystem = Field<object>(typeof(FileDialog).GetField("vfs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog), "fileSystem");
            fileSystem.GetType().GetField("recently_used_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fileSystem, RecentlyUsed);
            // The exact type check skips subclasses of ComboBox; the editable box found first in
            // tree order receives the path.
            Controls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
            ((IButtonControl)f.AcceptButton).PerformClick();
            return true;
        }

        /// <summary>
        /// Depth-first in tree order: each control comes before its children, and nested controls
        /// are found at any depth.
        /// </summary>
        public static IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));
        }

        /// <summary>
        /// Only private instance fields declared on the runtime type are found; private fields of a
        /// base class are not.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Unhooked on the UI thread before CompleteAdding, since no action can be posted after it;
        /// Join then waits for the queue to drain.
        /// </summary>
        public void Dispose()
        {
            Run(() => Application.Idle -= AnswerDialogs);
            _work.CompleteAdding();
            _thread.Join();
            File.Delete(RecentlyUsed);
        }
    }

    /// <summary>
    /// The File and Tools jobs of the Windows Forms program, each through MainForm's own menu
    /// handlers on files the program writes itself: offline in this process, the version switch
    /// online in a ServoStart child against the drive stand-in.
    /// </summary>
    public sealed class ProjectFileJobTests : IClassFixture<ServoUi>, IDisposable
    {
        /// <summary>
        /// The shared fixture; xUnit gives all tests of the class the same ServoUi and window
        /// thread.
        /// </summary>
        private readonly ServoUi _ui;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory, created
        /// here and deleted in Dispose.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "servo-files-" + Guid.NewGuid().ToString("N"));

        public ProjectFileJobTests(ServoUi ui)
        {
            _ui = ui;
            Directory.CreateDirectory(_dir);
            // Cleared so that each test sees only its own message boxes.
            _ui.Messages.Clear();
        }

        /// <summary>
        /// Resets the program's static project state on the UI thread, because the fixture and its
        /// statics outlive each test.
        /// </summary>
        public void Dispose()
        {
            _ui.Run(() =>
            {
                ServoProject.SerialPortState = false;
                ServoInformation.SerMotInfo = new DeviceInfo();
                ServoProject.BackgroundProject = new Project();
                ServoSaveData.ServoDatas = new ServoDatas();
                // Closed before the next test creates a new project into the same form instance.
                ParameterForm.Instance.Close();
            });
            Directory.Delete(_dir, true);
        }

        /// <summary>File / New: series, model and firmware picked in ServoSeriesForm.</summary>
        private void NewProject(string version)
        {
            // The last ComboBox in tree order is taken as the firmware list; selecting the version
            // and accepting closes the dialog.
            _ui.Answer = f =>
            {
                if (!(f is ServoSeriesForm)) return false;
                var versions = ServoUi.Controls(f).OfType<ComboBox>().Last();
                versions.SelectedItem = version;
                ((IButtonControl)f.AcceptButton).PerformClick();
                return true;
            };
            _ui.Click("新建工程ToolStripMenuItem_Click");
        }

        /// <summary>
        /// Finds the grid row by the parameter number in the first column; First throws when no row
        /// matches.
        /// </summary>
        private static DataGridViewRow Row(string sn)
        {
            return ServoUi.Field<DataGridView>(ParameterForm.Instance, "_grid").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == sn);
        }

        /// <summary>Edits a current value in the parameter form as the user does.</summary>
        private static void Edit(string sn, string text)
        {
            // Column 2 is edited through BeginEdit and EndEdit, so the value goes through the
            // grid's own commit path rather than being set on the cell.
            var grid = ServoUi.Field<DataGridView>(ParameterForm.Instance, "_grid");
            grid.CurrentCell = Row(sn).Cells[2];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        /// <summary>
        /// Must be called before the click that opens the file dialog; the returned path is inside
        /// this test's directory.
        /// </summary>
        private string ChooseFile(string name)
        {
            var path = Path.Combine(_dir, name);
            _ui.Answer = f => ServoUi.FileDialog(f, path);
            return path;
        }

        [Fact]
        public void NewProjectOfflineOpensParameterFormOnLibraryDefaults()
        {
            _ui.Run(() =>
            {
                NewProject("3710");

                var project = ServoProject.BackgroundProject;
                Assert.Equal("DS5B-20P4-PTA/3710/AllPara.xml", project.AllParaFileName);
                Assert.Equal(51, project.SData.ServoSerialNum);
                // The P-group entries count must equal the number of P parameters the library
                // lists.
                Assert.Equal(project.AllParas.SerNumber('P').Count, project.PgroupInfo.Count);
                Assert.Equal(2, project.PgroupInfo.Find(p => p.SerialNumber == "P0-03").Value);
                Assert.Equal(0x2209, project.DefaultParmsData.Find(p => p.SerialNumber == "P7-11").Value);
                // The parameter form must be docked in MainForm's own dockPanel1.
                Assert.Same(ServoUi.Field<WeifenLuo.WinFormsUI.Docking.DockPanel>(_ui.Main, "dockPanel1"), ParameterForm.Instance.DockPanel);
                Assert.Equal("2-软件使能", Row("P0-03").Cells[2].Value);
                Assert.Equal("版本：3710", ServoUi.Field<ToolStripStatusLabel>(_ui.Main, "toolStripStatusLabel5").Text);
            });
        }

        [Fact]
        public void SavedSproOpensWithTheEditedValues()
        {
            _ui.Run(() =>
            {
                NewProject("3700");
                Edit("P0-04", "9");
                var file = ChooseFile("saved.spro");
                _ui.Click("保存工程SToolStripMenuItem_Click");
                using (var zip = ZipFile.Read(file))
                {
                    // Sorted before comparing, since entry order in the archive is not checked.
                    Assert.Equal(new[] { "MachData.xml", "PGroupData.xml", "RecordData.xml", "SampData.xml" }, zip.EntryFileNames.OrderBy(n => n));
                }
                // With nothing marked modified, closing asks no save question, which the empty
                // Messages check below relies on.
                ServoProject.BackgroundProject.ModifiedParas.Clear();
                _ui.Click("关闭CToolStripMenuItem_Click");
                // After closing, the project holds no parameter file.
                Assert.Null(ServoProject.BackgroundProject.AllParaFileName);

                // The same path is set for the open dialog the next click shows.
                ChooseFile("saved.spro");
                // The menu item itself is passed as sender instead of the default MainForm.
                _ui.Click("打开工程ToolStripMenuItem_Click", ServoUi.Field<ToolStripMenuItem>(_ui.Main, "打开工程ToolStripMenuItem"));

                var project = ServoProject.BackgroundProject;
                Assert.Equal("DS5B-20P4-PTA/3700/AllPara.xml", project.AllParaFileName);
                Assert.Equal(9, project.PgroupInfo.Find(p => p.SerialNumber == "P0-04").Value);
                Assert.Equal("9", Row("P0-04").Cells[2].Value);
                // The window title must end with the path of the opened file.
                Assert.EndsWith(file, _ui.Main.Text);
                Assert.Empty(_ui.Messages);
            });
        }

        [Fact]
        public void SvoSavedOnCloseOpensFromTheParameterForm()
        {
            _ui.Run(() =>
            {
                NewProject("3710");
                Edit("P1-00", "55");
                // closing a modified project offers to save it as .svo
                var file = ChooseFile("closed.svo");
                // The save question is confirmed by AnswerDialogs, and the file dialog that
                // follows gets closed.svo from ChooseFile.
                _ui.Click("关闭CToolStripMenuItem_Click");
                Assert.Equal(new[] { "是否保存当前参数？" }, _ui.Messages);
                Assert.True(File.Exists(file));

                // Answer still types closed.svo, so the open dialog from the parameter form's
                // toolbar loads the file just saved.
                ParameterForm.Instance.Controls.OfType<ToolStrip>().First().Items.Cast<ToolStripItem>().First(i => i.Text == "打开").PerformClick();

                Assert.Equal("DS5B-20P4-PTA/3710/AllPara.xml", ServoProject.BackgroundProject.AllParaFileName);
                Assert.Equal(55, ServoProject.BackgroundProject.PgroupInfo.Find(p => p.SerialNumber == "P1-00").Value);
                Assert.Equal("55", Row("P1-00").Cells[2].Value);
            });
        }

        [Fact]
        public void ComparisonWithASavedFileListsDifferencesAndExportsCsv()
        {
            _ui.Run(() =>
            {
                NewProject("3710");
                Edit("P1-00", "55");
                // P1-00 = 55 is saved into compare.svo by the close question; the new project
                // below keeps the default 40.
                var svo = ChooseFile("compare.svo");
                _ui.Click("关闭CToolStripMenuItem_Click");
                NewProject("3710");

                _ui.Click("toolStripButton1_Click");
                var comp = ParaComparison.Instance.Controls.OfType<DataGridViewComp>().Single();
                var grid = ServoUi.Field<DataGridView>(comp, "dataGridViewEx1");
                // Left side: the values shown in the program.
                ServoUi.Field<ComboBox>(comp, "comboBox1").SelectedIndex = (int)CompareMode.INTEFACE;
                // Answer is set before FILE is chosen, so whichever of the next two steps opens
                // the file dialog gets this path.
                ChooseFile("compare.svo");
                ServoUi.Field<ComboBox>(comp, "comboBox2").SelectedIndex = (int)CompareMode.FILE;
                ServoUi.Field<Button>(comp, "button1").PerformClick();

                Assert.EndsWith(svo, ServoUi.Field<Label>(comp, "label4").Text);
                // Only P1-00 differs, so one row: number, name, then the interface value 40 and
                // the file value 55.
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal(new object[] { "P1-00", "第一速度环增益", "40", "55" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

                var csv = ChooseFile("diff.csv");
                ServoUi.Field<Button>(comp, "btnExport").PerformClick();
                // Read with Encoding.Default; the header check holds only when the export wrote in
                // that same encoding.
                var lines = File.ReadAllLines(csv, System.Text.Encoding.Default);
                Assert.Equal("DS5B-20P4-PTA", lines[0]);
                Assert.Equal("参数号,名称,原数据(界面值),比较(文件)", lines[1]);
                Assert.Equal("P1-00,第一速度环增益,40,55", lines[2]);
                ParaComparison.Instance.Close();
            });
        }

        /// <summary>
        /// A 3700 project file made offline, opened while connected to the 3710 drive stand-in
        /// (child process, stubs/drive.sh, pty shim); the drive holds P0-04 = 13.
        /// </summary>
        [Fact]
        public void OlderFirmwareFileConvertsOnTheDriveAndComparesWithIt()
        {
            // Set inside Run on the UI thread and used afterwards on the test thread.
            string file = null;
            _ui.Run(() =>
            {
                // A 3700 project with P0-04 = 14, saved as old.svo when it is closed.
                NewProject("3700");
                Edit("P0-04", "14");
                file = ChooseFile("old.svo");
                _ui.Click("关闭CToolStripMenuItem_Click");
            });
            var port = Path.Combine(_dir, "ttyUSB-files");
            var driveTxt = Path.Combine(_dir, "drive.txt");
            // The drive's usual memory plus one line for address 0x0004, so the drive holds 13
            // where the file holds 14.
            File.WriteAllLines(driveTxt, File.ReadAllLines(Path.Combine(Root(), "stubs", "ServoDrive", "drive.txt")).Concat(new[] { "0x0004 = 13" }));
            // The start command must echo the port path it serves.
            Assert.Equal(port, Drive("start", port, driveTxt).Trim());
            try
            {
                // The child runs the versionswitch job with the file path in SERVO_TEST_VALUE and
                // loads the pty shim through LD_PRELOAD.
                var shown = MainFormStartTests.Start(new Dictionary<string, string>
                {
                    { "SERVO_TEST_JOB", "versionswitch" },
                    { "SERVO_TEST_VALUE", file },
                    { "SERVO_PORT", port },
                    // the child's own ~/.recently-used (Mono's file dialog)
                    { "HOME", _dir },
                    { "LD_PRELOAD", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ptyshim.so") }
                });

                Assert.Equal("文件工程的版本与当前伺服的版本不同，是否转换？", shown["ask0"]);
                // the parameter VersionMapping.xml names for 3700 -> 3710, with its new range and the file's value
                Assert.Contains("P0-04 0~31 14", shown["listed"].Split('|'));
                Assert.Equal("是否保存转换版本后的文件工程？", shown["ask1"]);
                Assert.Equal("DS5B-20P4-PTA/3710/AllPara.xml|P0-04:14", shown["converted"]);
                Assert.Equal("版本：3710", shown["toolStripStatusLabel5"]);
                Assert.EndsWith(file, shown["title"]);
                // interface (the converted file) against the values read from the drive
                Assert.Equal("P0-04,刚性等级,14,13", shown["compared"]);
            }
            finally
            {
                // In finally, so the drive process stops even when an assertion fails.
                Drive("stop", port, driveTxt);
            }
        }

        /// <summary>
        /// Walks up from the test assembly's directory until one contains Servo.sln.
        /// </summary>
        private static string Root()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Servo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Delegates to DriveJobTests.Drive with this test's directory.
        /// </summary>
        private string Drive(string command, string port, string driveTxt)
        {
            return DriveJobTests.Drive(command, port, _dir, driveTxt);
        }

        [Fact]
        public void GearRatioForTheDefaultBallScrew()
        {
            var rows = new List<string>();
            _ui.Run(() =>
            {
                // Calculates with the form's default inputs, copies each row of DG with its cells
                // joined by spaces, then closes the form itself.
                _ui.Answer = f =>
                {
                    if (!(f is ElectronicGearRatio)) return false;
                    ServoUi.Field<Button>(f, "btnCalculation").PerformClick();
                    rows.AddRange(ServoUi.Field<DataGridView>(f, "DG").Rows.Cast<DataGridViewRow>()
                        .Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                    f.Close();
                    return true;
                };
                // The gear ratio handler; rows is filled by the Answer above while the dialog is
                // open.
                _ui.Click("齿轮比换算ToolStripMenuItem_Click");
            });

            // 6 mm pitch, 0.001 mm per command, 17-bit encoder: 6000 pulses per revolution,
            // or 131072/6000 = 8192/375
            Assert.Equal(new[] { "1 6000 1 1 1 1", "2 0 8192 375 1 1", "3 0 0 0 8192 375" }, rows);
        }
    }
}
