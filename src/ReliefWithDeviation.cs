using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A relief with deviation, at a given distance along the roll
    /// </summary>
    [Description("Relief With Deviation")]
    public abstract class ReliefWithDeviation : OEV, IComparable<ReliefWithDeviation>
    {
        private readonly string name;
        private readonly double rollDistance;

        private double depth;
        private double sizeDeviation;
        private double upperLimitDeviation;

        private readonly YJM parent;

        /// <summary>
        /// Values start at zero; derived constructors must set depth and both limits.
        /// </summary>
        protected ReliefWithDeviation(string name, double rollDistance, YJM owner)
        {
            this.name = name;
            this.rollDistance = rollDistance;
            parent = owner;
        }

        /// <summary>
        /// The name of this relief
        /// </summary>
        [SFL("Section", new UVL[] { })]
        public string Name => name;

        /// <summary>
        /// The roll distance 
        /// </summary>
        public virtual double RollDistance => rollDistance;

        public virtual double Depth
        {
            get => depth;
            protected set => depth = value;
        }

        public double SizeDeviation
        {
            get => sizeDeviation;
            protected set => sizeDeviation = value;
        }

        public double UpperLimitDeviation
        {
            get => upperLimitDeviation;
            protected set => upperLimitDeviation = value;
        }

        /// <summary>
        /// Micro geometry these values were computed from; not copied, so later changes to it are
        /// not reflected here.
        /// </summary>
        public YJM Owner => parent;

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

        public override string ToString() => name;
    }
}
