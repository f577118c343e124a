using System.ComponentModel;
using CALLEMEX.Gears.Rating;

namespace CALLEMEX.Gears.MicroGeometry
{
    /// <summary>
    /// Options for specifying whether main profile ends at start of tip relief
    /// </summary>
    [Description("Main Profile Relief Ends At The Start Of Tip Relief Option")]
    public enum MainProfileReliefEndsAtTheStartOfTipReliefOption
    {
        /// <summary>
        ///  No
        /// </summary>
        [Description("No")]
        [RFL("The relief specified on the main profile (linear and barrelling) are superimposed with the specified tip reliefs")]
        No = 0,

        /// <summary>
        /// Yes
        /// </summary>
        [Description("Yes")]
        [RFL("The relief specified on the main profile (linear and barrelling) ends at the start of specified tip relief")]
        Yes = 1,

        /// <summary>
        /// Only When Non Zero Tip Relief
        /// </summary>
        [Description("Only When Non Zero Tip Relief")]
        [RFL("If the tip relief is non zero, the relief specified on the main profile (linear and barrelling) ends at the start of specified tip relief. If the tip relief is zero the reliefs specified on the main profile continue up to the tip form diameter")]
        OnlyWhenNonZero = 2,
    }

    /// <summary>
    /// Options for specifying whether the parabolic root relief starts tangent
    /// to the linear relief or the unmodified involute
    /// </summary>
    [Description("Parabolic Root Relief Starts Tangent To Main Profile Relief")]
    public enum ParabolicRootReliefStartsTangentToMainProfileRelief
    {
        /// <summary>
        /// No
        /// </summary>
        [Description("No")]
        [RFL("Parabolic root relief starts tangent to the unmodified involute")]
        No = 0,

        /// <summary>
        /// Yes
        /// </summary>
        [Description("Yes")]
        [RFL("Parabolic root relief starts tangent to the main profile relief")]
        Yes = 1,

        /// <summary>
        /// Tangency to the main profile relief applies only for a non-zero parabolic root relief;
        /// with zero root relief there is no parabola to join, so the profile behaves as for No.
        /// </summary>
        [RFL("If the parabolic root relief is non-zero, the parabolic root relief starts tangent to the main profile relief")]
        [Description("Only When Non-Zero Parabolic Root Relief")]
        OnlyWhenNonZero = 2,
    }

    /// <summary>
    /// Options for specifying whether the parabolic tip relief starts tangent
    /// to the linear relief or the unmodified involute
    /// </summary>
    [Description("Parabolic Tip Relief Starts Tangent To Main Profile Relief")]
    public enum ParabolicTipReliefStartsTangentToMainProfileRelief
    {
        /// <summary>
        /// No
        /// </summary>
        [RFL("Parabolic tip relief starts tangent to the unmodified involute")]
        [Description("No")]
        No = 0,

        /// <summary>
        /// Yes
        /// </summary>
        [Description("Yes")]
        [RFL("Parabolic tip relief starts tangent to the main profile relief")]
        Yes = 1,

        /// <summary>
        /// Tangency to the main profile relief applies only for a non-zero parabolic tip relief;
        /// with zero tip relief the profile behaves as for No.
        /// </summary>
        [RFL("If the parabolic tip relief is non-zero, the parabolic tip relief starts tangent to the main profile relief")]
        [Description("Only When Non-Zero Parabolic Tip Relief")]
        OnlyWhenNonZero = 2,
    }
}
