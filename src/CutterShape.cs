/*
 * Builds, caches and draws the cutting-edge profile of a design, with a grinder subclass whose
 * profile is set from outside. Derived values such as the profile (MOV), its per-section pieces,
 * the fillet and main blade point lists and Status are computed on first read. They are stored by
 * string key in one per-instance bag, YCUT, which holds them until FLJT or CTV is called. PLJT
 * turns the profile into a drawing, and EOV and ZLJT build on it. ABD swaps the cached profile for
 * a settable one and throws for the reference points.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    using Gears.Manufacturing.Cylindrical;

    /// <summary>
    /// Subclasses supply the per-section shapes through YNV and UOV, the three reference points and
    /// QPV, and this base class turns those into cached profiles, point lists and drawings.
    /// </summary>
    [Description("Cutter Shape Definition")]
    public abstract class XBD :
        DynamicReportableProperty,
        HHV, AWD, UBM
    {
        /// <summary>
        /// Set once by a constructor through BNL's private setter; every design-derived value below
        /// is read through it.
        /// </summary>
        private IYD design;
        
        protected abstract GSM YNV(FlankSections section);
        protected abstract GSM UOV(FlankSections section);
        
        public abstract UZP HOV { get; }
        public abstract UZP GOV { get; }
        public abstract UZP TOV { get; }
        public abstract HSD QPV(ZZU input, SBD settings);

        /// <summary>
        /// This dynamic property bag remains constant for the current object
        /// unless FLJT is called (explicitly or via CTV).
        /// </summary>
        private readonly HGV cache = new HGV();

        /// <summary>
        /// Each instance gets its own cache object, so a fresh shape starts with nothing computed.
        /// </summary>
        protected XBD(IYD design) { BNL = design; }
        /// <summary>
        /// Takes the source's design but not its cache, so the new instance recomputes everything
        /// on first use.
        /// </summary>
        protected XBD(XBD source) { BNL = source.BNL; }

        [Browsable(false)]
        [ExpandableProperty("Design")]
        public IYD BNL { get { return this.design; } private set { this.design = value; } }
        /// <summary>
        /// Example: UBO = 2 and JBO = 0.349 rad (20°) give π × 2 × 0.9397 ≈ 5.904.
        /// </summary>
        public double GAJT
        {
            get
            {
                // Multiplies the normal module by Math.PI and by the cosine of the normal pressure
                // angle.
                return Math.PI * this.UBO * Math.Cos(this.JBO);
            }
        }
        [SFL("Normal Module", "m<sub>Pn</sub>", MeasurementType.Length)]
        public double UBO { get { return this.BNL.UBO; } }
        [SFL("Normal Pressure Angle", "&alpha;<sub>Pn</sub>", MeasurementType.Angle)]
        public double JBO { get { return this.BNL.JBO; } }

        
        #region Calc and Chart
        public HGV YCUT { get { return this.cache; } }
        /// <summary>
        /// The protected route to dropping all cached results; call it after anything that feeds
        /// MOV, the sections or the point lists changes, or stale values keep being returned.
        /// </summary>
        protected void FLJT()
        {
            this.ClearCache();
        }
        /// <summary>
        /// Public entry point to the same reset, for callers outside the class hierarchy.
        /// </summary>
        public void CTV()
        {
            this.FLJT();
        }
        private void ClearCache()
        {
            this.YCUT.AT();
        }
        /// <summary>
        /// Built once and then served from the cache until the next reset.
        /// </summary>
        public HAL Status
        {
            get
            {
                HAL status;
                if (!this.YCUT.FT("@Status", out status))
                {
                    status = new HAL();
                    // When BNL.KAJT holds, the profile comes straight from the design's grouped
                    // data, and LNV is never called, so the status stays as newly built.
                    if (!this.BNL.KAJT)
                        this.LNV(status);
                    this.YCUT["@Status"] = status;
                }
                return status;
            }
        }

        /// <summary>
        /// No other owners contribute to this status.
        /// </summary>
        public IEnumerable<HHV> RelatedStatusOwners { get { return Enumerable.Empty<HHV>(); } }
        protected virtual void LNV(HAL status) { }
        
        public bool ALJT { get { return true; } }
        
        #endregion Calc and Chart

        #region Drawing
        /// <summary>
        /// The colour depends only on index, so equal indices draw in the same colour; the pen
        /// width is fixed at 3.
        /// </summary>
        public static PYM ILJT(int index, int count)
        {
            var colour = CALLEMEX.UtilityGUI.GuiSettings.Instance.ColourProvider.DisorderedColourAtIndex(index);
            var pen = new PYM(colour, 3);
            return pen;
        }
        public virtual TBM ONV(params string[] options) { return null; }
        /// <summary>
        /// Layers go in a fixed order: the ONV extra first, then the shape, then the Axis.Y copy,
        /// then the optional moved copy.
        /// </summary>
        public TBM PLJT(bool includeMirror = true, params string[] options)
        {
            TBM shape = this.DrawCutterShape(options);
            TBM extra = this.ONV(options);
            TBM drawing = new TBM();
            if (!Equals(extra, null))
                drawing.EM(extra);
            drawing.EM(shape);
            // The moved copy below is cloned from the mirror, not from the shape, so it needs
            // includeMirror.
            if (includeMirror)
            {
                TBM mirror = (TBM)shape.GU();
                mirror.DU(Axis.Y);
                drawing.EM(mirror);
                // YBD shapes and shapes with no SNV get no moved copy.
                if (!(this is YBD) && !Equals(this.SNV, null))
                {
                    TBM rotated = (TBM)mirror.GU();
                    BBP rotation = this.SNV;
                    // The offset and the turn are applied separately, each only when its own test
                    // on the rotation passes.
                    if (rotation.AVDG(0))
                    {
                        TBM target = rotated;
                        UZP location = rotated.JU;
                        QZP offset = rotation.LJIT;
                        target.JU = UZP.FUCT(location, JZP.EG(ref offset));
                    }
                    if (rotation.XVDG(0))
                    {
                        CALLEMEX.MathUtility.Quaternion quaternion;
                        double angle;
                        quaternion = new CALLEMEX.MathUtility.Quaternion(rotation);
                        quaternion.WUUG(out angle);
                        rotated.MU(-angle);
                    }
                    drawing.EM(rotated);
                }
            }
            // Shifts the whole drawing down by the shape's AG.VK; for example VK = 2.5 moves it by
            // (0, -2.5), while values up to 0.01 leave it in place.
            if (shape.AG.VK>0.01)
            {
                drawing.JU=UZP.FUCT(drawing.JU,new UZP(0, -shape.AG.VK));
            }
            return drawing;
        }
        /// <summary>
        /// Draws from the cached profile when GSM.IC(MOV, null) holds, otherwise from the per-flank
        /// sections when NBO.P is set; if neither applies, the drawing stays as newly created.
        /// </summary>
        private TBM DrawCutterShape(string[] options)
        {
            TBM drawing = new TBM();
            if (GSM.IC(this.MOV, null))
            {
                const double Tolerance = 1E-5;
                // The test uses MOV, but a YBD draws its normal-section profile instead.
                Proflare rightShape = this is YBD ? this.NormalSectionCutterShape : this.MOV;
                // "Monochrome" is the same name as the layer that BLJT lists as off by default.
                if (options.Contains("Monochrome"))
                {
                    foreach (var section in rightShape.UU)
                    {
                        if (section.UR.BM > Tolerance)
                            drawing.EM(section.OQ(100, null));
                    }
                    drawing.EU.DT = new PYM(System.Drawing.Color.Black, 3);
                }
                else
                {
                    // Each kept section is coloured by its position in the list, so skipped
                    // sections leave gaps in the colour sequence.
                    var sections = rightShape.UU.ToList();
                    int count = sections.Count, index = 0;
                    while (index < count)
                    {
                        if (sections[index].UR.BM > Tolerance)
                        {
                            var curve = sections[index].OQ(80, null);
                            curve.EU.DT = ILJT(index, count);
                            drawing.EM(curve);
                        }
                        index = index + 1;
                    }
                }
            }
            else if (NBO.P)
            {
                // Walks every FlankSections value; all curves here share the ILJT(0, 0) colour.
                var flanks = JMV.LT<FlankSections>();
                foreach (var flank in flanks)
                {
                    GSM section = this is YBD ? this.WLJT(flank) : this.LLJT(flank);
                    // Sections whose HZP.DT of JR and ER does not exceed 1E-5 are left out of the
                    // drawing.
                    if (GSM.IC(section, null) && HZP.DT(section.JR, section.ER) > 1E-5)
                    {
                        var curve = section.OQ(80, null);
                        curve.EU.DT = ILJT(0, 0);
                        drawing.EM(curve);
                    }
                }
            }
            // RBD drawings are rotated as a whole by Math.PI after all sections are added.
            if (this is RBD)
            {
                drawing.MU(Math.PI);
            }
            return drawing;
        }
        public virtual BBP SNV { get { return null; } }
        #endregion Drawing

        #region HomePoints
        /// <summary>
        /// Both lists are computed once and cached; each is null when its profile part is missing.
        /// </summary>
        [NamedObjectList("Fillet Points")]
        public IReadOnlyList<KBD> OLJT { get { return YCUT.LT("FilletPointsMV2d", CalculateFilletPoints); } }
        [NamedObjectList("Main Blade Points")]
        public IReadOnlyList<KBD> VLJT { get { return YCUT.LT("MainBladePointsMV2d", CalculateMainBladePoints); } }

        /// <summary>
        /// An immutable copy of a point's two coordinates.
        /// </summary>
        [Description("Named Point")]
        public sealed class KBD : OEV
        {
            private readonly double x, y;
            public KBD(UZP point) { x = point.QOA; y = point.ROA; }
            public double QOA { get { return x; } }
            /// <summary>
            /// The display name is only the first coordinate, so (3.5, 1) shows as "3.5" and points
            /// with equal QOA share a name.
            /// </summary>
            public string Name { get { return this.QOA.ToString(); } }
            public override string ToString() { return this.Name; }
            public double ROA { get { return y; } }
        }
        #endregion HomePoints

        #region Right m9 C-B
        /// <summary>
        /// The cache key holds the section's enum name, so each section is computed once; the
        /// prefix differs from WLJT's so the two kinds never collide.
        /// </summary>
        public GSM LLJT(FlankSections section)
        {
            return YCUT.LT("CutterShapeSectionFor" + section.ToString(),() => YNV(section));
        }
        public GSM WLJT(FlankSections section)
        {
            return YCUT.LT("CutterNormalShapeSectionFor" + section.ToString(), () => UOV(section));
        }

        /// <summary>
        /// Any exception while building is swallowed and yields null.
        /// </summary>
        public virtual Proflare MOV
        {
            get
            {
                Proflare shape;
                // Cached result, null included, is returned without rebuilding.
                if (YCUT.FT("CutterShapeForGearRightFlank", out shape))
                    return shape;
                try
                {
                    shape = new Proflare();
                    IWD sections = BNL.CAJT;
                    // With KAJT, sections come from the design's CAJT entries grouped by YCJT,
                    // each group's YPV results combined through VUV.UG and ESM.P; otherwise from
                    // LLJT per flank.
                    if (BNL.KAJT)
                    {
                        foreach (var grouping in from x in sections group x by x.YCJT)
                        {
                            // The group key is cast to FlankSections, so YCJT values must match
                            // that enum.
                            GSM section = ESM.P(VUV.UG(grouping.Select(y => y.YPV())));
                            if (GSM.IC(section, null))
                                shape[(FlankSections)grouping.Key] = section;
                        }
                    }
                    else
                    {
                        foreach (var flank in VUV.ZT(JMV.LT<FlankSections>()))
                        {
                            GSM section = LLJT(flank);
                            if (GSM.IC(section, null))
                                shape[flank] = section;
                        }
                    }
                    // A profile with no sections counts as missing.
                    if (!shape.HX.Any())
                        shape = null;
                }
                catch (Exception)
                {
                    shape = null;
                }
                // Storing even a null result means a failed build is not retried until the cache
                // is reset.
                YCUT["CutterShapeForGearRightFlank"] = shape;
                return shape;
            }
        }

        /// <summary>
        /// The normal-section counterpart of MOV, built from WLJT instead of LLJT.
        /// </summary>
        private Proflare NormalSectionCutterShape
        {
            get
            {
                Proflare shape;
                if (YCUT.FT("CutterShapeForGearRightFlankInNormalSection", out shape))
                    return shape;
                // Only YBD instances build a shape; for other types nothing is built, and whatever
                // FT left in shape is stored.
                if (this is YBD)
                    try
                    {
                        shape = new Proflare();
                        IWD sections = BNL.CAJT;
                        if (BNL.KAJT)
                        {
                            foreach (var grouping in from x in sections group x by x.YCJT)
                            {
                                GSM section = ESM.P(VUV.UG(grouping.Select(y => y.YPV())));
                                if (GSM.IC(section, null))
                                    shape[(FlankSections)grouping.Key] = section;
                            }
                        }
                        else
                        {
                            foreach (var flank in VUV.ZT(JMV.LT<FlankSections>()))
                            {
                                GSM section = WLJT(flank);
                                if (GSM.IC(section, null))
                                    shape[flank] = section;
                            }
                        }
                        if (!shape.HX.Any())
                            shape = null;
                    }
                    catch (Exception)
                    {
                        shape = null;
                    }
                YCUT["CutterShapeForGearRightFlankInNormalSection"] = shape;
                return shape;
            }
        }
        #endregion Right m9 C-B

        #region Interface Members
        /// <summary>
        /// Report
        /// </summary>
        public VYM EOV(params string[] options)
        {
            // A blank report is returned when the design's Status.EHGT holds or DHV.GT rejects
            // this shape; otherwise it carries the full drawing with its mirror.
            if (((CALLEMEXObjectBase)this.BNL).Status.EHGT || DHV.GT(this))
            {
                return new VYM();
            }
            return new VYM(PLJT(true, options), true);
        }
        /// <summary>
        /// A new list is built on every read, so callers may change it freely.
        /// </summary>
        public List<LYM> BLJT
        {
            get
            {
                List<LYM> layers = new List<LYM>();
                layers.Add(new LYM("Measurements", true,System.Drawing.Color.Black));
                layers.Add(new LYM("Construction Lines", true, System.Drawing.Color.Black));
                layers.Add(new LYM("Reference Marks", true, System.Drawing.Color.Black));
                layers.Add(new LYM("Control Points", true, System.Drawing.Color.Black));
                layers.Add(new LYM("Monochrome", false, System.Drawing.Color.Black));
                return layers;
            }
        }
        #endregion

        #region DXF Drawing
        public string DrawingName { get { return "Cutter Shape"; } }
        /// <summary>
        /// Example: HOV = (2, 5) and TOV = (4, 1) give xleft 2, xright 4, ytop 1, ybottom 5, so
        /// TopL = (2, 5) and TopR = (4, 1). This reads HOV and TOV, so on ABD it throws.
        /// </summary>
        public CBM ZLJT()
        {
            double xleft = Math.Min(this.HOV.QOA, this.TOV.QOA);
            double xright = Math.Max(this.HOV.QOA, this.TOV.QOA);
            double ytop = Math.Min(this.HOV.ROA, this.TOV.ROA);
            double ybottom = Math.Max(this.HOV.ROA, this.TOV.ROA);
            UZP TopL = new UZP(xleft, ybottom),
                TopR = new UZP(xright, ytop);
            // CL and CR sit 1E-6 either side of the design's APV, and CC sits on x = 0 at the same
            // height.
            UZP CL = new UZP(this.BNL.APV.QOA - 1E-6, this.BNL.APV.ROA),
                CR = new UZP(this.BNL.APV.QOA + 1E-6, this.BNL.APV.ROA),
                CC = new UZP(0, this.BNL.APV.ROA), CCMid;
            // CCMid is CC combined through QZP.SOIT with BBP.SOIT(-.5, SNV).
            QZP rot = QZP.SOIT(BBP.SOIT(-.5, this.SNV), CC.WOIT());
            CCMid = JZP.EG(ref rot);
            UZP CRTop = new UZP(CR.QOA, ybottom), CLBtm = new UZP(CL.QOA, ytop);

            // The eight points go to CBM in this fixed order.
            return new CBM(new UZP[] { CL, CC, TopL, CRTop, CR, CCMid, TopR, CLBtm });
        }
        #endregion

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Passes each condition and its property expression to VUV.AT on top of the base
                // list; the || stops the profile member from being read when MOV is null.
                return VUV.AT(
                           VUV.AT(base.invalidReportableProperties,
                                  GSM.XC(this.MOV, null) || GSM.XC(this.MOV.FilletProfile, null),
                                  new Expression<GXL>[]{
                                      () => this.OLJT}),
                           GSM.XC(this.MOV, null) || GSM.XC(this.MOV.MainProfile, null),
                           new Expression<GXL>[]{
                               () => this.VLJT});
            }
        }

        #region Interface Members
        /// <returns>XBD</returns>
        public virtual AWD DOV() { return this; }
        #endregion
        
        #region Helper Methods
        /// <summary>
        /// Returns null instead of an empty list when the profile or its fillet part is missing.
        /// </summary>
        private List<KBD> CalculateFilletPoints()
        {
            if (GSM.XC(this.MOV, null) || GSM.XC(this.MOV.FilletProfile, null))
                return null;
            // The first argument is the design's UAJT, unwrapped through
            // OverridableBase<int>.TGUG.
            return this.MOV.FilletProfile.SD(OverridableBase<int>.TGUG(this.BNL.UAJT), 7, 1E-10, 1E-10)
                              .Select(x => new KBD(x))
                              .ToList();
        }
        private List<KBD> CalculateMainBladePoints()
        {
            // As in the fillet case, MOV and its section are both checked for null.
            if (GSM.XC(this.MOV, null) || GSM.XC(this.MOV.MainProfile, null))
                return null;
            // Same as the fillet case but with EAJT and 5 as the second argument.
            return this.MOV.MainProfile.SD(OverridableBase<int>.TGUG(this.BNL.EAJT), 5, 1E-10, 1E-10)
                              .Select(x => new KBD(x))
                              .ToList();
        }
        #endregion
    }

    /// <summary>
    /// Reads MOV from the settable TWJT rather than building and caching it, and throws
    /// NotSupportedException for the reference points and normal sections.
    /// </summary>
    [Description("Cylindrical Gear Formed Wheel Grinder Tangible")]
    public sealed class ABD : XBD
    {
        public ABD(SYD design) : base(design) { }

        /// <summary>
        /// The constructor takes only SYD, so the as-cast yields the design passed in.
        /// </summary>
        [ExpandableProperty("Design"), Browsable(false)]
        public new SYD BNL { get { return base.BNL as SYD; } }
        /// <summary>
        /// With this returning null, LLJT yields null for every section.
        /// </summary>
        protected override GSM YNV(FlankSections section) { return null; }
        [SFL("Right Hand Cutting Edge Shape", MeasurementType.Length)]
        public CEN PNJT { get { return this.BNL.PNJT; } }
        private Proflare cutterShape;
        /// <summary>
        /// Not kept in YCUT, so assigning TWJT takes effect at once and FLJT does not clear it.
        /// </summary>
        public override Proflare MOV { get { return this.TWJT; } }
        public Proflare TWJT { get { return this.cutterShape; } set { this.cutterShape = value; } }
        public override UZP HOV { get { throw new NotSupportedException(); } }
        public override UZP TOV { get { throw new NotSupportedException(); } }
        public override UZP GOV { get { throw new NotSupportedException(); } }
        /// <summary>
        /// Each call creates a new OZD bound to this shape and the given input and settings.
        /// </summary>
        public override HSD QPV(ZZU input, SBD settings) { return new OZD(this, input, settings); }
        protected override GSM UOV(FlankSections section) { throw new NotSupportedException(); }
    }
}
