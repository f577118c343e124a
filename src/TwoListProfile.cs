using System.Collections.Generic;

namespace CALLEMEX
{
    // A table of (first value, second value) pairs.
    public class TwoListProfile : List<Point2D>
    {
        public TwoListProfile(bool descending)
        {
            Descending = descending;
        }

        // Whether the first values fall from row to row.
        public bool Descending { get; }
    }
}
