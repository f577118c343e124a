namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A polyline.
    /// </summary>
    public class NBM : WYM, IEnumerable<UZP>
    {
        public NBM(IEnumerable<UZP> P)
        {
            Points = P.ToList();
        }

        public NBM(params UZP[] P)
            : this((IEnumerable<UZP>)P)
        {
        }

        public List<UZP> Points { get; }

        // The polyline as its points, in order.
        public IEnumerator<UZP> GetEnumerator() => Points.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override IEnumerable<UZP> Outline => Points.Select(Place);

        // Closes the polyline back to its first point.
        public void CR()
        {
            if (Points.Count > 1 && !Points[0].Equals(Points[Points.Count - 1])) Points.Add(Points[0]);
        }

        // Adds the polyline, as placed in the drawing, to a drawing file: a line for each of its
        // segments, in the length unit drawings are exported in (SCV.DD).
        public void PG(WW.Cad.Model.DxfModel P)
        {
            KFV unit = SCV.DD.DIQG;
            var placed = Points.Select(Place).Select(p => new WW.Math.Point2D(unit.QXY(p.QOA), unit.QXY(p.ROA))).ToList();
            for (int i = 0; i + 1 < placed.Count; i++)
                P.Entities.Add(new WW.Cad.Model.Entities.DxfLine(placed[i], placed[i + 1]));
        }

        // The points where this polyline crosses P.
        public CEN WU(NBM P)
        {
            var crossings = new CEN();
            var mine = Points.Select(Place).ToList();
            var other = P.Points.Select(P.Place).ToList();
            for (int i = 0; i + 1 < mine.Count; i++)
            {
                for (int j = 0; j + 1 < other.Count; j++)
                {
                    UZP a = mine[i], b = mine[i + 1], c = other[j], d = other[j + 1];
                    double ux = b.QOA - a.QOA, uy = b.ROA - a.ROA, vx = d.QOA - c.QOA, vy = d.ROA - c.ROA;
                    double denominator = ux * vy - uy * vx;
                    if (denominator == 0) continue;
                    double s = ((c.QOA - a.QOA) * vy - (c.ROA - a.ROA) * vx) / denominator;
                    double t = ((c.QOA - a.QOA) * uy - (c.ROA - a.ROA) * ux) / denominator;
                    if (s >= 0 && s <= 1 && t >= 0 && t <= 1) crossings.Add(new UZP(a.QOA + s * ux, a.ROA + s * uy));
                }
            }
            return crossings;
        }
    }
}
