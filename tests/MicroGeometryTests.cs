using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using Xunit;

namespace CALLEMEX.Tests
{
    public class MicroGeometryTests
    {
        [Fact]
        public void ExamplePinionTakesIso1328TolerancesAndItsLeadCrowning()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;

            // ISO 1328-1:2013, grade 7 (a factor of sqrt(2)^(7 - 5) = 2 on grade 5), d and mn in mm, rounded to
            // 1 um above 10 um: f_pT = (0.001 d + 0.4 mn + 5) 2, F_pT = (0.002 d + 0.55 sqrt(d) + 0.7 mn + 12) 2.
            double d = pinion.YDL * 1000, mn = design.UBO * 1000;
            var tolerances = new DMM(pinion);
            Assert.Equal(Math.Round((0.001 * d + 0.4 * mn + 5) * 2) * 1e-6, tolerances.KT, 12);
            Assert.Equal(Math.Round((0.002 * d + 0.55 * Math.Sqrt(d) + 0.7 * mn + 12) * 2) * 1e-6, tolerances.IT, 12);

            // A lead crowning C_b takes -C_b (2 f - 1)^2 off the flank at the face position f.
            YJM left = design.IKL.NTGT.OfType<JQM>().First(m => m.MFW == pinion).OEAT;
            left.VUGT.TMGT = 10e-6;
            Assert.Equal(-2.5e-6, left.VUGT.BTV(0.25), 12);
            Assert.Equal(-10e-6, left.VUGT.BTV(1), 12);
        }

        [Fact]
        public void ExamplePinionsDataSheetToothToToothToleranceFollowsItsQualityNumber()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;

