namespace CALLEMEX.Gears
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Planetary Rating Load Sharing Option
    /// This enum controls how the torque transmitted by a planetary ratings is distributed between the
    /// planets when doing planetary gear ratings.
    /// </summary>
    [Description("Planetary Rating Load Sharing Option")]
    public enum PlanetaryRatingLoadSharingOption
    {
        /// <summary>
        /// Torque and misalignment in rating calculated from the analysis
        /// </summary>
        [Description("Analysis Results")]
        [RFL("Use the calculated torque and misalignment from the analysis in planetary ratings.")]
        Calculated = 0,

        /// <summary>
        /// Torque distributed to give worst damage in any planet
        /// </summary>
        [Description("Distributed to Give Worst Damage")]
        [RFL("First planet has the mean torque multiplied by the load sharing factor and remaining torque is distributed in order to give the largest loads on the remaining planets. The misalignment is set to the signed root mean square misalignment over all the planets if the planet carrier is moving or the largest misalignment if it is not.")]
        Worst = 1,

        /// <summary>
        /// Distribute the torque equally between planets (with no deviation for a single planet peak load)
        /// </summary>
        [Description("Single planet taking peak load, other planets taking equal load")]
        [RFL("First planet has the mean torque multiplied by the load sharing factor and the remaining torque is distributed evenly over the remaining planets.The misalignment is set to the signed root mean square misalignment over all the planets if the planet carrier is moving or the largest misalignment if it is not.")]
        Even = 2
    }
}
