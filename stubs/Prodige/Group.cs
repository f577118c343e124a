// Stand-in for Prodige.Drawing.Group of the Prodige 2D drawing library: a composite placed at a location and scaled.
using System.Drawing;

namespace Prodige.Drawing
{
    public class Group : Composite
    {
        public PointF Location { get; set; }

        public Scaling Scaling { get; private set; } = new Scaling(1, 1);

        public void Scale(Scaling scaling)
        {
            Scaling = new Scaling(Scaling.X * scaling.X, Scaling.Y * scaling.Y);
        }
    }
}
