/*
 * Records gear-design edits as old and new values and writes either side back, and turns two
 * tooth-thickness tolerances into backlash values. The change records (LMM, WMM, YMM) capture
 * their values at construction and keep gear ids rather than gear objects. LOO writes the old
 * values and VOO the new ones into a gear set or gear found from the passed object. The MEM
 * subclasses compute a backlash for each RelativeMeasurements case in KT. The MEM indexer wraps
 * that result in an Overridable on read and forwards edits to the owner's YGXT on write. VMM is a
 * resizable list of UZP values.
 */
using CALLEMEX.Geometry;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Math;

namespace CALLEMEX
{
    /// <summary>
    /// Wraps a List&lt;UZP&gt;. ANFT hands out that same list, so changes made through it, the
    /// indexer, GHAT or DHAT all affect one shared store.
    /// </summary>
    public sealed class VMM : QUL
    {
        [BJV("Positions")]
        private List<UZP> positions;

        /// <summary>
        /// Starts with one slot rather than an empty list.
        /// </summary>
        public VMM() : this(1) { }
        /// <summary>
        /// Each slot starts as the default UZP value. A negative count makes the array allocation
        /// throw.
        /// </summary>
        public VMM(int count) => positions = new UZP[count].ToList();
        public VMM(UZP position) : this(position.CT()) { }
        /// <summary>
        /// ToList copies items, so later changes to the caller's list do not reach this one.
        /// </summary>
        public VMM(List<UZP> items) => positions = items.ToList();

        [IndexerName("FCV")]
        public UZP this[int index]
        {
            get => positions[index];
            set => positions[index] = value;
        }

        public int AWY => positions.Count;
        public List<UZP> ANFT => positions;

        public override string ToString() => $"{AWY} Position(s)";

        public void GHAT(int index) => positions.RemoveAt(index);

        public void DHAT(int index, UZP position) => positions.Insert(index, position);
    }
    /// <summary>
    /// Records a gear-set change of normal module or helix angle along with each gear's old and new
    /// tooth counts. The base receives the module pair when isNormalModuleChange is true and the
    /// helix-angle pair otherwise, but this class stores both pairs and always writes both.
    /// </summary>
    [Description("Normal Module or Helix Angle Change Teeth Args")]
    public sealed class LMM : VNV
    {
        [BJV("OldGearSetNormalModule")]
        private readonly double oldNormalModule;
        [BJV("NewGearSetNormalModule")]
        private readonly double newNormalModule;

        /// <summary>
        /// Ids, not gear references, are kept, so each gear is looked up again in whichever gear
        /// set the passed object resolves to.
        /// </summary>
        [BJV("GearIds")]
        private readonly List<int> gearIds;
        [BJV("GearsOldNumbersOfTeeth")]
        private readonly List<int> oldNumbersOfTeeth;
        [BJV("GearsNewNumbersOfTeeth")]
        private readonly List<int> newNumbersOfTeeth;

        [BJV("OldGearSetHelixAngle")]
        private readonly double oldHelixAngle;
        [BJV("NewGearSetHelixAngle")]
        private readonly double newHelixAngle;

        public LMM() { }

        /// <summary>
        /// gears, oldNumbersOfTeeth and newNumbersOfTeeth are parallel: entry i of each teeth list
        /// belongs to the i-th gear in gears. The teeth lists are stored as given, not copied.
        /// </summary>
        public LMM(DDL design, double oldNormalModule, double newNormalModule, double oldHelixAngle, double newHelixAngle, IEnumerable<DZU> gears, List<int> oldNumbersOfTeeth, List<int> newNumbersOfTeeth, bool isNormalModuleChange) : base(design, isNormalModuleChange ? oldNormalModule : oldHelixAngle, isNormalModuleChange ? newNormalModule : newHelixAngle)
        {
            this.oldNormalModule = oldNormalModule;
            this.newNormalModule = newNormalModule;

            gearIds = gears.Select(gear => gear.HYTT).ToList();
            this.oldNumbersOfTeeth = oldNumbersOfTeeth;
            this.newNumbersOfTeeth = newNumbersOfTeeth;

            this.oldHelixAngle = oldHelixAngle;
            this.newHelixAngle = newHelixAngle;
        }


        private PWU GetGearSet(Object unmanagedPtr) => HLQG<PWU>(unmanagedPtr);

        /// <summary>
        /// Writes the old module, helix angle and tooth counts. VOO below writes the new ones
        /// through the same path.
        /// </summary>
        public override void LOO(object unmanagedPtr) =>
            ApplyState(GetGearSet(unmanagedPtr), oldNormalModule, oldHelixAngle, gearIds, oldNumbersOfTeeth);

