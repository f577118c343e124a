using System;

namespace CALLEMEX
{
    /// <summary>
    /// A result value that values from other points are merged into.
    /// </summary>
    public sealed class Value
    {
        public Value(double number)
        {
            Number = number;
        }

        public double Number { get; private set; }

        /// <summary>
        /// Keeps the larger of the two values, or the smaller when <paramref name="keepSmallest"/> is set;
        /// a missing (NaN) value never replaces a present one.
        /// </summary>
        public void AddValue(Value other, bool keepSmallest = false)
        {
            if (other == null || double.IsNaN(other.Number))
            {
                return;
            }

            if (double.IsNaN(Number) || (keepSmallest ? other.Number < Number : other.Number > Number))
            {
                Number = other.Number;
            }
        }

        /// <summary>
        /// Keeps the value of larger magnitude, with its sign.
        /// </summary>
        public void AddMagnitude(Value other)
        {
            if (other == null || double.IsNaN(other.Number))
            {
                return;
            }

            if (double.IsNaN(Number) || Math.Abs(other.Number) > Math.Abs(Number))
            {
                Number = other.Number;
            }
        }

        public override string ToString() => Number.ToString();
    }
}
