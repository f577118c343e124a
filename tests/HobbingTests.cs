using System;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class HobbingTests
    {
        [Fact]
        public void ExamplePinionHobbedByItsSuitableHobHasTheRackGeneratedRoot()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var hob = (VYD)pinion.DJET;
            var cut = (FSD)pinion.WJET.UKQT;

            // A rack of addendum h_aP0 cutting the normal thickness s_n at d = z mn / cos(beta) stands off by
            // x_E mn = (s_n - pi mn / 2) / (2 tan(alpha_n)), so d_f = d - 2 (h_aP0 - x_E mn); the blank's tip
            // circle bounds the cut flank.
            double mn = design.UBO, d = 31 * mn / Math.Cos(25 * Math.PI / 180);
            double shift = (cut.ReferenceCircleToothThickness - Math.PI * mn / 2) / (2 * Math.Tan(20 * Math.PI / 180));
            Assert.Equal(d - 2 * (hob.SDL - shift), cut.RootDiameter, 9);
            Assert.Equal(d + 2 * mn, cut.TipFormDiameter, 9);
            // The hob's reference diameter lies one addendum inside its 100 mm tip (it is put to the standard thickness).
            Assert.Equal(0.1 - 2 * hob.SDL, hob.YDL, 12);
        }

        [Fact]
        public void HobTolerancesGiveTheMaterialShapesAndAnInternalGearCannotBeHobbed()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var hob = (VYD)pinion.DJET;
            double haP0 = hob.SDL, sP0 = hob.XNV.Value;

            // Without tolerances every shape is the nominal one; with them each moves by half its band,
            // thicker and longer for the maximum material, the highest start of active profile from a short tooth.
            Assert.Same(hob.FPV, hob.MNV);
            hob.QNV = true;
            hob.AddendumTolerance = 1e-4;
            hob.NormalThicknessTolerance = 4e-5;
            Assert.Equal(haP0 + 5e-5, ((IBD)hob.MNV).SDL, 12);
            Assert.Equal(sP0 + 2e-5, ((IBD)hob.MNV).XNV, 12);
            Assert.Equal(haP0 - 5e-5, ((IBD)hob.UNV).SDL, 12);
            Assert.Equal(sP0 - 2e-5, ((IBD)hob.UNV).XNV, 12);
            Assert.Equal(haP0 - 5e-5, ((IBD)hob.RNV).SDL, 12);
            Assert.Equal(sP0 + 2e-5, ((IBD)hob.RNV).XNV, 12);

            DZU wheel = design.NTGT[1];
            Assert.False(hob.FAJT(FZD.EGO(wheel, wheel.HRET), true, "Wheel").EHGT);
            wheel.QBO = Geometry.TwoD.InternalExternalType.Internal;
            Assert.True(hob.FAJT(FZD.EGO(wheel, wheel.HRET), true, "Wheel").EHGT);
        }

        [Fact]
        public void HobbingProcessSimulationCutsTheExamplePinionsLeadTrue()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var simulation = pinion.ZRET;
            simulation.PYET.DLET = 0.008;
            APD lead = simulation.GHJT;
            lead.HSET = 1;
            lead.BAV(MastaAPIUtility.TaskProgress.NullTaskProgress);
            var ends = lead.USET(simulation.PYET.FYET - 1, true, MastaAPIUtility.TaskProgress.NullTaskProgress, false);

            // The hob's straight flank lines touch the tooth at the reference radius within half a pitch of the tooth
            // (the window of accepted contacts was empty, so every lead value was NaN; the hob's tip fillets in their
            // place left the flank 0.6 mm thick); an unmodified hob at a constant centre distance cuts a true helix
            // on the rough tooth's involute: the same flank position at both face ends (b = 20 mm), within 1 um.
            Assert.Equal(new[] { 0.01, -0.01 }, ends.Select(p => p.QOA).ToArray());
            Assert.All(ends, p => Assert.InRange(p.ROA, -1e-6, 1e-6));
            Assert.Equal(ends[0].ROA, ends[1].ROA, 6);
        }

        [Fact]
        public void HobbingProcessSimulationsLeadTakesTheFaceEndsAsItsRangeLimits()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var simulation = pinion.ZRET;
            simulation.PYET.DLET = 0.008;
            APD lead = simulation.GHJT;
            lead.HSET = 0;
            lead.BAV(MastaAPIUtility.TaskProgress.NullTaskProgress);
            var points = lead.USET(simulation.PYET.FYET - 1, true, MastaAPIUtility.TaskProgress.NullTaskProgress);

            // The lead's range limits are the face ends, -b/2 and b/2 (b = 20 mm), on the true helix the hob cuts (they
            // were the ends of the hob's rotation range taken as face positions, -9 and 9 mm here).
            Assert.Equal(new[] { -0.01, 0.01 }, points.Select(p => p.QOA).Distinct().OrderBy(z => z).ToArray());
            Assert.All(points, p => Assert.InRange(p.ROA, -1e-6, 1e-6));
        }

        [Fact]
        public void HobbingProcessSimulationRefusesAHobNotOfTheGearsNormalBasePitchAtOnce()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];

            // A new configuration's hob is the database's "None", which the cutter simulation refuses as not of the
            // gear's normal base pitch; the process simulation refuses it with that reason before it searches (it
            // searched about 10 minutes for contacts that the hob cannot make).
            var refusal = Assert.Throws<InvalidOperationException>(() => pinion.ZRET.GHJT.AVET.Action(null));
            Assert.Contains("normal base pitch", refusal.Message);
            Assert.Equal(string.Join(" ", pinion.WJET.Status.SZRG), refusal.Message);
        }

        [Fact]
        public void GearMountingRunoutMovesTheHobbedFlankByItsEccentricity()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var simulation = pinion.ZRET;
            APD lead = simulation.GHJT;
            lead.HSET = 0;
            var mounting = simulation.PYET.AYET;
            double Flank(bool runout, double angle)
            {
                mounting.LTJT = runout;
                mounting.ITJT = mounting.PTJT = 20e-6;
                mounting.NTJT = mounting.OTJT = angle;
                simulation.PYET.DLET = 0.008;
                lead.BAV(MastaAPIUtility.TaskProgress.NullTaskProgress);
                return lead.USET(0, true, MastaAPIUtility.TaskProgress.NullTaskProgress, false).Single().ROA;
            }
            double nominal = Flank(false, 0), along = Flank(true, 0) - nominal, across = Flank(true, Math.PI / 2) - nominal;

            // The same runout at both check planes sets the gear e = 20 um off the table's axis: a tooth is cut
            // shifted by e, so its flank moves by e's part along the flank's normal, and two shifts at right angles
            // move it by e in all: e^2 = along^2 + across^2. Over a turn the teeth's flanks then lie within +-e
            // (F_p = 2 e / cos(alpha_t) on the reference circle).
            Assert.Equal(20e-6, Math.Sqrt(along * along + across * across), 7);
        }

        [Fact]
        public void ExamplePinionsRoughHobTakesTheFirstProtuberanceAngleWhoseBladeEndsWithinTheAddendum()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            var hob = (VYD)pinion.DJET;

            // The rough hob leaves the allowance and mean finish stock as protuberance; its default angle from the
            // main blade is the first of 5, 5.5, ... deg whose blade meets the main blade within the addendum: 5 deg,
            // 0.92 mm above the tip (the search ran up to the blade control distance, 3.4 mm, taken as 0.2 deg, so it
            // tried nothing and took the middle of the valid range, 9.87 deg).
            Assert.Equal(5 * Math.PI / 180, hob.ProtuberanceAngleGamma, 12);
            Assert.InRange(hob.VPV, 0, hob.SDL);
        }

        [Fact]
        public void RoughingHobWithProtuberanceProducesItWithArcAndFittedSplineEdges()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            var hob = new VYD();
            hob.ENV(pinion.BNL, new EZD(true), new XWD(0.6e-3, 0.1e-3), pinion.CRET);

            // The arc edge meets the protuberance blade; a spline edge's tip control distance is solved so that
            // the hob still cuts the requested protuberance.
            Assert.True(hob.NPV);
            Assert.Equal(0.1e-3, hob.VVJT.DVJT, 9);
            hob.GNV();
            Assert.Equal(Gears.Manufacturing.Cylindrical.HobEdgeTypes.CatmullRomSpline, hob.DIJT);
            Assert.Equal(0.1e-3, hob.VVJT.DVJT, 9);
        }
    }
}