        public override void VOO(object unmanagedPtr) =>
            ApplyState(GetGearSet(unmanagedPtr), newNormalModule, newHelixAngle, gearIds, newNumbersOfTeeth);

        /// <summary>
        /// Sets module and helix angle on the set first, then each gear's SYO. The loop runs to
        /// gearIds.Count while indexing ids, which both callers pass as gearIds. numbersOfTeeth
        /// must hold at least that many entries or indexing throws.
        /// </summary>
        protected void ApplyState(PWU gearSet, double normalModule, double helixAngle, List<int> ids, List<int> numbersOfTeeth)
        {
            gearSet.UBO = normalModule;
            gearSet.MBO = helixAngle;
            for (int i = 0; i < gearIds.Count; i++)
            {
                DZU gear = gearSet.GWRT(ids[i]);
                gear.SYO = numbersOfTeeth[i];
            }
        }
    }
    /// <summary>
    /// Records a tooth-count change on one gear that also changed the set's normal module and the
    /// other gears' tooth counts. The base holds the edited gear's own old and new counts, and this
    /// class holds the rest.
    /// </summary>
    [Description("Number of teeth maintaining ratio undo args")]
    public sealed class WMM : ONV
    {
        [BJV("OldGearSetNormalModule")] private readonly double oldNormalModule;
        [BJV("NewGearSetNormalModule")] private readonly double newNormalModule;

        [BJV("OtherGearIds")] private readonly List<int> otherGearIds;
        [BJV("OtherGearsOldNumbersOfTeeth")] private readonly List<int> otherOldNumbersOfTeeth;
        [BJV("OtherGearsNewNumbersOfTeeth")] private readonly List<int> otherNewNumbersOfTeeth;

        public WMM() { }

        /// <summary>
        /// otherGears lines up by position with otherOldNumbersOfTeeth and otherNewNumbersOfTeeth,
        /// and the two lists are stored without copying.
        /// </summary>
        public WMM(DDL design, int oldNumberOfTeeth, int newNumberOfTeeth, double oldNormalModule,
            double newNormalModule, List<DZU> otherGears, List<int> otherOldNumbersOfTeeth,
            List<int> otherNewNumbersOfTeeth) : base(design, oldNumberOfTeeth, newNumberOfTeeth)
        {
            this.oldNormalModule = oldNormalModule;
            this.newNormalModule = newNormalModule;
            otherGearIds = otherGears.Select(gear => gear.HYTT).ToList();
            this.otherOldNumbersOfTeeth = otherOldNumbersOfTeeth;
            this.otherNewNumbersOfTeeth = otherNewNumbersOfTeeth;
        }

        /// <summary>
        /// WVQG is used with the old lists here and YVQG with the new ones in VOO, giving the
        /// edited gear's tooth count for each side.
        /// </summary>
        public override void LOO(Object unmanagedPtr) =>
            ApplyState(unmanagedPtr, WVQG, oldNormalModule, otherGearIds, otherOldNumbersOfTeeth);

        public override void VOO(Object unmanagedPtr) =>
            ApplyState(unmanagedPtr, YVQG, newNormalModule, otherGearIds, otherNewNumbersOfTeeth);

        /// <summary>
        /// Resolves the edited gear and reaches its gear set through QTGT to set the module. It
        /// then sets the gear's own count before the other gears, which are looked up by id in that
        /// same set.
        /// </summary>
        private void ApplyState(Object unmanagedPtr, int numberOfTeeth, double normalModule, List<int> ids, List<int> numbersOfTeeth)
        {
            DZU gear = HLQG<DZU>(unmanagedPtr);
            gear.QTGT.UBO = normalModule;
            gear.SYO = numberOfTeeth;
            for (int i = 0; i < otherGearIds.Count; i++)
            {
                DZU otherGear = gear.QTGT.GWRT(ids[i]);
                otherGear.SYO = numbersOfTeeth[i];
            }
        }
    }
    /// <summary>
    /// Records a tip thickness change together with the addendum factor it altered. Only the
    /// addendum factor is written back here.
    /// </summary>
    [Description("Tip Thickness Changed Args")]
    public sealed class YMM : VNV
    {
        [BJV("OldBasicRackAddendumFactor")]
        private double oldAddendumFactor;
        [BJV("NewBasicRackAddendumFactor")]
        private double newAddendumFactor;

        public YMM() { }

