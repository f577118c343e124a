/*
 * A mutable pair of limits that uses NaN to mean unset. The no-argument and empty-sequence
 * constructors give NaN limits, and ExpandToInclude fills them from the first real value. Clip,
 * Normalised, Wrap and the containment tests assume Min <= Max. ExpandToInclude, Reverse and
 * ContractByFactor change the range in place, while the other operations return new ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.MathUtility
{
    public class DoubleRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public DoubleRange() : this(double.NaN, double.NaN) { }

        public DoubleRange(double value) : this(value, value) { }

        public DoubleRange(DoubleRange other) : this(other.Min, other.Max) { }

        /// <summary>
        /// One or two numbers bind to the constructors above, so this one is reached with three or
        /// more values or an explicit array. For example, (4, 1, 3) gives [1, 4].
        /// </summary>
        public DoubleRange(params double[] values) : this((IEnumerable<double>)values) { }

        public DoubleRange(IEnumerable<double> values)
        {
            // The values are read once into a list. An empty list gives NaN for both limits, like
            // the no-argument constructor.
            var list = values.ToList();
            Min = list.Count == 0 ? double.NaN : list.Min();
            Max = list.Count == 0 ? double.NaN : list.Max();
        }

        public static DoubleRange CreateRangeExplicit(double min, double max) => new DoubleRange(min, max);

        [BJV("Min")]
        public double Min { get; set; }
        [BJV("Max")]
        public double Max { get; set; }
        public double Spread => Max - Min;
        public double Middle => 0.5 * (Min + Max);
        public bool IsInvalidDueToNaN => double.IsNaN(Min) || double.IsNaN(Max);
        /// <summary>
        /// A valid range needs both limits set and Min &lt;= Max. A single point such as [2, 2] is
        /// valid but fails IsValidAndNonZero.
        /// </summary>
        public bool IsValid => !IsInvalidDueToNaN && Min <= Max;

        public bool IsValidAndNonZero(double tolerance = 0.0) => IsValid && Spread > tolerance;
        public bool IsValidNotAllNegativeAndNonZero() => IsValidAndNonZero() && Max > 0.0;

        public bool ContainsDistance(double value) => value >= Min && value <= Max;
        public bool ContainsStrictly(double value) => value > Min && value < Max;
        public bool ContainsApproximately(double value, double tolerance) => value >= Min - tolerance && value <= Max + tolerance;

        public double Clip(double value) => Clip(value, Min, Max);

        public double Clip(double value, out bool clipped)
        {
            double result = Clip(value);
            // The test compares values, so a NaN input, which stays NaN, still reports clipped.
            clipped = result != value;
            return result;
        }

        /// <summary>
        /// The minimum is applied last, so when min &gt; max the result is min. Clip(5, 3, 1) gives
        /// 3.
        /// </summary>
        public static double Clip(double value, double min, double max) => Math.Max(min, Math.Min(max, value));
        /// <summary>
        /// Maps Min to 0 and Max to 1. On [2, 6], 3 gives 0.25, and Denormalised(0.25) gives 3
        /// back. A zero spread divides by zero.
        /// </summary>
        public double Normalised(double value) => (value - Min) / Spread;
        public double Denormalised(double fraction) => Min + fraction * Spread;

        // Wraps the value into [Min, Max) by whole spreads.
        public double Wrap(double value) => value - Math.Floor((value - Min) / Spread) * Spread;

        public DoubleRange Shift(double offset) => new DoubleRange(Min + offset, Max + offset);

        public void ExpandToInclude(double value)
        {
            // NaN values are ignored, and a NaN limit is replaced by the first real value. An
            // empty range given 4 and then 1 becomes [1, 4].
            if (double.IsNaN(value)) return;
            if (double.IsNaN(Min) || value < Min) Min = value;
            if (double.IsNaN(Max) || value > Max) Max = value;
        }

        public void ExpandToInclude(DoubleRange other)
        {
            ExpandToInclude(other.Min);
            ExpandToInclude(other.Max);
        }

        public DoubleRange ExpandedToInclude(DoubleRange other)
        {
            var result = new DoubleRange(this);
            result.ExpandToInclude(other);
            return result;
        }

        public DoubleRange ExpandedToInclude(double value)
        {
            var result = new DoubleRange(this);
            result.ExpandToInclude(value);
            return result;
        }

        // The smallest range that holds both ranges.
        public DoubleRange Union(DoubleRange other) => ExpandedToInclude(other);

        // Swaps the ends in place, so a backwards range becomes a forwards one.
        public void Reverse()
        {
            double min = Min;
            Min = Max;
            Max = min;
        }

        // Moves each end inwards by the factor of the spread.
        public void ContractByFactor(double factor)
        {
            // The delta is computed once from the old spread, so [0, 10] by 0.1 becomes [1, 9]. A
            // factor above 0.5 crosses the ends over.
            double delta = factor * Spread;
            Min += delta;
            Max -= delta;
        }

        public DoubleRange IntersectionExact(DoubleRange other) => new DoubleRange(Math.Max(Min, other.Min), Math.Min(Max, other.Max));

        // An empty overlap gives NaN limits.
        public DoubleRange Intersection(DoubleRange other)
        {
            DoubleRange result = IntersectionExact(other);
            // Ranges that only touch still overlap: [0, 1] and [1, 2] give [1, 1], while [0, 1]
            // and [2, 3] give NaN limits.
            return result.Min <= result.Max ? result : new DoubleRange(double.NaN, double.NaN);
        }

        // The ends of the given number of equal steps from Min to Max (steps + 1 values), or the
        // middles of the steps when cellMiddles is set.
        public IEnumerable<double> GriddedValues(int steps, bool cellMiddles = false) =>
            GriddedValues(Min, Max, steps, cellMiddles, false, 1.0, 0.0);

        // The same grid over [min, max]; reversed runs from max to min, and each fraction f of the
        // way along is taken as f^exponent, then moved by offset.
        public static IEnumerable<double> GriddedValues(double min, double max, int steps, bool cellMiddles = false,
            bool reversed = false, double exponent = 1.0, double offset = 0.0)
        {
            // Cell middles give one value per step, and ends give steps + 1. Zero steps gives a
            // single value at f = 0 for ends, and nothing for middles.
            int count = cellMiddles ? steps : steps + 1;
            for (int i = 0; i < count; i++)
            {
                double f = steps == 0 ? 0.0 : (i + (cellMiddles ? 0.5 : 0.0)) / steps;
                // Reversal flips f before the exponent. From 0 to 10 in 4 steps gives 0, 2.5, 5,
                // 7.5, 10, or 1.25, 3.75, 6.25, 8.75 as middles. Reversed with exponent 2, it
                // gives 10, 5.625, 2.5, 0.625, 0.
                if (reversed) f = 1.0 - f;
                yield return min + Math.Pow(f, exponent) * (max - min) + offset;
            }
        }

        public IEnumerable<DoubleRange> GriddedRanges(int count)
        {
            // The last piece ends exactly at Max, so rounding in i * step cannot leave a gap. A
            // count of 0 yields nothing.
            double step = Spread / count;
            for (int i = 0; i < count; i++)
                yield return new DoubleRange(Min + i * step, i == count - 1 ? Max : Min + (i + 1) * step);
        }

        public DoubleRange ToSIUnitsFrom(KFV unit) => new DoubleRange(unit.RXY(Min), unit.RXY(Max));
        public DoubleRange ToSIUnitsFromCurrentUnitFor(GFV measurement) => ToSIUnitsFrom(measurement.QMQG);
        public DoubleRange FromSIUnitsToCurrentUnitFor(GFV measurement) => new DoubleRange(measurement.QXY(Min), measurement.QXY(Max));
        // The range, held in SI units, in the current unit of the property's value; as it is for a value without unit.
        public DoubleRange Denormalise(CALLEMEX.Utility.Property.ReportableProperty property) => property.GetUnit() == null ? this : FromSIUnitsToCurrentUnitFor(property.GetUnit());

        public void CheckRangeStrictly(string name, double value, MastaAPIUtility.UnitsAndMeasurements.MeasurementType type, string suffix)
        {
            // The negated test also rejects a NaN value, and rejects any value when a limit is
            // NaN.
            if (!(value >= Min && value <= Max))
                throw new ArgumentOutOfRangeException(name, value, $"{name} must be between {Min} and {Max} ({type}){suffix}");
        }

        public static DoubleRange operator *(double factor, DoubleRange range) => new DoubleRange(factor * range.Min, factor * range.Max);

        /// <summary>
        /// Null equals only null. The limits are compared with Equals, so NaN limits match each
        /// other.
        /// </summary>
        public static bool operator ==(DoubleRange a, DoubleRange b) =>
            ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Min.Equals(b.Min) && a.Max.Equals(b.Max));

        public static bool operator !=(DoubleRange a, DoubleRange b) => !(a == b);

        public override bool Equals(object obj) => obj is DoubleRange other && this == other;
        public override int GetHashCode() => Min.GetHashCode() * 397 ^ Max.GetHashCode();
        public override string ToString() => $"[{Min}, {Max}]";
    }
}
