/*
 * Base for plastic stress cycles that exposes two inherited HXP values, GRDG and FDY, as a cycle
 * count and a stress number with their measurement types.
 */
namespace CALLEMEX
{
    public abstract class PlasticStressCycle : HXP
    {
        [SFL("Cycles", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Cycles)]
        public double Cycle { get => GRDG; set => GRDG = value; }

        [SFL("Stress Number", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Stress)]
        public double StressNumber { get => FDY; set => FDY = value; }
    }
}