        /// <summary>
        /// The new tip thickness (UUJT) and the new addendum factor are both read from gear at
        /// construction, so this must be built after the change has been applied to gear.
        /// </summary>
        public YMM(DDL design, DZU gear, double oldTipThickness, double oldAddendumFactor) : base(design, oldTipThickness, gear.UUJT)
        {
            this.oldAddendumFactor = oldAddendumFactor;
            newAddendumFactor = gear.QSFT.PPFT.ZYHT;
        }

        public override void LOO(Object unmanagedPtr) => SetAddendumFactor(unmanagedPtr, oldAddendumFactor);

        public override void VOO(Object unmanagedPtr) => SetAddendumFactor(unmanagedPtr, newAddendumFactor);

        /// <summary>
        /// Finds the gear through the design's MT&lt;DZU&gt;() rather than by id, so the factor
        /// lands on whichever DZU that call returns.
        /// </summary>
        private void SetAddendumFactor(Object unmanagedPtr, double addendumFactor)
        {
            DDL design = SVQG(unmanagedPtr);
            DZU gear = design.MT<DZU>();
            gear.QSFT.PPFT.ZYHT = addendumFactor;
        }
    }

    /// <summary>
    /// Specification for which no value applies. Minimum, MeanAverage, Maximum and Spread are
    /// passed to XT on top of the base's invalid reportable properties.
    /// </summary>
    [ZSL(typeof(BMM<PZU>))]
    [Description("No Value Specification")]
    public sealed class BMM<TOwner> : TolerancedMetalValue<TOwner> where TOwner : RSU<TOwner>
    {
        public BMM(MEM<TOwner> specification) : base(specification) { }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties =>
            base.invalidReportableProperties
                .XT(new System.Linq.Expressions.Expression<GXL>[] { () => Minimum })
                .XT(new System.Linq.Expressions.Expression<GXL>[] { () => MeanAverage })
                .XT(new System.Linq.Expressions.Expression<GXL>[] { () => Maximum })
                .XT(new System.Linq.Expressions.Expression<GXL>[] { () => Spread });
    }

    /// <summary>
    /// Specification whose Nominal is the value at one RelativeMeasurements case chosen at
    /// construction.
    /// </summary>
    [ZSL(typeof(HEM<PZU>))]
    [Description("Nominal Value Specification")]
    public sealed class HEM<TOwner> : TolerancedMetalValue<TOwner> where TOwner : RSU<TOwner>
    {

        readonly RelativeMeasurements measurement;

        public HEM(MEM<TOwner> specification, RelativeMeasurements measurement) : base(specification)
        {
            this.measurement = measurement;
        }

