namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Geometry Specification Type
    /// </summary>
    [Description("Geometry Specification Type")]
    public enum GeometrySpecificationType
    {
        /// <summary>
        /// Basic Rack
        /// </summary>
        [Description("Basic Rack")]
        BasicRack = 0,

        /// <summary>
        /// Pinion Type Cutter
        /// </summary>
        [Description("Pinion Type Cutter")]
        PinionTypeCutter,

        /// <summary>
        /// Existing Cutter
        /// </summary>
        [Description("Existing Cutter (Obsolete)")]
        [Obsolete("Use Manufacturing Configuration instead")]
        ExistingCutter,

        /// <summary>
        /// Manufacturing Configuration
        /// </summary>
        [Description("Manufacturing Configuration")]
        ManufacturingConfiguration
    }
}
