using System.Collections.Generic;
using Conn.Config;
using Servo.Libs.Tests.Projects;
using Servo.Project.Utility;
using ServoView;
using ServoView.ViewModel.OscillogramConfig;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    [Collection("ProjectManager")]
    public class OscillogramTests
    {
        readonly ProjectDrive _drive;

        public OscillogramTests(ProjectDrive drive)
        {
            _drive = drive;
            // Once per process, whichever test class of the collection runs first.
            if (Servo.Project.ServoProject.Serials.Count == 0) ProjectManager.Instance.Init();
            while (ProjectManager.Instance.CurrentProject != null) ProjectManager.Instance.CloseProject();
        }

        /// <summary>
        /// As the scope pages do while open (ConOscillogramViewModel.InitChannel / DisposeData): the
        /// drive's sampling channels are kept, cleared for the page, and put back.
        /// </summary>
        [Fact]
        public void ScopePage_KeepsClearsAndRestoresTheDriveChannels()
        {
            ProjectManager.Instance.NewProject();
            var p = ProjectManager.Instance.CurrentProject;
            ((SerialPortConfig)p.ConnectionConfig).PortName = _drive.Port;
            ProjectManager.Instance.Connect();
            p.GetDeviceInfo();
            p.InitCurrentParameter();
            p.ReadAllParams();
            p.WriteParams(new List<ServoParaVal> { new("P8-00", 0x063B), new("P8-01", 0x1203) }, true);

            var config = new HistoryConfig();
            config.ReadHistoryConfig();
            config.ClearChannel();
            Assert.Equal(new short[] { 0, 0, 0, 0 }, p.ReadVals(0x0800, 4));

            config.RestoreHistoryConfig();
            Assert.Equal(new short[] { 0x063B, 0x1203 }, p.ReadVals(0x0800, 2));

            ProjectManager.Instance.DisConnectCurrent();
        }
    }
}
