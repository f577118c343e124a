// Stand-in for Nevron.GraphicsCore.NAdvancedGradientPoint of the Nevron chart library: a colour spot of an advanced gradient.
using System.Drawing;

namespace Nevron.GraphicsCore
{
    public class NAdvancedGradientPoint
    {
        public NAdvancedGradientPoint(Color color, float x, float y, float angle, float intensity, AGPointShape shape)
        {
            Color = color;
            X = x;
            Y = y;
            Angle = angle;
            Intensity = intensity;
            Shape = shape;
        }

        public Color Color { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Angle { get; set; }

        public float Intensity { get; set; }

        public AGPointShape Shape { get; set; }
    }
}
