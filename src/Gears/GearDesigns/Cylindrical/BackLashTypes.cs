namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Backlash Types
    /// </summary>
    public enum BacklashTypes
    {
        /// <summary>
        /// Unspecified
        /// </summary>
        [Description("Unspecified")]
        Unspecified = 0,

        /// <summary>
        /// Normal Backlash
        /// </summary>
        [Description("Normal Backlash")]
        NormalBacklash ,

        /// <summary>
        /// Circumferential Backlash (pitch circle)
        /// </summary>
        [Description("Circumferential Backlash (Pitch Circle)")]
        CircumferentialBacklash,

        /// <summary>
        /// Circumferential Backlash (reference circle)
        /// </summary>
        [Description("Circumferential Backlash (Reference Circle)")]
        CircumferentialBacklashReference,

        /// <summary>
        /// Radial Backlash 
        /// </summary>
        [Description("Radial Backlash")]
        RadialBacklash,

        /// <summary>
        /// Angular Backlash
        /// </summary>
        [Description("Angular Backlash")]
        AngularBacklash
    }
}
