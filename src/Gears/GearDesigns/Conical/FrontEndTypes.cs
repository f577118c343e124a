namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Front End Cap Types
    /// </summary>
    [Description("Front End Types")]
    public enum FrontEndTypes
    {
        /// <summary>
        /// Flat Front Cap
        /// </summary>
        [Description("Flat")]
        Flat,
        /// <summary>
        /// Conical Front Cap
        /// </summary>
        [Description("Conical")]
        Conical
    }
}
