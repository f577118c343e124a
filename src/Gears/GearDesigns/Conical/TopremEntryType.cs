namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Toprem Entry Type
    /// </summary>
    [Description("Toprem Entry Type")]
    public enum TopremEntryType
    {
        /// <summary>
        /// Toprem Letter
        /// </summary>
        [Description("Toprem Letter")]
        TopremLetter,

        /// <summary>
        /// Values
        /// </summary>
        [Description("Values")]
        Values
    }
}
