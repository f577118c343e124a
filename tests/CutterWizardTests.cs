using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class CutterWizardTests
    {
        [Fact]
        public void RoughCutterOfAnotherBasePitchOffersTheModuleThatMatchesTheGear()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD configuration = design.SQFT.NTGT[0];
            configuration.JQET(true);
            var hob = (VYD)configuration.DJET;
            DZU pinion = design.NTGT[0];
            hob.UBO = 0.0025;

            // 2.5 mm gives p_bn = pi 2.5 mm cos 20 deg = 7.380 mm against the pinion's 6.704 mm, beyond 0.001 m_n = 0.0025 mm.
            HAL status = hob.FAJT(FZD.EGO(pinion, pinion.HRET), true, "Pinion");
            Assert.True(status.EHGT);
            // No gear pressure angle gives 7.380 mm at m_n 2.27093 mm (cos alpha_n > 1), so the one fix is the
            // cutter module p_bn / (pi cos 20 deg) = 2.27093 mm.
            var fix = (AOV)status.Errors.Single().HZRG.Single();
            fix.Perform();
            Assert.Equal(2.27093086095198e-3, hob.UBO, 12);
            Assert.False(hob.FAJT(FZD.EGO(pinion, pinion.HRET), true, "Pinion").EHGT);
        }
    }
}
