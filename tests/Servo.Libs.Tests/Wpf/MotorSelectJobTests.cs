using System.Linq;
using MotorSelection;
using Servo.Libs.Tests.MotorSelection;
using Servo.ViewModel.MotorSelection;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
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
            MotorSelectionData.ScrewBeltReducerProject();
            MotorInformation.Init();

            var vm = new MotorSelectViewModel();
            vm.DeterminationCommand.Execute(null);

            Assert.Equal(new[] { "MS-60ST-M00230", "MS-60ST-M00430", "MS-80ST-M00730", "MS-80ST-M01030", "MS-130ST-M01520" },
                vm.MotorDisplays.Select(x => x.MotorName));
            Assert.Equal(Enumerable.Range(1, 5), vm.MotorDisplays.Select(x => x.Index));
        }
    }
}
