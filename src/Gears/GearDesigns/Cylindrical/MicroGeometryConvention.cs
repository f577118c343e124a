namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Micro Geometry Convention
    /// </summary>
    [Description("Micro Geometry Convention")]
    public enum MicroGeometryConvention
    {
        /// <summary>
        /// Material on the tooth at the +ve face width end
        /// </summary>
        [RFL("A positive lead relief value entered means material on at the positive face width end (more positive Z coordinate in gear local coordinate system). Equivalently corresponds to material removed at the negative face width end.")]
        [Description("MASTA Default (Material)")]
        Material,

        /// <summary>
        /// Ohio State definition consistent with Lead Deviation from Mean Line
        /// </summary>
        [RFL("The definition used by Windows LDP from Ohio State GearLab.")]
        [Description("LDP")]
        LDP,

        /// <summary>
        /// ISO/VDI/VDE definition
        /// </summary>
        [Description("ISO/AGMA/DIN/VDI/VDE")]
        [RFL("The ISO/AGMA/VDI/VDE option refers to the now common definition between the active versions of the their respective flank deviation standards. In particular:ISO 1328-1:2013, ANSI/AGMA ISO 1328-1-B14, DIN 21772:2012, VDI/VDE 2612 Blatt 1:2016. Helix slope deviations are deemed positive when the absolute values of the helix angles are larger than their nominal values. The helix slope deviations of spur gears are deemed positive if right hand and negative if left hand.")]
        ISOAGMADINVDIVDE
    }
}
