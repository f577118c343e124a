namespace CALLEMEX
{
    /// <summary>
    /// The micro-pitting results of one gear of a mesh, as a results row (MicroPittingResultsBase)
    /// names its pinion.
    /// </summary>
    public abstract class MicroPittingGearResults
    {
    }
}
