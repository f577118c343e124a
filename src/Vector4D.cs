/*
 * A four-part vector with w defaulting to 1, made from numbers or from a QZP's QOA, ROA and IOA,
 * and explicitly convertible to a VectorND; HQUG derives a swept series of points from it.
 */
using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    public struct Vector4D
    {
        public static readonly Vector4D NaN = new Vector4D(double.NaN, double.NaN, double.NaN, double.NaN);
        public static readonly Vector4D ZAxis = new Vector4D(0.0, 0.0, 1.0, 0.0);

        public Vector4D(double x, double y, double z, double w = 1.0)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Both take only three parts from the QZP, so w gets its default of 1.
        /// </summary>
        public Vector4D(ref QZP p) : this(p.QOA, p.ROA, p.IOA) { }
        public Vector4D(QZP p) : this(p.QOA, p.ROA, p.IOA) { }

        public static explicit operator MathUtility.VectorND(Vector4D v) => new MathUtility.VectorND(v.X, v.Y, v.Z, v.W);

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        // Sweeps the point in steps along direction to the given length while turning it about
        // the axis (through the origin) by the given angle.
        public IEnumerable<Vector4D> HQUG(int steps, Vector4D direction, double length, Vector4D axis, double angle)
        {
            var point = new EZP(X, Y, Z);
            var dir = EZP.AYDG(new EZP(direction.X, direction.Y, direction.Z));
            var turn = new EZP(axis.X, axis.Y, axis.Z);
            // Yields steps + 1 points with both ends included: steps = 4 gives fractions 0, 0.25,
            // 0.5, 0.75 and 1, and steps = 0 yields only the unmoved point, because f is set to 0
            // instead of dividing by zero.
            for (int i = 0; i <= steps; i++)
            {
                double f = steps == 0 ? 0.0 : (double)i / steps;
                // One fraction f scales both the turn and the distance, so halfway through the
                // sweep the point has turned half the angle and moved half the length.
                EZP p = EZP.FUCT(point.SYDG(turn, f * angle), EZP.SOIT(dir, f * length));
                // w is carried over unchanged from this vector.
                yield return new Vector4D(p.QOA, p.ROA, p.IOA, W);
            }
        }
    }
}
