using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // How far a drawing reaches: VK is its top, the greatest height of its points (0 when it has none).
    public sealed class DrawingExtent
    {
        public DrawingExtent(IEnumerable<UZP> points)
        {
            VK = points.Select(p => p.ROA).DefaultIfEmpty(0.0).Max();
        }

        public double VK { get; }
    }
}
