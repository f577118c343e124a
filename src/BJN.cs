using System;

namespace CALLEMEX
{
    /// <summary>
    /// Hertzian line contact of two elastic bodies: contact half width, peak pressure, and the
    /// largest subsurface shear stress with its depth. F is the load on the length L; R is the
    /// relative radius of curvature (or R1 and R2, those of the two bodies).
    /// </summary>
    public sealed class BJN
    {
        // For line contact with Poisson's ratio 0.3 the largest shear stress is 0.300 p0, at
        // depth 0.786 b below the surface.
        private const double ShearStressPerPressure = 0.300;

        private const double ShearDepthPerHalfWidth = 0.786;

        private readonly double contactModulus;

        public BJN(double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2)
        {
            contactModulus = 1.0 / ((1.0 - poissonsRatio1 * poissonsRatio1) / youngsModulus1 + (1.0 - poissonsRatio2 * poissonsRatio2) / youngsModulus2);
        }

        // b = sqrt(4 F R / (pi L E*))
        public double DG(double F, double L, double R) => Math.Sqrt(4.0 * Math.Max(F, 0.0) * R / (Math.PI * L * contactModulus));

        public double DG(double F, double L, double R1, double R2) => DG(F, L, R1 * R2 / (R1 + R2));

        // p0 = 2 F / (pi b L)
        public double EG(double F, double L, double R)
        {
            double halfWidth = DG(F, L, R);
            return halfWidth > 0.0 ? 2.0 * F / (Math.PI * halfWidth * L) : 0.0;
        }

        public double XG(double F, double L, double R) => ShearStressPerPressure * EG(F, L, R);

        public double FG(double F, double L, double R) => ShearDepthPerHalfWidth * DG(F, L, R);
    }
}
