namespace CALLEMEX.Gears
{
    using System;

    /// <summary>
    /// Control how a tolerance is done on a geometry parameter
    /// </summary>
    [Flags]
    public enum RelativeMeasurements
    {
        /// <summary>
        /// No meaning defined.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// New minimum allowed is the old design parameter plus the input adjustment.
        /// </summary>
        Minimum = 1 << 0,

        /// <summary>
        /// New maximum allowed is the old design parameter plus the input adjustment
        /// </summary>
        Maximum = 1 << 1,

        /// <summary>
        /// New average allowed is the old design parameter plus the input adjustment
        /// </summary>
        Average = 1 << 2,

        /// <summary>
        /// The adjustment modifies the range only. That is the
        /// new minimum is the input adjustment value plus the old minimum and
        /// the new maximum is minus input value plus the old maximum. There is
        /// no constraints on the new limits other than they are feasible.
        /// </summary>
        Range = 1 << 3
    }
}
