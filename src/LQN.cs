namespace CALLEMEX
{
    using System;
    using CALLEMEX.MathUtility;

    /// <summary>
    /// Bisection for the edge of a region: the predicate holds at the start of the range and not
    /// at its end, and ET gives the last parameter found where it still holds.
    /// </summary>
    public class LQN
    {
        private readonly Func<double, object[], bool> predicate;
        private readonly DoubleRange range;
        private readonly double tolerance;
        private readonly object[] arguments;

        public LQN(Func<double, object[], bool> predicate, DoubleRange range, double tolerance, object[] arguments)
        {
            this.predicate = predicate;
            this.range = range;
            this.tolerance = tolerance;
            this.arguments = arguments ?? Array.Empty<object>();
        }

        public int MaximumIterations { get; set; } = 200;

        public double ET()
        {
            double inside = range.Min, outside = range.Max;
            for (int i = 0; i < MaximumIterations && Math.Abs(outside - inside) > tolerance; i++)
            {
                double middle = 0.5 * (inside + outside);
                if (predicate(middle, arguments))
                {
                    inside = middle;
                }
                else
                {
                    outside = middle;
                }
            }

            return inside;
        }
    }
}
