using System;

namespace CALLEMEX
{
    /// <summary>
    /// Turns of points and vectors about the cutter axis (z), positive anticlockwise seen from +z.
    /// </summary>
    public static class CutterRotation
    {
        public static QZP Rotate(ref QZP point, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new QZP(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos, point.Z);
        }

        public static EZP Rotate(ref EZP vector, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new EZP(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos, vector.Z);
        }
    }
}
