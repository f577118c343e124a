using System;
using System.IO;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;
using Xunit;

namespace CALLEMEX.Tests
{
    public class BevelMeshDesignTests
    {
        [Fact]
        public void NewBevelMeshRatedToAgmaTakesTheTableLoadDistributionFactor()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.AGMA;
                var design = StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
                var mesh = (XOU)((AGMAGleasonConicalGearSetDesign)design).Meshes[0];
                // From misalignment, offered under AGMA, has no misalignment to read in a set designed on its own (K_m NaN).
                Assert.Equal(LoadDistributionFactorMethods.FromTable, mesh.LoadDistributionFactorMethodIndependent);
                var rating = (SOG)(object)design.CreateAnalysisResult(104.72, 100, 1e7).JTGT[0];
                // AGMA 2003: K_m = K_mb + 5.6e-6 b^2 (b 20 mm), K_mb 1.25 with neither member straddle mounted, doubled uncrowned.
                Assert.Equal(2 * (1.25 + 5.6 * 0.02 * 0.02), rating.TZDT(), 12);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void AKlingelnbergMeshsAllowableScuffingTemperatureTakesItsOilsLoadStageBelowSeven()
        {
            var set = StartDesignRatingTests.NewDesign("KlingelnbergSpiralBevelSetDesign");
            // The oil scuffs in FZG stage 6 (A/8.3/90, DIN 51354-2): T_1T 135.3 N m, not stage 12's 534.5 N m.
            set.CDGT.YUB = new BAP(set.YUB) { JCDG = 6 };
            var rating = (CAG)((IXG)((AXG)set.CreateAnalysisResult(104.72, 100, 1e7)).JTGT[0]).UIGT;
            // KN 3030: theta_S int = 80 + 0.23 T_1T + X_W X_WrelT 0.2 T_1T (100 / nu_40)^0.02, the default oil's nu_40 100.
            Assert.Equal(80 + 0.23 * 135.3 + rating.SUV * rating.BNGT * 0.2 * 135.3, rating.GOGT, 9);
        }

        [Fact]
        public void SpiralBevelMeshedGearsGiveTheirDurabilityAndLengthwiseCurvatureFactors()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = (XOU)set.Meshes[0];
            var pinion = (SOU)mesh.MeshedGearFor(mesh.Pinion);
            Assert.Equal("Pinion", pinion.Name);
            // Z = C_p / d sqrt(2 C_s / (F I)) in psi and inches: d 14 x 6.35 mm, F 20 mm, C_s = 0.00492 x 20 + 0.4375.
            double cp = Math.Sqrt(mesh.PTFT * mesh.PTFT / 6894.757293168), inch = 0.0254;
            Assert.Equal(cp / (0.0889 / inch) * Math.Sqrt(2 * (0.00492 * 20 + 0.4375) / (0.02 / inch * mesh.OYGT)), pinion.TYCT, 6);
            // AGMA 2003 K_x = 0.211 (r_c / A_m)^q + 0.789, q = 0.279 / log10(sin 30 deg), r_c 76.2 mm, A_m 133.579 mm;
            // the mesh keeps it in its first-commit store, which the ratings read.
            double q = 0.279 / Math.Log10(0.5);
            Assert.Equal(0.211 * Math.Pow(0.0762 / 0.133578822, q) + 0.789, OverridableBase<double>.TGUG(mesh.ZBDT), 6);
            Assert.Same(mesh.ToothLengthwiseCurvatureFactor, mesh.ZBDT);
        }

        [Fact]
        public void TheStartReachesTheSetsKimosExportBehindItsLicence()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            TextWriter console = Console.Out, error = Console.Error;
            var output = new StringWriter();
            try
            {
                Console.SetOut(TextWriter.Null);
                Program.Main(new[] { "new", "SpiralBevelGearSetDesign", path });
                Console.SetError(output);
                // A label step found its property by the first label of each (a property with two threw 'Multiple custom attributes').
                Assert.Equal(1, Program.Main(new[] { path, "Export KIMoS KIP File" }));
                Assert.Contains("KIMoS is not licensed", output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(error);
                File.Delete(path);
            }
        }

