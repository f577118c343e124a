using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The involute of the base circle of radius BaseRadius that leaves it at polar angle
    // StartAngle and unwinds towards larger polar angles. The parameter is the radius.
    public class YHE : ETE
    {
        private readonly DoubleRange range;

        public YHE(double baseRadius, double startAngle, DoubleRange radii = null)
        {
            BaseRadius = baseRadius;
            StartAngle = startAngle;
            range = radii ?? new DoubleRange(baseRadius, 3.0 * baseRadius);
        }

        public double BaseRadius { get; }
        public double StartAngle { get; }
        public override DoubleRange TRange => range;

        // inv(a) = tan a - a.
        public static double Inv(double pressureAngle) => Math.Tan(pressureAngle) - pressureAngle;

        // The pressure angle at the diameter on the involute of the base diameter.
        public static double VI(double baseDiameter, double diameter) => Math.Acos(baseDiameter / diameter);

        // The involute through both points.
        public static YHE WA(UZP first, UZP second)
        {
            double r1 = first.XEY, r2 = second.XEY;
            double dPhi = first.PXET - second.PXET;
            Func<double, double> f = rb => Inv(Math.Acos(rb / r1)) - Inv(Math.Acos(rb / r2)) - dPhi;
            double hi = Math.Min(r1, r2), lo = 1e-9 * hi;
            for (int i = 0; i < 100; i++)
            {
                double m = 0.5 * (lo + hi);
                if (f(lo) * f(m) <= 0.0) hi = m;
                else lo = m;
            }
            double baseRadius = 0.5 * (lo + hi);
            return new YHE(baseRadius, first.PXET - Inv(Math.Acos(baseRadius / r1)), new DoubleRange(Math.Min(r1, r2), Math.Max(r1, r2)));
        }

        public override UZP VQ(double radius)
        {
            double angle = WI(radius);
            return new UZP(radius * Math.Cos(angle), radius * Math.Sin(angle));
        }

        // The parameter is the radius itself; a radius on the base circle but for a rounding (the involute's own start
        // point's, worked out from its coordinates) is the base circle's.
        public override double BD(double radius) => radius >= BaseRadius ? radius : XBP.LG(radius, BaseRadius, 0.0, 1e-12) ? BaseRadius : double.NaN;

        // The polar angle at the radius; below the base circle the flank runs on radially from the involute's start.
        public double WI(double radius) => StartAngle + Inv(Math.Acos(Math.Min(1.0, BaseRadius / radius)));

        // The pressure angle at the diameter.
        public double CI(double diameter) => VI(2.0 * BaseRadius, diameter);

        // The mesh diameter at the roll distance along the line of action from the base circle.
        public static double TI(double rollDistance, double baseRadius) => 2.0 * Math.Sqrt(baseRadius * baseRadius + rollDistance * rollDistance);

        // The radius where the involute's transverse pressure angle is the given one.
        public double LI(double pressureAngle) => BaseRadius / Math.Cos(pressureAngle);

        public double NI(double diameter) => 0.5 * diameter;
        public UZP JI(double radius) => VQ(radius);

        // The parameter at the roll angle.
        public double SA(double roll) => BaseRadius * Math.Sqrt(1.0 + roll * roll);

        // The parameter at the polar angle.
        public double FI(double polarAngle)
        {
            double inv = polarAngle - StartAngle, a = Math.Pow(3.0 * inv, 1.0 / 3.0);
            for (int i = 0; i < 50; i++)
                a -= (Inv(a) - inv) / (Math.Tan(a) * Math.Tan(a));
            return BaseRadius / Math.Cos(a);
        }

        public override ETE VJ(double min, double max, bool extend) => new YHE(BaseRadius, StartAngle, new DoubleRange(min, max));
    }
}
