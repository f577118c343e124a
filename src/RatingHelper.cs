namespace CALLEMEX
{
    /// <summary>
    /// A gear of a cylindrical rateable mesh, with the values its rating reads.
    /// </summary>
    public abstract class RatingHelper : DLG
    {
        protected RatingHelper(CylindricalGearRateableMesh mesh) : base(mesh)
        {
        }
    }
}
