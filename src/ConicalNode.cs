namespace CALLEMEX
{
    /// <summary>
    /// A node of a conical gear grid, at a point in the gear's axes.
    /// </summary>
    public readonly struct ConicalNode
    {
        public ConicalNode(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public ConicalNode(ConicalPoint point) : this(point.X, point.Y, point.Z)
        {
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// The node scaled by <paramref name="factor"/> from the origin.
        /// </summary>
        public static ConicalNode Multiply(double factor, ref ConicalNode node) => new ConicalNode(factor * node.X, factor * node.Y, factor * node.Z);
    }
}
