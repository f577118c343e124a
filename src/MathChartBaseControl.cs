/*
 * A user control that owns one MathChart for its lifetime and records header, legend and layout
 * choices as state set through its methods. Its header is separate from the chart's own Header,
 * and setting one does not change the other. Margins map to the control's Padding, and
 * ClearBackground makes the background transparent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALLEMEX
{
    // A control that shows a MathChart, with its header, legend and layout settings.
    public class MathChartBaseControl : UserControl
    {
        public MathChart Chart { get; } = new MathChart();
        public string ChartHeader { get; private set; }
        public bool ChartHeaderVisible { get; private set; }
        public string LegendHeader { get; private set; }
        public bool LegendHorizontal { get; private set; }
        public ChartTypes ChartType { get; private set; }
        /// <summary>
        /// Manual legend entries build up in call order, and no method here removes them.
        /// </summary>
        public List<(string Name, Color Colour, bool Visible, LegendMarkShape Shape, bool Filled)> ManualLegendItems { get; } =
            new List<(string, Color, bool, LegendMarkShape, bool)>();

        public void SetChartHeader(string header, bool visible)
        {
            ChartHeader = header;
            ChartHeaderVisible = visible;
        }

        public void SetLegendHeader(string header) => LegendHeader = header;

        /// <summary>
        /// Once the legend is set horizontal, no method here turns it back.
        /// </summary>
        public void SetLegendHorizontal() => LegendHorizontal = true;

        // Changes the chart type without raising the change events.
        public void SetChartTypeNoEvents(ChartTypes type) => ChartType = type;

        public void SetMargins(int left, int top, int right, int bottom) => Padding = new Padding(left, top, right, bottom);

        public void ClearBackground() => BackColor = Color.Transparent;

        public void AddManualLegendItem(string name, Color colour, bool visible, LegendMarkShape shape, bool filled) =>
            ManualLegendItems.Add((name, colour, visible, shape, filled));
    }
}
