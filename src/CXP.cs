using System;

namespace CALLEMEX
{
    /// <summary>
    /// Safety factor item of a fatigue mode: the life comes from the S-N curve, and the damage is
    /// the duration (HTO) over that life (Miner's rule).
    /// </summary>
    public class CXP : CIP
    {
        public delegate double DamageFunction(bool applyDeratingFactors, double percentile);

        private readonly Func<double, double> lifeAtSafetyFactor;
        private double? damage;

        protected CXP(DamageFunction cyclesToFailure, double duration, Func<double, double> lifeAtSafetyFactor)
        {
            CyclesToFailure = cyclesToFailure;
            HTO = duration;
            this.lifeAtSafetyFactor = lifeAtSafetyFactor;
        }

        public DamageFunction CyclesToFailure { get; }

        public double HTO { get; set; }

        public override double AFGT
        {
            get => damage ?? HTO / ZIDG;
            set => damage = value;
        }

        /// <summary>
        /// Share of the total damage, in percent, taken by this item when the whole duty reaches
        /// the given safety factor.
        /// </summary>
        public double CRDG(double safetyFactor) => 100.0 * HTO / lifeAtSafetyFactor(safetyFactor);
    }
}
