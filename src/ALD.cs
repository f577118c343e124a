using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Crossed-axis meshing of a gear tooth surface (micro geometry included) with a plunge shaver:
    /// each gear flank point is turned about the gear axis until the relative velocity of gear and
    /// shaver is tangent to the flank (n . v12 = 0), and the contact point is then measured from
    /// the shaver axis.
    /// </summary>
    [Description("Plunge Shaver Calculation Details")]
    public sealed class ALD : HDV
    {
        private const int FaceWidthSteps = 21;
        private const int ProfileSteps = 21;
        private const int AngleSamples = 720;

        private readonly KGM gear;
        private readonly XDM gearSurface;
        private readonly double centreDistance;
        private double sinShaftAngle;
        private readonly double cosShaftAngle;
        private readonly double ratio;

        public ALD(PTM crossedAxisModel, XDM gearSurface)
            : this(crossedAxisModel.ZAXT, crossedAxisModel.QIXT, gearSurface, crossedAxisModel.HDUT, crossedAxisModel.DWET)
        {
        }

        private ALD(KGM gear, KGM mate, XDM gearSurface, double centreDistance, double shaftAngle)
        {
            this.gear = gear;
            this.gearSurface = gearSurface;
            this.centreDistance = centreDistance;
            sinShaftAngle = Math.Sin(shaftAngle);
            cosShaftAngle = Math.Cos(shaftAngle);
            ratio = gear.RBO / mate.RBO;
            // The sign of the shaft angle goes with the hands of gear and shaver: when the middle
            // of the flank finds no mesh position, the axes cross the other way.
            if (Contact(0, ProfileRadii(gear).Middle, true, out _) == null)
                sinShaftAngle = -sinShaftAngle;
        }

        /// <summary>
        /// The same pair seen from the shaver: its tooth surface meshes with the gear, so the
        /// solved tooth is the gear as the shaver leaves it.
        /// </summary>
        public static ALD ShavedGear(PTM crossedAxisModel, XDM shaverSurface) =>
            new ALD(crossedAxisModel.QIXT, crossedAxisModel.ZAXT, shaverSurface, crossedAxisModel.HDUT, crossedAxisModel.DWET);

        /// <summary>
        /// The profile range of the gear, from the start to the end of the active profile, in roll
        /// distance, as the profile modification segments (KRD, the pre-grinding flank optimisation
        /// NRD) take it.
        /// </summary>
        public static DoubleRange AHB(KGM gear) => new DoubleRange(CGM.ED((EYM)gear, gear.QWO), CGM.ED((EYM)gear, gear.LOV));

        // The same range as the radii by which the tooth surface (XDM.HXL, UGM) takes its profile
        // positions.
        private static DoubleRange ProfileRadii(KGM gear) => new DoubleRange(gear.QWO / 2, gear.LOV / 2);

        /// <summary>
        /// The range along the shaver axis that the contact with both gear flanks covers.
        /// </summary>
        public DoubleRange AQJT(TaskProgress progress)
        {
            var axial = new List<double>();
            DoubleRange rollRange = ProfileRadii(gear);
            foreach (bool leftFlank in new[] { true, false })
            {
                foreach (double z in FaceWidths)
                {
                    foreach (double roll in rollRange.GriddedValues(ProfileSteps - 1))
                    {
                        UZP contact = ShaverContact(z, roll, leftFlank);
                        if (!double.IsNaN(contact.X))
                            axial.Add(contact.X);
                    }
                }
                progress.IncrementProgress();
            }
            return new DoubleRange(axial);
        }

        /// <summary>
        /// Along the shaver face width, the shaver radius that meets the gear's start of active
        /// profile: the shaver tip must reach at least this far.
        /// </summary>
        public List<UZP> WJJT(bool leftFlank, TaskProgress progress) => ContactsAtRoll(ProfileRadii(gear).Min, leftFlank, progress);

        /// <summary>
        /// Along the shaver face width, the shaver radius that meets the gear's end of active
        /// profile: the shaver form radius must not lie above it.
        /// </summary>
        public List<UZP> YJJT(bool leftFlank, TaskProgress progress) => ContactsAtRoll(ProfileRadii(gear).Max, leftFlank, progress);

        private IEnumerable<double> FaceWidths => new DoubleRange(-gear.JRV / 2, gear.JRV / 2).GriddedValues(FaceWidthSteps - 1);

        private List<UZP> ContactsAtRoll(double roll, bool leftFlank, TaskProgress progress)
        {
            List<UZP> result = FaceWidths.Select(z => ShaverContact(z, roll, leftFlank)).Where(p => !double.IsNaN(p.X)).OrderBy(p => p.X).ToList();
            progress.IncrementProgress();
            return result;
        }

        /// <summary>
        /// The contact point of a gear flank point, as (position along the shaver axis, radius from
        /// the shaver axis); NaN when the point never meets the shaver.
        /// </summary>
        public UZP ShaverContact(double faceWidth, double rollAngle, bool leftFlank)
        {
            double[] contact = Contact(faceWidth, rollAngle, leftFlank, out _);
            return contact == null ? UZP.COA : new UZP(AxialPosition(contact), AxisDistance(contact));
        }

        // The contact position in the fixed frame and the gear turn angle that brings the flank
        // point into mesh; null when it never meets the shaver.
        private double[] Contact(double faceWidth, double rollAngle, bool leftFlank, out double gearAngle)
        {
            QZP point = gearSurface.HXL(faceWidth, rollAngle, leftFlank);
            double[] normal = Normal(faceWidth, rollAngle, leftFlank);
            double[] p0 = { point.X, point.Y, point.Z };

            double best = double.NaN, bestDistance = double.PositiveInfinity;
            double previousAngle = -Math.PI, previousValue = Meshing(p0, normal, previousAngle);
            for (int i = 1; i <= AngleSamples; i++)
            {
                double angle = -Math.PI + 2 * Math.PI * i / AngleSamples;
                double value = Meshing(p0, normal, angle);
                if (Math.Sign(value) != Math.Sign(previousValue))
                {
                    double root = Bisect(p0, normal, previousAngle, angle, previousValue);
                    double distance = AxisDistance(Rotate(p0, root));
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = root;
                    }
                }
                previousAngle = angle;
                previousValue = value;
            }
            gearAngle = best;
            return double.IsNaN(best) ? null : Rotate(p0, best);
        }

        // The contact point in the shaver's own frame: the shaver has turned back by the tooth
        // ratio times the gear angle about its axis, which is the frame's z axis.
        private double[] ShaverBodyPoint(double[] contact, double gearAngle)
        {
            double[] fromShaver = { contact[0] - centreDistance, contact[1], contact[2] };
            double x = -fromShaver[0];
            double y = -cosShaftAngle * fromShaver[1] - sinShaftAngle * fromShaver[2];
            double[] body = Rotate(new[] { x, y, 0 }, ratio * gearAngle);
            body[2] = AxialPosition(contact);
            return body;
        }

        /// <summary>
        /// The points of interest to place on the solved shaver.
        /// </summary>
        public List<HWD> PointsToMeasure { get; } = new List<HWD>();

        /// <summary>
        /// Where the points of interest meet the solved shaver, in the shaver tooth frame.
        /// </summary>
        public List<ShaverPoint> PlungeShaverPointDetails { get; } = new List<ShaverPoint>();

        /// <summary>
        /// The shaver tooth conjugate to the gear: sections across the shaver face width, each
        /// made of the contacts of the gear profile that land on it. The two gear flanks bound a
        /// shaver tooth space; one side is turned on by a shaver pitch so that both bound one
        /// tooth, which is then centred on the y axis with its left flank at negative x.
        /// </summary>
        public XDM getSolvedPlungeShaver(TaskProgress progress)
        {
            DoubleRange axialRange = AQJT(progress);
            DoubleRange rollRange = ProfileRadii(gear);
            var flanks = new Dictionary<bool, List<double[]>>();
            foreach (bool leftFlank in new[] { true, false })
            {
                var points = new List<double[]>();
                foreach (double section in axialRange.GriddedValues(FaceWidthSteps - 1))
                {
                    foreach (double roll in rollRange.GriddedValues(ProfileSteps - 1))
                    {
                        double[] body = SectionPoint(section, roll, leftFlank);
                        if (body != null)
                            points.Add(body);
                    }
                }
                flanks[leftFlank] = points;
                progress.IncrementProgress();
            }

            double pitch = 2 * Math.PI / shaverTeeth;
            double leftAngle = MiddleAngle(flanks[true]), rightAngle = MiddleAngle(flanks[false]);
            double space = Wrap(rightAngle - leftAngle);
            bool leftFirst = space > 0;
            double turnLeft = leftFirst ? pitch : 0, turnRight = leftFirst ? 0 : pitch;
            double centre = leftFirst ? leftAngle + pitch + 0.5 * (space - pitch) : rightAngle + pitch + 0.5 * (-space - pitch);
            double toCentre = Math.PI / 2 - centre;

            List<QZP> fromLeft = flanks[true].Select(b => Turn(b, turnLeft + toCentre)).ToList();
            List<QZP> fromRight = flanks[false].Select(b => Turn(b, turnRight + toCentre)).ToList();
            bool leftGoesLeft = fromLeft.Count > 0 && fromLeft.Average(q => q.X) < 0;

            PlungeShaverPointDetails.Clear();
            foreach (HWD poi in PointsToMeasure)
            {
                bool left = poi.ZRGT == Gears.Manufacturing.Cylindrical.Flank.Left;
                double[] contact = Contact(poi.JRV, poi.OXV, left, out double angle);
                if (contact == null)
                    continue;
                QZP q = Turn(ShaverBodyPoint(contact, angle), (left ? turnLeft : turnRight) + toCentre);
                PlungeShaverPointDetails.Add(new ShaverPoint(q.X, q.Y, q.Z));
            }

            return leftGoesLeft ? new ConjugateShaverSurface(fromLeft, fromRight) : new ConjugateShaverSurface(fromRight, fromLeft);
        }

        private double shaverTeeth => gear.RBO / ratio;

        // A gear profile point whose contact lies on the given shaver section, found by moving the
        // point across the gear face width.
        private double[] SectionPoint(double section, double roll, bool leftFlank)
        {
            double halfWidth = 0.75 * gear.JRV;
            Func<double, double> offset = z =>
            {
                double[] c = Contact(z, roll, leftFlank, out _);
                return c == null ? double.NaN : AxialPosition(c) - section;
            };
            double low = -halfWidth, lowValue = offset(low);
            const int samples = 8;
            for (int i = 1; i <= samples; i++)
            {
                double high = -halfWidth + 2 * halfWidth * i / samples, highValue = offset(high);
                if (!double.IsNaN(lowValue) && !double.IsNaN(highValue) && Math.Sign(lowValue) != Math.Sign(highValue))
                {
                    for (int j = 0; j < 40; j++)
                    {
                        double middle = 0.5 * (low + high), middleValue = offset(middle);
                        if (double.IsNaN(middleValue))
                            return null;
                        if (Math.Sign(middleValue) == Math.Sign(lowValue))
                        {
                            low = middle;
                            lowValue = middleValue;
                        }
                        else
                        {
                            high = middle;
                        }
                    }
                    double[] contact = Contact(0.5 * (low + high), roll, leftFlank, out double angle);
                    if (contact == null)
                        return null;
                    double[] body = ShaverBodyPoint(contact, angle);
                    body[2] = section;
                    return body;
                }
                low = high;
                lowValue = highValue;
            }
            return null;
        }

        private static double MiddleAngle(List<double[]> points) =>
            points.Count == 0 ? 0 : Math.Atan2(points.Average(p => p[1]), points.Average(p => p[0]));

        private static double Wrap(double angle) => Math.Atan2(Math.Sin(angle), Math.Cos(angle));

        private static QZP Turn(double[] body, double angle)
        {
            double[] turned = Rotate(body, angle);
            return new QZP(turned[0], turned[1], body[2]);
        }

        public sealed class ShaverPoint
        {
            public ShaverPoint(double x, double y, double z)
            {
                XofPoint = x;
                YofPoint = y;
                ZofPoint = z;
            }

            public double XofPoint { get; }

            public double YofPoint { get; }

            public double ZofPoint { get; }
        }

        // A shaver tooth known only by points, in sections across the face width.
        private sealed class ConjugateShaverSurface : XDM
        {
            private readonly List<QZP> left;
            private readonly List<QZP> right;

            public ConjugateShaverSurface(List<QZP> left, List<QZP> right)
            {
                this.left = left;
                this.right = right;
            }

            public override List<QZP> DXL() => left;

            public override List<QZP> UXL() => right;

            public override IEnumerable<QZP> TXL => Corners(left);

            public override IEnumerable<QZP> GXL => Corners(right);

            protected override DoubleRange SFL(double faceWidth, bool leftFlank)
            {
                List<QZP> flank = leftFlank ? left : right;
                if (flank.Count == 0)
                    return new DoubleRange();
                double nearest = flank.OrderBy(q => Math.Abs(q.Z - faceWidth)).First().Z;
                return new DoubleRange(flank.Where(q => q.Z == nearest).Select(q => q.YT()));
            }

            private static IEnumerable<QZP> Corners(List<QZP> flank)
            {
                if (flank.Count == 0)
                    yield break;
                double first = flank.Min(q => q.Z), last = flank.Max(q => q.Z);
                var firstEdge = flank.Where(q => q.Z == first).ToList();
                var lastEdge = flank.Where(q => q.Z == last).ToList();
                yield return firstEdge.OrderBy(q => q.Y).First();
                yield return lastEdge.OrderBy(q => q.Y).First();
                yield return firstEdge.OrderBy(q => q.Y).Last();
                yield return lastEdge.OrderBy(q => q.Y).Last();
            }
        }

        private double[] Normal(double faceWidth, double rollAngle, bool leftFlank)
        {
            double dz = Math.Max(gear.JRV, 1e-3) * 1e-5, dr = 1e-6;
            QZP zPlus = gearSurface.HXL(faceWidth + dz, rollAngle, leftFlank), zMinus = gearSurface.HXL(faceWidth - dz, rollAngle, leftFlank);
            QZP rPlus = gearSurface.HXL(faceWidth, rollAngle + dr, leftFlank), rMinus = gearSurface.HXL(faceWidth, rollAngle - dr, leftFlank);
            double[] tz = { zPlus.X - zMinus.X, zPlus.Y - zMinus.Y, zPlus.Z - zMinus.Z };
            double[] tr = { rPlus.X - rMinus.X, rPlus.Y - rMinus.Y, rPlus.Z - rMinus.Z };
            double[] n = Cross(tz, tr);
            double length = Math.Sqrt(Dot(n, n));
            return new[] { n[0] / length, n[1] / length, n[2] / length };
        }

        // n . (w1 x p - w2 x (p - A)) with the gear turned by the angle about its axis; the shaver
        // axis crosses the gear axis at the shaft angle through A = (a, 0, 0) and turns the
        // opposite way at the tooth ratio.
        private double Meshing(double[] p0, double[] n0, double angle)
        {
            double[] p = Rotate(p0, angle), n = Rotate(n0, angle);
            double[] shaverAxis = { 0, -sinShaftAngle, cosShaftAngle };
            double[] fromShaver = { p[0] - centreDistance, p[1], p[2] };
            double[] v1 = Cross(new double[] { 0, 0, 1 }, p);
            double[] v2 = Cross(shaverAxis, fromShaver);
            double[] relative = { v1[0] + ratio * v2[0], v1[1] + ratio * v2[1], v1[2] + ratio * v2[2] };
            return Dot(n, relative);
        }

        private double Bisect(double[] p0, double[] n0, double low, double high, double lowValue)
        {
            for (int i = 0; i < 60; i++)
            {
                double middle = 0.5 * (low + high);
                double value = Meshing(p0, n0, middle);
                if (Math.Sign(value) == Math.Sign(lowValue))
                {
                    low = middle;
                    lowValue = value;
                }
                else
                {
                    high = middle;
                }
            }
            return 0.5 * (low + high);
        }

        private double AxialPosition(double[] p) => -p[1] * sinShaftAngle + p[2] * cosShaftAngle;

        private double AxisDistance(double[] p)
        {
            double[] fromShaver = { p[0] - centreDistance, p[1], p[2] };
            double axial = AxialPosition(p);
            double[] radial = { fromShaver[0], fromShaver[1] + axial * sinShaftAngle, fromShaver[2] - axial * cosShaftAngle };
            return Math.Sqrt(Dot(radial, radial));
        }

        private static double[] Rotate(double[] v, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new[] { c * v[0] - s * v[1], s * v[0] + c * v[1], v[2] };
        }

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
    }
}
