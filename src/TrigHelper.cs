using System;

namespace CALLEMEX
{
    /// <summary>
    /// Involute angles at a radius.
    /// </summary>
    public static class TrigHelper
    {
        /// <summary>
        /// Tangent of the pressure angle at radius r of an involute on base radius r_b: sqrt(r^2 - r_b^2) / r_b.
        /// </summary>
        public static double TanPressureAngleAtRadius(double radius, double baseRadius) =>
            Math.Sqrt(Math.Max(0d, radius * radius - baseRadius * baseRadius)) / baseRadius;
    }
}
