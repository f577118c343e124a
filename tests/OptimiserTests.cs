using System;
using System.Linq;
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

        // The example pair rated over the start's duty cycle (1000 rpm 100 N m 1e7 cycles, 1500 rpm 50 N m 1e8).
        private static LLG DutyCycle()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            UXG dutyCycle = design.EHL("Duty Cycle");
            dutyCycle.CXGT(design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7));
            dutyCycle.CXGT(design.CreateAnalysisResult(1500 * Math.PI / 30, 50, 1e8));
            return (LLG)dutyCycle;
        }

        [Fact]
        public void HelixAngleSearchKeepsOrImprovesTheSafetyFactor()
        {
            LLG rating = DutyCycle();
            double before = rating.XDGT;
            // The search changes the module to keep the set valid; the angle it keeps is rated as it was found
            // (it kept 30 deg on a module left by another trial: S_H 1.556 -> 0.520).
            rating.QKUT.GWUT();
            Assert.True(rating.XDGT >= before, $"S_H {before} -> {rating.XDGT}");
        }

        [Fact]
        public void PressureAngleSearchStartsAboveZeroAndImprovesTheSafetyFactor()
        {
            LLG rating = DutyCycle();
            double before = rating.XDGT;
            // A trial at 0 deg (no involute) left the profile shift NaN and every later angle rated Infinity (kept 5 deg);
            // the single case rates 1.566 at 20 deg, 1.625 at 30 deg and 1.621 at 35 deg, so the best lies near 31 deg.
            rating.QKUT.RWUT();
            Assert.InRange(((PWU)rating.MFW).JBO * 180 / Math.PI, 28, 34);
            Assert.InRange(rating.XDGT, before + 0.03, 1.7);
        }

        [Fact]
        public void FaceWidthCommandSizesTheFacesToTheRequiredSafetyFactor()
        {
            // 'Set Face Widths for Required Safety Factor' keeps the safety factor at the requirement, not above it: the faces
            // become the narrowest (in 0.1 mm) whose safety factor, normalised against the set's requirement (1), clears 1 by
            // the search's 0.001; 0.1 mm narrower falls short.
            LLG rating = DutyCycle();
            var design = (PWU)rating.MFW;
            rating.QKUT.OXGT();
            double width = design.NTGT[0].JRV;
            Assert.Equal(width, design.NTGT[1].JRV);
            Assert.Equal(Math.Round(width * 1e4), width * 1e4, 6);
            Assert.InRange(rating.XDGT, 1.001, 1.05);
            foreach (DZU gear in design.NTGT)
                gear.JRV = width - 1e-4;
            Assert.True(rating.XDGT < 1.001, $"S {rating.XDGT} at {width - 1e-4} m");
        }

        [Fact]
        public void ProfileShiftSearchSeesItsOwnChanges()
        {
            LLG rating = DutyCycle();
            double before = rating.XDGT;
            // Each trial shift is rated: the rating stayed at its start (1.556) whatever the shift.
            rating.QKUT.UWUT();
            Assert.True(rating.XDGT > before + 0.01, $"S_H {before} -> {rating.XDGT}");
        }

        [Fact]
        public void RatingsProfileShiftCommandRatesTheShiftItKeeps()
        {
            // 300 N m for 1e7 cycles at 1000 rpm, 150 N m for 1e8 at 1500 rpm: the pinion's shift that rates best is kept and
            // the set rated there, as a design given that shift rates (the set stayed at the last trial's shift, lower).
            Func<PWU, LLG> dutyCycle = design =>
            {
                UXG rating = design.EHL("Duty Cycle");
                rating.CXGT(design.CreateAnalysisResult(1000 * Math.PI / 30, 300, 1e7));
                rating.CXGT(design.CreateAnalysisResult(1500 * Math.PI / 30, 150, 1e8));
                return (LLG)rating;
            };
            var searched = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            LLG rating = dutyCycle(searched);
            double before = rating.XDGT;
            rating.KKUT();
            double kept = searched.YYTT.JSFT.WNJT.JOXT.Value;
            Assert.True(rating.XDGT >= before, $"S {before} -> {rating.XDGT} at x {kept}");

            var given = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            given.YYTT.JSFT.WNJT.JOXT = new CALLEMEX.Utility.Property.Overridable<double>(kept, true);
            given.FTL();
            Assert.Equal(dutyCycle(given).XDGT, rating.XDGT, 9);
        }

        [Fact]
        public void ParetoSearchOfTheExamplePairKeepsTheCentreDistancesItsProfileShiftAllows()
        {
            // The example pair stands on its own (no FE models and calculation, LVRT; it threw a NullReferenceException
            // in PEU.TBV). The default strategy takes the centre distance in 2 mm steps from its 90 mm and two rating
            // factors (the basic rack's addendum and dedendum factors, each one input for both gears), 10 values each:
            // 1000 candidates.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var rating = (PFG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
            PEU optimiser = rating.JFGT;
            optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
            // The sum of profile shift a centre distance needs: inv(alpha_wt) = inv(alpha_t) + 2 tan(alpha_n) (x1 + x2) / (z1 + z2),
            // cos(alpha_wt) = a_0 cos(alpha_t) / a, a_0 = m_n (z1 + z2) / (2 cos(beta)) = 90.20 mm: 0.837 at 92 mm, 1.866 at
            // 94 mm, 2.98 at 96 mm, above the constraint's 2; so 3 x 10 x 10 = 300 candidates are valid.
            double Inv(double a) => Math.Tan(a) - a;
            double alphaT = Math.Atan(Math.Tan(20 * Math.PI / 180) / Math.Cos(25 * Math.PI / 180));
            double a0 = 2.27093086 * 72 / (2 * Math.Cos(25 * Math.PI / 180));
            double SumOfShift(double a) => (Inv(Math.Acos(a0 * Math.Cos(alphaT) / a)) - Inv(alphaT)) * 72 / (2 * Math.Tan(20 * Math.PI / 180));
            var candidates = optimiser.TURT.Cast<PWU>().ToList();
            Assert.Equal(300, candidates.Count);
            Assert.Equal(new[] { 90.0, 92.0, 94.0 }, candidates.Select(c => Math.Round(c.JTGT[0].HDUT * 1000, 6)).Distinct().OrderBy(a => a));
            Assert.All(candidates, c => Assert.Equal(SumOfShift(c.JTGT[0].HDUT * 1000), c.JTGT[0].MFFT, 3));
            Assert.Equal(7, optimiser.ReasonsForInvalidCandidates.Count(r => r.StartsWith("100 x ") && r.Contains("Sum of Profile Shift")));
        }

        [Fact]
        public void DesignSpaceSearchCandidatesAreTheirDesignsSavedAndLoadedAndVaryTheDedendumFactor()
        {
            // The default strategy's three inputs at two values each (centre distance 90, 92 mm; basic rack addendum
            // factor 1, 3; dedendum factor 1.25, 3.25), each given to both gears: 8 candidates. The dedendum factor (an
            // overridable value) was never varied, and the centre distance was set past the set's own path (PWU.OQFT),
            // so the wheel kept its 90 mm profile shift (at 92 mm: x2 -0.0896, eps_alpha 0.787, S_H1 1.400 against the
            // saved design's 0.8365, 1.383, 1.619).
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            PEU optimiser = ((PFG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JFGT;
            var strategy = new ZDN();
            foreach (HDN input in XJU.Instance.AFV.PropertiesList)
                strategy.DAUG(new HDN(input.NORT, strategy) { WEY = input.WEY, YEY = input.YEY, OQB = 2 });
            optimiser.DesignSpaceSearchStrategy = strategy;
            optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
            Assert.Equal(3, optimiser.OptimisationTargets.Count);
            var sets = optimiser.AllCandidateDesignsToDisplay.Select(c => (PWU)c.MBV.MFW).ToList();
            Assert.Equal(8, sets.Count);
            double Dedendum(DZU gear) => gear.QSFT.PPFT.HBHT.Value;
            Assert.Equal(new[] { 1.25, 3.25 }, sets.Select(c => Dedendum(c.NTGT[1])).Distinct().OrderBy(h => h));
            Assert.All(sets, c => Assert.Equal(Dedendum(c.NTGT[0]), Dedendum(c.NTGT[1])));
            double SafetyFactor(PWU set) => ((OBG)((VLG)((YLG)set.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults.ZKGT).ContactSafetyFactor;
            foreach (PWU searched in sets)
            {
                var saved = (PWU)searched.MJY();
                DZU wheel = searched.NTGT[1], loaded = saved.NTGT[1];
                Assert.Equal(loaded.JSFT.WNJT.JOXT.Value, wheel.JSFT.WNJT.JOXT.Value, 9);
                Assert.Equal(loaded.HWO, wheel.HWO, 9);
                Assert.Equal(loaded.TWO, wheel.TWO, 9);
                Assert.Equal(saved.JTGT[0].FYGT, searched.JTGT[0].FYGT, 9);
                Assert.Equal(SafetyFactor(saved), SafetyFactor(searched), 6);
            }
            // At 92 mm, addendum factor 1: x2 = sum x 0.83646 (x1 0); d_f = d - 2 m_n (h_fP* - x) moves 2 m_n = 4.5419 mm a
            // unit of h_fP*, so 9.0837 mm from 1.25 to 3.25.
            var at92 = sets.Where(c => Math.Abs(c.JTGT[0].HDUT - 0.092) < 1e-9 && c.NTGT[1].QSFT.PPFT.ZYHT == 1).OrderBy(c => Dedendum(c.NTGT[1])).ToList();
            Assert.Equal(0.8365, at92[0].NTGT[1].JSFT.WNJT.JOXT.Value, 4);
            Assert.Equal(1.383, at92[0].JTGT[0].FYGT, 3);
            Assert.Equal(2 * 2 * design.UBO, at92[0].NTGT[1].TWO - at92[1].NTGT[1].TWO, 9);
        }

        [Fact]
        public void PowerDensitySearchStepsTheNormalModuleInMicrometres()
        {
            // The power density strategy steps the normal module by 20 from the design's: in micrometres, as the
            // safety factor searches report a module (it was read in metres, 20 m steps, and every candidate was invalid).
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            PEU optimiser = ((PFG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JFGT;
            ZDN strategy = XJU.Instance.FCV(NJU.BGM);
            foreach (HDN input in strategy.PropertiesList.Where(p => p.Name != "Normal Module"))
                input.OQB = 1;
            optimiser.DesignSpaceSearchStrategy = strategy;
            optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
            // The module's five values: the design's (2270.931 um) and four 20 um steps above it.
            PGN<PFG> module = Assert.Single(optimiser.InputSetters, s => s.Name == "Normal Module");
            Assert.Equal(new[] { 2270.931, 2290.931, 2310.931, 2330.931, 2350.931 }, module.WFUG().Select(m => Math.Round(m * 1e6, 3)));
            // Each candidate is set in the setters' order (helix 10 deg, module, pressure angle 17.5 deg), and each
            // setter keeps the set valid: the first four keep their module, the fifth's profile shift sum at 17.5 deg
            // (2.065) exceeds 2, so the pressure angle's repair (PWU.KEFT) moves its module into the valid range.
            var modules = optimiser.TURT.Cast<PWU>().Select(c => Math.Round(c.UBO * 1e6, 3)).ToList();
            Assert.Equal(new[] { 2270.931, 2290.931, 2310.931, 2330.931 }, modules.Take(4));
        }

        [Fact]
        public void DesignSpaceSearchChartsAreNamedAndRemoved()
        {
            // The search's charts (MJU, the first commit's ChartInfoBase) stand on the original design
            // once the search has run; a new chart takes the lowest free number after "Chart".
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            PEU optimiser = ((PFG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JFGT;
            optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
            optimiser.LYV.Action(null);
            MJU<PFG, CEU> first = Assert.Single(optimiser.GHM);
            optimiser.WYV.Perform();
            // Named only when read, the later chart first (each asked the other for its name, without end).
            Assert.Equal("Chart 1", optimiser.GHM[1].Name);
            Assert.Equal("Chart", first.Name);
            first.RemoveChart.Perform();
            Assert.Equal("Chart 1", Assert.Single(optimiser.GHM).Name);
        }

        [Fact]
        public void DesignSpaceSearchChartPlotsEachCandidatesVariables()
        {
            // The strategy's variables are paths from the design (GGL); the chart walks them from each
            // candidate's rating by their step labels (GPY, the design first), so its X axis and bars
            // hold one value a displayed candidate, the candidate design's own (they were empty).
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            PEU optimiser = ((PFG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JFGT;
            optimiser.VYV(CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
            optimiser.LYV.Action(null);
            MJU<PFG, CEU> chart = Assert.Single(optimiser.GHM);
            var candidates = optimiser.AllCandidateDesignsToDisplay;
            Assert.True(candidates.Count > 1);
            ATL variable = optimiser.DesignSpaceSearchStrategy.PropertiesList[0].NORT;
            chart.ChartPropertyX.VCRG(optimiser, out System.Collections.Generic.List<double> x, true, false);
            Assert.Equal(candidates.Select(c => Convert.ToDouble(variable.RPY(c.MBV.MFW, true).VIY)), x);
            Assert.NotEmpty(chart.Bars);
            Assert.All(chart.Bars, bar => { bar.ZJRT.VCRG(optimiser, out var values, true, false); Assert.Equal(candidates.Count, values.Count); });
            // An axis shows its title and unit (it printed its type name) and plots in that unit.
            Assert.Equal("Centre Distance (mm)", chart.ChartPropertyX.ToString());
            System.Collections.Generic.IEnumerable<double> Round(System.Collections.Generic.IEnumerable<double> values) => values.Select(a => Math.Round(a, 9));
            Assert.Equal(Round(x.Select(a => a * 1000)), Round(((WTL)chart.ChartPropertyX).Values));
            // A slider for each varied setter, keyed by the item its value is reached through (the mesh, each gear),
            // so the wheel's holds the wheel's values, not the pinion's (the setters' key was in no path's values:
            // no slider). The centre distance's: 90, 92, 94 mm, each candidate's own; then each gear's dedendum and
            // addendum factors (the targets by name).
            double Factor(CEU c, int gear, bool dedendum) => dedendum ? ((PWU)c.MBV.MFW).NTGT[gear].QSFT.PPFT.HBHT.Value : ((PWU)c.MBV.MFW).NTGT[gear].QSFT.PPFT.ZYHT;
            Assert.Equal(5, chart.InputSliders.Count);
            Assert.Equal(Round(x.Select(a => a * 1000)), Round(chart.InputSliders[0].RQRT));
            Assert.Equal(new[] { 90.0, 94.0 }, new[] { chart.InputSliders[0].KQRT.Range.Min, chart.InputSliders[0].KQRT.Range.Max });
            for (int k = 1; k < 5; k++)
                Assert.Equal(candidates.Select(c => Factor(c, (k - 1) % 2, k < 3)), chart.InputSliders[k].RQRT);
            // Moved to a candidate's values, the sliders select it.
            CEU wanted = candidates[candidates.Count / 2 + 13];
            chart.InputSliders[0].KQRT = new FCL<CALLEMEX.MathUtility.DoubleRange, double>(chart.InputSliders[0].KQRT.Range, ((PWU)wanted.MBV.MFW).JTGT[0].HDUT * 1000);
            for (int k = 1; k < 5; k++)
                chart.InputSliders[k].KQRT = new FCL<CALLEMEX.MathUtility.DoubleRange, double>(chart.InputSliders[k].KQRT.Range, Factor(wanted, (k - 1) % 2, k < 3));
            Assert.Same(wanted, optimiser.JMRT);
        }
    }
}
