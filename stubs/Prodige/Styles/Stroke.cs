// Stand-in for Prodige.Drawing.Styles.Stroke of the Prodige 2D drawing library: the colour and width of outlines.
using System.Drawing;

namespace Prodige.Drawing.Styles
{
    public class Stroke
    {
        public Stroke(Color color, float width = 1)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }

        public float Width { get; set; }
    }
}
