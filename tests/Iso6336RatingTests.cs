using System;
using System.IO;
using System.Linq;
using Xunit;

// The designs share the program's material databases, which one design at a time fills.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALLEMEX.Tests
{
    public class Iso6336RatingTests
    {
        internal static string Example()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "examples", "cylindrical-gear-pair.xml")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "examples", "cylindrical-gear-pair.xml");
        }

        [Fact]
        public void ExamplePairNominalContactStressFollowsIso6336Part2()
        {
            var design = (PWU)DCU.CreateObject(Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            // Pinion 100 N m at 1000 rpm, ISO 6336:2006.
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;

            // 31 / 41 teeth, 20 deg, 25 deg helix, 20 mm face, a = 90 mm, pinion unshifted; steel on steel.
            double mn = design.UBO, sumX = mesh.MFFT, beta = 25 * Math.PI / 180, alphaN = 20 * Math.PI / 180, a = 0.09, b = 0.02;
            double alphaT = Math.Atan(Math.Tan(alphaN) / Math.Cos(beta)), betaB = Math.Atan(Math.Tan(beta) * Math.Cos(alphaT));
            double d1 = 31 * mn / Math.Cos(beta), d2 = 41 * mn / Math.Cos(beta);
            double alphaWt = Math.Acos((d1 + d2) / 2 * Math.Cos(alphaT) / a);
            double ra1 = d1 / 2 + mn, ra2 = d2 / 2 + mn * (1 + sumX), rb1 = d1 / 2 * Math.Cos(alphaT), rb2 = d2 / 2 * Math.Cos(alphaT);
            double epsilonAlpha = (Math.Sqrt(ra1 * ra1 - rb1 * rb1) + Math.Sqrt(ra2 * ra2 - rb2 * rb2) - a * Math.Sin(alphaWt))
                / (Math.PI * mn * Math.Cos(alphaT) / Math.Cos(beta));
            double zH = Math.Sqrt(2 * Math.Cos(betaB) * Math.Cos(alphaWt) / (Math.Pow(Math.Cos(alphaT), 2) * Math.Sin(alphaWt)));
            double zE = Math.Sqrt(206e9 / (2 * Math.PI * (1 - 0.3 * 0.3)));
            double ft = 2 * 100 / d1, u = 41.0 / 31.0;
            double sigmaH0 = zH * zE * Math.Sqrt(1 / epsilonAlpha) / Math.Sqrt(Math.Cos(beta)) * Math.Sqrt(ft / (d1 * b) * (u + 1) / u);

            Assert.Equal(ft, rating.KDUT, 6);
            Assert.Equal(epsilonAlpha, rating.FYGT, 9);
            Assert.Equal(zH, rating.MNGT, 9);
            Assert.Equal(sigmaH0 / 1e6, rating.OJMT / 1e6, 6);

            // ISO 6336-2: sigma_H = Z_B sigma_H0 sqrt(K_A K_V K_Hbeta K_Halpha) (Z_B = 1 at eps_beta >= 1)
            // and S_H = sigma_HG / sigma_H; the gear takes its flank's and the set the smallest.
            var pinion = (OBG)rating.ZKGT;
            double sigmaH = sigmaH0 * Math.Sqrt(rating.VXTT * rating.PUV * rating.DRV * rating.MRV);
            Assert.Equal(sigmaH / 1e6, pinion.ContactStress / 1e6, 6);
            Assert.Equal(pinion.IJV / sigmaH, pinion.ContactSafetyFactor, 9);
        }

        [Fact]
        public void ExamplePairsDynamicFactorTakesTheLargerProfileFormDeviationOfItsGears()
        {
            // The pinion's profile at grade 9, the wheel's at 7: the pinion's form deviation is the larger.
            string path = Path.GetTempFileName();
            try
            {
                string text = File.ReadAllText(Example());
                int at = text.IndexOf("ProfileISOQualityGrade=\"7\"");
                File.WriteAllText(path, text.Substring(0, at) + "ProfileISOQualityGrade=\"9\"" + text.Substring(at + 26));
                var design = (PWU)DCU.CreateObject(path);
                KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
                Assert.True(rating.ZKGT.AHMT > rating.SKGT.AHMT);
                // ISO 6336-1: B_f = c' (f_falpha - y_f) / (K_A F_t / b), f_falpha the larger of pinion and wheel (it took the wheel's).
                Assert.Equal(rating.HUDT * (rating.ZKGT.AHMT - rating.RSUT) / (rating.VXTT * rating.KDUT / 0.02), rating.YTMT, 9);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SpurWheelRootFormDiameterIsWhereItsRackFilletEnds()
        {
            // The example made a spur pair 20/57, m 3 mm, a 116 mm, thickness fits f/26; the pinion unshifted, so the
            // wheel takes x = (inv a_w - inv 20 deg) 77 / (2 tan 20 deg) = 0.16935 (cos a_w = 115.5 cos 20 deg / 116).
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, File.ReadAllText(Example()).Replace("NormalModule=\"0.0022709308609519764\"", "NormalModule=\"0.003\"")
                    .Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"0\"").Replace("NumberOfTeeth=\"31\"", "NumberOfTeeth=\"20\"")
                    .Replace("NumberOfTeeth=\"41\"", "NumberOfTeeth=\"57\"").Replace("CentreDistance=\"0.09\"", "CentreDistance=\"0.116\"")
                    .Replace("ToothThicknessReductionAllowance=\"h\" ToothThicknessTolerance=\"_25\"", "ToothThicknessReductionAllowance=\"f\" ToothThicknessTolerance=\"_26\""));
                var wheel = (DZU)((PWU)DCU.CreateObject(path)).NTGT[1];
                // The rack's edge (rho = 0.3 m, dedendum 1.25 m) ends its fillet at the involute where
                // r_Ff^2 = r_b^2 + (r sin a - (h_fP - x m - rho (1 - sin a)) / sin a)^2.
                double x = 0.169349, r = 85.5, alpha = 20 * Math.PI / 180, rb = r * Math.Cos(alpha);
                double rise = r * Math.Sin(alpha) - (3.75 - 3 * x - 0.9 * (1 - Math.Sin(alpha))) / Math.Sin(alpha);
                Assert.Equal(2 * Math.Sqrt(rb * rb + rise * rise), wheel.QWO * 1000, 3);
                // The ball for the dimension over balls is sized from the form diameters.
                Assert.InRange(wheel.JSFT.QVB.Value, 0.001, 0.01);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MicropittingRatesAgainstTestGearsWhoseWheelTakesTheGivenProfileShift()
        {
            // The ISO/TR 15144-1 test gears as KBG builds them: z 16/24, m 4.5 mm, 20 deg, a = 91.5 mm. The wheel is given
            // x2 = 0.1716, so the pinion's follows from the centre distance: cos a_w = 90 cos 20 deg / 91.5,
            // x1 + x2 = (inv a_w - inv 20 deg) 40 / (2 tan 20 deg) = 0.35318, x1 = 0.18158.
            using (var set = new PWU())
            {
                var pinion = set.CreateGear(16, new LDM());
                var wheel = set.CreateGear(24, new LDM());
                new QYU(pinion, wheel, 0.0915, -1, -1);
                set.UBO = 0.0045;
                set.MBO = 0;
                set.JBO = 20 * Math.PI / 180;
                wheel.JSFT.WNJT.JOXT = new CALLEMEX.Utility.Property.Overridable<double>(0.1716, true, null, null);
                Assert.Equal(0.18158, pinion.JSFT.WNJT.JOXT.Value, 5);
            }
            // The example pair's micropitting then rates against them (its default oil: load stage 9): S_lambda is finite.
            var design = (PWU)DCU.CreateObject(Example());
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
            Assert.InRange(rating.YUMT, 0.1, 100);
        }

        [Fact]
        public void MicropittingOfAnOilThatPassedTheLastTestStageIsRated()
        {
            // The GF-C/8.3/90 test runs load stages 5 to 10: an oil that passed them all (entered as stage 11) rates
            // against the test gears' contact stress at stage 10, as Figure A.1 of ISO/TR 15144-1 reads its edge.
            var design = (PWU)DCU.CreateObject(Example());
            design.CDGT.YUB = new BAP(design.YUB) { QCDG = 11 };
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
            Assert.InRange(rating.YUMT, 0.1, 100);
        }

        [Fact]
        public void ExamplePairDin3990AndAgma2101TakeTheirOwnFactors()
        {
            var methods = RatingSettings.Instance.RatingMethod;
            try
            {
                var design = (PWU)DCU.CreateObject(Example());
                var iso = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
                RatingSettings.Instance.RatingMethod = CALLEMEX.Materials.CylindricalGearRatingMethods.DIN3990;
                var din = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
                // DIN 3990 takes Z_beta = sqrt(cos beta) where ISO 6336:2006 takes 1 / sqrt(cos beta).
                Assert.Equal(iso.OJMT * Math.Cos(25 * Math.PI / 180) / 1e6, din.OJMT / 1e6, 6);

                RatingSettings.Instance.RatingMethod = CALLEMEX.Materials.CylindricalGearRatingMethods.AGMA2101;
                CWG agma = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).AGMARatingLib;
                // AGMA 2101: W_t = 2 T / d_w1 with d_w1 = 2 a / (u + 1), and
                // sigma_c = Z_E sqrt(W_t K_o K_v K_s K_H Z_R / (d_w1 b I)) with K_o = K_s = Z_R = 1.
                double dw1 = 2 * 0.09 / (41.0 / 31.0 + 1), wt = 2 * 100 / dw1;
                double zE = Math.Sqrt(206e9 / (2 * Math.PI * (1 - 0.3 * 0.3)));
                Assert.Equal(wt, agma.CDUT, 6);
                Assert.Equal(zE * Math.Sqrt(wt * agma.PUV * agma.ZUTT / (dw1 * 0.02 * agma.VYGT)) / 1e6, agma.ZKGT.ContactStress / 1e6, 6);
            }
            finally
            {
                RatingSettings.Instance.RatingMethod = methods;
            }
        }

        [Fact]
        public void ExamplePairInPlasticTakesTheVdi2736RootStress()
        {
            var methods = PLG.LYY.MJUT;
            try
            {
                var design = (PWU)DCU.CreateObject(Example());
                var mesh = (QYU)design.OrderedMeshes.First();
                mesh.ITGT.OHUT = MetalPlasticType.Plastic;
                mesh.PTGT.OHUT = MetalPlasticType.Plastic;
                PLG.LYY.MJUT = CALLEMEX.Materials.CylindricalGearRatingMethods.Plastic;
                var rating = (CALLEMEX.Gears.RatingVDI2736.PlasticVDI2736GearMeshSingleFlankRating)
                    ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 10, 1e7)).JTGT[0]).ISORatingForCurrentScuffingFlank;
                var pinion = (CALLEMEX.Gears.RatingVDI2736.PlasticVDI2736GearSingleFlankRating)rating.ZKGT;
                // VDI 2736-2: sigma_F = F_t / (b m_n) Y_Fa Y_Sa Y_eps Y_beta K_F with Y_eps = 0.25 + 0.75 / eps_alpha and
                // Y_beta = 1 - eps_beta beta / 120 deg (eps_beta >= 1 counts as 1), K_F = 1; F_t = 2 T1 / d1.
                double ft = 2 * 10 / (31 * design.UBO / Math.Cos(25 * Math.PI / 180));
                Assert.Equal(ft, rating.KDUT, 9);
                Assert.Equal(ft / (0.02 * design.UBO) * pinion.FormFactor * pinion.StressCorrectionFactor * (0.25 + 0.75 / rating.FYGT) * (1 - 25.0 / 120) / 1e6,
                    pinion.ToothRootStress / 1e6, 6);
            }
            finally
            {
                PLG.LYY.MJUT = methods;
            }
        }

        [Fact]
        public void ExamplePairIntegralScuffingTemperatureFromTheDefaultOilsLoadStage()
        {
            var design = (PWU)DCU.CreateObject(Example());
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
            // The default oil: mineral (X_L = 1), ISO VG 100, FZG load stage 12. ISO/TR 13989-2:
            // T_1T = 3.726 S^2, theta_intS = 80 + 0.23 T_1T X_L + 1.5 X_WrelT 0.2 T_1T (100 / nu_40)^0.02 X_L.
            double t1t = 3.726 * 12 * 12;
            Assert.Equal(80 + 0.23 * t1t + 1.5 * rating.IUMT * 0.2 * t1t, rating.ZRV, 6);
            Assert.False(double.IsNaN(rating.UQUT));
            Assert.Equal(rating.ZRV / rating.AUMT, rating.UQUT, 9);
        }

        [Fact]
        public void ExamplePinionsLangResidualStressIsIgnoredBelowTheEffectiveCaseDepthWhereSoSet()
        {
            var design = (PWU)DCU.CreateObject(Example());
            ETM caseHardening = ((DZU)design.NTGT[0]).UZFT.BKXT;
            // Carburized, Lang's hardness profile and residual stress: sigma_RS = -1.25 (HV - HV_core) MPa up to 300 HV above the core.
            caseHardening.NFXT = CALLEMEX.Gears.GearDesigns.Cylindrical.ResidualStressCalculationMethod.Lang;
            caseHardening.PFXT = CALLEMEX.Gears.GearDesigns.Cylindrical.HardnessProfileCalculationMethod.Lang;
            double hardness = caseHardening.AXXT.OT(1.1) - caseHardening.MXXT.Hardness;
            Assert.InRange(hardness, 1, 300);
            // Below the effective case depth (depth ratio 1.1) none while ignored there (the default), else Lang's; it was the reverse.
            Assert.True(caseHardening.TXXT);
            Assert.Equal(0, caseHardening.JXXT(1.1));
            caseHardening.TXXT = false;
            Assert.Equal(-1.25 * hardness, caseHardening.JXXT(1.1) / 1e6, 9);
        }

        [Fact]
        public void ExamplePairMeanStressRatioIsThatOfItsCaseHardenedSteel()
        {
            var design = (PWU)DCU.CreateObject(Example());
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0]).ISORatingResults;
            var pinion = (OBG)rating.ZKGT;
            // ISO 6336-3:2006 Annex B, Table B.1, case hardened steel, not shot peened:
            // M = 0.8 - 0.15 Y_S (reference), 0.7 (static).
            Assert.Equal(0.8 - 0.15 * pinion.NPGT, pinion.FSUT.QT, 9);
            Assert.Equal(0.7, pinion.FSUT.JT, 9);
        }

        [Fact]
        public void ExamplePairMeshEfficiencyFromItsToothLossFactor()
        {
            var design = (PWU)DCU.CreateObject(Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            var results = (VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7)).JTGT[0];

            double mn = design.UBO, beta = 25 * Math.PI / 180, alphaN = 20 * Math.PI / 180, a = 0.09, u = 41.0 / 31.0;
            double alphaT = Math.Atan(Math.Tan(alphaN) / Math.Cos(beta)), betaB = Math.Atan(Math.Tan(beta) * Math.Cos(alphaT));
            double d1 = 31 * mn / Math.Cos(beta), d2 = 41 * mn / Math.Cos(beta);
            double alphaWt = Math.Acos((d1 + d2) / 2 * Math.Cos(alphaT) / a);
            double ra1 = d1 / 2 + mn, ra2 = d2 / 2 + mn * (1 + mesh.MFFT), rb1 = d1 / 2 * Math.Cos(alphaT), rb2 = d2 / 2 * Math.Cos(alphaT);
            double rw1 = a / (u + 1), rw2 = a * u / (u + 1), pbt = Math.PI * mn * Math.Cos(alphaT) / Math.Cos(beta);
            double eps1 = (Math.Sqrt(ra1 * ra1 - rb1 * rb1) - rw1 * Math.Sin(alphaWt)) / pbt;
            double eps2 = (Math.Sqrt(ra2 * ra2 - rb2 * rb2) - rw2 * Math.Sin(alphaWt)) / pbt;
            // ISO/TR 14179-2: H_v = pi (u + 1) / (z1 u cos beta_b) (1 - eps_alpha + eps_1^2 + eps_2^2), mesh efficiency 1 - f_m H_v.
            double hv = Math.PI * (u + 1) / (31 * u * Math.Cos(betaB)) * (1 - eps1 - eps2 + eps1 * eps1 + eps2 * eps2);
            Assert.Equal(hv, results.MtoothLossFactor, 9);
            Assert.Equal(1 - results.FrictionCoefficient * hv, results.NDV, 9);
            Assert.Equal(1 - 0.05 * hv, mesh.YGL(default, 0.05, default), 9);
            // Benedict and Kelley, f = 0.0127 C_R log10(3.17e8 W / (mu v_s v_r^2)) in lbf/in, cP and in/s, averaged over
            // the active line of action (F_bn 3023.3 N over 20 mm, Ra 0.55 um: C_R 1.7639; mu 19.529 cP, the oil at the bulk
            // temperature 74.7 C that the flash temperature at the calculated friction gives): 0.10857 (was 0.3102; at the
            // flash temperature of mu_m 0.5, 104.8 C and 5.317 cP: 0.12122 = 0.10857 + 0.0127 C_R log10(19.529 / 5.317)).
            Assert.Equal(0.10857, results.FrictionCoefficient, 4);

            // ISO/TR 14179-1 eq. 16 to 18: M = 2 cos alpha_w (H_s + H_t) / (H_s^2 + H_t^2).
            double hs = (u + 1) * (Math.Sqrt(Math.Pow(ra2 / rw2, 2) - Math.Pow(Math.Cos(alphaWt), 2)) - Math.Sin(alphaWt));
            double ht = (u + 1) / u * (Math.Sqrt(Math.Pow(ra1 / rw1, 2) - Math.Pow(Math.Cos(alphaWt), 2)) - Math.Sin(alphaWt));
            Assert.Equal(2 * Math.Cos(alphaWt) * (hs + ht) / (hs * hs + ht * ht), results.MechanicalAdvantage, 9);
        }

        [Fact]
        public void ExamplePairDutyCycleDamageAndReliabilityFollowTheFlankCurveAndSafetyFactor()
        {
            var design = (PWU)DCU.CreateObject(Example());
            // 300 N m for 1e6 cycles wears the pinion's flank; 100 N m for 1e7 stays under its endurance limit.
            var cases = new[] { 300.0, 100.0 }.Select((t, i) => design.CreateAnalysisResult(1000 * Math.PI / 30, t, i == 0 ? 1e6 : 1e7)).ToList();
            UXG dutyCycle = design.EHL("Duty Cycle");
            cases.ForEach(dutyCycle.CXGT);
            var pinion = (OBG)((VLG)((YLG)cases[0]).JTGT[0]).ISORatingResults.ZKGT;

            // ISO 6336-2 curve of the pinion (case hardened, 1500 MPa): Z_NT 1.6 up to 1e5, 1 at N_C = 5e7, 0.85 at 1e10,
            // log-log between; the static points take Z_L Z_V Z_R = 1, the others their reference values (Z_W = Z_X = 1).
            double reference = pinion.GHMT * pinion.EHMT * pinion.UHMT, sigmaC = 1500e6 * reference, sigmaL = 0.85 * sigmaC;
            double sigmaH = pinion.ContactStress;
            Assert.InRange(sigmaH, sigmaL, sigmaC);
            double cyclesToFailure = 5e7 * Math.Pow(1e10 / 5e7, Math.Log(sigmaH / sigmaC) / Math.Log(sigmaL / sigmaC));
            Assert.Equal(1e6 / cyclesToFailure, dutyCycle.Gears[0].QDV, 9);

            // Reliability of the typical application: 1 - 0.01 S_H^-11.28413 at the lowest contact safety factor.
            Assert.Equal(1 - 0.01 * Math.Pow(pinion.ContactSafetyFactor, -11.28413), dutyCycle.Gears[0].DKGT, 9);

            // ISO 6336-6, Miner: the duty cycle is repeated until its damage reaches 1, so it lasts its 1.1e7 cycles and its
            // 6e4 s + 6e5 s (1e6 and 1e7 cycles at 1000 rpm) over its damage (they were the static life, infinite).
            Assert.Equal(1, dutyCycle.Gears[0].KDV / (1.1e7 * cyclesToFailure / 1e6), 9);
            Assert.Equal(1, dutyCycle.Gears[0].XDV / (6.6e5 * cyclesToFailure / 1e6), 9);
        }

        [Fact]
        public void ExamplePairFlashTemperatureTakesTheCalculatedFrictionInPlaceOfTheVariable()
        {
            // The example names the 'Variable' friction method with the estimated bulk temperature, which does not offer it.
            var design = (PWU)DCU.CreateObject(Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            KBG rating = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 200, 1e7)).JTGT[0]).ISORatingResults;

            // ISO/TS 6336-20: mu_m = 0.06 (w_Bt / (v_SigmaC rho_redC))^0.2 X_L X_R (N/mm, m/s, mm), v_SigmaC = 2 v_t sin a_wt at
            // d_w1 = 2 a / (u + 1), rho_redC = u / (1 + u)^2 a sin a_wt; it took the user's constant, 0.5.
            double u = 41.0 / 31.0, a = 0.09, alphaT = Math.Atan(Math.Tan(20 * Math.PI / 180) / Math.Cos(25 * Math.PI / 180));
            double alphaWt = Math.Acos((31 + 41) * design.UBO / Math.Cos(25 * Math.PI / 180) / 2 * Math.Cos(alphaT) / a);
            double vSum = 2 * 1000 * Math.PI / 30 * a / (u + 1) * Math.Sin(alphaWt), rho = u / ((1 + u) * (1 + u)) * a * Math.Sin(alphaWt);
            double mu = 0.06 * Math.Pow(rating.LRV / 1000 / (vSum * rho * 1000), 0.2) * rating.GUMT * rating.OKV;
            Assert.Equal(CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.CalculatedConstant, rating.RDUT);
            Assert.Equal(mu, rating.YDUT, 9);

            // The method is kept, and so is the program's list of methods: without the estimated temperature it is offered.
            Assert.Contains(CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable, PLG.LYY.AJUT);
            design.QMUT.IVXT = false;
            Assert.Equal(CALLEMEX.Gears.GearDesigns.Cylindrical.ScuffingCoefficientOfFrictionMethods.Variable, design.QMUT.RDUT);
        }

        [Fact]
        public void ExamplePairAgmaSpecificFilmThicknessAtItsFilterCutoff()
        {
            var design = (PWU)DCU.CreateObject(Example());
            CWG agma = ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 200, 1e7)).JTGT[0]).AGMARatingLib;
            // AGMA 925-A03: lambda = h / (sigma sqrt(2 b_H / L_x)), the roughness measured at L_x = 0.8 mm taken at the contact
            // band 2 b_H; smallest where the film is thinnest, at the lowest point of single contact (it was 0: L_x was 0).
            double lowest = agma.RUUT(EVG.DT);
            Assert.Equal(agma.TAB, agma.USDT(lowest), 12);
            Assert.Equal(agma.TAB / (agma.YVUT * Math.Sqrt(2 * agma.TLUT(lowest) / 0.0008)), agma.MLUT, 9);
            Assert.InRange(agma.MLUT, 0.1, 10);
        }

        [Fact]
        public void ExamplePairDutyCycleNamesItsLoadCaseOfLowestStaticContactSafety()
        {
            var design = (PWU)DCU.CreateObject(Example());
            var cases = new[] { 100.0, 200.0, 50.0 }.Select(t => design.CreateAnalysisResult(1000 * Math.PI / 30, t, 1e7)).ToList();
            UXG dutyCycle = design.EHL("Duty Cycle");
            cases.ForEach(dutyCycle.CXGT);
            // Static contact safety falls as the torque rises: the 200 N m case has the lowest.
            Assert.Equal(cases[1].DDGT.GTO.Name, dutyCycle.Gears[0].XKGT.Name);
            Assert.NotEqual(cases[0].DDGT.GTO.Name, cases[1].DDGT.GTO.Name);
        }

        [Fact]
        public void PocketingLossViscosityFactorIsItsRangesSlopeTimesTheViscosityPlusItsIntercept()
        {
            CylindricalPocketingPowerLoss coefficients = new PocketingPowerLossCoefficientData().DefaultItem;
            ViewGenerationSpecification within = coefficients.SpecificationsForTheEffectOfOilKinematicViscosity[1];
            within.Slope = 2e4;
            within.YIntercept = 0.5;
            // 10 mm^2/s lies within the bounds (0 to 50 mm^2/s): 2e4 s/m^2 x 1e-5 m^2/s + 0.5, as the face width and helix
            // angle lines take theirs (it took 0.5 x 1e-5 + 2e4).
            Assert.Equal(0.7, coefficients.FactorForOilKinematicViscosity(1e-5), 12);
        }
    }
}
