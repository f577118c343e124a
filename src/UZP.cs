/*
 * A two-dimensional point value with x in QOA and y in ROA, plus vector arithmetic, rotation,
 * polar conversion and line interpolation built on them. The global alias lets code anywhere write
 * PlanePoint for UZP. Many members are paired aliases that return the same value, such as X and
 * QOA, Radius and XEY, IsNaN and GVDG, and Origin and KOA. Every operation returns a new point;
 * only the QOA and ROA setters change a point in place.
 */
global using PlanePoint = CALLEMEX.UZP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    public struct UZP : IEquatable<UZP>
    {
        public static readonly UZP KOA = new UZP(0.0, 0.0);
        public static readonly UZP COA = new UZP(double.NaN, double.NaN);
        public static UZP Origin => KOA;
        public static UZP NaN => COA;

        public UZP(double x, double y)
        {
            QOA = x;
            ROA = y;
        }

        // The point that was saved as the element's attributes.
        public UZP(XmlElement element) : this(element.ReadAttribute<double>("X"), element.ReadAttribute<double>("Y")) { }

        [BJV("X")]
        public double QOA { get; set; }
        [BJV("Y")]
        public double ROA { get; set; }
        public double X => QOA;
        public double Y => ROA;

        /// <summary>
        /// Index 0 gives QOA and index 1 gives ROA; any other index throws.
        /// </summary>
        public double this[int index] => index == 0 ? QOA : index == 1 ? ROA : throw new IndexOutOfRangeException();

        public double[] ToArray() => new[] { QOA, ROA };

        /// <summary>
        /// Distance from the origin: (3, 4) gives 5.
        /// </summary>
        public double XEY => Math.Sqrt(QOA * QOA + ROA * ROA);
        /// <summary>
        /// Angle in radians from the positive QOA axis, between -π and π: (0, 1) gives π/2.
        /// </summary>
        public double PXET => Math.Atan2(ROA, QOA);
        public double Radius => XEY;
        public double Angle => PXET;
        public bool IsNaN => GVDG;

        // The point halfway between the two.
        public static UZP Between(UZP a, UZP b) => new UZP(0.5 * (a.QOA + b.QOA), 0.5 * (a.ROA + b.ROA));
        public bool GVDG => double.IsNaN(QOA) || double.IsNaN(ROA);
        public bool IJUG => GVDG;
        /// <summary>
        /// A wider test than GVDG: true when either coordinate is NaN or infinite.
        /// </summary>
        public bool SEUG => GVDG || double.IsInfinity(QOA) || double.IsInfinity(ROA);

        public static UZP FUCT(UZP a, UZP b) => new UZP(a.QOA + b.QOA, a.ROA + b.ROA);
        public static UZP HVIT(UZP a, UZP b) => new UZP(a.QOA - b.QOA, a.ROA - b.ROA);
        public static UZP SOIT(double s, UZP a) => new UZP(s * a.QOA, s * a.ROA);
        public static UZP SOIT(UZP a, double s) => SOIT(s, a);
        /// <summary>
        /// Divides both coordinates by s; s = 0 yields infinite or NaN coordinates rather than an
        /// exception.
        /// </summary>
        public static UZP EYDG(UZP a, double s) => new UZP(a.QOA / s, a.ROA / s);
        /// <summary>
        /// Converts polar to Cartesian: radius 2 at angle π/2 gives about (0, 2).
        /// </summary>
        public static UZP YEUG(double radius, double angle) => new UZP(radius * Math.Cos(angle), radius * Math.Sin(angle));

        /// <summary>
        /// Dot product of the two points taken as vectors.
        /// </summary>
        public double MYDG(UZP other) => QOA * other.QOA + ROA * other.ROA;
        /// <summary>
        /// Scales to unit length; the origin gives NaN coordinates because it divides 0 by 0.
        /// </summary>
        public UZP LUUG() => EYDG(this, XEY);
        /// <summary>
        /// GEY negates both coordinates, GJUG negates only QOA, and TJUG negates only ROA.
        /// </summary>
        public UZP GEY() => new UZP(-QOA, -ROA);
        public UZP GJUG() => new UZP(-QOA, ROA);
        public UZP TJUG() => new UZP(QOA, -ROA);
        public UZP DJUG(double dx, double dy = 0.0) => new UZP(QOA + dx, ROA + dy);
        public UZP DJUG(UZP offset) => FUCT(this, offset);
        public QZP WOIT(double z = 0.0) => new QZP(QOA, ROA, z);
        public List<UZP> CT() => new List<UZP> { this };
        public bool UJUG(UZP other) => Equals(other);

        /// <summary>
        /// Rotates about the origin, with a positive angle turning QOA toward ROA: (1, 0) turned by
        /// π/2 gives about (0, 1).
        /// </summary>
        public UZP PT(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new UZP(c * QOA - s * ROA, s * QOA + c * ROA);
        }

        /// <summary>
        /// Rotates about centre by moving centre to the origin, rotating there, and moving back.
        /// </summary>
        public UZP IUY(double angle, UZP centre) => FUCT(HVIT(this, centre).PT(angle), centre);

        // The point on the line through this and other whose ROA is y.
        public UZP QJUG(UZP other, double y)
        {
            // t is how far along the line y lies. From (0, 0) to (2, 4) with y = 1, t is 0.25 and
            // the point is (0.5, 1). Equal ROA values make the division by zero give non-finite
            // results.
            double t = (y - ROA) / (other.ROA - ROA);
            return new UZP(QOA + t * (other.QOA - QOA), y);
        }

        // The parameter along the line from this (0) to other (1) at which QOA is x.
        public double EJUG(UZP other, double x) => (x - QOA) / (other.QOA - QOA);

        // Removes the mean of the ROA values.
        public static UZP[] PJUG(UZP[] points)
        {
            // An empty array comes back as is, since Average throws on an empty sequence.
            if (points.Length == 0) return points;
            double mean = points.Average(p => p.ROA);
            // Returns a new array: ROA values 1, 2 and 6 have mean 3 and become -2, -1 and 3.
            return points.Select(p => new UZP(p.QOA, p.ROA - mean)).ToArray();
        }

        /// <summary>
        /// Compares with double.Equals, so two NaN points are equal to each other.
        /// </summary>
        public bool Equals(UZP other) => QOA.Equals(other.QOA) && ROA.Equals(other.ROA);
        public override bool Equals(object obj) => obj is UZP other && Equals(other);
        public override int GetHashCode() => QOA.GetHashCode() * 397 ^ ROA.GetHashCode();
        public override string ToString() => $"({QOA}, {ROA})";
    }
}
