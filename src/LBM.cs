using System.Drawing;

namespace CALLEMEX
{
    // A fill of one colour at an opacity from 0 to 1.
    public class LBM : DYM
    {
        public LBM(Color colour, double opacity)
        {
            Colour = colour;
            Opacity = opacity;
        }

        public Color Colour { get; }

        public double Opacity { get; }
    }
}
