global using ArcSweep = CALLEMEX.JNP;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A range of angles from a start to an end; unless kept in the given order, the smaller is the start.
    public class JNP : DoubleRange
    {
        // The angles from the start through the sweep (negative for a clockwise sweep), in that order.
        public JNP(double start, double sweep) : this(start, start + sweep, false)
        {
        }

        public JNP(double start, double end, bool ascending)
            : base(ascending ? System.Math.Min(start, end) : start, ascending ? System.Math.Max(start, end) : end)
        {
        }

        // The angle at the start of the range.
        public double UKVT => Min;

        // The angle at the end of the range.
        public double IFIT => Max;

        // The same angles run the other way, from the end to the start.
        public JNP DXY() => new JNP(Max, Min, false);
    }
}
