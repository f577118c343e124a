namespace CALLEMEX
{
    /// <summary>
    /// A matrix over the nodes of an FE model, six degrees of freedom to a node.
    /// </summary>
    public interface IAN
    {
        // The number of nodes.
        int WOW { get; }

        // The row or column of the degree of freedom TT (0..5) of the node P.
        int ZYUG(ENN P, int TT);
    }
}
