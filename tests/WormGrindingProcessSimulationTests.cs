using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class WormGrindingProcessSimulationTests
    {
        [Fact]
        public void WormGrindingProcessSimulationGrindsTheExamplePinionsLeadTrueAndGradesIt()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.JQET(true);
            pinion.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.WormGrinding;
            pinion.JQET(false);
            var simulation = pinion.DRET;
            simulation.PYET.DLET = 0.008;
            WAD lead = simulation.UZET;
            lead.HSET = 0;
            lead.AVET.Action(null);

            // Each contact is the least stock over a turn of the worm (the minimiser stopped at its 10 steps
            // without a result, so every lead value was NaN): a true worm grinds the flanks on the involute.
            Assert.All(lead.NYET.IWET.Concat(lead.NYET.AWET), p => Assert.InRange(p.ROA, -1e-6, 1e-6));
            // The simulation's achieved grade follows the calculation (it read the summary made before it: NaN).
            Assert.False(double.IsNaN(simulation.YYET));
        }
    }
}
