namespace CALLEMEX
{
    // A function given by a delegate that returns the derivative of each order, with an optional name.
    public class TGE : DGE
    {
        private readonly HGE function;

        public TGE(HGE function, string name = null)
        {
            this.function = function;
            Name = name;
        }

        public string Name { get; }

        public override double LT(double t, int order) => function(t, order);
    }
}
