namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Conical Flanks
    /// </summary>
    [Description("Conical Flanks")]
    public enum ConicalFlanks
    {
        /// <summary>
        /// Concave
        /// </summary>
        [Description("Concave")]
        Concave,

        /// <summary>
        /// Convex
        /// </summary>
        [Description("Convex")]
        Convex,

        /// <summary>
        /// Worst
        /// </summary>
        [Description("Worst")]
        Worst
    }
}
