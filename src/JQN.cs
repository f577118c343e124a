using System;

namespace CALLEMEX
{
    /// <summary>
    /// Weber's line contact deflection: each body's approach to a point at distance h inside it is
    /// 2 w (1 - nu^2) / (pi E) (ln(2 h / b) - nu / (2 (1 - nu))), w the force per unit length and b
    /// the Hertz half width; the simplified form leaves out the Poisson term.
    /// </summary>
    public sealed class JQN : HQN
    {
        private readonly double length;
        private readonly double radius;
        private readonly double compliance1, compliance2, poissonTerm1, poissonTerm2;
        private readonly double depth1, depth2;

        public JQN(double stripLength, double relativeRadius, double depth1, double depth2, double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2, bool simplified)
        {
            length = stripLength;
            radius = relativeRadius;
            this.depth1 = depth1;
            this.depth2 = depth2;
            compliance1 = Compliance(youngsModulus1, poissonsRatio1);
            compliance2 = Compliance(youngsModulus2, poissonsRatio2);
            poissonTerm1 = simplified ? 0.0 : poissonsRatio1 / (2.0 * (1.0 - poissonsRatio1));
            poissonTerm2 = simplified ? 0.0 : poissonsRatio2 / (2.0 * (1.0 - poissonsRatio2));
        }

        public override double OT(double P) => P > 0.0 ? Bracket(P, 0.0) * 2.0 * P / (Math.PI * length) : 0.0;

        // d/dF (F ln(2h/b)) = ln(2h/b) - 1/2, as b grows with the square root of F.
        public override double VT(double P) => 2.0 * Bracket(Math.Max(P, 1e-12), 0.5) / (Math.PI * length);

        private double Bracket(double force, double offset)
        {
            double halfWidth = HalfWidth(force, length, radius, compliance1 + compliance2);
            return compliance1 * (Math.Log(2.0 * depth1 / halfWidth) - poissonTerm1 - offset)
                + compliance2 * (Math.Log(2.0 * depth2 / halfWidth) - poissonTerm2 - offset);
        }
    }
}
