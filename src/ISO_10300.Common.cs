using CALLEMEX.Gears;
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using static System.Math;
using UnitConversions = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

namespace CALLEMEX
{

    /// <summary>
    /// Spiral Bevel Gear Single Flank Rating
    /// </summary>
    [System.ComponentModel.Description("Spiral Bevel Gear Single Flank Rating")]
    public abstract class SpiralBevelRating : JFG
    {
        /// <summary>
        /// Hardness Ratio Factor for Contact [-]
        /// </summary>
        public abstract double HardnessRatioFactor { get; }

        /// <summary>
        /// Contact stress used with the SN Curve for damage.
        /// </summary>
        public abstract double EquivalentContactStress { get; }

        /// <summary>
        /// Calculated Contact Stress
        /// </summary>
        public abstract double CalculatedContactStress { get; }

        /// <summary>
        /// Bending stress used with the SN Curve for damage.
        /// </summary>
        public abstract double EquivalentBendingStress { get; }

        /// <summary>
        /// Calculated Bending Stress
        /// </summary>
        public abstract double CalculatedBendingStress { get; }

        /// <summary>
        /// Contact Safety Factor for Fatigue
        /// </summary>
        public abstract double ContactSafetyFactor { get; }

        /// <summary>
        /// Bending Safety Factor for Fatigue
        /// </summary>
        public abstract double BendingSafetyFactor { get; }

        #region Constructor 
        /// <summary>
        /// The typed Gear, Mesh and Flank properties below cast the base values, so they must hold
        /// the spiral bevel types or reads throw InvalidCastException.
        /// </summary>
        protected SpiralBevelRating(SpiralBevelGearDesign gear, SpiralBevelMeshRating mesh) : base(gear, mesh) { }
        #endregion

        #region Inner Classes

        /// <inheritdoc cref="GearSingleFlankRating.Gear"/>
        public new SpiralBevelGearDesign Gear { get => (SpiralBevelGearDesign)base.Gear; set => base.Gear = value; }

        /// <inheritdoc cref="GearSingleFlankRating.Mesh"/>
        public new SpiralBevelMeshRating Mesh { get => (SpiralBevelMeshRating)base.Mesh; set => base.Mesh = value; }

        /// <inheritdoc cref="GearSingleFlankRating.Flank"/>
        public new SpiralBevelFlankRating Flank { get => (SpiralBevelFlankRating)base.Flank; set => base.Flank = value; }

        #endregion

        #region Inherited

        /// <summary>
        /// Material of the gear.
        /// </summary>
        public BevelGearMaterial Material => Gear.Material;

        /// <summary>
        /// Base class code sees the bevel material through this property, and it reads
        /// Gear.Material on every access.
        /// </summary>
        public override GearMaterial BaseMaterial => Material;

        /// <summary>
        /// The scale factor used in the calculation (0.25 to 2.0)
        /// </summary>
        public double ScaleFactor => Gear.ScaleFactor;

        /// <summary>
        /// Gleason Distance Factor for Straddled Pinions (Straddled Gears = 1)
        /// </summary>
        public double StraddleDistanceFactor => Gear.StraddleDistanceFactor;

        /// <summary>
        /// Gear blank factor [-]
        /// </summary>
        public double GearBlankFactor => Gear.GearBlankFactor;

        #endregion

        #region Temperatures & Thermal Constants

        /// <summary>
        /// Gets the Thermal Constant, Ca, for Scoring
        /// </summary>
        [ResultProperty("Thermal Constant", "C<sub>a</sub>", MeasurementType.SpecificHeat)]
        [Description("Thermal Constant for gear material, assuming both wheel and pinion are made from the same material")]
        public double ThermalConstant => UnitConversions.ThermalContactCoefficientImperialToMetric(Gear.Material.ScoringThermalConstant);

        #endregion

        #region ISO Factors

        /// <summary>
        /// Thermal Constant for Scoring [-]
        /// </summary>
        public double ScoringThermalConstant => Gear.Material.ScoringThermalConstant;
        /// <summary>
        /// Scale Factor for Allowable Stresses in Bending [-]
        /// </summary>
        public double BendingScaleFactor => Gear.Material.BendingScaleFactor;
        /// <summary>
        /// Scale Factor for Allowable Stresses in Contact [-]
        /// </summary>
        public double ContactScaleFactor => Gear.Material.ContactScaleFactor;
        /// <summary>
        /// Geometry factor Ka
        /// </summary>
        public double GeometryFactorKa => Gear.GeometryFactorKa;
        /// <summary>
        /// Geometry factor I
        /// </summary>
        public double GeometryFactorI => Gear.GeometryFactorI;

