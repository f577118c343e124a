namespace CALLEMEX.Gears
{
    using System;

    /// <summary>
    /// Control how a tolerance is done on a geometry parameter
    /// </summary>
    [Flags]
    public enum ToleranceMeasurement
    {
        /// <summary>
        /// No meaning defined.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// Adjustment is made to the nominal value.
        /// </summary>
        Nominal = 1 << 0,

        /// <summary>
        /// Adjustment is made to the maximum metal value.
        /// </summary>
        MaximumMetal = 1 << 1,

        /// <summary>
        /// Adjustment is made to mean metal value.
        /// </summary>
        MeanMetal = 1 << 2,

        /// <summary>
        /// Adjustment is made to the minimum metal value.
        /// </summary>
        MinimumMetal = 1 << 3,

        /// <summary>
        /// Equal distributed tolerance not min thickness reduction.
        /// </summary>
        Tolerance = 1 << 4,

        /// <summary>
        /// Minimum thickness reduction
        /// </summary>
        MinimumThicknessReduction = 1 << 5,

        /// <summary>
        /// Upper allowance
        /// </summary>
        UpperAllowance = 1 << 6,
       
        /// <summary>
        /// Average allowance
        /// </summary>
        AverageAllowance = 1 << 7,

        /// <summary>
        /// Lower allowance
        /// </summary>
        LowerAllowance = 1 << 8,

        /// <summary>
        /// All the values which are interpreted as being zero plus a magnification factor
        /// </summary>
        NonRelative = Nominal |
                      MaximumMetal |
                      MeanMetal |
                      MinimumMetal
    }
}
