namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// AGMA Gleason Conical Gear Geometry Methods
    /// </summary>
    [Description("AGMA Gleason Conical Gear Geometry Methods")]
    [YEL]    
    public enum AGMAGleasonConicalGearGeometryMethods
    {
        /// <summary>
        /// Gleason
        /// </summary>
        [Description("Gleason")]
        Gleason = 0,

        /// <summary>
        /// AGMA
        /// </summary>
        [Description("AGMA 2005-D03")]
        AGMA = 1,

        /// <summary>
        /// Gleason Gear Calculation Link
        /// </summary>
        [Description("Gleason CAGE")]
        GleasonCAGELink = 2,

        /// <summary>
        /// Gleason GEMS
        /// </summary>
        [Description("Gleason GEMS")]
        GleasonGEMS = 3,

        /// <summary>
        /// KIMoS
        /// </summary>
        [Description("KIMoS")]
        Kimos = 4
    }
}
