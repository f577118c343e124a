using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // Centre positions of a gear's clones; slot 0 belongs to the gear itself and tooth (clone)
    // index i reads slot i + 1.
    public class AxialPositionList : List<Point2D>
    {
        public AxialPositionList()
        {
        }

        public AxialPositionList(int count)
            : base(Enumerable.Repeat(Point2D.Default, count))
        {
        }

        public AxialPositionList(Point2D position)
        {
            Add(position);
        }

        public void SetPosition(int toothIndex, Point2D position)
        {
            while (Count <= toothIndex + 1)
                Add(Point2D.Default);
            this[toothIndex + 1] = position;
        }
    }
}
