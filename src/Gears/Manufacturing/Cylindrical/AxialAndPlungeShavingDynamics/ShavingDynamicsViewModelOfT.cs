/*
 * Generic base view model that puts a shaving dynamics calculation, supplied by the subclass
 * through shavingDynamicsCalculation, in front of the user interface and reports. Three flags
 * decide what is shown. InputsAreValid and Status feed HasErrors, which decides
 * DataContextForResultsTabs, and HasChartData gates the charts. Most settings are read and written
 * through calculationData, the calculation's LUJT object, so the tip diameter adjustment and the
 * profile range source live there and not in the view model. Shaver choices come from
 * Gear.ShaverDatabase and are applied to the calculation with HMJT, and the chart properties build
 * Chart2dDefinition objects whose x values follow the chosen display measurement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.UtilityGUI.Charts;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics
{
    /// <summary>
    /// Base View Model for Shaving dynamics calculations
    /// </summary>
    [Description("Shaving Dynamics View Model")]
    public abstract class ShavingDynamicsViewModel<T> : ShavingDynamicsViewModel where T: OOD
    {
        /// <summary>
        /// Finishing method this view model serves; IsSuitableAnalysisForSelectedFinishingMethod
        /// compares it with the selected gear's finishing method.
        /// </summary>
        private readonly CylindricalMftFinishingMethods _shavingMethod;
        /// <summary>
        /// Subclasses supply the calculation. Calculation, calculationData and every property built
        /// on them read it on each access.
        /// </summary>
        protected abstract BOD<T> shavingDynamicsCalculation { get; }
        /// <summary>
        /// Subclasses supply a factory that builds a calculation from a GOD&lt;T&gt; input object.
        /// </summary>
        protected abstract BOD<T> createGearCalculation(GOD<T> data);
        /// <summary>
        /// Builds a new GBD shaver. It is used when leaving the database shaver and when adding a
        /// shaver to the database.
        /// </summary>
        protected abstract GBD createNewShaverBasedOnCurrent();

        /// <summary>
        /// Starts as roll angle, so converted redressing charts get an angle x axis until
        /// ChartDisplay is changed.
        /// </summary>
        private CylindricalGearProfileMeasurementType _chartDisplayMeasurement = CylindricalGearProfileMeasurementType.RollAngle;
        /// <summary>
        /// Default thickness measure for the x axis of RedressingChart and for reporting.
        /// </summary>
        private ThicknessType _selectedMeasurementMethod = ThicknessType.NormalThickness;

        /// <summary>
        /// Constructor
        /// </summary>
        protected ShavingDynamicsViewModel(CylindricalMftFinishingMethods shavingMethod)
        {
            _shavingMethod = shavingMethod;
        }

        #region User Interface Properties

        /// <summary>
        /// Indicates if all the required inputs are valid
        /// </summary>
        public bool InputsAreValid
        {
            get
            {
                // A missing calculation or input object makes the inputs invalid. The checks below
                // dereference LUJT and rely on this.
                if (Calculation == null || Calculation.LUJT == null)
                    return false;

                // Any NaN among the six values makes the inputs invalid. For example, a NaN
                // DepthFinishingMargin returns false without reading the rest.
                if (double.IsNaN(Calculation.LUJT.DepthFinishingMargin.Value))
                    return false;

                if (double.IsNaN(Calculation.LUJT.RollFinishingMargin.Value))
                    return false;

                if (double.IsNaN(Calculation.LUJT.ShaverHelixAngle.Value))
                    return false;

                if (double.IsNaN(Calculation.LUJT.Swivel.Value))
                    return false;

                if (double.IsNaN(Calculation.LUJT.SwivelDirection.Value))
                    return false;

                if (double.IsNaN(Calculation.LUJT.RadialAngle.Value))
                    return false;

                return true;
            }
        }

        public ILV OutputReportable
        {
            get
            {
                TranslatableString0Parameters category = "Output";
                // Report value grouped under the "Output" category for this view model.
                ILV outputReportValue = new ILV(this, category, "Output");
                return outputReportValue;
            }
        }

        #region Report Tables
        public SWV ChartIndicatorTable
        {
            get
            {
                Type hostType = HLV.UT(GetType());
                SWV chartIndicatorTable = new SWV(hostType, chartIndicatorTitle.TranslatableString, true);

                // The indicator expression starts at this view model and follows it to
                // Calculation.
                var viewModelExpression = chartIndicatorTable.CreateOwnerOpen<ShavingDynamicsViewModel<T>>();
                var chartIndicatorExpression = viewModelExpression.CreateReferenceTo<BOD<T>>(x => x.Calculation);
                // The table shows the successful-calculation text when the Calculation expression
                // evaluates true.
                chartIndicatorTable.AddIndicatorWhenTrue(chartIndicatorExpression, VOD.SystemSuccessfulCalculation.TranslatableString);

                return chartIndicatorTable;
            }
        }
        #endregion
        #endregion

        #region Override PropertyChanged methods
        protected override void onSelectedGearChanged()
        {
            // The configuration is taken from the new gear's AdditionalData before the base
            // handling runs, so anything the base triggers sees it. With no gear it becomes null.
            shavingDynamicsConfiguration = Gear?.AdditionalData;
            base.onSelectedGearChanged();
        }
        #endregion

        #region Core Properties
        /// <summary>
        /// Set only when the selected gear changes, and cleared on Dispose.
        /// </summary>
        internal ShavingDynamicsConfiguration shavingDynamicsConfiguration { get; private set; }
        #endregion
        #region View Model Properties
        /// <summary>
        /// The shaving dynamics calculation being performed here
        /// </summary>
        [ExpandableProperty("Calculation")]
        public BOD<T> Calculation
        {
            // No caching; this returns whatever the subclass property holds at the time.
            get { return shavingDynamicsCalculation; }
        }

        /// <summary>
        /// Exposes the generic calculation through the non-generic base type.
        /// </summary>
        public override ShavingDynamicsCalculation DynamicsCalculation
        {
            get { return Calculation; }
        }

        public override bool IsSuitableAnalysisForSelectedFinishingMethod
        {
            get
            {
                if (Gear == null) return false;
                // With the developer feature on, a plunge-shaving gear is accepted by a Shaving
                // view model. With the feature off, the final comparison returns false because the
                // two methods differ.
                if (WindowsSettings.IsDeveloperFunctionActive(DeveloperOnlyFeatures.AllowPlungeShavingWithShavingMenuOption) &&
                    Gear?.FinishingMethod == CylindricalMftFinishingMethods.PlungeShaving &&
                    _shavingMethod == CylindricalMftFinishingMethods.Shaving)
                    return true;
                return Gear.FinishingMethod == _shavingMethod;
            }
        }

        public bool UsingDesignedGear
        {
            get
            {
                // Without a calculation, the designed gear counts as the source.
                if (Calculation == null)
                    return true;

                return (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.DesignedGear);
            }
        }

        #region Commands
        [DisplayName("Calculate")]
        public BackgroundOperation Calculate
        {
            // Each read creates a new operation that runs Calculation.CMJT with the operation's
            // cancellation token.
            get { return new BackgroundOperation(token => { Calculation.CMJT(token); }); }
        }
        #endregion

        public bool HasErrors
        {
            // Errors come either from the accumulated status or from any invalid input.
            get { return Status.HasError || !InputsAreValid; }
        }

        public bool HasChartData
        {
            get
            {
                // Chart data needs both a calculation and its ZUJT flag set.
                return Calculation != null && Calculation.ZUJT;
            }
        }

        [NamedObjectList("Redressing Settings")]
        public IReadOnlyList<IOD<T>> RedressingSettings
        {
            get { return Calculation.RedressingSettings; }
        }

        /// <summary>
        /// Plain field with no change notification, unlike ChartDisplay.
        /// </summary>
        public ThicknessType SelectedMeasurementMethod
        {
            get { return _selectedMeasurementMethod; }
            set { _selectedMeasurementMethod = value; }
        }

        [DisplayName("Selected Measurement Method")]
        public EnumWithSelectedValue<ThicknessType> SelectedMeasurementMethodForReporting
        {
            get
            {
                // Reporting offers these five thickness measures, with the current method
                // preselected.
                ThicknessType[] availableMeasurementTypes = new ThicknessType[]
                {
                    ThicknessType.NormalThickness,
                    ThicknessType.ProfileShift,
                    ThicknessType.TransverseThickness,
                    ThicknessType.ChordalSpan,
                    ThicknessType.OverBalls
                };

                return new EnumWithSelectedValue<ThicknessType>(SelectedMeasurementMethod, availableMeasurementTypes);
            }
            set
            {
                // Only the chosen item is kept; the offered list is ignored.
                SelectedMeasurementMethod = value.SelectedItem;
            }
        }

        #region Charts

        [DisplayName("Redressing Chart")]
        public Chart2dDefinition RedressingChart
        {
            get
            {
                Chart2dDefinition chartDefinition = new Chart2dDefinition("Redressing Chart");
                chartDefinition.YAxis.Title = YDM.PlungingPolynomial.YAxisTitle;
                // The y axis becomes an angle when LYY.EWXT is roll angle. Otherwise it takes the
                // plunging polynomial's measurement type.
                chartDefinition.YAxis.Measurement = YDM.LYY.EWXT == CylindricalGearProfileMeasurementType.RollAngle ? MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle : YDM.PlungingPolynomial.YAxisMeasurement.Type;
                // The x axis always shows lengths, titled after the selected thickness measure.
                chartDefinition.XAxis.Title = SelectedMeasurementMethod.GetTitle();
                chartDefinition.XAxis.Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length;
                chartDefinition.ShowLegend = true;
                // Without chart data, the chart is returned with its axes set but no series.
                if (HasChartData)
                {
                    ThicknessType measurementView = SelectedMeasurementMethod;

                    // Each series has one point per redressing step, in list order. The x value is
                    // the step's position in the selected thickness measure.
                    List<Point2D> shaverTipDataPoints = new List<Point2D>();
                    foreach (IOD<T> redressingStep in Calculation.RedressingSettings)
                    {
                        shaverTipDataPoints.Add(new Point2D(redressingStep.GetPosition(measurementView).Value,
                                                            diameterToCurrentMeasurementOnShaver(redressingStep.TipDiameter)));
                    }

                    chartDefinition.AddSeriesData("Tip", shaverTipDataPoints);

                    // The adjusted series appears only for a nonzero adjustment. For example, an
                    // adjustment of 0.2 on a step tip diameter of 150 plots the conversion of
                    // 150.2.
                    if (ShaverTipDiameterAdjustment != 0)
                    {
                        List<Point2D> adjustedTipDataPoints = new List<Point2D>();
                        foreach (IOD<T> redressingStep in Calculation.RedressingSettings)
                        {
                            adjustedTipDataPoints.Add(new Point2D(redressingStep.GetPosition(measurementView).Value,
                                                                  diameterToCurrentMeasurementOnShaver(redressingStep.TipDiameter + ShaverTipDiameterAdjustment)));
                        }
                        chartDefinition.AddSeriesData("Adjusted Tip", adjustedTipDataPoints);
                    }

                    // Start of active profile on the shaver for each step.
                    List<Point2D> shaverSapDataPoints = new List<Point2D>();
                    foreach (IOD<T> redressingStep in Calculation.RedressingSettings)
                    {
                        shaverSapDataPoints.Add(new Point2D(redressingStep.GetPosition(measurementView).Value,
                                                            diameterToCurrentMeasurementOnShaver(redressingStep.StartActiveDiameter)));
                    }
                    chartDefinition.AddSeriesData("Shaver SAP", shaverSapDataPoints);

                    // End of active profile on the shaver for each step.
                    List<Point2D> shaverEapDataPoints = new List<Point2D>();
                    foreach (IOD<T> redressingStep in Calculation.RedressingSettings)
                    {
                        shaverEapDataPoints.Add(new Point2D(redressingStep.GetPosition(measurementView).Value,
                                                            diameterToCurrentMeasurementOnShaver(redressingStep.EndActiveDiameter)));
                    }
                    chartDefinition.AddSeriesData("Shaver EAP", shaverEapDataPoints);

                    // The form series uses each step's transition point diameter.
                    List<Point2D> shaverFormDataPoints = new List<Point2D>();
                    foreach (IOD<T> redressingStep in Calculation.RedressingSettings)
                    {
                        shaverFormDataPoints.Add(new Point2D(redressingStep.GetPosition(measurementView).Value,
                                                             diameterToCurrentMeasurementOnShaver(redressingStep.TransitionPoint.Diameter)));
                    }
                    chartDefinition.AddSeriesData("Shaver Form", shaverFormDataPoints);
                }
                return chartDefinition;
            }
        }

        /// <summary>
        /// Every y value in RedressingChart passes through here, so all series share one
        /// conversion. It reads calculationData, which needs a calculation.
        /// </summary>
        private double diameterToCurrentMeasurementOnShaver(double diameter)
        {
            // The diameter goes to a roll distance on the shaver, then into the measurement
            // currently chosen for the project.
            GBD shaver = calculationData.WT;
            return shaver.PD(shaver.ED(diameter));
        }

        [DisplayName("Shaver Tip Diameter Adjustment")]
        public double ShaverTipDiameterAdjustment
        {
            get
            {
                // The adjustment is stored in the calculation's input data, so it stays with the
                // calculation and not with the view model.
                return calculationData.ShaverTipDiameterAdjustment;
            }
            set
            {
                // The value is written first, then bound views are notified.
                calculationData.ShaverTipDiameterAdjustment = value;
                onPropertyChanged(() => ShaverTipDiameterAdjustment);
            }
        }

        [DisplayName("Chart Display Method"), ReportMaxLength(56)]
        public CylindricalGearProfileMeasurementType ChartDisplay
        {
            get
            {
                return _chartDisplayMeasurement;
            }
            set
            {
                // Notifies even when the value is unchanged, unlike ProfileRangeCalculationSource.
                _chartDisplayMeasurement = value;
                onPropertyChanged(() => ChartDisplay);
            }
        }

        public Chart2dDefinition CurrentRedressingChart
        {
            get
            {
                // A manufactured-gear source or missing chart data yields no chart at all.
                if (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.ManufacturedGear || !HasChartData)
                    return null;

                // A designed-gear source always has a designed-gear calculation (HVD), which holds
                // the redressing chart of the selected redressing.
                Chart2dDefinition currentMeasurement = ((HVD<T>)Calculation).RedressingChart;

                // Only the x values change, into the ChartDisplay measurement.
                Chart2dDefinition correctMeasurement = convertToDisplayMeasurement(currentMeasurement);

                return correctMeasurement;
            }
        }

        public Chart2dDefinition CurrentRedressingChart1
        {
            get
            {
                if (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.ManufacturedGear || !HasChartData)
                    return null;

                // Root diameter redressing chart, converted in the same way as the others.
                Chart2dDefinition currentMeasurement = Calculation.RedressingRootDiameterChart;

                currentMeasurement = convertToDisplayMeasurement(currentMeasurement);

                return currentMeasurement;
            }
        }

        public Chart2dDefinition CurrentRedressingChart2
        {
            get
            {
                if (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.ManufacturedGear || !HasChartData)
                    return null;

                // Start active diameter redressing chart.
                Chart2dDefinition currentMeasurement = Calculation.RedressingStartActiveDiameterChart;

                currentMeasurement = convertToDisplayMeasurement(currentMeasurement);

                return currentMeasurement;
            }
        }

        public Chart2dDefinition CurrentRedressingChart3
        {
            get
            {
                if (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.ManufacturedGear || !HasChartData)
                    return null;

                // End active diameter redressing chart.
                Chart2dDefinition currentMeasurement = Calculation.RedressingEndActiveDiameterChart;

                currentMeasurement = convertToDisplayMeasurement(currentMeasurement);

                return currentMeasurement;
            }
        }

        public Chart2dDefinition CurrentRedressingChart4
        {
            get
            {
                if (ProfileRangeCalculationSource == ActiveProfileRangeCalculationSource.ManufacturedGear || !HasChartData)
                    return null;

                // Form redressing chart.
                Chart2dDefinition currentMeasurement = Calculation.RedressingFormChart;

                currentMeasurement = convertToDisplayMeasurement(currentMeasurement);

                return currentMeasurement;
            }
        }

        /// <summary>
        /// Builds a new chart and leaves the source untouched. Only the name and the series carry
        /// over, with y copied and x converted by the designed gear. Other settings of the source
        /// chart are not set on the new one.
        /// </summary>
        private Chart2dDefinition convertToDisplayMeasurement(Chart2dDefinition chartDefinition)
        {
            var designedGear = calculationData.DesignedGear;

            string name = chartDefinition.Name;

            Chart2dDefinition convertedChart = new Chart2dDefinition(name);

            foreach (string s in chartDefinition.SeriesNames)
            {
                var currentData = chartDefinition.SeriesDataFor(s);

                // Select is deferred, so ConvertMeasurement runs when the sequence is enumerated
                // and reads ChartDisplay at that moment.
                var displayConversion = currentData.Select(x =>
                {
                    var currentMeasurement = designedGear.ConvertMeasurement(x.X, ChartDisplay);
                    return new Point2D(currentMeasurement, x.Y);
                });

                convertedChart.AddSeriesData(s, displayConversion);
            }

            convertedChart.XAxis.Title = ChartDisplay.GetTitle();
            // Roll angle gives an angle axis; every other display type gives a length axis.
            if (ChartDisplay == CylindricalGearProfileMeasurementType.RollAngle)
            {
                convertedChart.XAxis.Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle;
            }
            else
            {
                convertedChart.XAxis.Measurement = MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length;
            }

            // The y title is cleared, so the source chart's y axis title does not carry over.
            convertedChart.YAxis.Title = string.Empty;

            return convertedChart;
        }
        #endregion

        [DisplayName("Active Profile Range Calculation Source")]
        public ActiveProfileRangeCalculationSource ProfileRangeCalculationSource
        {
            get
            {
                // Stored in calculationData.AG, so it follows the calculation.
                return calculationData.AG;
            }
            set
            {
                // Writes and notifies only on an actual change, so setting the same value raises
                // no event.
                if (calculationData.AG != value)
                {
                    calculationData.AG = value;
                    onPropertyChanged(() => ProfileRangeCalculationSource);
                }
            }
        }

        protected override void updateStatus(HAL status)
        {
            // The base status is gathered first. The calculation's own status is then passed to
            // FZRG when a calculation exists.
            base.updateStatus(status);

            if (Calculation != null) status.FZRG(Calculation.Status);
        }

        [DisplayName("Use Shaver From Database?")]
        public bool UseShaverFromDatabase
        {
            get
            {
                // Without a gear this is false. Otherwise the database's MAV decides it for the
                // calculation's current WT.
                if (Gear == null) return false;
                return Gear.ShaverDatabase.MAV(Calculation.LUJT.WT);
            }
            set
            {
                // Compares with the current computed state. Switching on loads Gear.Shaver, and
                // switching off installs a new shaver built from the current one. A notification
                // is raised either way.
                if (UseShaverFromDatabase != value)
                {
                    if (value)
                    {
                        Calculation.HMJT(Gear.Shaver);
                    }
                    else
                    {
                        Calculation.HMJT(createNewShaverBasedOnCurrent());
                    }
                }
                onPropertyChanged(() => UseShaverFromDatabase);
            }
        }

        [DisplayName("Add Shaver to Database")]
        public BackgroundOperation AddShaverToDatabase
        {
            get
            {
                return new BackgroundOperation("Add", token =>
                {
                    // A new shaver is built, added under its Name through KAV, then set on the
                    // calculation, so later reads of UseShaverFromDatabase ask MAV about it.
                    GBD newShaver = createNewShaverBasedOnCurrent();
                    Gear.ShaverDatabase.KAV(newShaver.Name, newShaver);
                    Calculation.HMJT(newShaver);
                })
                {
                    DescriptionOverride = "Adding Shaver to Database"
                };
            }
        }

        [DisplayName("Shaver"), ListWithSelectedItem]
        public ListWithSelectedItem<GBD> ShaverFromDatabase
        {
            get
            {
                // The list is ordered by the string form of each shaver's JNV, with selectedShaver
                // preselected.
                return new ListWithSelectedItem<GBD>(
                    selectedShaver,
                    Gear.ShaverDatabase.XCV.ToList().OrderBy(x => x.JNV.ToString()));
            }
            set
            {
                // Applies the picked shaver to the calculation; the list part of value is ignored.
                Calculation.HMJT(value.SelectedItem as GBD);
            }
        }

        private GBD selectedShaver
        {
            get
            {
                // When the database shaver is not in use, the gear's own shaver is shown as the
                // selection.
                if (UseShaverFromDatabase == false)
                    return Gear.Shaver;

                return Calculation.LUJT.WT;
            }
        }

        public ShavingDynamicsViewModel<T> DataContextForResultsTabs
        {
            get
            {
                // While there are errors the results tabs get no data context, so they show
                // nothing bound.
                if (HasErrors)
                    return null;

                return this;
            }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Properties left out of reports: the base ones, a fixed set, then extra ones chosen by
        /// the current state.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                yield return () => RedressingSettings;
                yield return () => Calculate;
                yield return () => Calculation;
                yield return () => ShaverFromDatabase;
                yield return () => ShaverTipDiameterAdjustment;

                // The source choice is hidden when there is no calculation to hold it.
                if (Calculation == null)
                    yield return () => ProfileRangeCalculationSource;

                if (!HasChartData)
                    yield return () => RedressingChart;

                // With no gear, && short-circuits, so UseShaverFromDatabase is never evaluated and
                // the shaver list is hidden.
                if (!(Gear != null && UseShaverFromDatabase))
                    yield return () => ShaverFromDatabase;

                if (Gear == null)
                    yield return () => UseShaverFromDatabase;

                // Adding to the database is offered only with a gear whose shaver is not already
                // from the database.
                if (!(Gear != null && !UseShaverFromDatabase))
                    yield return () => AddShaverToDatabase;
            }
        }
        /// <summary>
        /// Every read goes through Calculation, so callers need a non-null calculation.
        /// </summary>
        private GOD<T> calculationData
        {
            get
            {
                return Calculation.LUJT;
            }
        }
        #endregion

        #region Disposable

        public override void Dispose()
        {
            base.Dispose();

            // The base is disposed first, then the gear's configuration reference is dropped.
            shavingDynamicsConfiguration = null;
        }

        #endregion
    }
}
