using System;

namespace CALLEMEX
{
    /// <summary>
    /// Palmgren's line contact approach, delta = 3.84e-5 Q^0.9 / l^0.8 (mm, N) for steel on steel,
    /// in SI units and scaled for other materials by the ratio of the contact compliances to the
    /// power 0.9.
    /// </summary>
    public class TQN : HQN
    {
        // 3.84e-5 mm N^-0.9 mm^0.8 in m N^-0.9 m^0.8: 3.84e-8 / 1000^0.8.
        private const double SteelCoefficient = 1.5287e-10;

        // Two steel bodies, E = 206 GPa and nu = 0.3.
        private static readonly double SteelCompliance = 2.0 * Compliance(2.06e11, 0.3);

        private readonly double coefficient;

        public TQN(double stripLength, double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2)
        {
            double compliance = Compliance(youngsModulus1, poissonsRatio1) + Compliance(youngsModulus2, poissonsRatio2);
            coefficient = SteelCoefficient * Math.Pow(compliance / SteelCompliance, 0.9) / Math.Pow(stripLength, 0.8);
        }

        public override double OT(double P) => P > 0.0 ? coefficient * Math.Pow(P, 0.9) : 0.0;

        public override double VT(double P) => 0.9 * coefficient * Math.Pow(Math.Max(P, 1e-12), -0.1);

        public override double NT(double P) => P > 0.0 ? Math.Pow(P / coefficient, 1.0 / 0.9) : 0.0;
    }
}
