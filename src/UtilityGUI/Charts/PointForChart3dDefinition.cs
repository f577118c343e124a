namespace CALLEMEX.UtilityGUI.Charts
{
    // A marked point on a 3D chart, in the chart's X, Y and Z axes.
    public sealed class PointForChart3dDefinition
    {
        public PointForChart3dDefinition(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public PointForChart3dDefinition(ref QZP point) : this(point.X, point.Y, point.Z)
        {
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
