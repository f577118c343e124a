using System;
using CALLEMEX.Geometry.TwoD;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ThicknessHelperTests
    {
        private static EquivalentBevelMeshComponent Gear(InternalExternalType type) => new EquivalentBevelMeshComponent
        {
            UnsignedNumberOfTeeth = 20,
            InternalExternalType = type,
            NormalModule = 2,
            NormalPressureAngle = 20 * Math.PI / 180,
            HelixAngle = 0
        };

        // The same involute tooth (base pitch kept) re-expressed at 25°: m' = m cos20/cos25 and
        // s' = d'(s/d + inv 20° - inv 25°), worked by hand for z = 20, m = 2, s = pi m / 2.
        [Fact]
        public void ReExpressingAToothAtAnotherPressureAngleKeepsItsInvolute()
        {
            var converted = Gear(InternalExternalType.External).GetEquivalentBevelMeshComponent(Math.PI, 25 * Math.PI / 180);

            Assert.Equal(2.0736722, converted.NormalModule, 6);
            Assert.Equal(2.6322720, converted.NormalThickness, 6);
        }

        // An internal tooth widens where an external one narrows: s' = d'(s/d - inv 20° + inv 25°).
        [Fact]
        public void AnInternalToothTakesTheInvoluteTermsWithTheOppositeSign()
        {
            var converted = Gear(InternalExternalType.Internal).GetEquivalentBevelMeshComponent(Math.PI, 25 * Math.PI / 180);

            Assert.Equal(3.8823613, converted.NormalThickness, 6);
        }
    }
}
