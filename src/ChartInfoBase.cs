using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// The information used to generate a chart containing candidate designs.
    /// There can be multiple information objects per optimiser,
    ///  allowing the user to show different possible combinations of charts.
    /// </summary>
    [ZSL(typeof(MJU<PFG, CEU>))]
    [System.ComponentModel.Description("Chart Info Base")]
    public abstract partial class MJU<OT, VT> : HDV, IDisposable
        where OT : YRG
        where VT : OMU<OT, VT>
    {
        /// <summary>
        /// Translate a property for use with this chart.
        /// </summary>
        /// <param name="prop">The property to translate.</param>
        /// <returns>The translated property.</returns>
        public abstract ATL JBV(ATL prop);

        /// <summary>
        /// Create the property panel used to find default chart properties.
        /// </summary>
        /// <returns>The property panel.</returns>
        protected abstract GGL<PFG> RBV();

        /// <summary>
        /// Pick fallback properties when the search strategy gives none to plot.
        /// </summary>
        protected abstract void QBV();

        private readonly List<KEU<OT, VT>> barInfoList = new List<KEU<OT, VT>>();

        private readonly bool createdFromInfo;

        protected MJU(NMU<OT, VT> optimiser)
        {
            this.Optimiser = optimiser;
            InitialiseAndReturnAllPropertiesValues();
            InitialiseBarList();
            IRRT();
            InitialiseInputSliders();
        }

        protected MJU(WGN info, NMU<OT, VT> optimiser)
        {
            this.Optimiser = optimiser;
            name = info.Name;

            PQRT = InitialiseAndReturnProperty(info.AxisPropertyX);
            // When X and Y name the same property, Y takes the second leaf so the two axes show
            // different data rather than the same column twice.
            var axisPropertyYIndex = info.AxisPropertyX == info.AxisPropertyY ? 1 : 0;
            NQRT = InitialiseAndReturnProperty(info.AxisPropertyY, axisPropertyYIndex);

            // Z skips one leaf for each earlier axis that shares its property, so three axes on
            // one property use leaves 0, 1 and 2.
            var axisPropertyZIndex = 0;
            if (info.AxisPropertyX == info.AxisPropertyZ)
                axisPropertyZIndex++;
            if (info.AxisPropertyY == info.AxisPropertyZ)
                axisPropertyZIndex++;

            OQRT = InitialiseAndReturnProperty(info.AxisPropertyZ, axisPropertyZIndex);
            chartType = info.IsBarChart;
            // Bars are restored only for a bar chart; a scatter chart restored from info starts
            // with no bars.
            if (chartType)
                barInfoList.AddRange(ConvertObjectsToBar(info.Bars));
            // Runs after the bars are restored, because the line graph is built from the current
            // bar list.
            IRRT();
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
        public ATL InitialiseAndReturnProperty(ATL prop, int index = 0)
        {
            ATL allCandidateProp = prop.RPY(this.Optimiser.VURT.MBV, true);
            var allProps = allCandidateProp.ZRRG(false).ToList();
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
                var obj = new GGL<OT>(Optimiser.VURT.MBV, null, null);
                var defaultPanel = RBV();
                // First() throws if the default bar property has no leaf paths, so this fallback
                // needs at least one.
                found = new WTL(Optimiser.VURT.MBV, ((ATL)defaultPanel.NFRG(x => x.UKGT)).GPY, null, null, false).ZRRG(false).First();
            }

            return found;
        }

        /// <summary>
        /// Object to IEnumerable bar info.
        /// </summary>
        /// <param name="bars">The bar definitions.</param>
        /// <returns>The chart bar information.</returns>
        private IEnumerable<KEU<OT, VT>> ConvertObjectsToBar(IEnumerable<ATL> bars)
        {
            foreach (ATL bar in bars)
            {
                ATL found = InitialiseAndReturnProperty(bar, 0);
                // Definitions whose property has no data are dropped, so the restored bar count
                // can be lower than the saved count.
                if (found.VRRG)
                {
                    yield return new KEU<OT, VT>(found, this);
                }
            }
        }

        private bool chartType;

        /// <summary>
        /// Get or set the chart type.
        /// </summary>
        [SFL("Bar Chart?")]
        public bool IsBarChart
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
        /// Get the optimiser.
        /// </summary>
        [ExpandablePropertyAttribute("Optimiser")]
        public NMU<OT, VT> Optimiser { get; }

        private ATL axisPropertyX;

        /// <summary>
        /// Get or set the x-axis property.
        /// </summary>
        [SFL("X-Axis Property")]
        public ATL PQRT
        {
            get { return axisPropertyX; }
            set { axisPropertyX = value; }
        }

        private ATL axisPropertyY;

        /// <summary>
        /// Get or set the y-axis property.
        /// </summary>
        [SFL("Y-Axis Property")]
        public ATL NQRT
        {
            get { return this.axisPropertyY; }
            set { this.axisPropertyY = value; }
        }

        private ATL axisPropertyZ;

        /// <summary>
        /// Get or set the z-axis property.
        /// </summary>
        [SFL("Z-Axis Property")]
        public ATL OQRT
        {
            get { return axisPropertyZ; }
            set { axisPropertyZ = value; }
        }

        /// <summary>
        /// First chart property info.
        /// </summary>
        [SFL("X-Axis Chart Property", Shorthand = "X-Axis Property")]
        public ATL ChartPropertyX
        {
            // A new filtered path is built on every read, so callers should not rely on getting
            // the same instance twice.
            get { return BQRT(PQRT); }
        }

        /// <summary>
        /// Second chart property info.
        /// </summary>
        [SFL("Y-Axis Chart Property", Shorthand = "Y-Axis Property")]
        public ATL ChartPropertyY
        {
            get { return BQRT(NQRT); }
        }

        /// <summary>
        /// Third chart property info.
        /// </summary>
        [SFL("Z-Axis Chart Property", Shorthand = "Z-Axis Property")]
        public ATL ChartPropertyZ
        {
            get { return BQRT(OQRT); }
        }

        /// <summary>
        /// Initialise a property with the filtered data.
        /// </summary>
        /// <param name="prop">The property to initialise.</param>
        /// <returns>The property containing the filtered data.</returns>
        public ATL BQRT(ATL prop)
        {
            return InitialiseProperty(prop, false);
        }

        /// <summary>
        /// Initialise all candidate design properties.
        /// </summary>
        /// <param name="prop">The property to initialise and return filtered data from.</param>
        /// <returns>The property containing the filtered data.</returns>
        public ATL InitialiseAllCandidateProperty(ATL prop)
        {
            return InitialiseProperty(prop, true);
        }

        /// <summary>
        /// Initialise a property with the filtered data.
        /// </summary>
        /// <param name="prop">The property to initialise.</param>
        /// <param name="addToAllIndices">Whether to include the original design in the indices.</param>
        /// <returns>The property containing the filtered data.</returns>
        private ATL InitialiseProperty(ATL prop, bool addToAllIndices)
        {
            // A missing axis stays null instead of throwing; the axis getters depend on this.
            if (prop == null)
            {
                return null;
            }

            string allCandidateDesigns = addToAllIndices ? "All Candidate Designs Including Original Design:" : "All Candidate Designs To Display Without Original Design:";
            List<string> indices = new List<string>() { allCandidateDesigns, XGL.JCN, "Candidate" };
            indices.AddRange(prop.GPY);
            // Compound list paths keep their converter and are rebuilt without the filter or
            // options, unlike plain paths, which carry over a copy of the filter.
            ATL newProp = prop.NIY ?
                new OTL(((OTL)(object)prop).MFRG, this.Optimiser, CollectionUtility.Enumerate<string>(indices).ToList(), prop.QIY) :
                (ATL)new WTL(this.Optimiser, indices, new DGL(prop.LPY), new UGL(), false);
            SQRT(newProp);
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
                QBV();
            }
            else
            {
                // The central tendency uses the same first search variable as the X axis.
                PQRT = InitialiseAndReturnProperty(Optimiser.DesignSpaceSearchStrategy.PropertiesList[0].NORT);
                NQRT = InitialiseAndReturnProperty(Optimiser.DesignSpaceSearchStrategy.PropertiesList[1].NORT);
                OQRT = InitialiseAndReturnProperty(Optimiser.DesignSpaceSearchStrategy.PropertiesList[2].NORT);

                // If any one axis has no data, all three are replaced by the fallback, not only
                // the empty one.
                if (!(PQRT.VRRG) || !(NQRT.VRRG) || !(OQRT.VRRG))
                {
                    // At least one of the supplied properties does not have any data for plotting...
                    QBV();
                }
            }

            // Runs on both branches, so axes set by the fallback are limited to numeric types too.
            SQRT(PQRT);
            SQRT(NQRT);
            SQRT(OQRT);
        }

        /// <summary>
        /// Restrict a property to the numeric types that can be plotted.
        /// </summary>
        /// <param name="prop">The property to restrict.</param>
        public static void SQRT(ATL prop)
        {
            if (prop == null)
            {
                return;
            }

            // Only these numeric types can be plotted on an axis or a bar.
            Type[] allowedTypes = new Type[] { typeof(double), typeof(int), typeof(Overridable<double>), typeof(double?) };
            if (prop.LPY is DGL filter) filter.AllowedTypes = allowedTypes;
        }

        /// <summary>
        /// Delete a chart from a list of charts available on the chart optimiser.
        /// </summary>
        [SFL("Remove Chart")]
        public FOV RemoveChart
        {
            get { return new FOV(Delete, "Remove"); }
        }

        /// <summary>
        /// The bars shown on the bar chart.
        /// </summary>
        [NamedObjectListAttribute("Bars")]
        public IReadOnlyList<KEU<OT, VT>> Bars
        {
            get { return barInfoList; }
        }

        public void TRRT(KEU<OT, VT> bar)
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

            foreach (HDN variable in Optimiser.DesignSpaceSearchStrategy.PropertiesList)
            {
                ATL prop = InitialiseAndReturnProperty(variable.NORT, 0);
                // Variables with no data get no bar.
                if (prop.VRRG)
                {
                    SQRT(prop);
                    barInfoList.Add(new KEU<OT, VT>(prop, this));
                }
            }
        }

        /// <summary>
        /// Method to add a new property to the bars.
        /// </summary>
        [SFL("Add Bar")]
        public FOV AddBar
        {
            get { return new FOV(AddANewBar, "Add"); }
        }

        /// <summary>
        /// Method to return the selected candidate index.
        /// </summary>
        [SFL("Selected Candidate Design")]
        public int SelectedCandidateDesign
        {
            get
            {
                // With no selected candidate this returns 0, which is also a valid design index.
                if (currentCandidate == null)
                {
                    return 0;
                }

                return currentCandidate.TJRT;
            }
        }

        /// <summary>
        /// Add the selected design back into the factory to allow further work.
        /// </summary>
        [SFL("Add Selected Design")]
        public FOV AddSelectedDesign
        {
            get { return new FOV(AddSelectedDesignCommand, "Add"); }
        }

        /// <summary>
        /// Get the current candidate.
        /// </summary>
        private VT currentCandidate
        {
            get
            {
                return Optimiser.JMRT;
            }
        }

        /// <summary>
        /// Method to add the multi selected designs to the factory.
        /// </summary>
        [SFL("Add Selected Designs")]
        public FOV AddSelectedDesigns
        {
            get
            {
                // Check for multi selected designs.
                var selectedCandidates = CollectionUtility.Without(Optimiser.NURT, -1, null).ToList();
                // Each value is used as a position in the filtered and sorted design list;
                // ElementAt throws if that list is shorter than the value.
                return new FOV(() => selectedCandidates.ForEach(candidate => Optimiser.AllCandidateDesignsToDisplay.ElementAt(candidate).EBV.Perform()), $"Add {selectedCandidates.Count} Designs");
            }
        }

        private List<LEU<OT, VT>> inputSliders;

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

            inputSliders = new List<LEU<OT, VT>>();
            // A setter is relevant where it takes more than one value and its rule can be found.
            List<PGN<OT>> tempList = CollectionUtility.Filter(Optimiser.InputSetters, input => !input.HXUG && input.OptimiserInput is QGN rule &&
                rule.NORT.RPY(input.DXUG, true).ZRRG(false).Any(leaf => leaf.IPY.Contains(input.YFUG))).ToList();
            // The first relevant setter is added last and then inserted at position 0, so the
            // slider order matches the setter order.
            foreach (PGN<OT> inputSetter in tempList.Skip(1))
            {
                inputSliders.Add(new LEU<OT, VT>(inputSetter, this));
            }

            if (tempList.Count > 0)
            {
                inputSliders.Insert(0, new LEU<OT, VT>(tempList[0], this));
            }

            // With no sliders the value map is left as it was, which is null if it was never
            // built.
            if (inputSliders.Count == 0)
            {
                return;
            }

            inputSliderValueMap = new Dictionary<int, List<double>>();

            int numCandidates = Optimiser.AllCandidateDesignsToDisplay.Count;

            // The map is filled only when every slider has one value per displayed candidate;
            // otherwise it stays empty and no slider position will match a design.
            if (inputSliders.Select(x => x.RQRT.Count).All(x => x == numCandidates))
            {
                for (int i = 0; i < numCandidates; i++)
                {
                    var inputList = inputSliders.Select(input => input.RQRT[i]).ToList();
                    // Keys are design indices, not positions, and each value list follows slider
                    // order; this lets slider i be matched against value i in
                    // AttemptToDetermineIndexFromInputSlider.
                    inputSliderValueMap.Add(Optimiser.AllCandidateDesignsToDisplay[i].TJRT, inputList);
                }
            }
        }

        /// <summary>
        /// The list of models for each input slider in the chart.
        /// </summary>
        [NamedObjectListAttribute("Input Sliders")]
        public IReadOnlyList<LEU<OT, VT>> InputSliders
        {
            get { return inputSliders; }
        }

        /// <summary>
        /// Function to return the index of an input slider, based on the slider value.
        /// </summary>
        /// <returns>The index.</returns>
        public int QRRT()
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
            var matchingIndices = inputSliderValueMap.Where(kvp => Math.Abs(kvp.Value[0] - inputslider.NOY) < tolerance).ToList();

            // If multiple input sliders are displayed, then find the values that match the sliders value.
            for (int i = 1; i < InputSliders.Count; i++)
            {
                // Each later slider narrows the set of matches; a candidate must match every
                // slider.
                matchingIndices = matchingIndices.Where(kvp => Math.Abs(kvp.Value[i] - this.InputSliders[i].NOY) < tolerance).ToList();
            }

            if (!matchingIndices.Any())
            {
                return 0;
            }

            // If several candidates match, the first in dictionary order is returned.
            return matchingIndices.ElementAt(0).Key;
        }

        private DVV barChartInformation;

        private List<Tuple<double, double>> lineInformation;

        private List<Tuple<double, double>> originalInformation;

        private REU<OT, VT> lineGraphForBarChart;

        /// <summary>
        /// Value displayed on bar and line chart information.
        /// </summary>
        [SFL("Information For Bar and Line Chart")]
        public DVV BarChartInformation
        {
            get { return barChartInformation; }
            set { barChartInformation = value; }
        }

        /// <summary>
        /// Value displayed for the bar and line chart.
        /// </summary>
        [SFL("Bar and Line Chart Line Information")]
        public List<Tuple<double, double>> BarLineChartLineInformation
        {
            get { return lineInformation; }
            set { lineInformation = value; }
        }

        /// <summary>
        /// Value displayed for the bar and line chart.
        /// </summary>
        [SFL("Bar and Line Chart Original Design Information")]
        public List<Tuple<double, double>> BarLineChartOriginalDesignInformation
        {
            get { return originalInformation; }
            set { originalInformation = value; }
        }

        public REU<OT, VT> LineGraphForBarChart
        {
            get { return lineGraphForBarChart; }
            set { lineGraphForBarChart = value; }
        }

        /// <summary>
        /// Discards the line graph for the bar chart and creates it again.
        /// </summary>
        public void ARRT()
        {
            // Clearing it first forces the constructor path in UpdateLineGraphForBarChart, so a
            // new bar list is picked up.
            LineGraphForBarChart = null;
            IRRT();
        }

        /// <summary>
        /// Creates a new line graph for a bar chart if required and sets the dominant information to display.
        /// </summary>
        public void IRRT()
        {
            if (this.LineGraphForBarChart == null)
            {
                // The original and non-dominant data are taken only on creation. Later calls
                // refresh only the line points.
                this.LineGraphForBarChart = new REU<OT, VT>(this, Bars, 6);
                this.BarChartInformation = this.LineGraphForBarChart.QT;
                this.BarLineChartOriginalDesignInformation = this.LineGraphForBarChart.KT;
            }
            this.LineGraphForBarChart.FT();
            this.BarLineChartLineInformation = this.LineGraphForBarChart.RT;
            this.onPropertyChanged();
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

                if (Optimiser.GHM.Count <= 0)
                {
                    yield return () => RemoveChart;
                }

                // A bar chart hides the scatter axes and chart; a scatter chart hides the bar
                // editing and slider views.
                if (chartType)
                {
                    yield return () => PQRT;
                    yield return () => NQRT;
                    yield return () => OQRT;
                    yield return () => ChartPropertyX;
                    yield return () => ChartPropertyY;
                    yield return () => ChartPropertyZ;
                }

                if (!chartType)
                {
                    yield return () => AddBar;
                    yield return () => Bars;
                    yield return () => InputSliders;
                }

                // Single-design actions are shown only when exactly one design is selected and a
                // visualiser exists.
                if (Optimiser.NURT.Count != 1 || Optimiser.JMRT == null)
                {
                    yield return () => (object)SelectedCandidateDesign;
                    yield return () => AddSelectedDesign;
                }

                // The multi-design button needs at least two selections.
                if (Optimiser.NURT.Count <= 1)
                {
                    yield return () => AddSelectedDesigns;
                }

                if (Optimiser.AllCandidateDesignsToDisplay.Count == 0)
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
                    yield return () => (object)IsBarChart;
                }
            }
        }

        /// <summary>
        /// A unique name is generated on first read if none is set, among the charts before this
        /// one (two unnamed charts asked each other for their names without end).
        /// </summary>
        public override string Name => name ?? (name = NameUtility.GetUniqueName("Chart", Optimiser.GHM.TakeWhile(chart => chart != this).ToList(), ' ', StringComparison.CurrentCulture));

        private string name;

        [SFL("Chart Name")]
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
            if (Optimiser.GHM.Count > 0)
                Optimiser.GHM.Remove(this);
            onPropertyChanged();
        }

        /// <summary>
        /// Add a bar for the default property.
        /// </summary>
        private void AddANewBar()
        {
            var defaultPanel = RBV();
            ATL prop = new WTL(Optimiser.VURT.MBV, ((ATL)defaultPanel.NFRG(x => x.UKGT)).GPY, null, null, false).ZRRG(false).First();
            SQRT(prop);
            barInfoList.Add(new KEU<OT, VT>(prop, this));
            // The line graph is rebuilt so the new bar appears on it.
            ARRT();
        }

        /// <summary>
        /// Add the selected candidate to the design.
        /// </summary>
        private void AddSelectedDesignCommand()
        {
            if (currentCandidate != null)
            {
                currentCandidate.EBV.Perform();
            }
        }
    }
}
