using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A node of a solver's model held at the given displacement (node counted from one; three
    /// translations then three rotations, of which a plane model takes x and y).
    /// </summary>
    public sealed class RHO
    {
        public RHO(int P, VectorND TT)
        {
            Node = P;
            Displacement = TT;
        }

        public int Node { get; }

        public VectorND Displacement { get; }
    }
}
