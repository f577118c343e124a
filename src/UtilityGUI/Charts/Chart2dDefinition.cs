/*
 * Collects what a 2D chart shows before it is drawn: named point series, per-bar tooltips, extra
 * axes, constant lines, free texts, annotations, colours, line patterns and display switches.
 * Series and tooltips sit in separate dictionaries keyed by series name, so adding under a name
 * already used replaces the earlier data, and reading an unknown name throws KeyNotFoundException.
 * Lines, texts and annotations are appended to public tuple lists in call order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Nevron;
using Nevron.GraphicsCore;

namespace CALLEMEX.UtilityGUI.Charts
{
    // What a 2D chart shows: its series, axes, lines, texts and settings.
    public class Chart2dDefinition : ChartNDDefinition
    {
        private readonly Dictionary<string, List<UZP>> series = new Dictionary<string, List<UZP>>();
        private readonly Dictionary<string, List<string>> barTooltips = new Dictionary<string, List<string>>();

        public Chart2dDefinition(string name) : base(name)
        {
        }

        public List<(ChartAxisDefinition Axis, string Title, bool Primary)> AxisDefinitions { get; } = new List<(ChartAxisDefinition, string, bool)>();
        public List<(CALLEMEXAxis Axis, double Value, Color Colour, double From, double To, LinePattern Pattern, double Width, string Label, double LabelOffset, double LabelSize)> ConstLines { get; } =
            new List<(CALLEMEXAxis, double, Color, double, double, LinePattern, double, string, double, double)>();
        public List<(string Text, double X, double Y, HorzAlign Alignment, double Size)> Texts { get; } = new List<(string, double, double, HorzAlign, double)>();
        public List<(CALLEMEXAxis Axis, UZP Start, UZP End, double Space, string Label, bool Arrowed, double Position, double TextOffset, double Size)> Annotations { get; } =
            new List<(CALLEMEXAxis, UZP, UZP, double, string, bool, double, double, double)>();
        /// <summary>
        /// Settable, so a caller may replace the list wholesale as well as add to it.
        /// </summary>
        public List<Color> Colours { get; set; } = new List<Color>();
        public List<LinePattern> LinePatterns { get; set; } = new List<LinePattern>();
        public bool FillWidth { get; set; }
        public bool DrawAsBarChart { get; set; }
        public bool ShowLegend { get; set; }
        public bool HideChartWalls { get; set; }
        public bool SpecifySharedChartSettings { get; set; }
        public string SharedAxisGroup { get; set; }
        public bool SetLineChartXYSwitch { get; set; }

        public IEnumerable<string> SeriesNames => series.Keys;

        // The points of the series of that name (the start reaches them by this name).
        [WUL]
        public IEnumerable<UZP> SeriesDataFor(string name) => series[name];

        /// <summary>
        /// Tooltips are stored apart from the series, so a series may have none, and asking for
        /// them then throws.
        /// </summary>
        public IEnumerable<string> TooltipsFor(string name) => barTooltips[name];

        /// <summary>
        /// The data is copied into a new list, so later changes to the source sequence do not show.
        /// </summary>
        public void AddSeriesData(string name, IEnumerable<UZP> data) => series[name] = new List<UZP>(data);

        /// <summary>
        /// Each Point2D is cast to UZP, then stored as with the UZP overload.
        /// </summary>
        public void AddSeriesData(string name, IEnumerable<Point2D> data) => AddSeriesData(name, data.Select(p => (UZP)p));

        /// <summary>
        /// A null Name is stored under the empty name, so unnamed series overwrite one another.
        /// </summary>
        public void AddSeriesData(CEN data) => AddSeriesData(data.Name ?? "", data);

        public void SetPerBarTooltipsForSeries(string name, IEnumerable<string> tooltips) => barTooltips[name] = new List<string>(tooltips);

        public void AddAxisDefinition(ChartAxisDefinition axis, string title, bool primary) => AxisDefinitions.Add((axis, title, primary));

        /// <summary>
        /// Bounds are negative and positive infinity, with no label.
        /// </summary>
        public void AddConstLine(CALLEMEXAxis axis, double value, Color colour, LinePattern pattern, double width = 1.0) =>
            AddConstLine(axis, value, colour, double.NegativeInfinity, double.PositiveInfinity, pattern, width);

        /// <summary>
        /// Unlabelled: the label is null and its offset and size are 0.
        /// </summary>
        public void AddConstLine(CALLEMEXAxis axis, double value, Color colour, double from, double to, LinePattern pattern, double width) =>
            ConstLines.Add((axis, value, colour, from, to, pattern, width, null, 0.0, 0.0));

        // A line with a label placed the offset beyond its end.
        public void AddConstLine(CALLEMEXAxis axis, double value, Color colour, double from, double to, string label, double labelOffset,
            double width, LinePattern pattern, double labelSize) =>
            ConstLines.Add((axis, value, colour, from, to, pattern, width, label, labelOffset, labelSize));

        public void AddText(string text, double x, double y, HorzAlign alignment, double size) => Texts.Add((text, x, y, alignment, size));

        public void AddArrowedAndLabelledAnnotations(CALLEMEXAxis axis, UZP start, UZP end, double space, string label, bool arrowed, double position, double textOffset, double size) =>
            Annotations.Add((axis, start, end, space, label, arrowed, position, textOffset, size));
    }
}
