namespace CALLEMEX
{
    /// <summary>
    /// A contact point on a flank, known by its position in the flank's coordinates.
    /// </summary>
    public interface OTU
    {
        UZP QYV { get; }
    }
}
