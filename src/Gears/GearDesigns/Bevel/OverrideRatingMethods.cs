namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    /// <summary>
    /// Choose a method to rate the gears in. Default is gleason.
    /// </summary>
    public enum OverrideRatingMethods
    {
        /// <summary>
        /// Use default method.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Use Gleason method
        /// </summary>
        Gleason,

        /// <summary>
        /// Use AGMA Method
        /// </summary>
        AGMA
    }
}
