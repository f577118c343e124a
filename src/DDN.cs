namespace CALLEMEX
{
    /// <summary>
    /// An optimiser target: the property path (NORT) of a result, whether the search maximises or
    /// minimises it (CFUG) and the weight it has among the strategy's targets (NOY).
    /// </summary>
    public class DDN : QGN
    {
        public DDN(ATL P, ZDN TT)
            : base(P)
        {
            Strategy = TT;
        }

        public ZDN Strategy { get; }

        public TargetingPropertyTo CFUG { get; set; }

        public double NOY { get; set; } = 1.0;
    }
}
