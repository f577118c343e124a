/*
 * Adds to the common chart definition a Z axis with an empty title and settable sequences of FYP
 * data, points and Y-plane values, each starting empty, plus switches for rainbow colours and
 * contour plotting.
 */
using System.Collections.Generic;

namespace CALLEMEX.UtilityGUI.Charts
{
    // What a 3D chart shows: its surfaces, points, planes, axes and settings.
    public class Chart3dDefinition : ChartNDDefinition
    {
        public Chart3dDefinition(string name) : base(name)
        {
        }

        public ChartAxisDefinition ZAxis { get; } = new ChartAxisDefinition("");
        public IEnumerable<FYP> Data { get; set; } = new List<FYP>();
        public IEnumerable<PointForChart3dDefinition> Points { get; set; } = new List<PointForChart3dDefinition>();
        public IEnumerable<double> YPlanes { get; set; } = new List<double>();
        public bool RainbowColours { get; set; }
        public bool PlotContour { get; set; }
    }
}
