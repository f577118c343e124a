namespace CALLEMEX
{
    /// <summary>
    /// Gear material under the name that the rating code uses.
    /// </summary>
    public abstract class GearMaterial : TTD
    {
        protected GearMaterial()
        {
        }

        protected GearMaterial(GearMaterial source) : base(source)
        {
        }
    }
}
