using System.Collections.Generic;
using System.Drawing;
using Nevron.GraphicsCore;

namespace CALLEMEX
{
    /// <summary>
    /// What the bar and line chart of the design space search shows: for each bar its largest and
    /// smallest value and its title, the shading of its bins, the colour key by number of
    /// candidates and the legend.
    /// </summary>
    public sealed class DVV
    {
        public DVV(List<double> maximums, List<double> minimums, List<string> titles, List<List<NAdvancedGradientFillStyle>> shading, Dictionary<int, Color> colourKey, List<string> legend)
        {
            Maximums = maximums;
            Minimums = minimums;
            Titles = titles;
            Shading = shading;
            ColourKey = colourKey;
            Legend = legend;
        }

        public List<double> Maximums { get; }

        public List<double> Minimums { get; }

        public List<string> Titles { get; }

        // One fill per bin of each bar.
        public List<List<NAdvancedGradientFillStyle>> Shading { get; }

        // The colour for a number of candidates in a bin.
        public Dictionary<int, Color> ColourKey { get; }

        public List<string> Legend { get; }
    }
}
