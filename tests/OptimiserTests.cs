using CALLEMEX.Utility.Licensing;
using Xunit;

namespace CALLEMEX.Tests
{
    public class OptimiserTests
    {
        [Fact]
        public void MacroGeometryOptimiserFindsItsInputsAndReachesItsLicenceRefusal()
        {
            // The optimiser looks its pressure angle and module inputs up by their labels; once
            // they are found it runs on to the licence check, which refuses it.
            var rating = (LLG)PWU.LUFT(2, LDM.LYY, RHM.Instance.AFV).EHL("Rating");
            var refusal = Assert.Throws<LicensingException>(() => rating.JKUT(true, true, true));
            Assert.Contains("GearSetOptimisation", refusal.Message);
        }
    }
}
