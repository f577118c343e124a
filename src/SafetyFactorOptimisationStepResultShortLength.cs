/*
 * Step result that exposes its step value as a short length and takes its name from SCV.SD.TEQG
 * applied to that length.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.Utility.Property;

  [Description("Safety Factor Optimisation Step Result Short Length")]
  public sealed class SafetyFactorOptimisationStepResultShortLength : SafetyFactorOptimisationStepResult
  {
    public SafetyFactorOptimisationStepResultShortLength()
      : base() { }

    [SFL("Length", MeasurementType.LengthShort)]
    public double Length => StepValue;

    public override string Name { get => SCV.SD.TEQG(this.Length, true); }
  }
}
