using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A relief with deviation, at a given distance along the roll. It is the row of the
    /// deviation tables (UJM): the roll distance is its position (CXL), the depth its deviation
    /// (FXL), the upper limit deviation its KGAT and the size deviation its CGAT.
    /// </summary>
    [Description("Relief With Deviation")]
    public abstract class ReliefWithDeviation : UJM, OEV, IComparable<ReliefWithDeviation>
    {
        /// <summary>
        /// Values start at zero; derived constructors must set depth and both limits.
        /// </summary>
        protected ReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
        }

        /// <summary>
        /// The name of this relief
        /// </summary>
        [SFL("Section", new UVL[] { })]
        public new string Name => base.Name;

        /// <summary>
        /// The roll distance 
        /// </summary>
        public virtual double RollDistance => CXL;

        public virtual double Depth
        {
            get => FXL;
            protected set => FXL = value;
        }

        public double SizeDeviation
        {
            get => CGAT;
            protected set => CGAT = value;
        }

        public double UpperLimitDeviation
        {
            get => KGAT;
            protected set => KGAT = value;
        }

        /// <summary>
        /// Micro geometry these values were computed from; not copied, so later changes to it are
        /// not reflected here.
        /// </summary>
        public YJM Owner => Job;

        /// <summary>
        /// Sort by roll distance.
        /// </summary>
        public int CompareTo(ReliefWithDeviation other)
        {
            // Equal roll distances compare as equal, so sorting leaves their order unspecified.
            if (RollDistance < other.RollDistance) return -1;
            if (RollDistance > other.RollDistance) return 1;
            return 0;
        }

        public override string ToString() => Name;
    }
}
