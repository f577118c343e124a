using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A table of (first value, second value) pairs. As an AWP each first value is the upper
    // limit of a range of keys: RT gives the second value of the range the key falls in.
    public class TwoListProfile : List<Point2D>, AWP
    {
        public TwoListProfile(bool descending)
        {
            Descending = descending;
        }

        // Whether the first values fall from row to row.
        public bool Descending { get; }

        // The value of the narrowest range that takes the key; keys past the last limit take
        // the last range.
        public double RT(double P)
        {
            var rows = this.OrderBy(row => row.X).ToList();
            foreach (var row in rows)
            {
                if (P <= row.X)
                    return row.Y;
            }
            return rows.Count == 0 ? double.NaN : rows[rows.Count - 1].Y;
        }

        // Whether a range of the table holds the key.
        public bool CT(double P) => Count > 0 && P > 0 && P <= this.Max(row => row.X);
    }
}
