/*
 * Step result that exposes its step value as an angle and takes its name from SCV.TT.TEQG applied
 * to that angle.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.Utility.Property;

  [Description("Safety Factor Optimisation Step Result Angle")]
  public sealed class SafetyFactorOptimisationStepResultAngle : SafetyFactorOptimisationStepResult
  {
    public SafetyFactorOptimisationStepResultAngle()
      : base() { }

    [SFL("Angle", MeasurementType.Angle)]
    public double Angle => StepValue;

    public override string Name { get => SCV.TT.TEQG(this.Angle, true); }
  }
}