            // AGMA 2000: each tooth-to-tooth quality number finer takes a factor 1.42 off; ground 12 against shaved 10.
            double shaved = pinion.MZFT.AccuracyGrades.ToothToothTolerance;
            pinion.MZFT.ManufacturingOption = DallatiaDataSheetTolerances.DallatiaManufacturingOptionsEnum.FlankAndFullFilletGroundCBN;
            Assert.InRange(pinion.MZFT.AccuracyGrades.ToothToothTolerance / shaved, 0.9 / 1.42 / 1.42, 1.1 / 1.42 / 1.42);
        }

        [Fact]
        public void ExamplePinionProfileTakesBarrellingAndTipReliefAndKeepsThemThroughACopy()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            YJM left = design.IKL.NTGT.OfType<JQM>().First(m => m.MFW == pinion).OEAT;

            // Over the profile factor (root form 0, tip form 1): a barrelling C_a takes C_a ((f - 0.5) / 0.5)^2 off,
            // a linear tip relief C_lt takes C_lt (f - f_s) / (1 - f_s) off above its start f_s.
            VCG profile = left.OUGT;
            profile.DJGT = 4e-6;
            profile.EJGT = 10e-6;
            profile.RollDistanceEndFactorOfLinearTipRelief = 0.8;
            Assert.Equal(-1e-6, profile.BTV(0.25), 12);
            Assert.Equal(-4e-6 * 0.64 - 5e-6, profile.BTV(0.9), 12);
            Assert.Equal(-14e-6, profile.NQAT(pinion.JBFT), 9);

            // A copy is read from the flank's saved form, which keeps the relief start.
            Assert.Equal(profile.BTV(0.9), new YJM(left, left.RIV).OUGT.BTV(0.9), 12);
        }

        [Fact]
        public void MicroGeometryModesInjectANewMicroGeometryOfTheSet()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var first = (VQM)design.GetInjection(CALLEMEX.Gears.GearSetModes.MicroGeometry);
            var second = (VQM)design.GetInjection(CALLEMEX.Gears.GearSetModes.MicroGeometryAdvancedLTCA);

            // The first becomes the set's micro geometry in use; the next is added beside it under its own name.
            Assert.Same(first, design.IKL);
            Assert.Equal(new[] { first, second }, design.BWKT(false));
            Assert.NotEqual(first.Name, second.Name);
        }

        [Fact]
        public void SpiralBevelPinionsEaseOffTakesAProfileModification()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(CALLEMEX.Gears.GearSetModes.BevelManufacturing);
            VCG profile = manufacturing.PTET[0].XIMT.NAMT.OUGT;
            profile.DJGT = 3e-6;
            Assert.Equal(-3e-6, profile.BTV(0), 12);
            Assert.Equal(0, profile.BTV(0.5), 12);
        }

        [Fact]
        public void LdpTraceImportsIntoThePinionsMicroGeometryInSiAndUsUnits()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            double db = pinion.UYO, dRoot = pinion.QWO, dTip = pinion.LOV, b = pinion.JRV;
            // LDP: the profile over the roll angle in degrees, sqrt((d / db)^2 - 1) 180 / pi; the lead over the
            // face width in mm (SI) or inches (US); deviations times the block's scaler, in mm or inches.
            Func<double, double> rollAngle = d => Math.Sqrt(d * d / (db * db) - 1) * 180 / Math.PI;
            double d34 = dRoot + 0.75 * (dTip - dRoot);
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllLines(path, new[] { "TRACE SI 1 1", $"INVOLUTE {b * 500} 1 0.001 3",
                $"{rollAngle(dRoot)} 0", $"{rollAngle(d34)} 5", $"{rollAngle(dTip)} 10", "END",
                $"LEAD {rollAngle(d34)} 1 0.001 3", "0 2", $"{b * 500} 0", $"{b * 1000} 2", "END" });

            // The set's own modifications are taken too (all zero here), which put the lead's crossed limits right.
            var micro = new VQM(design, new WKV { VI = true, IV = true, XV = path });
            YJM left = micro.NTGT.First(m => m.MFW == pinion).OEAT;
            double f34 = (Math.Sqrt(d34 * d34 - db * db) - Math.Sqrt(dRoot * dRoot - db * db))
                / (Math.Sqrt(dTip * dTip - db * db) - Math.Sqrt(dRoot * dRoot - db * db));
            Assert.Equal(-10e-6, left.OUGT.BTV(1), 12);
            Assert.Equal(-5e-6, left.OUGT.BTV(f34), 9);
            Assert.Equal(-2e-6, left.VUGT.BTV(0), 12);

            // 0.0001 in of crowning at the ends of a face width given in inches.
            System.IO.File.WriteAllLines(path, new[] { "TRACE US 1 1", $"LEAD {rollAngle(d34)} 1 1 3",
                "0 0.0001", $"{b / 0.0254 / 2} 0", $"{b / 0.0254} 0.0001", "END" });
            left.HUAT(path);
            Assert.Equal(-2.54e-6, left.VUGT.BTV(0), 12);
            Assert.Equal(-2.54e-6, left.VUGT.BTV(1), 12);
        }

        [Fact]
        public void LoadedContactViewOptionsHideWhatTheMicroGeometrysLtcaHasNotCalculated()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var loadCase = (HUU)design.GHL();
            ((SDU)loadCase.Meshes[0]).ATRT(1000 * Math.PI / 30, 100, 1e7);
            var ltca = (NDU)design.IKL.ZDGT(loadCase, CALLEMEX.Gears.GearSetModes.MicroGeometry);
            ltca.WXW();
            var view = new MicroGeometry3DViewableOptions(WhichViewAreMicroGeometryOptionsFor.LTCA3D)
            {
                RatingOutput = new MicroGeometryRatingCalculationOutput(ltca),
                drawingLegend = new CALLEMEX.UtilityGUI.DrawingLegend()
            };

            // The licence refuses the LTCA, so its output is not calculated: the unloaded gap and the root
            // stress options are hidden, the contact options shown; the plain micro geometry view hides them all.
            Assert.Same(design, view.RatingOutput.GearSetDesign);
            Assert.False(view.RatingOutput.IsCalculated);
            var hidden = view.InvalidReportablePropertyStrings.ToList();
            Assert.Contains("maxAmountOfUnloadedGap", hidden);
            Assert.Contains("WhatStressToHighlight", hidden);
            Assert.DoesNotContain("showForceArrows", hidden);
            Assert.DoesNotContain("drawingLegend", hidden);
            Assert.Contains("showForceArrows", new MicroGeometry3DViewableOptions(WhichViewAreMicroGeometryOptionsFor.MicroGeometry).InvalidReportablePropertyStrings);

            // A micro geometry's output offers no gap between loaded flanks; the legend's size is seeded once.
            Assert.DoesNotContain(CALLEMEX.Gears.LTCA.ContactResultType.GapBetweenLoadedFlanksTransverse, view.PossibleContactResultTypesToRecord);
            view.contactLegendOptions.Value = 0.25;
            view.showContactPoints = true;
            view.contactLegendOptions.Value = 0.75;
            view.showContactPoints = false;
            Assert.Equal(0.25, ((CALLEMEX.UtilityGUI.DrawingLegend)view.drawingLegend).SizeAdjustor.Value);
        }

        [Fact]
        public void EccentricPinionsAgmaPitchGradeTakesItsTotalCumulativePitchDeviation()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            // An eccentric pinion's 31 teeth 20 um sin(2 pi i / 31) off: single pitch deviations under 4.1 um, the total
            // cumulative pitch deviation the spread of the points, nearly 40 um, graded against GU (it graded 0).
            double[] points = Enumerable.Range(0, 31).Select(i => 20e-6 * Math.Sin(2 * Math.PI * i / 31)).ToArray();
            var grades = new IKD(pinion, points);
            Assert.Equal(pinion.NLUT.QU(points.Max() - points.Min()), grades.UG);
            Assert.Equal(grades.UG, grades.ST);
            Assert.True(grades.ST > grades.HG);
        }

        [Fact]
        public void AMeasuredLeadTakesItsAgmaGradesFromTheHelixTolerances()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            TCD simulation = design.SQFT.NTGT[0].ProcessSimulations[0];
            // The left flank's lead crowned 6 um over the face width (b = 20 mm), as a process simulation grades its leads
            // (it refused the lead: 'Wrong type of tolerances.'); the helix total, slope and form grades (AGMA 2015-1).
            double b = pinion.JRV;
            var points = Enumerable.Range(0, 21).Select(i => -b / 2 + b * i / 20).Select(x => new UZP(x, -6e-6 * 4 * x * x / (b * b))).ToArray();
            var lead = new WKD(simulation, points, pinion.YDL / 2, 0, CALLEMEX.Gears.CylindricalFlanks.Left);
            var grades = new IKD(pinion, new YKD[] { lead }, CALLEMEX.Gears.Manufacturing.Cylindrical.ToleranceTypes.Lead);
            Assert.Equal(pinion.NLUT.YG(Math.Abs(lead.DG)), grades.YT);
            Assert.Equal(pinion.NLUT.TD(Math.Abs(lead.EG)), grades.BT);
            Assert.Equal(pinion.NLUT.HD(Math.Abs(lead.UG)), grades.ZT);
            Assert.Equal(Math.Max(grades.YT, Math.Max(grades.BT, grades.ZT)), grades.ST);
        }

        [Fact]
        public void APinionsAgmaAndIsoSinglePitchGradesAreTheSameForAToothStandingBackOrForward()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = ((QYU)design.OrderedMeshes.First()).ITGT;
            // Tooth 5 of 31 10 um back, or forward: pitches 10 um short and long either side of it; the first of them, the
            // single pitch deviation, graded by its size to AGMA and ISO (back it graded 0, the finest).
            double[] back = new double[31], forward = new double[31];
            back[5] = -10e-6;
            forward[5] = 10e-6;
            Assert.Equal(pinion.NLUT.VG(10e-6), new IKD(pinion, back).HG);
            Assert.Equal(new IKD(pinion, forward).HG, new IKD(pinion, back).HG);
            Assert.Equal(pinion.HQMT.VG(10e-6), new NKD(pinion, back).HG);
            Assert.Equal(new NKD(pinion, forward).HG, new NKD(pinion, back).HG);
        }
    }
}
