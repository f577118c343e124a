using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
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

        [Fact]
        public void CustomBladeKeepsItsPressureAngleModificationWhenItsNominalAngleChanges()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD configuration = design.SQFT.NTGT[0];
            configuration.JQET(true);
            var hob = (VYD)configuration.DJET;
            hob.KAJT = true;
            var main = hob.CAJT.OfType<QYD>().Single(c => c.YCJT == CutterFlankSections.MainProfile && c.FCV != null);

            // The main profile turned 0.5 deg, then its nominal section pressure angle set to 21 deg: it keeps
            // its 0.5 deg, its line standing at 21.5 deg.
            main.NFJT = 0.5 * System.Math.PI / 180;
            main.PFJT = 21 * System.Math.PI / 180;
            Assert.Equal(0.5 * System.Math.PI / 180, main.NFJT, 12);
            Assert.Equal(21.5 * System.Math.PI / 180, main.NWO, 12);
        }

        [Fact]
        public void CustomBladesTopLandTakesAnArc()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD configuration = design.SQFT.NTGT[0];
            configuration.JQET(true);
            var hob = (VYD)configuration.DJET;
            hob.KAJT = true;

            // The top land ends the blade, with no section beyond it: made an arc, it refreshes the one
            // neighbour it has.
            var top = hob.CAJT.OfType<QYD>().Single(c => c.YCJT == CutterFlankSections.TopLand);
            top.OCJT = Geometry.TwoD.Curves.BasicCurveTypes.Arc;
            Assert.Equal(Geometry.TwoD.Curves.BasicCurveTypes.Arc, top.OCJT);
        }

        [Fact]
        public void CustomBladeIsCutByTheCutterSimulation()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD configuration = design.SQFT.NTGT[0];
            configuration.JQET(true);
            var hob = (VYD)configuration.DJET;
            double nominal = configuration.BJET.UKQT.ReferenceCircleToothThickness;

            // The custom blade starts as the nominal hob's edge, top land to bottom land, and cuts the same gear.
            hob.KAJT = true;
            Assert.Equal(new[] { CutterFlankSections.TopLand, CutterFlankSections.TipFillet, CutterFlankSections.ProtuberanceBlade, CutterFlankSections.MainProfile, CutterFlankSections.BottomLand },
                hob.CAJT.Where(c => c.FCV != null).Select(c => c.YCJT).Distinct().ToArray());
            Assert.Contains("Rough: Custom main blade specified.", configuration.BJET.Status.ToString());
            Assert.Equal(nominal, configuration.BJET.UKQT.ReferenceCircleToothThickness, 9);

            // Its main profile turned 0.5 deg about the reference point: the rack's gap at the rolling line
            // y = -x m_n widens by 2 x m_n (tan 20.5 deg - tan 20 deg) = 2 x 0.0894774 mm x 0.0099145 = 1.7743 um.
            var main = hob.CAJT.OfType<QYD>().Single(c => c.YCJT == CutterFlankSections.MainProfile && c.FCV != null);
            main.NFJT = 0.5 * System.Math.PI / 180;
            Assert.Equal(nominal + 1.7743e-6, configuration.BJET.UKQT.ReferenceCircleToothThickness, 9);
        }
    }
}
