namespace CALLEMEX
{
    // One dash of a custom dash pattern: the dash length, then the gap after it.
    public struct TYM
    {
        public TYM(double dash, double gap)
        {
            Dash = dash;
            Gap = gap;
        }

        public double Dash { get; }

        public double Gap { get; }
    }
}
