// Stand-in for Nevron.Chart.NPointSeries of the Nevron chart library: a point series with a fill style for each point.
using System.Collections.Generic;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public class NPointSeries : NSeries
    {
        public List<NFillStyle> FillStyles { get; } = new List<NFillStyle>();
    }
}
