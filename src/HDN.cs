namespace CALLEMEX
{
    using CALLEMEX.MathUtility;

    /// <summary>
    /// A variable of a design space search: the property it varies, and how its values are given.
    /// </summary>
    public class HDN : QGN, OEV
    {
        public HDN(ATL P, ZDN TT)
            : base(P)
        {
            Strategy = TT;
        }

        public ZDN Strategy { get; }

        // The title of the variable's property.
        public string Name => NORT?.ECRG(false);

        public SpecifyOptimisationInputAs WEY { get; set; }

        // Number of values, and the step between them.
        public int OQB { get; set; }

        public double YEY { get; set; }

        // Upper and lower bounds.
        public double BEY { get; set; }

        public double ZEY { get; set; }

        // Range of a percentage input.
        public DoubleRange LEY { get; set; }
    }
}
