/*
 * Abstract base for one optimisation step: subclasses expose StepValue under their own unit and
 * supply Name, which ToString returns. SetSafetyFactors must run before SafetyFactors or
 * NormalisedSafetyFactors is read, because both stay null until then.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
  using System.ComponentModel;

  using CALLEMEX.Utility.Property;

  [Description("Safety Factor Optimisation Step Result")]
  public abstract class SafetyFactorOptimisationStepResult : OEV
  {
    private SCG safetyFactors;
    private SCG normalisedSafetyFactors;
    private double stepValue;

    protected SafetyFactorOptimisationStepResult()
      : base()
    {
    }

    public void SetSafetyFactors(PFG source)
    {
      // Both objects get the same four source values; this one gets 1.0 for the last four
      // arguments, while the next takes them from source.MFW.
      this.safetyFactors = new SCG(source.UKGT, source.MKGT, source.EKGT, source.JKGT, 1.0, 1.0, 1.0, 1.0);
      this.normalisedSafetyFactors = new SCG(source.UKGT, source.MKGT, source.EKGT, source.JKGT, source.MFW.JHV, source.MFW.EHV, source.MFW.RHV, source.MFW.QHV);
    }

    public abstract string Name { get; }

    public double StepValue { get => stepValue; set => stepValue = value; }

    [ExpandableProperty("Safety Factors")]
    public SCG SafetyFactors => safetyFactors;

    [ExpandableProperty("Normalised Safety Factors")]
    public SCG NormalisedSafetyFactors => normalisedSafetyFactors;

    public override string ToString()
    {
      return Name;
    }
  }
}
