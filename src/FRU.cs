using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The plane mesh of a cylindrical gear's tooth section (of tooth 0): the half tooth between
    /// the tooth centre line and the space centre, bounded by the tooth form (tip, flank, fillet,
    /// root), the space centre line and the circle of the model's inner radius, meshed as a
    /// structured grid of quadrilaterals (a Coons patch of those four sides) and mirrored about
    /// the centre line. The web under the rim has a mesh of its own (OG).
    /// </summary>
    public sealed class FRU
    {
        /// <summary>The node groups of the tooth form: involute (UT), fillet (FT) and halfway from
        /// the centre line to the flank (QT), on the flank the form is given of.</summary>
        public sealed class NodeGroups
        {
            public IReadOnlyList<ENN> UT { get; internal set; } = new List<ENN>();
            public IReadOnlyList<ENN> FT { get; internal set; } = new List<ENN>();
            public IReadOnlyList<ENN> QT { get; internal set; } = new List<ENN>();
        }

        private const int FineSamples = 200;

        private readonly Proflare shape;
        private readonly WRU model;
        private readonly double halfPitch;

        private HPN gearMesh;
        private HPN webMesh;

        /// <summary>The mesh of the tooth form P (its right flank, tip to root) of the model TT,
        /// over the half angle GT from the tooth centre line to the space centre.</summary>
        public FRU(Proflare P, WRU TT, double GT)
        {
            shape = P;
            model = TT;
            halfPitch = GT;
        }

        /// <summary>The node groups of the tooth form on the gear mesh (IG).</summary>
        public NodeGroups MT { get { Build(); return groups; } }

        private NodeGroups groups;

        /// <summary>The nodes of the tooth centre line, from the inner radius to the tip.</summary>
        public IReadOnlyList<ENN> PG { get { Build(); return centreLine; } }

        /// <summary>The nodes of the web's centre line, from the bore to the rim (the last one
        /// also on the rim).</summary>
        public IEnumerable<ENN> WG { get { BuildWeb(); return webCentreLine; } }

        /// <summary>The web's nodes on the space centre line, from the bore to the rim, from which
        /// the rim of the web is swept.</summary>
        public NNN YG { get { BuildWeb(); return webSide; } }

        /// <summary>The gear mesh's nodes on the space centre line, from the inner radius to the
        /// root, from which the rim is swept where no teeth are modelled.</summary>
        public NNN BT { get { Build(); return side; } }

        /// <summary>The number of nodes on the flank (involute) of the tooth.</summary>
        public int PT { get { Build(); return MT.UT.Count; } }

        /// <summary>The number of elements around the rim where no teeth are modelled: the
        /// elements one tooth has along its inner radius, for each tooth not modelled.</summary>
        public int ST
        {
            get
            {
                Build();
                return 2 * columns * Math.Max(0, model.MFW.SYO - model.SFRT);
            }
        }

        private IReadOnlyList<ENN> centreLine;
        private NNN side;
        private IEnumerable<ENN> webCentreLine;
        private NNN webSide;
        private int columns;

        /// <summary>The tooth section as a mesh of its own (the central tooth's plane mesh), apart
        /// from the gear mesh, so that sweeping it leaves the gear mesh's nodes as they are.</summary>
        public HPN XG(TaskProgress P)
        {
            Build();
            return Mesh();
        }

        /// <summary>The tooth section of the gear mesh, whose copies are joined tooth to tooth.</summary>
        public HPN IG(TaskProgress P)
        {
            Build();
            return gearMesh;
        }

        /// <summary>The web section under the tooth, from the bore to the inner radius.</summary>
        public HPN OG(TaskProgress P)
        {
            BuildWeb();
            return webMesh;
        }

        private bool Midside => model.QSV == ElementOrder.Linear;

        private void Build()
        {
            if (gearMesh == null)
                gearMesh = Mesh();
        }

        // Builds the mesh; the first mesh built (the gear mesh) gives the node groups.
        private HPN Mesh()
        {
            int acrossHalf = Math.Max(1, model.XFRT / 2);
            int tipCount = shape.TipCircle != null ? acrossHalf : 0;
            int flankCount = Math.Max(1, model.DZV);
            int filletCount = shape.FilletProfile != null ? Math.Max(1, model.AFRT) : 0;
            int rootCount = shape.RootCircle != null ? Math.Max(1, model.AFRT / 2) : 0;
            int rows = acrossHalf + Math.Max(1, model.MZV);
            int step = Midside ? 2 : 1;

            // The form's points, tip to root, section group by group.
            var top = new List<UZP>();
            UZP last = shape.VQ(shape.TRange.Min);
            AddSpan(top, Polyline(new[] { shape.TipCircle }, ref last), tipCount * step);
            int tipEnd = top.Count == 0 ? 0 : top.Count - 1;
            AddSpan(top, Polyline(new[] { shape.ChamferProfile, shape.MainProfile, shape.TransitionLine }, ref last), flankCount * step);
            int flankEnd = top.Count - 1;
            AddSpan(top, Polyline(new[] { shape.FilletProfile }, ref last), filletCount * step);
            int filletEnd = top.Count - 1;
            AddSpan(top, Polyline(new[] { shape.RootCircle }, ref last), rootCount * step);

            int nc = top.Count - 1, nr = rows * step;
            columns = nc / step;
            double innerRadius = Math.Abs(model.QZV());
            double a0 = Math.Atan2(top[0].ROA, top[0].QOA);
            double turn = Math.Atan2(top[nc].ROA, top[nc].QOA) - a0;
            if (turn > Math.PI) turn -= 2 * Math.PI;
            if (turn < -Math.PI) turn += 2 * Math.PI;
            double a1 = a0 + Math.Sign(turn) * halfPitch;

            var bottom = Enumerable.Range(0, nc + 1).Select(j => Polar(innerRadius, a0 + (a1 - a0) * j / nc)).ToList();
            var grid = new ENN[nr + 1, nc + 1];
            for (int i = 0; i <= nr; i++)
            {
                double v = i / (double)nr;
                UZP l = Lerp(bottom[0], top[0], v), r = Lerp(bottom[nc], top[nc], v);
                for (int j = 0; j <= nc; j++)
                {
                    if (Midside && i % 2 == 1 && j % 2 == 1)
                        continue;
                    double u = j / (double)nc;
                    double x = (1 - v) * bottom[j].QOA + v * top[j].QOA + (1 - u) * l.QOA + u * r.QOA
                        - ((1 - u) * (1 - v) * bottom[0].QOA + u * (1 - v) * bottom[nc].QOA + (1 - u) * v * top[0].QOA + u * v * top[nc].QOA);
                    double y = (1 - v) * bottom[j].ROA + v * top[j].ROA + (1 - u) * l.ROA + u * r.ROA
                        - ((1 - u) * (1 - v) * bottom[0].ROA + u * (1 - v) * bottom[nc].ROA + (1 - u) * v * top[0].ROA + u * v * top[nc].ROA);
                    // The edges lie on their own points exactly.
                    if (i == nr) { x = top[j].QOA; y = top[j].ROA; }
                    if (i == 0) { x = bottom[j].QOA; y = bottom[j].ROA; }
                    QZP point = new QZP(x, y, 0);
                    grid[i, j] = new ENN(ref point) { QEMG = Midside && (i % 2 == 1 || j % 2 == 1) };
                }
            }

            // The mirror half about the centre line (the nodes on it are shared).
            var mirror = new ENN[nr + 1, nc + 1];
            double c2 = Math.Cos(2 * a0), s2 = Math.Sin(2 * a0);
            for (int i = 0; i <= nr; i++)
                for (int j = 0; j <= nc; j++)
                {
                    ENN node = grid[i, j];
                    if (node == null)
                        continue;
                    if (j == 0)
                    {
                        mirror[i, j] = node;
                        continue;
                    }
                    QZP point = new QZP(node.FAUG.QOA * c2 + node.FAUG.ROA * s2, node.FAUG.QOA * s2 - node.FAUG.ROA * c2, 0);
                    mirror[i, j] = new ENN(ref point) { QEMG = node.QEMG };
                }

            // The flank nodes carry the flank's tag: the form's own flank the left one.
            for (int j = tipEnd; j <= flankEnd; j++)
            {
                grid[nr, j].REMG.Add(PRU.ED(CylindricalFlanks.Left));
                mirror[nr, j].REMG.Add(PRU.ED(CylindricalFlanks.Right));
            }

            var mesh = new HPN();
            foreach (ENN[,] half in new[] { grid, mirror })
                foreach (ENN node in half)
                    if (node != null && !mesh.AT.Contains(node))
                    {
                        node.CQWT = mesh.AT.Count;
                        mesh.AT.Add(node);
                    }
            foreach (ENN[,] half in new[] { grid, mirror })
                AddElements(mesh, half, nr, nc, step);

            if (groups == null)
            {
                var involute = Enumerable.Range(tipEnd, flankEnd - tipEnd + 1).Select(j => grid[nr, j]).ToList();
                var fillet = Enumerable.Range(flankEnd, filletEnd - flankEnd + 1).Select(j => grid[nr, j]).ToList();
                groups = new NodeGroups { UT = involute, FT = fillet, QT = Halfway(grid, involute, a0) };
                centreLine = Enumerable.Range(0, nr + 1).Select(i => grid[i, 0]).ToList();
                side = new NNN(Enumerable.Range(0, nr + 1).Select(i => grid[i, nc]));
                webAngles = Tuple.Create(a0, a1, innerRadius, nc);
            }
            return mesh;
        }

        private Tuple<double, double, double, int> webAngles;

        // The web: a ring sector from the bore to the inner radius, as wide as the tooth's sector,
        // with as many nodes along the inner radius as the tooth section has there.
        private void BuildWeb()
        {
            if (webMesh != null)
                return;
            Build();
            double a0 = webAngles.Item1, a1 = webAngles.Item2, outer = webAngles.Item3;
            int nc = webAngles.Item4, step = Midside ? 2 : 1;
            double inner = Math.Abs(model.MFW.VOFT) / 2;
            int nr = Math.Max(1, OverridableBase<int>.TGUG(model.LPRT)) * step;
            var grid = new ENN[nr + 1, 2 * nc + 1];
            for (int i = 0; i <= nr; i++)
                for (int j = 0; j <= 2 * nc; j++)
                {
                    if (Midside && i % 2 == 1 && j % 2 == 1)
                        continue;
                    double radius = inner + (outer - inner) * i / nr;
                    double angle = a1 + (2 * a0 - 2 * a1) * j / (2.0 * nc);
                    UZP p = Polar(radius, angle);
                    QZP point = new QZP(p.QOA, p.ROA, 0);
                    grid[i, j] = new ENN(ref point) { QEMG = Midside && (i % 2 == 1 || j % 2 == 1) };
                }
            var mesh = new HPN();
            foreach (ENN node in grid)
                if (node != null)
                {
                    node.CQWT = mesh.AT.Count;
                    mesh.AT.Add(node);
                }
            AddElements(mesh, grid, nr, 2 * nc, step);
            webMesh = mesh;
            webCentreLine = Enumerable.Range(0, nr + 1).Select(i => grid[i, nc]).ToList();
            webSide = new NNN(Enumerable.Range(0, nr + 1).Select(i => grid[i, 0]));
        }

        // The quadrilaterals of a grid, corners anticlockwise, then the midside nodes between them.
        private void AddElements(HPN P, ENN[,] TT, int nr, int nc, int step)
        {
            for (int i = 0; i + step <= nr; i += step)
                for (int j = 0; j + step <= nc; j += step)
                {
                    var corners = new List<ENN> { TT[i, j], TT[i, j + step], TT[i + step, j + step], TT[i + step, j] };
                    var mids = step == 2
                        ? new List<ENN> { TT[i, j + 1], TT[i + 1, j + 2], TT[i + 2, j + 1], TT[i + 1, j] }
                        : new List<ENN>();
                    double area = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        QZP a = corners[k].FAUG, b = corners[(k + 1) % 4].FAUG;
                        area += a.QOA * b.ROA - b.QOA * a.ROA;
                    }
                    if (area < 0)
                    {
                        corners = new List<ENN> { corners[0], corners[3], corners[2], corners[1] };
                        if (step == 2)
                            mids = new List<ENN> { mids[3], mids[2], mids[1], mids[0] };
                    }
                    P.ET(new OIN(corners.Concat(mids).ToList(), model.QSV));
                }
        }

        // For each flank node, the grid node nearest the point halfway from the centre line to it
        // at its radius.
        private static IReadOnlyList<ENN> Halfway(ENN[,] P, List<ENN> TT, double GT)
        {
            var nodes = new NNN();
            var all = P.Cast<ENN>().Where(node => node != null).ToList();
            foreach (ENN flankNode in TT)
            {
                QZP f = flankNode.FAUG;
                double radius = Math.Sqrt(f.QOA * f.QOA + f.ROA * f.ROA);
                double angle = Math.Atan2(f.ROA, f.QOA);
                double d = angle - GT;
                if (d > Math.PI) d -= 2 * Math.PI;
                if (d < -Math.PI) d += 2 * Math.PI;
                UZP target = Polar(radius, GT + d / 2);
                ENN nearest = all.OrderBy(node => Math.Pow(node.FAUG.QOA - target.QOA, 2) + Math.Pow(node.FAUG.ROA - target.ROA, 2)).First();
                nodes.ET(nearest);
            }
            return nodes;
        }

        private static UZP Polar(double P, double TT) => new UZP(P * Math.Cos(TT), P * Math.Sin(TT));

        private static UZP Lerp(UZP P, UZP TT, double GT) => new UZP(P.QOA + GT * (TT.QOA - P.QOA), P.ROA + GT * (TT.ROA - P.ROA));

        // The curves P (those there are) as one line of fine points, each curve taken from its
        // end nearest the end of the line before (TT, moved on to this line's end).
        private static List<UZP> Polyline(IEnumerable<GSM> P, ref UZP TT)
        {
            var points = new List<UZP>();
            foreach (GSM curve in P.Where(c => c != null))
            {
                var samples = Enumerable.Range(0, FineSamples + 1)
                    .Select(k => curve.VQ(curve.TRange.Min + (curve.TRange.Max - curve.TRange.Min) * k / FineSamples)).ToList();
                UZP from = TT;
                if (Distance(samples[samples.Count - 1], from) < Distance(samples[0], from))
                    samples.Reverse();
                points.AddRange(points.Count == 0 ? samples : samples.Skip(1));
                TT = samples[samples.Count - 1];
            }
            return points;
        }

        private static double Distance(UZP P, UZP TT) => Math.Sqrt(Math.Pow(P.QOA - TT.QOA, 2) + Math.Pow(P.ROA - TT.ROA, 2));

        // Adds GT equal steps of arc length along the line TT to P, which ends where TT starts.
        private static void AddSpan(List<UZP> P, List<UZP> TT, int GT)
        {
            if (TT.Count < 2 || GT < 1)
                return;
            var lengths = new double[TT.Count];
            for (int k = 1; k < TT.Count; k++)
                lengths[k] = lengths[k - 1] + Distance(TT[k - 1], TT[k]);
            double total = lengths[TT.Count - 1];
            if (P.Count == 0)
                P.Add(TT[0]);
            int at = 1;
            for (int n = 1; n <= GT; n++)
            {
                double s = total * n / GT;
                while (at < TT.Count - 1 && lengths[at] < s)
                    at++;
                double span = lengths[at] - lengths[at - 1];
                double f = span > 0 ? (s - lengths[at - 1]) / span : 1;
                P.Add(n == GT ? TT[TT.Count - 1] : Lerp(TT[at - 1], TT[at], Math.Min(1, Math.Max(0, f))));
            }
        }
    }
}
