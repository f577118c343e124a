// Stand-in for Nevron.GraphicsCore.NAdvancedGradientFillStyle of the Nevron chart library: a background colour with gradient points.
using System.Collections.Generic;
using System.Drawing;

namespace Nevron.GraphicsCore
{
    public class NAdvancedGradientFillStyle : NFillStyle
    {
        public Color BackgroundColor { get; set; }

        public List<NAdvancedGradientPoint> Points { get; } = new List<NAdvancedGradientPoint>();
    }
}
