using System;
using System.IO;
using Xunit;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX.Tests
{
    public class FormWheelTests
    {
        [Fact]
        public void SpurPinionFormWheelCopiesItsTipRoundingIntoTheFilletAndGivesTheIsoRootChordByHand()
        {
            // A new pair made spur, 20/40, m 3 mm, a 90 mm (unshifted).
            string path = Path.GetTempFileName();
            try
            {
                Program.Main(new[] { "new", "CylindricalGearPairDesign", path });
                File.WriteAllText(path, File.ReadAllText(path).Replace("NormalModule=\"0.0022709308609519764\"", "NormalModule=\"0.003\"")
                    .Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"0\"").Replace("NumberOfTeeth=\"31\"", "NumberOfTeeth=\"20\"")
                    .Replace("NumberOfTeeth=\"41\"", "NumberOfTeeth=\"40\""));
                var design = (PWU)DCU.CreateObject(path);
                JKD pinion = design.SQFT.NTGT[0];
                Assert.True(pinion.JQET(true));
                pinion.LYHT = CylindricalMftFinishingMethods.FormWheelGrinding;
                Assert.True(pinion.JQET(false));
                // The wheel's pitch point meets its profile once: its root arc runs from the flank to the gap's
                // middle (it ran back into the tooth, 'Sequence contains more than one element').
                Assert.False(pinion.ZJET.Status.EHGT);
                var ground = (GSD)pinion.ZJET.UKQT;
                Proflare wheel = ground.HUQT.TWJT;
                GZD section = pinion.ZJET.QKQT;

                // The flank below the base circle runs radially at psi_b = s_n / d + inv(20 deg) from the tooth's
                // middle, the wheel's edge (rho = 0.3 m_n = 0.9 mm) rounds it into the root arc of radius r_X, which
                // stands 0.25 m_n above the rough root. The ground gear is what both cuts leave: below its rounding,
                // whose 30 deg tangent point lies 0.45 mm above r_X, the rough hob's protuberance had cut deeper, so
                // the ISO section (fillet tangent at 30 deg) lies on the rough fillet and rho_F, s_Fn are the rough
                // gear's (the wheel's cut alone, put in place of the rough sections, gave rho_F = 0.9 mm).
                double alpha = 20 * Math.PI / 180;
                double psiB = ground.ReferenceCircleToothThickness / 0.06 + Math.Tan(alpha) - alpha;
                Assert.Equal(Math.PI / 2 - psiB, wheel.FilletProfile.ER.PXET, 6);
                GZD rough = pinion.WJET.QKQT;
                Assert.Equal(rough.ZTQT, section.ZTQT, 12);
                Assert.Equal(rough.BTQT, section.BTQT, 12);
                Assert.NotEqual(0.0009, section.ZTQT, 4);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SpurPinionFormWheelLoadAngleIsIsosByHand()
        {
            // The spur pair 20/40, m 3 mm, a 90 mm (unshifted).
            var design = CutFormTests.SpurPair();
            JKD pinion = design.SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            pinion.LYHT = CylindricalMftFinishingMethods.FormWheelGrinding;
            Assert.True(pinion.JQET(false));
            // ISO 6336-3: the load angle at a radius r is alpha_r - gamma_r, gamma_r = (pi/2 + 2 x tan alpha_n) / z + inv alpha_n
            // - inv alpha_r = s_n / d + inv alpha_n - inv alpha_r, with x the ground tooth's profile shift coefficient (CZD
            // read the thickness on the generating circle, which a form wheel has not: NaN, and so the worst ISO fillet).
            GZD virtualGear = pinion.ZJET.JKQT;
            double sn = virtualGear.ETQT.ReferenceCircleToothThickness * 1000, a = 20 * Math.PI / 180;
            double alphaA = Math.Acos(30 * Math.Cos(a) / 33), gammaA = sn / 60 + Math.Tan(a) - a - (Math.Tan(alphaA) - alphaA);
            Assert.Equal(alphaA - gammaA, new CZD(virtualGear).ET(0.033), 9);
            Assert.False(double.IsNaN(pinion.ZJET.ORQT[0].YDQT));
        }

        [Fact]
        public void AnAnnulusIsGroundOnItsDesignInvoluteByAWheelItsGearsRadiusCaps()
        {
            // A new train's annulus (67 teeth, m_n 3.3 mm, alpha_n 22.5 deg), shaped, then form wheel ground. The wheel's flank lay
            // on the negative base radius, through the gear centre, the wheel ground had the default 100 mm radius, and its pressure
            // angle was taken at the diameter 0 (NaN): 'Please select a cutter.'
            JKD annulus = ShapingTests.Annulus(CylindricalMftFinishingMethods.FormWheelGrinding);
            Assert.False(annulus.ZJET.Status.EHGT);
            var ground = (GSD)annulus.ZJET.UKQT;
            // The wheel, 0.8 x 0.49 d_a = 85.636 mm in radius, is centred that far inside the least finish cutter radius, -115.800 mm.
            Assert.Equal(-0.0301635, ground.HDUT, 7);
            Assert.Equal(0.00338759, ground.IUQT, 8);
            // Its 1.2 mm edge, tangent to the involute and to the wheel's root arc at r 115.830 mm, leaves the form circle at 230.3595 mm.
            Assert.Equal(-0.2303595, ground.RootFormDiameter, 7);
            GSM flank = ground.PEQT[FlankSections.MainProfile];
            for (int i = 0; i <= 8; i++)
            {
                var q = flank.VQ(flank.TRange.Min + flank.TRange.Spread * i / 8);
                double alpha = Math.Acos(0.11055 * Math.Cos(22.5 * Math.PI / 180) / q.XEY);
                Assert.Equal(0.053082, Math.PI / 2 - q.PXET + Math.Tan(alpha) - alpha, 6);
            }
        }
    }
}
