using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.GearDesigns.Bevel;
using Xunit;

namespace CALLEMEX.Tests
{
    public class BevelSetDesignTests
    {
        [Fact]
        public void BacklashOnTheWheelWidensItsFinishCutterPointWidth()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            // 14/43 teeth, m_et 6.35 mm, 30 deg spiral: the first commit's W_g, the wheel's mean normal slot
            // width at the root, with no backlash.
            Assert.Equal(0.00410379, set.WheelFinishCutterPointWidth, 8);
            set.Meshes[0].TotalBacklash = 1e-4;
            set.BacklashDistributionRuleSetting = BacklashDistributionRule.AllOnPinion;
            double allOnPinion = set.WheelFinishCutterPointWidth;
            set.BacklashDistributionRuleSetting = BacklashDistributionRule.AllOnWheel;
            double allOnWheel = set.WheelFinishCutterPointWidth;
            // The wheel thinned by the outer backlash B = 0.1 mm, taken to the mean section (R_m / R_e =
            // 133.579 / 143.579 mm) and to the normal (cos 30 deg), widens its slot and so W_g.
            Assert.Equal(0.00410379, allOnPinion, 8);
            Assert.Equal(1e-4 * 133.578822 / 143.578822 * Math.Cos(Math.PI / 6), allOnWheel - allOnPinion, 9);
        }

