namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical gear helpers that the single flank rating calls.
    /// </summary>
    public static class CylindricalMethods
    {
        /// <summary>
        /// Rim thickness of a gear down (external) or up (internal) to the given diameter, from its
        /// root diameter.
        /// </summary>
        public static double RimThicknessTo(DLG gear, double diameter) =>
            gear.IsInternal ? (System.Math.Abs(diameter) - System.Math.Abs(gear.RootDiameter)) / 2 : (gear.RootDiameter - diameter) / 2;
    }
}
