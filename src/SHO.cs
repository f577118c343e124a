namespace CALLEMEX
{
    /// <summary>
    /// A force on one node of a solver's model (node counted from one).
    /// </summary>
    public sealed class SHO : HTO
    {
        public SHO(int P, ref EZP TT)
        {
            Node = P;
            Force = TT;
        }

        public int Node { get; }

        public EZP Force { get; }
    }
}
