namespace CALLEMEX
{
    /// <summary>
    /// A material type classified by ISO 6336-5:2003.
    /// </summary>
    public sealed class VAP : NAP
    {
    }
}
