using System;

namespace CALLEMEX
{
    // The whole circle of the radius through the origin, leaving it in the direction of the polar
    // angle and turning clockwise: its points lie from 0 out to twice the radius from the origin.
    public sealed class CircleCurve : IZM
    {
        public CircleCurve(double radius, double angle)
            : base(new UZP(radius * Math.Sin(angle), -radius * Math.Cos(angle)), radius, angle + Math.PI / 2.0, angle - 1.5 * Math.PI)
        {
        }
    }
}
