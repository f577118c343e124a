using System;

namespace CALLEMEX
{
    public static class HZP
    {
        private const double CoincidenceTolerance = 1e-09;

        public static UZP PT(UZP point, double angle) => point.PT(angle);

        public static UZP PT(UZP point, UZP centre, double angle) => point.IUY(angle, centre);

        public static double DT(UZP first, UZP second)
        {
            double dx = second.QOA - first.QOA, dy = second.ROA - first.ROA;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static bool XT(UZP first, UZP second) => DT(first, second) <= CoincidenceTolerance;

        // Direction angle of the line from start to end.
        public static double UT(UZP start, UZP end) => Math.Atan2(end.ROA - start.ROA, end.QOA - start.QOA);

        // Polar angle of a point about a centre.
        public static double MT(UZP point, UZP centre) => UT(centre, point);

        // Signed angle from the position vector of the first point to that of the second.
        public static double KT(UZP first, UZP second) =>
            Math.Atan2(first.QOA * second.ROA - first.ROA * second.QOA, first.QOA * second.QOA + first.ROA * second.ROA);

        // Cross product of (second - first) and (third - first): positive when the points turn anticlockwise.
        public static double LT(UZP first, UZP second, UZP third) =>
            (second.QOA - first.QOA) * (third.ROA - first.ROA) - (second.ROA - first.ROA) * (third.QOA - first.QOA);
    }
}
