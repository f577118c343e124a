/*
 * Immutable coordinates that convert implicitly to and from QZP; each operator copies X, Y and Z
 * one to one, with QZP's X, Y and Z read from its QOA, ROA and IOA.
 */
namespace CALLEMEX
{
    // A point in space, interchangeable with QZP.
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static implicit operator QZP(Point3D point) => new QZP(point.X, point.Y, point.Z);

        public static implicit operator Point3D(QZP point) => new Point3D(point.X, point.Y, point.Z);
    }
}
