namespace CALLEMEX
{
    /// <summary>
    /// Houpert's power law for the approach of a line contact, 3.81 ((C1 + C2) / pi)^0.9 Q^0.9 / L^0.8,
    /// C the (1 - nu^2) / E of each body: Palmgren's law for any pair of materials, so the radii of
    /// curvature do not enter.
    /// </summary>
    public sealed class SJN : TQN
    {
        public SJN(double stripLength, double radius1, double radius2, double youngsModulus1, double poissonsRatio1, double youngsModulus2, double poissonsRatio2)
            : base(stripLength, youngsModulus1, poissonsRatio1, youngsModulus2, poissonsRatio2)
        {
        }
    }
}
