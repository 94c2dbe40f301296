using System.Linq;
using Servo.ViewModel;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// Electronic gear ratio calculator (Tools menu, ElecGearRatioCalcViewModel). The view model holds
    /// a System.Windows.Visibility, which tests/WpfTypes gives it; its own calculation runs.
    /// </summary>
    public class GearRatioTests
    {
        /// <summary>
        /// Ball screw, 6 mm pitch, 1:1, unit 0.001 mm: 6000 units a turn. 17 bit: 131072/6000 =
        /// 8192/375 as 16- and 32-bit pair; 23 bit: 524288/375 overflows the 16-bit pair; the
        /// 2500-line encoder (10000 pulses) has no 32-bit pair.
        /// </summary>
        [Fact]
        public void Calc_GivesUnitsPerTurnAndTheReducedGearPairsPerEncoder()
        {
            var vm = new ElecGearRatioCalcViewModel();
            (double, double, double, double, double)[] Rows(int resolution)
            {
                vm.ResolutionIndex = resolution;
                vm.CalcCommand.Execute(null);
                return vm.DgRows.Select(r => (r.Column1, r.Column2, r.Column3, r.Column4, r.Column5)).ToArray();
            }
            Assert.Equal(new (double, double, double, double, double)[] { (6000, 1, 1, 1, 1), (0, 8192, 375, 1, 1), (0, 0, 0, 8192, 375) }, Rows(0));
            Assert.Equal(new (double, double, double, double, double)[] { (6000, 1, 1, 1, 1), (0, 0, 0, 524288, 375) }, Rows(2));
            Assert.Equal(new (double, double, double, double, double)[] { (6000, 1, 1, 1, 1), (0, 5, 3, 1, 1) }, Rows(3));
        }
    }
}
