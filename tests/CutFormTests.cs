using System;
using System.IO;
using System.Linq;
using Xunit;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX.Tests
{
    public class CutFormTests
    {
        // The spur pair 20/40, m 3 mm, a 90 mm (unshifted).
        internal static PWU SpurPair()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, File.ReadAllText(Iso6336RatingTests.Example()).Replace("NormalModule=\"0.0022709308609519764\"", "NormalModule=\"0.003\"")
                .Replace("HelixAngle=\"0.43633231299858238\"", "HelixAngle=\"0\"").Replace("NumberOfTeeth=\"31\"", "NumberOfTeeth=\"20\"")
                .Replace("NumberOfTeeth=\"41\"", "NumberOfTeeth=\"40\""));
            var design = (PWU)DCU.CreateObject(path);
            File.Delete(path);
            return design;
        }

        [Fact]
        public void SpurPinionHobCutsWithinItsTipCircleAndTheFinishHobLeavesItsThinnerFlank()
        {
            JKD pinion = SpurPair().SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));
            // Each piece of the hob cut up to its end took the next piece's motion there: the main profile's cut
            // ended 37.3 mm from the axis and the tip form diameter read 74.8 mm on a 66 mm tip.
            var rough = (RSD)pinion.WJET.UKQT;
            Assert.Equal(0.066, rough.TipFormDiameter, 9);
            // The cut's thickness is the one the hob is set to cut (it read 5.32 mm for 4.76 mm).
            Assert.Equal(rough.Calculation.HU.XNV, rough.ReferenceCircleToothThickness, 9);
            // The finish hob's thinner flank is what is left where it meets the rough form (the envelope took the
            // rough form's, 4.78 mm, until paths sharing pieces were compared piece by piece): s_n = pi m / 2 - 0.02 mm.
            var finish = (RSD)pinion.ZJET.UKQT;
            Assert.Equal(Math.PI * 0.003 / 2 - 0.02e-3, finish.ReferenceCircleToothThickness, 9);
            Assert.Equal(0.066, finish.TipFormDiameter, 9);
        }

        [Fact]
        public void ExamplePinionRoughShaperCutsTheHobsThicknessWithinTheTipCircle()
        {
            // The shaper's cut form was each section's cut as it came (the fillet from NaN, past the tip to 43 mm from
            // the axis) and marked internal, so nothing kept it inside the tip circle: s_n 6.06 mm, d_Fa 86.2 mm. The
            // envelope of its cuts, cut onto the blank, is the hobbed pinion's: both generate the same tooth.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            var hobbed = (RSD)pinion.WJET.UKQT;
            double thickness = hobbed.ReferenceCircleToothThickness, tip = hobbed.TipDiameter;
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            var shaped = (RSD)pinion.WJET.UKQT;
            Assert.Equal(thickness, shaped.ReferenceCircleToothThickness, 9);
            Assert.Equal(tip, shaped.TipFormDiameter, 9);
            Assert.False(double.IsNaN(shaped.RootDiameter));
        }

        [Fact]
        public void SpurPinionRoughShaperFilletRunsFromItsTopToTheRoot()
        {
            // The envelope took a piece it ran from its end to its start as the piece was, so the shaper's fillet ran
            // from the root up: no 30 deg tangent was found and the ISO and transverse root fillet radii read NaN.
            JKD pinion = SpurPair().SQFT.NTGT[0];
            pinion.PEET = CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            RSD shaped = pinion.WJET.UKQT;
            Assert.True(shaped.PEQT.FilletProfile.ER.XEY > shaped.PEQT.FilletProfile.JR.XEY);
            // A spur gear's transverse section is its ISO section: the two radii are one.
            Assert.Equal(1.52618e-3, pinion.WJET.QKQT.ZTQT, 8);
            Assert.Equal(pinion.WJET.QKQT.ZTQT, shaped.VMQT, 12);
        }

        [Fact]
        public void RoughSmallestActiveProfileTakesTheRootFilletRadiusOfItsOwnThickness()
        {
            // The rough simulation cuts its smallest active profile at the minimum thickness, and its transverse root
            // fillet radius took the maximum thickness's critical section: 1.1023 mm where its own tooth's is 1.0927 mm.
            JKD pinion = ((PWU)DCU.CreateObject(Iso6336RatingTests.Example())).SQFT.NTGT[0];
            Assert.True(pinion.JQET(true));
            NSD rough = pinion.WJET;
            Assert.Equal(rough.DKQT.IUQT, rough.EKQT.IUQT, 12);
            Assert.Equal(rough.DKQT.VMQT, rough.EKQT.VMQT, 12);
        }

        [Fact]
        public void ExamplePinionsRoughToothDrawsWithTheWheelsTipPathInTheSpaceBesideIt()
        {
            // Its default options threw on a rough cut (the Rough Root Form Diameter read the rough before it), and the wheel's
            // tip path lay about the x axis, 84 deg from the tooth drawn about +y, at the reference centre distance 90.205 mm
            // with the wheel's tip 0.11 mm past its tip circle: its deepest point at d 73.3175 mm.
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0], wheel = design.SQFT.NTGT[1];
            Assert.True(pinion.JQET(true));
            Assert.True(wheel.JQET(true));
            Assert.True(wheel.JQET(false));
            NSD rough = pinion.WJET;
            string name = "Tooth Shape (Average Sn)";
            var drawing = (TBM)rough.CreateDrawable(name, rough.OptionsForDrawing(name).Where(o => o.Selected).Select(o => o.UT).ToArray()).Content;
            UZP deepest = drawing.Elements.OfType<NBM>().Single().Points.OrderBy(p => p.XEY).First();
            // a' - r_a2 = 90 - 53.4341 mm (every third point of the path is drawn), in the middle of the space, 90 - 180/31 deg.
            Assert.Equal(0.09 - 0.0534341, deepest.XEY, 3e-6);
            Assert.Equal(Math.PI / 2 - Math.PI / 31, deepest.PXET, 1e-3);
        }
    }
}
