namespace CALLEMEX.Gears
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Worm Type
    /// </summary>
    [Description("Worm Type")]
    public enum WormType
    {
        /// <summary>
        /// ZA
        /// </summary>
        [Description("ZA")]
        ZA = 0,

        /// <summary>
        /// ZN
        /// </summary>
        [Description("ZN")]
        ZN,

        /// <summary>
        /// ZI
        /// </summary>
        [Description("ZI")]
        ZI, 

        /// <summary>
        /// ZK
        /// </summary>
        [Description("ZK")]
        ZK
    }
}
