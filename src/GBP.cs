/*
 * A ZNP that holds two DoubleRange values, which are set once in the constructor and only readable
 * afterwards.
 */
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public class GBP : ZNP
    {
        public GBP(DoubleRange firstRange, DoubleRange secondRange)
        {
            FirstRange = firstRange;
            SecondRange = secondRange;
        }

        public DoubleRange FirstRange { get; }

        public DoubleRange SecondRange { get; }
    }
}
