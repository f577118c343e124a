using System;
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Single flank rating base shared by the cylindrical, conical and spiral bevel ratings. Each
    /// pair of members below (LGV and CalculatedStress, WGV and GetSafetyFactor, ...) answers the
    /// same question under two names and falls back on the other, so a rating overrides one of
    /// each pair; a rating that overrides neither gives NaN (or no material) for it.
    /// </summary>
    [Description("Gear Single Flank Rating")]
    public abstract class JFG : GearSingleFlankRating
    {
        private bool inStress, inCycles, inSafety, inMaterial, inRequired, inReliability;

        protected JFG(QXG gear, MeshSingleFlankRating meshRating) : base(gear, meshRating) { }

        public QXG IKGT { get => Gear; set => Gear = value; }

        public MeshSingleFlankRating FUV { get => MeshRating; set => MeshRating = value; }

        public MeshSingleFlankRating Mesh { get => MeshRating; set => MeshRating = value; }

        /// <summary>The gear's rating inputs (the readable rating's name for IKGT).</summary>
        public QXG Properties { get => Gear; set => Gear = value; }

        /// <summary>The rateable mesh holding the load case (the readable rating's name for PKGT).</summary>
        public RXG Output { get => Rating; set => Rating = value; }

        /// <summary>Angular speed of the gear.</summary>
        public virtual double ToothPassingSpeed => RotationSpeed;

        public RXG PKGT { get => Rating; set => Rating = value; }

        public object Flank { get; set; }

        public double Cycles => NumberOfLoadCycles;

        public double TZO => Torque;

        public double TTO => RotationSpeed;

        public virtual TTD ZGV => Other(ref inMaterial, () => GearMaterial, null);

        public virtual GearMaterial GearMaterial => Other(ref inMaterial, () => ZGV, null) as GearMaterial;

        public sealed override TTD Material => ZGV;

        public virtual double LGV(FailureModes mode) => Other(ref inStress, () => CalculatedStress(mode), double.NaN);

        public virtual double CalculatedStress(FailureModes mode) => Other(ref inStress, () => LGV(mode), double.NaN);

        public sealed override double GetStress(FailureModes mode) => LGV(mode);

        /// <summary>
        /// Cycles to failure; by default worked back from the damage, which is the applied
        /// cycles divided by the cycles to failure.
        /// </summary>
        public virtual double ESO(FailureModes mode, bool applyDeratingFactors = true, double percentile = 1) =>
            Other(ref inCycles, () => NumberOfLoadCycles / Damage(mode, applyDeratingFactors, percentile), double.NaN);

        public sealed override double CyclesToFailure(FailureModes mode, bool applyDeratingFactors = true, double percentile = 1) =>
            ESO(mode, applyDeratingFactors, percentile);

        public virtual double WGV(FailureModes mode) => Other(ref inSafety, () => GetSafetyFactor(mode), double.NaN);

        public virtual double GetSafetyFactor(FailureModes mode) => Other(ref inSafety, () => WGV(mode), double.NaN);

        public sealed override double SafetyFactor(FailureModes mode) => WGV(mode);

        /// <summary>Safety factor of a mode, as the cylindrical ratings name it.</summary>
        public virtual double FailureMargin(FailureModes mode) => WGV(mode);

        /// <summary>Calculated stress of a mode, as the cylindrical ratings name it.</summary>
        public virtual double StressFor(FailureModes mode) => LGV(mode);

        /// <summary>Allowable stress of a mode: its static stress limit unless a rating gives another.</summary>
        public virtual double AllowableStress(FailureModes mode) => GetStaticLimit(mode);

        public virtual double VGV(FailureModes mode) => GetStaticLimit(mode);

        public virtual double GetStaticLimit(FailureModes mode) => base.StaticStressLimit(mode);

        public sealed override double StaticStressLimit(FailureModes mode) => VGV(mode);

        /// <summary>
        /// The stress the S-N curve is read at: the calculated stress.
        /// </summary>
        protected sealed override double ReferenceStress(FailureModes mode) => LGV(mode);

        /// <summary>
        /// Cycles the flank survives at the given stress: the applied cycles over the damage with the
        /// stress scaled from the calculated stress to the given one.
        /// </summary>
        protected sealed override double CyclesAtStress(FailureModes mode, double stress) =>
            NumberOfLoadCycles / Damage(mode, true, stress / LGV(mode));

        /// <summary>
        /// Required safety factor of a mode (GetRequiredSafetyFactor, as the spiral bevel rating names
        /// it: the hypoid and bevel ratings give the set's minimum factors or 1 here); NaN where the
        /// rating defines none.
        /// </summary>
        protected virtual double YGV(FailureModes mode) => Other(ref inRequired, () => GetRequiredSafetyFactor(mode), double.NaN);

        /// <summary>
        /// Reliability at a safety factor (GetReliability: the hypoid and bevel ratings' 1 - 0.01 S^-k);
        /// by default that of a typical application.
        /// </summary>
        protected virtual double BGV(FailureModes mode, double safetyFactor) =>
            Other(ref inReliability, () => GetReliability(mode, safetyFactor), FailureProbabilityForTypicalApplication(mode, safetyFactor));

        /// <summary>
        /// S-N curve of the flank; by default the material curve without derating.
        /// </summary>
        public virtual XIP SGV(FailureModes mode) => ZGV.SGV(mode, 1, 1);

        /// <summary>S-N curve of the flank, as the cylindrical ratings name it.</summary>
        public virtual XIP FailureTimeData(FailureModes mode) => SGV(mode);

        public sealed override XIP SNCurve(FailureModes mode) => SGV(mode);

        /// <summary>
        /// The curve in the spiral bevel form; ratings that do not have one give null, as the
        /// spiral bevel ratings do for modes without a curve.
        /// </summary>
        public virtual SNCurve GetSNCurve(FailureModes mode) => null;

        /// <summary>
        /// Required safety factor; NaN where the rating defines none, as for unrated modes.
        /// </summary>
        protected virtual double GetRequiredSafetyFactor(FailureModes mode) => Other(ref inRequired, () => YGV(mode), double.NaN);

        /// <summary>
        /// Reliability at a safety factor; NaN where the rating defines no reliability curve.
        /// </summary>
        protected virtual double GetReliability(FailureModes mode, double safetyFactor) =>
            Other(ref inReliability, () => BGV(mode, safetyFactor), FailureProbabilityForTypicalApplication(mode, safetyFactor));

        /// <summary>Reliability at a safety factor, as the cylindrical ratings name it.</summary>
        public virtual double RideReliability(FailureModes mode, double safetyFactor) => GetReliability(mode, safetyFactor);

        /// <summary>
        /// Reliability of a typical application at a safety factor; NaN where the rating defines
        /// no reliability curve.
        /// </summary>
        protected virtual double FailureProbabilityForTypicalApplication(FailureModes mode, double safetyFactor) => double.NaN;

        public virtual CIP HEO(FailureModes mode, ZQG options, bool extended = true) => SafetyFactorItem(mode, options, extended);

        /// <summary>
        /// The flank's life at a safety factor as a time, as its items take it beside their
        /// duration: the cycles it survives at that factor over its load cycles, times its duration.
        /// </summary>
        public override double LifeAtSafetyFactor(FailureModes mode, double safetyFactor) =>
            base.LifeAtSafetyFactor(mode, safetyFactor) * Duration / NumberOfLoadCycles;

        /// <summary>
        /// The item of a fatigue mode holds the flank's damage (its load cycles over the cycles to
        /// failure, Miner) and its reliability at its safety factor, as the gear and duty cycle
        /// ratings read them (ZIDG).
        /// </summary>
        public override CIP SafetyFactorItem(FailureModes mode, ZQG options, bool extended = true)
        {
            CIP item = base.SafetyFactorItem(mode, options, extended);
            if (item is CXP fatigue)
            {
                fatigue.AFGT = Damage(mode);
                item.ZIDG = RideReliability(mode, item.OVZ);
            }
            return item;
        }

        /// <summary>
        /// Answers from the other member of a pair, or gives the fallback when that member has
        /// come back here because the rating overrides neither.
        /// </summary>
        private static T Other<T>(ref bool busy, Func<T> other, T fallback)
        {
            if (busy) return fallback;
            busy = true;
            try { return other(); }
            finally { busy = false; }
        }
    }
}
