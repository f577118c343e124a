using System;
using System.IO;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class FcaImportTests
    {
        [Fact]
        public void FcaInputHobCutsTheGearsAndItsProtuberanceIsTheirFinishStock()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "NormalModule 0.00227093086095198", "PressureAngle 0.349065850398866", "Addendum 0.0028",
                "Dedendum 0.0024", "TipRadius 0.0006", "Protuberance 0.00004", "ProtuberanceAngle 0.1745" });
            var import = new LYU(design);
            import.EPFT();
            foreach (IYU gear in import.NTGT)
                gear.SIFT(new MCV(file));
            import.JPFT(MastaAPIUtility.TaskProgress.NullTaskProgress);
            File.Delete(file);

            DZU pinion = design.NTGT[0];
            var configuration = (JKD)pinion.KSFT.FORT.LPFT.PCW(pinion, -1);
            var hob = (VYD)configuration.DJET;
            Assert.Equal(GeometrySpecificationType.ManufacturingConfiguration, pinion.PYFT);
            Assert.Equal(0.0028, hob.SDL, 9);
            // p_bn = pi m_n cos alpha_n = pi 2.27093 mm cos 20 deg = 6.70409 mm.
            Assert.Equal(6.70409e-3, hob.GAJT, 8);
            // The hob's 0.04 mm protuberance is left for finishing, so the gear is finished as chosen.
            Assert.Equal(0.04e-3, Utility.Property.OverridableBase<double>.ValueOf(pinion.LJET.WTXT.MeanAverage), 9);
            Assert.NotEqual(CylindricalMftFinishingMethods.None, configuration.LYHT);
        }
    }
}
