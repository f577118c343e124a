using CALLEMEX.Gears.MicroGeometry;

namespace CALLEMEX
{
    /// <summary>
    /// How a flank's micro geometry is specified and evaluated: where a new profile
    /// modification's evaluation limits lie, where its reliefs start and are evaluated, and the
    /// number of points its curves are sampled at.
    /// </summary>
    public sealed class ToleranceType
    {
        public static ToleranceType Default { get; } = new ToleranceType();

        public int NumberOfPoints => YDM.LYY.WWXT;

        public LocationOfEvaluationLowerLimit LowerEvaluationBoundaryLimit { get; set; }

        public LocationOfEvaluationUpperLimit UpperEvaluationBoundaryLimit { get; set; }

        public LocationOfTipReliefEvaluation TipReliefLocations { get; set; }

        public LocationOfTipReliefEvaluation TipReliefStartLocationSelection { get; set; } = LocationOfTipReliefEvaluation.UserSpecified;

        public MainProfileReliefEndsAtTheStartOfTipReliefOption MainProfileReliefEndsAtStartOfTipRelief { get; set; }

        public bool ApplyTipReliefToExtrapolatedLinearRelief { get; set; }

        public ParabolicTipReliefStartsTangentToMainProfileRelief ParabolicTipReliefStartsTangencyOption { get; set; }

        public LocationOfRootReliefEvaluation RootReliefLocations { get; set; }

        public LocationOfRootReliefEvaluation RootReliefStartLocationSelection { get; set; } = LocationOfRootReliefEvaluation.UserSpecified;

        public MainProfileReliefEndsAtTheStartOfRootReliefOption MainProfileReliefEndsAtStartOfRootRelief { get; set; }

        public bool ApplyRootReliefToExtrapolatedLinearRelief { get; set; }

        public ParabolicRootReliefStartsTangentToMainProfileRelief ParabolicRootReliefStartsTangencyOption { get; set; }
    }
}
