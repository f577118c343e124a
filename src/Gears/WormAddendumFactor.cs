namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Worm Addendum Factor
    /// </summary>
    [Description("Worm Addendum Factor")]
    public enum WormAddendumFactor
    {
        /// <summary>
        /// Normal
        /// </summary>
        [Description("Normal")]
        Normal = 0,

        /// <summary>
        /// Stub
        /// </summary>
        [Description("Stub")]
        Stub
    }
}
