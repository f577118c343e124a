using System;

namespace CALLEMEX
{
    /// <summary>
    /// Safety factor item of a fatigue mode: the life comes from the S-N curve, and the damage is
    /// the duration (HTO) over that life (Miner's rule).
    /// </summary>
    public class CXP : CIP
    {
        public delegate double DamageFunction(bool isWhole, double stressFactor);

        private readonly Func<double, double> lifeAtSafetyFactor;
        private double? damage;
        private double? life;

        protected CXP(DamageFunction damage, double duration, Func<double, double> lifeAtSafetyFactor)
        {
            Damage = damage;
            HTO = duration;
            this.lifeAtSafetyFactor = lifeAtSafetyFactor;
        }

        /// <summary>Damage of the item's load cycles, with the stress scaled by a factor.</summary>
        public DamageFunction Damage { get; }

        public double HTO { get; set; }

        public override double AFGT
        {
            get => damage ?? Damage(true, 1.0);
            set => damage = value;
        }

        /// <summary>
        /// Life of the item's loads as they are (safety factor 1): its duration over its damage (Miner), not the
        /// static life of the base.
        /// </summary>
        public override double SIDG
        {
            get => life ?? lifeAtSafetyFactor(1.0);
            set => life = value;
        }

        /// <summary>
        /// Share of the total damage, in percent, taken by this item when the whole duty reaches
        /// the given safety factor.
        /// </summary>
        public double CRDG(double safetyFactor) => 100.0 * HTO / lifeAtSafetyFactor(safetyFactor);
    }
}