        [Fact]
        public void TheMeshedGearsJFactorsFollowTheSetsToothThickness()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = (XOU)set.Meshes[0];
            var pinion = (SOU)mesh.MeshedGearFor(mesh.Pinion);
            Assert.Equal(0.224348, pinion.CUL, 6);
            // Within one design, as a set loaded with K = 0.2 gives it (the start: set "Circular Thickness
            // Factor" 0.2); the meshed gear kept 0.224348, that of K = 0.1038.
            set.CircularThicknessFactor = 0.2;
            Assert.Equal(0.241025, pinion.CUL, 6);
        }

        [Fact]
        public void EqualStressAndEqualLifeBalanceTheMembersDriveFlankJFactors()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = (XOU)set.Meshes[0];
            SOU pinion = (SOU)mesh.MeshedGearFor(mesh.Pinion), wheel = (SOU)mesh.MeshedGearFor(mesh.Wheel);
            // Equal face widths (20 mm): the bending stresses go as 1 / J of the drive flanks (pinion concave,
            // wheel convex), equal for equal stress, sigma_1 = 0.82 sigma_2 for equal life (k = 0.18).
            set.ToothThicknessSpecificationMethod = ToothThicknessSpecificationMethod.EqualStress;
            Assert.Equal(-0.09127, set.CircularThicknessFactor, 4);
            Assert.Equal(1.0, wheel.YWCT / pinion.CUL, 4);
            set.ToothThicknessSpecificationMethod = ToothThicknessSpecificationMethod.EqualLife;
            Assert.Equal(0.03513, set.CircularThicknessFactor, 4);
            Assert.Equal(0.82, wheel.YWCT / pinion.CUL, 4);
        }

        [Fact]
        public void AHypoidMeshsNetFaceWidthSaysItNeedsTheDimensionSheet()
        {
            // The pinion's face width reads the hypoid dimension sheet (entry 207), which only the Gleason CAGE link
            // fills: a NullReferenceException before.
            var set = (UAU)StartDesignRatingTests.NewDesign("HypoidGearSetDesign");
            var error = Assert.Throws<InvalidOperationException>(() => set.Meshes[0].NetFacewidth);
            Assert.Contains("Gleason CAGE link", error.Message);
        }

        [Fact]
        public void AHypoidWheelsGeometryFactorSaysItNeedsTheDimensionSheet()
        {
            // The wheel's J reads only the set's J inputs, which come with the sheet: an empty exception before.
            var set = (UAU)StartDesignRatingTests.NewDesign("HypoidGearSetDesign");
            Assert.Contains("Gleason CAGE link", Assert.Throws<InvalidOperationException>(() => set.DAGT.VWGT).Message);
        }

        [Fact]
        public void BevelDutyCyclesSafetyFactorIsWhereItsLoadCasesDamagesAddUpToTheWhole()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                DCU design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                // On the AGMA default material, whose curve slopes on past 10^9 cycles, so that the lighter case shares the damage.
                foreach (RNU gear in ((LNU)design).NTGT)
                    gear.SDV = UHD.Instance.OCMT;
                UXG dutyCycle = design.EHL("Duty Cycle");
                var cases = new[] { (104.72, 1000.0, 1e7), (157.08, 500.0, 1e8) }.Select(c => design.CreateAnalysisResult(c.Item1, c.Item2, c.Item3)).ToList();
                cases.ForEach(dutyCycle.CXGT);
                var pinions = cases.Select(set => set.NTGT.First(gear => gear.Name == "Pinion")).ToList();
                var flank = new[] { CALLEMEX.Gears.GearFlanks.FlankA, CALLEMEX.Gears.GearFlanks.FlankB }.Single(f => pinions[0].EDV(f) > 0);
                double worst = pinions[0].HEO(CALLEMEX.Materials.FailureModes.Contact, flank).OVZ;
                double duty = dutyCycle.Gears.First(gear => gear.Name == "Pinion").HEO(CALLEMEX.Materials.FailureModes.Contact, flank).OVZ;
                // Miner: the cases' shares of the damage at the duty cycle's S_H add up to 100 % (the worst case's S_H, 0.93436,
                // was kept, where it alone takes 100 % and the other 3.16 %); 0.93261, by hand the AGMA curve's slope
                // N ~ S^-16.61 (C_L = 3.4822 N^-0.0602): (0.93261 / 0.93436)^16.61 = 0.9694, the first case's share.
                Assert.Equal(100, pinions.Sum(pinion => ((CXP)pinion.HEO(CALLEMEX.Materials.FailureModes.Contact, flank)).CRDG(duty)), 6);
                Assert.InRange(duty, 0.9 * worst, 0.999 * worst);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void StraightBevelPittingGeometryFactorIsHertzOnTheMeanNormalSection()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("StraightBevelGearSetDesign");
            var mesh = (XOU)set.Meshes[0];
            // 10/16 teeth, m_et 12 mm, F 20 mm, phi 20 deg: the virtual spur gears of the mean normal section,
            // r_N = r_m / cos(delta) (54.700 mm / cos 32.005 deg, 87.520 mm / cos 57.995 deg), tips at the mean
            // addenda 13.807 and 7.674 mm; Z_N their length of action, p_N = pi d_m1 cos(phi) / z1; m_o = Z_N / p_N
            // below 2, so one pair carries the load at the pinion's lowest point of single contact, Z_N - p_N from
            // the start of action, and C_i = 2 / m_o; I = rho cos(phi) W A_m / (C_i d_1 A_o), W = 0.85.
            double phi = Math.PI / 9, rN1 = 0.0645048585, rN2 = 0.1651324377, ro1 = rN1 + 0.0138073419, ro2 = rN2 + 0.0076741032;
            double approach2 = Math.Sqrt(ro2 * ro2 - Math.Pow(rN2 * Math.Cos(phi), 2));
            double zN = Math.Sqrt(ro1 * ro1 - Math.Pow(rN1 * Math.Cos(phi), 2)) + approach2 - (rN1 + rN2) * Math.Sin(phi);
            double pN = Math.PI * 0.1094000212 * Math.Cos(phi) / 10, ci = 2 * pN / zN;
            double rho1 = (rN1 + rN2) * Math.Sin(phi) - approach2 + zN - pN, rho2 = (rN1 + rN2) * Math.Sin(phi) - rho1;
            double i = rho1 * rho2 / (rho1 + rho2) * Math.Cos(phi) * 0.85 * 0.1032077736 / (ci * 0.12 * 0.1132077736);
            Assert.Equal(i, mesh.OYGT, 6);
            Assert.Equal(ci, mesh.KIGT, 6);
            Assert.Equal(1.0, mesh.TNCT, 12);
        }

        [Fact]
        public void SpiralBevelMeshLosesTheSlidingAlongItsVirtualCylindricalGearsProfiles()
        {
            var design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = (SOG)(object)design.CreateAnalysisResult(104.72, 100, 1e7).JTGT[0];
            // The ISO/TR 14179-1 coefficient of friction at the mean pitch radius (it took the pinion's unset
            // pitch diameter, 0, so mu was 0 and the efficiency 1), and eta = 1 - mu H_V with the tooth loss
            // factor of the mesh's ISO 10300 B1 virtual cylindrical gears, H_V = pi (u_v + 1) / (z_v1 u_v
            // cos(beta_vb)) (1 - eps_va + eps_1^2 + eps_2^2).
            Assert.InRange(mesh.EUV, 0.005, 0.1);
            var set = new BevelVirtualCylindricalGearSet((XOU)mesh.MFW, true, 0.85);
            GPG pinion = set.VirtualPinion, wheel = set.VirtualWheel;
            double u = wheel.NSGT / pinion.NSGT, betaB = Math.Asin(Math.Sin(Math.PI / 6) * Math.Cos(Math.PI / 9));
            double hv = Math.PI * (u + 1) / (pinion.NSGT * u * Math.Cos(betaB)) * (1 - set.FYGT + Math.Pow(pinion.ZOGT, 2) + Math.Pow(wheel.ZOGT, 2));
            Assert.Equal(1 - mesh.EUV * hv, mesh.NDV, 9);
        }

        [Fact]
        public void TheSetsWholeDepthFactorReachesTheGearBlanks()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            set.UseRecommendedToothProportions = false;
            set.WholeDepthFactor = 2.0;
            // Old Gleason factors, m_et 6.35 mm: h_t = 2.0 m_et = 12.70 mm (1.888 m_et = 11.99 mm before), the
            // working depth 1.7 m_et and so the outer addenda unchanged, the dedenda taking the rest.
            Assert.Equal(0.0127, set.DAGT.TJL, 9);
            Assert.Equal(0.0127, set.IFCT[0].TJL, 9);
            Assert.Equal(0.0127 - set.OuterWheelAddendum, set.Wheel.OuterDedendum, 9);
        }

        [Fact]
        public void ABevelGearsSinglePitchToleranceIsTakenAtItsToleranceDiameter()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            XVU wheel = set.DAGT, pinion = (XVU)set.IFCT[0];
            // ISO 17485: d_T2 = d_m2 + (h_am2 - h_am1) cos(delta2), the diameter at mid face and mid working depth
            // (it was 0), and f_pt = (0.003 d_T + 0.3 m_mn + 5) um sqrt(2)^(B - 4) at the grade B = 17 - Q that
            // stands for the AGMA quality number Q the gear saves (11: B 6) and the AGMA rating takes.
            double dT = wheel.CQL + (wheel.BEL - pinion.BEL) * Math.Cos(wheel.GQL);
            Assert.Equal(0.2527572, wheel.IIUT, 7);
            Assert.Equal(11, wheel.ZHFT.WBDT);
            Assert.Equal(6, ((AGMAGleasonConicalGearDesign)wheel).Quality.AccuracyGradeRange);
            Assert.Equal(dT, wheel.IIUT, 12);
            double mmn = wheel.CQL / 43 * Math.Cos(Math.PI / 6);
            Assert.Equal((0.003 * dT * 1e3 + 0.3 * mmn * 1e3 + 5) * Math.Pow(2, (6 - 4) / 2.0) * 1e-6, wheel.ZHFT.AHFT(wheel), 12);
            // The quality number set on the gear's Quality is the one it saves (the Quality's own was a second,
            // unsaved store: 6, taken as the grade, against the gear's saved Q 10).
            ((AGMAGleasonConicalGearDesign)wheel).QualitySettings.AGMAQualityNumber = 8;
            string path = System.IO.Path.GetTempFileName();
            set.writeTo(path);
            Assert.Equal(8, ((XVU)((AGMAGleasonConicalGearSetDesign)DCU.CreateObject(path)).DAGT).ZHFT.WBDT);
            System.IO.File.Delete(path);
        }

        [Fact]
        public void ASpiralSetWhoseFaceReachesTheOuterConeDistanceHasNoTopland()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            // Face 145 mm past the outer cone distance 143.58 mm: the tooth contact finds no wheel topland (QGFT null),
            // and the design status read its heel end unchecked (NullReferenceException); the heel and toe toplands
            // are NaN as the mean one is, and the meshed wheel says so in its own status.
            foreach (var gear in set.Gears)
                gear.JRV = 0.145;
            Assert.False(set.Status.EHGT);
            var wheel = (WVU)((XOU)set.Meshes[0]).WheelMeshedGear;
            Assert.True(double.IsNaN(wheel.FGFT) && double.IsNaN(wheel.KGFT) && double.IsNaN(wheel.FVKT));
            Assert.True(wheel.Status.EHGT);
        }

        [Fact]
        public void ANewStraightDifferentialSetsMeanToplandIsWorkedOut()
        {
            // A new differential set's wheel finish cutter had no point width (the straight set's new cutters were not
            // given, nor saved with its gears), so the tooth contact could not work out the toplands; and the set's
            // transverse pressure angle DVGT, which the mean section's profile runs at, was an input nothing set (0),
            // so the roll of its tip point was 0/0. Both NaN; now the tooth contact's mean normal topland and the
            // mean section's mean topland of the 10/16 pinion (m_et 12 mm, 20 deg) agree within 3 %: 9.23 and 9.02 mm.
            var set = (StraightBevelDiffGearSet)StartDesignRatingTests.NewDesign("StraightDiffBevelGearSetDesign");
            var mesh = (ConicalGearMeshDesign)set.Meshes[0];
            var pinion = (StraightBevelDiffMeshedGear)mesh.PinionMeshedGear;
            Assert.Equal(Math.PI / 9, set.DVGT, 12);
            Assert.Equal(0.009227, pinion.FVKT, 6);
            Assert.Equal(0.009016, pinion.FTKT, 6);
        }

        [Fact]
        public void AKlingelnbergHypoidSetDrawsTheMeshItLists()
        {
            // The set lists its mesh's drawing and drew nothing for it (it took only the set's own name): both gears'
            // axial sections, the pinion's turned through the shaft angle; the wheel's heel tip on d_ae2 / 2.
            var set = (KXU)StartDesignRatingTests.NewDesign("KlingelnbergHypoidSetDesign");
            var drawing = (TBM)set.CreateDrawable(set.AvailableDrawings.Single()).Content;
            Assert.Equal(8, drawing.Elements.Count);
            Assert.Equal(0.403158190 / 2, ((NBM)drawing.Elements[0]).Points[0].ROA, 9);
        }

        [Fact]
        public void AKlingelnbergSpiralSetListsItsMeshsDrawing()
        {
            // The set draws each mesh by name and listed none; it lists one per mesh, as the hypoid set.
            var set = (DXU)StartDesignRatingTests.NewDesign("KlingelnbergSpiralBevelSetDesign");
            Assert.Equal("Pinion to Wheel", set.AvailableDrawings.Single());
        }

        [Fact]
        public void AKlingelnbergSpiralSetsMeshDrawingDrawsThePinionsToothByHand()
        {
            // The drawing threw (QXU.OMKT read Outer as Inner); then the pinion's tooth came out pointed, its tip points
            // crossed over (x -1.7734 mm), for it was rolled with m_n (pi/2 + 2 x_s) in place of its mean transverse
            // thickness. The top tooth's tip point by hand in the mean transverse section, 9/54 teeth, m_n 10.5 mm,
            // alpha_n 20 deg, beta_m 30 deg (alpha_tm 22.796 deg), x 0.5395, x_s 0.05: r_v = d_m / (2 cos delta) =
            // 109.1192 / (2 cos 9.4623 deg) = 55.3122 mm, r_a = r_v + h_a = 71.4766 mm, s = m_n (pi/2 + 2 x_s + 2 x tan
            // alpha_n) / cos beta_m = 25.0185 mm, x_a = r_a sin(s / (2 r_v) + inv alpha_tm - inv alpha_a) = 3.0554 mm.
            var set = (DXU)StartDesignRatingTests.NewDesign("KlingelnbergSpiralBevelSetDesign");
            var pinion = (TBM)((TBM)((TBM)set.CreateDrawable("Pinion to Wheel").Content).Elements[0]).Elements[1];
            Assert.Equal(0.00305537, ((NBM)pinion.Elements[4]).Outline.Max(p => p.QOA), 8);
            // A 12/54 set (its face width kept to KN 3028): the pinion's flank and fillet splines run through their points
            // in order, between its root and tip circles, r_v -+ h 65.0284 and 88.6534 mm (the flank's y(x) swung out to
            // r 140.3 mm where it stands near square to x).
            set = (DXU)StartDesignRatingTests.NewDesign("KlingelnbergSpiralBevelSetDesign");
            set.ERKT = 12;
            set.QRKT = 0.10785309397476;
            pinion = (TBM)((TBM)((TBM)set.CreateDrawable("Pinion to Wheel").Content).Elements[0]).Elements[1];
            Assert.Equal(0.0650284, pinion.Outline.Min(p => p.XEY), 7);
            Assert.Equal(0.0886534, pinion.Outline.Max(p => p.XEY), 7);
        }

        [Fact]
        public void AKlingelnbergSpiralSetsModuleForAFaceWidthRatioKeepsItsMeanDiametersTogether()
        {
            // The module for b / m_n = 12 solves d_e2 - b sin(delta_2) = z_2 m_n / cos(beta_m) with b = 12 m_n (it took
            // 9 m_n there, so the face width that makes the two mean diameters agree was not the one set).
            var set = (DXU)StartDesignRatingTests.NewDesign("KlingelnbergSpiralBevelSetDesign");
            set.XDKT(12);
            Assert.Equal(12, set.CDKT, 9);
            Assert.Equal(set.RDKT(), set.DAGT.JRV, 12);
            Assert.Equal(set.EDKT(), set.MML, 12);
        }

        [Fact]
        public void AKlingelnbergSpiralSetsAddendumModificationBalanceEnds()
        {
            // 40/20 teeth: Newton's steps on the balance u^2 / sqrt(A^2 - cos^2 alpha_t) - 1 / sqrt(B^2 - cos^2 alpha_t) =
            // (u^2 - 1) / sin alpha_t, A = 1 + V (s - x), B = 1 + u^2 V (s + x), end on its root, x 0.2370 (the derivative's
            // second term had the wrong sign, and the steps ran on for ever).
            var set = new DXU(40, 20);
            Assert.True(System.Threading.Tasks.Task.Run(set.YGKT).Wait(TimeSpan.FromSeconds(10)));
            double u2 = set.CMUT.LBZ * set.CMUT.LBZ, c = Math.Cos(set.DVGT);
            double a = 1 + set.VGKT * (set.URKT - set.FHTT), b = 1 + u2 * set.VGKT * (set.URKT + set.FHTT);
            Assert.Equal(0, u2 / Math.Sqrt(a * a - c * c) - 1 / Math.Sqrt(b * b - c * c) - (u2 - 1) / Math.Sin(set.DVGT), 6);
            // 20/20 teeth at the minimum factor, x 3.987: A is below cos alpha_t, the balance undefined; the NaN step ends
            // the loop (it ran on for ever), leaving the factor at the minimum.
            var mitre = new DXU(20, 20);
            Assert.True(System.Threading.Tasks.Task.Run(mitre.YGKT).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(mitre.PML, mitre.FHTT, 12);
        }
    }
}
