using System;

namespace CALLEMEX
{
    /// <summary>
    /// Houpert's approach of a finite line contact: delta = Q (C1 + C2) / (pi L) (1.8864 + ln(L / (2 b))),
    /// C the (1 - nu^2) / E of each body and b the Hertz half width from the radii of curvature R1, R2.
    /// </summary>
    public sealed class ZJN : HQN
    {
        private const double Constant = 1.8864;

        private readonly double length;
        private readonly double radius;
        private readonly double compliance;

        public ZJN(double stripLength, double radius1, double radius2, double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2)
        {
            length = stripLength;
            radius = radius1 * radius2 / (radius1 + radius2);
            compliance = Compliance(youngsModulus1, poissonsRatio1) + Compliance(youngsModulus2, poissonsRatio2);
        }

        public override double OT(double P) => P > 0.0 ? P * compliance / (Math.PI * length) * Bracket(P) : 0.0;

        // b grows with the square root of Q, so d/dQ (Q ln(L / 2b)) = ln(L / 2b) - 1/2.
        public override double VT(double P) => compliance / (Math.PI * length) * (Bracket(Math.Max(P, 1e-12)) - 0.5);

        private double Bracket(double force) => Constant + Math.Log(length / (2.0 * HalfWidth(force, length, radius, compliance)));
    }
}
