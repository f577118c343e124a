/*
 * Stores a curve as a plain list of UZP points, with QOA as x and ROA as y, together with a name,
 * axis titles and units. Points stay in the order they were added. Queries that need order, such
 * as XPUG, SPUG and TOUG, sort a copy by x on every call, so adding points out of order is
 * harmless. The many Add, FGO and FCJT overloads are thin aliases of List methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A named list of (x, y) points with the units and titles of its axes.
    public class CEN : List<UZP>, RUL
    {
        /// <summary>
        /// Null means VPDG is derived from the points; once set, it stays fixed while the points
        /// change.
        /// </summary>
        private double? vpdg;

        public CEN()
        {
        }

        public CEN(IEnumerable<UZP> points) : base(points)
        {
        }

        // The curve that MT wrote into the element.
        public CEN(XmlElement element)
        {
            KUL.JT(this, element, null);
        }

        public CEN(IEnumerable<double> xs, IEnumerable<double> ys) : base(xs.Zip(ys, (x, y) => new UZP(x, y)))
        {
        }

        public CEN(IEnumerable<UZP> points, string xTitle, string yTitle, GFV xUnit, GFV yUnit) : base(points)
        {
            MPUG = xTitle;
            EPUG = yTitle;
            TSDG = xUnit;
            JPUG = yUnit;
        }

        [BJV("Name")]
        public string Name { get; set; }
        public GFV TSDG { get; set; }
        public GFV JPUG { get; set; }
        public string MPUG { get; set; }
        public string EPUG { get; set; }
        public double OPUG { get; set; }

        // The largest x, unless set.
        public double VPDG
        {
            get => vpdg ?? (Count == 0 ? double.NaN : this.Max(p => p.QOA));
            set => vpdg = value;
        }

        public bool SQIT => Count == 0;
        public bool OPL => Count == 0;

        // Whether y never rises as x rises.
        public bool SPUG
        {
            get
            {
                var sorted = this.OrderBy(p => p.QOA).ToList();
                // Compares neighbours after sorting by x, so ties in y count as not rising. For
                // example, y values 5, 5, 3 at x 0, 1, 2 give true, and a curve of zero or one
                // points also gives true.
                return Enumerable.Range(1, Math.Max(0, sorted.Count - 1)).All(i => sorted[i].ROA <= sorted[i - 1].ROA);
            }
        }

        // Whether two points share an x value.
        public bool TTB => this.Select(p => p.QOA).Distinct().Count() < Count;
        public bool DPUG() => Count > 0;
        public IEnumerable<double> ZTUG => this.Select(p => p.QOA);
        public IEnumerable<double> STUG => this.Select(p => p.ROA);
        public DoubleRange HNUG => new DoubleRange(STUG);
        public double RPUG(int index) => this[index].QOA;
        public double KPUG(int index) => this[index].ROA;

        // Writes the curve as the child element of the given name.
        public XmlElement MT(XmlNode parent, string name, TaskProgress progress) => KUL.MT(this, parent, name);

        public void AddExtraXmlTo(XmlElement element, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            foreach (UZP point in this)
                KUL.MT(point, element, "Item");
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            // Reading replaces the current points instead of adding to them, and only child
            // elements named Item are read.
            Clear();
            AddRange(element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Item").Select(e => new UZP(e)));
        }

        public void Add(double x, double y) => Add(new UZP(x, y));
        public void AddPoint(double x, double y) => Add(new UZP(x, y));
        public void FGO(double x, double y) => Add(new UZP(x, y));
        public void FGO(UZP point) => Add(point);
        public void ZXIT(IEnumerable<UZP> points) => AddRange(points);
        public void FCJT(int index, UZP point) => Insert(index, point);
        public void FCJT(int index, double x, double y) => Insert(index, new UZP(x, y));

        // Whether x lies within the x values of the points.
        public bool MT(double x) => Count > 0 && x >= this.Min(p => p.QOA) && x <= this.Max(p => p.QOA);
        public void GHAT(int index) => RemoveAt(index);
        public CEN MJY() => new CEN(this) { Name = Name, TSDG = TSDG, JPUG = JPUG, MPUG = MPUG, EPUG = EPUG };

        public void INUG() => Reverse();
        public void QNUG() => Sort((a, b) => a.QOA.CompareTo(b.QOA));
        public void VPUG() => Sort((a, b) => a.ROA.CompareTo(b.ROA));
        public void HOUG() => RemoveAll(p => p.SEUG);

        // Keeps the first of points that share an x value.
        public void CNUG()
        {
            var seen = new HashSet<double>();
            // HashSet.Add returns false for an x already seen, so later duplicates are removed and
            // list order decides which point stays.
            RemoveAll(p => !seen.Add(p.QOA));
        }

        public void ANUG() => ONUG(EqualityComparer<UZP>.Default);

        public void ONUG(IEqualityComparer<UZP> comparer)
        {
            var kept = new List<UZP>();
            foreach (var p in this)
                if (!kept.Any(k => comparer.Equals(k, p)))
                    kept.Add(p);
            Clear();
            AddRange(kept);
        }

        public void YVDG(UZP offset)
        {
            for (int i = 0; i < Count; i++)
                this[i] = UZP.FUCT(this[i], offset);
        }

        public void NNUG(double angle)
        {
            for (int i = 0; i < Count; i++)
                this[i] = this[i].PT(angle);
        }

        // The part of the curve within the x range, with points interpolated at its ends.
        public CEN TOUG(DoubleRange range)
        {
            var result = new CEN { Name = Name, TSDG = TSDG, JPUG = JPUG, MPUG = MPUG, EPUG = EPUG };
            if (Count == 0) return result;
            // The range is clipped to the curve's own x extent. For example, with points at x 0,
            // 2, 4 and a range of 1 to 10, lo is 1 and hi is 4, giving (1, y(1)), (2, y(2)) and
            // (4, y(4)).
            double lo = Math.Max(range.Min, this.Min(p => p.QOA)), hi = Math.Min(range.Max, this.Max(p => p.QOA));
            result.Add(lo, YNUG(lo));
            result.AddRange(this.Where(p => p.QOA > lo && p.QOA < hi).OrderBy(p => p.QOA));
            // When the range is a single point, or lies beyond the curve so that hi ≤ lo, only the
            // point at lo is added.
            if (hi > lo) result.Add(hi, YNUG(hi));
            return result;
        }

        public double GT(double x) => YNUG(x);
        public double YNUG(double x) => XPUG(x, ExtrapolationOptions.Extrapolate, out _);

        public double XPUG(double x, ExtrapolationOptions extrapolation) => XPUG(x, extrapolation, out _);

        // The curve as a modification: its value at x, held flat beyond its ends; a curve without
        // points is no modification, zero everywhere.
        public double MUET(double x) => Count == 0 ? 0.0 : XPUG(x, ExtrapolationOptions.Flat);

        // Linear interpolation in the points sorted by x.
        public double XPUG(double x, ExtrapolationOptions extrapolation, out double gradient)
        {
            var points = this.OrderBy(p => p.QOA).ToList();
            gradient = 0.0;
            // No points give NaN, and a single point gives its y everywhere; both cases report
            // zero gradient.
            if (points.Count == 0) return double.NaN;
            if (points.Count == 1) return points[0].ROA;
            // Finds the first segment whose right end is at or beyond x, stopping at the last
            // segment. For points at x 0, 1, 2 and x = 1.5, i becomes 2 and the segment runs from
            // 1 to 2. Values below or above the points use the first or last segment.
            int i = 1;
            while (i < points.Count - 1 && points[i].QOA < x) i++;
            UZP a = points[i - 1], b = points[i];
            gradient = (b.ROA - a.ROA) / (b.QOA - a.QOA);
            bool outside = x < points[0].QOA || x > points[points.Count - 1].QOA;
            // Outside the points, Clip and Flat return the y of the nearer end, any option other
            // than Extrapolate returns NaN, and the gradient is reported as zero.
            if (outside && extrapolation != ExtrapolationOptions.Extrapolate)
            {
                gradient = 0.0;
                if (extrapolation == ExtrapolationOptions.Clip || extrapolation == ExtrapolationOptions.Flat)
                    return x < points[0].QOA ? points[0].ROA : points[points.Count - 1].ROA;
                return double.NaN;
            }
            // With points (1, 10) and (2, 20), x = 1.5 gives 10 + 10 × 0.5 = 15.
            return a.ROA + gradient * (x - a.QOA);
        }
    }
}
