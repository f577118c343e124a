using System;
using System.Linq.Expressions;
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

        public abstract string Name { get; }

        public abstract double Value { get; set; }

        // The unit the value is shown in.
        public virtual GFV KG => SCV.VU;

        public static IUN AT<T>(Expression<Func<T, object>> P, T TT, DoubleRange GT, double? DT = null) => DUN.AT(P, TT, GT, DT);
    }
}
