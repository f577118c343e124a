using System;

namespace CALLEMEX
{
    /// <summary>
    /// Palmgren's approach taken over the whole contact line of P strips, each carrying the strip
    /// force: (P Q)^0.9 / (P l)^0.8 = P^0.1 Q^0.9 / l^0.8.
    /// </summary>
    public sealed class GQN : TQN
    {
        public GQN(double stripLength, int numberOfStrips, double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2)
            : base(stripLength * Math.Pow(numberOfStrips, -0.125), youngsModulus1, poissonsRatio1, youngsModulus2, poissonsRatio2)
        {
        }
    }
}