        [Fact]
        public void NewSpiralBevelSetsMeanNormalToplandsAreThoseOfItsCutTeeth()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = set.GetMeshes<ConicalGearMeshDesign>()[0];
            var wheel = (WVU)mesh.MeshedGearFor(set.DAGT);
            var pinion = (WVU)mesh.PinionMeshedGear;
            // The wheel cutter's blades stand at the set's 20 deg (they were 22.5 deg, so the wheel tooth was cut
            // thinner: mean topland 2.81 mm). By hand at the mean section: slot W_g + 2 h_fm tan 20 deg =
            // 4.104 + 2 x 8.192 x 0.364, normal pitch 18.560 cos 30 deg, less 2 h_am tan 20 deg (h_am 2.879 mm).
            Assert.Equal(set.PressureAngle, set.DAGT.MQL.QKL, 12);
            double slot = set.WheelFinishCutterPointWidth + 2 * 0.008192 * Math.Tan(set.PressureAngle);
            Assert.Equal(0.018560 * Math.Cos(Math.PI / 6) - slot - 2 * 0.002879 * Math.Tan(set.PressureAngle), wheel.FVKT, 4);
            // The pinion's tip line is the wheel's flank turned into mesh on the pinion's face cone (it was 70 deg
            // off the pitch line: 185 mm). Its tooth fills that slot; on the virtual gear of the mean normal section
            // (r_vn = 57.99 mm, r_a = r_vn + h_am1 = 64.99 mm) the involute gives 3.64 mm at the tip.
            double rb = 0.05799 * Math.Cos(set.PressureAngle), ra = 0.06499, alphaA = Math.Acos(rb / ra);
            double inv(double a) => Math.Tan(a) - a;
            double tipThickness = 2 * ra * (slot / (2 * 0.05799) + inv(set.PressureAngle) - inv(alphaA));
            Assert.InRange(pinion.FVKT, 0.98 * tipThickness, 1.03 * tipThickness);
        }

        [Fact]
        public void TheToplandReportGivesThePinionsRootSpaceWhereItsRootLinesAreWorkedOut()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = set.GetMeshes<ConicalGearMeshDesign>()[0];
            // At 20 deg the pinion's concave flank, conjugate to the wheel's, ends above the root line less the
            // clearance: no root space. Cut by 22.5 deg blades (a thinner wheel tooth) it reaches it at each of the
            // tooth contact's 11 sections, the normal width less than the transverse one (it was never worked out).
            Assert.False(mesh.CheckedForToplandInfos.PinionRootSpaceOK);
            set.DAGT.MQL.TMCT = set.DAGT.MQL.GMCT = 22.5 * Math.PI / 180;
            mesh = set.GetMeshes<ConicalGearMeshDesign>()[0];
            var spaces = mesh.CheckedForToplandInfos.PinionRootSpaceDataCollection;
            Assert.Equal(11, spaces.Count);
            Assert.All(spaces, space => Assert.InRange(space.NormalRS, 0.5 * space.TransverseRS, space.TransverseRS));
        }

        [Fact]
        public void ASpiralBevelGearsOuterThicknessIsTakenToTheTransverseSectionAtItsOuterSpiralAngle()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var mesh = (XOU)set.GetMeshes<ConicalGearMeshDesign>()[0];
            // A face-milled tooth's spiral angle at cone distance A: sin(psi) = (A^2 - A_m^2 + 2 A_m r_c sin(psi_m)) /
            // (2 A r_c), r_c 76.2 mm, A_m 133.58 mm (it took A_m as 0: 70.4 deg at the heel, 54.2 deg at the toe).
            double Psi(double A) => Math.Asin((A * A - 0.13357882 * 0.13357882 + 2 * 0.13357882 * 0.0762 * 0.5) / (2 * A * 0.0762));
            Assert.Equal(Psi(0.14357882), mesh.EICT, 6);
            Assert.Equal(Psi(0.12357882), set.WheelInnerSpiralAngle, 6);
            // The outer normal chordal thickness to the transverse section (the tooth model's outer rack section; it
            // was left normal): the pinion's is about the set's outer transverse circular thickness t, 12.4947 mm.
            var pinion = (SOU)mesh.EIGT;
            Assert.Equal(pinion.NLCT / Math.Cos(Psi(0.14357882)), pinion.PLCT, 9);
            Assert.InRange(pinion.PLCT, 0.01245, 0.0125);
        }

        [Fact]
        public void NetFaceWidthIsTheFaceCommonToBothMembers()
        {
            // The first commit's F' took the members' outer cone distances for their face widths (140.58 mm here).
            var mesh = (XOU)((AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign")).Meshes[0];
            mesh.PinionFaceWidthOffset = 0.003;
            // Both faces 20 mm, the pinion's 3 mm further out: 17 mm in common, as the rating takes it.
            Assert.Equal(0.017, mesh.NetFacewidth, 12);
            Assert.Equal(0.017, mesh.TQL, 12);
        }

        [Fact]
        public void GleasonGearRatingGivesItsFlanksStaticSafetyFactors()
        {
            var method = BQG.LYY.LZTT;
            try
            {
                BQG.LYY.LZTT = CALLEMEX.Gears.Materials.RatingMethods.Gleason;
                var rating = (EAG)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(104.72, 100, 1e7);
                var flank = rating.JTGT[0].SYDT.ZKGT;
                var pinion = rating.NTGT.First(gear => gear.Name == flank.Name);
                // The static limit over the stress, the Gleason default material's 1.9307 x 1723.718 / 768.17 MPa = 4.3323 (NaN
                // before: the gear rated no static mode; 4.4782 on the AGMA default material, which the defaults swapped in).
                Assert.Equal(flank.GetStaticLimit(CALLEMEX.Materials.FailureModes.ContactStatic) / flank.QMV, pinion.HEO(CALLEMEX.Materials.FailureModes.StaticContact).OVZ, 9);
                Assert.InRange(pinion.HEO(CALLEMEX.Materials.FailureModes.StaticContact).OVZ, 4.32, 4.34);
                Assert.InRange(pinion.HEO(CALLEMEX.Materials.FailureModes.StaticBending).OVZ, 17.9, 18.0);
            }
            finally
            {
                BQG.LYY.LZTT = method;
            }
        }

        [Fact]
        public void ThePinionsRoughSettingsTakeTheirReferencePointAtTheMeanConeDistance()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            DED rough = ((ODD)manufacturing.PTET[0]).YLMT;
            // L_rp is the wheel's mean cone distance (LNU.JXCT read RNU.SKCT, which nothing set: 0, every setting NaN).
            Assert.Equal(design.UXCT, rough.HGET, 12);
            // By hand, blank offset 0: ratio of roll L / (L sin delta_1 + V cos delta_1), V = 0.1 m_et; radial setting
            // sqrt(L^2 + r_c^2 - 2 L r_c sin psi), rough cutter radius r_c 76.2 mm, psi 30 deg.
            double delta = ((RNU)design.NTGT[1]).GQL, L = 0.133578822, V = 0.000635, rc = 0.0762;
            Assert.Equal(L / (L * Math.Sin(delta) + V * Math.Cos(delta)), rough.FNMT, 9);
            Assert.Equal(Math.Sqrt(L * L + rc * rc - L * rc), rough.CNMT, 9);
        }

        [Fact]
        public void ThePinionsRoughSlotIsTurnedIntoTheToothSpaceOfItsFinishFlanks()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            ((WFU)design).KDL = 35 * Math.PI / 180;
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            ODD pinion = (ODD)manufacturing.PTET[0];
            DED rough = pinion.YLMT;
            // First row, mid face. The concave flank turned by its gap bounds a tooth space with the convex flank: 0.2182 ->
            // -0.2306 rad against the convex's -0.1280 rad, a 0.1026 rad (4.0 mm) space (it was turned the other way, 0.795 rad).
            double concave = JZP.TG(JZP.CT(rough.XGET.UM, pinion.MFW.LRCT(ActiveConicalFlank.Drive)));
            double convex = JZP.TG(rough.AGET.UM);
            Assert.InRange(convex - concave, 0.100, 0.105);
            // The rough slot (its sides at 0.0580 and -0.0536 rad) is turned by the mean angle between its sides and those
            // flanks, 0.1815 rad, so that its middle is the space's; HOMT averaged two distances (6.31, 3.34 mm) into 0.0048.
            double roughMiddle = 0.5 * (JZP.TG(rough.IGET.UM) + JZP.TG(rough.PGET.UM)) - rough.HOMT;
            Assert.Equal(0.5 * (concave + convex), roughMiddle, 9);
        }

        // The new spiral set at 35 deg of the hand given, its pinion's manufacturing configuration by the CALLEMEX method.
        private static ODD SpiralPinionAt35Degrees(Hand hand)
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            ((WFU)design).KDL = 35 * Math.PI / 180;
            design.HandOfSpiral = hand;
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            return (ODD)manufacturing.PTET[0];
        }

        [Fact]
        public void ThePinionsFinishStockIsTheMaterialTheRoughSlotLeaves()
        {
            ODD pinion = SpiralPinionAt35Degrees(Hand.Left);
            // Convex flank, fourth row at mid face: at the finish point's x and radius the rough flank lies 0.0197 rad
            // (0.849 mm of arc at r 43.09 mm) on the tooth space's side (the tooth lies at larger angles), so the finish
            // cut takes that off: the stock is the gap along the finish normal, positive (it read -0.465 mm), 0.622 mm,
            // about the gap times cos 20 deg cos 35 deg. The gap was 0.634 mm while the wheel was rolled 3 mm toward its
            // toe: the pinion was 10.402 mm thick (normal) at mid face pitch, now 10.060 mm (the wheel's slot here, W +
            // 2 h_f tan 20 deg, 10.067 mm), and the rough slot centred on the space leaves about 0.171 mm more a flank,
            // 0.22 mm of arc.
            Assert.True(pinion.YLMT.BGET);
            OED finish = pinion.AIMT.KSMT[3, 4];
            ZED rough = pinion.KLMT[3, 4];
            double gap = (JZP.TG(finish.UM) - JZP.TG(rough.UM)) * JZP.BT(finish.UM);
            Assert.InRange(gap, 0.82e-3, 0.88e-3);
            Assert.InRange(pinion.NLMT(finish, rough), 0.55e-3, gap);
        }

        [Fact]
        public void ARightHandPinionsFinishStockIsTheLeftHandsMirrorImage()
        {
            ODD left = SpiralPinionAt35Degrees(Hand.Left), right = SpiralPinionAt35Degrees(Hand.Right);
            // The convex settings' fillet search took, for a right hand, the cutter's tip across the cutter (r 61.2 mm
            // at the inner section, not 34.7 mm), so they were NaN and so was every stock.
            Assert.Equal(left.AIMT.QZMT.VQL, right.AIMT.QZMT.VQL, 9);
            Assert.True(left.YLMT.BGET && right.YLMT.BGET);
            var leftStocks = left.FLMT;
            var rightStocks = right.FLMT;
            Assert.Equal(144, rightStocks.Count);
            for (int i = 0; i < leftStocks.Count; i++)
                Assert.Equal(leftStocks[i], rightStocks[i], 6);
        }
    }
}
