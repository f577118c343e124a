// Stand-in for WW.Math.Point2D of the WW.Cad DXF library: a point in the drawing plane.
namespace WW.Math
{
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
