using System;

namespace CALLEMEX
{
    /// <summary>
    /// Contact geometry of a cylindrical mesh that the friction models take.
    /// </summary>
    public static class PhysicsConstants
    {
        /// <summary>
        /// Length of the line of action between the tangent points of the base circles, a<sub>w</sub>
        /// sin α<sub>wt</sub>, from the centre distance and the working transverse pressure angle.
        /// </summary>
        public static double UT(double centreDistance, double workingPressureAngle) =>
            Math.Abs(centreDistance) * Math.Sin(workingPressureAngle);

        /// <summary>
        /// Normal relative radius of curvature, ρ<sub>1</sub> ρ<sub>2</sub> / (ρ<sub>2</sub> ± ρ<sub>1</sub>)
        /// / cos β<sub>b</sub> (ISO 6336-20), from the first gear's transverse radius of curvature, the base
        /// helix angle and the tangent point distance; the sign is +1 for an external mesh, whose
        /// radii add up to that distance, and -1 for an internal one, whose radii differ by it.
        /// </summary>
        public static double P(double firstRadius, double baseHelixAngle, double tangentPointDistance, int sign)
        {
            double secondRadius = tangentPointDistance - sign * firstRadius;
            return firstRadius * secondRadius / (tangentPointDistance * Math.Cos(baseHelixAngle));
        }
    }
}
