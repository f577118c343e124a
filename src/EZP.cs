using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public struct EZP : IEquatable<EZP>
    {
        public static readonly EZP YVOT = new EZP(1.0, 0.0, 0.0);
        public static readonly EZP ZVOT = new EZP(0.0, 0.0, 1.0);
        public static readonly EZP BVOT = new EZP(0.0, 1.0, 0.0);
        public static readonly EZP Identity = new EZP(0.0, 0.0, 0.0);
        public static readonly EZP COA = new EZP(double.NaN, double.NaN, double.NaN);
        public static readonly EZP QOZ = COA;

        public EZP(double x, double y, double z)
        {
            QOA = x;
            ROA = y;
            IOA = z;
        }

        public EZP(ref readonly QZP p) : this(p.QOA, p.ROA, p.IOA) { }
        public EZP(QZP p) : this(p.QOA, p.ROA, p.IOA) { }

        public double QOA { get; set; }
        public double ROA { get; set; }
        public double IOA { get; set; }
        public double X => QOA;
        public double Y => ROA;
        public double Z => IOA;

        public double this[int index] => index == 0 ? QOA : index == 1 ? ROA : index == 2 ? IOA : throw new IndexOutOfRangeException();

        public double Length => Math.Sqrt(NT(this));

        public double NT(EZP other) => QOA * other.QOA + ROA * other.ROA + IOA * other.IOA;
        public double RQUG(EZP other) => Math.Acos(Math.Max(-1.0, Math.Min(1.0, NT(other) / (Length * other.Length))));
        public EZP DYDG(ref EZP other) => SOIT(this, other);
        public EZP GEY() => new EZP(-QOA, -ROA, -IOA);
        public EZP MQUG(double? x, double? y, double? z) => new EZP(x ?? QOA, y ?? ROA, z ?? IOA);

        // Rotation about the z axis.
        public EZP JT(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new EZP(c * QOA - s * ROA, s * QOA + c * ROA, IOA);
        }

        // Rotation about the x axis.
        public EZP WJUG(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new EZP(QOA, c * ROA - s * IOA, s * ROA + c * IOA);
        }

        public EZP Rotate(double angle) => WJUG(angle);

        public EZP VT(params Axis[] axes) => JZP.VT(this, axes);

        public EZP SYDG(ref EZP axis, double angle) => SYDG(axis, angle);

        // Rotation about the axis through the origin (Rodrigues).
        public EZP SYDG(EZP axis, double angle)
        {
            EZP k = AYDG(axis);
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return FUCT(FUCT(SOIT(this, c), SOIT(SOIT(k, this), s)), SOIT(k, k.NT(this) * (1.0 - c)));
        }

        public static EZP AYDG(EZP v) => EYDG(v, v.Length);
        public static EZP FUCT(EZP a, EZP b) => new EZP(a.QOA + b.QOA, a.ROA + b.ROA, a.IOA + b.IOA);
        public static EZP FUCT(ref EZP a, EZP b) => FUCT(a, b);
        public static EZP HVIT(EZP a, EZP b) => new EZP(a.QOA - b.QOA, a.ROA - b.ROA, a.IOA - b.IOA);
        public static EZP HVIT(ref EZP a, EZP b) => HVIT(a, b);
        public static EZP EYDG(EZP a, double s) => new EZP(a.QOA / s, a.ROA / s, a.IOA / s);
        public static EZP SOIT(double s, EZP a) => new EZP(s * a.QOA, s * a.ROA, s * a.IOA);
        public static EZP SOIT(double s, ref readonly EZP a) => SOIT(s, a);
        public static EZP SOIT(EZP a, double s) => SOIT(s, a);
        public static EZP SOIT(ref EZP a, double s) => SOIT(s, a);
        public static EZP SOIT(EZP a, EZP b) =>
            new EZP(a.ROA * b.IOA - a.IOA * b.ROA, a.IOA * b.QOA - a.QOA * b.IOA, a.QOA * b.ROA - a.ROA * b.QOA);
        public static EZP SOIT(ref EZP a, EZP b) => SOIT(a, b);
        public static EZP SOIT(BBP m, EZP v) => m.PT(v);
        public static EZP SOIT(BBP m, ref EZP v) => m.PT(v);
        public static EZP Multiply(BBP m, EZP v) => m.PT(v);
        public static EZP Multiply(EZP a, EZP b) => SOIT(a, b);

        public bool Equals(EZP other) => QOA.Equals(other.QOA) && ROA.Equals(other.ROA) && IOA.Equals(other.IOA);
        public override bool Equals(object obj) => obj is EZP other && Equals(other);
        public override int GetHashCode() => (QOA.GetHashCode() * 397 ^ ROA.GetHashCode()) * 397 ^ IOA.GetHashCode();
        public override string ToString() => $"({QOA}, {ROA}, {IOA})";
    }
}
