using CALLEMEX.Gears;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ManufacturingConfigurationTests
    {
        [Fact]
        public void CylindricalManufacturingModeInjectsANewConfigurationOfTheSet()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var first = (KKD)design.GetInjection(GearSetModes.CylindricalManufacturingStaticAnalysis);
            var second = (KKD)design.GetInjection(GearSetModes.CylindricalManufacturingPowerFlow);

            // The first becomes the set's configuration in use; the next is added beside it under its own name.
            Assert.Same(first, design.SQFT);
            Assert.Equal(new[] { first, second }, design.KSV);
            Assert.NotEqual(first.Name, second.Name);
            Assert.Same(first, design.HHL(GearSetModes.CylindricalManufacturingPowerFlow));
        }
    }
}
