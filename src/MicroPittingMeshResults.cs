namespace CALLEMEX
{
    /// <summary>
    /// The micro-pitting results of a mesh, as a results row (MicroPittingResultsBase) names the
    /// mesh it belongs to.
    /// </summary>
    public abstract class MicroPittingMeshResults
    {
    }
}
