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
    public abstract class EIG : GOG
    {
        /// <summary>
        /// Hardness Ratio Factor for Contact [-]
        /// </summary>
        public abstract double JMV { get; }

        /// <summary>
        /// Contact stress used with the SN Curve for damage.
        /// </summary>
        public abstract double QMV { get; }

        /// <summary>
        /// Calculated Contact Stress
        /// </summary>
        public abstract double EMV { get; }

        /// <summary>
        /// Bending stress used with the SN Curve for damage.
        /// </summary>
        public abstract double RMV { get; }

        /// <summary>
        /// Calculated Bending Stress
        /// </summary>
        public abstract double MMV { get; }

        /// <summary>
        /// Contact Safety Factor for Fatigue
        /// </summary>
        public abstract double KMV { get; }

        /// <summary>
        /// Bending Safety Factor for Fatigue
        /// </summary>
        public abstract double CMV { get; }

        #region Constructor 
        /// <summary>
        /// The typed Gear, Mesh and Flank properties below cast the base values, so they must hold
        /// the spiral bevel types or reads throw InvalidCastException.
        /// </summary>
        protected EIG(QIG gear, JIG mesh) : base(gear, mesh) { }
        #endregion

        #region Inner Classes

        /// <inheritdoc cref="GearSingleFlankRating.Gear"/>
        public new QIG IKGT { get => (QIG)base.IKGT; set => base.IKGT = value; }

        /// <inheritdoc cref="GearSingleFlankRating.Mesh"/>
        public new JIG FUV { get => (JIG)base.FUV; set => base.FUV = value; }

        /// <inheritdoc cref="GearSingleFlankRating.Flank"/>
        public new RIG PKGT { get => (RIG)base.PKGT; set => base.PKGT = value; }

        #endregion

        #region Inherited

        /// <summary>
        /// Material of the gear.
        /// </summary>
        public THD SDV => IKGT.SDV;

        /// <summary>
        /// Base class code sees the bevel material through this property, and it reads
        /// the gear's material on every access.
        /// </summary>
        public override TTD ZGV => SDV;

        #endregion

        #region Temperatures & Thermal Constants

        /// <summary>
        /// Gets the Thermal Constant, Ca, for Scoring
        /// </summary>
        [ResultProperty("Thermal Constant", "C<sub>a</sub>", MeasurementType.SpecificHeat)]
        [Description("Thermal Constant for gear material, assuming both wheel and pinion are made from the same material")]
        public double FWGT => UnitConversions.ThermalContactCoefficientImperialToMetric(SDV.XWGT);

        #endregion

        #region ISO Factors

        /// <summary>
        /// Thermal Constant for Scoring [-]
        /// </summary>
        public double XWGT => SDV.XWGT;
        /// <summary>
        /// Scale Factor for Allowable Stresses in Bending [-]
        /// </summary>
        public double BBO => SDV.BBO;
        /// <summary>
        /// Scale Factor for Allowable Stresses in Contact [-]
        /// </summary>
        public double NBO => SDV.NBO;
        public double WWGT => IKGT.WWGT;

        public double AWGT => IKGT.AWGT;

        public double CWGT => IKGT.CWGT;

        public double KML => IKGT.KML;

        /// <summary>
        /// Geometry Factor J [-]
        /// </summary>
        [ResultProperty("Geometry Factor J", "J", MeasurementType.Normalised)]
        public double LWGT => IKGT.VWGT;

        /// <summary>
        /// Bending Strength Geometry Factor, YJ, must be provided by the user. [-]
        /// </summary>
        [ResultProperty("Bending Strength Geometry Factor", "Y<sub>J</sub>", MeasurementType.Normalised)]
        public double BendingStrengthGeometryFactor => LWGT;

        /// <summary>
        /// Durability (wear factor) factor Zw [-]
        /// </summary>
        [ResultProperty("Durability Factor", "Z", MeasurementType.Normalised)]
        public double YWGT => IKGT.YWGT;

        /// <summary>
        /// Life Factor [-]
        /// </summary>
        [ResultProperty("Life Factor (Contact)", "C<sub>L</sub>", MeasurementType.Normalised, Shorthand = "Life Factor")]
        [Description("The life factor is back calculated from the specified SN Curve.")]
        public double BWGT => SDV.BWGT(IKGT.OKGT);

        /// <summary>
        /// Life Factor [-]
        /// </summary>
        [ResultProperty("Life Factor (Bending)", "K<sub>L</sub>", MeasurementType.Normalised)]
        [Description("The life factor is back calculated from the specified SN Curve.")]
        public double ZWGT => SDV.ZWGT(IKGT.OKGT);

        /// <summary>
        /// Surface Condition Factor [-]
        /// </summary>
        [ResultProperty("Surface Condition Factor", "C<sub>f</sub>", MeasurementType.Normalised)]
        public double SWGT => PKGT.SurfaceConditionFactor == null ? 1 : OverridableBase<double>.TGUG(PKGT.SurfaceConditionFactor);

        #endregion








        /// <summary>
        /// Reportable Properties, useful for quickly adding columns of data on Bevel Gear Rating Results.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            // This is an iterator, so the gear's material is checked when the sequence is enumerated,
            // not when the property is read.
            get
            {
                // Base entries always come first, and the life factors are appended after them.
                foreach (var item in base.invalidReportableProperties) yield return item;

                // These properties only averaged when not valid.
                if (SDV.CCMT == SNCurveDefinition.Custom)
                {
                    // The life factors are listed only for a Custom SN curve definition. With any
                    // other definition, only the base entries are returned.
                    yield return () => ZWGT;
                    yield return () => BWGT;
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
                if (TZO == 0) return 0.0;
                // This uses the gear's cycles and the two-argument Damage overload. Damage(FailureModes,
                // ...) below uses Cycles together with applyLimit and loadFactor.
                var result = new SNCurve(SDV.GCV).Damage(QMV, IKGT.OKGT);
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
                if (TZO == 0) return 0.0;
                var result = new SNCurve(SDV.DCV).Damage(RMV, IKGT.OKGT);
                return result;
            }
        }




        #endregion

        #region Methods

        /// <inheritdoc cref="GearSingleFlankRating.CalculatedStress(FailureModes)"/>
        public override double CalculatedStress(FailureModes mode) => mode switch
        {
            FailureModes.ContactFatigue => EMV,
            FailureModes.ContactStatic => EMV,
            FailureModes.BendingStatic => MMV,
            FailureModes.BendingFatigue => MMV,
            _ => double.NaN,
        };

        /// <inheritdoc cref="GearSingleFlankRating.Damage(FailureModes, bool, double)"/>
        /// <exception cref="InvalidOperationException">If the failure mode is not Contact or Bending</exception>
        public override double Damage(FailureModes mode, bool applyLimit = true, double loadFactor = 1.0)
        {
            // Static modes throw here, while CalculatedStress returns NaN for unhandled modes.
            if (mode != FailureModes.BendingFatigue && mode != FailureModes.ContactFatigue)
                throw new InvalidOperationException("Damage calculation does not support " + EnumExtensions.ToDisplayString(mode));
            SNCurve cfg = new SNCurve(SDV.SGV(mode, 1.0, 1.0)); // Note magnitude isn't important for damage so ratio is just 1.0 or something over 1.0...
            // loadFactor scales the stress linearly before the curve lookup. For example, 1.2
            // times an equivalent stress of 1000 looks up 1200.
            double working = loadFactor * (mode == FailureModes.BendingFatigue ? RMV : QMV);
            return cfg.Damage(working, Cycles, applyLimit);
        }

        /// <summary>
        /// A static mode has no S-N life (Damage refuses it): at a safety factor the flank lasts while the static
        /// limit holds, and fails at once past it. The fatigue items nest the static ones, whose life this gives.
        /// </summary>
        public override double LifeAtSafetyFactor(FailureModes mode, double safetyFactor) =>
            mode == FailureModes.ContactStatic || mode == FailureModes.BendingStatic
                ? (safetyFactor * CalculatedStress(mode) <= GetStaticLimit(mode) ? double.PositiveInfinity : 0)
                : base.LifeAtSafetyFactor(mode, safetyFactor);

        /// <inheritdoc cref="GearSingleFlankRating.GetSafetyFactor(FailureModes)"/>
        public override double GetSafetyFactor(FailureModes mode)
        {
            // Every mode that is not bending, including unknown ones, takes the contact stress.
            // Unknown modes still end at NaN.
            double w = mode == FailureModes.BendingStatic || mode == FailureModes.BendingFatigue ? RMV : QMV;
            if (mode == FailureModes.ContactFatigue || mode == FailureModes.BendingFatigue)
            {
                // The allowable stress at Cycles is divided by the equivalent stress. For example,
                // 1500 / 1000 gives 1.5. A zero equivalent stress gives infinity, or NaN if the
                // numerator is also zero.
                SNCurve cfg = new SNCurve(SDV.SGV(mode, 1.0, 1.0));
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
                SNCurve cfg = new SNCurve(SDV.SGV(mode, 1.0, 1.0));
                return cfg.StaticLimit;
            }
            return base.GetStaticLimit(mode);
        }

        /// <inheritdoc cref="GearSingleFlankRating.GetRequiredSafetyFactor(FailureModes)" />
        protected override double GetRequiredSafetyFactor(FailureModes mode)
        {
            // Fatigue and static modes share one required factor for each stress type.
            if (mode == FailureModes.BendingFatigue || mode == FailureModes.BendingStatic)
                return OverridableBase<double>.GetValue(PKGT.SBDT);
            if (mode == FailureModes.ContactFatigue || mode == FailureModes.ContactStatic)
                return OverridableBase<double>.GetValue(PKGT.HZDT);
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
                SM = EMV / QMV;
            else if (mode == FailureModes.BendingFatigue)
                SM = MMV / RMV;
            else
                return null;
            // The stress ratio is passed as both scaling arguments. In the Gleason subclass it
            // works out to working stress / (scale factor × life factor). A zero calculated stress
            // makes this 0/0 and so NaN.
            return new SNCurve(SDV.SGV(mode, SM, SM));
        }

        #endregion
    }
}
