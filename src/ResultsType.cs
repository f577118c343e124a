namespace CALLEMEX
{
    /// <summary>
    /// The kinds of result a solver gives a load case.
    /// </summary>
    public enum ResultsType
    {
        /// <summary>The stresses at the nodes.</summary>
        Stress,
    }
}
