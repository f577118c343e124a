namespace CALLEMEX
{
    /// <summary>
    /// A gear set that holds no design: the set of an output that rates nothing, which has no
    /// results to draw.
    /// </summary>
    public sealed class EmptyGearSetDesign : RYM
    {
    }
}
