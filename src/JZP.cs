global using SpaceGeometry = CALLEMEX.JZP;
using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Point and vector helpers: the cylindrical gear axis is z; angles about it are measured from x towards y.
    // JT turns about z (as EZP.JT, BBP.TEUG); CT turns about x, a conical gear's axis (as EZP.WJUG, BBP.SMUG).
    public static class JZP
    {
        public static bool CD(ref readonly QZP point) => double.IsNaN(point.QOA) || double.IsNaN(point.ROA) || double.IsNaN(point.IOA);
        public static bool CD(QZP point) => CD(ref point);
        public static bool CD(ref readonly EZP vector) => double.IsNaN(vector.QOA) || double.IsNaN(vector.ROA) || double.IsNaN(vector.IOA);
        public static bool CD(EZP vector) => CD(ref vector);

        public static bool IsNaN(QZP point) => CD(ref point);
        public static bool IsNaN(EZP vector) => CD(ref vector);

        // Radius about the z axis.
        public static double YT(ref readonly QZP point) => point.YT();
        public static double YT(QZP point) => YT(ref point);

        // Radius of a conical gear's point: its distance from the gear axis, x (the conical gears
        // take x along their axis, as the axial section (x, radius) does).
        public static double BT(ref readonly QZP point) => Math.Sqrt(point.ROA * point.ROA + point.IOA * point.IOA);
        public static double BT(QZP point) => BT(ref point);
        public static double BT(ref readonly EZP vector) => vector.Length;

        // Polar angle about the z axis.
        public static double UG(ref readonly QZP point) => Math.Atan2(point.ROA, point.QOA);
        public static double UG(QZP point) => UG(ref point);
        // Polar angle about the x axis (a conical gear's), from y towards -z: its callers turn a point onto another by
        // CT (y towards z) through the difference TG(point) - TG(other) (the CC angle, HDD's conjugate alignment).
        public static double TG(QZP point) => Math.Atan2(-point.IOA, point.ROA);

        public static QZP JT(ref readonly QZP point, double angle) => new QZP(new EZP(point).JT(angle));
        public static QZP JT(QZP point, double angle) => JT(ref point, angle);
        public static EZP JT(ref readonly EZP vector, double angle) => vector.JT(angle);
        public static EZP JT(EZP vector, double angle) => vector.JT(angle);
        public static QZP CT(ref readonly QZP point, double angle) => new QZP(new EZP(point).WJUG(angle));
        public static QZP CT(QZP point, double angle) => CT(ref point, angle);

        // Rotation about the y axis (as BBP.HEUG): TQD tilts the conical gear's axis x by the root angle so.
        public static EZP RT(EZP vector, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new EZP(cos * vector.QOA + sin * vector.IOA, vector.ROA, -sin * vector.QOA + cos * vector.IOA);
        }

        // Rotation about an axis through the origin.
        public static QZP ET(ref readonly QZP point, ref readonly EZP axis, double angle) => new QZP(new EZP(point).SYDG(axis, angle));
        public static QZP ET(QZP point, EZP axis, double angle) => ET(ref point, ref axis, angle);

        public static QZP XT(ref readonly QZP point, BBP transform) => QZP.SOIT(transform, point);
        public static QZP XT(QZP point, BBP transform) => XT(ref point, transform);

        // Mirrors by negating the coordinates along the given axes.
        public static QZP VT(ref readonly QZP point, params Axis[] axes) => new QZP(Mirror(new EZP(point), axes));
        public static QZP VT(QZP point, params Axis[] axes) => VT(ref point, axes);
        public static EZP VT(ref readonly EZP vector, params Axis[] axes) => Mirror(vector, axes);
        public static EZP VT(EZP vector, params Axis[] axes) => Mirror(vector, axes);

        private static EZP Mirror(EZP vector, Axis[] axes)
        {
            double x = vector.QOA, y = vector.ROA, z = vector.IOA;
            foreach (Axis axis in axes)
            {
                if (axis == Axis.X) x = -x;
                else if (axis == Axis.Y) y = -y;
                else z = -z;
            }
            return new EZP(x, y, z);
        }

        // Projection onto the transverse (x, y) plane.
        public static UZP EG(ref readonly QZP point) => new UZP(point.QOA, point.ROA);
        public static UZP EG(QZP point) => EG(ref point);
        public static UZP EG(ref readonly EZP vector) => new UZP(vector.QOA, vector.ROA);
        public static UZP EG(EZP vector) => EG(ref vector);
        public static UZP JG(ref readonly QZP point) => EG(in point);

        // Position in a conical gear's axial section: (x along the gear axis, radius about it).
        public static UZP RG(QZP point) => new UZP(point.QOA, BT(ref point));

        public static QZP KG(QZP point) => point;

        public static double NG(ref readonly QZP first, ref readonly QZP second)
        {
            double dx = second.QOA - first.QOA, dy = second.ROA - first.ROA, dz = second.IOA - first.IOA;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
        public static double NG(QZP first, QZP second) => NG(ref first, ref second);
        public static double Distance(QZP first, QZP second) => NG(ref first, ref second);
        // The angle about a conical gear's axis x between two points (0 to pi, whichever way round): DED, its caller, signs
        // it by the pinion's hand and turns its rough slot by it (CT).
        public static double XG(ref readonly QZP first, ref readonly QZP second) =>
            Math.Atan2(Math.Abs(first.ROA * second.IOA - first.IOA * second.ROA), first.ROA * second.ROA + first.IOA * second.IOA);

        public static bool YG(ref readonly QZP first, ref readonly QZP second, double tolerance) => NG(in first, in second) <= tolerance;

        public static double NT(ref readonly EZP first, ref readonly EZP second) => first.NT(second);
        public static double NT(EZP first, EZP second) => NT(ref first, ref second);
        public static double Dot(EZP first, EZP second) => NT(ref first, ref second);

        public static double ST(EZP vector) => vector.NT(vector);
        public static double Magnitude(EZP vector) => vector.Length;
        public static double WT(ref readonly EZP vector) => vector.Length;
        public static double WT(EZP vector) => WT(ref vector);
        public static double WT(ref readonly QZP point) => point.BT();

        // Cross product.
        public static EZP IT(ref readonly EZP first, ref readonly EZP second) => EZP.SOIT(first, second);
        public static EZP IT(EZP first, EZP second) => IT(ref first, ref second);

        // The vector scaled to unit length when unit is set.
        public static EZP HG(ref readonly EZP vector, bool unit)
        {
            if (!unit) return vector;
            double length = WT(in vector);
            return new EZP(vector.QOA / length, vector.ROA / length, vector.IOA / length);
        }
        public static EZP HG(EZP vector, bool unit) => HG(ref vector, unit);

        // Angle between two vectors.
        public static double AG(EZP first, EZP second) => first.RQUG(second);
    }
}
