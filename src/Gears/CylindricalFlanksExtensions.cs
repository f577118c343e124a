namespace CALLEMEX.Gears
{
    /// <summary>
    /// The left flank of a cylindrical gear is its flank A and the right one its flank B.
    /// </summary>
    public static class CylindricalFlanksExtensions
    {
        public static GearFlanks DetermineGearFlanks(this CylindricalFlanks flank)
        {
            switch (flank)
            {
                case CylindricalFlanks.Left:
                    return GearFlanks.FlankA;
                case CylindricalFlanks.Right:
                    return GearFlanks.FlankB;
                default:
                    return GearFlanks.Worst;
            }
        }
    }
}
