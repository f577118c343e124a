global using Habitus = CALLEMEX.GSM;

using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The readable names of the plane curve (Habitus, as Proflare calls it): the members and the
    // crossing graph that the tooth form's envelope is built on.
    public abstract partial class GSM
    {
        private const int PointCount = 50;

        public static bool AreEqual(GSM a, GSM b) => XC(a, b);
        public static bool AreNotEqual(GSM a, GSM b) => IC(a, b);

        public UZP PointAt(double t) => VQ(t);
        public UZP End => JR;
        public DoubleRange ParameterRange() => TRange;

        // The basic pieces, on this curve's parameter.
        public IEnumerable<ETE> Curves => UU;

        // The curve as a path of its basic pieces, each over the parameters it takes here.
        public GSM Absolute => this is ETE ? this : new HHE(UU);

        public IEnumerable<UZP> Points => HU(PointCount);

        public GSM Reversed() => KK();

        public virtual GSM Segment(DoubleRange range, bool extend) => VJ(range.Min, range.Max, extend);

        public double ParameterAtRadius(double radius) => BD(radius);

        public IEnumerable<double> ParametersAtAngle(double angle, int order) => RD(angle, order);

        public DGE TangentFunction(int order) => DU(order);

        // The crossing with the other curve farthest from the origin when outermost, else the
        // nearest; null when they do not cross.
        public HRN Intersect(GSM other, bool outermost)
        {
            var crossings = PD(other).ToList();
            if (crossings.Count == 0)
                return null;
            return outermost ? crossings.OrderByDescending(c => c.JT.XEY).First() : crossings.OrderBy(c => c.JT.XEY).First();
        }

        // For each basic piece, the parameter of its point nearest to the point.
        public IEnumerable<double> NearestParameters(UZP point) =>
            (UU.Any() ? UU.Cast<GSM>() : new[] { this }).Select(piece =>
            {
                double guess = piece.TRange.GriddedValues(PointCount).OrderBy(t => UZP.HVIT(piece.VQ(t), point).XEY).First();
                return piece.Nearest(point, guess);
            }).ToList();

        // True when the curves share a stretch: the middle of this one lies on the other.
        public bool Overlaps(GSM other)
        {
            UZP middle = CR;
            double tolerance = 1e-9 * Math.Max(1.0, middle.XEY);
            return other.NearestParameters(middle).Any(t => UZP.HVIT(other.VQ(t), middle).XEY <= tolerance);
        }

        // The curve over the parameters from min on (the same spread).
        public static GSM Reparameterize(GSM curve, double min, double max)
        {
            double shift = min - curve.TRange.Min;
            if (shift == 0.0)
                return curve;
            return curve is ETE piece ? piece.OnShifted(shift) : new HHE(new[] { new KeyValuePair<double, GSM>(min, curve) });
        }

        // The crossings of each pair of the curves, and where an end of one meets an end of the
        // other (within a billionth of the radius), as consecutive curves of a form meet.
        public static List<CurveCrossing> FindCrossings(List<GSM> curves)
        {
            var result = new List<CurveCrossing>();
            for (int i = 0; i < curves.Count; i++)
                for (int j = i + 1; j < curves.Count; j++)
                {
                    GSM a = curves[i], b = curves[j];
                    var found = a.SQ(b).Select(g => new CurveCrossing(a, b, g.UT, g.MT)).ToList();
                    foreach (double s in new[] { a.TRange.Min, a.TRange.Max })
                        foreach (double t in new[] { b.TRange.Min, b.TRange.Max })
                        {
                            UZP p = a.VQ(s);
                            if (UZP.HVIT(p, b.VQ(t)).XEY <= 1e-9 * Math.Max(1.0, p.XEY) && !found.Any(c => c.ParameterOn(a) == s && c.ParameterOn(b) == t))
                                found.Add(new CurveCrossing(a, b, s, t));
                        }
                    result.AddRange(found);
                }
            return result;
        }

        // The curve cut into pieces at the parameters: each piece's two nodes joined by an edge
        // along it, each piece's end joined to the next one's start (at the next double up). The
        // nodes come back with the curve's end node first.
        public List<CurveNode> SplitAt(IEnumerable<double> parameters, List<CurveEdge> edges)
        {
            var bounds = new List<double> { TRange.Min };
            bounds.AddRange(parameters.Where(t => t > TRange.Min && t < TRange.Max).Distinct().OrderBy(t => t));
            bounds.Add(TRange.Max);
            var nodes = new List<CurveNode>();
            CurveNode previous = null;
            for (int i = 1; i < bounds.Count; i++)
            {
                double from = i == 1 ? bounds[0] : NumberHelper.NextUp(bounds[i - 1]);
                GSM piece = bounds.Count == 2 ? this : Segment(new DoubleRange(from, bounds[i]), false);
                var start = new CurveNode(piece, true);
                var end = new CurveNode(piece, false);
                if (previous != null)
                    edges.Add(new CurveEdge(previous, start));
                edges.Add(new CurveEdge(start, end));
                nodes.Add(start);
                nodes.Add(end);
                previous = end;
            }
            nodes.Insert(0, previous);
            nodes.RemoveAt(nodes.Count - 1);
            return nodes;
        }
    }
}
