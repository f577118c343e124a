using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

namespace CALLEMEX
{
    [Description("Cylindrical Manufactured Gear Set Duty Cycle")]
    public sealed class CylindricalManufacturedGearSetDutyCycle : GearSetDutyCycle
    {
        public CylindricalManufacturedGearSetDutyCycle(CylindricalManufacturingConfiguration configuration, string name)
            : base(configuration, false, name)
        {
        }

        public override GearDutyCycleAnalysis CreateAnalysis(GearDesignAnalysis gearAnalysis)
        {
            // The cast throws if a non-cylindrical analysis is passed in.
            return new CylindricalManufacturedGearDutyCycle((CylindricalGearDesignAnalysis)gearAnalysis, this);
        }

        public override GearMeshDutyCycleAnalysis CreateAnalysis(GearMeshDesignAnalysis meshAnalysis)
        {
            return new CylindricalManufacturedGearMeshDutyCycle((CylindricalGearMeshDesignAnalysis)meshAnalysis, this);
        }

        public IEnumerable<CylindricalManufacturedGearSetLoadCase> CylindricalLoadCases
        {
            // Every load case analysis must be a cylindrical manufactured load case, or
            // enumeration throws.
            get { return LoadCaseAnalyses.Cast<CylindricalManufacturedGearSetLoadCase>(); }
        }

        /// <summary>
        /// Status also takes in the configuration and the rating, so faults in either show on this
        /// duty cycle.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            status.Include(((CALLEMEXObjectBase)Configuration).Status);
            status.Include(((CALLEMEXObjectBase)Rating).Status);
        }

        [ExpandableProperty("Rating")]
        public DutyCycleRating Rating
        {
            get
            {
                // A new rating is built on every read from the current load cases, so repeated
                // access does the work again and yields a new instance.
                var rating = new DutyCycleRating(ManufacturingConfiguration.GearSetDesign, DutyCycleName);
                foreach (var loadCase in CylindricalLoadCases)
                {
                    rating.AddLoadCaseRating(loadCase.Rating);
                }
                return rating;
            }
        }

        [ExpandableProperty("Manufacturing Configuration")]
        public CylindricalManufacturingConfiguration ManufacturingConfiguration
        {
            get { return (CylindricalManufacturingConfiguration)Configuration; }
        }

        public override ReportableObject GetReportObject(CustomReporterDisplayTypes displayType)
        {
            // This display type reports the manufacturing configuration instead of the duty cycle.
            if (displayType == (CustomReporterDisplayTypes)1)
            {
                return ManufacturingConfiguration;
            }
            return base.GetReportObject(displayType);
        }
    }
}
