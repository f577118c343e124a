using System;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class WormGrindingTests
    {
        [Fact]
        public void WormGrindingCutterCalculationGivesTheWormStraightFlanksAtItsPressureAngle()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.WormGrinding;
            pinion.JQET(false);
            NXD cutter = pinion.DRET.KZET;
            cutter.JVET = 2;
            cutter.SBET.Action(null);
            // Each flank of the worm's axial section (axial, worm radius), from the gear's root form to its middle and on
            // to its tip, runs at the worm's pressure angle, the example's 20 deg (its lead angle, m_n / d about 0.006 rad,
            // leaves it within 0.001 deg; 20.09 deg on both flanks and halves), its points on the worm radii asked for.
            // It scattered -40..+51 um, flanks 16.9 / 21.1 deg, while the worm-turn search's contact solves all failed;
            // it bent to 19.77..19.86 deg by the root form, moving with the input's last bits, while the search missed
            // that contact, more than half a turn from the axial section, and the tip's point lay 0.4 mm off its radius.
            foreach (string flank in new[] { "Left", "Right" })
            {
                var points = cutter.ZBET.SeriesDataFor(flank).ToList();
                Assert.Equal(3, points.Count);
                Assert.Equal(points[0].ROA - points[1].ROA, points[1].ROA - points[2].ROA, 7);
                for (int i = 1; i < 3; i++)
                {
                    double angle = Math.Atan(Math.Abs((points[i].QOA - points[i - 1].QOA) / (points[i].ROA - points[i - 1].ROA)));
                    Assert.InRange(angle * 180 / Math.PI, 19.8, 20.2);
                }
            }
        }

        [Fact]
        public void AGrindingWormsStartIndexVariationFollowsItsDiameterSetAfterTheInputWasMade()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.WormGrinding;
            pinion.JQET(false);
            var worm = (JBD)pinion.QJET;
            var input = new JID(pinion);
            double Axial(YCD sections, int k) => sections.JT(2)[k].AT.FD(sections.JT(2)[k].AT.TRange.Min).IOA;

            // The worm's tip diameter, and with it its reference diameter d, raised by 2 mm once the input and its
            // error were made: 10 um of start index variation turns the start by 10 um / (d / 2) of the new d (the
            // error kept the d it was made with).
            worm.HWO += 2e-3;
            double lead = Math.PI * design.UBO / Math.Cos(Math.Asin(design.UBO / worm.YDL));
            var nominal = new YCD(worm, input);
            input.ASET.UBET.JCIT[0] = 10e-6;
            Assert.Equal(10e-6 / (worm.YDL / 2) / (2 * Math.PI) * lead, Axial(new YCD(worm, input), 0) - Axial(nominal, 0), 15);
        }

        [Fact]
        public void GrindingWormSectionsFollowItsLeadAndStartIndexVariation()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.WormGrinding;
            pinion.JQET(false);
            var worm = (JBD)pinion.QJET;
            var input = new JID(pinion);
            double Axial(YCD sections, int k) => sections.JT(2)[k].AT.FD(sections.JT(2)[k].AT.TRange.Min).IOA;

            // A one-start worm's sections lie one lead apart: pz = pi mn / cos(gamma), sin(gamma) = mn / d.
            double lead = Math.PI * design.UBO / Math.Cos(Math.Asin(design.UBO / worm.YDL));
            var nominal = new YCD(worm, input);
            Assert.Equal(lead, Axial(nominal, 1) - Axial(nominal, 0), 12);

            // A start index variation of 10 um turns the start by 10 um / (d / 2), so moves it by that share
            // of a turn of the lead.
            input.ASET.UBET.JCIT[0] = 10e-6;
            Assert.Equal(10e-6 / (worm.YDL / 2) / (2 * Math.PI) * lead, Axial(new YCD(worm, input), 0) - Axial(nominal, 0), 15);
        }
    }
}
