namespace CALLEMEX
{
    /// <summary>
    /// A load on one node of a solver's model, by its number counted from one.
    /// </summary>
    public interface HTO
    {
        int Node { get; }
    }
}
