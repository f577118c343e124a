using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using Xunit;

namespace CALLEMEX.Tests
{
    public class ManufacturingConfigurationTests
    {
        [Fact]
        public void CylindricalManufacturingModeInjectsANewConfigurationOfTheSet()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var first = (KKD)design.GetInjection(GearSetModes.CylindricalManufacturingStaticAnalysis);
            var second = (KKD)design.GetInjection(GearSetModes.CylindricalManufacturingPowerFlow);

            // The first becomes the set's configuration in use; the next is added beside it under its own name.
            Assert.Same(first, design.SQFT);
            Assert.Equal(new[] { first, second }, design.KSV);
            Assert.NotEqual(first.Name, second.Name);
            Assert.Same(first, design.HHL(GearSetModes.CylindricalManufacturingPowerFlow));
        }

        [Fact]
        public void PowerFlowLoadCasesAreRatedOnTheConfigurationOverItsDutyCycle()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            var configuration = (KKD)design.GetInjection(GearSetModes.CylindricalManufacturingPowerFlow);
            var dutyCycle = (CylindricalManufacturedGearSetDutyCycle)configuration.SDGT("Duty Cycle");
            foreach (var (speed, torque, cycles) in new[] { (1000 * System.Math.PI / 30, 100.0, 1e7), (1500 * System.Math.PI / 30, 50.0, 1e8) })
            {
                LDU load = design.GHL();
                ((WDU)load.Meshes[0]).ATRT(speed, torque, cycles);
                dutyCycle.FGO(configuration.ZDGT(load, GearSetModes.CylindricalManufacturingPowerFlow));
            }
            // The duty cycle rates each load case on the configuration's gears (it threw: no duty cycles of its own):
            // the pinion's loaded flank takes 1e7 + 1e8 cycles, and S_H is the set's own duty cycle's, 1.5079 (Miner: its two cases take 64.3 + 35.7 % of the life).
            LLG rating = dutyCycle.Rating;
            Assert.Equal(1.1e8, rating.Gears[0].DDV.QKGT, 1e-3);
            Assert.Equal(1.50786867, rating.XDGT, 6);
            Assert.Same(configuration.NTGT[0], dutyCycle.CylindricalLoadCases.First().NTGT.Cast<ManufacturedGearLoadCase>().First().Gear);
        }

        [Fact]
        public void FilletOptimisationWorksOnACopyOfTheConfigurationMadeFromItsSavedForm()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            // Hobbed to its finished size: a new configuration finishes a gear with finish stock by its first method.
            pinion.LYHT = Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.None;
            pinion.JQET(true);
            var hob = pinion.DJET;
            using (var optimisation = new PRD(pinion) { WMET = FilletOptimisationMethods.WorstISO })
            {
                // The copy is the set's saved configuration read back (it threw 'A KKD cannot be copied.'):
                // the optimiser changes its own copy of the hob, never the configuration or the hob in use.
                optimisation.OMET(MastaAPIUtility.TaskProgress.NullTaskProgress);
                // The hob simulation of the gear at its finished size gives the worst ISO critical section a value.
                Assert.False(double.IsNaN(optimisation.ZMET));
                Assert.Same(hob, pinion.DJET);
                Assert.Equal(new[] { design.SQFT }, design.KSV);
            }
        }

        [Fact]
        public void ANewConfigurationsDefaultToolsAreRefusedByTheirBasePitchUntilOneIsDesigned()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            // The hob database's read-only "None" (m_n 4.1 mm) has the normal base pitch pi 4.1 cos 20 deg = 12.10 mm,
            // the pinion pi 2.2709 cos 20 deg = 6.704 mm: the simulation reports it, where it hobbed the pinion at x = 1.06.
            Assert.True(pinion.DJET.UOO);
            Assert.Contains("normal base pitch does not match", pinion.WJET.Status.ToString());
            // So does the default shaper (no shape, m_n 0), where it threw.
            pinion.PEET = Gears.Manufacturing.Cylindrical.CylindricalMftRoughingMethods.Shaping;
            Assert.True(pinion.WJET.Status.EHGT);
            pinion.PEET = Gears.Manufacturing.Cylindrical.CylindricalMftRoughingMethods.Hobbing;
            Assert.True(pinion.JQET(true));
            Assert.False(pinion.WJET.Status.EHGT);
        }

        [Fact]
        public void ANewConfigurationFinishesAGearWithFinishStockAndItsRoughHobLeavesTheStock()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            // The example pinion keeps a mean finish stock of 0.04 mm, so it is finished by its first method.
            Assert.Equal(Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Hobbing, pinion.LYHT);
            // The button designs the rough hob: its protuberance is the allowance (0) and the mean finish stock.
            pinion.CreateRoughCutterButton.Action();
            Assert.Equal(0.04e-3, ((VYD)pinion.DJET).OPV, 9);
            Assert.False(pinion.WJET.Status.EHGT);
            // The form wheel grinding process simulation is refused by the licence.
            pinion.LYHT = Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.FormWheelGrinding;
            Assert.Null(pinion.SJET);
        }

        [Fact]
        public void TheStockRemovedAtTheRoughTipFormIsTheFinishStockOnTheFlankThere()
        {
            var design = (PWU)DCU.CreateObject(Iso6336RatingTests.Example());
            JKD pinion = design.SQFT.NTGT[0];
            pinion.LYHT = Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Shaping;
            Assert.True(pinion.JQET(true));
            Assert.True(pinion.JQET(false));
            // The hobbed tooth has no chamfer: every point of its tip circle lies at the rough tip form radius, 41.1092 mm, and
            // the lookup took the circle's on the tooth centre line (-955.8 um of arc). The flank's point there takes the design's
            // finish stock, 0.04 mm normal: 0.04 / cos(beta_b 23.399 deg) x 41.1092 / 36.0406 (r_b) = 49.7139 um of arc.
            ManufacturedGear.FinishStockPoint tip = pinion.ZJET.UKQT.StockRemovedAtRoughTipForm;
            Assert.Equal(0.0411092, tip.Radius, 7);
            Assert.Equal(49.7139e-6, tip.StockArcLength, 10);
            Assert.Equal(0.04e-3, tip.NormalStockLength, 10);
        }
    }
}
