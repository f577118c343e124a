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
        private readonly double sinShaftAngle;
        private readonly double cosShaftAngle;
        private readonly double ratio;

        public ALD(PTM crossedAxisModel, XDM gearSurface)
        {
            gear = crossedAxisModel.ZAXT;
            this.gearSurface = gearSurface;
            centreDistance = crossedAxisModel.HDUT;
            double shaftAngle = crossedAxisModel.DWET;
            sinShaftAngle = Math.Sin(shaftAngle);
            cosShaftAngle = Math.Cos(shaftAngle);
            ratio = gear.RBO / crossedAxisModel.QIXT.RBO;
        }

        /// <summary>
        /// The roll angle range of the gear profile, from the start to the end of the active profile.
        /// </summary>
        public static DoubleRange AHB(KGM gear) => new DoubleRange(CGM.ZG((EYM)gear, gear.QWO / 2), CGM.ZG((EYM)gear, gear.LOV / 2));

        /// <summary>
        /// The range along the shaver axis that the contact with both gear flanks covers.
        /// </summary>
        public DoubleRange AQJT(TaskProgress progress)
        {
            var axial = new List<double>();
            DoubleRange rollRange = AHB(gear);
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
        public List<UZP> WJJT(bool leftFlank, TaskProgress progress) => ContactsAtRoll(AHB(gear).Min, leftFlank, progress);

        /// <summary>
        /// Along the shaver face width, the shaver radius that meets the gear's end of active
        /// profile: the shaver form radius must not lie above it.
        /// </summary>
        public List<UZP> YJJT(bool leftFlank, TaskProgress progress) => ContactsAtRoll(AHB(gear).Max, leftFlank, progress);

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
            if (double.IsNaN(best))
                return UZP.COA;
            double[] contact = Rotate(p0, best);
            return new UZP(AxialPosition(contact), AxisDistance(contact));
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
