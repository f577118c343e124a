using System.Collections.Generic;

namespace CALLEMEX
{
    // A flat face bounded by a closed polygon of 3D points.
    public class FVM : COM
    {
        public FVM(List<QZP> points)
        {
            Points = points;
        }

        public List<QZP> Points { get; }
    }
}
