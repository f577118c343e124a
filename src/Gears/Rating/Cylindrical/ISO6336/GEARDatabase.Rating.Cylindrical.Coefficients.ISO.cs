using System.ComponentModel;
using CALLEMEX.Gears.Rating.Cylindrical.ISO6336;
using CALLEMEX.MathUtility;

namespace CALLEMEX.Gears.Rating.Cylindrical.ISO6336
{
    /// <summary>
    /// Resonance range of a gear pair
    /// </summary>
    public enum ResonanceRange
    {
        /// <summary>
        /// subcritical
        /// </summary>
        Subcritical,

        /// <summary>
        /// main resonance range
        /// </summary>
        Main,

        /// <summary>
        /// intermediate ranges
        /// </summary>
        Intermediate,

        /// <summary>
        /// supercritical
        /// </summary>
        Supercritical
    }

    /// <summary>
    /// Helical gear micro geometry option
    /// </summary>
    [Description("Helical Gear Micro Geometry Option")]
    public enum HelicalGearMicroGeometryOption
    {
        /// <summary>
        /// Helical gear sets with suitable profile and longitudinal modifications 
        /// based on the 3D load distribution program, and with the maximum contact stress near mid-height and essentially uniform stress distribution
        /// </summary>
        [Description("Suitable")]
        [RFL("Helical gear sets with suitable profile and longitudinal modifications "
            + "based on the 3D load distribution program, and with the maximum contact stress near mid-height and essentially uniform stress distribution")]
        SuitableModification,

        /// <summary>
        /// based on practical experience
        /// </summary>
        [Description("Based on Practical Experience")]
        [RFL("For helical gear sets with suitable flank modifications according to manufacturers experience")]
        ExperiencedBasedModification,

        /// <summary>
        ///No flank modifications
        /// </summary>
        [Description("None")]
        [RFL("For helical gear sets without flank modifications")]
        NoModification
    }
}
