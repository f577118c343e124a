/*
 * Holds the inputs and results of a conical gear rating. One abstract class carries per-gear data:
 * tooth count, size and bending geometry factors, material and allowable stresses. The other
 * carries per-mesh factors, loads, and the resulting contact stress and safety factors. Neither
 * class computes anything: each property is a plain get/set over its field with no checks, so
 * derived types or outside code must fill and read the values. Several doubles start as NaN so an
 * unset value differs from zero, and overridable factors are kept as Overridable<double> wrappers.
 */
namespace CALLEMEX
{
    /// <summary>
    /// The Description text is metadata that System.ComponentModel consumers can read as a display
    /// label for the type.
    /// </summary>
    [System.ComponentModel.Description("AGMA Gleason Conical Rateable Gear")]
    public abstract class AgmaGleasonConicalRateableGear : UOG
    {
        /// <summary>
        /// The size factor starts at 0, not NaN, so an unset size factor reads as a real zero.
        /// </summary>
        private double sizeFactor;
        /// <summary>
        /// NaN marks the geometry factor as unset. NaN compares unequal to everything, itself
        /// included, so callers must test it with double.IsNaN rather than ==.
        /// </summary>
        private double bendingGeometryFactor = double.NaN;
        private THD gearMaterial;
        /// <summary>
        /// The allowable stresses start as NaN, and any arithmetic on an unset one yields NaN (for
        /// example NaN / 2 is NaN). A missing value therefore spreads into results instead of
        /// raising an error.
        /// </summary>
        private double allowableBendingStress = double.NaN;
        private double allowableContactStress = double.NaN;
        /// <summary>
        /// The tooth count defaults to 0, and the setter accepts zero or negative counts without
        /// complaint.
        /// </summary>
        private int numberOfTeeth;

        protected AgmaGleasonConicalRateableGear()
        {
        }
        public double SizeFactor
        {
            get { return this.sizeFactor; }
            set { this.sizeFactor = value; }
        }
        public double BendingGeometryFactor
        {
            get { return this.bendingGeometryFactor; }
            set { this.bendingGeometryFactor = value; }
        }
        public THD GearMaterial
        {
            get { return this.gearMaterial; }
            set { this.gearMaterial = value; }
        }
        public double AllowableBendingStress
        {
            get { return this.allowableBendingStress; }
            set { this.allowableBendingStress = value; }
        }
        public double AllowableContactStress
        {
            get { return this.allowableContactStress; }
            set { this.allowableContactStress = value; }
        }
        public int NumberOfTeeth
        {
            get { return this.numberOfTeeth; }
            set { this.numberOfTeeth = value; }
        }
    }

    [System.ComponentModel.Description("AGMA Gleason Conical Rateable Mesh")]
    public abstract class AgmaGleasonConicalRateableMesh : MOG
    {
        /// <summary>
        /// These three factors start as NaN, like the gear's unset values, so their absence can be
        /// detected with double.IsNaN.
        /// </summary>
        private double pittingGeometryFactor = double.NaN;
        private double dynamicFactor = double.NaN;
        private double loadDistributionFactor = double.NaN;
        /// <summary>
        /// The Overridable fields are not initialized here. They hold
        /// default(Overridable&lt;double&gt;) until a derived type or caller assigns them.
        /// </summary>
        private CALLEMEX.Utility.Property.Overridable<double> overloadFactor;
        private CALLEMEX.Utility.Property.Overridable<double> elasticCoefficient;
        private CALLEMEX.Utility.Property.Overridable<double> surfaceConditionFactor;
        private CALLEMEX.Utility.Property.Overridable<double> hardnessRatioFactor;
        private CALLEMEX.Utility.Property.Overridable<double> temperatureFactor;
        /// <summary>
        /// The tangential load and pinion torque default to 0 rather than NaN, so an unset load
        /// cannot be told apart from a true zero load.
        /// </summary>
        private double transmittedTangentialLoad;
        private double pinionTorque;
        /// <summary>
        /// The result values (contact stress and both safety factors) start as NaN until something
        /// stores a computed value through their setters.
        /// </summary>
        private double contactStress = double.NaN;
        private double pittingSafetyFactor = double.NaN;
        private CALLEMEX.Utility.Property.Overridable<double> reliabilityFactor;
        private double bendingSafetyFactor = double.NaN;
        private CALLEMEX.Utility.Property.Overridable<double> crowningFactor;

        protected AgmaGleasonConicalRateableMesh()
        {
        }
        public double PittingGeometryFactor
        {
            get
            {
                return this.pittingGeometryFactor;
            }
            set
            {
                this.pittingGeometryFactor = value;
            }
        }
        public double DynamicFactor
        {
            get { return this.dynamicFactor; }
            set { this.dynamicFactor = value; }
        }
        public double LoadDistributionFactor
        {
            get
            {
                return this.loadDistributionFactor;
            }
            set
            {
                this.loadDistributionFactor = value;
            }
        }
        public CALLEMEX.Utility.Property.Overridable<double> OverloadFactor
        {
            get { return this.overloadFactor; }
            set { this.overloadFactor = value; }
        }
        public CALLEMEX.Utility.Property.Overridable<double> ElasticCoefficient
        {
            get { return this.elasticCoefficient; }
            set { this.elasticCoefficient = value; }
        }
        public CALLEMEX.Utility.Property.Overridable<double> SurfaceConditionFactor
        {
            get { return this.surfaceConditionFactor; }
            set { this.surfaceConditionFactor = value; }
        }
        public CALLEMEX.Utility.Property.Overridable<double> HardnessRatioFactor
        {
            get { return this.hardnessRatioFactor; }
            set { this.hardnessRatioFactor = value; }
        }
        public CALLEMEX.Utility.Property.Overridable<double> TemperatureFactor
        {
            get { return this.temperatureFactor; }
            set { this.temperatureFactor = value; }
        }
        public double TransmittedTangentialLoad
        {
            get { return this.transmittedTangentialLoad; }
            set { this.transmittedTangentialLoad = value; }
        }
        public double PinionTorque
        {
            get { return this.pinionTorque; }
            set { this.pinionTorque = value; }
        }
        public double ContactStress
        {
            get { return this.contactStress; }
            set { this.contactStress = value; }
        }
        public double PittingSafetyFactor
        {
            get { return this.pittingSafetyFactor; }
            set { this.pittingSafetyFactor = value; }
        }
        public CALLEMEX.Utility.Property.Overridable<double> ReliabilityFactor
        {
            get { return this.reliabilityFactor; }
            set { this.reliabilityFactor = value; }
        }
        public double BendingSafetyFactor
        {
            get { return this.bendingSafetyFactor; }
            set { this.bendingSafetyFactor = value; }
        }
        /// <summary>
        /// The property exposes the wrapper itself, so callers work with the
        /// Overridable&lt;double&gt; object rather than a plain double.
        /// </summary>
        public CALLEMEX.Utility.Property.Overridable<double> CrowningFactor
        {
            get { return this.crowningFactor; }
            set { this.crowningFactor = value; }
        }
    }
}