        /// <summary>
        /// Distance Factor [-]
        /// </summary>
        [ResultProperty("Distance Factor", "C<sub>10</sub>", MeasurementType.Normalised)]
        public double DistanceFactor => GeometryFactorI;
        /// <summary>
        /// Lubricant factor Zs [-]
        /// </summary>
        public double LubricantFactor => Gear.LubricantFactor;

        public double StrengthGeometryFactor => Gear.StrengthGeometryFactor;

        /// <summary>
        /// Load Sharing Factor [-]
        /// </summary>
        public double LoadSharingFactor => Gear.LoadSharingFactor;

        /// <summary>
        /// Geometry Factor J [-]
        /// </summary>
        [ResultProperty("Geometry Factor J", "J", MeasurementType.Normalised)]
        public double GeometryFactorJ => Gear.GeometryFactorJ;

        /// <summary>
        /// Bending Strength Geometry Factor, YJ, must be provided by the user. [-]
        /// </summary>
        [ResultProperty("Bending Strength Geometry Factor", "Y<sub>J</sub>", MeasurementType.Normalised)]
        public double BendingStrengthGeometryFactor => GeometryFactorJ;

        public double WearFactor => Gear.WearFactor;

        /// <summary>
        /// Durability (wear factor) factor Zw [-]
        /// </summary>
        [ResultProperty("Durability Factor", "Z", MeasurementType.Normalised)]
        public double DurabilityFactor => Gear.DurabilityFactor;

        /// <summary>
        /// Life Factor [-]
        /// </summary>
        [ResultProperty("Life Factor (Contact)", "C<sub>L</sub>", MeasurementType.Normalised, Shorthand = "Life Factor")]
        [Description("The life factor is back calculated from the specified SN Curve.")]
        public double ContactLifeFactor => Gear.Material.ContactLifeFactor(Gear.Cycles);

        /// <summary>
        /// Life Factor [-]
        /// </summary>
        [ResultProperty("Life Factor (Bending)", "K<sub>L</sub>", MeasurementType.Normalised)]
        [Description("The life factor is back calculated from the specified SN Curve.")]
        public double BendingLifeFactor => Gear.Material.BendingLifeFactor(Gear.Cycles);

        /// <summary>
        /// Surface Condition Factor [-]
        /// </summary>
        [ResultProperty("Surface Condition Factor", "C<sub>f</sub>", MeasurementType.Normalised)]
        public double SurfaceConditionFactor => Flank.SurfaceConditionFactor;

        #endregion








        /// <summary>
        /// Reportable Properties, useful for quickly adding columns of data on Bevel Gear Rating Results.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            // This is an iterator, so Gear.Material is checked when the sequence is enumerated,
            // not when the property is read.
            get
            {
                // Base entries always come first, and the life factors are appended after them.
                foreach (var item in base.invalidReportableProperties) yield return item;

                // These properties only averaged when not valid.
                if (Gear.Material.SNCurveDefinition == SNCurveDefinition.Custom)
                {
                    // The life factors are listed only for a Custom SN curve definition. With any
                    // other definition, only the base entries are returned.
                    yield return () => BendingLifeFactor;
                    yield return () => ContactLifeFactor;
                }
            }
        }



        #region Damages

        /// <inheritdoc cref="GearSingleFlankRating.Damage" />
        [ResultProperty("Damage (Contact)", MeasurementType.Dimensionless)]
        public double ContactDamage
        {
            get
            {
                // An unloaded flank returns zero and skips the SN curve lookup and the equivalent
                // stress.
                if (!Flank.IsLoaded) return 0.0;
                // This uses Gear.Cycles and the two-argument Damage overload. Damage(FailureModes,
                // ...) below uses Cycles together with applyLimit and loadFactor.
                var result = Material.ContactSNCurve.Damage(EquivalentContactStress, Gear.Cycles);
                return result;
            }
        }

        /// <inheritdoc cref="GearSingleFlankRating.Damage" />
        [ResultProperty("Damage (Bending)", MeasurementType.Dimensionless)]
        public double BendingDamage
        {
            get
            {
                // This has the same unloaded short-circuit as ContactDamage.
                if (!Flank.IsLoaded) return 0.0;
                var result = Material.BendingSNCurve.Damage(EquivalentBendingStress, Gear.Cycles);
                return result;
            }
        }




        #endregion

        #region Methods

        /// <inheritdoc cref="GearSingleFlankRating.CalculatedStress(FailureModes)"/>
        public override double CalculatedStress(FailureModes mode) => mode switch
        {
            FailureModes.ContactFatigue => CalculatedContactStress,
            FailureModes.ContactStatic => CalculatedContactStress,
            FailureModes.BendingStatic => CalculatedBendingStress,
            FailureModes.BendingFatigue => CalculatedBendingStress,
            _ => double.NaN,
        };

