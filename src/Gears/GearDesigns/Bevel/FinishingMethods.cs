namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Finishing Methods
    /// </summary>
    [Description("Finishing Methods")]
    public enum FinishingMethods
    {
        /// <summary>
        /// As Cut
        /// </summary>
        [Description("As Cut")]
        AsCut = 0,
        /// <summary>
        /// Cut And Lapped
        /// </summary>
        [Description("Cut And Lapped")]
        CutAndLapped,
        /// <summary>
        /// Ground
        /// </summary>
        [Description("Ground")]
        Ground
    }
}
