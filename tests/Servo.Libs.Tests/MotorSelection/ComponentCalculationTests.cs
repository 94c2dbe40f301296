using MotorSelection.Definition.Class;
using Xunit;

namespace Servo.Libs.Tests.MotorSelection
{
    /// <summary>
    /// Each calculator on its catalogue defaults (mm, kg, g/cm^3 shown; cm inside) with a fixed
    /// load-side input; expected values are the textbook formulas worked by hand.
    /// </summary>
    [Collection("MotorSelection")]
    public class ComponentCalculationTests
    {
        [Theory]
        [InlineData(1, "ScrewLevel", 0.911763, 0.0242789, 0.0346841, 0.0210706, 6)]
        [InlineData(2, "VerticalScrew", 0.911763, 0.00520262, 0.225447, 0.175588, 6)]
        [InlineData(3, "ScrewNutHorizontalRotation", 1.23143, 0.0249245, 0.0346841, 0.0210706, 6)]
        [InlineData(4, "ScrewNutVerticalRotation", 1.23143, 0.00520262, 0.231903, 0.180818, 6)]
        [InlineData(5, "ConveyorLevel", 65.1375, 0.310545, 0.65378, 0.397171, 0.31831)]
        [InlineData(6, "ConveyorBeltVertical", 65.1375, 0.375924, 2.61512, 1.98586, 0.31831)]
        [InlineData(7, "RackRackLevel", 91.5945, 0.463094, 0.544817, 0.330976, 0.381972)]
        [InlineData(8, "RackAndPinionVertical", 91.5945, 0.0817225, 4.35853, 3.42009, 0.381972)]
        [InlineData(9, "Coupling", 1.24819, 0.1, 0.2, 0.15, 1)]
        [InlineData(10, "Reducer", 0.11, 0.0111111, 0.0222222, 0.0135, 10)]
        [InlineData(11, "Gear", 1.36755, 0.0350877, 0.0701754, 0.0475, 3)]
        [InlineData(12, "SynchronousToothedBelt", 7.63754, 0.111111, 0.222222, 0.135, 1)]
        [InlineData(15, "SingleCylindricalInertiaLoad", 16.5116, 0.1, 0.2, 0.15, 1)]
        [InlineData(16, "EccentricCylindricalInertiaLoad", 47.5348, 0.1, 0.2, 0.15, 1)]
        [InlineData(17, "MultiectionCylindricalInertiaLoad", 17.9658, 0.1, 0.2, 0.15, 1)]
        [InlineData(18, "PrismaticInertiaLoad", 9.22917, 0.1, 0.2, 0.15, 1)]
        [InlineData(19, "EccentricPrismInertiaLoad", 28.9792, 0.1, 0.2, 0.15, 1)]
        [InlineData(20, "RotatingExternalForceComponent", 1, 0.1, 0.7, 0.65, 1)]
        [InlineData(21, "RotatingFrictionComponent", 1, 0.6, 0.2, 0.15, 1)]
        [InlineData(26, "RollerFeed", 41.2645, 0.163445, 0.544817, 0.330976, 0.381972)]
        [InlineData(28, "IndexingIndexingTable", 1695.44, 0.794724, 0.2, 0.15, 1)]
        [InlineData(29, "RunningTrolley", 1566.71, 1.75555, 1.08963, 0.661952, 0.190986)]
        [InlineData(30, "InertiaDirectInput", 2, 0.1, 0.2, 0.15, 1)]
        public void PartGivesMotorSideLoad(int num, string calculator, double jl, double tf, double tu, double th, double v)
        {
            var part = MotorSelectionData.Part(num, calculator);
            object input = part.Component.IsLinearMotion()
                ? new LinearMotionData { WA = 1, WJ = 0.5, U = 2, H = 1.5, F = 0.3, V = 1 }
                : new RotatingData { JL = 1, TF = 0.1, TU = 0.2, TH = 0.15, V = 1 };

            part.CalculationFormula(input, out var delivery);

            var output = (RotatingData)delivery;
            Assert.Equal(jl, output.JL, jl * 1e-5);
            Assert.Equal(tf, output.TF, tf * 1e-5);
            Assert.Equal(tu, output.TU, tu * 1e-5);
            Assert.Equal(th, output.TH, th * 1e-5);
            Assert.Equal(v, output.V, v * 1e-5);
        }

        [Theory]
        [InlineData(13, "RackGearLevel", 3, 0.315116, 0.90641, 0.550644, 0.453205, 2.61799)]
        [InlineData(14, "Screw", 0, 63.9734, 14.2379, 8.64949, 7.11893, 0.166667)]
        [InlineData(22, "SingleLinearMotionLoad", 6, 0.5, 2, 1.5, 0.3, 1)]
        [InlineData(23, "VerticalLinearMotion", 1, 5.5, 7, 6.5, 0.3, 1)]
        [InlineData(24, "LinearMotionExternalForceComponent", 1, 0.5, 3.01971, 2.51971, 0.3, 1)]
        [InlineData(25, "LinearMotionFrictionComponent", 1, 0.5, 2, 1.5, 1.31971, 1)]
        public void PartGivesLinearLoad(int num, string calculator, double wa, double wj, double u, double h, double f, double v)
        {
            var part = MotorSelectionData.Part(num, calculator);
            object input = part.Component.IsRotateType()
                ? new RotatingData { JL = 1, TF = 0.1, TU = 0.2, TH = 0.15, V = 1 }
                : new LinearMotionData { WA = 1, WJ = 0.5, U = 2, H = 1.5, F = 0.3, V = 1 };

            part.CalculationFormula(input, out var delivery);

            var output = (LinearMotionData)delivery;
            Assert.Equal(wa, output.WA, 1e-5);
            Assert.Equal(wj, output.WJ, wj * 1e-5);
            Assert.Equal(u, output.U, u * 1e-5);
            Assert.Equal(h, output.H, h * 1e-5);
            Assert.Equal(f, output.F, f * 1e-5);
            Assert.Equal(v, output.V, v * 1e-5);
        }
    }
}
