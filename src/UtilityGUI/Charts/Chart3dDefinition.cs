using System.Collections.Generic;

namespace CALLEMEX.UtilityGUI.Charts
{
    // What a 3D chart shows: its surfaces, points, planes, axes and settings.
    public class Chart3dDefinition
    {
        public Chart3dDefinition(string name)
        {
            Name = name;
            Header = name;
        }

        public string Name { get; }
        public string Header { get; set; }
        public ChartAxisDefinition XAxis { get; } = new ChartAxisDefinition("");
        public ChartAxisDefinition YAxis { get; } = new ChartAxisDefinition("");
        public ChartAxisDefinition ZAxis { get; } = new ChartAxisDefinition("");
        public ChartLegendDefinition ChartLegendDefinition { get; set; } = new ChartLegendDefinition();
        public IEnumerable<FYP> Data { get; set; } = new List<FYP>();
        public IEnumerable<PointForChart3dDefinition> Points { get; set; } = new List<PointForChart3dDefinition>();
        public IEnumerable<double> YPlanes { get; set; } = new List<double>();
        public bool RainbowColours { get; set; }
        public bool PlotContour { get; set; }
    }
}
