namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Active Conical Flank
    /// </summary>
    [Description("Active Conical Flank")]
    public enum ActiveConicalFlank
    {
        /// <summary>
        /// Drive
        /// </summary>
        [Description("Drive")]
        Drive,
        /// <summary>
        /// Coast
        /// </summary>
        [Description("Coast")]
        Coast
    }
}
