using System;
using CALLEMEX;
using Xunit;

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
    }
}
