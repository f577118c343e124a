namespace CALLEMEX
{
    // A pair of parameters and the two values found at them, e.g. a crossing of two curves.
    public class GRN
    {
        public GRN(double first, double second, double firstValue, double secondValue)
        {
            UT = first;
            MT = second;
            ET = firstValue;
            JT = secondValue;
        }

        public GRN(double first, double second, UZP point) : this(first, second, point.QOA, point.ROA) { }

        public double UT { get; }
        public double MT { get; }
        public double ET { get; }
        public double JT { get; }
        public UZP QT => new UZP(ET, JT);
        public bool CT => double.IsNaN(ET) || double.IsNaN(JT);
    }
}
