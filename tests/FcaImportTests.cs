/*
 * Builds an LYU import from the example design and runs its setup. It then checks that the
 * design's first gear keeps a BasicRack specification and that the pinion reports a missing input
 * file. Reading a file must throw and leave the pinion without EJET and still in error.
 */
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class FcaImportTests
    {
        [Fact]
        public void FcaImportSetupAsksForAnInputWhoseFormatIsNotInTheCode()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var import = new LYU(design);
            import.EPFT();
            Assert.Equal("FCA Import Manufacturing Configuration", import.UPFT);
            // The setup step leaves the design's own first gear on a BasicRack specification.
            Assert.Equal(GeometrySpecificationType.BasicRack, design.NTGT[0].PYFT);
            IYU pinion = import.NTGT[0];
            Assert.Contains(pinion.Status.Errors, e => e.ToString().Contains("Please select an FCA input file."));
            // Nothing describes the FCA input file, so reading one is refused and the gear still asks for one.
            var refused = Assert.Throws<CommandFailedException>(() => pinion.SIFT(new MCV("pinion.txt")));
            Assert.Contains("FCA input file format is not in the code", refused.Message);
            // A refused read sets nothing, so EJET stays null and the error status remains.
            Assert.Null(pinion.EJET);
            Assert.True(pinion.Status.HasErrors);
        }
    }
}
