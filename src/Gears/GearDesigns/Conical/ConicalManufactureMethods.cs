namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Conical Manufacture Methods
    /// </summary>
    [Description("Conical Manufacture Methods")]
    public enum ConicalManufactureMethods
    {
        /// <summary>
        /// Formate (Tilt)
        /// </summary>
        [Description("Formate (Tilt)")]
        [UXL("Formate")]
        FormateTilt,

        /// <summary>
        /// Formate (Modified Roll)
        /// </summary>
        [Description("Formate (Modified Roll)")]
        FormateModifiedRoll,

        /// <summary>
        /// Generating (Tilt)
        /// </summary>
        [Description("Generating (Tilt)")]
        [UXL("Generating")]
        [UXL("GeneratingWithoutOffset")]
        [UXL("GeneratingTiltWithoutOffset")]
        GeneratingTilt,

        /// <summary>
        /// Generating (Tilt) with Offset
        /// </summary>
        [Description("Generating (Tilt) With Offset")]
        [UXL("GeneratingWithOffset")]
        GeneratingTiltWithOffset,

        /// <summary>
        /// Generating (Modified Roll)
        /// </summary>
        [Description("Generating (Modified Roll)")]
        GeneratingModifiedRoll,

        /// <summary>
        /// Helixform
        /// </summary>
        [Description("Helixform")]
        Helixform,

        FormateUnModifiedRoll,

        Ese,

        Grb,

        Pgg,

        Pgr,

        Hfi
    }
}
