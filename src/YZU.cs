using System;
using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    // Involute data of a cylindrical gear; internal gears have a negative number of teeth and negative diameters.
    public static class YZU
    {
        public static double GT(EYM gear) => gear.QBO == InternalExternalType.Internal ? -Math.Abs(gear.RBO) : Math.Abs(gear.RBO);

        public static bool MT(EYM gear) => gear.MBO == 0.0;

        // Reference diameter: z mn / cos(beta).
        public static double UT(EYM gear) => GT(gear) * gear.UBO / Math.Cos(gear.MBO);

        // Base diameter: reference diameter times cos of the transverse pressure angle.
        public static double DT(EYM gear) => UT(gear) * Math.Cos(Math.Atan(Math.Tan(gear.JBO) / Math.Cos(gear.MBO)));

        // Length of roll from the base circle to the given radius.
        public static double RT(EYM gear, double radius)
        {
            double baseRadius = DT(gear) / 2.0;
            return Math.Sqrt(Math.Max(0.0, radius * radius - baseRadius * baseRadius));
        }
    }
}
