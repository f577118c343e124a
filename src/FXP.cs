namespace CALLEMEX
{
    /// <summary>
    /// Fatigue item of a gear from its damage function: its life at a safety factor is the
    /// duration over the damage with the stress scaled by that factor.
    /// </summary>
    public sealed class FXP : CXP
    {
        public FXP(DamageFunction damage, double duration)
            : base(damage, duration, safetyFactor => duration / damage(true, safetyFactor))
        {
        }
    }
}
