using System;

namespace CALLEMEX
{
    /// <summary>
    /// A point in a plane; Radius and Angle are its polar coordinates about the origin.
    /// </summary>
    public readonly struct PlanePoint
    {
        public static readonly PlanePoint Origin = new PlanePoint(0d, 0d);

        public static readonly PlanePoint NaN = new PlanePoint(double.NaN, double.NaN);

        public PlanePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public double Radius => Math.Sqrt(X * X + Y * Y);

        public double Angle => Math.Atan2(Y, X);

        public bool IsNaN => double.IsNaN(X) || double.IsNaN(Y);

        /// <summary>
        /// The point halfway between two points.
        /// </summary>
        public static PlanePoint Between(PlanePoint a, PlanePoint b) => new PlanePoint(0.5 * (a.X + b.X), 0.5 * (a.Y + b.Y));
    }
}
