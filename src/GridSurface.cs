using System.Drawing;

namespace CALLEMEX
{
    /// <summary>
    /// A surface through a grid of points, optionally closed in either grid direction.
    /// </summary>
    public sealed class GridSurface : IGeometricModel
    {
        public GridSurface(QZP[,] points, bool closedAlongRows, bool closedAlongColumns)
        {
            Points = points;
            ClosedAlongRows = closedAlongRows;
            ClosedAlongColumns = closedAlongColumns;
        }

        public QZP[,] Points { get; }

        public bool ClosedAlongRows { get; }

        public bool ClosedAlongColumns { get; }

        public Color LineColor { get; set; }
    }
}
