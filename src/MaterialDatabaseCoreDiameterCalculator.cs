namespace CALLEMEX
{
    /// <summary>
    /// Base of the calculators that check a gear core diameter against its material.
    /// </summary>
    public abstract class MaterialDatabaseCoreDiameterCalculator
    {
    }
}
