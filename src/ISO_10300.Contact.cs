using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.ComponentModel;
using UnitConversions = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

namespace CALLEMEX
{
    /// <summary>
    /// Gleason Spiral Bevel Gear Single Flank Rating
    /// </summary>
    [Description("Gleason Spiral Bevel Gear Single Flank Rating")]
    public sealed class GleasonSpiralBevelRating : SpiralBevelRating
    {
        /// <summary>
        /// Construct an instance of the Gleason method.
        /// </summary>
        public GleasonSpiralBevelRating(SpiralBevelGearDesign gear, GleasonSpiralBevelMeshRating mesh) : base(gear, mesh) { }

        /// <inheritdoc cref="GearSingleFlankRating.Mesh"/>
        public new GleasonSpiralBevelMeshRating Mesh { get => (GleasonSpiralBevelMeshRating)base.Mesh; set => base.Mesh = value; }

        #region Strength - Tooth Bending

        /// <inheritdoc cref="SpiralBevelRating.CalculatedBendingStress" />
        [ResultProperty("Calculated Bending Stress", "S<sub>t</sub>", MeasurementType.Stress)]
        public sealed override double CalculatedBendingStress => Flank.IsLoaded == false ? 0.0 : Math.Abs(Mesh.TangentialLoad) * OverridableBase<double>.GetValue(Mesh.OverloadFactor) * OverridableBase<double>.GetValue(Mesh.SizeFactor) * Mesh.LoadDistributionFactor /
            (OverridableBase<double>.GetValue(Mesh.DynamicFactor) * Gear.OuterPitchDiameter * Flank.FaceWidth * GeometryFactorJ * Flank.Module);

        /// <summary>
        /// Working Bending Stress 
        /// </summary>
        [ResultProperty("Working Bending Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double WorkingBendingStress => this.BendingScaleFactor * BendingLifeFactor / (OverridableBase<double>.GetValue(Mesh.TemperatureFactor) * OverridableBase<double>.GetValue(Flank.RequiredBendingSafetyFactor));

        #endregion

        #region Contact

        /// <inheritdoc cref="SpiralBevelRating.CalculatedContactStress" />
        [ResultProperty("Calculated Contact Stress", "S<sub>c</sub>", MeasurementType.Stress)]
        public sealed override double CalculatedContactStress => Mesh.ElasticCoefficient * Math.Sqrt(2.0 * Math.Abs(Flank.Loading.Torque) * OverridableBase<double>.GetValue(Flank.ApplicationFactor) * Mesh.LoadDistributionFactor * SurfaceConditionFactor /
            (OverridableBase<double>.GetValue(Mesh.DynamicFactor) * Flank.EffectiveFaceWidth * Flank.Loading.PitchDiameter * Flank.Loading.PitchDiameter * Mesh.PittingGeometryFactor));

        /// <summary>
        /// Working Contact Stress.
        /// </summary>
        [ResultProperty("Working Contact Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double WorkingContactStress => ContactScaleFactor * ContactLifeFactor * this.HardnessRatioFactor / (OverridableBase<double>.GetValue(Mesh.TemperatureFactor) * OverridableBase<double>.GetValue(Flank.RequiredContactSafetyFactor));

        /// <value>
        /// Gets the Hardness Ratio Factor, CH, for Contact
        /// </value>
        [ResultProperty("Hardness Ratio Factor", "C<sub>H</sub>", MeasurementType.Normalised)]
        public override double HardnessRatioFactor => Flank.HardnessRatioFactor;

        #endregion

        #region Scoring

        /// <summary>
        /// Calculated Scoring Index, Tf, for Scoring
        /// </summary>
        [ResultProperty("Calculated Scoring Index", "T<sub>f</sub>", MeasurementType.Temperature)]
        public double CalculatedScoringIndex => GearBlankTemperature + Mesh.FlashTemperature;

        /// <summary>
        /// Gets the Gear Blank Temperature, Ti, used for Scoring
        /// </summary>
        [ResultProperty("Gear Blank Temperature", "T<sub>i</sub>", MeasurementType.Temperature)]
        public double GearBlankTemperature => Gear.GearBlankTemperature;

        /// <summary>
        /// Beanspot Reduction Factor
        /// </summary>
        public double BeanspotReductionFactor
        {
            // The result is a length divided by a face width in inches, so it has no unit. Both
            // inputs are read from Mesh and Flank on every get and are never cached.
            get
            {
                double Rw2 = Mesh.WorkingRadius * Mesh.WorkingRadius;
                // Pressure and spiral angles are added into one angle in radians, as Math.Cos and
                // Math.Sin expect. SIN below uses the same sum.
                double COS = Math.Cos(ToothPressureAngle + Mesh.SpiralAngle);
                double SIN = Math.Sin(ToothPressureAngle + Mesh.SpiralAngle);

                // The mean base radius is converted to inches before squaring. WorkingRadius is
                // used in whatever unit Mesh returns.
                double Rbm_ = UnitConversions.MetresToInches(Mesh.MeanBaseRadius);
                // Both terms are squares, so the denominator is zero only when both terms are
                // zero, and the getter then returns NaN or infinity.
                double denom = Rw2 * COS * COS + Rbm_ * Rbm_ * SIN * SIN;
                // This has the form of an ellipse's polar radius with semi-axes Rbm and Rw. It
                // gives Rbm at a summed angle of 0 and Rw at 90 degrees. For example, with an
                // angle of 0, Rbm of 2 in and an effective face width of 1 in, the result is 2.0.
                return Math.Sqrt(Rbm_ * Rbm_ * Rw2 / denom) / UnitConversions.MetresToInches(Flank.EffectiveFaceWidth);
            }
        }

        /// <summary>
        /// Tooth Pressure Angle
        /// </summary>
        public double ToothPressureAngle => Gear.ToothPressureAngle;

        /// <summary>
        /// Working Scoring Index, Tw, used to compare with Tf
        /// </summary>
        [ResultProperty("Working Scoring Index", "T<sub>W</sub>", MeasurementType.Temperature)]
        public double WorkingScoringIndex => Mesh.AllowableScoringTemperature / Flank.ScoringSafetyFactor;

        #endregion

        /// <inheritdoc cref="SpiralBevelRating.EquivalentContactStress" />
        public override double EquivalentContactStress => CalculatedContactStress * Gear.Material.ContactScaleFactor * ContactLifeFactor / WorkingContactStress;

        /// <inheritdoc cref="SpiralBevelRating.EquivalentBendingStress" />
        public override double EquivalentBendingStress => CalculatedBendingStress * Gear.Material.BendingScaleFactor * BendingLifeFactor / WorkingBendingStress;

        #region Safety Factors
        ///<inheritdoc/>
        [ResultProperty("Contact Safety Factor for Fatigue", "C<sub>R</sub>", MeasurementType.SafetyFactor)]
        public override double ContactSafetyFactor => Math.Abs(WorkingContactStress / CalculatedContactStress);

        ///<inheritdoc/>
        [ResultProperty("Bending Safety Factor for Fatigue", "K<sub>R</sub>", MeasurementType.SafetyFactor)]
        public override double BendingSafetyFactor => WorkingBendingStress / CalculatedBendingStress;
        #endregion


    }
}
