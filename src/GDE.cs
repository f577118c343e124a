using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A surface through a grid of points: cubic interpolation along each row, then across the
    // rows, on parameters u (first index) and v (second index) in [0, 1].
    public sealed class GDE
    {
        private readonly List<KDE> rows;

        public GDE(QZP[,] P)
        {
            rows = new List<KDE>();
            for (int i = 0; i < P.GetLength(0); i++)
                rows.Add(new KDE(Enumerable.Range(0, P.GetLength(1)).Select(j => P[i, j]), 3));
        }

        public double LPIT => 0.0;

        public double WPIT => 1.0;

        public double YPIT => 0.0;

        public double BPIT => 1.0;

        public QZP LQ(double P, double TT)
        {
            if (rows.Count == 1) return rows[0].LQ(TT);
            return new KDE(rows.Select(row => row.LQ(TT)), 3).LQ(P);
        }
    }
}
