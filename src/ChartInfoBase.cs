using Nevron.Chart;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Charts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using CustomChartType = CALLEMEX.Utility.ReportingPropertyFramework.CustomChartType;

namespace CALLEMEX
{
    /// <summary>
    /// The information used to generate a chart containing candidate designs.
    /// There can be multiple information objects per optimiser,
    ///  allowing the user to show different possible combinations of charts.
    /// </summary>
    [ReportableType(typeof(ChartInfoBase<ChartDesign, ChartDesignVisualiser>))]
    [System.ComponentModel.Description("Chart Info Base")]
    public abstract partial class ChartInfoBase<OT, VT> : ReportableNameableObject, IChartInfo, IDisposable
        where OT : BaseOptimiser
        where VT : OptimisationResultsVisualiser<OT, VT>
    {
        /// <summary>
        /// Translate a property for use with this chart.
        /// </summary>
        /// <param name="prop">The property to translate.</param>
        /// <returns>The translated property.</returns>
        public abstract PropertyPath TranslateProperty(PropertyPath prop);

        /// <summary>
        /// Create the property panel used to find default chart properties.
        /// </summary>
        /// <returns>The property panel.</returns>
        protected abstract BasePropertyPanel<ChartDesign> CreateDefaultPropertyPanel();

        /// <summary>
        /// Pick fallback properties when the search strategy gives none to plot.
        /// </summary>
        protected abstract void InitialiseRandomPropertyAsFallback();

        private readonly List<ChartBarInfo<OT, VT>> barInfoList = new List<ChartBarInfo<OT, VT>>();

        private readonly bool createdFromInfo;

        protected ChartInfoBase(OptimiserBase<OT, VT> optimiser)
        {
            this.Optimiser = optimiser;
            InitialiseAndReturnAllPropertiesValues();
            InitialiseBarList();
            UpdateLineGraphForBarChart();
            InitialiseInputSliders();
        }

        protected ChartInfoBase(ScatterOrBarChartInfo info, OptimiserBase<OT, VT> optimiser)
        {
            this.Optimiser = optimiser;
            name = info.Name;

            AxisPropertyX = InitialiseAndReturnProperty(info.AxisPropertyX);
            // When X and Y name the same property, Y takes the second leaf so the two axes show
            // different data rather than the same column twice.
            var axisPropertyYIndex = info.AxisPropertyX == info.AxisPropertyY ? 1 : 0;
            AxisPropertyY = InitialiseAndReturnProperty(info.AxisPropertyY, axisPropertyYIndex);

            // Z skips one leaf for each earlier axis that shares its property, so three axes on
            // one property use leaves 0, 1 and 2.
            var axisPropertyZIndex = 0;
            if (info.AxisPropertyX == info.AxisPropertyZ)
                axisPropertyZIndex++;
            if (info.AxisPropertyY == info.AxisPropertyZ)
                axisPropertyZIndex++;

            AxisPropertyZ = InitialiseAndReturnProperty(info.AxisPropertyZ, axisPropertyZIndex);
            chartType = info.ChartType;
            // Bars are restored only for a bar chart; a scatter chart restored from info starts
            // with no bars.
            if (chartType == ScatterOrBarChartInfo.ScatterOrBarChart.BarChart)
                barInfoList.AddRange(ConvertObjectsToBar(info.Bars));
            // Runs after the bars are restored, because the line graph is built from the current
            // bar list.
            UpdateLineGraphForBarChart();
            InitialiseInputSliders();
            // Set last so the chart type is reported read-only only for charts restored from saved
            // info.
            createdFromInfo = true;
        }

        /// <summary>
        /// Resolves a property against the original design and returns its leaf at the given index.
        /// If the index is past the end, the last leaf is used; if there are no leaves, the default
        /// bar property from the default panel is used.
        /// </summary>
        public PropertyPath InitialiseAndReturnProperty(PropertyPath prop, int index = 0)
        {
            PropertyPath allCandidateProp = prop.ForObject(this.Optimiser.OriginalDesign.Design, true);
            var allProps = allCandidateProp.GetLeafPaths(false).ToList();
            // With index 2 and only two leaves, this gives null and the last leaf is used below.
            var found = allProps.ElementAtOrDefault(index);
            if (found == null)
            {
                found = allProps.LastOrDefault();
            }

            if (found == null)
            {
                // never found any property matching property search?
                // Going to pick the first available quantity to display on the chart axis
                var obj = new BasePropertyPanel<OT>(Optimiser.OriginalDesign.Design, null, null);
                var defaultPanel = CreateDefaultPropertyPanel();
                // First() throws if the default bar property has no leaf paths, so this fallback
                // needs at least one.
                found = new IndexPropertyPath(Optimiser.OriginalDesign.Design, ((PropertyPath)defaultPanel.GetProperty<double>(x => x.DefaultBarValue)).Indices, null, null, false).GetLeafPaths(false).First();
            }

            return found;
        }

        /// <summary>
        /// Object to IEnumerable bar info.
        /// </summary>
        /// <param name="bars">The bar definitions.</param>
        /// <returns>The chart bar information.</returns>
        private IEnumerable<ChartBarInfo<OT, VT>> ConvertObjectsToBar(IEnumerable<ChartBarDefinition> bars)
        {
            foreach (ChartBarDefinition bar in bars)
            {
                PropertyPath found = InitialiseAndReturnProperty(bar.Property, 0);
                // Definitions whose property has no data are dropped, so the restored bar count
                // can be lower than the saved count.
                if (found.AnyDataInArray)
                {
                    yield return new ChartBarInfo<OT, VT>(found, this);
                }
            }
        }

        private ScatterOrBarChartInfo.ScatterOrBarChart chartType;

        /// <summary>
        /// Get or set the chart type.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Select Chart Type")]
        public ScatterOrBarChartInfo.ScatterOrBarChart ChartType
        {
            get { return chartType; }
            set
            {
                chartType = value;
                // Raised so the views listed by invalidReportableProperties, which depend on the
                // chart type, are recomputed.
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Get the chart type.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Chart Type")]
        public CustomChartType CustomChartType
        {
            get
            {
                switch (chartType)
                {
                    case ScatterOrBarChartInfo.ScatterOrBarChart.ScatterChart: return CustomChartType.RaceTrack;
                    case ScatterOrBarChartInfo.ScatterOrBarChart.BarChart: return CustomChartType.BarChart;
                    // Any type other than the bar chart is shown as the scatter chart.
                    default: return CustomChartType.RaceTrack;
                }
            }
        }

        /// <summary>
        /// Get the optimiser.
        /// </summary>
        [ExpandablePropertyAttribute("Optimiser")]
        public OptimiserBase<OT, VT> Optimiser { get; }

        private PropertyPath axisPropertyX;

        /// <summary>
        /// Get or set the x-axis property.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("X-Axis Property")]
        public PropertyPath AxisPropertyX
        {
            get { return axisPropertyX; }
            set { axisPropertyX = value; }
        }

        private PropertyPath axisPropertyY;

        /// <summary>
        /// Get or set the y-axis property.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Y-Axis Property")]
        public PropertyPath AxisPropertyY
        {
            get { return this.axisPropertyY; }
            set { this.axisPropertyY = value; }
        }

        private PropertyPath axisPropertyZ;

        /// <summary>
        /// Get or set the z-axis property.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Z-Axis Property")]
        public PropertyPath AxisPropertyZ
        {
            get { return axisPropertyZ; }
            set { axisPropertyZ = value; }
        }

        /// <summary>
        /// First chart property info.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("X-Axis Chart Property", Shorthand = "X-Axis Property")]
        public PropertyPath ChartPropertyX
        {
            // A new filtered path is built on every read, so callers should not rely on getting
            // the same instance twice.
            get { return InitialiseProperty(AxisPropertyX); }
        }

        /// <summary>
        /// Second chart property info.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Y-Axis Chart Property", Shorthand = "Y-Axis Property")]
        public PropertyPath ChartPropertyY
        {
            get { return InitialiseProperty(AxisPropertyY); }
        }

        /// <summary>
        /// Third chart property info.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Z-Axis Chart Property", Shorthand = "Z-Axis Property")]
        public PropertyPath ChartPropertyZ
        {
            get { return InitialiseProperty(AxisPropertyZ); }
        }

        /// <summary>
        /// Initialise a property with the filtered data.
        /// </summary>
        /// <param name="prop">The property to initialise.</param>
        /// <returns>The property containing the filtered data.</returns>
        public PropertyPath InitialiseProperty(PropertyPath prop)
        {
            return InitialiseProperty(prop, false);
        }

        /// <summary>
        /// Initialise all candidate design properties.
        /// </summary>
        /// <param name="prop">The property to initialise and return filtered data from.</param>
        /// <returns>The property containing the filtered data.</returns>
        public PropertyPath InitialiseAllCandidateProperty(PropertyPath prop)
        {
            return InitialiseProperty(prop, true);
        }

        /// <summary>
        /// Initialise a property with the filtered data.
        /// </summary>
        /// <param name="prop">The property to initialise.</param>
        /// <param name="addToAllIndices">Whether to include the original design in the indices.</param>
        /// <returns>The property containing the filtered data.</returns>
        private PropertyPath InitialiseProperty(PropertyPath prop, bool addToAllIndices)
        {
            // A missing axis stays null instead of throwing; the axis getters depend on this.
            if (prop == null)
            {
                return null;
            }

            string allCandidateDesigns = addToAllIndices ? "All Candidate Designs Including Original Design:" : "All Candidate Designs To Display:";
            List<string> indices = new List<string>() { allCandidateDesigns, IndexedProperty.CombineString, "Candidate" };
            indices.AddRange(prop.Indices);
            // Compound list paths keep their converter and are rebuilt without the filter or
            // options, unlike plain paths, which carry over a copy of the filter.
            PropertyPath newProp = prop.IsCompoundList ?
                new CompoundListPropertyPath(((CompoundListPropertyPath)(object)prop).Converter, new IndexPropertyPath(this.Optimiser, CollectionUtility.Enumerate<string>(indices).ToList(), null, null, false)) :
                (PropertyPath)new IndexPropertyPath(this.Optimiser, indices, new PropertyFilter(prop.Filter), new PropertyOptions(), false);
            InitialisePropertyAutomatically(newProp);
            return newProp;
        }

        /// <summary>
        /// Initialise the data to display on the chart.
        /// </summary>
        public void InitialiseAndReturnAllPropertiesValues()
        {
            // Three search variables are needed, one for each of the X, Y and Z axes. With fewer,
            // or with no strategy, fallback properties are used.
            if (Optimiser.DesignSpaceSearchStrategy == null || Optimiser.DesignSpaceSearchStrategy.PropertiesList.Count < 3)
            {
                InitialiseRandomPropertyAsFallback();

                var defaultPanel = CreateDefaultPropertyPanel();
                Optimiser.CentralTendencyOfAllCandidates = new IndexPropertyPath(Optimiser.OriginalDesign.Design, ((PropertyPath)defaultPanel.GetProperty<double>(x => x.DefaultAxisValue)).Indices, null, null, false).GetLeafPaths(false).First();
            }
            else
            {
                // The central tendency uses the same first search variable as the X axis.
                Optimiser.CentralTendencyOfAllCandidates = InitialiseAndReturnProperty(((SearchVariable)Optimiser.DesignSpaceSearchStrategy.PropertiesList[0]).ChartName);
                AxisPropertyX = InitialiseAndReturnProperty(((SearchVariable)Optimiser.DesignSpaceSearchStrategy.PropertiesList[0]).ChartName);
                AxisPropertyY = InitialiseAndReturnProperty(((SearchVariable)Optimiser.DesignSpaceSearchStrategy.PropertiesList[1]).ChartName);
                AxisPropertyZ = InitialiseAndReturnProperty(((SearchVariable)Optimiser.DesignSpaceSearchStrategy.PropertiesList[2]).ChartName);

                // If any one axis has no data, all three are replaced by the fallback, not only
                // the empty one.
                if (!(AxisPropertyX.AnyDataInArray) || !(AxisPropertyY.AnyDataInArray) || !(AxisPropertyZ.AnyDataInArray))
                {
                    // At least one of the supplied properties does not have any data for plotting...
                    InitialiseRandomPropertyAsFallback();
                }
            }

            // Runs on both branches, so axes set by the fallback are limited to numeric types too.
            InitialisePropertyAutomatically(AxisPropertyX);
            InitialisePropertyAutomatically(AxisPropertyY);
            InitialisePropertyAutomatically(AxisPropertyZ);
        }

        /// <summary>
        /// Restrict a property to the numeric types that can be plotted.
        /// </summary>
        /// <param name="prop">The property to restrict.</param>
        public static void InitialisePropertyAutomatically(PropertyPath prop)
        {
            if (prop == null)
            {
                return;
            }

            // Only these numeric types can be plotted on an axis or a bar.
            Type[] allowedTypes = new Type[] { typeof(double), typeof(int), typeof(Overridable<double>), typeof(double?) };
            prop.Filter.AllowedTypes = allowedTypes;
        }

        /// <summary>
        /// Delete a chart from a list of charts available on the chart optimiser.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Remove Chart")]
        public ButtonCommand RemoveChart
        {
            get { return new ButtonCommand(Delete, "Remove"); }
        }

        /// <summary>
        /// The bars shown on the bar chart.
        /// </summary>
        [NamedObjectListAttribute("Bars")]
        public IReadOnlyList<ChartBarInfo<OT, VT>> Bars
        {
            get { return barInfoList; }
        }

        internal void RemoveBar(ChartBarInfo<OT, VT> bar)
        {
            barInfoList.Remove(bar);
        }

        /// <summary>
        /// Build the bars from the search variables of the optimiser.
        /// </summary>
        public void InitialiseBarList()
        {
            // Cleared first, so calling this again rebuilds the bars instead of adding to them.
            barInfoList.Clear();
            if (Optimiser.DesignSpaceSearchStrategy == null)
            {
                return;
            }

            foreach (DesignSpaceVariable variable in Optimiser.DesignSpaceSearchStrategy.PropertiesList)
            {
                PropertyPath prop = InitialiseAndReturnProperty(((SearchVariable)variable).ChartName, 0);
                // Variables with no data get no bar.
                if (prop.AnyDataInArray)
                {
                    InitialisePropertyAutomatically(prop);
                    barInfoList.Add(new ChartBarInfo<OT, VT>(prop, this));
                }
            }
        }

        /// <summary>
        /// Method to add a new property to the bars.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Add Bar")]
        public ButtonCommand AddBar
        {
            get { return new ButtonCommand(AddANewBar, "Add"); }
        }

        /// <summary>
        /// Method to return the selected candidate index.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Selected Candidate Design")]
        public int SelectedCandidateDesign
        {
            get
            {
                // With no selected candidate this returns 0, which is also a valid design index.
                if (currentCandidate == null)
                {
                    return 0;
                }

                return currentCandidate.DesignIndex;
            }
        }

        /// <summary>
        /// Add the selected design back into the factory to allow further work.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Add Selected Design")]
        public ButtonCommand AddSelectedDesign
        {
            get { return new ButtonCommand(AddSelectedDesignCommand, "Add"); }
        }

        /// <summary>
        /// Get the current candidate.
        /// </summary>
        private VT currentCandidate
        {
            get
            {
                return Optimiser.SelectedCandidateVisualiser;
            }
        }

        /// <summary>
        /// Method to add the multi selected designs to the factory.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Add Selected Designs")]
        public ButtonCommand AddSelectedDesigns
        {
            get
            {
                // Check for multi selected designs.
                var selectedCandidates = CollectionUtility.Without(Optimiser.DesignFilteredByRangeSliderRelevantForMultiCandidateSelectionWithDesignIndices, -1, null).ToList();
                // Each value is used as a position in the filtered and sorted design list;
                // ElementAt throws if that list is shorter than the value.
                return new ButtonCommand(() => selectedCandidates.ForEach(candidate => ((IExecutableCommand)Optimiser.DesignObjectBasesFilteredAndSorted.ElementAt(candidate).AddToParentCommand).Execute(new object())), $"Add {selectedCandidates.Count} Designs");
            }
        }

        private List<InputSlider<OT, VT>> inputSliders;

        private Dictionary<int, List<double>> inputSliderValueMap;

        /// <summary>
        /// Initialise all list for the input sliders.
        /// </summary>
        public void InitialiseInputSliders()
        {
            if (Optimiser.DesignSpaceSearchStrategy == null)
            {
                return;
            }

            inputSliders = new List<InputSlider<OT, VT>>();
            List<InputSetter<OT>> tempList = CollectionUtility.Filter(Optimiser.InputSetters, input => input.IsRelevant).ToList();
            // The first relevant setter is added last and then inserted at position 0, so the
            // slider order matches the setter order.
            foreach (InputSetter<OT> inputSetter in tempList.Skip(1))
            {
                inputSliders.Add(new InputSlider<OT, VT>(inputSetter, this));
            }

            if (tempList.Count > 0)
            {
                inputSliders.Insert(0, new InputSlider<OT, VT>(tempList[0], this));
            }

            // With no sliders the value map is left as it was, which is null if it was never
            // built.
            if (inputSliders.Count == 0)
            {
                return;
            }

            inputSliderValueMap = new Dictionary<int, List<double>>();

            int numCandidates = Optimiser.AllCandidateDesignsToDisplayWithoutOriginalDesign.Count;

            // The map is filled only when every slider has one value per displayed candidate;
            // otherwise it stays empty and no slider position will match a design.
            if (inputSliders.Select(x => x.InputValues.Count).All(x => x == numCandidates))
            {
                for (int i = 0; i < numCandidates; i++)
                {
                    var inputList = inputSliders.Select(input => input.InputValues[i]).ToList();
                    // Keys are design indices, not positions, and each value list follows slider
                    // order; this lets slider i be matched against value i in
                    // AttemptToDetermineIndexFromInputSlider.
                    inputSliderValueMap.Add(Optimiser.AllCandidateDesignsToDisplayWithoutOriginalDesign[i].DesignIndex, inputList);
                }
            }
        }

        /// <summary>
        /// The list of models for each input slider in the chart.
        /// </summary>
        [NamedObjectListAttribute("Input Sliders")]
        public IReadOnlyList<InputSlider<OT, VT>> InputSliders
        {
            get { return inputSliders; }
        }

        /// <summary>
        /// Function to return the index of an input slider, based on the slider value.
        /// </summary>
        /// <returns>The index.</returns>
        public int AttemptToDetermineIndexFromInputSlider()
        {
            if (InputSliders == null || !(InputSliders.Any()))
            {
                return 0;
            }

            // Use the first input by default.
            var inputslider = InputSliders[0];
            // Exact comparison of double values is not reliable, so values within 1e-8 of each
            // other count as equal.
            var tolerance = 0.00000001;
            var matchingIndices = inputSliderValueMap.Where(kvp => Math.Abs(kvp.Value[0] - inputslider.ActualValue) < tolerance).ToList();

            // If multiple input sliders are displayed, then find the values that match the sliders value.
            for (int i = 1; i < InputSliders.Count; i++)
            {
                // Each later slider narrows the set of matches; a candidate must match every
                // slider.
                matchingIndices = matchingIndices.Where(kvp => Math.Abs(kvp.Value[i] - this.InputSliders[i].ActualValue) < tolerance).ToList();
            }

            if (!matchingIndices.Any())
            {
                return 0;
            }

            // If several candidates match, the first in dictionary order is returned.
            return matchingIndices.ElementAt(0).Key;
        }

        private BarInformation barChartInformation;

        private ChartAxesInformation barLineChartAxesInformation;

        private List<Tuple<double, double>> lineInformation;

        private List<Tuple<double, double>> originalInformation;

        private BarLineGraph<OT, VT> lineGraphForBarChart;

        /// <summary>
        /// Value displayed on bar and line chart information.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Information For Bar and Line Chart")]
        public BarInformation BarChartInformation
        {
            get { return barChartInformation; }
            set { barChartInformation = value; }
        }

        /// <summary>
        /// Value displayed for the bar and line chart axes information.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Chart Axes Information")]
        public ChartAxesInformation BarLineChartAxesInformation
        {
            get { return barLineChartAxesInformation; }
            set { barLineChartAxesInformation = value; }
        }

        /// <summary>
        /// Value displayed for the bar and line chart.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Bar and Line Chart Line Information")]
        public List<Tuple<double, double>> BarLineChartLineInformation
        {
            get { return lineInformation; }
            set { lineInformation = value; }
        }

        /// <summary>
        /// Value displayed for the bar and line chart.
        /// </summary>
        [RootObjectExpandablePropertyDisplayName("Bar and Line Chart Original Design Information")]
        public List<Tuple<double, double>> BarLineChartOriginalDesignInformation
        {
            get { return originalInformation; }
            set { originalInformation = value; }
        }

        public BarLineGraph<OT, VT> LineGraphForBarChart
        {
            get { return lineGraphForBarChart; }
            set { lineGraphForBarChart = value; }
        }

        /// <summary>
        /// Discards the line graph for the bar chart and creates it again.
        /// </summary>
        public void ResetLineGraphForBarChart()
        {
            // Clearing it first forces the constructor path in UpdateLineGraphForBarChart, so a
            // new bar list is picked up.
            LineGraphForBarChart = null;
            UpdateLineGraphForBarChart();
        }

        /// <summary>
        /// Creates a new line graph for a bar chart if required and sets the dominant information to display.
        /// </summary>
        public void UpdateLineGraphForBarChart()
        {
            if (this.LineGraphForBarChart == null)
            {
                // The original and non-dominant data are taken only on creation. Later calls
                // refresh only the line points.
                this.LineGraphForBarChart = new BarLineGraph<OT, VT>(this, Bars, 6);
                this.BarChartInformation = this.LineGraphForBarChart.OriginalInformationToDisplayOnBarChart;
                this.BarLineChartOriginalDesignInformation = this.LineGraphForBarChart.NonDominantDataForBarChart;
            }
            this.LineGraphForBarChart.SortOutLineInformation();
            this.BarLineChartLineInformation = this.LineGraphForBarChart.LinePoints;
            this.onPropertyChanged();
        }

        /// <summary>
        /// Draw a scatter chart.
        /// </summary>
        /// <returns></returns>
        [RootObjectExpandablePropertyDisplayName("Result Chart - Scatter")]
        [CustomChart]
        public Func<PngRenderer> ScatterChart
        {
            get { return DrawChart(true); }
        }

        /// <summary>
        /// Draw a bar chart.
        /// </summary>
        /// <returns></returns>
        [RootObjectExpandablePropertyDisplayName("Result Chart - Bar and Line")]
        [CustomChart]
        public Func<PngRenderer> BarChart
        {
            get { return DrawChart(false); }
        }

        /// <summary>
        /// Draw the Scatter Chart or Bar Chart depending on the flag.
        /// </summary>
        /// <param name="drawScatter">True indicates scatter graph, false bar and line graph.</param>
        /// <returns>PNG of draw chart.</returns>
        protected Func<PngRenderer> DrawChart(bool drawScatter = true)
        {
            // The chart is drawn when the delegate runs, not when the property is read, so it uses
            // the state at that time.
            return () =>
            {
                string name = this.ChartName;
                MathChartWPFControl control = OffScreenChartRenderer.MathChartControl(name, false, false);

                if (drawScatter)
                {
                    PrepareChartScatterAndSetAsSourcePng(control);
                }
                else
                {
                    PrepareChartBarAndSetAsSourcePng(control);
                }

                control.SetChartHeader(name, true);
                return new OffScreenChartRenderer(name);
            };
        }

        /// <summary>
        /// Fill the given chart control with the scatter data of the candidate designs.
        /// </summary>
        /// <param name="control">The graph control to build onto</param>
        private void PrepareChartScatterAndSetAsSourcePng(MathChartBaseControl control)
        {
            var receiver = new ScatterData();
            var STLZ = new List<string>();
            var yProperty = this.AxisPropertyX.Name;
            var property2 = AxisPropertyY.Name;
            var property3 = this.AxisPropertyZ.Name;

            CustomTableAndChart.AddVectorValuesForScatter(this.Optimiser, ChartPropertyX, ChartPropertyY, ChartPropertyZ, yProperty, new List<string>() { property2, property3 }, receiver, STLZ);
            var newPalette = new IndexPropertyPath(this.Optimiser, new List<string>() { "Selected Points" }, null, null, false);
            List<MathChartBaseControl> scatterControls;
            CustomTableAndChart.PrepareScatterChart(yProperty, receiver, STLZ, Optimiser, (IndexedProperty)newPalette, 0.75f, out scatterControls, control);

            var candidate = Optimiser.SelectedCandidate;

            // No legend entry is added for the original design or when nothing is selected.
            if (candidate == null || candidate.Name == "Original Design")
            {
                return;
            }

            // The selected point's legend colour follows the first series fill; black is used if
            // that series is not a point series.
            Nevron.Chart.NPointSeries firstSeriesResult = control.Chart.Series[0] as Nevron.Chart.NPointSeries;
            Color colorToAssignForSelectedPoint = System.Drawing.Color.Black;

            if (firstSeriesResult != null)
                colorToAssignForSelectedPoint = ((Nevron.GraphicsCore.NColorFillStyle)firstSeriesResult.FillStyles[0]).Color;

            control.AddManualLegendItem(candidate.Name, colorToAssignForSelectedPoint, true, (LegendMarkShape)7, true);
        }

        public void Dispose()
        {
            // Sliders are never created when there is no search strategy, so there can be nothing
            // to dispose.
            if (inputSliders == null)
            {
                return;
            }

            foreach (var item in inputSliders)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Give properties that are not reported.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                if (Optimiser.ChartInfoList.Count <= 0)
                {
                    yield return () => RemoveChart;
                }

                // A bar chart hides the scatter axes and chart; a scatter chart hides the bar
                // editing and slider views.
                if (CustomChartType == CustomChartType.BarChart)
                {
                    yield return () => AxisPropertyX;
                    yield return () => AxisPropertyY;
                    yield return () => AxisPropertyZ;
                    yield return () => ChartPropertyX;
                    yield return () => ChartPropertyY;
                    yield return () => ChartPropertyZ;
                    yield return () => ScatterChart;
                }

                if (CustomChartType == CustomChartType.RaceTrack)
                {
                    yield return () => AddBar;
                    yield return () => Bars;
                    yield return () => InputSliders;
                    yield return () => BarChart;
                }

                // Single-design actions are shown only when exactly one design is selected and a
                // visualiser exists.
                if (Optimiser.DesignFilteredByRangeSliderRelevantForMultiCandidateSelectionWithDesignIndices.Count != 1 || Optimiser.SelectedCandidateVisualiser == null)
                {
                    yield return () => (object)SelectedCandidateDesign;
                    yield return () => AddSelectedDesign;
                }

                // The multi-design button needs at least two selections.
                if (Optimiser.DesignFilteredByRangeSliderRelevantForMultiCandidateSelectionWithDesignIndices.Count <= 1)
                {
                    yield return () => AddSelectedDesigns;
                }

                if (Optimiser.AllCandidateDesignsToDisplayWithoutOriginalDesign.Count == 0)
                {
                    yield return () => InputSliders;
                }
            }
        }

        /// <summary>
        /// Give read only properties.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                {
                    yield return property;
                }

                if (createdFromInfo)
                {
                    yield return () => (object)ChartType;
                }
            }
        }

        /// <summary>
        /// A unique name is generated on first read if none is set, ignoring this chart so it does
        /// not clash with its own name.
        /// </summary>
        public override string Name => name ?? (name = NameUtility.GetUniqueName("Chart", CollectionUtility.Without(Optimiser.ChartInfoList, this, null), ' ', StringComparison.CurrentCulture));

        private string name;

        [RootObjectExpandablePropertyDisplayName("Chart Name")]
        public string ChartName
        {
            get => name;
            set
            {
                name = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Function for deleting a chart.
        /// </summary>
        private void Delete()
        {
            // A chart is removed only when the list is not empty.
            if (Optimiser.ChartInfoList.Count > 0)
                Optimiser.EditableChartInfoList.Remove(this);
            onPropertyChanged();
        }

        /// <summary>
        /// Add a bar for the default property.
        /// </summary>
        private void AddANewBar()
        {
            var defaultPanel = CreateDefaultPropertyPanel();
            PropertyPath prop = new IndexedProperty(Optimiser.OriginalDesign.Design, ((PropertyPath)defaultPanel.GetProperty<double>(x => x.DefaultBarValue)).Indices, null, null, false).GetLeafPaths(false).First();
            InitialisePropertyAutomatically(prop);
            barInfoList.Add(new ChartBarInfo<OT, VT>(prop, this));
            // The line graph is rebuilt so the new bar appears on it.
            ResetLineGraphForBarChart();
        }

        /// <summary>
        /// Add the selected candidate to the design.
        /// </summary>
        private void AddSelectedDesignCommand()
        {
            if (currentCandidate != null)
            {
                ((IExecutableCommand)currentCandidate.AddToParentCommand).Execute(new object());
            }
        }
    }
}
