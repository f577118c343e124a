/*
 * One chart axis's settings. A new axis is black, aligned First, not inverted and not hidden, with
 * grid lines shown. It allows a range to be specified but does not specify one, and its start and
 * end values are both 0 until set.
 */
using System.Drawing;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX.UtilityGUI.Charts
{
    // One axis of a chart: its title, unit, range, alignment, colour and visibility.
    public class ChartAxisDefinition
    {
        public ChartAxisDefinition(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public MeasurementType Measurement { get; set; }
        public ChartAxisAlignment AxisAlignment { get; set; }
        public bool DoesAxisNeedToBeInverted { get; set; }
        public Color Colour { get; set; } = Color.Black;
        public bool AllowSpecifyingRange { get; set; } = true;
        public bool SpecifyRange { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public bool Hide { get; set; }
        public bool HideGridLines { get; set; }
    }
}
