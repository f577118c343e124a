namespace CALLEMEX
{
    /// <summary>
    /// A node of a solver's model made from a mesh node (ENN): numbered one past the mesh node's
    /// number, at its position.
    /// </summary>
    public sealed class LNO : SIO
    {
        public LNO(ENN P) : base(P.CQWT + 1, P.FAUG)
        {
        }
    }
}