        /// <summary>
        /// Nominal has no field of its own. Both accessors go to this[measurement] with the stored
        /// case.
        /// </summary>
        public override Overridable<double> Nominal { get => this[measurement]; set => this[measurement] = value; }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                yield return () => Spread;
                yield return () => MeanAverage;
                yield return () => Minimum;
                yield return () => Maximum;
                // Spread, MeanAverage, Minimum and Maximum are always yielded as read-only.
                // Nominal joins them only when measuredRelativeValues.JT(measurement) is true.
                if (measuredRelativeValues.JT(measurement)) yield return () => Nominal;
            }
        }

    }

    /// <summary>
    /// Normal backlash, computed from the owner's HGXT gear set and its EGXT and MGXT tolerances.
    /// </summary>
    public sealed class DEM : MEM<PZU>
    {
        const BacklashTypes BacklashType = BacklashTypes.NormalBacklash;
        public DEM(PZU owner) : base(owner, BacklashTypes.NormalBacklash, "Normal") { }

        public override double KT(RelativeMeasurements measurement) => KT(measurement, WT.HGXT, WT.EGXT, WT.MGXT);

        /// <summary>
        /// Multiplies half the thickness difference by the cosine of gearSet.JBO, which Math.Cos
        /// takes in radians. Example: a difference of 0.2 with JBO = 0.349 (cosine about 0.940)
        /// gives 0.2 * 0.940 / 2 = 0.094.
        /// </summary>
        public static double KT(RelativeMeasurements measurement, EYM gearSet, JGM<XIV> firstTolerance, JGM<XIV> secondTolerance)
        {
            return Cos(gearSet.JBO) * ThicknessDifference(measurement, firstTolerance, secondTolerance) / 2;
        }

        /// <summary>
        /// Minimum pairs the first tolerance's KOXT with the second's QOXT, and Maximum swaps them,
        /// so each bound takes opposite ends of the two tolerances. Average uses both ROXT values.
        /// </summary>
        private static double ThicknessDifference(RelativeMeasurements measurement, JGM<XIV> firstTolerance, JGM<XIV> secondTolerance)
        {
            switch (measurement)
            {
                case RelativeMeasurements.Minimum:
                    return OverridableBase<double>.TGUG(firstTolerance.KOXT) - OverridableBase<double>.TGUG(secondTolerance.QOXT);
                case RelativeMeasurements.Maximum:
                    return OverridableBase<double>.TGUG(firstTolerance.QOXT) - OverridableBase<double>.TGUG(secondTolerance.KOXT);
                case RelativeMeasurements.Average:
                    return OverridableBase<double>.TGUG(firstTolerance.ROXT) - OverridableBase<double>.TGUG(secondTolerance.ROXT);
                // Spreads add rather than subtract: GZTT values of 0.03 and 0.02 give 0.05 before
                // the cosine factor and halving.
                case RelativeMeasurements.Range:
                    return OverridableBase<double>.TGUG(firstTolerance.GZTT) + OverridableBase<double>.TGUG(secondTolerance.GZTT);
                // Unspecified has no thickness pair, so it throws. Any other value outside the
                // listed cases throws the exception that JMV.EG builds.
                case RelativeMeasurements.Unspecified:
                    throw new InvalidEnumArgumentException("Measurement type must be specified.");
                default:
                    throw JMV.EG(measurement);
            }
        }
    }

    /// <summary>
    /// Circumferential backlash on the reference circle, derived from the owner's WTXT value rather
    /// than from the tolerances directly.
    /// </summary>
    public sealed class UEM : MEM<PZU>
    {
        const BacklashTypes BacklashType = BacklashTypes.CircumferentialBacklashReference;
        public UEM(PZU owner) : base(owner, BacklashTypes.CircumferentialBacklashReference, "Tangent To Reference Circle") { }

        public override double KT(RelativeMeasurements measurement)
        {
            // Takes the normal value for the same measurement from WTXT.ROZ and converts it with
            // VT.
            double normalValue = WT.WTXT.ROZ(measurement); return VT(normalValue, WT.HGXT);
        }

        /// <summary>
        /// Divides by the cosine of JBO, undoing DEM's cosine factor: 0.094 / 0.940 gives 0.1. As
        /// JBO nears pi/2 the cosine nears zero and the result grows without bound.
        /// </summary>
        public static double VT(double normalValue, EYM gearSet) { return normalValue / Cos(gearSet.JBO); }
    }

    /// <summary>
    /// Base for backlash specifications of one BacklashTypes value on an owner. Subclasses supply
    /// KT, and the indexer turns its result into an Overridable and writes edits back through the
    /// owner.
    /// </summary>
    public abstract class MEM<TOwner> where TOwner : RSU<TOwner>
    {
        public abstract double KT(RelativeMeasurements measurement);
        private readonly TOwner owner;
        private readonly string name;
        private readonly CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes backlashType;

        protected MEM(TOwner owner, CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes type, string varTypeName)
        {
            this.owner = owner;
            backlashType = type;
            name = varTypeName;
        }

        public string LT => name;

        protected TOwner WT => owner;

        /// <summary>
        /// Asks the owner's ZKL, through FWTT, about this measurement for this specification's
        /// backlash type.
        /// </summary>
        public virtual bool JT(RelativeMeasurements measurement) => WT.ZKL.FWTT(measurement, backlashType);

        [System.Runtime.CompilerServices.IndexerName("YT")]
        public Overridable<double> this[RelativeMeasurements measurement]
        {
            get
            {
                // Computed fresh on every read, because nothing is cached here.
                var calcVal = KT(measurement);
                // The value is marked overridden when the owner's ZKL entry for this measurement
                // equals this specification's backlash type. The computed value also seeds
                // OverrideValue.
                var userVal = new Overridable<double>()
                {
                    Overridden = WT.ZKL[measurement] == backlashType,
                    OverrideValue = calcVal,
                    OverrideString = WT.DCL(measurement),
                };
                userVal.SetCalculatedValue(calcVal, WT.TCL(measurement));
                return userVal;
            }
            set
            {
                // Reading current runs the getter, so KT is evaluated again before deciding.
                var current = this[measurement];
                // An incoming value that IYRG reports as matching current is dropped without
                // calling the owner.
                if (current.IYRG(value)) return;
                // When value is not marked overridden and XBP.UD on the two numbers returns false,
                // YGXT is called with true, so that value is still stored as an override.
                if (!value.Overridden && !XBP.UD(OverridableBase<double>.TGUG(value), OverridableBase<double>.TGUG(current))) // if value of this tapeline is unchanged  we don't need to override the tapeline
                    WT.YGXT(backlashType, measurement, true, value.Value);
                // Otherwise the stored override flag comes from value.
                else
                    WT.YGXT(backlashType, measurement, value.Overridden, value.Value);
            }
        }
    }
}
