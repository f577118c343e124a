// Stand-in for Nevron.Chart.NChart of the Nevron chart library: a chart that holds its series.
using System.Collections.Generic;

namespace Nevron.Chart
{
    public class NChart
    {
        public List<NSeries> Series { get; } = new List<NSeries>();
    }
}
