namespace CALLEMEX
{
    public readonly struct SpacePoint
    {
        public static readonly SpacePoint Origin = new SpacePoint(0d, 0d, 0d);

        public SpacePoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
