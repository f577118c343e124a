using System;
using System.IO;
using System.Linq;
using Xunit;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX.Tests
{
    public class ShapingTests
    {
        [Fact]
        public void ExamplePinionShapersLeaveTheFinishStockAsProtuberanceOnlyWhenRoughing()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            pinion.LYHT = CylindricalMftFinishingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));

            // The rough shaper's protuberance leaves the design's mean finish stock of 0.04 mm (and its
            // residual fillet undercut allowance, 0 here) for the finish shaper, which has none.
            var rough = (YYD)pinion.DJET;
            var finish = (YYD)pinion.QJET;
            Assert.True(rough.NPV);
            Assert.Equal(0.04e-3, rough.OPV, 9);
            Assert.False(finish.NPV);
            // The helical shaper's edge circle, mapped to the transverse section, cuts the rough gear.
            Assert.False(((RSD)pinion.WJET.UKQT).CalculationStatus.EHGT);

            // Its tooth count: the 75 mm nominal diameter over the transverse module, 0.075 cos(25 deg) /
            // 2.2709 mm = 29.93, so 30, above the fewest teeth that keep the shaper from undercut,
            // 2 cos(beta) / (1 - cos(alpha_t)) (h_f0* - x_0); a pointed-tip search stopped at once at the
            // range's end made that 10000 (a 25 m shaper).
            Assert.Equal(30, rough.SYO);
            double fewest = 2 * Math.Cos(rough.MBO) / (1 - Math.Cos(rough.DVGT)) * (rough.JPJT - rough.AEJT.WNJT.ROXT.Value);
            Assert.Equal(fewest, rough.HNJT, 9);
        }
    

        [Fact]
        public void ExamplePinionFormWheelGrindsItsNominalThicknessFromTheLeastFinishCutterRadius()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            pinion.LYHT = CylindricalMftFinishingMethods.FormWheelGrinding;
            Assert.True(pinion.JQET(false));

            // The form wheel takes the gear's module (it had none, so it was refused as 'Please select a
            // cutter.'); its centre sits its radius (100 mm) beyond the least finish cutter radius, half the
            // thickest rough tooth's root diameter plus the clearance factor 0.25 m_n, and it grinds the
            // design's nominal thickness.
            var wheel = (SYD)pinion.QJET;
            Assert.Equal(design.UBO, wheel.UBO, 12);
            Assert.False(pinion.ZJET.Status.EHGT);
            var ground = (GSD)pinion.ZJET.UKQT;
            double leastRadius = 0.5 * pinion.WJET.MKQT.RootDiameter + pinion.IQET * design.UBO;
            Assert.Equal(leastRadius + wheel.OXV, ground.HDUT, 9);
            Assert.Equal(((KGM)pinion.BNL).XNV, ground.ReferenceCircleToothThickness, 7);
        }

        [Fact]
        public void ShaperReportsItsNominalShapesErrors()
        {
            // The shaper's status takes in its nominal shape's (YBD), as every cutter's does: an edge radius
            // above the single circle maximum leaves no room for the main blade.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.LYHT = CylindricalMftFinishingMethods.Shaping;
            Assert.True(pinion.JQET(false));
            var shaper = (YYD)pinion.QJET;
            Assert.False(shaper.Status.EHGT);
            shaper.KPV = 2 * ((YBD)shaper.FPV).HBJT;
            Assert.Contains(shaper.Status.SZRG, e => e.ToString().Contains("Single Circle Maximum Edge Radius"));
        }
        [Fact]
        public void ExamplePinionRoughShaperWithProtuberanceCutsItsFilletFromItsShoulderAndTheRootWithItsTip()
        {
            // The rough shaper's protuberance blade leans so steeply that its normals miss the shaper's
            // pitch circle: it cuts nothing. Its edge circle cuts from the shoulder where its normal
            // touches the pitch circle, |sin| = 1 to the search's tolerance; the asin there was NaN, so
            // the fillet's first point and the rough root diameter were NaN.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            var cut = (XSD)pinion.WJET.UKQT;
            GSM fillet = cut.Calculation.PT[FlankSections.FilletProfile];
            Assert.False(double.IsNaN(fillet.ER.XEY) || double.IsNaN(fillet.JR.XEY));
            // The shaper's tip circle sweeps the root: d_f = 2 (a_0 - d_a0 / 2) = 71.999 mm.
            Assert.Equal(2 * (cut.HDUT - cut.EIUT.ASGT), cut.RootDiameter, 9);
        }

        [Fact]
        public void ShapersActualProtuberanceIsItsEdgesGreatestOffsetBeyondTheMainBlade()
        {
            // The actual protuberance took the closest approach of the edge to the main blade, where the edge
            // crosses it: 3e-15 m. The edge circle bulges 40.0 um beyond the main involute, the requested 40 um.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            var shaper = (YYD)pinion.DJET;
            Assert.Equal(40e-6, shaper.OPV, 9);
            Assert.InRange(shaper.KPJT, 39.9e-6, 40.1e-6);
        }

        [Fact]
        public void ExamplePinionsVirtualSpurShaperKeepsTheShapersToothThickness()
        {
            // The ISO 6336-3 virtual gears are cut by the shaper's virtual spur shaper (DOV), made through a
            // copy of the shaper (GOO): the copy lost its tooth thickness (0, shift -2.158), so the virtual
            // shaper was pointed below its tip and the rough cutter simulation had errors.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            var shaper = (YYD)pinion.DJET;
            var spur = (YYD)shaper.DOV();
            Assert.Equal(shaper.KNJT.HSJT, spur.KNJT.HSJT, 12);
            // Pointed where inv(alpha) = s_n / d_v + inv(20 deg) + sigma_P / r_bv: 97.0629 mm on the 39.30-tooth spur shaper.
            double a = 20 * Math.PI / 180, d = spur.SYO * spur.UBO, rb = d / 2 * Math.Cos(a);
            double inv = spur.KNJT.HSJT / d + Math.Tan(a) - a + spur.OPV / rb, lo = 0, hi = 1.5;
            for (int i = 0; i < 60; i++) { double m = (lo + hi) / 2; if (Math.Tan(m) - m < inv) lo = m; else hi = m; }
            Assert.Equal(2 * rb / Math.Cos(lo), spur.KNJT.GSJT, 9);
            Assert.False(pinion.WJET.JKQT.CalculationStatus.EHGT);
        }

        [Fact]
        public void SpurPinionFinishShaperCutsAnInvoluteAndTheRootAtTheCentreDistanceLessItsTip()
        {
            // The shaper's turn for each point of its form took the pitch point on the cutter's +x axis and
            // the far crossing of the normal with the pitch circle: the main profile's turns (3.9-4.3 rad) left
            // [-pi, pi] and the cut had no main profile ('Unable to generate a main profile').
            // The spur pair 20/40, m 3 mm, a 90 mm (unshifted).
            var design = CutFormTests.SpurPair();
            JKD pinion = design.SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            pinion.LYHT = CylindricalMftFinishingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));
            HSD calc = ((RSD)pinion.ZJET.UKQT).Calculation;
            Proflare cut = calc.PT;
            // Centre distance of the unshifted 42-tooth shaper: m (z + z0) / 2 = 3 * 62 / 2 = 93 mm.
            var shaper = (YYD)pinion.QJET;
            Assert.Equal(42, shaper.SYO);
            Assert.Equal(0.093 - ((XBD)calc.GU).MOV[FlankSections.RootCircle].ER.XEY, cut[FlankSections.RootCircle].JR.XEY, 9);
            // The involute of base radius 30 cos 20 deg: psi + inv(alpha_r) holds along the flank.
            GSM flank = cut[FlankSections.MainProfile];
            double rb = 0.03 * Math.Cos(20 * Math.PI / 180), first = double.NaN;
            for (int i = 1; i < 8; i++)
            {
                var q = flank.VQ(flank.TRange.Min + flank.TRange.Spread * i / 8);
                if (q.XEY < 0.0285 || q.XEY > 0.0325) continue;
                double alpha = Math.Acos(rb / q.XEY), held = Math.PI / 2 - q.PXET + Math.Tan(alpha) - alpha;
                if (double.IsNaN(first)) first = held;
                Assert.Equal(first, held, 6);
            }
            Assert.False(double.IsNaN(first));
        }

        [Fact]
        public void AHelicalPinionRoughedByShapingHasItsAverageToothFinished()
        {
            // A 20/45 pair (m_n 2.5 mm, beta 15 deg, pinion x 0.5), the pinion shaped and hobbed. The rough's tip circle and flank join
            // 1.07e-12 m apart (their crossing on the helical cut), so the loop between the rough's and the finish cut's paths crossed
            // itself there (a join was one vertex within 1e-12 m) and the envelope kept the rough: the Average's s_n 4.90205 mm.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, File.ReadAllText(Iso6336RatingTests.Example()).Replace("NormalModule=\"0.0022709308609519764\"", "NormalModule=\"0.0025\"")
                .Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"0.2617993877991494\"").Replace("NumberOfTeeth=\"31\"", "NumberOfTeeth=\"20\"")
                .Replace("NumberOfTeeth=\"41\"", "NumberOfTeeth=\"45\"").Replace("RootGearAddendumModificationFactor=\"0\"", "RootGearAddendumModificationFactor=\"0.5\"")
                .Replace("ThicknessData=\"0,,,,,0,,,\"", "ThicknessData=\"0.5,,,,,0,,,\"").Replace("CentreDistance=\"0.09\"", "CentreDistance=\"0.08530923\""));
            JKD pinion = ((PWU)DCU.CreateObject(path)).SQFT.NTGT[0];
            File.Delete(path);
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true) && pinion.JQET(false));
            // The design's s_n pi m / 2 + 2 x m tan(20 deg) = 4.83692 mm, less half its 0.04 mm tolerance.
            double nominal = Math.PI * 0.0025 / 2 + 2 * 0.5 * 0.0025 * Math.Tan(20 * Math.PI / 180);
            Assert.Equal(nominal - 0.02e-3, pinion.ZJET.UKQT.ReferenceCircleToothThickness, 9);
        }

        [Fact]
        public void APinionTypeCuttersShaperTakesItsAddendumAndDedendumInNormalModules()
        {
            // The example pinion (helix 25 deg) given by a pinion type cutter (PinionTypeCutter.cs, built as AUM).
            // Its shaper (the AGMA shaper, KFL) takes the cutter's addendum and dedendum factors in normal modules,
            // as its tip radius is d_0 / 2 + (h_a0* + x_0) m_n: together the gear's whole depth, (d_a - d_f) / 2 / m_n
            // = 2.25. Taken in transverse modules they gave 2.25 cos(beta) = 2.039, a shaper tip too low for its edge
            // radius ('Edge Radius must not be greater than Single Circle Maximum Edge Radius').
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            DZU pinion = design.NTGT[0];
            pinion.PYFT = GeometrySpecificationType.PinionTypeCutter;
            AUM cutter = pinion.RSFT.ZGXT;
            YYD shaper = cutter.SUXT;
            Assert.Equal(2.25, (cutter.NUQT - cutter.OUQT) / 2 / design.UBO, 9);
            Assert.Equal(2.25, shaper.EPJT + shaper.JPJT, 9);
            Assert.False(shaper.Status.EHGT);
        }

        // A new train's annulus, roughed by its shaper and finished by the method given, its cutters made.
        internal static JKD Annulus(CylindricalMftFinishingMethods finishing)
        {
            var train = (SDM)new SDM(LDM.LYY).MJY();
            JKD annulus = train.SQFT.NTGT.Single(g => g.BNL.Name == "Annulus");
            annulus.LYHT = finishing;
            Assert.True(annulus.JQET(true));
            Assert.True(annulus.JQET(false));
            return annulus;
        }

        [Fact]
        public void AHelicalAnnulussVirtualGearIsCutFromItsVirtualTipCircleAndFinishedWithinIt()
        {
            // A new train made helical: 20/31/82 teeth, m_n 2.5 mm, beta 15 deg, a 66 mm. The annulus's virtual gear (z_n -90.041)
            // was cut from a blank whose tip circle took the signed d_n - d (-12.871 mm) on the unsigned tip radius, 98.683 mm, inside
            // the gear, so the rough kept the virtual shaper's root path as its tip (d_a -222.857 mm), the finish shaper's ran along
            // it, and the envelope of the two went on past 600 s.
            JKD annulus = CylindricalSetDesignTests.Train("0.0025", 15 * Math.PI / 180, new[] { "20", "31", "82" }, "0.066").SQFT.NTGT.Single(g => g.BNL.Name == "Annulus");
            annulus.LYHT = CylindricalMftFinishingMethods.Shaping;
            Assert.True(annulus.JQET(true) && annulus.JQET(false));
            // d_an = d_n + d_a - d = -225.102347 - 210.236191 + 212.231617 mm (d_n = d / cos^2 beta_b, beta_b 13.8345 deg).
            Assert.Equal(-0.223106921, annulus.WJET.QKQT.TipDiameter, 9);
            GZD finish = annulus.ZJET.QKQT;
            Assert.False(finish.CalculationStatus.EHGT);
            Assert.Equal(-0.223106921, finish.TipDiameter, 9);
            Assert.Equal(annulus.ZJET.UKQT.IUQT, finish.IUQT, 12);
            // Its critical section, where the fillet's tangent leans 60 deg from the tooth centre line (by hand on its points:
            // 3.65306 mm off the line, r 117.0812 mm): root chord 7.30611 mm, fillet radius 0.73924 mm; the actual gear's
            // transverse root fillet radius is taken there.
            Assert.Equal(7.30611e-3, finish.BTQT, 7);
            Assert.Equal(0.73924e-3, finish.ZTQT, 7);
            Assert.False(double.IsNaN(annulus.ZJET.UKQT.TransverseRootFilletRadius));
        }

        [Fact]
        public void AnAnnulusIsShapedToTheRootItsShaperCutsAndFinishedOnItsDesignInvolute()
        {
            // A new train's annulus (67 teeth, m_n 3.3 mm, alpha_n 22.5 deg) by its 23-tooth shaper (d_a0 88.11 mm). The shaper took
            // an external gear's half turn and its pitch point on its own x axis, so nothing cut the annulus ('Unable to calculate
            // gear shape. Sequence contains no matching element').
            JKD annulus = Annulus(CylindricalMftFinishingMethods.Shaping);
            var rough = (XSD)annulus.WJET.UKQT;
            var finish = (XSD)annulus.ZJET.UKQT;
            Assert.False(rough.CalculationStatus.EHGT || finish.CalculationStatus.EHGT);
            // x_0 = -x_2, so alpha_w = alpha and a_0 = (z_0 + z_2) m / 2 = -44 * 3.3 / 2 = -72.6 mm: d_f = 2 a_0 - d_a0 = -233.31 mm.
            Assert.Equal(-0.0726, rough.HDUT, 9);
            Assert.Equal(-0.23331, rough.RootDiameter, 9);
            // The rough shaper's 0.04 mm protuberance leaves 2 * 0.04 / cos(22.5 deg) on the design's thickness, which the finish cuts.
            Assert.Equal(finish.IUQT + 0.08e-3 / Math.Cos(22.5 * Math.PI / 180), rough.IUQT, 9);
            // The finished flank, angle psi from the space centre: psi + inv(alpha) = e / d + inv(alpha_t) = 0.053082 rad.
            GSM flank = finish.PEQT[FlankSections.MainProfile];
            double e = Math.PI * 0.0033 - finish.IUQT;
            for (int i = 0; i <= 8; i++)
            {
                var q = flank.VQ(flank.TRange.Min + flank.TRange.Spread * i / 8);
                double alpha = Math.Acos(0.11055 * Math.Cos(22.5 * Math.PI / 180) / q.XEY);
                Assert.Equal(e / 0.2211 + Math.Tan(22.5 * Math.PI / 180) - 22.5 * Math.PI / 180, Math.PI / 2 - q.PXET + Math.Tan(alpha) - alpha, 7);
            }
            // The planet's tip (41.58 mm) meets the annulus on the internal mesh's line of action, beyond the planet's base tangent
            // point: d = 2 sqrt(r_b^2 + (a sin alpha + sqrt(r_a^2 - r_b,planet^2))^2) = -230.130 mm (external pairs take the roll off it).
            Assert.Equal(-0.230129762, finish.LowestSAPDiameter, 9);
            // At a NaN pressure angle the internal mesh's contact ratio is NaN, as the design prints it (the sign of the
            // mate's NaN base radius threw).
            var unset = (SDM)new SDM(LDM.LYY).MJY();
            unset.MWRT[1].JBO = double.NaN;
            Assert.True(double.IsNaN(unset.MWRT[1].FYGT));
            // The thinnest finish takes the thickest rough's stock down to the SAP, past the rough's root form (230.021 mm), where
            // the protuberance's undercut leaves 64.349 um of arc by hand (the window's signed radii took in none of it: 67.48 um).
            Assert.InRange(((XSD)annulus.ZJET.DKQT).MinimumFinishStockArcLength, 64.33e-6, 64.37e-6);
            // Its tip clears the shaper's base tangent point, sqrt(109.23^2 - 102.135^2) = 38.7 mm beyond its own against
            // |a_0| sin(alpha_w) = 27.8 mm, the form circle lies 7.095 mm beyond the base circle, and the tangent at the tip form
            // leans alpha_a + s_a / d_a = 0.362412 + 0.010554 rad from the tooth centre line.
            Assert.False(finish.Undercut.Value);
            Assert.Equal((0.21846 - 0.204269764638245) / 2, finish.BaseToFormRadiusClearance, 12);
            Assert.Equal(0.372967, finish.ChamferTransverseAngleAtTipFormPoint, 6);
            // The virtual gear's ISO 6336-3 root values at its worst section, loaded at the outer point of single contact of a
            // 1.4897 contact ratio (the SAP above): by hand h_Fe 4.7224 mm, Y_F 0.8123, Y_S 3.4998.
            GZD root = annulus.ZJET.QKQT;
            Assert.Equal(4.7224e-3, root.PTQT, 7);
            Assert.Equal(0.812, root.DDQT, 3);
            Assert.Equal(3.500, root.UDQT, 3);
        }
}
}
