namespace CALLEMEX
{
    /// <summary>
    /// A point in the two parameters of a conical gear surface.
    /// </summary>
    public readonly struct ConicalPoint2D
    {
        public ConicalPoint2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
