// Stand-in for WW.Cad.Model.Entities.DxfLwPolyline of the WW.Cad DXF library: a 2D polyline.
using System.Collections.Generic;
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
    }
}
