// Stand-in for WW.Cad.Model.Entities.DxfLine of the WW.Cad DXF library: a straight line.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    public class DxfLine : DxfEntity
    {
        public DxfLine(Point2D start, Point2D end)
        {
            Start = start;
            End = end;
        }

        public Point2D Start { get; set; }

        public Point2D End { get; set; }
    }
}
