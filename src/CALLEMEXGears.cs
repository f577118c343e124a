using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Materials;


#region Single Flank
namespace CALLEMEX
{
    #region GearSingleFlankRating
    /// <summary>
    /// Defines a gear tooth strength and surface durability rating for one gear 
    /// flank including key factors (Torque, rpm, Load assessment method.)
    /// </summary>
    [Description("Gear Single Flank Rating")]
    public abstract class GearSingleFlankRating :  HDV
    {
        #region Private Variables

        private QXG _gear;
        private RXG _rating; 
        private MeshSingleFlankRating _meshRating; 
        #endregion

        #region abstract Functions & Properties
        public abstract double GetStress(FailureModes mode);
        public abstract double CyclesToFailure(FailureModes mode, bool applyDeratingFactors = true, double percentile = 1);
        public abstract double SafetyFactor(FailureModes mode);
        protected abstract double ReferenceStress(FailureModes mode);
        protected abstract double CyclesAtStress(FailureModes mode, double stress);
        public abstract TTD Material { get; }
        public abstract XIP SNCurve(FailureModes mode);
        #endregion

        #region Constructor

        /// <summary>
        /// Gear Single Flank Base Class Constructor.
        /// </summary>
        protected GearSingleFlankRating(QXG gear, MeshSingleFlankRating meshRating)
        {
            Gear = gear;
            MeshRating = meshRating;
            // The rating is taken from the mesh rating so that the flank and its mesh always start
            // with the same load case data.
            Rating = meshRating.Rating;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reference to the gear this rating is for.
        /// </summary>
        public QXG Gear
        {
            get
            {
                return _gear;
            }
            set
            {
                _gear = value;
            }
        }
        /// <summary>
        /// Reference to the to the gear mesh rating containing the gear and load case data.
        /// </summary>
        public RXG Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                _rating = value;
            }
        }
        /// <summary>
        /// Reference to the mesh single flank rating this gear flank rating belongs to.
        /// </summary>
        public MeshSingleFlankRating MeshRating
        {
            get
            {
                return _meshRating;
            }
            set
            {
                _meshRating = value;
            }
        }
        /// <summary>
        /// Name of the gear.
        /// </summary>
        [SFL("Name")]
        public override string Name
        {
            get
            {
                return Gear.Name;
            }
        }
        /// <summary>
        /// [Nm] - Torque applied over this load case.
        /// </summary>
        [SFL("Torque", "T", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Torque)]
        public double Torque
        {
            get
            {
                return Gear.TZO;
            }
        }
        /// <summary>
        /// [RPM] - Rotation Speed of the gear over this load case.
        /// </summary>
        [SFL("Rotation Speed", "n", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.RotationSpeed)]
        public virtual double RotationSpeed
        {
            get
            {
                return Gear.TTO;
            }
        }
        /// <summary>
        /// [kW] - Torque and Rotational Speed Applied to Gear.
        /// </summary>
        [SFL("Power", "P", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Power)]
        public double Power
        {
            get
            {
                return RotationSpeed * Torque;
            }
        }
        /// <summary>
        /// [Hrs] - Time that the gear experiences this torque.
        /// </summary>
        [SFL("Duration", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Time)]
        public double Duration
        {
            get
            {
                return Gear.HTO;
            }
        }
        /// <summary>
        /// [-] - Number of times The Load causes Stress. For Example, An automotive wheel experiences load far more times than a spinning shaft.
        /// </summary>
        [SFL("Number of Load Cycles", "N<sub>L</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number)]
        public double NumberOfLoadCycles
        {
            get
            {
                return Gear.OKGT;
            }
        }
        #endregion

        #region Public:Functions

        /// <summary>
        /// Number of cycles the flank could survive if it had to run at the given safety factor.
        /// </summary>
        public virtual double LifeAtSafetyFactor(FailureModes mode, double safetyFactor)
        {
            var stress = ReferenceStress(mode);

            // A reference stress that cannot be evaluated gives NaN life rather than a number from
            // the S-N curve.
            if (double.IsNaN(stress)) return double.NaN;
            
            // Fatigue life is only meaningful while the static limit holds, so a static safety
            // factor below 1 for the matching static mode makes the fatigue life 0 cycles,
            // whatever safetyFactor is passed.
            if ((mode == FailureModes.PittingDestruction && SafetyFactor(FailureModes.PittingStatic) < 1) ||
                (mode == FailureModes.BendingFatigue && SafetyFactor(FailureModes.BendingStatic) < 1))
                return 0;

            // Life is read from the S-N curve at the reference stress scaled by the safety factor;
            // for example, a reference stress of 500 with a safety factor of 1.2 looks up the
            // cycles at 600.
            return CyclesAtStress(mode, safetyFactor * stress);
        }
        /// <summary>
        /// By default no mode has a static stress limit, so any call throws unless a derived rating
        /// overrides it.
        /// </summary>
        public virtual double StaticStressLimit(FailureModes mode)
        {
            throw new ArgumentException("No static stress limit defined for " + (mode.ZT()));
        }
        /// <param name="applyDeratingFactors">Apply Derating Factors (KA KV KHbeta KHalpha).</param>
        /// <param name="percentile">Distribution percentile.</param>
        public virtual double Damage(FailureModes mode, bool applyDeratingFactors = true, double percentile = 1)
        {
            var cycles = CyclesToFailure(mode, applyDeratingFactors, percentile);

            // Damage is the ratio of applied to allowable cycles, for example 1e6 load cycles
            // against 4e6 cycles to failure gives 0.25. Zero cycles to failure gives infinity by
            // floating-point division.
            var damage = NumberOfLoadCycles / cycles;

            return damage;
        }
        public virtual CIP SafetyFactorItem(FailureModes mode, ZQG options, bool extended = true)
        {
            // Only failure modes listed in GIP.KLRT can be rated here; any other mode throws
            // before the cache is touched.
            if (!GIP.KLRT.Contains(mode)) throw new ArgumentException("Invalid failure mode for metal gears.");

            CIP item;
            // The cache key holds the mode and the extended flag, so each combination is built
            // once and then reused.
            string key = "SafetyFactorItem: " + mode + " : " + extended;

            if (!Cache.FT(key, out item))
            {
                // Fatigue modes get a richer item, with a life function and the item for the
                // matching static mode, except for ratings of type EYG or JYG.
                var bendPitt = mode == FailureModes.BendingFatigue || mode == FailureModes.PittingDestruction;
                // The nested call asks for a static mode, which is never a fatigue mode, so the
                // recursion stops after one level.
                if (bendPitt && !(this.Rating is EYG) && !(this.Rating is JYG))
                    item = new CAP(new CXP.DamageFunction((applyDeratingFactors, percentile) => CyclesToFailure(mode, applyDeratingFactors, percentile)), SafetyFactorItem(mode == FailureModes.PittingDestruction ? FailureModes.PittingStatic : FailureModes.BendingStatic, options, extended), Duration, safetyFactor => LifeAtSafetyFactor(mode, safetyFactor));
                else
                    item = new CIP();

                item.OVZ = SafetyFactor(mode);
                item.BIDG = options.PHV(mode);
                item.ITT = YJG.GT(options, mode);
                // The stored life is the life at this flank's own safety factor, so OVZ must be
                // set first.
                item.ZIDG = LifeAtSafetyFactor(mode, item.OVZ);

                Cache[key] = item;
            }

            return item;
        }
        public double DeratingRatio(FailureModes mode)
        {
            // The flank's S-N curve is compared with the material curve that SGV returns with both
            // arguments at 1.
            var A = SNCurve(mode);
            var C = Material.SGV(mode, 1, 1);

            if (mode == FailureModes.BendingFatigue || mode == FailureModes.PittingDestruction)
            {
                // Fatigue ratios are taken at this flank's load cycle count, so they change with
                // NumberOfLoadCycles.
                return A.JPDG(NumberOfLoadCycles) / C.JPDG(NumberOfLoadCycles);
            }
            else if (mode == FailureModes.BendingStatic || mode == FailureModes.PittingStatic)
            {
                // Static ratios compare the NXMT values of the two curves, with no dependence on
                // load cycles.
                return A.NXMT / C.NXMT;
            }

            // Modes that are neither fatigue nor static give NaN rather than throwing.
            return double.NaN;
        }
        public bool UsesCustomSNCurve { get { return Material.WKGT; } }
        public bool AppliesDeratingToCustomSNCurve { get { return Material.YKGT; } }

        #endregion
    }
    #endregion

    #region MeshSingleFlankRating
    /// <summary>
    /// Implements the basic functionality required when rating gears to 
    /// International Standards such as ISO 6336, AGMA 2101 etc.
    /// </summary>
    [Description("Mesh Single Flank Rating")]
    public abstract class MeshSingleFlankRating : HDV
    {
        #region CONSTANTS
        /// <summary>
        /// Shown next to derating ratios, since a ratio of 1 can come from settings on the material
        /// and not from the load.
        /// </summary>
        public const string DeratingRatioNote = "A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.";
        #endregion

        #region Private Variables

        private RXG
            _rating;
        private GearSingleFlankRating
            _drive;
        private GearSingleFlankRating
            _coast;
        private bool
            _influence;
        private bool
            _contact;
        private CoefficientOfFrictionCalculationMethod
            _cofCalcMode;
        private Materials.Efficiency.EfficiencyRatingMethod
            _efficiencyMethod;
        private HertzianContactDeflectionCalculationMethod
            _hertzDefl;
        private ContactInfluenceMethod
            _contInfMethod;

        #endregion

        #region Constructors

        protected MeshSingleFlankRating(RXG rating)
        {
            // Rating is set before the flanks are created, so CreateFlankRating overrides can
            // already read it. Those overrides run before any derived constructor body.
            Rating = rating;
            // The drive flank is built from rating.WAGT and the coast flank from rating.YAGT.
            Drive = CreateFlankRating(rating.WAGT);
            Coast = CreateFlankRating(rating.YAGT);
            UseInfluence = rating.HCGT;
            UseContact = rating.TCGT;
            CoefficientOfFrictionMethod = rating.UCGT;
            EfficiencyMethod = rating.KUV;
            UseContact = rating.TCGT;
        }
        protected abstract GearSingleFlankRating CreateFlankRating(QXG gear);
        #endregion

        #region Public Properties

        /// <summary>
        /// [kW] - Power for this LoadCase (Reported as Positive Regardless of Sign of Torque.)
        /// </summary>
        [SFL("Power", "P", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Power)]
        public double Power
        {
            get
            {
                // Drive power can be negative with negative torque, and the mesh reports its
                // magnitude.
                return Math.Abs(Drive.Power);
            }
        }
        /// <summary>
        /// The name of the Gear Rating Standard.
        /// </summary>
        [SFL("Rating Standard Name")]
        public abstract string StandardName { get; }
        /// <summary>
        /// Reference to the Gear rating containing this gear and load case data.
        /// </summary>
        public RXG Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                _rating = value;
            }
        }
        /// <summary>
        /// Rating Result for the "Drive" side of this GearRating object.
        /// </summary>
        public GearSingleFlankRating Drive
        {
            get
            {
                return _drive;
            }
            set
            {
                _drive = value;
            }
        }
        /// <summary>
        /// Rating Result for the "Coast" side of this GearRating object.
        /// </summary>
        public GearSingleFlankRating Coast
        {
            get
            {
                return _coast;
            }
            set
            {
                _coast = value;
            }
        }
        public bool UseInfluence
        {
            get
            {
                return _influence;
            }
            set
            {
                _influence = value;
            }
        }
        /// <summary>
        /// When set, the drive flank is listed before the coast flank.
        /// </summary>
        public bool UseContact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
            }
        }
        /// <summary>
        /// Drive and Coast Results.
        /// </summary>
        [CALLEMEX.Utility.Property.NamedObjectList("Gear Single Flank Ratings")]
        public IReadOnlyList<GearSingleFlankRating> FlankRatings
        {
            get
            {
                return OrderedFlanks<GearSingleFlankRating>();
            }
        }
        /// <summary>
        /// Always returns exactly two entries, drive and coast, in the order set by UseContact.
        /// </summary>
        protected List<T> OrderedFlanks<T>() where T: GearSingleFlankRating
        {
            List<T> flanks = new List<T>(2);

            if (UseContact)
            {
                // The casts throw InvalidCastException if a flank is not of type T, so T must
                // match what CreateFlankRating returns.
                flanks.Add((T)Drive);
                flanks.Add((T)Coast);
            }
            else
            {
                // With UseContact off, the coast flank comes first.
                flanks.Add((T)Coast);
                flanks.Add((T)Drive);
            }

            return flanks;
        }
        [SFL("Coefficient of Friction Calculation Method")]
        [Description("Defines the method used to calculate the gear mesh coefficient of friction for the power loss/efficiency calculation.")]
        public CoefficientOfFrictionCalculationMethod CoefficientOfFrictionMethod
        {
            get
            {
                return _cofCalcMode;
            }
            set
            {
                _cofCalcMode = value;
            }
        }
        [SFL("Efficiency Rating Method")]
        public CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod EfficiencyMethod
        {
            get
            {
                return _efficiencyMethod;
            }
            set
            {
                _efficiencyMethod = value;
            }
        }
        [SFL("Hertzian Contact Stress Calculation Method")]
        public HertzianContactDeflectionCalculationMethod HertzianContactStressMethod
        {
            get { return _hertzDefl; }
            set { _hertzDefl = value; }
        }
        [SFL("Hertzian Contact Influence Method")]
        public ContactInfluenceMethod HertzianContactInfluenceMethod
        {
            set { _contInfMethod = value; }
            get { return _contInfMethod; }
        }

        /// <summary>
        /// Gear Rating name.
        /// </summary>
        [SFL("Name")]
        public override string Name
        {
            get
            {
                // Concatenating with the empty string first means a null YIY still gives a name
                // made of the standard name in parentheses.
                return ("" + Rating.YIY + " (" + StandardName + ")");
            }
        }

        #endregion
    }
    #endregion
}
#endregion
