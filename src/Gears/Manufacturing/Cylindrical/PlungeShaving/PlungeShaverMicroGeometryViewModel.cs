using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
    public class PlungeShaverMicroGeometryViewModel : INotifyPropertyChanged
    {
        private readonly ShaverMicroGeometry plungeShaverMicroGeometry;

        public PlungeShaverMicroGeometryViewModel(ShaverMicroGeometry microGeometry)
        {
            plungeShaverMicroGeometry = microGeometry;
        }

        public ShaverMicroGeometry PlungeShaverMicroGeometry
        {
            get { return plungeShaverMicroGeometry; }
        }

        public bool BothFlanksHaveTheSameMicroGeometry
        {
            get
            {
                return plungeShaverMicroGeometry.SameMicroGeometryOnBothFlanks;
            }
            set
            {
                plungeShaverMicroGeometry.SameMicroGeometryOnBothFlanks = value;
                // Update UI
                onPropertyChanged(() => BothFlanksHaveTheSameMicroGeometry);
                // The right-flank inputs and charts read from the left flank while the flag is
                // set, so every right-side binding has to be refreshed when it flips, or the
                // screen keeps showing the previous flank's data.
                onPropertyChanged(() => ProfileInputsRight);
                onPropertyChanged(() => LeadInputsRight);
                onPropertyChanged(() => TotalModificationRightChartDefinition);
                onPropertyChanged(() => ProfileRightChartDefinition);
                onPropertyChanged(() => LeadRightChartDefinition);
            }
        }

        public bool IsDesignModeMicroGeometry
        {
            get { return PlungeShaverMicroGeometry.DefinitionType == MicroGeometryDefinitionType.Design; }
        }

        public Inputs1stOrderProfile ProfileInputsLeft
        {
            get { return PlungeShaverMicroGeometry.LeftFlank.ProfileInputs.ValueAs<Inputs1stOrderProfile>(); }
        }

        public Inputs2ndOrderLead LeadInputsLeft
        {
            get { return PlungeShaverMicroGeometry.LeftFlank.LeadInputs; }
        }

        public Inputs1stOrderProfile ProfileInputsRight
        {
            // With both flanks sharing one definition, this returns the left inputs object itself,
            // so an edit made through the right-side inputs lands on the left flank.
            get { return BothFlanksHaveTheSameMicroGeometry ? ProfileInputsLeft : PlungeShaverMicroGeometry.RightFlank.ProfileInputs.ValueAs<Inputs1stOrderProfile>(); }
        }

        public Inputs2ndOrderLead LeadInputsRight
        {
            // Same rule as the profile inputs: with a shared definition, the left lead inputs are
            // returned and edited in place of the right ones.
            get { return BothFlanksHaveTheSameMicroGeometry ? LeadInputsLeft : PlungeShaverMicroGeometry.RightFlank.LeadInputs; }
        }

        // where changes from other parts of the UI require the view mode to retrieve changes
        public void Update() {
            // The chart properties build a new definition on every read, so raising these
            // notifications is the only way the charts pick up changes made elsewhere on the
            // screen.
            onPropertyChanged(() => LeadLeftChartDefinition);
            onPropertyChanged(() => LeadRightChartDefinition);
            onPropertyChanged(() => ProfileLeftChartDefinition);
            onPropertyChanged(() => ProfileRightChartDefinition);
            onPropertyChanged(() => TotalModificationLeftChartDefinition);
            onPropertyChanged(() => TotalModificationRightChartDefinition);
            onPropertyChanged(() => IsDesignModeMicroGeometry);
        }

        public Chart3dDefinition TotalModificationLeftChartDefinition
        {
            get
            {
                // Each read builds a new chart from the stored total modification, so bindings
                // never hold on to a stale chart object.
                Chart3dDefinition chartDefinition = totalModificationDefaultChartDefinition();
                chartDefinition.Data = PlungeShaverMicroGeometry.LeftTotalModification.ConvertTo<MatrixXYZ>();
                chartDefinition.Points = PlungeShaverMicroGeometry.LeftModificationPoints.Select(p =>
                {
                    // Points go in as X face width, Y radius, Z modification, matching the axes
                    // set in totalModificationDefaultChartDefinition.
                    var point = new QZP(p.FaceWidth, p.Radius, p.Modification);
                    return new PointForChart3dDefinition(ref point);
                }).ToList();
                return chartDefinition;
            }
        }

        /// <summary>
        /// Unlike the 2D right charts, this reads the right total modification directly and never
        /// falls back to the left flank, even with a shared definition.
        /// </summary>
        public Chart3dDefinition TotalModificationRightChartDefinition
        {
            get
            {
                Chart3dDefinition chartDefinition = totalModificationDefaultChartDefinition();
                chartDefinition.Data = PlungeShaverMicroGeometry.RightTotalModification.ConvertTo<MatrixXYZ>();
                chartDefinition.Points = PlungeShaverMicroGeometry.RightModificationPoints.Select(p =>
                {
                    var point = new QZP(p.FaceWidth, p.Radius, p.Modification);
                    return new PointForChart3dDefinition(ref point);
                }).ToList();
                return chartDefinition;
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifications name properties by lambda rather than by string, so renaming a property
        /// keeps its notification in step.
        /// </summary>
        protected void onPropertyChanged(Expression<PropertyAccessor> expression)
        {
            PropertyChanged.OnMemberChanged(this, expression);
        }

        #endregion

        #region Profile and Lead 2D Charts

        public Chart2dDefinition LeadLeftChartDefinition
        {
            get
            {
                // The lead chart reuses the profile chart defaults, so its X axis is the
                // modification in the small length unit and Y carries face width.
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                chartDefinition.AddSeriesData(string.Empty, LeadInputsLeft.Points);
                chartDefinition.YAxis.Measurement = MeasurementType.LENGTH;
                chartDefinition.YAxis.Title = "Face Width";
                chartDefinition.XAxis.Title = "Lead Modification";
                return chartDefinition;
            }
        }

        public Chart2dDefinition LeadRightChartDefinition
        {
            get
            {
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                chartDefinition.AddSeriesData(string.Empty, LeadInputsRight.Points);
                chartDefinition.YAxis.Measurement = MeasurementType.LENGTH;
                chartDefinition.YAxis.Title = "Face Width";
                chartDefinition.XAxis.Title = "Lead Modification";
                return chartDefinition;
            }
        }

        public Chart2dDefinition ProfileLeftChartDefinition
        {
            get
            {
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                // Profile points are stored against diameter; each position is converted to the
                // project's current profile measurement so the Y axis matches the measurement type
                // and title set below.
                chartDefinition.AddSeriesData(string.Empty, ProfileInputsLeft.Points.ConvertAll(v => new ModificationPair(v.Modification, diameterToCurrentMeasurementOnShaver(v.Position))));
                chartDefinition.YAxis.Measurement = MeasurementSettings.Project.ProfileMeasurement.Type;
                chartDefinition.YAxis.Title = MeasurementSettings.Project.ProfileMeasurementTitle;
                chartDefinition.XAxis.Title = "Profile Modification";
                return chartDefinition;
            }
        }

        public Chart2dDefinition ProfileRightChartDefinition
        {
            get
            {
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                chartDefinition.AddSeriesData(string.Empty, ProfileInputsRight.Points.ConvertAll(v => new ModificationPair(v.Modification, diameterToCurrentMeasurementOnShaver(v.Position))));
                chartDefinition.YAxis.Measurement = MeasurementSettings.Project.ProfileMeasurement.Type;
                chartDefinition.YAxis.Title = MeasurementSettings.Project.ProfileMeasurementTitle;
                chartDefinition.XAxis.Title = "Profile Modification";
                return chartDefinition;
            }
        }

        /// <summary>
        /// The conversion is done in two steps: from diameter to the shaver's profile measurement,
        /// then into the measurement currently chosen for the project.
        /// </summary>
        private double diameterToCurrentMeasurementOnShaver(double diameter)
        {
            // The shaver is cast to CylindricalGearDesign for this conversion only; the next call
            // takes it uncast.
            double value = ProfileMeasurementConversions.FromDiameter((CylindricalGearDesign)plungeShaverMicroGeometry.Shaver, diameter);
            return ProfileMeasurementConversions.ToCurrentMeasurement(plungeShaverMicroGeometry.Shaver, value);
        }

        private Chart3dDefinition totalModificationDefaultChartDefinition()
        {
            var chartDefinition = new Chart3dDefinition("Total Modification");
            chartDefinition.ChartLegendDefinition.Visible = false;
            chartDefinition.RainbowColours = true;
            chartDefinition.XAxis.Title = "Face Width";
            chartDefinition.XAxis.Measurement = MeasurementType.LENGTH;
            chartDefinition.YAxis.Title = "Radius";
            chartDefinition.YAxis.Measurement = MeasurementType.LENGTH;
            chartDefinition.ZAxis.Title = "Modification";
            chartDefinition.ZAxis.Measurement = MeasurementType.LENGTH_SMALL;
            return chartDefinition;
        }

        /// <summary>
        /// This shared base keeps the single unnamed series and the hidden legend the same on all
        /// four profile and lead charts.
        /// </summary>
        private Chart2dDefinition profileChartDefaultDefinition()
        {
            var chartDefinition = new Chart2dDefinition("Profile Chart");
            chartDefinition.XAxis.Measurement = MeasurementType.LENGTH_SMALL;
            chartDefinition.ChartLegendDefinition.Visible = false;
            return chartDefinition;
        }

        #endregion
    }
}
