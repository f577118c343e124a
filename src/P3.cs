using System;

namespace CALLEMEX
{
    // A point or offset in space.
    public sealed class P3
    {
        public P3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        // Polar angle in the x-y plane.
        public double QN => Math.Atan2(Y, X);

        public static P3 operator +(P3 a, P3 b) => new P3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static P3 operator -(P3 a, P3 b) => new P3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        // Turned by an angle about the z axis.
        public P3 WXNG(double angle) =>
            new P3(X * Math.Cos(angle) - Y * Math.Sin(angle), X * Math.Sin(angle) + Y * Math.Cos(angle), Z);
    }
}
