using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using ServoView;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The jobs whose view models hold WPF-typed fields: the 006 calls each command makes, in the
    /// view model's order, against the drive stand-in.
    /// </summary>
    public sealed partial class JobsTests
    {
        /// <summary>
        /// Soft enable from the bottom panel (StatusController.Enable): the first press enables the
        /// drive, the second disables it again.
        /// </summary>
        [Fact]
        public void BottomPanelSoftEnable_TogglesTheDrive()
        {
            var p = Online();
            p.WriteSingle(0, 0x1F0A, new short[] { 1 << 1 });
            ProjectManager.Instance.CheckStates();
            ProjectManager.Instance.SoftEnable(p.CurrentAxis);
            Assert.True(ProjectManager.Instance.States.Current.IsRun);
            ProjectManager.Instance.SoftEnable(p.CurrentAxis);
            Assert.False(ProjectManager.Instance.States.Current.IsRun);
            Assert.Equal(new short[] { 0 }, p.ReadVals(0x2105, 1));
        }

        /// <summary>
        /// Gantry page (SyncGantryBetaViewModel, whose load hops to the WPF dispatcher): only a
        /// series-70 drive keeps the gantry parameters; the page lists them and Write sends each.
        /// </summary>
        [Fact]
        public void GantryPage_ListsAndWritesTheGantryParametersOfALinearDrive()
        {
            var run = Path.Combine(Path.GetTempPath(), "servodrive-gantry-" + Environment.ProcessId);
            var port = Projects.ProjectDrive.StartLinear(run);
            try
            {
                var p = _drive.Online(port);
                Assert.Equal("DL6-20P4-PTA", p.DeviceInfo.Servotype);
                var items = new[] { "P9-50.0", "P9-50.1", "P9-51.0", "P9-51.1", "P9-51.2", "P9-52", "P9-54", "P9-55", "P9-56", "P9-57", "P9-59～P9-60" }
                    .Select(p.LoadParamBySerialNumber).ToList();
                Assert.All(items, x => Assert.NotNull(x));
                items[5].ShowValue = "7";
                Assert.All(items, x => Assert.Equal(ErrorCode.Success, p.WriteSingleWithErrCode(x, true)));
                Assert.Equal(7, p.ReadVals(0x0934, 1)[0]);
            }
            finally
            {
                ProjectManager.Instance.DisConnectCurrent();
                Drive.DriveScript.Run("stop", port, run);
                Directory.Delete(run, true);
            }
        }
    }
}
