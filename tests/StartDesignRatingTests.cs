using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class StartDesignRatingTests
    {
        // Loads a new design of the kind, written through the start.
        internal static DCU NewDesign(string kind)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            TextWriter console = Console.Out;
            try
            {
                Console.SetOut(TextWriter.Null);
                Program.Main(new[] { "new", kind, path });
                return DCU.CreateObject(path);
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(path);
            }
        }

        [Fact]
        public void NewKlingelnbergSetIsRatedToKn3030()
        {
            DCU design = NewDesign("KlingelnbergSpiralBevelSetDesign");
            // Both gears share the default material: case hardened, as hard as its class allows at least, 720 HV.
            Assert.Equal(720, ((WXU)design.Gears.First()).SDV.ICV);
            var set = design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
            var rating = (CAG)((IXG)((AXG)set).JTGT[0]).UIGT;

            // 9 / 54 teeth, mean normal module 10.5 mm, mean spiral angle 30 deg: F_mt = 2 T1 / d_m1 with
            // d_m1 = z1 m_n / cos(beta_m); K_beta = 1.5 x 1.5 (KN 3030 table 5.3, industrial use, neither gear
            // straddle mounted); S_H = sigma_HG / sigma_H.
            Assert.Equal(2 * 100 / (9 * 0.0105 / Math.Cos(Math.PI / 6)), rating.QPGT, 6);
            Assert.Equal(2.25, rating.SPGT, 12);
            Assert.Equal(rating.CNGT / rating.ZNGT, rating.XNGT, 9);
            // The set's safety factors are those its flank ratings rate: contact (pitting) S_H, bending
            // S_F = sigma_FG / sigma_F of the weaker gear, and static contact with the static stress number.
            Assert.Equal(rating.XNGT, set.MKGT, 9);
            Assert.Equal(Math.Min(rating.ZKGT.LPGT, rating.SKGT.LPGT), set.UKGT, 9);
            Assert.Equal(3.44e9 * rating.KNGT * rating.FNGT / rating.ZNGT, set.JKGT, 9);
        }

        [Fact]
        public void NewSpiralBevelSetIsRatedToGleason()
        {
            var rating = (EAG)NewDesign("SpiralBevelGearSetDesign").CreateAnalysisResult(104.72, 100, 1e7);
            UIG mesh = rating.JTGT[0].SYDT;
            DIG wheel = mesh.SKGT;
            // The wheel's geometry factor J is its meshed gear's for the flank the pinion's torque drives
            // (convex), the reliability factor K_R the set's Gleason minimum factor of safety, 1.
            var meshed = (SOU)rating.JTGT[0].MFW.MeshedWheel;
            Assert.Equal(meshed.YWCT, mesh.PKGT.YAGT.VWGT, 12);
            Assert.InRange(meshed.YWCT, 0.1, 0.3);
            Assert.Equal(1.0, mesh.PKGT.SBDT.Value);
            // The rating shows the mesh's geometry factor inputs: its inertia factor C_i and contact ratio.
            var meshDesign = (XOU)rating.JTGT[0].MFW;
            Assert.Equal(meshDesign.KIGT, mesh.LYGT, 12);
            Assert.Equal(meshDesign.FYGT, mesh.FYGT, 12);
            double j = meshed.YWCT;

            // 14 / 43 teeth, outer module 6.35 mm, face 20 mm: S_t = W_t K_o K_s K_m / (K_v F m J) with
            // W_t = 2 T1 / (z1 m); S_wt = s_at K_L / (K_T K_R), with the Gleason default material's s_at 206.846 MPa and
            // K_L = (6e6 / N)^(1 / 5.68) (its Gleason curve, 1 from 6e6) at the wheel's 10^7 14/43 cycles; S_F = S_wt / S_t,
            // and the flank's fatigue safety factor is read so (the AGMA default material's before: the defaults were swapped).
            double wt = 2 * 100 / (14 * 0.00635), n = 1e7 * 14 / 43;
            double st = wt * mesh.ZYGT.Value * mesh.HLGT.Value * mesh.ZUTT / (mesh.PUV.Value * 0.02 * 0.00635 * j);
            Assert.Equal(st, wheel.MMV, 3);
            Assert.Equal(206.846e6 * Math.Pow(6e6 / n, 1 / 5.68) / st, wheel.CMV, 5);
            Assert.Equal(wheel.CMV, wheel.SafetyFactor(CALLEMEX.Materials.FailureModes.BendingFatigue), 9);

            // Scoring's assumed maximum pinion torque T_PA = min(s_at / Q, (s_ac / Z)^2), with the pinion's strength
            // factor Q (s_t = Q T, psi per lb in) of its driving concave flank and durability factor Z: here s_at / Q,
            // 206.846 MPa = 30000 psi.
            var pinion = (SOU)rating.JTGT[0].MFW.MeshedPinion;
            Assert.Equal(206.846e6 / 6894.757 / pinion.KUL * 0.1129848, mesh.MWGT, 2);
        }

        [Fact]
        public void NewWormSetMeshEfficiencyIsThatOfADrivingWorm()
        {
            var rating = (IIG)NewDesign("WormSetDesign").CreateAnalysisResult(1450 * Math.PI / 30, 100, 1e7);
            PIG mesh = rating.JTGT[0];
            // One start, q = 12, friction angle 4 deg: eta = tan(gamma) / tan(gamma + rho) (ISO/TS 14521), and
            // the energy lost is (1 - eta) of the energy the worm puts in over its cycles.
            double leadAngle = Math.Atan(1.0 / 12), frictionAngle = 4 * Math.PI / 180;
            Assert.Equal(Math.Tan(leadAngle) / Math.Tan(leadAngle + frictionAngle), mesh.NDV, 12);
            Assert.Equal((1 - mesh.NDV) * 100 * 2 * Math.PI * 1e7, mesh.ZXGT, 3);
        }

        [Fact]
        public void NewWormSetsWheelGearIsDrawnFromItsThroatTipToItsRootDiameter()
        {
            // z_2 42, m 8 mm: d_a2 = d_2 + 2 h_a2 = 352 mm, d_f2 = d_2 - 2 h_f2 = 316.8 mm (h_f2 1.2 m), outside the base
            // circle (d_2 cos 20 deg = 315.7 mm); the teeth were drawn down to d_2 - 2 h_a2 = 320 mm.
            var design = (LCU)NewDesign("WormSetDesign");
            var teeth = (TBM)design.CreateDrawable("Wheel Gear").Content;
            Assert.Equal(0.3168 / 2, teeth.Outline.Min(p => p.XEY), 9);
            Assert.Equal(0.352 / 2, teeth.Outline.Max(p => p.XEY), 9);
        }

        [Fact]
        public void AShiftedWormWheelsToothIsThickerByTwoXTanAlphaModulesAtItsReferenceDiameter()
        {
            // z_2 42, m 8 mm, 20 deg, x_2 0.5: s_2 = m (pi / 2 + 2 x_2 tan 20 deg), so the involute at d_2 = 336 mm lies
            // s_2 / d_2 from the tooth's centre line.
            var mesh = ((LCU)NewDesign("WormSetDesign")).MWRT[0];
            mesh.ESRT = 0.5;
            ETE flank = mesh.DAGT.EHKT;
            double inner = flank.TRange.Min, outer = flank.TRange.Max;
            bool outwards = flank.VQ(outer).XEY > flank.VQ(inner).XEY;
            for (int i = 0; i < 100; i++)
            {
                double t = (inner + outer) / 2;
                if (flank.VQ(t).XEY < 0.336 / 2 == outwards) inner = t; else outer = t;
            }
            double halfAngle = Math.Abs(Math.PI / 2 - flank.VQ(inner).PXET);
            Assert.Equal(0.008 * (Math.PI / 2 + 2 * 0.5 * Math.Tan(20 * Math.PI / 180)) / 0.336, halfAngle, 9);
        }

        [Fact]
        public void NewFaceSetHasItsUndercutLimitAndIsRated()
        {
            var design = (TIU)NewDesign("FaceSetDesign");
            // 20 / 100 teeth, module 2.54 mm, 20 deg, 90 deg shafts: the face gear's inner radius is where the
            // pinion's radius of curvature reaches r_b^2 / (r_f1 + 0.25 m), scaled by the ratio from r_1.
            double m = 0.00254, r1 = 10 * m, rb = r1 * Math.Cos(20 * Math.PI / 180), rf = r1 - 1.25 * m;
            Assert.Equal(50 * m + (rb * rb / (rf + 0.25 * m) - r1) * 5, design.DAGT.NZKT, 9);

            var rating = (TOG)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7);
            var flanks = (TLG)rating.JTGT[0].FUV;
            // F_t = 2 T1 / d1, and the set takes the smaller of its flanks' contact safety factors.
            Assert.Equal(2 * 100 / (20 * m), flanks.KDUT, 6);
            Assert.Equal(Math.Min(((OBG)flanks.ZKGT).ContactSafetyFactor, ((OBG)flanks.SKGT).ContactSafetyFactor), rating.MKGT, 9);
        }

        [Fact]
        public void NewStraightDiffBevelSetCarriesItsTorqueAtItsMeanPitchRadius()
        {
            DCU design = NewDesign("StraightDiffBevelGearSetDesign");
            var mesh = (SXG)(object)design.CreateAnalysisResult(1000 * Math.PI / 30, 100, 1e7).JTGT[0];
            var pinion = mesh.JIGT.First(gear => !gear.MFW.VRL);
            var wheel = (XVU)mesh.JIGT.First(gear => gear.MFW.VRL).MFW.RIV;

            // Mean cone distance R_m = d_e2 / (2 sin delta_2) - b / 2 (ISO 23509), mean pitch radius
            // r_m1 = R_m sin delta_1, F_mt = T_1 / r_m1.
            double meanConeDistance = wheel.JEL / (2 * Math.Sin(wheel.GQL)) - wheel.JRV / 2;
            Assert.Equal(100 / (meanConeDistance * Math.Sin(pinion.MFW.GQL)), pinion.IBDT, 6);
            // The mesh's pitch line velocity (the friction models' speed, ISO/TR 14179) v = omega_1 r_m1.
            Assert.Equal(1000 * Math.PI / 30 * meanConeDistance * Math.Sin(pinion.MFW.GQL), mesh.MFW.SGL(1000 * Math.PI / 30), 9);
            // AGMA 2003 elastic coefficient C_p = sqrt(1 / (pi ((1 - nu_1^2) / E_1 + (1 - nu_2^2) / E_2))).
            var materials = design.Gears.Select(gear => ((JCU)gear).SDV).ToList();
            Assert.Equal(Math.Sqrt(1 / (Math.PI * materials.Sum(m => (1 - m.DWHT * m.DWHT) / m.ELO))), ((ConicalGearMeshDesign)mesh.MFW).PTFT, 6);
            // The peak bending stress takes the mesh design's load distribution factor K_m (1 until set), and J:
            // a finite stress and safety factor.
            Assert.Equal(1.0, mesh.ZUTT);
            Assert.InRange(pinion.OIGT, 1, 1000);
        }

        [Fact]
        public void BevelLtcaInjectionIsTheManufacturingConfigurationAndAHypoidSetSaysWhyItHasNoGeometry()
        {
            var design = (LNU)NewDesign("SpiralBevelGearSetDesign");
            // The ease-off TCA runs on a manufacturing configuration's analysis.
            var ltca = design.GetInjection(CALLEMEX.Gears.GearSetModes.BevelLTCA);
            Assert.IsType<QMD>(ltca);
            Assert.Same(ltca, design.HHL(CALLEMEX.Gears.GearSetModes.BevelManufacturing));
            var hypoid = (UAU)NewDesign("HypoidGearSetDesign");
            Assert.Contains("Gleason CAGE link", hypoid.XTKT.ToString());
        }

        [Fact]
        public void NewSpiralBevelWheelHasItsGeneratingMachineSettings()
        {
            var design = (LNU)NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(CALLEMEX.Gears.GearSetModes.BevelManufacturing);
            var settings = (HQD)manufacturing.MIMT.LWMT.NT;
            var wheel = manufacturing.MIMT.MFW;
            // A generated wheel (Gleason, generating tilt): machine root angle = root angle, ratio of roll
            // cos(delta - delta_f) / sin(delta), radial setting sqrt(A^2 + r_c^2 - 2 A r_c sin(psi)) from the mean
            // cone distance A, the cutter radius r_c and the mean spiral angle psi.
            double a = design.UXCT, rc = wheel.MQL.OXV, psi = design.DAGT.KDL;
            Assert.Equal(wheel.CRCT, settings.ZT, 12);
            Assert.Equal(Math.Cos(wheel.GQL - wheel.CRCT) / Math.Sin(wheel.GQL), settings.UG, 9);
            Assert.Equal(Math.Sqrt(a * a + rc * rc - 2 * a * rc * Math.Sin(psi)), settings.PT, 9);
        }
    }
}
