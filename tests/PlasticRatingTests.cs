using System;
using System.Linq;
using CALLEMEX.Gears.RatingVDI2736;
using CALLEMEX.Materials;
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
                // POM on POM in a closed housing, continuous running.
                var inputs = rating.Mesh;
                inputs.AirTemperature = 20;
                inputs.FrictionCoefficient = 0.04;
                inputs.DegreeOfToothLossPercentage = 0.12;
                inputs.RelativeToothEngagementTime = 1;
                inputs.HeatTransferResistanceOfHousing = 0.0925;
                inputs.HeatDissipatingSurfaceOfHousing = 0.1;
                var pinion = (PlasticVDI2736GearSingleFlankRating)rating.ZKGT;

                // VDI 2736-2: theta = theta_0 + P mu H_V (k / (b z (v m_n)^0.75) + R / A_G) ED^0.64, P in W, b and m_n
                // in mm, v in m/s: P = 10 N m at 1000 rpm, b = 20 mm, z = 31, v = d_w1 omega / 2 with
                // d_w1 = 2 a z1 / (z1 + z2) = 77.5 mm.
                double power = 10 * 1000 * Math.PI / 30, v = 0.0775 / 2 * 1000 * Math.PI / 30, vm = Math.Pow(v * design.UBO * 1000, 0.75);
                double flank = 20 + power * 0.04 * 0.12 * (2100 / (20 * 31 * vm) + 0.925);
                double root = 20 + power * 0.04 * 0.12 * (9000 / (20 * 31 * vm) + 0.925);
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
    }
}
