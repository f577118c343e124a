using System;

namespace CALLEMEX
{
    /// <summary>
    /// Turns of conical gear points about the gear axis (z), positive anticlockwise seen from +z.
    /// </summary>
    public static class ConicalRotation
    {
        public static ConicalPoint Rotate(ref ConicalPoint point, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new ConicalPoint(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos, point.Z);
        }
    }
}
