namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Klingelnberg Finishing Methods
    /// </summary>
    [Description("Klingelnberg Finishing Methods")]
    public enum KlingelnbergFinishingMethods
    {
        /// <summary>
        /// Lapped
        /// </summary>
        [Description("Lapped")]
        Lapped,
        
        /// <summary>
        /// Soft-Cut
        /// </summary>
        [Description("Soft-Cut")]
        SoftCut,

        /// <summary>
        /// HPG
        /// </summary>
        [Description("HPG")]
        HPG
    }
}
