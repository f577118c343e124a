/*
 * Presents a plunge shaving dynamics analysis and keeps it in step with the singleton VND.LYY
 * settings. Its calculation is the PlungeAnalysis of the shared shaving dynamics configuration.
 * The constructor adds the instance to the settings' Changed callbacks and Dispose removes it, so
 * an instance keeps getting callbacks until it is disposed. On each callback the calculation's
 * VUJT is invoked before a change notification is raised. The analysis Z plane is shown as a
 * position between zero and HG.JRV but stored as the offset DG, where a DG of zero maps to half of
 * HG.JRV.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics
{
    [Description("Plunge Shaving Dynamics View Model")]
    public class PlungeShavingDynamicsViewModel : ShavingDynamicsViewModel<FOD>, ZSO
    {
        private static readonly TranslatableString0Parameters gearZPlaneGreaterThanFaceWidthRange =
            "The gear analysis Z plane is greater than the maximum gear face width.";
        private static readonly TranslatableString0Parameters gearZPlaneLessThanFaceWidthRange =
            "The gear analysis Z plane is less than the minimum gear face width.";

        public PlungeShavingDynamicsViewModel()
            : base(CylindricalMftFinishingMethods.PlungeShaving)
        {
            VND settings = VND.LYY;
            // Adds this view model to the singleton settings' Changed callbacks without replacing
            // the existing ones. The singleton keeps a reference to this instance until Dispose.
            settings.Changed = CallBacks.Combine(settings.Changed, (ZSO)this);
        }

        public override void Dispose()
        {
            base.Dispose();

            // A disposed view model has no calculation, so it stops listening to the settings.
            VND settings = VND.LYY;
            settings.Changed = CallBacks.Remove(settings.Changed, (ZSO)this);
        }

        /// <summary>
        /// Runs on any settings change. VUJT is called with a null sender and empty event args
        /// before the parameterless onPropertyChanged, so the calculation reacts before bound views
        /// refresh.
        /// </summary>
        void ZSO.CallBack(object sender)
        {
            Calculation.VUJT(null, new EventArgs());
            onPropertyChanged();
        }

        protected override BOD<FOD> createGearCalculation(GOD<FOD> data)
        {
            return ShavingDynamicsGearCalculation.Create(data);
        }

        protected override BOD<FOD> shavingDynamicsCalculation
        {
            get
            {
                // With no configuration there is no plunge analysis, so null is returned and no
                // analysis is created.
                if (shavingDynamicsConfiguration == null)
                {
                    return null;
                }
                // On first access, reading PlungeAnalysis creates the analysis, so this getter can
                // allocate.
                return shavingDynamicsConfiguration.PlungeAnalysis;
            }
        }

        [ShortName("Transverse Plane on Gear for Analysis", MeasurementType.LengthShort)]
        public double GearAnalysisZPlane
        {
            get
            {
                // Example: with HG.JRV of 20 and DG of -3, the plane reads -3 + 10 = 7.
                return Calculation.LUJT.DG + Calculation.LUJT.HG.JRV / 2;
            }
            set
            {
                // A value equal to the current one skips both validation and notification.
                if (GearAnalysisZPlane != value)
                {
                    // Valid inputs run from 0 to HG.JRV inclusive. A value outside that range
                    // throws before DG is touched.
                    if (value > Calculation.LUJT.HG.JRV)
                    {
                        throw new ArgumentException(gearZPlaneGreaterThanFaceWidthRange.ToString());
                    }
                    if (value < 0)
                    {
                        throw new ArgumentException(gearZPlaneLessThanFaceWidthRange.ToString());
                    }
                    // This inverts the getter: setting 12 with HG.JRV of 20 stores DG as 12 - 10 =
                    // 2.
                    Calculation.LUJT.DG = value - Calculation.LUJT.HG.JRV / 2;
                    onPropertyChanged(() => GearAnalysisZPlane);
                }
            }
        }

        [ExpandableProperty("Settings")]
        public VND Settings
        {
            get
            {
                return VND.LYY;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // The base entries come first. GearAnalysisZPlane is added as invalid unless the
                // settings' BTJT is CustomSpecify.
                if (VND.LYY.BTJT != VND.PlungeShavingDynamicsSection.CustomSpecify)
                {
                    yield return () => GearAnalysisZPlane;
                }
            }
        }

        public override string Name
        {
            get
            {
                return "Plunge Shaving Dynamics Analysis";
            }
        }

        protected override GBD createNewShaverBasedOnCurrent()
        {
            // The new shaver is built from the current calculation's LUJT.WT.
            return new GBD(Calculation.LUJT.WT);
        }
    }
}
