using System;
using CALLEMEX;
using Xunit;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX.Tests
{
    public class CutEdgeGeometryTests
    {
        [Fact]
        public void SolveContactDepthFindsTheTravelAtWhichTheRolledFlankPointLiesAtTheTargetDistance()
        {
            double rad = Math.PI / 180;
            CutEdgeGeometry.SetParameters(3.14, 50, 0, 2.25, 0.38, 0.38, 30, 0.25, 0.25, 0.3, 0.3, 0.5, 0.5, 20 * rad, 20 * rad, 0, 0, 0);
            double travel = 1.0, x = 0, y = 0, nx = 0, ny = 0;
            CutEdgeGeometry.EvaluateFlankPoint(ref travel, ref x, ref y, ref nx, ref ny);
            double target = Math.Sqrt(x * x + y * y);

            double found = 0, px = 0, py = 0, dx = 0, dy = 0;
            CutEdgeGeometry.SolveContactDepth(ref found, ref target, ref px, ref py, ref dx, ref dy);

            Assert.Equal(target, Math.Sqrt(px * px + py * py), 6);
            Assert.Equal(1.0, found, 4);
        }

        [Fact]
        public void ExamplePinionsRackShaperTakesTheLargestEdgeCircleItsTipCornerHolds()
        {
            // The rack's AGMA shaper (10000 teeth, 12.5 m out): the largest circle tangent to its tip and flank
            // touches the tip at the tooth's middle, rho = w cos(alpha_n) / (1 - sin(alpha_n)) with w = (pi / 4 -
            // h_a0* tan(alpha_n)) m_n its tip half width, 1.100 mm. The fillet fit (NHE.FA) failed at 0.9 mm, its
            // Newton stalled above 1e-12 m, so its bisection stopped at 0.594 mm.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            YYD shaper = design.NTGT[0].RSFT.PPFT.SUXT;
            double alpha = 20 * Math.PI / 180, w = (Math.PI / 4 - shaper.EPJT * Math.Tan(alpha)) * design.UBO;
            Assert.InRange(((YBD)shaper.FPV).HBJT / (w * Math.Cos(alpha) / (1 - Math.Sin(alpha))), 0.999, 1.001);
        }
    }
}
