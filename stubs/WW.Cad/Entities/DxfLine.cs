// Stand-in for WW.Cad.Model.Entities.DxfLine of the WW.Cad DXF library: a straight line (DXF LINE).
using System.IO;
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

        internal override void Write(TextWriter writer)
        {
            Pair(writer, 0, "LINE");
            Pair(writer, 8, Layer);
            Pair(writer, 10, Start.X);
            Pair(writer, 20, Start.Y);
            Pair(writer, 30, 0.0);
            Pair(writer, 11, End.X);
            Pair(writer, 21, End.Y);
            Pair(writer, 31, 0.0);
        }
    }
}
