using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class BevelMachineSettingTests
    {
        [Fact]
        public void SpiralBevelPinionsSettingsMeetTheWheelOnThePitchLine()
        {
            var design = (LNU)StartDesignRatingTests.NewDesign("SpiralBevelGearSetDesign");
            var manufacturing = (QMD)design.GetInjection(GearSetModes.BevelManufacturing);
            manufacturing.WTET = ConicalMachineSettingCalculationMethods.CALLEMEX;
            KDD settings = manufacturing.PTET[0].XIMT.QZMT;
            // A left hand pinion meshes with a right hand wheel.
            Assert.Equal(Hand.Left, settings.GAGT.YSRT);
            Assert.Equal(Hand.Right, settings.DAGT.YSRT);
            // The wheel's mean contact point (on its pitch cone) turned into mesh lies on the pinion's pitch cone, at the
            // angle delta_1 to the pinion's axis x (the radius about it, QZP.BT, over the distance along it); the other
            // root of the meshing equation put it a quarter turn away, 28.9 deg off the axis.
            QZP point = settings.OPMT.UM;
            Assert.InRange(Math.Atan2(point.BT(), point.QOA), settings.GAGT.GQL - 0.002, settings.GAGT.GQL + 0.002);
        }
    }
}
