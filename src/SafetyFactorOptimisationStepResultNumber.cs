/*
 * Step result that exposes its step value as a plain number and takes its name from SCV.VU.TEQG
 * applied to that number.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.Utility.Property;

  [Description("Safety Factor Optimisation Step Result Number")]
  public sealed class SafetyFactorOptimisationStepResultNumber : SafetyFactorOptimisationStepResult
  {
    public SafetyFactorOptimisationStepResultNumber()
      : base() { }

    [SFL("Value", MeasurementType.Number)]
    public double Value => StepValue;

    public override string Name { get => SCV.VU.TEQG(this.Value, true); }

  }
}
