namespace CALLEMEX
{
    /// <summary>
    /// Bending fatigue item of a gear: its life at a safety factor is the median (50th percentile)
    /// derated cycles to failure.
    /// </summary>
    public sealed class FXP : CXP
    {
        public FXP(DamageFunction cyclesToFailure, double duration)
            : base(cyclesToFailure, duration, safetyFactor => cyclesToFailure(true, 50.0))
        {
        }
    }
}
