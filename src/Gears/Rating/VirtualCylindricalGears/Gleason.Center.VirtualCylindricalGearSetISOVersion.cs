using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears.Rating.Cylindrical.ISO6336;

namespace CALLEMEX.Gears.Rating.VirtualCylindricalGears
{
    /// <summary>
    /// Contact line application for ISO 10300 Method B1
    /// </summary>
    public enum Iso10300MethodB1ContactLineApplication
    {
        /// <summary>
        /// Surface Durability
        /// </summary>
        [Description("Surface Durability")]
        SurfaceDurability,

        /// <summary>
        /// Tooth Root Strength
        /// </summary>
        [Description("Tooth Root Strength")]
        ToothRootStrength
    }

    /// <summary>
    /// Contact line types for ISO 10300 Method B1
    /// </summary>
    public enum Iso10300MethodB1ContactLineType
    {
        /// <summary>
        /// Tip
        /// </summary>
        [Description("Tip")]
        Tip,

        /// <summary>
        /// Middle
        /// </summary>
        [Description("Middle")]
        Middle,

        /// <summary>
        /// Root
        /// </summary>
        [Description("Root")]
        Root
    }
}
