using System;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ShavingTests
    {
        [Fact]
        public void ExamplePinionShavedByItsDesignedShaver()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Shaving;
            pinion.JQET(false);
            var shaver = (GBD)pinion.QJET;
            var shaved = (ASD)pinion.ZJET.UKQT;

            // The shaver takes the gear's module at its own helix: d0 = z0 mn / cos(beta0); crossed at the
            // difference of the operating helix angles, a little under 25 - 15 deg; it finishes the tooth to
            // its tip circle.
            Assert.Equal(shaver.SYO * design.UBO / Math.Cos(shaver.MBO), shaver.YDL, 12);
            Assert.InRange(Math.Abs(shaved.DWET), 9.5 * Math.PI / 180, 10 * Math.PI / 180);
            Assert.Equal(shaved.NUQT, shaved.LOV, 9);
        }
    }
}
