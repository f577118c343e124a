namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Zerol Bevel Gleason Tooth Taper Option
    /// </summary>
    [Description("Zerol Bevel Gleason Tooth Taper Option")]
    public enum ZerolBevelGleasonToothTaperOption
    {
        /// <summary>
        /// Duplex (old)
        /// </summary>
        [Description("Duplex (old)")]
        DuplexGleasonOld,
        
        /// <summary>
        /// Fine Pitch Zerol
        /// </summary>
        [Description("Fine Pitch Zerol")]
        FinePitch,
        
        /// <summary>
        /// Coarse Pitch Zerol
        /// </summary>
        [Description("Coarse Pitch Zerol")]
        CoarsePitch,
        
        /// <summary>
        /// User-Specified
        /// </summary>
        [Description("User-Specified")]
        UserSpecified
    }
}
