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
            // Each flank of the worm's axial section (axial, worm radius), from the gear's root form to its middle, runs
            // at the worm's pressure angle, the example's 20 deg (its lead angle, m_n / d about 0.006 rad, leaves it
            // within 0.001 deg; 19.86 deg, the gear's root form end bends it). It scattered -40..+51 um, flanks 16.9 / 21.1 deg,
            // while the worm-turn search's contact solves all failed.
            foreach (string flank in new[] { "Left", "Right" })
            {
                var points = cutter.ZBET.SeriesDataFor(flank).ToList();
                Assert.Equal(3, points.Count);
                double angle = Math.Atan(Math.Abs((points[1].QOA - points[0].QOA) / (points[1].ROA - points[0].ROA)));
                Assert.InRange(angle * 180 / Math.PI, 19.8, 20.2);
            }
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
