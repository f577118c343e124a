namespace CALLEMEX
{
    // A solid swept by a plane profile along Z from 0 to the length, turning by the twist angle;
    // the profile is scaled radially by the end radius ratio at both end faces, as on a throated
    // worm wheel, and kept whole at mid length.
    public class OVM : COM
    {
        public OVM(CEN profile, double length, double twist, double endRadiusRatio = 1.0)
        {
            Profile = profile;
            Length = length;
            Twist = twist;
            EndRadiusRatio = endRadiusRatio;
        }

        public CEN Profile { get; }

        public double Length { get; }

        public double Twist { get; }

        public double EndRadiusRatio { get; }
    }
}
