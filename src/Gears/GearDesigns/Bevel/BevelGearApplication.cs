namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Bevel Gear Application
    /// </summary>
    public enum BevelGearApplication
    {
        /// <summary>
        /// General Industrial Applications
        /// </summary>
        [Description("General Industrial")]
        GeneralIndustrial,
        
        /// <summary>
        /// Automotive Gears
        /// </summary>
        [Description("Automotive")]
        Automotive,
        
        /// <summary>
        /// AerospaceGears
        /// </summary>
        [Description("Aircraft")]
        Aircraft
    }

}
