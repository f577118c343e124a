namespace CALLEMEX
{
    /// <summary>
    /// A point of a conical gear in the gear's axes (z along the gear axis).
    /// </summary>
    public readonly struct ConicalPoint
    {
        public ConicalPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public ConicalPoint(ConicalNode node) : this(node.X, node.Y, node.Z)
        {
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
