namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Micro Geometry Profile Convention
    /// </summary>
    [Description("Micro Geometry Profile Convention")]
    public enum MicroGeometryProfileConvention
    {
        /// <summary>
        /// Material on the tooth at the +ve face width end
        /// </summary>
        [Description("MASTA Default (Material)")]
        Material,

        /// <summary>
        /// Ohio State definition consistent with Lead Deviation from Mean Line
        /// </summary>
        [Description("LDP")]
        LDP,

        /// <summary>
        /// ISO/VDI/VDE definition
        /// </summary>
        [Description("ISO/AGMA/DIN")]
        [RFL("The ISO/AGMA option refers to the now common definition between the active versions of the their respective flank deviation standards. In particular:ISO 1328-1:2013, ANSI/AGMA ISO 1328-1-B14, DIN 21772:2012. The profile slope deviation is deemed to be positive when the mean profile line shows an increase in material toward the tooth tip, relative to the design profile.")]
        ISOAGMADIN,

        /// <summary>
        /// VDI/VDE definition
        /// </summary>
        [Description("VDI/VDE")]
        [RFL("The VDI/VDE option refers to the definition of the active versions of VDI/VDE 2612 Blatt 1:2016. The profile slope deviations are deemed positive when the signed base diameter is greater than the signed base diameter of the design profile.")]
        VDIVDE
    }
}
