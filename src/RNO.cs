namespace CALLEMEX
{
    /// <summary>
    /// The options of a solver: the stiffness of the penalty that enforces a constraint
    /// equation, as a multiple of the largest diagonal stiffness of the model.
    /// </summary>
    public sealed class RNO
    {
        public double PenaltyFactor { get; set; } = 1e5;
    }
}
