namespace CALLEMEX
{
    /// <summary>
    /// A load on one node of a finite element model, by node number.
    /// </summary>
    public class TTO : HTO
    {
        public TTO(int P, double TT)
        {
            Node = P;
            Value = TT;
        }

        public int Node { get; }

        public double Value { get; }
    }
}
