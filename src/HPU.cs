namespace CALLEMEX
{
    /// <summary>
    /// Output of the Hertzian contact analysis of the loaded tooth contact.
    /// </summary>
    public abstract class HPU
    {
    }
}
