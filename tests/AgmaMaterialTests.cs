using CALLEMEX.Materials;
using Xunit;

namespace CALLEMEX.Tests
{
    public class AgmaMaterialTests
    {
        // ANSI/AGMA 2101 (metric), through hardened steel grade 1 at 300 HB:
        // sigma_HP = 2.22 HB + 200 = 866 N/mm2, sigma_FP = 0.533 HB + 88.3 = 248.2 N/mm2.
        [Fact]
        public void AThroughHardenedGradeOneSteelTakesTheAllowableStressNumbersOfItsHardness()
        {
            var material = new JHD
            {
                BCMT = AGMAMaterialClasses.ThroughHardened,
                ZCMT = AGMAMaterialGrade.Grade1,
                FADG = HardnessType.Brinell,
                ICV = 300
            };

            Assert.Equal(866e6, material.OJV, 0);
            Assert.Equal(248.2e6, material.VJV, 0);
        }
    }
}
