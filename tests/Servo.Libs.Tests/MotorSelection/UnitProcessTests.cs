/*
 * Checks UnitProcess conversions: for every UnitType, each unit from InitNuit must convert a value
 * out with DataConversion and back with GetStandardVal unchanged, and RefreshVal must relabel a
 * PartMember while GetVal keeps its standard quantity. A second test pins gf·cm^2 torque against
 * kgf·m.
 */
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Xunit;
using static MotorSelection.Definition.Enum.UnitProcess;

namespace Servo.Libs.Tests.MotorSelection
{
    [Collection("MotorSelection")]
    public class UnitProcessTests
    {
        [Fact]
        public void EveryListedUnitConvertsBothWays()
        {
            foreach (UnitType type in System.Enum.GetValues(typeof(UnitType)))
            {
                var units = InitNuit(type);
                foreach (var unit in units)
                {
                    var shown = DataConversion(12.5, unit.Name, type);
                    // Nine decimal places allow for rounding in the round trip.
                    Assert.Equal(12.5, GetStandardVal(shown, unit.Name, type), 9);
                    var member = new PartMember { Val = 12.5, Unit = units[0].Name, UnitType = type };
                    RefreshVal(member, unit.Name);
                    Assert.Equal(unit.Name, member.Unit);
                    // The member starts in units[0], so its standard value must match 12.5 in that
                    // first unit whatever unit it is switched to.
                    Assert.Equal(GetStandardVal(12.5, units[0].Name, type), member.GetVal(), 9);
                }
            }
        }

        [Fact]
        public void GramForceCentimetreIsAHundredThousandthOfAKilogramForceMetre()
        {
            Assert.Equal(DataInteraction.G * 1e-5, GetStandardVal(1, "gf·cm^2", UnitType.Torque), 12);
            Assert.Equal(1e5 / DataInteraction.G, DataConversion(1, "gf·cm^2", UnitType.Torque), 6);
            var member = new PartMember { Val = 1, Unit = "kgf·m", UnitType = UnitType.Torque };
            RefreshVal(member, "gf·cm^2");
            // Val holds the figure in the new unit: 1 kgf·m becomes 1e5 gf·cm^2, the same ratio
            // both asserts above check through G.
            Assert.Equal(1e5, member.Val, 6);
        }

    }
}
