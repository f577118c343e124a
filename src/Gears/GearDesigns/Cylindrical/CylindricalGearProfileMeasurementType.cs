namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Cylindrical gear profile measurement type.
    /// </summary>
    [Description("Cylindrical Gear Profile Measurement Type")]
    public enum CylindricalGearProfileMeasurementType
    {
        /// <summary>
        /// Diameter.
        /// </summary>
        [Description("Diameter")]
        Diameter,

        /// <summary>
        /// Radius.
        /// </summary>
        [Description("Radius")]
        Radius,

        /// <summary>
        /// Angle.
        /// </summary>
        [Description("Roll Angle")]
        RollAngle,

        /// <summary>
        /// Roll distance.
        /// </summary>
        [Description("Roll Distance")]
        RollDistance                                    
    }
}
