// Stand-in for Nevron.GraphicsCore.NColorFillStyle of the Nevron chart library: a fill of one colour.
using System.Drawing;

namespace Nevron.GraphicsCore
{
    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
