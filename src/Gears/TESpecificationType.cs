namespace CALLEMEX.Gears
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// TE Specification Type
    /// </summary>
    [Description("TE Specification Type")]
    public enum TESpecificationType
    {
        /// <summary>
        /// Linear
        /// </summary>
        [Description("Linear")]
        LinearTransverseTangentToMeanPitchCone,

        /// <summary>
        /// Angular with Respect to Wheel
        /// </summary>
        [Description("Angular With Respect to Wheel")]
        AngularWithRespectToWheel
    }
}
