/*
 * Records how a chart is set up and what is plotted on it. The setup calls only set flags, header
 * text and per-axis settings, and the plot calls only append entries to the line, surface and
 * definition lists. Settings for an axis are created on first use and then shared by every later
 * call for that axis, so setters on one axis combine. Refresh only raises Refreshed. Clear empties
 * the lists and the base Series but leaves axis settings, flags and control features in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using CALLEMEX.MathUtility;
using CALLEMEX.UtilityGUI.Charts;
using Nevron.Chart;

namespace CALLEMEX
{
    // A chart as it is set up and plotted: the settings of its axes, its projection and header,
    // and the lines, contour surfaces and chart definitions plotted on it.
    public class MathChart : NChart
    {
        /// <summary>
        /// Holds one AxisSettings per axis, created by Axis on first request and never removed, not
        /// even by Clear.
        /// </summary>
        private readonly Dictionary<CALLEMEXAxis, AxisSettings> axes = new Dictionary<CALLEMEXAxis, AxisSettings>();

        public event EventHandler Refreshed;

        public bool Is3D { get; private set; }

        /// <summary>
        /// False until SetProjection3DTilted is called, and SetProjection3DTop sets it back.
        /// Neither call touches Is3D.
        /// </summary>
        public bool Is3DTilted { get; private set; }

        public bool IsJAxisFlat90Left { get; private set; }

        /// <summary>
        /// Set by SetupDoubleXAxisMirrored and never cleared, so hiding AxisMax later leaves this
        /// flag true.
        /// </summary>
        public bool HasMirroredDoubleXAxis { get; private set; }

        public bool ShowsOnlyFirstQuadrant { get; private set; }

        public string Header { get; private set; }

        public bool HeaderVisible { get; private set; }

        public List<PlottedLine> Lines { get; } = new List<PlottedLine>();

        public List<PlottedSurface> Surfaces { get; } = new List<PlottedSurface>();

        public List<ChartNDDefinition> Definitions { get; } = new List<ChartNDDefinition>();

        public ControlFeatures Control { get; } = new ControlFeatures();

        public AxisSettings Axis(CALLEMEXAxis axis)
        {
            // Because the settings are looked up first and only inserted when missing, each axis
            // gets a single shared instance. SetAxisTitle and then SetAxisColour on Bottom both
            // change the same object.
            if (!axes.TryGetValue(axis, out AxisSettings settings))
                axes[axis] = settings = new AxisSettings();
            return settings;
        }

        public void SetUp2DChart(bool firstQuadrantOnly)
        {
            // Only the dimension and the quadrant flag change. Tilt, axes and plotted items stay
            // as they were.
            Is3D = false;
            ShowsOnlyFirstQuadrant = firstQuadrantOnly;
        }

        public void SetUp3DChart(bool firstQuadrantOnly)
        {
            Is3D = true;
            ShowsOnlyFirstQuadrant = firstQuadrantOnly;
        }

        // A second x axis for values plotted against the other side, mirroring the first.
        public void SetupDoubleXAxisMirrored()
        {
            HasMirroredDoubleXAxis = true;
            Axis(CALLEMEXAxis.AxisMax).Visible = true;
        }

        public void SetProjection3DTop() => Is3DTilted = false;

        public void SetProjection3DTilted() => Is3DTilted = true;

        public void SetJAxisFlat90Left() => IsJAxisFlat90Left = true;

        public void SetChartHeader(string header, bool visible)
        {
            Header = header;
            HeaderVisible = visible;
        }

        public void SetAxisTitle(CALLEMEXAxis axis, string title) => Axis(axis).Title = title;

        public void SetAxisMeasuredTitle(CALLEMEXAxis axis, string title, GFV unit)
        {
            // The title and the unit are set on the same shared settings, and a null unit is
            // stored as given.
            Axis(axis).Title = title;
            Axis(axis).Unit = unit;
        }

        public void SetAxisMeasuredTitlesXY(string xTitle, GFV xUnit, string yTitle, GFV yUnit)
        {
            // Both axes go through SetAxisMeasuredTitle, so their existing colour, tick and
            // visibility settings stay.
            SetAxisMeasuredTitle(CALLEMEXAxis.XAxis, xTitle, xUnit);
            SetAxisMeasuredTitle(CALLEMEXAxis.YAxis, yTitle, yUnit);
        }

        // The titles of the two plane axes (I along the bottom, J to the left) and of the result.
        public void SetAxisMeasuredTitlesIJResult(string iTitle, GFV iUnit, string jTitle, GFV jUnit, string resultTitle, GFV resultUnit)
        {
            SetAxisMeasuredTitle(CALLEMEXAxis.Bottom, iTitle, iUnit);
            SetAxisMeasuredTitle(CALLEMEXAxis.Left, jTitle, jUnit);
            // The result values are titled on the Right axis.
            SetAxisMeasuredTitle(CALLEMEXAxis.Right, resultTitle, resultUnit);
        }

        public void SetAxisColour(CALLEMEXAxis axis, Color colour) => Axis(axis).Colour = colour;

        public void SetAxisMaxTickCount(CALLEMEXAxis axis, int count) => Axis(axis).MaxTickCount = count;

        public void SetAxisRound(CALLEMEXAxis axis, bool round) => Axis(axis).Round = round;

        public void SetAxisRulerInverted(CALLEMEXAxis axis, bool inverted) => Axis(axis).Inverted = inverted;

        public void HideAxis(CALLEMEXAxis axis) => Axis(axis).Visible = false;

        public void ShowAxis(CALLEMEXAxis axis) => Axis(axis).Visible = true;

        // A linear scale that fits the plotted values again.
        public void ResetAxisScaleLinear(CALLEMEXAxis axis)
        {
            // Clearing the stored Range as well as the log flag means no earlier fixed limits
            // survive the reset.
            Axis(axis).Logarithmic = false;
            Axis(axis).Range = null;
        }

        // Removes what is plotted; with everything, the header too.
        public void Clear(bool everything = false)
        {
            Lines.Clear();
            Surfaces.Clear();
            Definitions.Clear();
            // Series belongs to the base chart, so anything added through the base is removed
            // along with the recorded lists.
            Series.Clear();
            // Axis settings, 3D and projection flags and control features are not reset, even with
            // everything.
            if (everything)
            {
                Header = null;
                HeaderVisible = false;
            }
        }

        /// <summary>
        /// Only appends a record to Lines. The colour, width and other values are stored exactly as
        /// passed.
        /// </summary>
        public void PlotLine(CEN points, string name, Color colour, int width, bool dashed, bool showInLegend,
            bool showMarkers = false, CALLEMEXAxis axis = CALLEMEXAxis.AxisMin) =>
            Lines.Add(new PlottedLine(points, name, colour, width, dashed, showInLegend, showMarkers, axis));

        // A line against a horizontal and a vertical axis, its points marked with a shape (no
        // markers for none).
        public void PlotLine(CEN points, string name, Color colour, int width, bool dashed, bool showInLegend,
            bool showMarkers, CALLEMEXAxis horizontalAxis, CALLEMEXAxis verticalAxis, CALLEMEXChartPointShape pointShape) =>
            PlotLine(points, name, colour, width, dashed, showInLegend, showMarkers && pointShape != CALLEMEXChartPointShape.None, verticalAxis);

        // A surface drawn flat with contour colours over the given range of values, or over the
        // range of the surface's values when none is given.
        public void PlotMeshContourFlat(YOM surface, ReadOnlyCollection<Color> colours, DoubleRange range = null, bool showLegend = false) =>
            Surfaces.Add(new PlottedSurface(surface, colours, range ?? surface.NCIT, showLegend));

        /// <summary>
        /// Each definition is appended, and its header replaces the chart header, so the last
        /// definition populated wins. Populating "A" and then "" leaves Header "" and HeaderVisible
        /// false.
        /// </summary>
        public void PopulateChart(ChartNDDefinition definition)
        {
            Definitions.Add(definition);
            Header = definition.Header;
            HeaderVisible = !string.IsNullOrEmpty(definition.Header);
        }

        /// <summary>
        /// Raises Refreshed synchronously on the calling thread, and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void Refresh() => Refreshed?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Defaults: black, rounded, visible and linear, with no title, unit or range and
        /// MaxTickCount 0. A null Range is what ResetAxisScaleLinear restores.
        /// </summary>
        public sealed class AxisSettings
        {
            public string Title { get; set; }
            public GFV Unit { get; set; }
            public Color Colour { get; set; } = Color.Black;
            public int MaxTickCount { get; set; }
            public bool Round { get; set; } = true;
            public bool Inverted { get; set; }
            public bool Visible { get; set; } = true;
            public bool Logarithmic { get; set; }
            public DoubleRange Range { get; set; }
        }

        /// <summary>
        /// One record per PlotLine call. ShowMarkers is already false when the point shape was
        /// None.
        /// </summary>
        public sealed class PlottedLine
        {
            public PlottedLine(CEN points, string name, Color colour, int width, bool dashed, bool showInLegend, bool showMarkers, CALLEMEXAxis axis)
            {
                Points = points;
                Name = name;
                Colour = colour;
                Width = width;
                Dashed = dashed;
                ShowInLegend = showInLegend;
                ShowMarkers = showMarkers;
                Axis = axis;
            }

            public CEN Points { get; }
            public string Name { get; }
            public Color Colour { get; }
            public int Width { get; }
            public bool Dashed { get; }
            public bool ShowInLegend { get; }
            public bool ShowMarkers { get; }
            public CALLEMEXAxis Axis { get; }
        }

        /// <summary>
        /// One record per contour surface. Range is already resolved, either to the given range or
        /// to the surface's NCIT.
        /// </summary>
        public sealed class PlottedSurface
        {
            public PlottedSurface(YOM surface, ReadOnlyCollection<Color> colours, DoubleRange range, bool showLegend)
            {
                Surface = surface;
                Colours = colours;
                Range = range;
                ShowLegend = showLegend;
            }

            public YOM Surface { get; }
            public ReadOnlyCollection<Color> Colours { get; }
            public DoubleRange Range { get; }
            public bool ShowLegend { get; }
        }

        // What the control showing the chart offers besides the chart itself.
        public sealed class ControlFeatures
        {
            /// <summary>
            /// Each flag starts false and is only ever turned on by its method below.
            /// </summary>
            public bool HasZoomAndPerspectiveControls { get; private set; }
            public bool HasLegendFor2DCharts { get; private set; }
            public bool HasSharedChartSettingsContextMenu { get; private set; }

            public void Create3DZoomAndPerspectiveControls() => HasZoomAndPerspectiveControls = true;

            public void SetLegendFor2DCharts() => HasLegendFor2DCharts = true;

            public void AddSpecifySharedChartSettingsContextMenu() => HasSharedChartSettingsContextMenu = true;
        }
    }
}
