namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Safety Requirement (AGMA)
    /// </summary>
    [Description("Safety Requirement (AGMA)")]
    public enum SafetyRequirementsAGMA
    {
        /// <summary>
        /// Maximum
        /// </summary>
        [Description("Fewer than 1 failure in 10 000")]
        OneFailureIn10000,

        /// <summary>
        /// High-Reliability
        /// </summary>
        [Description("Fewer than 1 failure in 1000")]
        OneFailureIn1000,

        /// <summary>
        /// Reliability
        /// </summary>
        [Description("Fewer than 1 failure in 100")]
        OneFailureIn100,

        /// <summary>
        /// Normal
        /// </summary>
        [Description("Fewer than 1 failure in 10")]
        OneFailureIn10,

        /// <summary>
        /// Minimum
        /// </summary>
        [Description("Fewer than 1 failure in 2")]
        OneFailureIn2
    }
}
