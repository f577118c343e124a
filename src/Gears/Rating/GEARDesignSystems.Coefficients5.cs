using System.ComponentModel;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736;

namespace CALLEMEX.Gears.Rating
{
    /// <summary>
    /// Flank side engagement facing load direction
    /// </summary>
    [Description("Flank Loading State")]
    public enum FlankLoadingState
    {
        /// <summary>
        /// gear is idling
        /// </summary>
        [Description("Unloaded")]
        Unloaded,

        /// <summary>
        /// driving flank facing load direction
        /// </summary>
        [Description("Driving")]
        Driving,

        /// <summary>
        /// driven flank facing load direction
        /// </summary>
        [Description("Driven")]
        Driven
    }
}
namespace CALLEMEX.Gears.Rating.Cylindrical.PlasticVDI2736
{
    /// <summary>
    /// Representation of the area of a tooth
    /// </summary>
    public enum ToothArea
    {
        /// <summary>
        /// Tooth Flank
        /// </summary>
        [Description("Tooth Flank")]
        Flank = 0,

        /// <summary>
        /// Tooth Root
        /// </summary>
        [Description("Tooth Root")]
        Root = 1,
    }
}
