using System;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class LtcaTests
    {
        [Fact]
        public void ExamplePairLtcaTakesIso6336StiffnessAndStaysBehindTheLicence()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var loadCase = (HUU)design.GHL();
            ((SDU)loadCase.Meshes[0]).ATRT(1000 * Math.PI / 30, 100, 1e7);
            var mesh = (RDU)((NDU)design.IKL.ZDGT(loadCase, CALLEMEX.Gears.GearSetModes.MicroGeometry)).JTGT[0];

            // ISO 6336-1: c' = c'th C_M C_R C_B cos(beta) with C_M 0.8, C_R 1, C_B = 1 + 0.5 (1.2 - 1.25) for
            // the 20 deg basic rack, and c_gamma = c' (0.75 eps_alpha + 0.25).
            var iso = mesh.AZQT;
            double single = iso.MTMT * 0.8 * 0.975 * Math.Cos(25 * Math.PI / 180);
            Assert.Equal(single / 1e9, mesh.FZQT / 1e9, 9);
            Assert.Equal(single * (0.75 * iso.FYGT + 0.25) / 1e9, mesh.IVV / 1e9, 9);

            // The loaded contact analysis itself needs a licensed feature, which the licence service refuses.
            mesh.WXW();
            Assert.False(mesh.JDGT);
        }
    }
}