        /// <inheritdoc cref="GearSingleFlankRating.Damage(FailureModes, bool, double)"/>
        /// <exception cref="InvalidOperationException">If the failure mode is not Contact or Bending</exception>
        public override double Damage(FailureModes mode, bool applyLimit = true, double loadFactor = 1.0)
        {
            // Static modes throw here, while CalculatedStress returns NaN for unhandled modes.
            if (mode != FailureModes.BendingFatigue && mode != FailureModes.ContactFatigue)
                throw new InvalidOperationException("Damage calculation does not support " + EnumExtensions.ToDisplayString(mode));
            SNCurve cfg = Material.GetSNCurve(mode, 1.0, 1.0); // Note magnitude isn't important for damage so ratio is just 1.0 or something over 1.0...
            // loadFactor scales the stress linearly before the curve lookup. For example, 1.2
            // times an equivalent stress of 1000 looks up 1200.
            double working = loadFactor * (mode == FailureModes.BendingFatigue ? EquivalentBendingStress : EquivalentContactStress);
            return cfg.Damage(working, Cycles, applyLimit);
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetSafetyFactor(FailureModes)"/>
        public override double GetSafetyFactor(FailureModes mode)
        {
            // Every mode that is not bending, including unknown ones, takes the contact stress.
            // Unknown modes still end at NaN.
            double w = mode == FailureModes.BendingStatic || mode == FailureModes.BendingFatigue ? EquivalentBendingStress : EquivalentContactStress;
            if (mode == FailureModes.ContactFatigue || mode == FailureModes.BendingFatigue)
            {
                // The allowable stress at Cycles is divided by the equivalent stress. For example,
                // 1500 / 1000 gives 1.5. A zero equivalent stress gives infinity, or NaN if the
                // numerator is also zero.
                SNCurve cfg = Material.GetSNCurve(mode, 1.0, 1.0);
                return cfg.AllowableStress(Cycles) / w;
            }
            if (mode == FailureModes.ContactStatic || mode == FailureModes.BendingStatic)
            {
                // Static modes divide the same equivalent stress into the curve's static limit
                // instead of a cycle-dependent allowable.
                return GetStaticLimit(mode) / w;
            }
            return double.NaN;
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetStaticLimit(FailureModes)"/>
        public override double GetStaticLimit(FailureModes mode)
        {
            // Only static modes take the limit from the material SN curve. Every other mode goes
            // to the base implementation.
            if (mode == FailureModes.ContactStatic || mode == FailureModes.BendingStatic)
            {
                SNCurve cfg = Material.GetSNCurve(mode, 1.0, 1.0);
                return cfg.StaticLimit;
            }
            return base.GetStaticLimit(mode);
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetRequiredSafetyFactor(FailureModes)" />
        protected override double GetRequiredSafetyFactor(FailureModes mode)
        {
            // Fatigue and static modes share one required factor for each stress type.
            if (mode == FailureModes.BendingFatigue || mode == FailureModes.BendingStatic)
                return OverridableBase<double>.GetValue(Flank.RequiredBendingSafetyFactor);
            if (mode == FailureModes.ContactFatigue || mode == FailureModes.ContactStatic)
                return OverridableBase<double>.GetValue(Flank.RequiredContactSafetyFactor);
            return double.NaN;
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetReliability(FailureModes, double)" />
        protected override double GetReliability(FailureModes mode, double safetyFactor)
        {
            // Reliability = 1 - 0.01 * SF^-k. A safety factor of 1 gives 0.99, and larger factors
            // approach 1. At SF 0.5 the bending term is about 35.9, so the result clamps to 0. A
            // safety factor of 0 also gives 0, and a negative one gives NaN from Pow.
            if (mode == FailureModes.BendingFatigue)
                return Max(1.0 - 0.01 * Pow(safetyFactor, -11.81235), 0.0);
            // The larger exponent makes contact reliability fall faster than bending once the
            // safety factor drops below 1.
            if (mode == FailureModes.ContactFatigue)
                return Max(1.0 - 0.01 * Pow(safetyFactor, -20.30553), 0.0);
            // Static modes have no reliability curve here.
            return double.NaN;
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetSNCurve(FailureModes)"/>
        public override SNCurve GetSNCurve(FailureModes mode)
        {
            // Modes other than the two fatigue modes return null rather than throwing.
            double SM = double.NaN;
            if (mode == FailureModes.ContactFatigue)
                SM = CalculatedContactStress / EquivalentContactStress;
            else if (mode == FailureModes.BendingFatigue)
                SM = CalculatedBendingStress / EquivalentBendingStress;
            else
                return null;
            // The stress ratio is passed as both scaling arguments. In the Gleason subclass it
            // works out to working stress / (scale factor × life factor). A zero calculated stress
            // makes this 0/0 and so NaN.
            return Material.GetSNCurve(mode, SM, SM);
        }

        #endregion
    }
}
