using System;

namespace CALLEMEX
{
    // A point and the map that carries it through a rotation angle: GT(angle) is where it lands.
    public sealed class RVM
    {
        private readonly QZP point;
        private readonly Func<QZP, double, QZP> map;

        public RVM(ref readonly QZP point, Func<QZP, double, QZP> map)
        {
            this.point = point;
            this.map = map;
        }

        public QZP GT(double angle) => map(point, angle);
    }
}
