using System;

namespace CALLEMEX
{
    /// <summary>
    /// Ascending limits of the ranges of a tolerance table. A range takes in its upper limit; the
    /// first also takes in its lower one.
    /// </summary>
    public sealed class LBP
    {
        private readonly double[] limits;

        public LBP(double[] limits)
        {
            this.limits = limits;
        }

        // Number of ranges.
        public int QT => limits.Length - 1;

        public double UT => limits[limits.Length - 1];

        public bool MT(double P) => P >= limits[0] && P <= UT;

        // Index of the range that holds P; QT past the last limit.
        public int JT(double P)
        {
            for (int i = 1; i < limits.Length; i++)
                if (P <= limits[i])
                    return i - 1;
            return QT;
        }

        // Geometric mean of the limits of the range that holds P, the value the tolerance formulas
        // of ISO 1328-1 are evaluated with.
        public double GT(double P)
        {
            int index = Math.Max(0, Math.Min(QT - 1, JT(P)));
            return Math.Sqrt(limits[index] * limits[index + 1]);
        }
    }
}
