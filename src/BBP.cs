/*
 * Represents a rigid transform as a 3×3 matrix r and a translation t, and builds, composes,
 * inverts and scales such transforms. The constructor clones the matrix, so each instance owns its
 * array and an edit through SetR changes no other transform. WT applies rotation and translation
 * to a point, while PT applies only the rotation to a direction. The scaling SOIT recovers an axis
 * and an angle from the matrix and rebuilds the rotation with AxisRotation.
 */
using System;

namespace CALLEMEX
{
    // Rigid 3D transform: p' = R p + T.
    public class BBP
    {
        private readonly double[,] r;
        private readonly QZP t;

        public BBP(double[,] rotation, QZP translation)
        {
            r = (double[,])rotation.Clone();
            t = translation;
        }

        protected BBP(BBP other) : this(other.r, other.t) { }

        public QZP LJIT => t;

        public static BBP WMUG() => new BBP(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, QZP.KOA);

        // Rotations about the x (SMUG), y (HEUG) and z (TEUG) axes.
        public static BBP SMUG(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new BBP(new double[,] { { 1, 0, 0 }, { 0, c, -s }, { 0, s, c } }, QZP.KOA);
        }

        public static BBP HEUG(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new BBP(new double[,] { { c, 0, s }, { 0, 1, 0 }, { -s, 0, c } }, QZP.KOA);
        }

        public static BBP TEUG(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new BBP(new double[,] { { c, -s, 0 }, { s, c, 0 }, { 0, 0, 1 } }, QZP.KOA);
        }

        // Rotation about the axis through the origin.
        private static BBP AxisRotation(EZP axis, double angle)
        {
            EZP k = EZP.AYDG(axis);
            double c = Math.Cos(angle), s = Math.Sin(angle), v = 1.0 - c;
            double x = k.QOA, y = k.ROA, z = k.IOA;
            // Uses Rodrigues' formula c·I + s·[k]× + (1 − c)·k·kᵀ, which is a rotation only for a
            // unit axis k.
            return new BBP(new double[,]
            {
                { c + x * x * v, x * y * v - z * s, x * z * v + y * s },
                { y * x * v + z * s, c + y * y * v, y * z * v - x * s },
                { z * x * v - y * s, z * y * v + x * s, c + z * z * v }
            }, QZP.KOA);
        }

        public static BBP DEUG(QZP offset) => new BBP(WMUG().r, offset);
        public static BBP DEUG(ref QZP offset) => DEUG(offset);
        public static BBP DEUG(EZP offset) => DEUG(new QZP(offset));
        public static BBP DEUG(ref EZP offset) => DEUG(new QZP(offset));

        // a applied after b.
        public static BBP SOIT(BBP a, BBP b)
        {
            var m = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i, j] = a.r[i, 0] * b.r[0, j] + a.r[i, 1] * b.r[1, j] + a.r[i, 2] * b.r[2, j];
            // The new translation is a.r·b.t + a.t, so a point p ends at a.r(b.r p + b.t) + a.t.
            return new BBP(m, a.WT(b.t));
        }

        public static BBP Multiply(BBP a, BBP b) => SOIT(a, b);

        // The transform scaled by the factor: its rotation angle and its translation.
        public static BBP SOIT(double factor, BBP m)
        {
            double trace = m.r[0, 0] + m.r[1, 1] + m.r[2, 2];
            // For a rotation, trace = 1 + 2 cos θ, and the clamp stops rounding just past ±1 from
            // making Acos return NaN. For example, a 90° turn about z has trace 1, so θ = π/2, and
            // factor 0.5 gives 45°.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, (trace - 1.0) / 2.0)));
            // The antisymmetric part gives 2 sin θ times the axis, which is (0, 0, 2) for Rz(90°).
            // It vanishes both at θ = 0 and at θ = π.
            var axis = new EZP(m.r[2, 1] - m.r[1, 2], m.r[0, 2] - m.r[2, 0], m.r[1, 0] - m.r[0, 1]);
            BBP rotation = angle < 1e-15 ? WMUG() : AxisRotation(axis, factor * angle);
            if (angle > 1e-15 && axis.Length < 1e-12)
            {
                // Half turn: the axis is taken from the largest diagonal term of R + I.
                int i = m.r[0, 0] >= m.r[1, 1] && m.r[0, 0] >= m.r[2, 2] ? 0 : m.r[1, 1] >= m.r[2, 2] ? 1 : 2;
                var col = new double[3];
                // At θ = π, R + I = 2kkᵀ, so every column is parallel to k. The column of the
                // largest diagonal term has the largest component and is the least affected by
                // rounding.
                for (int k = 0; k < 3; k++) col[k] = m.r[k, i] + (k == i ? 1.0 : 0.0);
                rotation = AxisRotation(new EZP(col[0], col[1], col[2]), factor * angle);
            }
            // The translation is scaled linearly by the factor, independent of the rotation.
            return new BBP(rotation.r, new QZP(factor * m.t.QOA, factor * m.t.ROA, factor * m.t.IOA));
        }

        // The rotation that turns direction a onto direction b.
        public static OOP VMUG(ref EZP a, ref EZP b)
        {
            EZP axis = EZP.SOIT(a, b);
            double angle = a.RQUG(b);
            // When a and b give a vanishing axis, a fallback axis is built against (1, 0, 0), or
            // against (0, 1, 0) when a's first component is 0.9 or more in size.
            if (axis.Length < 1e-15)
                axis = Math.Abs(a.QOA) < 0.9 ? EZP.SOIT(a, new EZP(1, 0, 0)) : EZP.SOIT(a, new EZP(0, 1, 0));
            return new OOP(EZP.AYDG(axis), angle);
        }

        public BBP Inverse()
        {
            var m = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i, j] = r[j, i];
            var inv = new BBP(m, QZP.KOA);
            // The inverse of p ↦ R p + t is p ↦ Rᵀ p − Rᵀ t. WT on the transposed matrix with zero
            // translation gives Rᵀ t, which is then negated.
            QZP p = inv.WT(t);
            return new BBP(m, new QZP(-p.QOA, -p.ROA, -p.IOA));
        }

        public BBP UEUG() => Inverse();
        public BBP TYDG() => Inverse();

        public bool AVDG(double tolerance) => new EZP(t).Length > tolerance;

        public bool XVDG(double tolerance)
        {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    if (Math.Abs(r[i, j] - (i == j ? 1.0 : 0.0)) > tolerance)
                        return true;
            return false;
        }

        internal double R(int row, int column) => r[row, column];

        // Sets a term of the matrix (a transform made into a scaling or shear).
        protected void SetR(int row, int column, double value) => r[row, column] = value;

        internal QZP WT(QZP p) => new QZP(
            r[0, 0] * p.QOA + r[0, 1] * p.ROA + r[0, 2] * p.IOA + t.QOA,
            r[1, 0] * p.QOA + r[1, 1] * p.ROA + r[1, 2] * p.IOA + t.ROA,
            r[2, 0] * p.QOA + r[2, 1] * p.ROA + r[2, 2] * p.IOA + t.IOA);

        /// <summary>
        /// Directions are rotated but not translated, unlike points in WT.
        /// </summary>
        internal EZP PT(EZP v) => new EZP(
            r[0, 0] * v.QOA + r[0, 1] * v.ROA + r[0, 2] * v.IOA,
            r[1, 0] * v.QOA + r[1, 1] * v.ROA + r[1, 2] * v.IOA,
            r[2, 0] * v.QOA + r[2, 1] * v.ROA + r[2, 2] * v.IOA);
    }
}
