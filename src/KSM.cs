using System.Collections.Generic;

namespace CALLEMEX
{
    // Comparers of plane points.
    public static class KSM
    {
        public const double Tolerance = 1e-9;

        // Points within the tolerance in both coordinates are equal; others order by x, then y.
        public static readonly IComparer<UZP> ET = new DNP<UZP>((a, b) =>
        {
            if (System.Math.Abs(a.QOA - b.QOA) > Tolerance) return a.QOA.CompareTo(b.QOA);
            if (System.Math.Abs(a.ROA - b.ROA) > Tolerance) return a.ROA.CompareTo(b.ROA);
            return 0;
        });
    }
}
