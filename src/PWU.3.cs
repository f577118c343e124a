/*
 * Manages a set of meshing gears: it picks the active micro geometry and creates a default one on
 * first read, and it builds the set's gears, meshes and implementation details. It switches those
 * details by gear set mode and offers suggested fixes. Each fix generator changes a second copy of
 * the set (`other`), checks it with `PJFT`, and only then yields fixes that apply the same values
 * to this set. When a change alone fails the check, `OJFT` retries after moving the copy to the
 * DIN 3967 fit system, with allowance series cd on every gear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Property;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public partial class PWU : DCU, FXG, RNV
    {
        /// <summary>
        /// Label of the fix offered by `SuggestRatingMethod`, which runs `DQFT` on this set.
        /// </summary>
        private static readonly Utility.Translation.TranslatableString0Parameters SOM = "Reset cutter chamfers to default";

        private const string OVM = "Create";

        /// <summary>
        /// The mesh between the gears with IDs P and TT, at clone GT of the first and DT of the
        /// second; null when they do not mesh.
        /// </summary>
        public QYU FGGT(int P, int TT, int GT = -1, int DT = -1) => (QYU)GetGearWithID(P)?.PYRT(GetGearWithID(TT), GT, DT);

        public void EGGT(JCU P) => removeGear(P);

        /// <summary>
        /// Only adds to the list and does not activate it; the `IKL` setter accepts only a geometry
        /// already added here or created by `BWKT`.
        /// </summary>
        public void SWKT(VQM P) => microGeometries.Add(P);

        // Whether the set is valid enough to be drawn.
        public bool VHL => SBRT();

        /// <summary>
        /// Guards the lazy creation in the `IKL` getter and the membership check in its setter, so
        /// two threads reading at once create just one default.
        /// </summary>
        private readonly object microGeometryLock = new object();

        /// <summary>
        /// Active micro geometry; a default one is made on first read when there is none.
        /// </summary>
        [ExpandableProperty("Cylindrical Gear Set Micro Geometry")]
        [Browsable(false)]
        public VQM IKL
        {
            get
            {
                // Fast path without locking; the check is repeated inside the lock because another
                // thread may have set the field in between.
                if (activeMicroGeometry != null)
                    return activeMicroGeometry;
                lock (microGeometryLock)
                {
                    // Goes through the setter. `lock` is re-entrant on the same thread, so this
                    // does not deadlock, and `hadActive` is false there, so `LTV` is not called
                    // for the default.
                    if (activeMicroGeometry == null)
                        IKL = BWKT(true)[0];
                    return activeMicroGeometry;
                }
            }
            set
            {
                // The geometry must belong to this set; a null value throws
                // `NullReferenceException` here.
                if (value.MFW != this)
                    throw new InvalidOperationException("Attempt to set incompatible micro geometry");
                // Re-selecting the current geometry returns early, so `LTV` is not called again.
                if (value == activeMicroGeometry)
                    return;
                bool hadActive = activeMicroGeometry != null;
                lock (microGeometryLock)
                {
                    if (!microGeometries.Contains(value))
                        throw new InvalidOperationException("Unknown micro geometry");
                    activeMicroGeometry = value;
                }
                // `LTV` runs only when one active geometry replaces another, not on the first
                // assignment.
                if (hadActive)
                    LTV(activeMicroGeometry);
            }
        }

        #region Methods

        /// <summary>
        /// First tries the change from `other.FQFT()` on its own; if the copy passes, the returned
        /// function builds one fix for this set from the copy's values. Otherwise it falls back to
        /// the DIN 3967 retry.
        /// </summary>
        private IEnumerable<AOV> DDP(HAL hal, PWU other)
        {
            var f = other.FQFT();

            if (other.PJFT(Status))
            {
                yield return f(this);
                yield break;
            }

            foreach (var j in OJFT(x => x.FQFT(), hal, other))
                yield return j;
        }

        /// <summary>
        /// Runs only when the copy is not already on DIN 3967. Gear i of this set is paired with
        /// gear i of `other`, so both must list their gears in the same order and in equal number.
        /// </summary>
        private IEnumerable<AOV> DQP(Func<PWU, Func<PWU, PropertyFixes>> selector, HAL hal, PWU other)
        {
            if (other.NMFT != GearFitSystems.DIN3967)
            {
                other.NMFT = GearFitSystems.DIN3967;
                VUV.QD(other.NTGT, y => y.ZWFT.NSXT = DIN3967AllowanceSeries.cd);

                // Calling the selector applies its change to the copy before the check; the
                // function it returns then builds the fix for this set.
                var j = selector(other);

                if (other.PJFT(hal))
                {
                    var v = new List<AOV>();

                    // The compound fix sets the fit system, then the selector's fix if its `YERG`
                    // is set, then each gear's allowance series.
                    v.Add(PropertyFixes.Create(this, x => x.NMFT, other.NMFT));

                    var jq = j(this);

                    if (jq.YERG)
                        v.Add(jq);

                    for (int i = 0; i < NTGT.Count; i++)
                        v.Add(PropertyFixes.Create(NTGT[i].ZWFT, x => x.NSXT, other.NTGT[i].ZWFT.NSXT));

                    yield return new IOV(v.ToArray()) { WXY = true };
                }
            }
        }

        /// <summary>
        /// Forwards to `DQP`.
        /// </summary>
        private IEnumerable<AOV> OJFT(Func<PWU, Func<PWU, PropertyFixes>> selector, HAL hal, PWU other) => DQP(selector, hal, other);

        /// <summary>
        /// Applies changes to the copy in stages (`JQFT`, `VJFT`, `AQFT` for non-nominal tolerance
        /// measurement, then the DIN 3967 fit system). Fixes build up in `tss`, so whichever stage
        /// first passes yields every fix collected so far.
        /// </summary>
        private IEnumerable<AOV> DUP(HAL hal, PWU other)
        {

            var tss = new List<AOV>();

            if (LJFT)
                tss.Add(new FOV(WJFT, "Use calculated tip and root diameters"));

            other.JQFT();

            if (!XBP.WG(other.UBO, UBO, 1e-9))
                tss.Add(PropertyFixes.Create(this, x => x.UBO, other.UBO));

            if (other.PJFT(Status))
                yield return new IOV(tss.ToArray());

            other.VJFT();

            // The rack profile fix is added only when some gear of the copy has a `PDM` profile
            // set to ISO 53 profile A after `VJFT`.
            if (other.NTGT.Any(y => y.QSFT.PPFT is PDM pdm && pdm.DLXT == BasicRackProfiles.ISO53ProfileA))
                tss.Add(new FOV(VJFT, $"change basic rack profiles to {JMV.ZT(BasicRackProfiles.ISO53ProfileA)}"));

            if (other.PJFT(Status))
            {
                yield return new IOV(tss.ToArray());
                yield break;
            }

            if (!YYTT.JSFT.WNJT.PKL(ToleranceMeasurement.Nominal))
            {
                other.AQFT();

                if (other.PJFT(Status))
                {
                    tss.Add(PropertyFixes.Create(YYTT, x => x.JSFT.WNJT.JOXT, other.YYTT.JSFT.WNJT.JOXT));
                    yield return new IOV(tss.ToArray());
                    yield break;
                }
            }

            // The default fit system counts as unset; this stage is like `DQP` but also carries
            // the earlier fixes.
            if (other.NMFT == default(GearFitSystems))
            {
                other.NMFT = GearFitSystems.DIN3967;
                VUV.QD(other.NTGT, y => y.ZWFT.NSXT = DIN3967AllowanceSeries.cd);

                if (other.PJFT(hal))
                {
                    tss.Add(PropertyFixes.Create(this, x => x.NMFT, other.NMFT));

                    for (int i = 0; i < NTGT.Count; i++)
                        tss.Add(PropertyFixes.Create(NTGT[i].ZWFT, x => x.NSXT, other.NTGT[i].ZWFT.NSXT));

                    yield return new IOV(tss.ToArray()) { WXY = true };
                    yield break;
                }
            }
        }

        /// <summary>
        /// If the copy passes after `CQFT`, the only fix copies its `JBO` to this set; otherwise
        /// `CQFT` is retried under DIN 3967.
        /// </summary>
        private IEnumerable<AOV> EEQ(HAL hal, PWU other)
        {
            other.CQFT();

            if (other.PJFT(Status))
            {
                yield return PropertyFixes.Create(this, x => x.JBO, other.JBO);
                yield break;
            }

            foreach (var fj in OJFT(x => x.CQFT(), hal, other))
                yield return fj;
        }

        private IEnumerable<AOV> SuggestRatingMethod(HAL hal, PWU other)
        {
            other.DQFT();

            if (other.PJFT(hal))
                yield return new FOV(DQFT, SOM.ToString());
        }

        /// <summary>
        /// Used only for non-nominal tolerance measurement. The copy's `JOXT`, found with `EHGT()`,
        /// is passed through `TGUG` and wrapped in a new `Overridable`.
        /// </summary>
        private IEnumerable<AOV> EFQ(HAL hal, PWU other)
        {
            if (!YYTT.JSFT.WNJT.PKL(ToleranceMeasurement.Nominal))
            {
                other.AQFT(EHGT());

                if (other.PJFT(hal))
                    yield return PropertyFixes.Create(YYTT, x => x.JSFT.WNJT.JOXT, new Overridable<double>(OverridableBase<double>.TGUG(other.YYTT.JSFT.WNJT.JOXT), true, null, null));
            }
        }

        #endregion

        /// <summary>
        /// Hides the base property and builds a new list on each read, so changes to it do not
        /// reach the set; `Cast` throws `InvalidCastException` if a mesh is not a `QYU`.
        /// </summary>
        public new List<QYU> JTGT => base.JTGT.Cast<QYU>().ToList();

        // Gives every gear the ISO 53 profile A basic rack.
        public void VJFT() => VJFT(BasicRackProfiles.ISO53ProfileA);

        /// <summary>
        /// The XML element's name picks the gear type: a planet design element gives `KUM`, and
        /// every other element gives `DZU`.
        /// </summary>
        public override JCU AHL(System.Xml.XmlElement P) => P.Name == "CylindricalPlanetGearDesign" ? new KUM(this, P) : new DZU(this, P);

        protected override CCU IHL() => new QYU(this);

        // A new mesh starts at the reference centre distance of the pair.
        protected override void IHL(JCU P, JCU TT, int GT, int DT) => new QYU((DZU)P, (DZU)TT, 0.5 * (((DZU)P).YDL + ((DZU)TT).YDL), GT, DT);

        /// <summary>
        /// `GHL` makes a new `HUU`, and `DHL` reads one from XML.
        /// </summary>
        public override LDU GHL() => new HUU(this);

        public override LDU DHL(System.Xml.XmlElement P) => new HUU(P, this);

        public override CXG MHL(LDU P) => new YLG(this, P);

        public override UXG EHL(string P)
        {
            UXG detail = new LLG(this, P);
            // The name is taken from `OYY`, whatever `P` is.
            detail.Name = OYY;
            return detail;
        }

        /// <summary>
        /// Unlike `HHL` and `THL`, an unhandled mode gives an empty list rather than an exception.
        /// </summary>
        public override List<CKG> ZSV(GearSetModes P)
        {
            switch (P)
            {
                case GearSetModes.MicroGeometry:
                case GearSetModes.MicroGeometryAdvancedLTCA:
                    return BWKT(true).Cast<CKG>().ToList();
                case GearSetModes.CylindricalManufacturingPowerFlow:
                case GearSetModes.CylindricalManufacturingStaticAnalysis:
                    return KSV.Cast<CKG>().ToList();
                default:
                    return new List<CKG>();
            }
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses of `P` are left out. Only micro geometries
        /// are searched.
        /// </summary>
        public override List<CKG> SSV(Type P) => BWKT(true).Where(detail => detail.GetType() == P).ToList<CKG>();

        public override CKG HHL(GearSetModes P)
        {
            switch (P)
            {
                case GearSetModes.MicroGeometry:
                case GearSetModes.MicroGeometryAdvancedLTCA:
                    // Reading `IKL` may create and activate a default micro geometry.
                    return IKL;
                case GearSetModes.CylindricalManufacturingPowerFlow:
                case GearSetModes.CylindricalManufacturingStaticAnalysis:
                    return SQFT;
                default:
                    throw JMV.EG(P);
            }
        }

        public override void THL(GearSetModes P, CKG TT)
        {
            switch (P)
            {
                case GearSetModes.MicroGeometry:
                case GearSetModes.MicroGeometryAdvancedLTCA:
                    // Goes through the `IKL` setter checks. The manufacturing configuration below
                    // is stored with no check, and both casts throw `InvalidCastException` on the
                    // wrong type.
                    IKL = (VQM)TT;
                    break;
                case GearSetModes.CylindricalManufacturingPowerFlow:
                case GearSetModes.CylindricalManufacturingStaticAnalysis:
                    activeManufacturingConfiguration = (KKD)TT;
                    break;
                default:
                    throw JMV.EG(P);
            }
        }

        protected override void CHL(CKG P, GearSetModes TT)
        {
            // Manufacturing modes are tested first; any mode other than those and the two micro
            // geometry modes throws.
            if (IsManufacturing(TT))
                manufacturingConfigurations.Remove((KKD)P);
            else if (TT != GearSetModes.MicroGeometry && TT != GearSetModes.MicroGeometryAdvancedLTCA)
                throw new InvalidOperationException("Invalid implementation type");
            else
                microGeometries.Remove((VQM)P);
        }

        // The manufacturing modes' new implementation detail is a new manufacturing configuration of
        // the set, named apart from the others, as the bevel sets' (LNU) is theirs; the micro geometry
        // modes' a new micro geometry of the set, as TIU's is theirs.
        protected override CKG KHL(GearSetModes P) => IsManufacturing(P) ? HRFT()
            : P == GearSetModes.MicroGeometry || P == GearSetModes.MicroGeometryAdvancedLTCA ? ZWKT() : base.KHL(P);

        private static bool IsManufacturing(GearSetModes P) =>
            P == GearSetModes.CylindricalManufacturingPowerFlow || P == GearSetModes.CylindricalManufacturingStaticAnalysis;

        // Sets the tooth counts of a gear pair from the centre distance of its mesh, keeping the
        // ratio: z1 = 2 a cos(beta) / ((u + 1) mn), with u signed for an internal wheel.
        public virtual void NKL()
        {
            // Works only when `UWRT` is 2 and there is at least one mesh. For example, with centre
            // distance 100, beta 0, module 2 and a wheel `QHTT` twice the pinion's, the pinion
            // gets round(200 / 6) = 33 teeth and the wheel 66. With an internal ratio of -3,
            // centre distance 50 and module 2, the pinion gets |100 / -4| = 25 teeth and the wheel
            // 75.
            if (UWRT != 2 || JTGT.Count == 0)
                return;
            DZU pinion = NTGT[0];
            DZU wheel = NTGT[1];
            double ratio = wheel.QHTT / pinion.QHTT;
            int pinionTeeth = (int)Math.Round(Math.Abs(2.0 * JTGT[0].HDUT * Math.Cos(MBO) / ((ratio + 1.0) * UBO)));
            pinion.SYO = pinionTeeth;
            wheel.SYO = (int)Math.Round(Math.Abs(pinionTeeth * ratio));
        }

        // Whether the design group applies changes to this set: it is the design the group is active for.
        public bool TLRT => IsActiveFE;

        public GearSetFEModelDatabase NWRT(bool P) => getTiffFeModelDataBaseCreateOnDemand(P);

        public JCU DWRT(int P) => GetGearWithID(P);

        // A change of the gear positions (a centre distance, PWU.OQFT): the set is worked out again (FTL: the gears'
        // thicknesses solved again, so their profile shifts follow the mesh) and its results recalculated.
        public void CWRT() => FTL();
    }
}
