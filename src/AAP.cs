/*
 * Holds the general transmission settings and produces the application factor K_A. Every setter
 * stores its field and then calls Changed, so each edit raises one notification, even one that
 * stores the same value. VXTT combines three fields: the table value chosen by the driving and
 * driven characteristics, the user's value, and the look-up flag. Writing VXTT splits an
 * Overridable back into those fields.
 */
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The application of the transmission and its application factor, which is looked up from the
    // working characteristics of the driving and driven machines (ISO 6336-1 Table A.1) unless the
    // user gives it.
    [Description("General Transmission Properties")]
    public sealed class AAP : CALLEMEXObjectBase
    {
        // Rows: driving machine; columns: driven machine (uniform, light, moderate, heavy shocks).
        private static readonly double[,] ApplicationFactors =
        {
            { 1.00, 1.25, 1.50, 1.75 },
            { 1.10, 1.35, 1.60, 1.85 },
            { 1.25, 1.50, 1.75, 2.00 },
            { 1.50, 1.75, 2.00, 2.25 }
        };

        [BJV("Application")] private TransmissionApplications application = TransmissionApplications.Industrial;
        [BJV("WindTurbineStandard")] private WindTurbineStandards windTurbineStandard = WindTurbineStandards.NotWindTurbine;
        /// <summary>
        /// Both characteristics are cast to int to index ApplicationFactors, so their enum values
        /// must lie between 0 and 3.
        /// </summary>
        [BJV("DrivingMachineCharacteristics")] private WorkingCharacteristics driving = WorkingCharacteristics.Uniform;
        [BJV("DrivenMachineCharacteristics")] private WorkingCharacteristics driven = WorkingCharacteristics.Uniform;
        [BJV("LookUpApplicationFactor")] private bool lookUpApplicationFactor = true;
        [BJV("UserSpecifiedApplicationFactor")] private double userApplicationFactor = 1.0;
        [BJV("GearingType")] private GearingTypes gearingType = GearingTypes.Commercial;
        [BJV("TorqueTolerance")] private double torqueTolerance = 1e-6;

        /// <summary>
        /// Raised after OnChanged by every setter, always with UpdateRequirements.ReCalc and false.
        /// </summary>
        public event ChangeEventHandler AU;

        [SFL("Application")]
        public TransmissionApplications TCUT { get => application; set { application = value; Changed(); } }

        [SFL("Wind Turbine Standard")]
        public WindTurbineStandards GCUT { get => windTurbineStandard; set { windTurbineStandard = value; Changed(); } }

        [SFL("Driving Machine Characteristics")]
        public WorkingCharacteristics NKDG { get => driving; set { driving = value; Changed(); } }

        [SFL("Driven Machine Characteristics")]
        public WorkingCharacteristics OKDG { get => driven; set { driven = value; Changed(); } }

        [SFL("Look Up Application Factor")]
        public bool WKDG { get => lookUpApplicationFactor; set { lookUpApplicationFactor = value; Changed(); } }

        [SFL("User Specified Application Factor", MeasurementType.Unitless)]
        public double JDRT { get => userApplicationFactor; set { userApplicationFactor = value; Changed(); } }

        // The application factor: looked up, or overridden by the user's value.
        [SFL("Application Factor", "K<sub>A</sub>", MeasurementType.Unitless)]
        public Overridable<double> VXTT
        {
            // The table value is computed on every get, even when the user value applies. For
            // example, (int)driving 2 and (int)driven 1 give 1.50. The override flag is the
            // inverse of the look-up flag.
            get => new Overridable<double>(ApplicationFactors[(int)driving, (int)driven], userApplicationFactor, !lookUpApplicationFactor) { CalculatedString = "From Working Characteristics" };
            set
            {
                // Clearing Overridden returns to the look-up, but the override value is still
                // stored, so it comes back if the override is switched on again.
                lookUpApplicationFactor = !value.Overridden;
                userApplicationFactor = value.OverrideValue;
                Changed();
            }
        }

        [SFL("Gearing Type")]
        public GearingTypes ZNUT { get => gearingType; set { gearingType = value; Changed(); } }

        // Torques within this of zero count as zero.
        [SFL("Torque Tolerance", MeasurementType.Torque)]
        public double GKDG { get => torqueTolerance; set { torqueTolerance = value; Changed(); } }

        private void Changed()
        {
            // OnChanged runs before AU, so base-class listeners see the change first.
            OnChanged();
            AU?.Invoke(this, new AEG(UpdateRequirements.ReCalc, false));
        }
    }
}
