namespace CALLEMEX
{
    /// <summary>
    /// A gear set, designed or shadowed.
    /// </summary>
    public interface RYM
    {
    }
}
