namespace CALLEMEX
{
    /// <summary>
    /// A micro-pitting calculation (its strategy): the calculation the micro-pitting results rows
    /// (MicroPittingResultsBase) are worked out by.
    /// </summary>
    public abstract class Calculation
    {
    }
}
