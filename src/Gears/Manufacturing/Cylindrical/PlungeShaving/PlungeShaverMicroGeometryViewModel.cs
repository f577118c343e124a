/*
 * Presents a plunge shaver micro geometry (UVD) to the UI as per-flank profile and lead input
 * lists, plus 2D and 3D chart definitions built from them. Every getter reads the wrapped object
 * live, and each chart is rebuilt from a fresh default template on every read. The UI therefore
 * refreshes only when PropertyChanged is raised, either by the flank-sharing setter or by
 * Update(), which callers must invoke after the micro geometry is changed elsewhere. When both
 * flanks share geometry, the right-flank input lists and the 2D right-flank charts come from the
 * left flank's data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
    public class PlungeShaverMicroGeometryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The only state the view model keeps; it is never reassigned, so every property reflects
        /// the current contents of this object.
        /// </summary>
        private readonly UVD plungeShaverMicroGeometry;

        /// <summary>
        /// No null check is made here, so a null argument fails only when a property is first read.
        /// </summary>
        public PlungeShaverMicroGeometryViewModel(UVD microGeometry)
        {
            plungeShaverMicroGeometry = microGeometry;
        }

        public UVD PlungeShaverMicroGeometry
        {
            get { return plungeShaverMicroGeometry; }
        }

        public bool BothFlanksHaveTheSameMicroGeometry
        {
            get
            {
                return plungeShaverMicroGeometry.LMJT;
            }
            set
            {
                // Written straight through to the micro geometry; the view model keeps no copy of
                // the flag.
                plungeShaverMicroGeometry.LMJT = value;
                // Update UI
                onPropertyChanged(() => BothFlanksHaveTheSameMicroGeometry);
                // The right-flank getters switch their source on this flag, so each is
                // re-announced; left-flank properties do not depend on it and are not raised.
                onPropertyChanged(() => ProfileInputsRight);
                onPropertyChanged(() => LeadInputsRight);
                onPropertyChanged(() => TotalModificationRightChartDefinition);
                onPropertyChanged(() => ProfileRightChartDefinition);
                onPropertyChanged(() => LeadRightChartDefinition);
            }
        }

        public bool IsDesignModeMicroGeometry
        {
            // This value is announced only from Update(), so a change of definition type shows up
            // only after Update() is called.
            get { return PlungeShaverMicroGeometry.QUET == MicroGeometryDefinitionType.Design; }
        }

        /// <summary>
        /// The profile relief of the left flank against diameter.
        /// </summary>
        public CEN ProfileInputsLeft
        {
            get { return PlungeShaverMicroGeometry.YBET.YUET; }
        }

        /// <summary>
        /// The lead relief of the left flank against the face width position.
        /// </summary>
        public CEN LeadInputsLeft
        {
            get { return PlungeShaverMicroGeometry.YBET.IUET; }
        }

        public CEN ProfileInputsRight
        {
            // With shared geometry this returns the left flank's profile inputs, and the BBET
            // profile data is ignored.
            get { return BothFlanksHaveTheSameMicroGeometry ? ProfileInputsLeft : PlungeShaverMicroGeometry.BBET.YUET; }
        }

        public CEN LeadInputsRight
        {
            get { return BothFlanksHaveTheSameMicroGeometry ? LeadInputsLeft : PlungeShaverMicroGeometry.BBET.IUET; }
        }

        // where changes from other parts of the UI require the view mode to retrieve changes
        public void Update() {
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
                Chart3dDefinition chartDefinition = totalModificationDefaultChartDefinition();
                // The flank's relief surface is charted together with scatter points at the HEJT
                // points of interest: x is JRV on the Face Width axis, y is OXV on the Radius axis
                // and z is the summed relief.
                chartDefinition.Data = new List<FYP> { PlungeShaverMicroGeometry.SYET };
                chartDefinition.Points = PlungeShaverMicroGeometry.HEJT.Select(p =>
                {
                    var point = new QZP(p.JRV, p.OXV, modificationAt(PlungeShaverMicroGeometry.YBET, p));
                    return new PointForChart3dDefinition(ref point);
                }).ToList();
                return chartDefinition;
            }
        }

        public Chart3dDefinition TotalModificationRightChartDefinition
        {
            get
            {
                Chart3dDefinition chartDefinition = totalModificationDefaultChartDefinition();
                chartDefinition.Data = new List<FYP> { PlungeShaverMicroGeometry.ZYET };
                chartDefinition.Points = PlungeShaverMicroGeometry.TEJT.Select(p =>
                {
                    // Unlike the right-flank input lists, this chart always reads BBET and TEJT,
                    // whatever the flank-sharing flag says.
                    var point = new QZP(p.JRV, p.OXV, modificationAt(PlungeShaverMicroGeometry.BBET, p));
                    return new PointForChart3dDefinition(ref point);
                }).ToList();
                return chartDefinition;
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void onPropertyChanged(Expression<PropertyAccessor> expression)
        {
            // The property is named by an expression rather than a string, so a property rename is
            // checked at compile time.
            PropertyChanged.OnMemberChanged(this, expression);
        }

        #endregion

        #region Profile and Lead 2D Charts

        public Chart2dDefinition LeadLeftChartDefinition
        {
            get
            {
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                // Each input becomes a point with ROA on the x axis (Lead Modification) and QOA on
                // the y axis (Face Width).
                chartDefinition.AddSeriesData(string.Empty, LeadInputsLeft.Select(p => new UZP(p.ROA, p.QOA)));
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
                // Follows the sharing flag through LeadInputsRight, so with shared geometry it
                // draws the same data as the left lead chart.
                chartDefinition.AddSeriesData(string.Empty, LeadInputsRight.Select(p => new UZP(p.ROA, p.QOA)));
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
                // QOA is stored as a diameter and is converted into the project's profile
                // measurement before plotting, so the y axis matches the title taken from the same
                // setting.
                chartDefinition.AddSeriesData(string.Empty, ProfileInputsLeft.ConvertAll(v => new UZP(v.ROA, diameterToCurrentMeasurementOnShaver(v.QOA))));
                chartDefinition.YAxis.Measurement = profileMeasurementType;
                chartDefinition.YAxis.Title = YDM.LYY.EWXT.GetTitle();
                chartDefinition.XAxis.Title = "Profile Modification";
                return chartDefinition;
            }
        }

        public Chart2dDefinition ProfileRightChartDefinition
        {
            get
            {
                Chart2dDefinition chartDefinition = profileChartDefaultDefinition();
                chartDefinition.AddSeriesData(string.Empty, ProfileInputsRight.ConvertAll(v => new UZP(v.ROA, diameterToCurrentMeasurementOnShaver(v.QOA))));
                chartDefinition.YAxis.Measurement = profileMeasurementType;
                chartDefinition.YAxis.Title = YDM.LYY.EWXT.GetTitle();
                chartDefinition.XAxis.Title = "Profile Modification";
                return chartDefinition;
            }
        }

        private double diameterToCurrentMeasurementOnShaver(double diameter)
        {
            EYM gear = plungeShaverMicroGeometry.VUET;
            // The diameter goes through CGM.ED and the result through CGM.PD, both against the
            // micro geometry's gear VUET.
            double value = CGM.ED(gear, diameter);
            return CGM.PD(gear, value);
        }

        /// <summary>
        /// The project's profile measurement is charted in angle units for a roll angle and as a
        /// length otherwise.
        /// </summary>
        private static MeasurementType profileMeasurementType =>
            YDM.LYY.EWXT == CylindricalGearProfileMeasurementType.RollAngle ? MeasurementType.Angle : MeasurementType.LENGTH;

        /// <summary>
        /// The total relief of a flank at a point of interest: the lead relief at its face width
        /// position plus the profile relief at its diameter, as the flank's total relief surface
        /// (DRD.PUET) takes them.
        /// </summary>
        private static double modificationAt(DRD flank, HWD point)
        {
            // The point stores a radius, so it is doubled for the profile lookup: a point with JRV
            // 10 and OXV 40 gives IUET.MUET(10) plus BNUT(10, 80).
            return flank.IUET.MUET(point.JRV) + flank.BNUT(point.JRV, 2 * point.OXV);
        }

        private Chart3dDefinition totalModificationDefaultChartDefinition()
        {
            // A new definition is built on each call, so each chart getter can set its own data
            // and points without affecting other charts.
            var chartDefinition = new Chart3dDefinition("Total Modification");
            chartDefinition.ChartLegendDefinition.Visible = false;
            chartDefinition.RainbowColours = true;
            chartDefinition.XAxis.Title = "Face Width";
            chartDefinition.XAxis.Measurement = MeasurementType.LENGTH;
            chartDefinition.YAxis.Title = "Radius";
            chartDefinition.YAxis.Measurement = MeasurementType.LENGTH;
            chartDefinition.ZAxis.Title = "Modification";
            // Modification is measured in the small length unit, while face width and radius use
            // the ordinary length unit.
            chartDefinition.ZAxis.Measurement = MeasurementType.LENGTH_SMALL;
            return chartDefinition;
        }

        private Chart2dDefinition profileChartDefaultDefinition()
        {
            // Shared by the lead and profile charts; callers set the y axis measurement and both
            // titles after creating it.
            var chartDefinition = new Chart2dDefinition("Profile Chart");
            chartDefinition.XAxis.Measurement = MeasurementType.LENGTH_SMALL;
            chartDefinition.ChartLegendDefinition.Visible = false;
            return chartDefinition;
        }

        #endregion
    }
}
