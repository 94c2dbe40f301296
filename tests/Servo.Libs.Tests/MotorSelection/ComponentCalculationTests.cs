using MotorSelection.Definition.Class;
using Xunit;

namespace Servo.Libs.Tests.MotorSelection
{
    /// <summary>
    /// Each calculator on its catalogue defaults (mm, kg, g/cm^3 shown; cm inside) with a fixed
    /// load-side input. Expected figures are worked by hand from each mechanism's physics.
    /// Linear input: load WA 1 kg (sliding), WJ 0.5 kg (moved, no friction), thrust U 2 kgf,
    /// holding force H 1.5 kgf, friction F 0.3 kgf, 1 mm/s. Rotating input: JL 1 kg·cm², TF 0.1,
    /// TU 0.2, TH 0.15 N·m, 1 r/min. g = 9.8067. Solid cylinder: m = ρ·πd²/4·L, J = m·d²/8; ring:
    /// J = m·(D² + d²)/8. A mass m moved by a lead P (cm) weighs m·(P/2π)² at the shaft, by a
    /// radius r: m·r². A force f (kgf) needs f·g·P/(2π·η) (or f·g·r/η) to drive it and holds back
    /// f·g·P·η/2π; 1 mm/s is 60/P(mm) r/min (60/(π·d(mm)) on a wheel).
    /// </summary>
    [Collection("MotorSelection")]
    public class ComponentCalculationTests
    {
        [Theory]
        // Screw Ø2 x 50 cm: 1.2409 kg, 0.6205 kg·cm²; (1 + 10 + 0.5) kg·(1/2π)² = 0.2913; friction
        // (0.3 + 0.1·11) kgf: 0.0243 N·m; U 2: 0.0347; H 1.5·η: 0.0211; 1 mm/s over 10 mm: 6 r/min.
        [InlineData(1, "ScrewLevel", 0.911763, 0.0242789, 0.0346841, 0.0210706, 6)]
        // Vertical: no sliding friction, only F 0.3; the weight 11 kg adds to U (13) and H (12.5).
        [InlineData(2, "VerticalScrew", 0.911763, 0.00520262, 0.225447, 0.175588, 6)]
        // Nut ring Ø4/Ø2 x 5 cm: 0.3723 kg, 0.9307 kg·cm², and it travels with the table:
        // (11.5 + 0.3723)·(1/2π)² = 0.3007; friction (0.3 + 0.1·11.3723) kgf.
        [InlineData(3, "ScrewNutHorizontalRotation", 1.23143, 0.0249245, 0.0346841, 0.0210706, 6)]
        // Vertical: weight 11.3723 kg adds to U and H.
        [InlineData(4, "ScrewNutVerticalRotation", 1.23143, 0.00520262, 0.231903, 0.180818, 6)]
        // Pulleys Ø6 x 3 cm of 2.8: 0.2375 kg, 1.0688 kg·cm² each; (1 + 0.5 belt + 5 + 0.5) kg·3² = 63;
        // friction (0.3 + 0.1·6.5) kgf on r 3 cm; 1 mm/s on Ø60 mm: 0.3183 r/min.
        [InlineData(5, "ConveyorLevel", 65.1375, 0.310545, 0.65378, 0.397171, 0.31831)]
        // Vertical: weight 6 kg adds to U (8) and H (7.5); the belt pull U + 6.5 kg presses the
        // guides: friction (0.3 + 0.1·8.5) kgf.
        [InlineData(6, "ConveyorBeltVertical", 65.1375, 0.375924, 2.61512, 1.98586, 0.31831)]
        // Pinion Ø5 x 2 cm: 0.3102 kg, 0.9695 kg·cm²; (1 + 3 rack + 10 + 0.5) kg·2.5² = 90.625;
        // friction (0.3 + 0.1·14) kgf on r 2.5 cm; 1 mm/s on Ø50 mm: 0.3820 r/min.
        [InlineData(7, "RackRackLevel", 91.5945, 0.463094, 0.544817, 0.330976, 0.381972)]
        // Vertical: weight 14 kg adds to U (16) and H (15.5); friction F only.
        [InlineData(8, "RackAndPinionVertical", 91.5945, 0.0817225, 4.35853, 3.42009, 0.381972)]
        // Ring Ø3/Ø1 x 4 cm: 0.1985 kg, 0.2482 kg·cm² added; torques and speed pass through.
        [InlineData(9, "Coupling", 1.24819, 0.1, 0.2, 0.15, 1)]
        // 10:1: JL/10² + 0.1; driving torques /(10·0.9), holding ·0.9/10; motor turns 10 times faster.
        [InlineData(10, "Reducer", 0.11, 0.0111111, 0.0222222, 0.0135, 10)]
        // Ø3 → Ø9 cm (3:1): gears 0.1117 kg, 0.1256 and 1.0052 kg, 10.177 kg·cm²;
        // (1 + 10.177)/9 + 0.1256; torques /(3·0.95), holding ·0.95/3; 3 r/min.
        [InlineData(11, "Gear", 1.36755, 0.0350877, 0.0701754, 0.0475, 3)]
        // Equal pulleys (1:1), 1.0688 kg·cm² each, belt 0.5 kg on r 3 cm: 1 + 2·1.0688 + 4.5;
        // driving torques /0.9, holding ·0.9.
        [InlineData(12, "SynchronousToothedBelt", 7.63754, 0.111111, 0.222222, 0.135, 1)]
        // Disc Ø10 x 2 cm: 1.2409 kg, 15.512 kg·cm².
        [InlineData(15, "SingleCylindricalInertiaLoad", 16.5116, 0.1, 0.2, 0.15, 1)]
        // Same disc 5 cm off the axis: + 1.2409·5² = 31.023 (parallel axes).
        [InlineData(16, "EccentricCylindricalInertiaLoad", 47.5348, 0.1, 0.2, 0.15, 1)]
        // Ø10 x 2 cm (15.512) + Ø5 x 3 cm (0.4653 kg, 1.4542) + Ø3 x 0.
        [InlineData(17, "MultiectionCylindricalInertiaLoad", 17.9658, 0.1, 0.2, 0.15, 1)]
        // Block 10 x 5 x 2 cm: 0.79 kg, about its centre m·(10² + 5²)/12 = 8.2292.
        [InlineData(18, "PrismaticInertiaLoad", 9.22917, 0.1, 0.2, 0.15, 1)]
        // Same block 5 cm off the axis: + 0.79·5² = 19.75.
        [InlineData(19, "EccentricPrismInertiaLoad", 28.9792, 0.1, 0.2, 0.15, 1)]
        // 10 N at 5 cm: 0.5 N·m adds to the driving and holding torques.
        [InlineData(20, "RotatingExternalForceComponent", 1, 0.1, 0.7, 0.65, 1)]
        // 10 N of friction at 5 cm: 0.5 N·m friction torque.
        [InlineData(21, "RotatingFrictionComponent", 1, 0.6, 0.2, 0.15, 1)]
        // Rollers Ø5 x 20 cm: 3.1023 kg, 9.6948 kg·cm² each; (1 + 2 work + 0.5) kg·2.5² = 21.875;
        // friction (0.3 + 0.1·3) kgf on r 2.5 cm.
        [InlineData(26, "RollerFeed", 41.2645, 0.163445, 0.544817, 0.330976, 0.381972)]
        // Table Ø30 x 2 cm: 11.168 kg, 1256.44 kg·cm²; 6 works of 0.5 kg, Ø4 cm, 12 cm off the axis:
        // 6·(0.5·4²/8 + 0.5·12²) = 438; friction 0.05·(11.168 + 3) kg·g on the support r 10 cm.
        [InlineData(28, "IndexingIndexingTable", 1695.44, 0.794724, 0.2, 0.15, 1)]
        // Wheels Ø10 x 3 cm: 1.8614 kg, 23.267 kg·cm² each; (1 + 50 + 4·1.8614 + 0.5) kg·5² = 1473.64
        // + 4 wheels; rolling friction 0.05·(1 + 50 + 7.4456) kgf (+ F) on r 5 cm; Ø100 mm: 0.1910 r/min.
        [InlineData(29, "RunningTrolley", 1566.71, 1.75555, 1.08963, 0.661952, 0.190986)]
        // 1 kg·cm² typed in.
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
        // Pinion Ø5 x 2 cm (0.9695 kg·cm²) driven by a rack of 3 kg: the rack is the moved mass; the
        // turning side (1 + 0.9695) kg·cm² weighs /2.5² = 0.3151 kg; torques over r 2.5 cm as kgf:
        // 0.2/(0.025·g·0.9) = 0.9064, holding 0.15·0.9/(0.025·g), friction 0.1/(0.025·g·0.9);
        // 1 r/min on Ø50 mm = 2.618 mm/s.
        [InlineData(13, "RackGearLevel", 3, 0.315116, 0.90641, 0.550644, 0.453205, 2.61799)]
        // Screw (0.6205 kg·cm²) turning a nut: (1 + 0.6205)·(2π/1)² = 63.97 kg; torques over
        // P/2π = 0.00159 m; 1 r/min x 10 mm = 0.1667 mm/s.
        [InlineData(14, "Screw", 0, 63.9734, 14.2379, 8.64949, 7.11893, 0.166667)]
        // 5 kg more load.
        [InlineData(22, "SingleLinearMotionLoad", 6, 0.5, 2, 1.5, 0.3, 1)]
        // 5 kg lifted (no counterweight): moved mass and thrust/holding force +5.
        [InlineData(23, "VerticalLinearMotion", 1, 5.5, 7, 6.5, 0.3, 1)]
        // 10 N = 1.0197 kgf more thrust and holding force.
        [InlineData(24, "LinearMotionExternalForceComponent", 1, 0.5, 3.01971, 2.51971, 0.3, 1)]
        // 10 N = 1.0197 kgf more friction.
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
