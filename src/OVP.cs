namespace CALLEMEX
{
    // A value over a plane: its two coordinates and the value there.
    public sealed class OVP
    {
        public OVP(double x, double y, double value)
        {
            DT = x;
            UT = y;
            MT = value;
        }

        public double DT { get; }

        public double UT { get; }

        public double MT { get; }
    }
}
