namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Quality Grade Types
    /// </summary>
    [Description("Quality Grade Types")]
    public enum QualityGradeTypes
    {
        /// <summary>
        /// NEW AGMA
        /// </summary>
        [Description("AGMA (New)")]
        NewAGMA,

        /// <summary>
        /// OLD AGMA
        /// </summary>
        [Description("AGMA (Old)")]
        OldAGMA           
    }
}
