namespace CALLEMEX.Gears
{
    /// <summary>
    /// Flank A of a gear is its left flank and flank B its right one.
    /// </summary>
    public static class GearFlanksExtensions
    {
        public static CylindricalFlanks DetermineCylindricalFlanks(this GearFlanks flank)
        {
            switch (flank)
            {
                case GearFlanks.FlankA:
                    return CylindricalFlanks.Left;
                case GearFlanks.FlankB:
                    return CylindricalFlanks.Right;
                default:
                    return CylindricalFlanks.Worst;
            }
        }

        public static CylindricalFlanks ToCylindricalFlank(this GearFlanks flank) => flank.DetermineCylindricalFlanks();
    }
}
