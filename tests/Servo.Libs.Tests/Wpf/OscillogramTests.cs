/*
 * Checks that the scope pages' channel handling keeps, clears and puts back the drive's sampling
 * channels: P8-00 and P8-01 are written to a connected drive, and HistoryConfig reads, clears and
 * restores them, with register reads from 0x0800 checking each step.
 */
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
            // Runs for each test, since xUnit builds a new instance per test while the collection
            // shares one drive.
            _drive.Reset();
        }

        /// <summary>
        /// As the scope pages do while open (ConOscillogramViewModel.InitChannel / DisposeData): the
        /// drive's sampling channels are kept, cleared for the page, and put back.
        /// </summary>
        [Fact]
        public void ScopePage_KeepsClearsAndRestoresTheDriveChannels()
        {
            var p = _drive.Online();
            p.WriteParams(new List<ServoParaVal> { new("P8-00", 0x063B), new("P8-01", 0x1203) }, true);

            var config = new HistoryConfig();
            // Must come before ClearChannel: the restore puts back what this read kept, so without
            // it 0x063B and 0x1203 would not return.
            config.ReadHistoryConfig();
            config.ClearChannel();
            // P8-00 and P8-01 are the first two of the four words read from 0x0800, and all four
            // read zero after the clear.
            Assert.Equal(new short[] { 0, 0, 0, 0 }, p.ReadVals(0x0800, 4));

            config.RestoreHistoryConfig();
            Assert.Equal(new short[] { 0x063B, 0x1203 }, p.ReadVals(0x0800, 2));

            ProjectManager.Instance.DisConnectCurrent();
        }
    }
}
