using System;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class CrossedAxisPairTests
    {
        [Fact]
        public void SameHandGearsOfTheExamplePairCrossAtTheSumOfTheirHelixAngles()
        {
            // The example pair's gears (31 / 41 teeth, 20 deg, 25 deg helix) as the program hands
            // gears to a crossed-axis pair (YFD), both right-handed, at standard thickness.
            var mesh = (QYU)((PWU)DCU.CreateObject(Iso6336RatingTests.Example())).OrderedMeshes.First();
            double mn = mesh.ITGT.UBO, beta = 25 * Math.PI / 180;
            var pinion = new MTM(mesh.ITGT) { EBO = false, XNV = Math.PI * mn / 2 };
            var wheel = new MTM(mesh.PTGT) { EBO = false, XNV = Math.PI * mn / 2 };

            // By hand: shaft angle beta1 + beta2 = 50 deg, a = (d1 + d2) / 2 with d = z mn / cos(beta),
            // normal pressure angle 20 deg; the shaft angle set to 50 deg gives the same centre distance.
            double a = (31 + 41) * mn / Math.Cos(beta) / 2;
            var pair = new PTM(pinion, wheel);
            Assert.Equal(50, pair.DWET.Value * 180 / Math.PI, 9);
            Assert.Equal(a, pair.HDUT.Value, 12);
            Assert.Equal(20, pair.DUJT * 180 / Math.PI, 9);
            var forced = new NTM(pinion, wheel, 50 * Math.PI / 180, true);
            Assert.Equal(a, forced.HDUT.Value, 12);
            Assert.Equal(20, forced.DUJT * 180 / Math.PI, 9);
        }
    }
}
