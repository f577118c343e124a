using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class BevelSetDesignTests
    {
        [Fact]
        public void BacklashOnTheWheelWidensItsFinishCutterPointWidth()
        {
            var set = (AGMAGleasonConicalGearSetDesign)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            // 14/43 teeth, m_et 6.35 mm, 30 deg spiral: the first commit's W_g, the wheel's mean normal slot
            // width at the root, with no backlash.
            Assert.Equal(0.00410379, set.WheelFinishCutterPointWidth, 8);
            set.Meshes[0].TotalBacklash = 1e-4;
            set.BacklashDistributionRuleSetting = BacklashDistributionRule.AllOnPinion;
            double allOnPinion = set.WheelFinishCutterPointWidth;
            set.BacklashDistributionRuleSetting = BacklashDistributionRule.AllOnWheel;
            double allOnWheel = set.WheelFinishCutterPointWidth;
            // The wheel thinned by the outer backlash B = 0.1 mm, taken to the mean section (R_m / R_e =
            // 133.579 / 143.579 mm) and to the normal (cos 30 deg), widens its slot and so W_g.
            Assert.Equal(0.00410379, allOnPinion, 8);
            Assert.Equal(1e-4 * 133.578822 / 143.578822 * Math.Cos(Math.PI / 6), allOnWheel - allOnPinion, 9);
        }
    }
}
