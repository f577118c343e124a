/*
 * A segment between the two QZP values read at construction. LQ interpolates each coordinate
 * linearly: P = 0 gives the start, 1 the end, 0.5 the midpoint, and values outside 0..1 extend
 * beyond the ends.
 */
namespace CALLEMEX
{
    // A straight line segment.
    public class WOM : IOM
    {
        private readonly QZP start;
        private readonly QZP end;

        public WOM(ref QZP P, ref QZP TT)
        {
            start = P;
            end = TT;
        }

        public QZP CT() => start;

        public QZP KT() => end;

        public QZP LQ(double P) => new QZP(start.QOA + P * (end.QOA - start.QOA), start.ROA + P * (end.ROA - start.ROA), start.IOA + P * (end.IOA - start.IOA));

        // The length.
        public double NT() => JZP.NG(start, end);
    }
}
