/*
 * Generic container for one named optimisation run: a display name plus a read-only list of step
 * results of a single subclass type, such as angle, number or short length steps; its text form is
 * just the name.
 */
namespace CALLEMEX
{
  using System.Collections.Generic;
  using System.ComponentModel;

  using CALLEMEX.MastaAPIUtility;
  using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
  using CALLEMEX.Utility.Property;

  [Description("Safety Factor Optimisation Results")]
  public sealed class SafetyFactorOptimisationResults<TStepResult> : OEV where TStepResult : SafetyFactorOptimisationStepResult
  {
    private string name;
    private IReadOnlyList<TStepResult> stepResults;

    public SafetyFactorOptimisationResults() { }
    [SFL("Name")]
    public string Name { get => name; set => name = value; }

    [NamedObjectList("Values")]
    public IReadOnlyList<TStepResult> StepResults
    {
      get
      {
        return this.stepResults;
      }
      set
      {
        this.stepResults = value;
      }
    }

    /// <summary>
    /// Returns null while Name is unset.
    /// </summary>
    public override string ToString()
    {
      return this.Name;
    }
  }
}
