using System.Drawing;
using System.Drawing.Drawing2D;

namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// A pen (PYM): its colour, width and dash style.
    /// </summary>
    public class DrawingPen : PYM
    {
        public DrawingPen(Color colour, double width) : base(colour, width)
        {
        }

        public DashStyle PenStyle
        {
            get => CT;
            set => CT = value;
        }
    }
}
