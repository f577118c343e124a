/*
 * Models a face gear set as a pinion (JIU) and a face gear (RIU) joined by one GIU mesh, with
 * shaft angle, pressure angle, module and hand setters that store the value and then call AWRT. It
 * keeps a list of ZAU micro geometries and one active entry, which is created lazily under a lock
 * and saved to or loaded from a "MicroGeometry" XML element carrying an "Active" name. For rating
 * it holds a two-gear PWU and refreshes it from the pinion and face gear in
 * UpdateGearSetForRating. That PWU is served through the "GearDesignForRating" cache entry (VWKT),
 * and ZAU instances read it when they are built. The drawing, animation, FE model and set
 * optimiser members return empty results or throw.
 */
using System;
using System.Xml;
using System.Linq;
using CALLEMEX.Gears;
using System.Collections.Generic;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Gears and meshes are held by the base DCU; NTGT, MWRT and JTGT re-cast them to EIU and GIU,
    /// building a new list on each read.
    /// </summary>
    [System.ComponentModel.Description("Face Gear Set Design")]
    public sealed class TIU : DCU
    {
        #region Names And Descriptions For User Interface

        /// <summary>
        /// Display label for the LWKT property, used by its SFL attribute.
        /// </summary>
        const string DRAW_TEETH_NAME = "Draw Teeth?";


        #endregion

        #region Private Variables

        /// <summary>
        /// Default of 20 degrees, held in radians like every angle in this class and exposed
        /// through PFJT.
        /// </summary>
        [BJV("NominalPressureAngleConcaveGearA")]
        private double nominalPressureAngle = UnitConversions.ToRadians(20d);

        [BJV("RootGearHand")]
        private Hand rootGearHand;

        /// <summary>
        /// Default of 90 degrees in radians; the DWET setter rejects anything under 0.1 degrees.
        /// </summary>
        [BJV("ShaftAngle")]
        private double shaftAngle = UnitConversions.ToRadians(90d);

        /// <summary>
        /// Normal module in the length unit of GBO; CTUT reads it, and UpdateGearSetForRating
        /// copies it into the rating set as UBO.
        /// </summary>
        [BJV("Module")]
        private double module = 0.00254;
        private bool drawTeeth = true;

        /// <summary>
        /// Stays null until the IKL getter or setter assigns it; any value assigned must already be
        /// in microGeometries.
        /// </summary>
        private ZAU activeMicroGeometry;
        /// <summary>
        /// Two-gear rating set built by the default constructor and again by VSV, refreshed by
        /// UpdateGearSetForRating, then disposed and set to null in Dispose.
        /// </summary>
        private PWU gearSetForRating;

        #endregion

        #region Public Variables

        /// <summary>
        /// Guards the lazy creation of the active micro geometry and the membership check in the
        /// IKL setter.
        /// </summary>
        private readonly XYO microGeometryLock = new XYO();
        /// <summary>
        /// BWKT returns this list itself rather than a copy, so callers see additions and removals
        /// made here.
        /// </summary>
        private readonly List<ZAU> microGeometries = new List<ZAU>();

        #endregion
        #region Constructors

        /// <summary>Constructs a default gear set</summary>
        public TIU()
        {
            // The gears are created first, with the pinion added ahead of the face gear so it sits
            // at index 0, and only then is the rating set built.
            USRT();
            // The rating set has two gears and uses parameters whose fit system is None.
            gearSetForRating = PWU.LUFT(2, CreateRatingParameters(), RHM.Instance.AFV);
        }
        /// <summary>
        /// Gear creation is left to the base XML load; gearSetForRating is built later in VSV.
        /// </summary>
        public TIU(XmlElement P)
            : base(P)
        {


        }
        #endregion
        #region Properties

        /// <summary>Face gears</summary>
        [NamedObjectList("Face Gears", Interleave = true)]
        public new IReadOnlyList<EIU> NTGT => base.NTGT.Cast<EIU>().ToList();

        /// <summary>Face meshes</summary>
        [NamedObjectList("Face Meshes", Interleave = true)]
        public new IReadOnlyList<GIU> MWRT => EWRT<GIU>();

        /// <summary>
        /// Builds a fresh parameter object on each call, so the default constructor and VSV each
        /// get their own instance.
        /// </summary>
        private static LDM CreateRatingParameters()
        {
            var paramsForRating = new LDM { NMFT = GearFitSystems.None };
            return paramsForRating;
        }

        /// <summary>Core design</summary>
        public new IEG LVRT { get { return (IEG)base.LVRT; } set { base.LVRT = value; } }

        /// <summary>Hand</summary>
        public Hand OWKT
        {
            get { return this.rootGearHand; }
            set
            {
                this.rootGearHand = value;
                // AWRT is called after the field is stored, so it sees the new hand.
                AWRT();
            }
        }
        /// <summary>
        /// In a default set NTGT[0] is the pinion, because USRT adds it first.
        /// </summary>
        protected override JCU CTL()
        {
            return NTGT[0];
        }

        /// <summary>Shaft angle [Angle]</summary>
        [SFL("Shaft Angle", MeasurementType = MeasurementType.Radians)]
        public double DWET
        {
            get
            {
                return this.shaftAngle;
            }
            set
            {
                // Both negative and tiny values throw, for example 0.05 degrees, which is about
                // 0.00087 rad; exactly 0.1 degrees passes.
                if (value < UnitConversions.ToRadians(0.1))
                {
                    throw new System.ArgumentException("Shaft Angle must be greater than or equal to 0.1 degrees");
                }
                this.shaftAngle = value;
                AWRT();
            }
        }

        /// <summary>Nominal pressure angle [Angle]</summary>
        [SFL("Nominal Pressure Angle", MeasurementType.Radians)]
        public double PFJT
        {
            get
            {
                return this.nominalPressureAngle;
            }
            set
            {
                this.nominalPressureAngle = value;
                AWRT();
            }
        }
        /// <summary>
        /// Not stored: each read asks the face gear (DAGT, reached through the first mesh) for
        /// RZKT(0).
        /// </summary>
        [SFL("Working Normal Pressure Angle", MeasurementType.Radians)]
        public double UDUT
        {
            get
            {
                return this.DAGT.RZKT(0);
            }
        }
        /// <summary>Normal Module [Length]</summary>
        [SFL("Module", "m", MeasurementType.UnitLength)]
        public double GBO
        {
            get
            {
                return this.module;
            }
            set
            {
                this.module = value;
                AWRT();
            }
        }

        /// <summary>Normal Base Pitch [Length] (Read Only)</summary>
        [SFL("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.UnitLength)]
        public double CTUT
        {
            // Recomputed from GBO and PFJT on every read; nothing is cached.
            get { return CGM.BT(this.GBO, this.PFJT); }
        }
        #endregion

        #region Private Methods
        protected override void PHL(XmlElement P)
        {

        }

        /// <summary>
        /// BWKT(true) creates and activates a default micro geometry when none exist, so these two
        /// modes never return an empty list; every other mode returns an empty list.
        /// </summary>
        public override List<CKG> ZSV(GearSetModes P)
        {
            switch (P)
            {
                case GearSetModes.MicroGeometry:
                case GearSetModes.MicroGeometryAdvancedLTCA:
                    return this.BWKT(true).Cast<CKG>().ToList();
                default:
                    return new List<CKG>();
            }
        }

        public override List<CKG> SSV(Type P)
        {
            // Matches on the exact runtime type, so subclasses of P are left out; like ZSV, it
            // creates a default micro geometry if the list is empty.
            var result = this.BWKT(true).Where(detail => detail.GetType() == P).ToList<CKG>();
            return result;
        }

        /// <summary>
        /// Both micro geometry modes return the active entry, which may be created on this call;
        /// other modes throw the exception JMV.EG builds.
        /// </summary>
        public override CKG HHL(GearSetModes P)
        {
            switch (P)
            {
                case GearSetModes.MicroGeometry:
                case GearSetModes.MicroGeometryAdvancedLTCA:
                    return this.IKL;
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
                    // The cast throws for a non-ZAU, and the IKL setter throws if TT belongs to
                    // another design or is not in the list.
                    this.IKL = (ZAU)TT;
                    break;
                default:
                    throw JMV.EG(P);
            }
        }

        public override LDU GHL()
        {
            return new PUU(this);
        }

        public override LDU DHL(XmlElement P)
        {
            return new PUU(P, this);
        }

        public override CXG MHL(LDU P)
        {
            return new TOG(this, P);
        }

        public override UXG EHL(string P)
        {
            UXG detail = new HOG(this, P);
            // Every new detail is given the name OYY.
            detail.Name = OYY;
            return detail;
        }

        protected override void CHL(CKG P, GearSetModes TT)
        {
            if (TT == GearSetModes.MicroGeometry || TT == GearSetModes.MicroGeometryAdvancedLTCA)
            {
                // List.Remove returns false for an entry that is not present, so removing an
                // unknown detail is silent.
                this.microGeometries.Remove((ZAU)P);
            }
            else
            {
                throw new Exception("Invalid implementation type");
            }
        }
        public override bool QHL
        {
            get
            {
                // The getter is derived from the rating set through VWKT, so a value passed to the
                // setter reaches the base but does not change what this getter returns.
                return !DHV.GT(this.VWKT);
            }
            set
            {
                base.QHL = value;
            }
        }

        public override CXG UHL(XmlElement P)
        {
            TOG design = new TOG(P, this);
            return design;
        }

        public override JCU AHL(XmlElement P)
        {
            var faceGearType = HRV.ReadAttribute<string>(P, "FaceGearType");

            // "Pinion" maps to JIU and "Wheel" to RIU; any other value falls back to JIU.
            switch (faceGearType)
            {
                case "Pinion": return new JIU(this, P);

                case "Wheel": return new RIU(this, P);

                default: return new JIU(this, P);
            }
        }

        protected override CCU IHL()
        {
            return new GIU(this);
        }

        /// <summary>
        /// A face gear set is analysed through its core design (LVRT), not a gear set FE model.
        /// </summary>
        public override WQU YSV()
        {
            // Both FE model factories throw InvalidOperationException instead of returning a
            // model.
            throw new InvalidOperationException("A face gear set has no gear set FE model.");
        }

        public override WQU BSV(XmlElement P)
        {
            throw new InvalidOperationException("A face gear set has no gear set FE model.");
        }

        /// <summary>
        /// A face gear set is optimised by its Pareto optimiser, not a set optimiser.
        /// </summary>
        public override HRG ZHL(UXG P)
        {
            throw new InvalidOperationException("A face gear set has no set optimiser.");
        }
        #endregion

        /// <summary>
        /// Casts each base mesh to GIU and builds a new list on every read; GAGT and DAGT are
        /// reached through it.
        /// </summary>
        public List<GIU> JTGT => base.JTGT.Cast<GIU>().ToList();

        /// <summary>Pinion</summary>
        [ExpandableProperty("Pinion")]
        public JIU GAGT => this.JTGT.DG<GIU>().GAGT;

        /// <summary>Face gear</summary>
        [ExpandableProperty("Face Gear")]
        public RIU DAGT => this.JTGT.DG<GIU>().DAGT;

        /// <summary>Creates the default pinion and face gear and connects them</summary>
        public void USRT()
        {
            // The pinion is built with true and the face gear with false; DYRT then connects the
            // pair after both have been added through QDW.
            var pinion = new JIU(this, true);
            QDW(pinion);
            var face = new RIU(this, false);
            QDW(face);
            DYRT(pinion, face);
        }

        protected override void IHL(JCU P, JCU TT, int GT, int DT)
        {

            // Both casts to EIU throw InvalidCastException for any other JCU type.
            new GIU((EIU)P, (EIU)TT, GT, DT);
        }
        #region Implementation of IDrawing

        /// <summary>
        /// No drawings are offered: the options and names are empty lists, and the drawable is a
        /// blank VYM.
        /// </summary>
        public override List<LYM> OptionsForDrawing(string drawing)
        {
            return new List<LYM>();
        }

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            return new VYM();
        }

        public override List<string> AvailableDrawings => new List<string>();

        #endregion
        #region Implementation of ISMTAnimate

        /// <summary>
        /// Animation follows the same pattern, with empty lists and a blank VYM whatever t is.
        /// </summary>
        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            return new List<LYM>();
        }

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            return new VYM();
        }

        public override List<string> AvailableContinuousAnimatableDrawings => new List<string>();

        #endregion
        #region Reporting Methods

        /// <summary>
        /// Reportable properties, including those of the base design
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Yields every base property first, then five extra ones in a fixed order.
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                yield return () => PWRT;

                yield return () => JHV;

                yield return () => EHV;

                yield return () => RHV;

                yield return () => QHV;
            }
        }

        #endregion

        public IReadOnlyList<ZAU> SWRT => this.ITFT<ZAU>();

        private void UpdateGearSetForRating()
        {
            // Returns without doing anything once Dispose has set the field to null.
            if (gearSetForRating == null)
            {
                return;
            }
            // The working pressure angle goes into JBO rather than the nominal PFJT, and MBO is
            // forced to zero.
            gearSetForRating.UBO = this.GBO;
            gearSetForRating.JBO = this.UDUT;
            gearSetForRating.MBO = 0;

            // Index 0, named wheel here, receives the pinion's (GAGT) data, and index 1, named
            // pinion, receives the face gear's (DAGT) data.
            DZU wheel = gearSetForRating.NTGT[0];
            DZU pinion = gearSetForRating.NTGT[1];

            wheel.SYO = this.GAGT.SYO;
            wheel.KWHT = this.GAGT.HWO;
            wheel.CWHT = this.GAGT.TWO;

            // Only JOXT carries a value from the pinion; COXT and GZTT are pinned to zero as
            // Overridable values.
            wheel.JSFT.WNJT.JOXT = new Overridable<double>(GAGT.WNJT);
            wheel.JSFT.WNJT.COXT = new Overridable<double>(0);
            wheel.JSFT.WNJT.GZTT = new Overridable<double>(0);
            wheel.LJET.RGXT = CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessStockAndBacklash.FinishStockType.None;
            wheel.JRV = this.GAGT.JRV;
            wheel.FYUT = this.GAGT.FYUT;
            wheel.Name = this.GAGT.Name;
            // KPV is taken from the pinion's KHTT through TGUG.
            wheel.RSFT.PPFT.KPV = OverridableBase<double>.TGUG(this.GAGT.KHTT);

            pinion.SYO = this.DAGT.SYO;
            // The face gear's KZKT and CZKT are wrapped as new Overridable values, whereas the
            // first gear copies HWO and TWO as they are.
            pinion.KWHT = new Overridable<double>(this.DAGT.KZKT);
            pinion.CWHT = new Overridable<double>(this.DAGT.CZKT);
            pinion.JRV = this.DAGT.JRV;
            pinion.FYUT = this.DAGT.FYUT;
            pinion.Name = this.DAGT.Name;
            pinion.RSFT.PPFT.KPV = OverridableBase<double>.TGUG(this.DAGT.DBKT);

            PWU pp = gearSetForRating;
            QYU m = pp.JTGT[0];
            // HDUT is set to the mean of the two YDL values; for example, 40 and 60 give 50.
            m.HDUT = (wheel.YDL + pinion.YDL) / 2;

            // QWRT runs only after every field on both gears and the mesh has been assigned.
            pp.QWRT();
        }

        /// <summary>
        /// True as soon as the list has at least one entry, active or not.
        /// </summary>
        public bool YWKT => this.microGeometries.Count > 0;

        /// <summary>Active micro geometry</summary>
        [ExpandableProperty("Cylindrical Gear Set Micro Geometry")]
        [System.ComponentModel.Browsable(false)]
        public ZAU IKL
        {
            get
            {
                // Fast path without the lock once an active entry exists.
                if (this.activeMicroGeometry != null)
                {
                    return this.activeMicroGeometry;
                }
                lock (this.microGeometryLock)
                {
                    // Checked again inside the lock so two threads do not both pick a default.
                    // BWKT(true) may itself set IKL through ZWKT; because C# Monitor locks are
                    // re-entrant, the nested setter locking the same object does not deadlock.
                    if (this.activeMicroGeometry == null)
                    {
                        // Goes through the setter, so the membership check applies; if BWKT
                        // already set this entry, the setter returns early.
                        IKL = this.BWKT(true)[0];
                    }
                    return this.activeMicroGeometry;
                }
            }
            set
            {
                // Rejects micro geometries whose MFW is another design.
                if (value.MFW != this)
                {
                    throw new InvalidOperationException("Attempt to set incompatible micro geometry");
                }
                // Reassigning the current entry skips LTV.
                if (value == this.activeMicroGeometry)
                {
                    return;
                }
                // Captured before the change, so LTV runs only when an existing active entry is
                // replaced, not on the first assignment.
                bool hadActive = this.activeMicroGeometry != null;
                lock (this.microGeometryLock)
                {
                    // Entries must be added through WSV, KHL or SWKT before they can become
                    // active.
                    if (!this.microGeometries.Contains(value))
                    {
                        throw new InvalidOperationException("Unknown micro geometry");
                    }
                    this.activeMicroGeometry = value;
                }
                if (hadActive)
                {
                    this.LTV(this.activeMicroGeometry);
                }
            }
        }

        /// <summary>
        /// Makes the name read from XML unique against the current list and appends the entry,
        /// without changing which one is active.
        /// </summary>
        public override CKG WSV(XmlElement P)
        {
            var implementationDetail = new ZAU(P, this);
            implementationDetail.Name = LJV.CU(implementationDetail.Name, this.microGeometries, ' ');
            microGeometries.Add(implementationDetail);
            return implementationDetail;
        }

        /// <summary>
        /// Passes false to BWKT while naming so that no extra default is created, then appends
        /// through SWKT; the new entry is not made active.
        /// </summary>
        protected override CKG KHL(GearSetModes P)
        {
            if (P == GearSetModes.MicroGeometry || P == GearSetModes.MicroGeometryAdvancedLTCA)
            {
                ZAU microGeometry = new ZAU(this, false);
                microGeometry.Name = LJV.CU(microGeometry.Name, this.BWKT(false), ' ');
                this.SWKT(microGeometry);
                return microGeometry;
            }
            else
            {
                throw new Exception("Invalid implementation type");
            }
        }

        /// <summary>
        /// With P true, the list is guaranteed non-empty by creating and activating a default; with
        /// P false it may be empty.
        /// </summary>
        public List<ZAU> BWKT(bool P)
        {
            if (P && !YWKT)
            {
                IKL = this.ZWKT();
            }
            return microGeometries;
        }

        public ZAU ZWKT()
        {
            return (ZAU)this.XLRT(GearSetModes.MicroGeometry);
        }
        public void SWKT(ZAU P)
        {
            this.microGeometries.Add(P);
        }

        protected override void YGO(XmlElement P, bool TT)
        {
            base.YGO(P, TT);

            // BWKT(false) avoids creating a default on save. GetActiveMicroGeometry goes in as a
            // delegate and is only called inside the details.TG() branch.
            SaveImplementationDetails(P, "MicroGeometry", this.BWKT(false), GetActiveMicroGeometry);
        }

        protected override void VSV(XmlElement P)
        {
            XmlElement forRating = P["GearSetForRating"];


            // Must run before the WSV loop below, because ZAU's XML constructor reads VWKT, which
            // refreshes and returns this field.
            gearSetForRating = PWU.LUFT(2, CreateRatingParameters(), RHM.Instance.AFV);

            //Gear Mesh Implementation Details
            XmlElement meshImplementations = P["MicroGeometry"];

            // Without the element no micro geometries are loaded; the active one is then created
            // lazily on first IKL access.
            if (meshImplementations != null)
            {
                string activeName = HRV.ReadAttribute<string>(meshImplementations, "Active");
                XmlNodeList gearMeshImplementations = meshImplementations.ChildNodes;

                foreach (XmlElement gearMeshDataElement in gearMeshImplementations.Cast<XmlElement>())
                {
                    this.WSV(gearMeshDataElement);
                }

                // Selects the active entry by the saved name; the setter throws if the lookup
                // result is not in the list. base.VSV runs after this.
                IKL = (ZAU)this.GetMicroGeometryByNameAndMode(activeName, GearSetModes.MicroGeometry);
            }

            base.VSV(P);
        }

        /// <summary>
        /// Writes one child element holding the Active name, then lets each detail write itself
        /// into it.
        /// </summary>
        private static void SaveImplementationDetails<T>(XmlElement parent, string elementName, List<T> details, Func<T> active) where T : CKG
        {
            if (details.TG())
            {
                var element = HRV.WT(parent, elementName);

                HRV.NT(element, "Active", active().Name);

                foreach (T detail in details)
                {
                    detail.ZHV(element);
                }
            }
        }
        #region Feature and FactoryCache
        /// <summary>
        /// Stored in the base cache under "GearDesignForRating"; when the cache calls
        /// GetGearSetForRating, it refreshes gearSetForRating and returns that same instance.
        /// </summary>
        public PWU VWKT => ((MGV<string, object>)base.Cache).LT<PWU>("GearDesignForRating", GetGearSetForRating);

        private PWU GetGearSetForRating()
        {
            UpdateGearSetForRating();
            var obj = gearSetForRating;
            return obj;
        }
        private ZAU GetActiveMicroGeometry()
        {
            var gearsetImplementationDetail = IKL;
            return gearsetImplementationDetail;
        }

        /// <summary>Gets the draw teeth property</summary>
        [SFL(DRAW_TEETH_NAME, UVL.Drawing)]
        public bool LWKT
        {
            get
            {
                return drawTeeth;
            }
            set
            {
                drawTeeth = value;
                // Raises onPropertyChanged rather than AWRT, since this flag only affects drawing.
                onPropertyChanged();
            }
        }
        public override void Dispose()
        {
            // Setting the field to null makes a second Dispose skip it and turns
            // UpdateGearSetForRating into a no-op.
            if (gearSetForRating != null)
            {
                gearSetForRating.Dispose();
                gearSetForRating = null;
            }
            base.Dispose();
        }
        #endregion
    }
}
