/*
 * Abstract base for lead relief rows that re-exposes the inherited roll distance and depth,
 * keeping the depth setter protected so derived constructors assign it.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Lead Relief With Deviation")]
    public abstract class LeadReliefWithDeviation : ReliefWithDeviation
    {
        protected LeadReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
        }

        public override double RollDistance => base.RollDistance;

        public override double Depth
        {
            get => base.Depth;
            protected set => base.Depth = value;
        }
    }

}
