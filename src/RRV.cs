namespace CALLEMEX
{
    /// <summary>
    /// A node of gear data read from another program's file.
    /// </summary>
    public interface RRV
    {
        /// <summary>
        /// The type of the node.
        /// </summary>
        string FT { get; }

        /// <summary>
        /// The child node of the given name, null when there is none.
        /// </summary>
        RRV QT(string name);

        /// <summary>
        /// The child node of the given name, or this node when there is none.
        /// </summary>
        RRV UT(string name);

        /// <summary>
        /// The value of the given name, null when there is none.
        /// </summary>
        JRV JT(string name);
    }
}
