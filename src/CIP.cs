using System;

namespace CALLEMEX
{
    /// <summary>
    /// Safety factor of one failure mode: the factor reached (OVZ), the factor required (BIDG),
    /// the label of the mode (ITT), the reliability, life and damage that go with it. This base
    /// serves the static modes: unless set, the life is infinite while the factor is at least 1
    /// and zero below it, the damage zero or infinite accordingly, and the reliability not
    /// rateable. Fatigue items derive from it.
    /// </summary>
    public class CIP : IComparable
    {
        private double? damage;
        private double? reliability;
        private double? lifeAtReliability;

        public double OVZ { get; set; } = double.NaN;

        public double BIDG { get; set; } = double.NaN;

        public string ITT { get; set; }

        // The readable names of the rating's safety factor item.
        public double SafetyFactor { get => OVZ; set => OVZ = value; }

        public double DutyFactor { get => BIDG; set => BIDG = value; }

        public string ServiceFactor { get => ITT; set => ITT = value; }

        public bool YIDG { get; set; }

        private double StaticLife => double.IsNaN(OVZ) ? double.NaN : OVZ < 1 ? 0 : double.PositiveInfinity;

        public virtual double AFGT
        {
            get => damage ?? (double.IsNaN(OVZ) ? double.NaN : OVZ < 1 ? double.PositiveInfinity : 0);
            set => damage = value;
        }

        /// <summary>
        /// Reliability at the safety factor reached, as the gear ratings read it (Gear Reliability).
        /// </summary>
        public virtual double ZIDG
        {
            get => reliability ?? double.NaN;
            set => reliability = value;
        }

        /// <summary>
        /// Life at the reliability required.
        /// </summary>
        public virtual double SIDG
        {
            get => lifeAtReliability ?? StaticLife;
            set => lifeAtReliability = value;
        }

        /// <summary>
        /// The safety factor as a share of the required one, or the factor itself where none is
        /// required.
        /// </summary>
        private double Margin => double.IsNaN(BIDG) || BIDG == 0 ? OVZ : OVZ / BIDG;

        /// <summary>
        /// Orders items from the least safe; an item without a figure (NaN) comes last.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is CIP other)) return 1;
            double a = Margin, b = other.Margin;
            if (double.IsNaN(a)) return double.IsNaN(b) ? 0 : 1;
            if (double.IsNaN(b)) return -1;
            return a.CompareTo(b);
        }
    }
}
