namespace CALLEMEX
{
    /// <summary>
    /// An edge of a surface patch in its (u, v) parameters.
    /// </summary>
    public enum Edge
    {
        UMin,
        UMax,
        VMin,
        VMax
    }
}
