using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The transverse form of the right flank of a tooth, as the curves of its sections from the
    // tip circle down to the root circle; the whole form is the curve through them in that order.
    public sealed class KKM : GSM
    {
        private const int Samples = 50;
        private readonly GSM[] sections = new GSM[6];

        public KKM() : this(0.0)
        {
        }

        // A form of a gear with P teeth.
        public KKM(double P)
        {
            VU = P;
        }

        public KKM(KKM P)
        {
            Array.Copy(P.sections, sections, sections.Length);
            VU = P.VU;
            UM = P.UM;
        }

        // The form of a blank of radius P over half the pitch of a gear with TT teeth.
        public static KKM EM(double P, double TT)
        {
            var form = new KKM(TT);
            form.BU = new IZM(UZP.KOA, Math.Abs(P), new JNP(Math.PI / 2.0 - form.OU, Math.PI / 2.0, false));
            return form;
        }

        // The length rolled along the curve P up to a parameter, from its start if TT, else from its end.
        public static DGE OJ(GSM P, bool TT) => new TGE((t, order) =>
        {
            double from = TT ? P.TRange.Min : P.TRange.Max;
            if (order == 0)
                return TT ? ArcLength(P, from, t) : ArcLength(P, t, from);
            const double h = 1e-6;
            double speed(double u) => Math.Sqrt(Math.Pow(P.Derivative(u, 1).QOA, 2) + Math.Pow(P.Derivative(u, 1).ROA, 2)) * (TT ? 1 : -1);
            if (order == 1)
                return speed(t);
            return (speed(t + h) - speed(t - h)) / (2 * h);
        });

        private static double ArcLength(GSM curve, double a, double b)
        {
            const int steps = 200;
            double h = (b - a) / steps, sum = 0.0;
            for (int i = 0; i <= steps; i++)
            {
                UZP d = curve.Derivative(a + i * h, 1);
                double speed = Math.Sqrt(d.QOA * d.QOA + d.ROA * d.ROA);
                sum += (i == 0 || i == steps ? 1 : i % 2 == 1 ? 4 : 2) * speed;
            }
            return sum * h / 3.0;
        }

        public GSM this[FlankSections P]
        {
            get => sections[(int)P];
            set { sections[(int)P] = value; whole = null; }
        }

        public GSM BU { get => this[FlankSections.TipCircle]; set => this[FlankSections.TipCircle] = value; }
        public GSM ZU { get => this[FlankSections.ChamferProfile]; set => this[FlankSections.ChamferProfile] = value; }
        public GSM SU { get => this[FlankSections.MainProfile]; set => this[FlankSections.MainProfile] = value; }
        public GSM HM { get => this[FlankSections.TransitionLine]; set => this[FlankSections.TransitionLine] = value; }
        public GSM TM { get => this[FlankSections.FilletProfile]; set => this[FlankSections.FilletProfile] = value; }
        public GSM GM { get => this[FlankSections.RootCircle]; set => this[FlankSections.RootCircle] = value; }

        // The number of teeth.
        public double VU { get; set; }

        // Half the angular pitch.
        public double OU => Math.PI / VU;

        // True for an internal gear.
        public bool UM { get; set; }

        // The sections there are, from the tip down.
        public IEnumerable<GSM> HX => sections.Where(section => section != null);

        public HHE DM => new HHE(TM);

        // The sections joined, kept until a section is set so that its pieces stay the same.
        private HHE Whole => whole ?? (whole = new HHE(HX));

        private HHE whole;

        // The basic pieces of the section, on the form's parameter (as UU gives them).
        internal IEnumerable<ETE> SectionPieces(FlankSections P)
        {
            GSM section = this[P];
            if (section == null)
                return Enumerable.Empty<ETE>();
            DoubleRange span = Whole.SpanOf(HX.ToList().IndexOf(section));
            double tolerance = 1e-12 * Math.Max(1.0, Math.Abs(span.Max));
            return UU.Where(p => p.TRange.Min >= span.Min - tolerance && p.TRange.Max <= span.Max + tolerance);
        }

        public override DoubleRange TRange => Whole.TRange;

        public override UZP VQ(double t) => Whole.VQ(t);

        protected internal override UZP Derivative(double t, int order) => Whole.Derivative(t, order);

        protected internal override QZP DerivativeInSpace(double t, int order) => Whole.DerivativeInSpace(t, order);

        public override IEnumerable<ETE> UU => Whole.UU;

        private static IEnumerable<UZP> Points(GSM curve) => curve == null ? Enumerable.Empty<UZP>() : curve.HU(Samples);

        private static double Radius(IEnumerable<UZP> points, bool outer)
        {
            var radii = points.Select(p => p.XEY).ToList();
            if (radii.Count == 0)
                return double.NaN;
            return outer ? radii.Max() : radii.Min();
        }

        // The root and the tip radius, as the first-commit callers take them (Geometry: XCL root
        // diameter, FCL tip diameter; ManufacturedGear.RootRadius; ERM: root against root form).
        public double EE => Radius(HX.SelectMany(Points), false);
        public double JE => Radius(HX.SelectMany(Points), true);

        // The radius where the main profile ends at the tip (Geometry.ICL, tip form diameter), else
        // the outermost radius.
        public double KE => Radius(SU != null ? Points(SU) : HX.SelectMany(Points), true);

        // The radius where the main profile starts at the root (Geometry.PCL, root form diameter),
        // else the innermost radius.
        public double QE => Radius(SU != null ? Points(SU) : HX.SelectMany(Points), false);

        // The ends of the main profile at the root and at the tip.
        public UZP LE => SU == null ? UZP.COA : (SU.ER.XEY <= SU.JR.XEY ? SU.ER : SU.JR);
        public UZP GE => SU == null ? UZP.COA : (SU.ER.XEY <= SU.JR.XEY ? SU.JR : SU.ER);

        // The form point: where the main profile meets the fillet at the root.
        public UZP HE => LE;

        // The transverse pressure angle of the chamfer at the tip form point: the angle between its
        // tangent there and the radius; NaN without a chamfer.
        public double XJ()
        {
            if (ZU == null)
                return double.NaN;
            double t = ZU.ER.XEY <= ZU.JR.XEY ? ZU.TRange.Min : ZU.TRange.Max;
            return AngleToRadius(ZU.VQ(t), ZU.LQ(t));
        }

        // The angle between the tangent of the main profile at the tip form point and the tooth
        // centre line; NaN without a main profile.
        public double NJ()
        {
            if (SU == null)
                return double.NaN;
            double t = SU.ER.XEY <= SU.JR.XEY ? SU.TRange.Max : SU.TRange.Min;
            UZP d = SU.LQ(t);
            return Math.Atan2(Math.Abs(d.QOA), Math.Abs(d.ROA));
        }

        private static double AngleToRadius(UZP point, UZP tangent)
        {
            double cos = Math.Abs(point.QOA * tangent.QOA + point.ROA * tangent.ROA) / (point.XEY * Math.Sqrt(tangent.QOA * tangent.QOA + tangent.ROA * tangent.ROA));
            return Math.Acos(Math.Min(1.0, cos));
        }

        // How far the fillet cuts into the involute of the gear P of normal thickness TT: the
        // greatest arc by which a fillet point above the base circle lies inside it; 0 when none does.
        public double AE(EYM P, double TT)
        {
            Undercut(P, TT, out double depth);
            return depth;
        }

        // The fillet point of that greatest undercut; UZP.COA when there is none.
        public UZP IE(EYM P, double TT) => Undercut(P, TT, out double _);

        private UZP Undercut(EYM gear, double normalThickness, out double depth)
        {
            depth = 0.0;
            UZP deepest = UZP.COA;
            if (TM == null)
                return deepest;
            double baseRadius = Math.Abs(CGM.GT(gear));
            double referenceDiameter = Math.Abs(CGM.RT(gear));
            double halfAngle = CGM.RU(gear, normalThickness) / referenceDiameter + XBP.NU(CGM.UT(gear));
            foreach (UZP point in TM.HU(Samples))
            {
                if (point.XEY <= baseRadius)
                    continue;
                double involuteAngle = halfAngle - XBP.NU(Math.Acos(baseRadius / point.XEY));
                double inside = (involuteAngle - Math.Atan2(point.QOA, point.ROA)) * point.XEY;
                if (inside > depth)
                {
                    depth = inside;
                    deepest = point;
                }
            }
            return deepest;
        }

        // True when the tooth has a chamfer at the tip.
        public bool WE => ZU != null;

        // The angle from the vertical, in degrees, of the line from the tip form point to the tip point.
        public double VE
        {
            get
            {
                if (ZU == null)
                    return double.NaN;
                UZP inner = ZU.ER.XEY <= ZU.JR.XEY ? ZU.ER : ZU.JR;
                UZP outer = ZU.ER.XEY <= ZU.JR.XEY ? ZU.JR : ZU.ER;
                return Math.Atan2(Math.Abs(outer.QOA - inner.QOA), outer.ROA - inner.ROA) * 180.0 / Math.PI;
            }
        }

        // The distance of P from the form in the transverse plane.
        public double AM(ref QZP P) => FM(ref P, out QZP _);

        // The distance of P from the form, with the nearest point of the form at P's height; the
        // nearest point is QZP.KOA when the form is empty.
        public double FM(ref QZP P, out QZP TT)
        {
            TT = QZP.KOA;
            var curves = HX.ToList();
            if (curves.Count == 0)
                return double.NaN;
            double x = P.QOA, y = P.ROA, best = double.PositiveInfinity;
            UZP nearest = UZP.COA;
            foreach (GSM curve in curves)
            {
                DoubleRange range = curve.TRange;
                double step = (range.Max - range.Min) / Samples, bestT = range.Min, bestD = double.PositiveInfinity;
                for (int i = 0; i <= Samples; i++)
                {
                    double t = range.Min + i * step;
                    UZP q = curve.VQ(t);
                    double d = (q.QOA - x) * (q.QOA - x) + (q.ROA - y) * (q.ROA - y);
                    if (d < bestD) { bestD = d; bestT = t; }
                }
                double lo = Math.Max(range.Min, bestT - step), hi = Math.Min(range.Max, bestT + step);
                for (int i = 0; i < 60; i++)
                {
                    double a = lo + (hi - lo) / 3.0, b = hi - (hi - lo) / 3.0;
                    UZP qa = curve.VQ(a), qb = curve.VQ(b);
                    double da = (qa.QOA - x) * (qa.QOA - x) + (qa.ROA - y) * (qa.ROA - y);
                    double db = (qb.QOA - x) * (qb.QOA - x) + (qb.ROA - y) * (qb.ROA - y);
                    if (da < db) hi = b; else lo = a;
                }
                UZP found = curve.VQ(0.5 * (lo + hi));
                double distance = (found.QOA - x) * (found.QOA - x) + (found.ROA - y) * (found.ROA - y);
                if (distance < best) { best = distance; nearest = found; }
            }
            TT = new QZP(nearest.QOA, nearest.ROA, P.IOA);
            return Math.Sqrt(best);
        }

        // The crossing of the curve P with the line TT farthest out for an external gear, nearest in
        // for an internal one; null when they do not cross.
        public static HRN PE(GSM P, GSM TT, Geometry.TwoD.InternalExternalType GT) =>
            P == null || TT == null ? null : P.Intersect(TT, GT == Geometry.TwoD.InternalExternalType.External);

        // The form with each section moved piece by piece.
        public override GSM Transform(Func<GSM, WTE> P)
        {
            var form = new KKM(this);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] != null)
                    form.sections[i] = sections[i].ED(P);
            }
            return form;
        }

        // The form over the parameters between the two ends of P, in either order: each section
        // cut to its part between them, the sections outside left out.
        public new KKM VJ(DoubleRange P, bool TT = false)
        {
            double lo = Math.Min(P.Min, P.Max), hi = Math.Max(P.Min, P.Max);
            var form = new KKM(VU) { UM = UM };
            for (int i = 0, k = 0; i < sections.Length; i++)
            {
                GSM section = sections[i];
                if (section == null)
                    continue;
                DoubleRange span = Whole.SpanOf(k++);
                double a = Math.Max(lo, span.Min), b = Math.Min(hi, span.Max);
                if (b > a)
                    form.sections[i] = a <= span.Min && b >= span.Max ? section : section.VJ(section.TRange.Min + a - span.Min, section.TRange.Min + b - span.Min, TT);
            }
            return form;
        }

        // This form cut onto the form P: the sections this process made, and P's where it made none.
        public KKM JM(KKM P)
        {
            var form = new KKM(this);
            // The material left lies inside both forms: a cut reaching past P's tip circle is kept
            // inside it, and the tip circle runs from the centre line to where the cut crosses it.
            GSM tip = P.BU;
            if (tip != null && !UM && JE > tip.ER.XEY)
            {
                double t = BD(tip.ER.XEY);
                double edge = double.IsNaN(t) ? double.NaN : tip.RD(VQ(t).PXET).DefaultIfEmpty(double.NaN).First();
                if (!double.IsNaN(edge))
                {
                    form = VJ(new DoubleRange(t, TRange.Max));
                    double centre = tip.ER.PXET > tip.JR.PXET ? tip.TRange.Min : tip.TRange.Max;
                    GSM arc = tip.VJ(Math.Min(edge, centre), Math.Max(edge, centre), false);
                    form.BU = arc.ER.PXET < arc.JR.PXET ? arc.KK() : arc;
                }
            }
            for (int i = 0; i < sections.Length; i++)
            {
                if (form.sections[i] == null)
                    form.sections[i] = P.sections[i];
            }
            return form;
        }

        // The form in the normal section of a helical gear of helix angle P at the reference radius
        // TT: the width at each radius shrinks by the cosine of the helix angle at that radius.
        public KKM RJ(double P, double TT)
        {
            var form = new KKM(this);
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] == null)
                    continue;
                form.sections[i] = CurveRemapping.Create(sections[i], P, TT).Apply();
            }
            return form;
        }
    }
}
