namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// An enum detailing the ProfileModifications available in the GUI
    /// </summary>
    [Description("Cylindrical Gear Profile Modifications")]
    public enum CylindricalGearProfileModifications
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// High Load
        /// </summary>
        [Description("High Load")]
        HighLoad,

        /// <summary>
        /// Smooth meshing
        /// </summary>
        [Description("Smooth meshing")]
        Smooth
    }
}
