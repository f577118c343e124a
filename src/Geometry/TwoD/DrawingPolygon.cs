using System.Collections.Generic;

namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// A closed polygon through the points, with a style that can fill it.
    /// </summary>
    public class DrawingPolygon : NBM
    {
        public DrawingPolygon(IEnumerable<UZP> points) : base(points)
        {
            CR();
            EU = new DrawingStyle();
        }

        public DrawingStyle Style => (DrawingStyle)EU;
    }
}
