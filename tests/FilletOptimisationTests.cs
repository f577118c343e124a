using System;
using System.Linq;
using Xunit;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX.Tests
{
    public class FilletOptimisationTests
    {
        [Fact]
        public void ExamplePinionsIsoObjectiveIsTheRootFactorsByHandAndItsReportIsWritten()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            // The example pinion is hobbed and finished by hobbing: both hobs are designed first.
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));
            using (var optimisation = new PRD(pinion) { WMET = FilletOptimisationMethods.ISO })
            {
                // At the start the objective is Y_F Y_S at the ISO section of the hobbed pinion (ISO 6336-3, load at
                // alpha_Fen): Y_F = 6 (h_Fe / m_n) cos(alpha_Fen) / ((s_Fn / m_n)^2 cos(alpha_n)),
                // Y_S = (1.2 + 0.13 L) q_s^(1 / (1.21 + 2.3 / L)), L = s_Fn / h_Fe, q_s = s_Fn / (2 rho_F), and 1e6 per
                // metre that the finish hob's tip clears the fillet by less than 5 um, the least SAP clears the form
                // radius by less than 125 um or the root diameter passes the design's (254.97 here: the thickest finish
                // flank meets the thinnest rough flank's protuberance undercut above the least SAP radius).
                GZD section = pinion.WJET.JKQT;
                double load = optimisation.IMUT, m = 0.0022709308609519764, s = section.BTQT, h = section.MGQT(load), rho = section.ZTQT;
                double yF = 6 * h / m * Math.Cos(load) / (s / m * s / m * Math.Cos(20 * Math.PI / 180));
                double l = s / h, yS = (1.2 + 0.13 * l) * Math.Pow(s / (2 * rho), 1 / (1.21 + 2.3 / l));
                var objective = (double)optimisation.YMET(out bool valid, out string message);
                Assert.True(valid, message);
                double penalty = 1e6 * (Math.Max(0, 5e-6 - pinion.ZJET.DKQT.AJQT) + Math.Max(0, 125e-6 - pinion.ZJET.ZRQT)
                    + Math.Max(0, pinion.WJET.MKQT.OUQT - pinion.BNL.TWO));
                Assert.Equal(yF * yS + penalty, objective, 9);
                // The load at the outer point of single contact of the virtual gear (z_n 40.609, x -0.0121 of the finished
                // Average s_n, eps_alpha_n = 1.48669 / cos^2(beta_b) = 1.76507): d_en 92.6557 mm, alpha_Fen = tan(alpha_en)
                // - inv(alpha_n) - (pi/2 + 2 x tan(alpha_n)) / z_n = 0.325017 rad (0.368088 and Y_F Y_S 3.2237, eps_alpha_n taken
                // as eps_alpha: the mesh's base helix angle read 0).
                Assert.Equal(0.325017, load, 6);
                Assert.Equal(2.7069, yF * yS, 4);
                Assert.Equal(254.97, penalty, 2);

                // The optimisation runs and its report tables take their rows in place (the row index of the
                // improvement cell was past the table's rows): the section's Y_S, Y_F, s_Fn, h_Fe and rho_F.
                Assert.True(optimisation.OMET(MastaAPIUtility.TaskProgress.NullTaskProgress));
                Assert.False(double.IsNaN(optimisation.ZMET));
                string report = optimisation.CGHT.JCPT;
                Assert.Contains("ISO 6336 Critical Section", report);
                Assert.Contains("rowspan=\"2\"", report);
                Assert.DoesNotContain("NaN", report);
                // The drawing's original ISO critical section is the report's original one, s_Fn / 2 off the tooth's centre line (it
                // was the optimised cutter's, 2.54852 mm off, inside the original root circle).
                var drawn = (BYM)((TBM)optimisation.CreateDrawable("Virtual Section", "Original ISO Critical Section").Children[0].Content).Elements[0];
                Assert.Equal(4.83300, 2e3 * drawn.Centre.QOA, 5);
            }
        }

        [Fact]
        public void UnfinishedProtuberanceHobbedSpurPinionsSapPenaltyReadsItsUndercutFormDiameter()
        {
            // An unfinished gear's objective takes the least SAP to form radius clearance from the rough simulation's
            // smallest active profile. The SAP by hand: the wheel's tip (63 mm) meets the line of action 28.1091 mm
            // from its base circle, a sin(alpha) = 30.7818 mm, r_SAP = sqrt(28.1908^2 + 2.6727^2) = 28.3172 mm. The
            // 40 um protuberance undercuts the involute up to d_Ff 57.1211 mm (the hob's edge rolled on the pinion's
            // 30 mm pitch circle, 1 um steps), so the clearance is -243.3 um and the penalty 1e6 (125 + 243.3) um.
            JKD pinion = CutFormTests.SpurPair().SQFT.NTGT[0];
            pinion.LYHT = CylindricalMftFinishingMethods.None;
            Assert.True(pinion.JQET(true));
            var hob = (VYD)pinion.DJET;
            hob.NPV = true;
            hob.OPV = 40e-6;
            using (var optimisation = new PRD(pinion) { WMET = FilletOptimisationMethods.ISO })
            {
                var objective = (double)optimisation.YMET(out bool valid, out string message);
                Assert.True(valid, message);
                RSD active = pinion.WJET.EKQT;
                Assert.Equal(0.0566344, active.EUQT.IQQT, 7);
                Assert.Equal(0.0571211, active.QWO, 7);
                GZD section = pinion.WJET.JKQT;
                double load = optimisation.IMUT, sap = 1e6 * (125e-6 - (active.EUQT.IQQT - active.QWO) / 2);
                Assert.Equal(368.3, sap, 1);
                Assert.Equal(section.QGQT(load) * section.RGQT(load) + sap + 1e6 * Math.Max(0, pinion.WJET.MKQT.OUQT - pinion.BNL.TWO), objective, 9);
            }
        }

        [Fact]
        public void SplineHobsMaximumBladeControlDistanceKeepsItsEdgeAboveTheTipLine()
        {
            // The optimisation starts from the rough hob's spline edge (GNV) and bounds its blade control distance by
            // GWJT, where the spline's curvature vector at the tip end turns horizontal: past it the edge sags below
            // the tip line and folds into a corner. GWJT searched the tangent there, horizontal whatever the distance,
            // so it read the middle of its range (15 mm for m 3) and the spur pinion's optimised rho_F was 1.2e-10 mm.
            JKD pinion = ((PWU)DCU.CreateObject(Iso6336RatingTests.Example())).SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            var hob = (VYD)pinion.DJET;
            hob.GNV();
            IBD edge = hob.VVJT;
            Func<double, double> lowest = d => { CSM s = edge.KWJT(hob.MIJT, d); return Enumerable.Range(0, 101).Min(i => s.VQ(i / 100.0).ROA) - s.VQ(0).ROA; };
            Assert.Equal(0, edge.KWJT(hob.MIJT, edge.GWJT).YQ(0).ROA, 9);
            Assert.True(lowest(edge.GWJT) > -1e-12);
            Assert.True(lowest(1.5 * edge.GWJT) < -1e-6);
        }

        [Fact]
        public void AShapedAnnulussOptimisationStartsFromACopyOfItsShaperAndItsRootFactorsByHand()
        {
            // The optimisation works on a copy of the rough shaper, which took only the cutter base's fields: a default shaper
            // (addendum factor 1.25, s_n 0), whose virtual spur shaper's addendum factor came out -1.27, so it refused ('Nominal
            // addendum factor for shaper must not be less than zero.'); the train's shaped sun alike. The copy's spline edge, fitted
            // to the 40 um protuberance, read 0 at the nearly pointed 23-tooth shaper's far end of the fit and took a jump for a root.
            JKD annulus = ShapingTests.Annulus(CylindricalMftFinishingMethods.Shaping);
            var copy = new YYD((YYD)annulus.DJET);
            Assert.Equal(((YYD)annulus.DJET).EPJT, copy.EPJT, 12);
            copy.GNV();
            Assert.Equal(40e-6, copy.KPJT, 9);
            using (var optimisation = new PRD(annulus) { WMET = FilletOptimisationMethods.ISO })
            {
                // At the start: the load at the outer point of single contact, r_en = sqrt(102.1349^2 + (38.7254 + 9.5781 x 0.48974)^2)
                // = 110.9797 mm, alpha_Fen = 0.425088 - inv(alpha_n) + (pi/2 + 2 x tan(alpha_n)) / 67 = 0.418894 rad; Y_F Y_S 2.61375
                // and its penalties.
                Assert.Equal(0.418894, optimisation.IMUT, 6);
                var objective = (double)optimisation.YMET(out bool valid, out string message);
                Assert.True(valid, message);
                Assert.Equal(68.0425, objective, 4);
            }
        }

        [Fact]
        public void AHelicalShapersSplineEdgeHoldsItsProtuberanceInTheNormalSectionAsItsVirtualSpurShaperDoes()
        {
            // The example pinion (25 deg left hand) roughed by its 30-tooth shaper with a 40 um protuberance. The optimisation turns
            // the shaper's edge into a Catmull-Rom spline in the normal section, its tip control distance fitted to the protuberance.
            // The tip thickness is normal: the blade's transverse arc across the tip, 2 r_a (pi/2 - angle of the blade's tip point)
            // = 1.22869 mm, times cos(beta_a), tan(beta_a) = (d_a0 / d_0) tan(25 deg) = (80.848 / 75.171) tan(25 deg): 1.09830 mm
            // (it took the transverse arc, and a left-hand shaper's tip point was wound along a right-hand helix: the edge projected
            // 0.39 to 0.65 mm, no fit).
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));
            var shaper = (YYD)pinion.DJET;
            shaper.GNV();
            Assert.Equal(1.09830e-3, shaper.UUJT, 8);
            Assert.Equal(40e-6, shaper.KPJT, 9);
            Assert.False(shaper.Status.EHGT, shaper.Status.ToString());
            // The virtual spur shaper (39.3 teeth) that cuts the ISO virtual gears: its tip 11 um thinner than the helical normal
            // section's, its tip control distance is fitted on its own blade (it was taken over: 43.6 um, 'Shaper has not produced
            // the desired protuberance').
            var spur = (YYD)shaper.DOV();
            Assert.Equal(40e-6, spur.KPJT, 9);
            Assert.False(spur.Status.EHGT, spur.Status.ToString());
            // The optimiser varies the tip thickness up to the whole tip, the blade's normal chord across it, 10.6 nm under its arc (it
            // stopped at half: the start was cut to half and, its tip control distance not fitted, failed, so the first trial that
            // passed was taken as better than the start).
            Assert.Equal(shaper.UUJT, shaper.TNV[2].WT.Max, 7);
            shaper.UUJT = 1e-3;
            Assert.Equal(40e-6, shaper.KPJT, 9);
            // The rough gear is cut by the spline edge mapped to the transverse section (it was taken unmapped: 'Unable to calculate
            // gear shape').
            pinion.LTV();
            HAL rough = ((RSD)pinion.WJET.DKQT).CalculationStatus;
            Assert.False(rough.EHGT, rough.ToString());
        }
    }
}
