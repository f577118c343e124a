// Stand-in for WW.Cad.Model.Entities.DxfLwPolyline of the WW.Cad DXF library: a 2D polyline (DXF LWPOLYLINE).
using System.Collections.Generic;
using System.IO;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    public class DxfLwPolyline : DxfEntity
    {
        public DxfLwPolyline(IEnumerable<Point2D> vertices)
        {
            Vertices.AddRange(vertices);
        }

        public List<Point2D> Vertices { get; } = new List<Point2D>();

        public bool Closed { get; set; }

        internal override void Write(TextWriter writer)
        {
            Pair(writer, 0, "LWPOLYLINE");
            Pair(writer, 8, Layer);
            Pair(writer, 90, Vertices.Count);
            Pair(writer, 70, Closed ? 1 : 0);
            foreach (Point2D vertex in Vertices)
            {
                Pair(writer, 10, vertex.X);
                Pair(writer, 20, vertex.Y);
            }
        }
    }
}
