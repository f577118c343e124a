/*
 * A mutable 3D point whose coordinates QOA, ROA and IOA are also read as X, Y, Z or by index, with
 * a project-wide SpacePoint alias. Its static helpers do point arithmetic: subtracting two points
 * yields an EZP, while a point plus or minus an EZP stays a point, and every ref overload only
 * forwards its values. Transforms by BBP go to BBP.WT, and axis selection goes to JZP.VT.
 */
global using SpacePoint = CALLEMEX.QZP;
using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public struct QZP : IEquatable<QZP>
    {
        public static readonly QZP KOA = new QZP(0.0, 0.0, 0.0);
        /// <summary>
        /// COA marks an undefined point: all NaN, yet Equals on it returns true, because
        /// double.Equals treats NaN as equal to NaN.
        /// </summary>
        public static readonly QZP COA = new QZP(double.NaN, double.NaN, double.NaN);
        public static QZP Origin => KOA;

        public QZP(double x, double y, double z)
        {
            QOA = x;
            ROA = y;
            IOA = z;
        }

        public QZP(ref readonly EZP v) : this(v.QOA, v.ROA, v.IOA) { }
        public QZP(EZP v) : this(v.QOA, v.ROA, v.IOA) { }
        public QZP(Vector4D v) : this(v.X, v.Y, v.Z) { }

        public double QOA { get; set; }
        public double ROA { get; set; }
        public double IOA { get; set; }
        public double X => QOA;
        public double Y => ROA;
        public double Z => IOA;

        /// <summary>
        /// Only 0, 1 and 2 are valid indices; any other throws IndexOutOfRangeException.
        /// </summary>
        public double this[int index] => index == 0 ? QOA : index == 1 ? ROA : index == 2 ? IOA : throw new IndexOutOfRangeException();

        // The radius about the x axis, a conical gear's axis (as JZP.BT): its callers take it as the radius that turns a load into a torque or that gives the cone distance.
        public double BT() => Math.Sqrt(ROA * ROA + IOA * IOA);
        /// <summary>
        /// Radius about the z axis, from x and y alone.
        /// </summary>
        public double YT() => Math.Sqrt(QOA * QOA + ROA * ROA);

        // Rotation about the z axis.
        public QZP JT(double angle)
        {
            // Counterclockwise by angle in radians, seen from +z, with z unchanged: (1, 0, 5) at
            // π/2 gives about (0, 1, 5).
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new QZP(c * QOA - s * ROA, s * QOA + c * ROA, IOA);
        }

        public QZP VQUG(double dx) => new QZP(QOA + dx, ROA, IOA);
        public QZP LQUG(double dz) => new QZP(QOA, ROA, IOA + dz);
        public QZP VT(params Axis[] axes) => JZP.VT(this, axes);
        /// <summary>
        /// A null argument keeps that coordinate: MQUG(null, 2, null) on (1, 0, 3) gives (1, 2, 3).
        /// </summary>
        public QZP MQUG(double? x, double? y, double? z) => new QZP(x ?? QOA, y ?? ROA, z ?? IOA);

        public static EZP HVIT(QZP a, QZP b) => new EZP(a.QOA - b.QOA, a.ROA - b.ROA, a.IOA - b.IOA);
        public static EZP HVIT(ref QZP a, ref QZP b) => HVIT(a, b);
        public static QZP HVIT(QZP a, EZP b) => new QZP(a.QOA - b.QOA, a.ROA - b.ROA, a.IOA - b.IOA);
        public static QZP HVIT(ref QZP a, ref EZP b) => HVIT(a, b);
        public static QZP FUCT(QZP a, QZP b) => new QZP(a.QOA + b.QOA, a.ROA + b.ROA, a.IOA + b.IOA);
        public static QZP FUCT(ref QZP a, ref QZP b) => FUCT(a, b);
        public static QZP FUCT(QZP a, EZP b) => new QZP(a.QOA + b.QOA, a.ROA + b.ROA, a.IOA + b.IOA);
        public static QZP FUCT(ref QZP a, ref EZP b) => FUCT(a, b);
        /// <summary>
        /// Divides every coordinate by s; s = 0 follows IEEE rules, giving infinities or NaN.
        /// </summary>
        public static QZP EYDG(QZP a, double s) => new QZP(a.QOA / s, a.ROA / s, a.IOA / s);
        /// <summary>
        /// Linear interpolation from a at t = 0 to b at t = 1; t = 0.5 gives the midpoint, and
        /// values outside 0 to 1 extrapolate along the line.
        /// </summary>
        public static QZP TQUG(ref QZP a, ref QZP b, double t) =>
            new QZP(a.QOA + t * (b.QOA - a.QOA), a.ROA + t * (b.ROA - a.ROA), a.IOA + t * (b.IOA - a.IOA));

        public static QZP SOIT(BBP m, QZP p) => m.WT(p);
        public static QZP SOIT(BBP m, ref QZP p) => m.WT(p);
        public static QZP Multiply(BBP m, QZP p) => m.WT(p);

        public bool Equals(QZP other) => QOA.Equals(other.QOA) && ROA.Equals(other.ROA) && IOA.Equals(other.IOA);
        public override bool Equals(object obj) => obj is QZP other && Equals(other);
        /// <summary>
        /// Multiplying by 397 between the XORs makes coordinate order matter, so (1, 2, 3) and (3,
        /// 2, 1) usually hash differently; equal points hash alike because both members rest on
        /// double's own Equals and GetHashCode.
        /// </summary>
        public override int GetHashCode() => (QOA.GetHashCode() * 397 ^ ROA.GetHashCode()) * 397 ^ IOA.GetHashCode();
        /// <summary>
        /// The numbers are formatted with the current culture, so a comma may appear as the decimal
        /// separator.
        /// </summary>
        public override string ToString() => $"({QOA}, {ROA}, {IOA})";
    }
}
