namespace CALLEMEX
{
    // The point that a homogeneous vector stands for: its coordinates divided by its weight.
    public struct HOP
    {
        public HOP(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static explicit operator HOP(Vector4D v) => v.W == 0.0 || v.W == 1.0 ? new HOP(v.X, v.Y, v.Z) : new HOP(v.X / v.W, v.Y / v.W, v.Z / v.W);

        public static implicit operator QZP(HOP p) => new QZP(p.X, p.Y, p.Z);
    }
}
