/*
 * Holds the design of a cylindrical gear set: its gears and meshes, its micro geometries and
 * manufacturing configurations, and the rating properties tied to them. Built in code, the set
 * lays gears in a line from a list of centre distances (DDL). Loaded from XML, micro geometries
 * and configurations are read first (VSV, WUFT), then gears are placed from the meshes' centre
 * distances and tooth thickness is solved again (PHL); saving writes each list with its active
 * item's name (YGO, HYKT). The root gear is cached in rootGear, found again by DMFT and cleared by
 * DestroyHelpers. Phasing and placement both walk the meshes breadth-first from that root.
 * Geometry setters change one quantity and then let JQFT, FQFT and AQFT restore validity.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;

using static System.Math;
#endregion



namespace CALLEMEX
{
    //==================================================================================================

    /// <summary>
    /// Body to define a cylindrical gear set.
    /// </summary>
    [Description("Cylindrical Gear Set Design")]
    public partial class PWU
        : DCU, FXG, RNV
    {
        #region Fields

        /// <summary>
        /// Normal module.
        /// </summary>
        [BJV("NormalModule")]
        private double normalModule = 2e-3;

        /// <summary>
        /// Normal pressure angle.
        /// </summary>
        [BJV("NormalPressureAngle")]
        private double normalPressureAngle = 20.0.ToRadians();

        /// <summary>
        /// Helix angle.
        /// </summary>
        [BJV("HelixAngle")]
        private double helixAngle = 25.0.ToRadians();

        /// <summary>
        /// Defines the method used to calculate the gear mesh coefficient of friction for the
        /// power loss/efficiency calculation.
        /// </summary>
        public const string LOM
            = "Defines the method used to calculate the gear mesh coefficient of friction for the power loss/efficiency calculation.";

        private const string RackModificationDescription
            = "When specified the rack dedendum and rack addendum will be modified to maintain a valid transverse profile";

        /// <summary>
        /// The XML constructor replaces this only when the file names a method other than
        /// GearMicroGeometry, so a file naming GearMicroGeometry, or none, keeps this
        /// default-constructed value.
        /// </summary>
        [BJV("CoefficientOfFrictionCalculationMethodOverridable")]
        private OverridableEnum<CoefficientOfFrictionCalculationMethod> coefficientOfFrictionCalculationMethod
            = new OverridableEnum<CoefficientOfFrictionCalculationMethod>();

        /// <summary>
        /// Available manufacturing configurations.
        /// </summary>
        private readonly List<KKD> manufacturingConfigurations = new List<KKD>();

        /// <summary>
        /// Available micro geometry settings.
        /// </summary>
        private readonly List<VQM> microGeometries = new List<VQM>();

        // The micro geometries of the set; with P set, a default one is made and made active when
        // there is none (as TIU.BWKT), so that saving finds an active one to name.
        public List<VQM> BWKT(bool P)
        {
            // The clone methods pass false so that they see, and dispose, only the micro
            // geometries that were copied, never one made here.
            if (P && microGeometries.Count == 0)
            {
                // This is the only entry, so index 0 on the next line is the new micro geometry.
                microGeometries.Add(new VQM(this, true));
                IKL = microGeometries[0];
            }
            return microGeometries;
        }

        /// <summary>
        /// Starts as DIN3967 and is copied from the settings by GMFT; PHL sets it to the other
        /// value and back when a loaded gear has no EHUT.
        /// </summary>
        public GearFitSystems NMFT { get; set; } = GearFitSystems.DIN3967;

        [UEV]
        private readonly KQG coefficientOfFrictionHandler = new KQG();

        private readonly XYO conversionSettings = new XYO();

        /// <summary>
        /// Handedness.
        /// </summary>
        [BJV("Pinion.GearHand")]
        private CALLEMEX.Gears.Hand hand;

        [UEV]
        private double transientValue;

        /// <summary>
        /// The method to use for distributing addendum modification.
        /// </summary>
        [BJV("AddendumModificationDistributionRule")]
        private CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule addendumModificationDistributionRule;

        /// <summary>
        /// The scuffing properties.
        /// </summary>
        private LGM scuffingProperties;

        /// <summary>
        /// The micropitting properties.
        /// </summary>
        private JSU micropittingProperties;

        /// <summary>
        /// The usage properties.
        /// </summary>
        private HHM usageProperties;

        /// <summary>
        /// The effeciency rating method.
        /// </summary>
        [BJV("EfficiencyRatingMethod")]
        private CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod efficiencyRatingMethod;

        /// <summary>
        /// The gear micro geometry option.
        /// </summary>
        [BJV("HelicalGearMicroGeometryOption")]
        private CALLEMEX.Gears.Rating.Cylindrical.ISO6336.HelicalGearMicroGeometryOption helicalGearMicroGeometryOption;

        /// <summary>
        /// The current gear micro geometry.
        /// </summary>
        private VQM activeMicroGeometry;

        private VQM defaultMicroGeometry;

        /// <summary>
        /// The active manufacturing configuration.
        /// </summary>
        private KKD activeManufacturingConfiguration;

        /// <summary>
        /// Initial clocking angle of the root gear.
        /// </summary>
        [BJV("RootGearInitialClockingAngle")]
        private double rootGearInitialClockingAngle;

        /// <summary>
        /// The root gear of the gear set.
        /// </summary>
        [UEV]
        private DZU rootGear;

        private WHM macroGeometryProperties;

        private MHM machineHandler;

        /// <summary>
        /// The string descriptor of the item to create a new manufacturing configuration
        /// </summary>
        private const string CreateNewManufacturingConfigurationText = "Create New Manufacturing Configuration";

        /// <summary>
        /// The string descriptor of the item to clear all gear blank tooth thickness specification
        /// </summary>
        private const string ClearAllToothThicknessSpecificationsText = "Clear All Tooth Thickness Specifications";

        /// <summary>
        /// The string descriptor of the user context menu option to delete unused manufacturing configurations
        /// </summary>
        public const string LVM = "Delete Unused Manufacturing Configurations";

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base member with the set's meshes as QYU, taken from EWRT on each read.
        /// </summary>
        [NamedObjectList("Cylindrical Meshes", new UVL[] { }, Interleave = true)]
        public new IReadOnlyList<QYU> MWRT
        {
            get
            {
                return EWRT<QYU>();
            }
        }

        /// <summary>
        /// The most tooth pairs in contact at once in any mesh of the set, from its total contact
        /// ratio (one when the set has no mesh).
        /// </summary>
        public int XJFT => MWRT.Select(mesh => mesh.UXFT(mesh.JDDT)).DefaultIfEmpty(1).Max();

        /// <summary>
        /// Counted from NTGT, which copies the gear list on every read; SUFT and DDL compare this
        /// count with 2.
        /// </summary>
        [NamedObjectList("Cylindrical Gears", new UVL[] { }, Interleave = true)]
        public int UWRT => NTGT.Count;

        /// <summary>
        /// Each read casts every base gear to DZU and copies them into a new list, so a list
        /// already taken does not show later changes, and loops that read this property repeatedly
        /// copy each time.
        /// </summary>
        public new IReadOnlyList<DZU> NTGT
        {
            get
            {
                return base.NTGT.Cast<DZU>().ToList();
            }
        }

        /// <summary>
        /// Initial clocking angle of the root gear.
        /// </summary>
        public double BUFT
        {
            get
            {
                return rootGearInitialClockingAngle;
            }
            set
            {
                // The field is stored before CWRT runs, so CWRT sees the new angle; DMFT writes
                // the field directly and so does not call CWRT.
                rootGearInitialClockingAngle = value;
                CWRT();
            }
        }

        /// <summary>
        /// Specifies the method used to distribute addendum modification.
        /// </summary>
        /// <remarks>
        /// Only available for gear sets with two gears, and no gears using calculated basic rack
        /// dedendum.
        /// </remarks>
        [Description("Only available for gear sets with two gears, and no gears using calculated basic rack dedendum")]
        [Category("Main")]
        [TNV("Changes RootGear.FinishedToothThickness.ToleranceInputOptions")]
        [SFL("Profile Shift Distribution Rule", new UVL[] { })]
        public CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule ZUFT
        {
            get
            {
                // With other than two gears and one free mesh, no rule can apply, so UserSpecified
                // is reported whatever is stored.
                if (!SUFT)
                {
                    return CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule.UserSpecified;
                }
                // A stored rule that AMFT cannot apply falls back to ZeroPinion; for example, any
                // stored rule other than ZeroPinion or UserSpecified gives NaN from AMFT and so
                // reads as ZeroPinion.
                if (!HMFT)
                {
                    return CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule.ZeroPinion;
                }
                return addendumModificationDistributionRule;
            }
            set
            {
                // Storing the same rule again triggers no FTL.
                if (addendumModificationDistributionRule != value)
                {
                    addendumModificationDistributionRule = value;
                    FTL();
                }
            }
        }
        /// <summary>
        /// Return <see langword="true"/> if only one gear mesh exists
        /// </summary>
        private bool SUFT
        {
            get
            {
                if (UWRT == 2)
                {
                    // Only meshes whose HJET is null are passed to MZO.GT with one; TTL, by
                    // contrast, passes all meshes.
                    return MZO.GT(JTGT.Where(mesh => mesh.HJET == null), 1);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Return <see langword="true"/> if the addendum modification distribution rule can be applied.
        /// </summary>
        private bool HMFT
        {
            get
            {
                if (!SUFT)
                {
                    return false;
                }
                // UserSpecified needs no calculation, so with one free mesh it always applies.
                if (addendumModificationDistributionRule == CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule.UserSpecified)
                {
                    return true;
                }
                // The other rules apply only where AMFT yields a number; at present that is
                // ZeroPinion alone.
                return !double.IsNaN(AMFT(addendumModificationDistributionRule));
            }
        }

        /// <summary>
        /// The outside transmission error calculation of the pair (a stand-in; see README).
        /// </summary>
        public override QUE TransmissionErrorCalculation { get; set; } = new ExternalTransmissionErrorCalculation();

        /// <summary>
        /// Return <see langword="true"/> if the set has two gears and one mesh.
        /// </summary>
        public override bool TTL
        {
            get
            {
                // Unlike SUFT, every mesh is counted here, including those whose HJET is set.
                return NTGT.Count == 2 && MZO.GT(JTGT, 1);
            }
        }

        public override CKG WSV(XmlElement P)
        {
            // The micro geometry reads itself from the element; its name is then replaced by what
            // LJV.CU returns for it against those already held.
            VQM microGeometry = new VQM(P, this);
            microGeometry.Name = LJV.CU(microGeometry.Name, microGeometries, ' ', StringComparison.CurrentCulture);
            // A file may hold two micro geometries with the same HOO; the later one gets a new
            // Guid so that each one held has its own.
            if (microGeometries.Any(item => item.HOO == microGeometry.HOO))
            {
                microGeometry.HOO = Guid.NewGuid(); // duplicate id
            }
            // The micro geometry is added to the list but not made active; VSV sets IKL afterwards
            // by name.
            microGeometries.Add(microGeometry);
            return microGeometry;
        }

        public DZU YYTT
        {
            get
            {
                // The base root gear cast to DZU; CTL supplies it, so it is the cached rootGear,
                // else the first gear, else null when the set has no gears.
                return (DZU)base.YYTT;
            }
        }

        public GQG LVRT
        {
            get
            {
                return (GQG)base.LVRT;
            }

            set
            {
                base.LVRT = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clone a gear set - useful for finalizing a copy
        /// </summary>
        /// <returns>The cloned gear set</returns>
        public override DCU FHL(bool P = false)
        {
            // Passing null makes YUFT copy this set through MJY rather than fill a given one.
            return YUFT(null, P);
        }
        /// <summary>
        /// Cloned contents for a gear set.
        /// </summary>
        public PWU YUFT(PWU P = null, bool TT = false)
        {
            PWU That;
            // With P given, that set is stripped instead of a new copy.
            if (P == null)
            {
                That = (PWU)MJY(TT);
            }
            else
            {
                That = P;
            }

            That.KWRT();

            // Every copied micro geometry is disposed, and the list is cleared as well, so the
            // result holds none at all.
            if (That.YWKT)
            {
                // The list is copied first so that disposing cannot disturb the enumeration.
                List<VQM> MG = new List<VQM>(That.BWKT(false));
                foreach (var item in MG)
                {
                    item.Dispose();
                }
                That.BWKT(false).Clear();
            }
            if (That.CXCT)
            {
                // The loop runs over a copy of MRFT so that it is not broken if disposing a
                // configuration changes that collection.
                foreach (var configuration in new List<KKD>(That.MRFT))
                {
                    configuration.Dispose();
                }
            }

            // LVRT is the one thing carried over from this set onto the stripped copy.
            That.LVRT = LVRT;

            return That;
        }
        /// <summary>
        /// Clone a gear set keeping only the active micro geometry and manufacturing configuration.
        /// </summary>
        /// <returns>The cloned gear set</returns>
        public override DCU XHL(bool P)
        {
            PWU That = (PWU)MJY(P);


            That.KWRT();

            // Unlike YUFT, the active micro geometry and the active configuration (SQFT) survive.
            if (That.YWKT)
            {
                VQM ActiveMicroGeometry = (VQM)That.HHL(GearSetModes.MicroGeometry);

                // The loop runs backwards so that RemoveAt never shifts an entry not yet visited;
                // for example, [A, B active, C] removes C at i = 2, keeps B at i = 1, removes A at
                // i = 0, leaving [B].
                for (int i = That.BWKT(false).Count - 1; i >= 0; --i)
                {
                    VQM mgs = That.BWKT(false)[i];
                    if (mgs != ActiveMicroGeometry)
                    {
                        mgs.Dispose();
                        That.BWKT(false).RemoveAt(i);
                    }
                }
            }

            if (That.CXCT)
            {
                foreach (var configuration in new List<KKD>(That.MRFT))
                {
                    // Configurations other than SQFT are disposed but not removed from any list
                    // here.
                    if (configuration != That.SQFT)
                    {
                        configuration.Dispose();
                    }
                }
            }

            That.LVRT = LVRT;

            return That;
        }


        /// <summary>
        /// A new RKU FE model built from this set.
        /// </summary>
        public override WQU YSV()
        {
            return new RKU(this);
        }

        /// <summary>
        /// An RKU read from its XML element for this set.
        /// </summary>
        public override WQU BSV(XmlElement P)
        {
            return new RKU(P, this);
        }

        /// <summary>
        /// A YLG read from its XML element for this set.
        /// </summary>
        public override CXG UHL(XmlElement P)
        {
            return new YLG(P, this);
        }

        /// <summary>
        /// Creates the gears and meshes of the set from the given centre distances.
        /// </summary>
        private void DDL(LDM P, params double[] TT)
        {
            // An empty list creates no gears and names nothing, which LUFT relies on when a single
            // gear is wanted.
            if (TT.Length != 0)
            {
                // The first pair always gets 31 and 41 teeth; the second gear is placed TT[0]
                // along x from the first.
                DZU previous = (DZU)QDW(new DZU(this, 31, P));
                DZU current = (DZU)QDW(new DZU(this, 41, P));
                current.PNFT(-1, new UZP(TT[0], 0.0));
                new QYU(previous, current, TT[0], -1, -1);
                for (int i = 1; i < TT.Length; i++)
                {
                    // Keeps the tooth sum of each pair in proportion to its centre distance, as a
                    // shared module and helix need (a = mn (z1 + z2) / (2 cos β)); with 31 and 41
                    // teeth and equal distances, the third gear gets round(1 × 72 − 41) = 31
                    // teeth.
                    int numberOfTeeth = (int)Round(TT[i] / TT[i - 1] * (previous.QHTT + current.QHTT) - current.QHTT);
                    DZU next = (DZU)QDW(new DZU(this, numberOfTeeth, P));
                    // Each new gear is placed TT[i] further along x from its mate, so all gears
                    // stand on one line.
                    next.PNFT(-1, UZP.FUCT(current.INFT(-1), new UZP(TT[i], 0.0)));
                    new QYU(current, next, TT[i], -1, -1);
                    previous = current;
                    current = next;
                }
                // Two gears are named Pinion and Wheel; any other count is numbered from "Gear 1".
                if (UWRT == 2)
                {
                    NTGT[0].Name = "Pinion";
                    NTGT[1].Name = "Wheel";
                    return;
                }
                for (int i = 0; i < UWRT; i++)
                {
                    NTGT[i].Name = "Gear " + (1 + i).ToString();
                }
            }
        }

        /// <summary>
        /// Places the gears of a set read from a file, which holds no positions, from the meshes'
        /// centre distances as DDL does when it builds one: the root gear at the origin and each
        /// gear met through a mesh a centre distance from its mate along x (along the planet's
        /// first planet angle where a planet is in the mesh), an internal gear on the other side.
        /// </summary>
        private void PlaceGearsFromCentreDistances()
        {
            // With no root there is no gear to start from, and positions stay as they are.
            if (YYTT == null)
            {
                return;
            }
            // Tuples compare by gear and index, so each gear or clone is placed once, by the first
            // path that reaches it; a closing mesh in a loop moves nothing, and its centre
            // distance is not checked.
            var placed = new HashSet<Tuple<DZU, int>> { Tuple.Create(YYTT, -1) };
            var queue = new Queue<Tuple<DZU, int>>(placed);
            while (queue.Count > 0)
            {
                Tuple<DZU, int> gear = queue.Dequeue();
                // A mesh is followed from this gear only where its own index on that side matches
                // the index of the gear being expanded.
                foreach (QYU mesh in JTGT.Where(m => m.ITGT == gear.Item1 ? m.FTGT == gear.Item2 : m.PTGT == gear.Item1 && m.XTGT == gear.Item2))
                {
                    var mate = Tuple.Create((DZU)mesh.OTGT(gear.Item1), mesh.QZRT(gear.Item1));
                    if (placed.Add(mate))
                    {
                        // Without a KUM on either side, the mate is placed along x, as DDL does.
                        double angle = ((mate.Item1 as KUM) ?? (gear.Item1 as KUM))?.KNL.DBTT ?? 0.0;
                        // An AGY mate is placed on the opposite side of its mate's centre.
                        double distance = mate.Item1.AGY ? -Math.Abs(mesh.HDUT) : Math.Abs(mesh.HDUT);
                        mate.Item1.PNFT(mate.Item2, UZP.FUCT(gear.Item1.INFT(gear.Item2), UZP.YEUG(distance, angle)));
                        queue.Enqueue(mate);
                    }
                }
            }
        }

        public void GMFT(LDM P)
        {
            // The fit system is copied before the gears take the settings.
            NMFT = P.NMFT;
            foreach (DZU gear in NTGT)
            {
                gear.GMFT(P);
            }
        }

        protected override JCU CTL()
        {
            // With no root cached, the first gear stands in, or null when there are no gears.
            if (rootGear == null)
            {
                return NTGT.FirstOrDefault();
            }
            return rootGear;
        }

        /// <summary>
        /// A gear of the set is being torn down: the set lets go of the root gear it found among
        /// its gears, to find it again (DMFT) from those that remain.
        /// </summary>
        public void DestroyHelpers()
        {
            rootGear = null;
        }

        /// <summary>
        /// Updates the root gear of the set.
        /// </summary>
        public void DMFT()
        {
            IReadOnlyList<JCU> gears = base.NTGT;
            if (gears.Count > 0)
            {
                // The root is the gear whose HYTT matches that found from the first gear's JSFT;
                // First throws when no gear of the set matches.
                var root = ((DZU)gears[0]).JSFT.QQXT().HYTT;
                DZU candidate = (DZU)gears.First(gear => gear.HYTT == root);
                // On the first call, with no root yet, the stored hand and clocking angle are kept
                // (for example, as loaded); after that they are taken from the candidate, even
                // when the root has not changed.
                if (rootGear != null)
                {
                    hand = candidate.CLFT;
                    rootGearInitialClockingAngle = candidate.GYFT;
                }
                // IOO is called on the old root's JQXT, when it has one, and on the new one, and
                // only when the root actually changes.
                if (rootGear != candidate)
                {
                    rootGear?.JSFT?.JQXT?.IOO();
                    candidate.JSFT.JQXT.IOO();
                    rootGear = candidate;
                }
            }
            else
            {
                rootGear = null;
            }
        }
        #endregion

        #region Constructors

        public PWU()
        {
            // The set starts with no gears and no meshes; the constructors taking parameters add
            // them through DDL.
            YQFT = new WHM();

            QMUT = new LGM();
            YEFT = new JSU();
            WLUT = new HHM();
            Name = "Design";
        }

        /// <summary>
        /// A basic constructor to specify a simple gear set
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle (rad)</param>
        /// <param name="GT">Normal Pressure Angle (rad)</param>
        /// <param name="DT">Number of gears</param>
        /// <param name="UT">Settings</param>
        public PWU(double P, double TT, double GT, int DT, LDM UT)
            : this(P, TT, GT, CALLEMEX.Gears.Hand.Left, UT, VUFT(DT))
        {
        }

        private static double[] VUFT(int P)
        {
            // One centre distance of 0.09 for each mesh between P gears; P = 3 gives {0.09, 0.09},
            // P = 1 gives an empty array, and P below 1 throws OverflowException because the array
            // size is negative.
            double[] Result = new double[P - 1];
            for (int i = 0; i < P - 1; ++i)
            {
                Result[i] = 0.09;
            }

            return Result;
        }

        /// <summary>
        /// A constructor to specify a simple gear set
        /// </summary>
        /// <param name="P">Normal Module</param>
        /// <param name="TT">Helix Angle (rad)</param>
        /// <param name="GT">Normal Pressure Angle (rad)</param>
        /// <param name="DT">Hand</param>
        /// <param name="UT">Settings</param>
        /// <param name="MT">Centre distances</param>
        public PWU(double P, double TT, double GT, CALLEMEX.Gears.Hand DT, LDM UT, params double[] MT)
            : this()
        {
            // Per the parameter docs, MBO is the helix angle, UBO the module, JBO the pressure
            // angle and OWKT the hand; all are set before DDL creates the gears.
            MBO = TT;
            UBO = P;
            JBO = GT;
            OWKT = DT;
            
            // Unlike LUFT, no VMFT is set around this construction.
            DDL(UT, MT);
        }

        /// <param name="P">The control XML element.</param>
        public PWU(XmlElement P)
            : base(P)
        {
            // LoadStage is read as a double and rounded to the nearest integer.
            if (P["LoadStage"] != null)
            {
                YUB.JCDG = (int)Round(P.ReadAttribute<double>("LoadStage"));
            }
            // When a child element is missing, the property is read from the set's own element.
            QMUT = EHV<LGM>.PYJG(P["ScuffingProperties"] ?? P);
            YEFT = EHV<JSU>.PYJG(P["MicropittingProperties"] ?? P);
            WLUT = EHV<HHM>.PYJG(P["UsageProperties"] ?? P);

            // YQFT is read here only when the base constructor has left it null.
            if (YQFT == null)
            {
                YQFT = EHV<WHM>.PYJG(P);
            }

            CoefficientOfFrictionCalculationMethod coFCalcMethod;
            // A file naming GearMicroGeometry leaves the default OverridableEnum in place.
            if (P.VT("CoefficientOfFrictionCalculationMethod", out coFCalcMethod) && coFCalcMethod != CoefficientOfFrictionCalculationMethod.GearMicroGeometry)
            {
                coefficientOfFrictionCalculationMethod = new OverridableEnum<CoefficientOfFrictionCalculationMethod>(coFCalcMethod);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// String phrase to use for Gear Mesh is not at correct center distance exceptions.
        /// </summary>
        private static readonly TranslatableString0Parameters GearsAreNotAllMeshedToMeshGearsUseTheConnectionTool = (TranslatableString0Parameters)"Gears are not all meshed. To mesh gears use the connection tool to create a connection between them. If it is the intent of the design then this gear set should be modelled using multiple gear set components.";

        /// <summary>
        /// String phrase to use for Gear Mesh is not at correct center distance exceptions.
        /// </summary>
        [ParameterDescription("Mesh A", "Mesh B")]
        private static readonly TranslatableString2Parameters MeshesBetweenClonesAndTheEquivalentNonCloneMeshMustHaveTheSameCentreDistance = (TranslatableString2Parameters)"Meshes between clones and the equivalent non-clone mesh must have the same centre distance ('{0}' and '{1}')";

        /// <summary>
        /// String phrase to be used on corrupted file data exceptions.
        /// </summary>
        [ParameterDescription("gear name")]
        private static readonly TranslatableString1Parameter DuringTheLoadingOfTheGearSetAnInconsistencyWasFoundInTheToothThicknessDefinition = (TranslatableString1Parameter)"During the loading of the gear set an inconsistency was found in the tooth thickness definition.  Please check your inputs in '{0}'.";

        private static readonly TranslatableString0Parameters RemovingChamfersFromGears = (TranslatableString0Parameters)"removing Chamfers from gears.";

        [ParameterDescription("pinion name" , "design option")]
        private static readonly TranslatableString2Parameters AvoidUndercutCannotBeUsedIfAGearHasBasicRackDedendumSpecified = (TranslatableString2Parameters)"Cannot use 'Avoid Undercut' Profile Shift Distribution Rule if '{0}' has '{1}' selected";

        [ParameterDescription("Gear set")]
        public static readonly TranslatableString1Parameter TVM = (TranslatableString1Parameter)"The tooth thickness tolerance distribution method specification of Equal is obsolete. Please check the average allowance of the gears and the minimum backlash in the meshes of {0}.";

        private static readonly TranslatableString0Parameters GVM = (TranslatableString0Parameters)"using any available fix.";

        [ParameterDescription("Operation name")]
        public static readonly TranslatableString1Parameter DVM = (TranslatableString1Parameter)"Only gear sets without gears defined with a manufacturing configuration can be {0}";

        [ParameterDescription("Gear 1 Name", "Gear 2 Name")]
        private static readonly TranslatableString2Parameters Gear1NameIsClashingWithGearoNamedotWFindPossibleFixes = (TranslatableString2Parameters)"{0} and {1} are clashing.";

        private static readonly TranslatableString0Parameters FindPossibleFixes = (TranslatableString0Parameters)"Find Possible Fixes";
        #endregion

        #region Events

        public override void Dispose()
        {
            // The property objects are dropped before the base is disposed.
            YQFT = null;
            QMUT = null;
            YEFT = null;
            WLUT = null;
            
            base.Dispose();
        }

        public static PWU LUFT(int P, LDM TT, MHM GT)
        {
            PWU Result = new PWU();
            // VMFT stays set from DDL through KJFT and is cleared before the set is returned.
            Result.VMFT = GT; // sets up machine handler for methods done while constructing gear set
            Result.DDL(TT, VUFT(P));

            // KJFT runs after the gears and meshes exist.
            Result.KJFT();
            
            // One gear gives an empty centre distance list, so DDL adds nothing, and a lone
            // 21-tooth gear is added here with no mesh; two gears give the 31/41 Pinion and Wheel
            // pair.
            if (P == 1)
            {
                Result.QDW(new DZU(Result, 21, TT));
            }

            Result.VMFT = null;
            return Result;
        }

        public static PWU LUFT(LDM P, MHM TT, params double[] GT)
        {
            PWU Result = new PWU();
            Result.VMFT = TT;
            // The centre distances are used as given; with none, the set is left without gears.
            Result.DDL(P, GT);
            
            Result.KJFT();

            Result.VMFT = null;
            return Result;
        }

        // The gear of the ID.
        public DZU GWRT(int id) => (DZU)GetGearWithID(id);

        /// <summary>
        /// Creates a new gear
        /// </summary>
        public virtual DZU CreateGear(int unsignedNumberOfTeeth, LDM settings)
        {
            // The gear is created and then added to the set through QDW.
            DZU Result = new DZU(this, unsignedNumberOfTeeth, settings);
            QDW(Result);
            return Result;
        }

        /// <summary>
        /// Read the input xml
        /// </summary>
        protected override void VSV(XmlElement P)
        {
            QTV C = P.OwnerDocument.HG();
            // The older element name ImplementationDetail is tried before MicroGeometry.
            XmlElement R = P["ImplementationDetail"] ?? P["MicroGeometry"];
            if (R != null)
            {
                string activeName = R.ReadAttribute<string>("Active");
                var CNs = R.ChildNodes;
                // With more than one micro geometry, the names of their configurations are
                // prefixed by the micro geometry's name.
                bool multiple = CNs.Count > 1;
                var tasks = new List<Action>();
                foreach (var n in CNs.Cast<XmlElement>())
                {
                    var microGeometry = WSV(n);
                    // Nested configurations are read only under C.FG.JT(ZGV.IT); otherwise the
                    // configurations nested in a micro geometry are skipped.
                    if (C.FG.JT(ZGV.IT))
                    {
                        XmlElement configurations = n["ManufacturingConfigurations"];
                        if (configurations != null)
                        {
                            bool isActive = microGeometry.Name == activeName;
                            // These locals are declared inside the loop, so each lambda captures
                            // its own values and not those of the last iteration.
                            string stub = multiple ? microGeometry.Name : "";
                            // Reading is deferred so that it runs only after IKL has been set to
                            // the active micro geometry below.
                            tasks.Add(() => WUFT(configurations, stub, isActive));
                        }
                    }
                }
                // IKL is set by the name from the file, compared with the names as they stand
                // after WSV.
                IKL = (VQM)GetMicroGeometryByNameAndMode(activeName, GearSetModes.MicroGeometry);
                foreach (var item in tasks)
                {
                    item();
                }
            }

            // Configurations at the set's own level get no name prefix and may become SQFT; when
            // several match the active name, the last one read wins.
            WUFT(P["ManufacturingConfigurations"], "",  true);
            // The base reads last, after both lists are filled.
            base.VSV(P);
        }

        private void WUFT(XmlElement P, string TT = "", bool GT = true)
        {
            // A missing element adds nothing.
            if (P != null)
            {
                QTV a = P.OwnerDocument.HG();
                string b = P.ReadAttribute<string>("Active");
                foreach (XmlElement n in P.ChildNodes.Cast<XmlElement>())
                {
                    KKD p = new KKD(n, this);

                    // Under that flag, a configuration whose FKET holds is disposed and not added.
                    if (a.FG.JT(ZGV.IT) && p.FKET)
                    {
                        p.Dispose();
                        continue;
                    }

                    var active = b == p.Name;

                    // For example, the stub "MG 2" and a configuration named "Hob" give "MG 2
                    // Hob", which is then passed to LJV.CU with those already held.
                    string newStub = string.IsNullOrEmpty(TT) ? p.Name : TT + " " + p.Name;
                    p.Name = LJV.CU(newStub, manufacturingConfigurations, ' ', StringComparison.CurrentCulture);
                    manufacturingConfigurations.Add(p);
                    // Non-short-circuit &; both operands are bools, so the result is the same as
                    // &&.
                    if (active & GT)
                    {
                        SQFT = p;
                    }
                }
            }
        }

        public override void LSV(XmlElement P)
        {
            // Cutters are collected first and named together after all gears are read.
            var GM = new List<DZU.CBU>();
            foreach (var n in P["Gears"].Cast<XmlElement>())
            {
                DZU rg = GWRT(n.ReadAttribute<int>("GearID"));

                rg.JNFT(n);
                var found = rg.QNFT(n);

                // An ExistingCutter is read only for gears where QNFT reports nothing found.
                if (!found)
                {
                    var ExistingCutter = n["ExistingCutter"];
                    if (ExistingCutter != null)
                    {
                        var toolli = new DZU.CBU(ExistingCutter, rg);
                        toolli.MT();
                        GM.Add(toolli);
                    }
                }
            }

            // All cutters collected get the same name: the set's name plus " Existing Cutter",
            // passed through LJV.CU against KSV when CXCT holds.
            if (GM.TG())
            {
                string entry = Name + " Existing Cutter";
                string res = CXCT ? LJV.CU(entry, KSV, ' ', StringComparison.CurrentCulture) : entry;
                foreach (var item in GM)
                {
                    item.ET(res);
                }
            }
        }

        protected override void PHL(XmlElement P)
        {
            var C = P.OwnerDocument.HG();
            // Positions are set first, because DMFT and the phasing in DJFT read gear centres.
            PlaceGearsFromCentreDistances();

            // Under ZGV.MT, the root is found and thickness specifications are solved.
            if (C.FG.JT(ZGV.MT))
            {
                DMFT();

                // With no fit system, gears lacking a JSFT.DCUT get one from HQXT.
                if (NMFT == GearFitSystems.None)
                {
                    foreach (var gear in this.NTGT.Where(X => X.JSFT.DCUT == null))
                    {
                        gear.JSFT.HQXT();
                    }
                }

                // Any gear without EHUT means an inconsistent file: a message with the BBRT fix is
                // raised, and the fit system is set to the other value and back to its own.
                bool remesh = NTGT.Any(X => X.EHUT == null);
                if (remesh)
                {
                    PXL.ET(C.AG, DuringTheLoadingOfTheGearSetAnInconsistencyWasFoundInTheToothThicknessDefinition, FullName).DZRG(new AOV[] { BBRT });
                    // The final value always equals the one loaded; only the intermediate value
                    // differs.
                    if (NMFT == GearFitSystems.DIN3967)
                    {
                        NMFT = GearFitSystems.None;
                        NMFT = GearFitSystems.DIN3967;
                    }
                    else
                    {
                        NMFT = GearFitSystems.DIN3967;
                        NMFT = GearFitSystems.None;
                    }
                }

                // The root gear's specification reads the set's element before each gear reads its
                // own; then every gear and mesh runs MJXT.
                if (NTGT.TG())
                {
                    YYTT.JSFT.SJXT(P);
                    foreach (var nN in P["Gears"].Cast<XmlElement>())
                    {
                        GWRT(nN.ReadAttribute<int>("GearID")).JSFT.ZJXT(nN, C.AG);
                    }

                    foreach (var n in NTGT)
                    {
                        n.JSFT.MJXT();
                    }
                    foreach (var meshe in JTGT)
                    {
                        meshe.LAFT.MJXT();
                    }
                }
            }


            // ReSolve is called only on the first gear's JSFT before each gear's LJET reads its
            // element.
            if (C.FG.JT(ZGV.CT) && NTGT.TG())
            {
                NTGT[0].JSFT.ReSolve();
                foreach (var nN in P["Gears"].Cast<XmlElement>())
                {
                    GWRT(nN.ReadAttribute<int>("GearID")).LJET.GGXT(nN, C.AG);
                }
            }

            // FTL runs whichever flags are set.
            FTL();
        }

        protected override void YGO(XmlElement P, bool TT)
        {
            // The base writes first; the lists and properties follow in a fixed order.
            base.YGO(P, TT);

            HYKT<VQM>(P, "MicroGeometry", BWKT(false), () => activeMicroGeometry);
            HYKT<KKD>(P, "ManufacturingConfigurations", manufacturingConfigurations, () => activeManufacturingConfiguration);

            KUL.MT((QUL)QMUT, P, "ScuffingProperties", null, false, false);
            KUL.MT((QUL)YEFT, P, "MicropittingProperties", null, false, false);
            KUL.MT((QUL)WLUT, P, "UsageProperties", null, false, false);
        }

        private static void HYKT<P>(XmlElement a, string TT, List<P> GT, Func<P> DT) where P : CKG
        {
            // An empty list writes no element, so there is no active name to read.
            if (GT.TG())
            {
                XmlElement ret = a.WT(TT);
                // DT is called only when the list is written, and its Name is read, so the active
                // item must be set whenever the list is written.
                ret.NT("Active", DT().Name);
                foreach (var item in GT)
                {
                    ((YRG)item).ZHV(ret);
                }
            }
        }
        #endregion

        #region Changes that keep the set valid

        /// <summary>
        /// The smallest normal module a search may take: the design group's, else the constraint's.
        /// </summary>
        public double HEFT => ASO;

        /// <summary>
        /// Sets the helix angle and, if the set is then not valid (TT: has errors; else has errors
        /// or warnings), keeps the centre distances by changing the normal module and then the
        /// profile shift.
        /// </summary>
        public void EEFT(double P, bool TT)
        {
            // The angle is stored first; JQFT then changes the module, and AQFT the profile shift,
            // each with the same TT.
            MBO = P;
            JQFT(TT);
            AQFT(TT);
        }

        /// <summary>
        /// Sets the normal pressure angle and, as EEFT, changes the module and then the profile
        /// shift if the set is not valid.
        /// </summary>
        public void KEFT(double P, bool TT)
        {
            JBO = P;
            JQFT(TT);
            AQFT(TT);
        }

        /// <summary>
        /// Sets the normal module and, if the set is not valid, changes the helix angle and then
        /// the profile shift.
        /// </summary>
        private void LEFT(double P, bool TT)
        {
            UBO = P;
            // FQFT is given the smaller of XSO and the helix angle just kept.
            FQFT(Min(XSO, MBO), TT);
            AQFT(TT);
        }

        /// <summary>
        /// The helix angle, set so that the set stays valid.
        /// </summary>
        [SFL("Helix Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double JEFT
        {
            get => MBO;
            set => EEFT(value, true);
        }

        /// <summary>
        /// The normal pressure angle, set so that the set stays valid.
        /// </summary>
        [SFL("Normal Pressure Angle", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double CEFT
        {
            get => JBO;
            set => KEFT(value, true);
        }

        /// <summary>
        /// The normal module, set so that the set stays valid; a search steps it in micrometres, as the
        /// safety factor searches report it (short length).
        /// </summary>
        [SFL("Normal Module", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.LengthShort)]
        public double UEFT
        {
            get => UBO;
            set => LEFT(value, true);
        }

        /// <summary>
        /// Repairs the set: applies the fixes its status messages and automatic fixes offer, of
        /// errors only with P, else of errors and warnings (as the shared settings do for every
        /// design).
        /// </summary>
        public void JHGT(bool P) => FixProblems(P);

        /// <summary>
        /// Brings the normal module, helix angle and pressure angle into the ranges P, TT and GT
        /// and makes the set valid within them; whether it is valid afterwards.
        /// </summary>
        public bool EJFT(DoubleRange P, DoubleRange TT, DoubleRange GT)
        {
            // KWRT is paired with RWRT(false) in the finally block, so RWRT also runs when a step
            // throws.
            KWRT();
            try
            {
                // Each value is clipped into its range first; for example, a module of 4 mm with P
                // = [1, 3] mm becomes 3 mm.
                MBO = TT.Clip(MBO);
                JBO = GT.Clip(JBO);
                UBO = P.Clip(UBO);
                if (EHGT())
                {
                    // Each later step runs only while EHGT still holds, so a set already valid
                    // after clipping is left as clipped.
                    FQFT(TT, TT.Middle, true);
                }
                if (EHGT())
                {
                    // The module search aims at the middle of MQFT ∩ P when that is valid; for
                    // example, [2.5, 5] ∩ [1, 3] = [2.5, 3] gives 2.75, else it aims at P's
                    // middle.
                    DoubleRange modules = MQFT.Intersection(P);
                    JQFT(modules.IsValid ? modules.Middle : P.Middle, true);
                    // JQFT may leave P's range, so the module is clipped again.
                    UBO = P.Clip(UBO);
                }
                if (EHGT())
                {
                    AQFT(true);
                }
            }
            finally
            {
                RWRT(false);
            }
            // True when EHGT no longer holds.
            return !EHGT();
        }

        /// <summary>
        /// Settings shared by all designs that the set's gears read (extra backlash for all
        /// gears, default materials) have changed: the thickness specifications are solved again
        /// and the set is recalculated and meshed anew.
        /// </summary>
        public void IWRT()
        {
            if (NTGT.Count > 0)
            {
                // ReSolve is called only on the first gear's JSFT; every gear's HRET is re-solved
                // below.
                NTGT[0].JSFT.ReSolve();
            }
            foreach (DZU gear in NTGT)
            {
                gear.HRET.ReSolve();
            }
            // Recalculation and remeshing run even for a set with no gears.
            XWRT(UpdateRequirements.ReCalcAndMesh);
        }

        /// <summary>
        /// The gears have changed where their geometry comes from (e.g. all to the basic rack):
        /// their thicknesses are solved again and the set recalculated and meshed anew.
        /// </summary>
        public void DRFT() => IWRT();

        // As DRFT, for the optimiser that has just put every gear on the basic rack.
        public void CRFT() => DRFT();

        /// <summary>
        /// Creates an FE model of the set for analysis and makes it the active one.
        /// </summary>
        public WQU WWRT() => AddNewFEModel();

        /// <summary>
        /// The angle of the reference tooth of a gear (or its clone GT) at the face position DT from
        /// the middle of the face. With TT the gear is phased to mesh with the root gear, which
        /// stands at its initial clocking angle (BUFT), and the angle is the turn of its drawing
        /// (tooth 0 drawn about +y, an annulus's half a pitch from the space drawn there) that
        /// stands it so; else it stands at its own clocking angle.
        /// Along a mesh whose first gear A is phased, with ψ the direction of the line of centres
        /// (A to B for an external pair, annulus to pinion for an internal one), the mate B stands
        /// at θB = ψ + π + π/zB - (θA - ψ) zA/zB (external: a space of B faces each tooth of A on
        /// the line of centres, the gears turning opposite ways) or θB = ψ + π/zB + (θA - ψ) zA/zB
        /// (internal: the gears turning the same way). Across the face a helical tooth turns by
        /// DT tan(β) / r, the sense by hand.
        /// </summary>
        public double DJFT(DZU P, bool TT, int GT, double DT = 0.0)
        {
            // With TT, PhasedAngle walks the meshes from the root; otherwise the gear's own GYFT
            // is used.
            double angle = TT ? PhasedAngle(P, GT) : P.GYFT;
            double radius = 0.5 * Abs(P.YDL);
            // A zero radius skips the twist rather than dividing by zero; for example, DT = 0.01,
            // β = 25° (tan ≈ 0.4663) and radius 0.05 give a turn of about 0.0933 rad.
            if (DT != 0.0 && radius > 0.0)
            {
                // Right hand turns positively with DT; any other hand turns negatively.
                double sense = P.CLFT == CALLEMEX.Gears.Hand.Right ? 1.0 : -1.0;
                angle += sense * DT * Tan(MBO) / radius;
            }
            // An internal gear gets an extra half pitch, π/|z|.
            return TT ? angle - XBP.XT + (P.IsInternal ? PI / Abs(P.QHTT) : 0.0) : angle;
        }

        // The angle of clone TT's reference tooth from the x axis as the set phases it (DJFT before its drawing's turn).
        internal double PhasedAngle(DZU P, int TT)
        {
            DZU root = YYTT;
            if (root == null)
            {
                return P.GYFT;
            }
            // The root, as a non-clone (index -1), starts at BUFT.
            var angles = new Dictionary<Tuple<DZU, int>, double> { { Tuple.Create(root, -1), BUFT } };
            var queue = new Queue<Tuple<DZU, int>>();
            queue.Enqueue(Tuple.Create(root, -1));
            Tuple<DZU, int> wanted = Tuple.Create(P, TT);
            // The search stops as soon as the wanted gear has an angle, or when every gear
            // reachable from the root is done.
            while (queue.Count > 0 && !angles.ContainsKey(wanted))
            {
                Tuple<DZU, int> current = queue.Dequeue();
                foreach (QYU mesh in JTGT)
                {
                    Tuple<DZU, int> first = Tuple.Create(mesh.ITGT, mesh.FTGT);
                    Tuple<DZU, int> second = Tuple.Create(mesh.PTGT, mesh.XTGT);
                    Tuple<DZU, int> mate;
                    if (first.Equals(current))
                    {
                        mate = second;
                    }
                    else if (second.Equals(current))
                    {
                        mate = first;
                    }
                    else
                    {
                        continue;
                    }
                    // The first path to reach a gear fixes its angle; a loop of meshes cannot
                    // change it afterwards.
                    if (angles.ContainsKey(mate))
                    {
                        continue;
                    }
                    angles[mate] = MateAngle(current, angles[current], mate);
                    queue.Enqueue(mate);
                }
            }
            // A gear not reachable from the root falls back to its own GYFT.
            return angles.TryGetValue(wanted, out double angle) ? angle : P.GYFT;
        }

        private static double MateAngle(Tuple<DZU, int> P, double TT, Tuple<DZU, int> GT)
        {
            DZU gear = P.Item1;
            DZU mate = GT.Item1;
            UZP centre = gear.INFT(P.Item2);
            UZP mateCentre = mate.INFT(GT.Item2);
            double teeth = Abs(gear.QHTT);
            double mateTeeth = Abs(mate.QHTT);
            // Opposite signs of ZBV mark an internal pair.
            if (gear.ZBV * mate.ZBV < 0)
            {
                // Internal pair: the line runs from the annulus's centre through the pinion's.
                UZP line = gear.ZBV < 0 ? UZP.HVIT(mateCentre, centre) : UZP.HVIT(centre, mateCentre);
                double direction = Atan2(line.ROA, line.QOA);
                // The same sense of turning: θA − ψ is scaled by zA/zB with a plus sign.
                return direction + PI / mateTeeth + (TT - direction) * teeth / mateTeeth;
            }
            // The direction of the line of centres for an external pair.
            UZP centres = UZP.HVIT(mateCentre, centre);
            double psi = Atan2(centres.ROA, centres.QOA);
            // For example, ψ = 0, θA = 0, zA = 20 and zB = 40 give θB = π + π/40, a space of B
            // facing A's tooth.
            return psi + PI + PI / mateTeeth - (TT - psi) * teeth / mateTeeth;
        }

        /// <summary>
        /// A new micro geometry of the set (for the rating of a design that the set stands for).
        /// </summary>
        public VQM ZWKT()
        {
            // The new micro geometry is added to the list but not made active.
            VQM microGeometry = new VQM(this);
            microGeometries.Add(microGeometry);
            return microGeometry;
        }

        /// <summary>
        /// The micro geometry of the name, made when the set has none of that name.
        /// </summary>
        public VQM CMFT(string P)
        {
            // The first one with an exact, case-sensitive name match is returned; a new one is
            // given the name as is.
            VQM microGeometry = microGeometries.FirstOrDefault(item => item.Name == P);
            if (microGeometry == null)
            {
                microGeometry = ZWKT();
                microGeometry.Name = P;
            }
            return microGeometry;
        }

        #endregion

        #region Profile shift distribution, fixes and commands

        /// <summary>
        /// Profile shift coefficient of the root gear as the distribution rule P gives it for
        /// the set's one mesh; NaN when the rule cannot be applied.
        /// </summary>
        private double AMFT(CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule P)
        {
            if (!SUFT)
            {
                return double.NaN;
            }
            // Only ZeroPinion is worked out here, giving 0 for the root gear.
            switch (P)
            {
                case CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule.ZeroPinion:
                    return 0.0;
                default:
                    // The other rules share the sum by data this program does not hold.
                    return double.NaN;
            }
        }

        /// <summary>
        /// Profile shift coefficient of the root gear: the distribution rule's when one applies,
        /// else the one given. The gears' coefficients follow from it and the meshes' sums.
        /// </summary>
        public double XMFT
        {
            get
            {
                // ZUFT already reports UserSpecified when no rule can apply.
                CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule rule = ZUFT;
                if (rule != CALLEMEX.Gears.GearDesigns.Cylindrical.AddendumModificationDistributionRule.UserSpecified)
                {
                    double fromRule = AMFT(rule);
                    if (!double.IsNaN(fromRule))
                    {
                        return fromRule;
                    }
                }
                // Reached for UserSpecified, or when a rule gives NaN.
                return rootGearAddendumModificationFactor;
            }
            set
            {
                // The stored value is ignored while a rule applies; for example, under ZeroPinion
                // the getter returns 0 whatever is set.
                rootGearAddendumModificationFactor = value;
            }
        }

        /// <summary>
        /// The stored root gear coefficient; it is read back only when no distribution rule gives
        /// one.
        /// </summary>
        [BJV("RootGearAddendumModificationFactor")]
        private double rootGearAddendumModificationFactor;

        /// <summary>
        /// The fix offered with a load message: applies the fixes the set's status suggests.
        /// </summary>
        public AOV BBRT => new FOV(() => FixProblems(true), FindPossibleFixes.ToString());

        /// <summary>
        /// A value of the set by property name, in millimetres for a length and degrees for an
        /// angle.
        /// </summary>
        public string SXXT(string P)
        {
            // Only properties marked with SFL can be read; any other name gives an empty string.
            SFL label = SFL.ED(this, P);
            if (label == null)
            {
                return string.Empty;
            }
            object value = label.VG(this);
            // A value that is not a double is converted with the current culture and not scaled.
            if (!(value is double number))
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            }
            // Only Length is scaled; a LengthShort value, such as the module from UEFT, is
            // returned without conversion.
            if (label.MeasurementType == CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)
            {
                number *= 1000.0;
            }
            else if (label.MeasurementType == CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)
            {
                number = number.ToDegrees();
            }
            // Up to four decimals; for example, a helix angle of 25° stored in radians gives "25".
            return number.ToString("0.####", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Whether a gear takes its thickness from a manufacturing configuration: the pressure
        /// angle is then the cutter's and no search may change it, and a set is made to mesh by
        /// its centre distances and numbers of teeth instead.
        /// </summary>
        public bool FJFT() => NTGT.Any(gear => gear.FSFT);

        /// <summary>
        /// The meshing drawing of the whole set.
        /// </summary>
        public MYM GJFT => new IKM(this);

        /// <summary>
        /// The set's validity found without reporting: 1 when it has no errors, else 0.
        /// </summary>
        private (int IsValidSilent, int ErrorCount) OXB
        {
            get
            {
                // Count() enumerates the status errors on each read; for example, 3 errors give
                // (0, 3).
                int errors = Status.SZRG.Count();
                return (errors == 0 ? 1 : 0, errors);
            }
        }

        /// <summary>
        /// The centre distance editor: asks for the centre distance of each mesh in millimetres.
        /// </summary>
        private void TKFT()
        {
            foreach (QYU mesh in JTGT)
            {
                // The current centre distance is offered in millimetres, to four decimals.
                string text = CALLEMEX.UtilityGUI.InteractiveUser.Instance.GetString(
                    "Centre Distance of " + mesh.Name + " (mm)",
                    (mesh.HDUT * 1000.0).ToString("0.####", System.Globalization.CultureInfo.CurrentCulture), null);
                // A cancelled prompt (null) or text that does not parse leaves that mesh
                // unchanged; a value in mm is converted to metres for OQFT.
                if (text != null && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out double value))
                {
                    OQFT(mesh, value / 1000.0);
                }
            }
        }

        /// <summary>
        /// Clears the finish and rough tooth thickness specifications of every gear.
        /// </summary>
        private void UKFT()
        {
            // The clearing runs between KWRT and RWRT(false), with RWRT in finally so that it runs
            // on an exception too.
            KWRT();
            try
            {
                foreach (DZU gear in NTGT)
                {
                    gear.JSFT.RFXT();
                    gear.HRET.RFXT();
                }
            }
            finally
            {
                RWRT(false);
            }
            // FTL runs once after all gears are cleared, not once per gear.
            FTL();
        }

        #endregion
    }
}
