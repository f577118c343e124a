using System;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ManufacturingSetupTests
    {
        [Fact]
        public void ManufacturingSetupOffersOnlyLicensedMethods()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());

            // Each gear's setup (GearManufacturingSetupViewModel) starts on the first suggested
            // roughing method; the licence stand-in licenses none, so no setup can be made.
            Assert.Throws<InvalidOperationException>(() => new WYU(design));
        }
    }
}
