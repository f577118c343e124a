namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Gleason Safety Requirements
    /// </summary>
    [Description("Gleason Safety Requirements")]
    public enum GleasonSafetyRequirements
    {
        /// <summary>
        /// Maximum Safety
        /// </summary>
        [Description("Maximum Safety")]
        MaximumSafety,

        /// <summary>
        /// Less than 1 failure is 100
        /// </summary>
        [Description("Fewer than 1 failure in 100")]
        OneFailureIn100,

        /// <summary>
        /// Less than 1 failure in 3
        /// </summary>
        [Description("Fewer than 1 failure in 3")]
        OneFailureIn3
    }
}
