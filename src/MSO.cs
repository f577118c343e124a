namespace CALLEMEX
{
    /// <summary>
    /// An analysis result that a design can show.
    /// </summary>
    public interface MSO
    {
    }
}
