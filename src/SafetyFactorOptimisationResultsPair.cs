/*
 * Holds two results sets for one step-result type side by side, one under the label for results
 * without warnings and one for all results; it only stores them and neither fills nor compares
 * them.
 */
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
  [Description("Optimisation Results Pair")]
  public sealed class SafetyFactorOptimisationResultsPair<TStepResult>
    where TStepResult : SafetyFactorOptimisationStepResult
  {
    private SafetyFactorOptimisationResults<TStepResult> resultsWithoutWarnings;
    private SafetyFactorOptimisationResults<TStepResult> results;

    /// <summary>
    /// Both sets stay null until they are assigned.
    /// </summary>
    public SafetyFactorOptimisationResultsPair()
    {
    }

    [ExpandableProperty("Results (without warnings)")]
    public SafetyFactorOptimisationResults<TStepResult> ResultsWithoutWarnings
    {
      get => resultsWithoutWarnings;
      set => resultsWithoutWarnings = value;
    }

    [ExpandableProperty("Results")]
    public SafetyFactorOptimisationResults<TStepResult> Results
    {
      get => results;
      set => results = value;
    }
  }
}
