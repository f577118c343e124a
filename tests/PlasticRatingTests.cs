using System;
using System.Linq;
using CALLEMEX.Gears.RatingVDI2736;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using Xunit;

namespace CALLEMEX.Tests
{
    public class PlasticRatingTests
    {
        [Fact]
        public void ExamplePairInPlasticTakesItsSafetyFactorsFromTheCurvesAtItsVdi2736Temperatures()
        {
            var methods = PLG.LYY.MJUT;
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            mesh.ITGT.OHUT = MetalPlasticType.Plastic;
            mesh.PTGT.OHUT = MetalPlasticType.Plastic;
            PLG.LYY.MJUT = CylindricalGearRatingMethods.Plastic;
            // The gears take k_theta,Fla = 2100 and k_theta,FuB = 9000 for oil on POM/POM (VDI 2736-2 Table 3).
            var oil = mesh.ITGT.QTGT.YUB;
            var lubricant = oil.ZXDG;
            oil.ZXDG = VDI2736LubricantType.ISO_VG_68;
            var rating = (PlasticVDI2736GearMeshSingleFlankRating)
                ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 10, 1e7)).JTGT[0]).ISORatingForCurrentScuffingFlank;
            try
            {
                // The mesh design hands the rating mu = 0.04 for oil, continuous running (ED = 1) and
                // H_V = pi (u + 1) / (z1 u cos beta_b) (1 - eps_a + eps_1^2 + eps_2^2) = 0.1200100: alpha_wt = 21.5529 deg,
                // eps_1 = 31 / 2pi (tan 28.7529 deg - tan alpha_wt) = 0.75836, eps_2 = 0.72834, beta_b = 23.3990 deg.
                var inputs = rating.Mesh;
                Assert.Equal(0.04, inputs.FrictionCoefficient);
                Assert.Equal(1, inputs.RelativeToothEngagementTime);
                Assert.Equal(0.1200100, inputs.DegreeOfToothLossPercentage, 6);
                // POM on POM in a closed housing.
                inputs.AirTemperature = 20;
                inputs.HeatTransferResistanceOfHousing = 0.0925;
                inputs.HeatDissipatingSurfaceOfHousing = 0.1;
                var pinion = (PlasticVDI2736GearSingleFlankRating)rating.ZKGT;

                // VDI 2736-2: theta = theta_0 + P mu H_V (k / (b z (v m_n)^0.75) + R / A_G) ED^0.64, P in W, b and m_n
                // in mm, v in m/s: P = 10 N m at 1000 rpm, b = 20 mm, z = 31, v = d_w1 omega / 2 with
                // d_w1 = 2 a z1 / (z1 + z2) = 77.5 mm.
                double power = 10 * 1000 * Math.PI / 30, v = 0.0775 / 2 * 1000 * Math.PI / 30, vm = Math.Pow(v * design.UBO * 1000, 0.75);
                double flank = 20 + power * 0.04 * inputs.DegreeOfToothLossPercentage * (2100 / (20 * 31 * vm) + 0.925);
                double root = 20 + power * 0.04 * inputs.DegreeOfToothLossPercentage * (9000 / (20 * 31 * vm) + 0.925);
                Assert.Equal(flank, pinion.FlankTemperature.Value, 6);
                Assert.Equal(root, pinion.RootTemperature.Value, 6);

                // POM (acetal) curves of VDI 2736-2 at N = 1e7: sigma_F,lim = 30 - 0.22 theta + (4600 - 900 theta^0.3) N^(-1/3),
                // sigma_H,lim (ISO VG 68) = 36 - 0.0012 theta^2 + (1000 - 0.025 theta^2) N^(-0.21), MPa.
                double sigmaF = 30 - 0.22 * root + (4600 - 900 * Math.Pow(root, 0.3)) * Math.Pow(1e7, -1.0 / 3);
                double sigmaH = 36 - 0.0012 * flank * flank + (1000 - 0.025 * flank * flank) * Math.Pow(1e7, -0.21);
                Assert.Equal(sigmaF * 1e6 / pinion.ToothRootStress, pinion.BendingSafetyFactor, 6);
                Assert.Equal(sigmaH * 1e6 / pinion.FlankPressure, pinion.ContactSafetyFactor, 6);
            }
            finally
            {
                oil.ZXDG = lubricant;
                PLG.LYY.MJUT = methods;
            }
        }

        [Fact]
        public void ExamplePairInPlasticWearsByItsWearCoefficientAndToothLoss()
        {
            var methods = PLG.LYY.MJUT;
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var mesh = (QYU)design.OrderedMeshes.First();
            mesh.ITGT.OHUT = MetalPlasticType.Plastic;
            mesh.PTGT.OHUT = MetalPlasticType.Plastic;
            PLG.LYY.MJUT = CylindricalGearRatingMethods.Plastic;
            try
            {
                var rating = (PlasticVDI2736GearMeshSingleFlankRating)
                    ((VLG)((YLG)design.CreateAnalysisResult(1000 * Math.PI / 30, 10, 1e7)).JTGT[0]).ISORatingForCurrentScuffingFlank;
                rating.Mesh.DegreeOfToothLossPercentage = 0.12;
                rating.Mesh.WearCoefficientSmallerWheelDriving = rating.Mesh.WearCoefficientLargerWheelDriving = 1.2e-15;
                var pinion = (PlasticVDI2736GearSingleFlankRating)rating.ZKGT;

                // VDI 2736-2: W_m = T 2 pi N_L H_V k_w / (b z l_Fl), l_Fl the involute from the start of active
                // contact (the wheel's tip) to the pinion's tip, (rho_a1^2 - rho_start^2) / d_b1; S_W = W_zul / W_m,
                // W_zul = 0.15 m_n.
                double mn = design.UBO, beta = 25 * Math.PI / 180, alphaT = Math.Atan(Math.Tan(20 * Math.PI / 180) / Math.Cos(beta));
                double d1 = 31 * mn / Math.Cos(beta), d2 = 41 * mn / Math.Cos(beta), a = 0.09;
                double rb1 = d1 / 2 * Math.Cos(alphaT), rb2 = d2 / 2 * Math.Cos(alphaT), alphaWt = Math.Acos((rb1 + rb2) / a);
                double ra1 = d1 / 2 + mn, ra2 = d2 / 2 + mn * (1 + mesh.MFFT);
                double rhoTip = Math.Sqrt(ra1 * ra1 - rb1 * rb1), rhoStart = a * Math.Sin(alphaWt) - Math.Sqrt(ra2 * ra2 - rb2 * rb2);
                double lFl = (rhoTip * rhoTip - rhoStart * rhoStart) / (2 * rb1);
                double wear = 10 * 2 * Math.PI * 1e7 * 0.12 * 1.2e-15 / (0.02 * 31 * lFl);
                Assert.Equal(lFl, pinion.ProfileLineLength, 9);
                Assert.Equal(0.15 * mn / wear, pinion.WSValue, 6);
                Assert.Equal(wear / (0.15 * mn), pinion.MaxPhaseDamageWear, 9);
            }
            finally
            {
                PLG.LYY.MJUT = methods;
            }
        }

        [Fact]
        public void TheLubricantIsSavedWithTheDesignAndSetsTheWearCoefficient()
        {
            // The POM pair saved with the database's VDI 2736 grease names it in its design group and reads it back; the
            // mesh hands the rating the grease's mu (0.09) and the plastic table's k_w of POM on POM with grease, 1.2e-6
            // mm^3/(N m); with oil 0.12e-6 (it was 0 for every lubricant, so S_W was infinite).
            string path = System.IO.Path.GetTempFileName();
            var design = DCU.CreateObject(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Iso6336RatingTests.Example()), "plastic-gear-pair.xml"));
            Assert.Equal(0.12, OverridableBase<double>.TGUG((OverridableBase<double>)((QYU)design.OrderedMeshes.First()).IBUT) * 1e15, 9);
            design.CDGT.YUB = PXP.Instance.FCV("VDI 2736 Grease");
            design.writeTo(path);
            var loaded = DCU.CreateObject(path);
            Assert.Equal(VDI2736LubricantType.Grease, loaded.CDGT.YUB.ZXDG);
            var rating = (PlasticVDI2736GearMeshSingleFlankRating)
                ((VLG)((YLG)loaded.CreateAnalysisResult(1000 * Math.PI / 30, 10, 1e7)).JTGT[0]).ISORatingForCurrentScuffingFlank;
            Assert.Equal(0.09, rating.FrictionCoefficient);
            Assert.Equal(1.2, rating.WearCoefficient * 1e15, 9);
            // A detail the database does not hold gives way to the database's default (it left the set with none).
            System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(path).Replace("\"VDI 2736 Grease\"", "\"My Oil\""));
            Assert.Same(PXP.Instance.IRDG, DCU.CreateObject(path).CDGT.YUB);
            System.IO.File.Delete(path);
        }
    }
}
