using System;

namespace CALLEMEX
{
    /// <summary>
    /// Fatigue safety factor item that also carries the item of the matching static mode.
    /// </summary>
    public sealed class CAP : CXP
    {
        public CAP(DamageFunction cyclesToFailure, CIP staticItem, double duration, Func<double, double> lifeAtSafetyFactor)
            : base(cyclesToFailure, duration, lifeAtSafetyFactor)
        {
            StaticItem = staticItem;
        }

        public CIP StaticItem { get; }
    }
}
