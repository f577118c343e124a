using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A value that an optimiser may vary, within a range.
    /// </summary>
    public abstract class IUN
    {
        /// <summary>
        /// Whether the optimiser varies the value; a value left out keeps what it has.
        /// </summary>
        public bool LT { get; set; } = true;

        /// <summary>
        /// The range the value may take.
        /// </summary>
        public DoubleRange WT { get; set; }

        // The range as it is reported.
        public DoubleRange XT => WT;
    }
}
