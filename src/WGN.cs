using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A chart that a design space search strategy asks for: its name, the properties of its axes,
    /// whether it is a bar chart, and the properties of its bars.
    /// </summary>
    [Description("Scatter Or Bar Chart Information")]
    public class WGN
    {
        public WGN(string name, ATL axisX, ATL axisY, ATL axisZ, bool barChart = false)
        {
            Name = name;
            AxisPropertyX = axisX;
            AxisPropertyY = axisY;
            AxisPropertyZ = axisZ;
            IsBarChart = barChart;
        }

        public WGN(WGN source)
            : this(source.Name, source.AxisPropertyX, source.AxisPropertyY, source.AxisPropertyZ, source.IsBarChart)
        {
            Bars.AddRange(source.Bars);
        }

        public string Name { get; set; }

        public ATL AxisPropertyX { get; set; }

        public ATL AxisPropertyY { get; set; }

        public ATL AxisPropertyZ { get; set; }

        public bool IsBarChart { get; set; }

        public List<ATL> Bars { get; } = new List<ATL>();
    }
}
