namespace CALLEMEX
{
    // A constant function: its value at every parameter, all derivatives zero.
    public class LTE : DGE
    {
        public static readonly LTE BT = new LTE(0.0);

        public LTE(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public override double LT(double t, int order) => order == 0 ? Value : 0.0;
    }
}
