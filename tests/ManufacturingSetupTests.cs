using System;
using System.Linq;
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

        [Fact]
        public void PreGrindingFlankOptimisationSpansTheFlankInRollDistanceAndIsSaved()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];

            // A new configuration's pre-grinding flank optimisation (NRD) starts with its profile
            // at six points from the root form to the tip form roll distance, sqrt(r^2 - rb^2):
            // 8.0595 mm at dFf 73.861 mm, 19.7749 mm at dFa 82.218 mm (rb 36.0406 mm).
            NRD left = pinion.LeftFlankOptimisation;
            Assert.Equal(new[] { 0.0080595, 0.0104026, 0.0127456, 0.0150887, 0.0174318, 0.0197749 },
                left.PT.MEET.Select(segment => Math.Round(segment.DMET, 7)));

            // The configuration's saved form keeps it.
            var copy = (KKD)design.SQFT.OTV();
            Assert.Equal(left.PT.MEET.Select(segment => segment.DMET), copy.NTGT[0].LeftFlankOptimisation.PT.MEET.Select(segment => segment.DMET));
        }

        [Fact]
        public void MeshConfigurationsVirtualGearsKeepTheGearsNormalThickness()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            foreach (JKD gear in design.SQFT.NTGT)
                gear.JQET(true);
            RKD mesh = design.SQFT.JTGT[0];

            // The pinion's virtual spur gear (ISO 6336-3) at its minimum thickness: the normal
            // thickness on its reference circle dn = d / cos^2(bb) = 92.221 mm is the gear's own,
            // x = (sn / mn - pi / 2) / (2 tan an), and its tip form dn + dFa - d = 96.763 mm.
            GZD pinion = mesh.MKET[0].LDQT;
            RSD real = mesh.ITGT.BJET.DKQT;
            Assert.Equal(real.IUQT, pinion.IUQT, 9);
            Assert.Equal((pinion.IUQT / design.UBO - Math.PI / 2) / (2 * Math.Tan(20 * Math.PI / 180)), pinion.ProfileShiftCoefficient, 9);
            Assert.Equal(pinion.ReferenceDiameter + real.LOV - real.ReferenceDiameter, pinion.LOV, 6);
        }
    }
}
