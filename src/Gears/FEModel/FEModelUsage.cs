namespace CALLEMEX.Gears.FEModel
{
    using System.ComponentModel;

    /// <summary>
    /// Finite element model type
    /// </summary>
    [Description("FE Model Usage")]
    public enum FEModelUsage
    {
        /// <summary>
        /// Finite element model used to advanced ltca
        /// </summary>
        [Description("Advanced LTCA")]
        AdvancedLtca = 0,

        /// <summary>
        /// 2 dimensional finite element model with 
        /// slices in the normal plane
        /// </summary>
        [Description("Two-Dimensional Normal Plane")]
        Tiff2D = 1,

        /// <summary>
        /// 3 dimensional finite element model of a spur gear
        /// </summary>
        [Description("Three-Dimensional")]
        Tiff3D = 2,

        /// <summary>
        /// 2 dimensional finite element model of the whole gear about its axis, for ABAQUS
        /// </summary>
        [Description("Full Two-Dimensional Coaxial (ABAQUS)")]
        Full2DCoaxialABAQUS = 3
    }
}
