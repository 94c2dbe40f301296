using System.Collections.Generic;
using System.Linq;
using MotorSelection;
using MotorSelection.Definition.Class;
using Servo.Libs.Tests.MotorSelection;
using Servo.ViewModel.MotorSelection;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    using Project = global::MotorSelection.Definition.Class.Project;

    [Collection("MotorSelection")]
    public class MotorSelectJobTests
    {
        /// <summary>
        /// MotorSelect page: the judge button (DeterminationCommand) over 002 lists the motors of
        /// the catalogue that pass for a reducer-belt-screw load, smallest power first.
        /// </summary>
        [Fact]
        public void Determination_ListsPassingMotors()
        {
            var reducer = MotorSelectionData.Part(10, "Reducer");
            reducer.Component.SetMembersVal("减速比", 2);
            MotorProject.CurProject = new Project
            {
                PartInfos = new List<PartInfo> { MotorSelectionData.Part(0, null), reducer, MotorSelectionData.Part(12, "SynchronousToothedBelt"), MotorSelectionData.Part(1, "ScrewLevel") },
                MotionInfos = new List<MotionInfo>(),
                IsSpeedModel = false
            };
            MotorProject.CurProject.InitLevelSet();
            var step = new MotionInfo { TimeInterval = 1, AccelerationTime = 0.1, DecelerationTime = 0.1 };
            step.ChangeLoadSpeed(250, MotorProject.CurProject.MotorShaftData.V);
            MotorProject.CurProject.MotionInfos.Add(step);
            MotorInformation.Init();

            var vm = new MotorSelectViewModel();
            vm.DeterminationCommand.Execute(null);

            Assert.Equal(new[] { "MS-60ST-M00230", "MS-60ST-M00430", "MS-80ST-M00730", "MS-80ST-M01030", "MS-130ST-M01520" },
                vm.MotorDisplays.Select(x => x.MotorName));
            Assert.Equal(Enumerable.Range(1, 5), vm.MotorDisplays.Select(x => x.Index));
        }
    }
}
