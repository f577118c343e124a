/*
 * Converts between the CylindricalFlanks and GearFlanks enums and solves a sine-cosine equation
 * for an angle. The two conversions are inverses: Worst maps to Worst, Left to FlankA and Right to
 * FlankB, and any other value throws the exception that JMV.EG builds.
 */
using CALLEMEX.Gears;

namespace CALLEMEX
{
    public static class RRG
    {
        public static int P = 0;
        public static int TT = 1;




        public static GearFlanks GT(CylindricalFlanks flank)
        {
            switch (flank)
            {
                case CylindricalFlanks.Worst:
                    return GearFlanks.Worst;
                case CylindricalFlanks.Left:
                    return GearFlanks.FlankA;
                case CylindricalFlanks.Right:
                    return GearFlanks.FlankB;
                default:
                    throw JMV.EG(flank);
            }
        }
        public static CylindricalFlanks DT(GearFlanks flank)
        {
            switch (flank)
            {
                case GearFlanks.Worst:
                    return CylindricalFlanks.Worst;
                case GearFlanks.FlankA:
                    return CylindricalFlanks.Left;
                case GearFlanks.FlankB:
                    return CylindricalFlanks.Right;
                default:
                    throw JMV.EG(flank);
            }
        }
        /// <summary>
        /// Solves a·sinθ + b·cosθ = c, where a is sineCoefficient, b is cosineCoefficient and c is
        /// constant. The substitution t = tan(θ/2) turns it into (b + c)t² − 2at + (c − b) = 0.
        /// When a² + b² − c² is negative there is no real angle, so the method returns NaN.
        /// Example: a = 1, b = 0, c = 1 gives root 0 and θ = 2·atan(1) = π/2.
        /// </summary>
        public static double UT(double sineCoefficient, double cosineCoefficient, double constant, bool otherRoot = false)
        {
            double root = sineCoefficient * sineCoefficient + cosineCoefficient * cosineCoefficient - constant * constant;
            if (root < 0)
            {
                return double.NaN;
            }

            root = System.Math.Sqrt(root);
            if (otherRoot)
                root *= -1;
            // Carrying the sign of sineCoefficient (positive when zero) into the root term means
            // the same otherRoot flag picks a consistent branch whatever the sign.
            double angle = 2 * System.Math.Atan((sineCoefficient - root * (sineCoefficient < 0 ? -1.0 : 1.0)) / (cosineCoefficient + constant));
            return angle;

        }

    }
}
