using System.Linq;

namespace CALLEMEX
{
    // Interpolation through a grid of points: the surface through all of them (SBTT), and the
    // curve along one edge of the grid (JVIT).
    public class CDE : FDE
    {
        private readonly QZP[,] points;
        private readonly int uDegree, vDegree;
        private readonly NurbsInterpolatorParameterMethod method;

        public CDE(QZP[,] P, NurbsInterpolatorParameterMethod GT = NurbsInterpolatorParameterMethod.ChordLength) : this(P, 3, 3, GT) { }

        public CDE(QZP[,] P, int TT, int AT, NurbsInterpolatorParameterMethod GT)
        {
            points = P;
            uDegree = TT;
            vDegree = AT;
            method = GT;
        }

        public GDE SBTT => new GDE(points);

        // The curve through the last (atEnd) or first row of the grid, or, when alongColumns,
        // through its last or first column.
        public KDE JVIT(bool alongColumns, bool atEnd)
        {
            int rows = points.GetLength(0), columns = points.GetLength(1);
            if (alongColumns)
                return new KDE(Enumerable.Range(0, rows).Select(row => points[row, atEnd ? columns - 1 : 0]), uDegree, method);
            return new KDE(Enumerable.Range(0, columns).Select(column => points[atEnd ? rows - 1 : 0, column]), vDegree, method);
        }
    }
}
