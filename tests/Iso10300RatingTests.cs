using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class Iso10300RatingTests
    {
        [Fact]
        public void NewStraightBevelSetIsRatedToIso10300MethodB1()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                DCU design = StartDesignRatingTests.NewDesign("StraightBevelGearSetDesign");
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
#pragma warning disable 618
                var material = new RZG();
#pragma warning restore 618
                foreach (var gear in design.Gears)
                    gear.SDV = material;
                var setRating = design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
                IPG rating = ((ZAG)setRating.JTGT[0]).BYDT;
                var pinion = (UNG)rating.ZKGT;

                // 10 / 16 teeth, outer module 12 mm, face 20 mm at 90 deg: d_m1 = d_e1 - b sin(delta1) with
                // tan(delta1) = 10 / 16, F_mt = 2 T1 / d_m1 (ISO 10300-1); sigma_H = sigma_H0 sqrt(K_A K_V K_Hbeta
                // K_Halpha) (ISO 10300-2) and sigma_F = sigma_F0 K_A K_V K_Fbeta K_Falpha (ISO 10300-3), K_A = 1.
                double dm1 = 10 * 0.012 - 0.02 * Math.Sin(Math.Atan(10.0 / 16.0));
                Assert.Equal(2 * 100 / dm1, pinion.ACDT, 6);
                // The new mesh's load distribution method is the table's (from misalignment is offered only under
                // AGMA): K_Hbeta = 1.5 K_Hbeta-be with K_Hbeta-be = 1, the contact pattern checked under full load.
                Assert.Equal(1.5, rating.GMDT, 12);
                Assert.Equal(rating.FJDT * Math.Sqrt(rating.PUV * rating.GMDT * rating.FMDT) / 1e6, rating.KJDT / 1e6, 6);
                Assert.Equal(pinion.DVDT * rating.PUV * rating.UMDT * rating.XMDT / 1e6, pinion.GVDT / 1e6, 6);
                // The contact stress the gear ratings ask under Contact is sigma_H (it was the root stress).
                Assert.Equal(rating.KJDT, pinion.LGV(CALLEMEX.Materials.FailureModes.Contact), 6);
                // sigma_FP = sigma_Flim Y_ST Y_NT Y_deltarelT Y_RrelT Y_X and S_F = sigma_FP / sigma_F.
                Assert.Equal(pinion.CPGT * pinion.CFDT * pinion.EWDT * pinion.SLDT * pinion.JFDT / 1e6, pinion.UVDT / 1e6, 6);
                Assert.Equal(pinion.UVDT / pinion.GVDT, pinion.UKGT, 9);
                // The set's contact safety factor is its gears' smallest, each rated on its loaded flank.
                Assert.Equal(Math.Min(pinion.MKGT, ((UNG)rating.SKGT).MKGT), setRating.MKGT, 9);
                // Its reliability at a safety factor is the rating's curve (YGV/BGV are the required safety factor and the
                // reliability, GetRequiredSafetyFactor and GetReliability): 1 - 0.01 S^-11.81235 in bending (it was NaN).
                Assert.Equal(1 - 0.01 * Math.Pow(1.2, -11.81235), pinion.RideReliability(CALLEMEX.Materials.FailureModes.Bending, 1.2), 12);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelPinionIsRatedInBendingOnItsCuttersEdgeRadius()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                // Rated to ISO 10300 from the start, a new set's gears take their default material from the ISO
                // database (ZHD), an ISO material that the rating reads: S_H = sigma_HP / sigma_H.
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                var pinion = (UNG)((ZAG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7).JTGT[0]).BYDT.ZKGT;
                Assert.Same(FZG.Instance.QFV, pinion.SDV);
                Assert.InRange(pinion.MKGT, 0.1, 10);
                // The new set's cutters have an edge radius of 0.12 m_et (6.35 mm), as the straight set's; the
                // generated root fillet rho_F = rho_a0 + 2 G^2 m_mn / (cos(theta) (z_vn cos^2(theta) - 2 G)) (ISO 10300-3)
                // is then finite, and so are sigma_F and S_F = sigma_FP / sigma_F.
                Assert.Equal(0.12 * 0.00635, pinion.IKGT.MQL.EKL, 12);
                // The wheel's finish cutter has the set's point width W_g, so its edges fit on it (no status).
                var set = (AGMAGleasonConicalGearSetDesign)design;
                Assert.Equal(set.DML(), set.DAGT.MQL.AXV, 12);
                Assert.InRange(set.DAGT.MQL.AXV, 2 * 0.12 * 0.00635 * Math.Tan(Math.PI / 4 - 22.5 * Math.PI / 360), 0.00635);
                Assert.InRange(pinion.SVDT, pinion.IKGT.MQL.EKL, 0.01);
                Assert.Equal(pinion.UVDT / pinion.GVDT, pinion.UKGT, 9);
                Assert.InRange(pinion.UKGT, 0.1, 10);
                // A zerol set keeps its cutters' edge radii through the file the start writes.
                Assert.Equal(0.12 * 0.0025, ((RNU)StartDesignRatingTests.NewDesign("ZerolBevelGearSetDesign").Gears.First()).MQL.EKL, 12);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelSetIsRatedStaticallyToIso10300()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                var setRating = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
                IPG rating = ((ZAG)setRating.JTGT[0]).BYDT;
                var pinion = (UNG)rating.ZKGT;
                // sigma_HP,stat = sigma_Hlim Z_NT,stat Z_W and sigma_FP,stat = sigma_FE Y_NT,stat Y_deltarelT over the
                // load case's stresses; the default ISO material is nitrided: Z_NT,stat 1.6, Y_NT,stat 2.5.
                Assert.Equal(pinion.KPGT * 1.6 * pinion.DFDT / rating.KJDT, pinion.WGV(CALLEMEX.Materials.FailureModes.StaticContact), 9);
                Assert.Equal(pinion.CPGT * 2.5 * pinion.EWDT / pinion.GVDT, pinion.WGV(CALLEMEX.Materials.FailureModes.StaticBending), 9);
                // The set's static safety factors are its gears' smallest (NaN: the bevel gear rating rated no static mode).
                Assert.Equal(pinion.WGV(CALLEMEX.Materials.FailureModes.StaticContact), setRating.JKGT, 9);
                Assert.Equal(pinion.WGV(CALLEMEX.Materials.FailureModes.StaticBending), setRating.EKGT, 9);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelPinionsDamageIsReadOffItsSNCurve()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                IPG rating = ((ZAG)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7).JTGT[0]).BYDT;
                var pinion = (UNG)rating.ZKGT;
                // Miner: the load cycles over the cycles to failure, where the flank's contact S-N curve (the nitrided default's
                // 1.3, 1 and 0.85 sigma_Hlim at 1e5, 2e6 and 1e10 cycles, times the flank's factors), read on log-log axes, comes
                // down to sigma_H: 1.459 (it was the load cycles over S_H, 1e7 / 1.015, and infinite in contact).
                var curve = pinion.SGV(CALLEMEX.Materials.FailureModes.Contact).UPDG;
                Assert.Equal(0.85, curve[2].ROA / curve[1].ROA, 12);
                double lgN = Math.Log10(2e6) + Math.Log10(curve[1].ROA / rating.KJDT) / Math.Log10(1 / 0.85) * Math.Log10(1e10 / 2e6);
                Assert.Equal(1e7 / Math.Pow(10, lgN), pinion.Damage(CALLEMEX.Materials.FailureModes.Contact), 9);
                Assert.InRange(pinion.Damage(CALLEMEX.Materials.FailureModes.Contact), 0.01, 10);
                // sigma_F lies below the bending curve's endurance stress: no damage (it was 1e7 / S_F).
                Assert.Equal(0, pinion.Damage(CALLEMEX.Materials.FailureModes.Bending));
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelSetUnderGleasonIsRatedToIso10300OnAnIsoMaterial()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                // Under the Gleason rating the gears hold the AGMA/Gleason database's material, which the ISO 10300
                // rating cannot read (a cast error): it takes the ISO database's material of that name, else its default.
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                var design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                Assert.IsNotType<RZG>(design.Gears.First().SDV);
                IPG rating = ((ZAG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7).JTGT[0]).BYDT;
                var pinion = (UNG)rating.ZKGT;
                Assert.Same(FZG.Instance.QFV, pinion.SDV);
                Assert.Equal(pinion.ZODT / rating.KJDT, pinion.MKGT, 9);
                Assert.InRange(pinion.MKGT, 0.1, 10);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewHypoidSetRatedToIso10300KeepsAnIsoMaterial()
        {
            var method = BQG.LYY.WZTT;
            try
            {
                // Under the ISO 10300 hypoid rating a new hypoid gear takes the ISO database's default, as other bevel
                // gears take their rating's; it took the Gleason default, which the file it writes could not find again.
                BQG.LYY.WZTT = CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.ISO;
                var design = StartDesignRatingTests.NewDesign("HypoidGearSetDesign");
                Assert.All(design.Gears, gear => Assert.Same(FZG.Instance.QFV, gear.SDV));
            }
            finally
            {
                BQG.LYY.WZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelSetsGleasonScoringTakesTheSetsScoringInputs()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                // The Gleason scoring rating reads the set's allowable scoring index T_a and factor of safety L_R and each
                // gear's blank temperature T_i, its load case's sump temperature (all unset, NaN): T_W = T_a / L_R.
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                var design = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                var mesh = (ZAG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7).JTGT[0];
                UIG rating = mesh.SYDT;
                Assert.Equal(design.AllowableScoringIndex, rating.ILGT);
                Assert.Equal(design.FactorOfSafetyForScoring, rating.PLGT);
                Assert.Equal(design.AllowableScoringIndex / design.FactorOfSafetyForScoring, rating.ZKGT.WorkingScoringIndex, 12);
                Assert.Equal(mesh.GAGT.DDGT.EQV, rating.ZKGT.GearBlankTemperature);
                Assert.InRange(rating.ZKGT.GearBlankTemperature, 0, 200);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelSetRatedToGleasonTakesItsGearsSafetyFactors()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                // The set's fatigue safety factors are its gears' smallest C_R and K_R; they threw: a fatigue item nests
                // the static one, whose life asked the Gleason flank rating for a static damage, which it refuses.
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                var setRating = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
                UIG rating = ((ZAG)setRating.JTGT[0]).SYDT;
                Assert.Equal(Math.Min(rating.ZKGT.KMV, rating.SKGT.KMV), setRating.MKGT, 9);
                Assert.Equal(Math.Min(rating.ZKGT.CMV, rating.SKGT.CMV), setRating.UKGT, 9);
                Assert.InRange(setRating.MKGT, 0.1, 10);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewHypoidSetsRatingSaysWhyItHasNoGeometry()
        {
            // A hypoid set has no dimension sheet (only the Gleason CAGE link fills it): its rating's status report says
            // so (it threw 'Specified cast is not valid': the set's mesh list cast its hypoid meshes to bevel meshes).
            var setRating = StartDesignRatingTests.NewDesign("HypoidGearSetDesign").CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
            Assert.Contains("Gleason CAGE link", ((CXG)setRating).DIGT.ToString());
        }

        [Fact]
        public void BevelSetWrittenUnderIso10300OpensUnderGleason()
        {
            var method = BQG.LYY.LZTT;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            TextWriter console = Console.Out;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                Console.SetOut(TextWriter.Null);
                Program.Main(new[] { "new", "SpiralBevelGearSetDesign", path });
                // Its gears' ISO material is not in the Gleason setting's database: it is found in the one it belongs to
                // (the file threw 'Attempt to set bevel gear material to null').
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                Assert.All(DCU.CreateObject(path).Gears, gear => Assert.Same(FZG.Instance.QFV, gear.SDV));
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(path);
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelDutyCycleAddsItsLoadCasesDamages()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                DCU design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                UXG dutyCycle = design.EHL("Duty Cycle");
                var cases = new[] { 100.0, 90.0 }.Select(torque => design.CreateAnalysisResult(1000 * Math.PI / 30, torque, 1e7)).ToList();
                cases.ForEach(dutyCycle.CXGT);
                var pinions = cases.Select(set => set.NTGT.First(gear => gear.Name == "Pinion")).ToList();
                // Miner: the duty cycle's damage is the sum of its load cases' (it was the worst case's, 1.459 of 1.758).
                Assert.All(pinions, pinion => Assert.InRange(pinion.QDV, 0.01, 10));
                Assert.Equal(pinions.Sum(pinion => pinion.QDV), dutyCycle.Gears.First(gear => gear.Name == "Pinion").QDV, 9);
                // An unloaded flank takes no share of the damage (its share was 100 x its duration in seconds).
                var unloaded = new[] { CALLEMEX.Gears.GearFlanks.FlankA, CALLEMEX.Gears.GearFlanks.FlankB }.Single(flank => pinions[0].EDV(flank) == 0);
                Assert.Equal(0, ((CXP)pinions[0].HEO(CALLEMEX.Materials.FailureModes.Contact, unloaded)).CRDG(1));
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewSpiralBevelSetsDynamicFactorAboveResonanceIsCv7PlusItsLoadTerm()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                // At 40000 rpm the set runs super-critical (N = 1.92): K_V-B = K c_v5,6 + c_v7, c_v7 (0.75 here) the
                // baseline (it added 1 more: 2.117).
                XPG rating = ((ZAG)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(40000 * Math.PI / 30, 400, 1e7).JTGT[0]).ZYDT;
                Assert.InRange(rating.PDDT, 1.5, 2.5);
                Assert.InRange(rating.PUV, 1, 1.5);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void NewBevelSetsAreRatedToIso10300MethodB2InUnitsOfTheMeanNormalModuleWithTheRootStressAtTheLoadPoint()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.ISO;
                DCU design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                XPG At(double torque) => ((ZAG)design.CreateAnalysisResult(1000 * Math.PI / 30, torque, 1e7).JTGT[0]).ZYDT;
                XPG rating = At(400);
                // B2's virtual gears are in units of the mean normal module: r_vn1 = z1 / (2 cos(delta1) cos^3(beta_m)),
                // 14 / 43 teeth at 30 deg (it divided by the outer transverse module: 9.132).
                Assert.Equal(14 / (2 * Math.Cos(Math.Atan(14.0 / 43)) * Math.Pow(Math.Cos(Math.PI / 6), 3)), rating.GRDT.VirtualPinion.FHDT, 9);
                // K_V-B's K = b f_p,eff c' / (K_A F_vmt) c_v1,2 + c_v3 takes the face width in metres (b / m_mn: K_V 3.43).
                Assert.InRange(rating.PUV, 1, 1.1);
                // Z_I is positive (-0.018) and S_H = sigma_HP / sigma_H finite, falling with the load (NaN).
                Assert.InRange(rating.VYGT, 0.05, 0.3);
                Assert.InRange(((ENG)rating.ZKGT).MKGT, 0.5, ((ENG)At(100).ZKGT).MKGT - 0.5);
                foreach (BPG gear in new[] { rating.ZKGT, rating.SKGT })
                {
                    // The load point lies on the gear's flank, y_3 along the path of contact from where the mate's tip
                    // meets it: below the tip (it took its own tip diameter: wheel -0.968 rad, pinion 1.100 rad).
                    DPG own = gear == rating.ZKGT ? rating.GRDT.VirtualPinion : rating.GRDT.VirtualWheel;
                    Assert.InRange(gear.UXDT, 0, Math.Acos(own.VHDT / own.IHDT));
                    // The weakest section is found (S_N cot(tau) / h_N = 2), so the root stress is finite (NaN).
                    Assert.Equal(2, gear.GADT, 6);
                    // The effective face width is within the face width (the pinion's was 22.5 of 20 mm).
                    Assert.InRange(gear.UVGT, 0, gear.IKGT.JRV);
                }
                // S_F-B2 falls with the load.
                Assert.InRange(((ENG)rating.ZKGT).UKGT, 0.5, ((ENG)At(100).ZKGT).UKGT / 3);
                // On a straight set (beta_m = 0) Z_I's X, sin^2(w) / sin^2(beta_m1 - lambda_1) ..., is sin(alpha)
                // (0 / 0: Z_I, sigma_H and S_H were NaN).
                XPG straight = ((ZAG)StartDesignRatingTests.NewDesign("StraightBevelGearSetDesign").CreateAnalysisResult(1000 * Math.PI / 30, 400, 1e7).JTGT[0]).ZYDT;
                Assert.Equal(Math.Sin(straight.GRDT.VirtualWheel.OHDT), straight.BRDT, 12);
                Assert.InRange(((ENG)straight.ZKGT).MKGT, 0.5, 10);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }
}
}
