/*
 * Builds the per-gear rating inputs for one gear of a mesh. Each public builder (YT, BT, ZT, ST,
 * DG) creates a factors object bound to a shared geometry object and fills it from the gear
 * design, its flank and the owning QVG pair. When a manufactured gear is held, it then overlays
 * values taken from that gear. Construction starts from a design gear, a gear analysis, or a
 * manufactured gear; the last one chains to another constructor and then replaces the mesh and
 * design state. Inside each builder, base properties are set first and SetCustomized runs last, so
 * manufactured values win over design values.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// QVG creates two instances, one per gear of the mesh, and passes itself as pair so the
    /// builders can read mesh-level data such as pair.AT, pair.PT and pair.NT.
    /// </summary>
    public sealed class JVG
    {
        private readonly JKD manufacturedGear;
        /// <summary>
        /// This field is not readonly because SetManufacturedMesh and the manufactured-gear
        /// constructor both assign it. ST and SetCustomized read it to replace design values with
        /// manufactured ones.
        /// </summary>
        private MZD manufacturedMesh;
        private readonly UZD manufacturedGearSet;
        private RSD manufacturedDesign;
        private readonly DZU gear;
        private readonly VDU flank;
        private readonly JQM gearAnalysis;
        private readonly QVG pair;

        /// <summary>
        /// The chained constructor has already run SetManufacturedMesh, so this body overwrites
        /// whatever mesh and design it set. manufacturedGearSet is only ever assigned here, which
        /// means SetCustomized copies RTUT and PMUT from it only for instances built this way.
        /// </summary>
        public JVG(QVG pair, JKD manufacturedGear, YDU flank, MZD manufacturedMesh) : this(pair, manufacturedGear.IKL, flank)
        {
            this.manufacturedMesh = manufacturedMesh;
            manufacturedGearSet = manufacturedMesh.UT;
            this.manufacturedGear = manufacturedGear;
            manufacturedDesign = this.manufacturedGear.OQET;
        }

        public JVG(QVG pair, DZU gear, VDU flank)
        {
            this.pair = pair;
            this.gear = gear;
            this.flank = flank;
            // The analysis stays null when gear.QTGT.YWKT is false. GetShortfall checks for null,
            // so both shortfall factors then come out as 0.
            gearAnalysis = gear.QTGT.YWKT ? (JQM)gear.QTGT.IKL.PCW((JCU)gear, flank.UTGT) : null;
            SetManufacturedMesh();
        }

        public JVG(QVG pair, JQM gearAnalysis, YDU flank)
        {
            this.pair = pair;
            gear = gearAnalysis.MFW;
            this.flank = flank;
            this.gearAnalysis = gearAnalysis;
            SetManufacturedMesh();
        }

        /// <summary>
        /// A manufactured gear takes precedence. Without one, the source depends on gear.FSFT and
        /// comes either from the KSFT branch or from the RSFT branch of the gear.
        /// </summary>
        private YYD GetGeometrySource()
        {
            if (manufacturedGear is object)
                return manufacturedGear.MRET();

            return gear.FSFT ? gear.KSFT.KGXT.MRET() : gear.RSFT.PPFT.SUXT;
        }

        /// <summary>
        /// This does nothing unless a manufactured gear is held, YEET is set, PEET is licensed and
        /// the WJET status does not have EHGT. Because it overwrites HWO, TWO, EBO, DTUT, VGUT,
        /// IMUT and the cutter values that earlier steps filled, every builder calls it last.
        /// </summary>
        private void SetCustomized(DLG factors)
        {
            if (manufacturedGear is null)
                return;

            if (!manufacturedGear.YEET || !manufacturedGear.PEET.IsLicensed() || ((CALLEMEX.Utility.CALLEMEXObjectBase)manufacturedGear.WJET).Status.EHGT)
                return;

            RSD design = manufacturedGear.OQET;
            // ManufacturedMicroGeometry is chosen only when both design.KUQT and
            // manufacturedGear.VJET are true. In every other case the data source is
            // ManufacturingConfiguration.
            factors.VGUT = !design.KUQT || !manufacturedGear.VJET
                ? CylindricalGearRatingGeometryDataSource.ManufacturingConfiguration
                : CylindricalGearRatingGeometryDataSource.ManufacturedMicroGeometry;
            factors.HWO = design.NUQT;
            factors.TWO = design.OUQT;
            factors.EBO = design.RIV.EBO;
            // The value uses the TWO just taken from the manufactured design, not the gear's own
            // TWO. For example, TWO 104 and AOFT 100 give 0.5 × 4 = 2.
            factors.DTUT = 0.5 * (factors.TWO - gear.AOFT);

            if (manufacturedGearSet != null)
            {
                factors.RTUT = manufacturedGearSet.UT;
                factors.PMUT = manufacturedGearSet.MT;
            }

            // IMUT must be set before the FBG branch below, because cutter.MGQT is passed the
            // updated factors.IMUT.
            if (manufacturedMesh != null)
                factors.IMUT = manufacturedMesh.RT(PLG.LYY.MJUT);

            // Only FBG receives the cutter values and only FWG receives LLUT. Other factor types,
            // such as QYG and LYG, get just the common overrides above.
            if (factors is FBG)
            {
                GZD cutter = manufacturedGear.NQET;
                factors.TJV = cutter.BTQT;
                factors.GJV = cutter.MGQT(factors.IMUT);
                factors.DJV = cutter.ZTQT;
            }
            else if (factors is FWG flankFactors)
                flankFactors.LLUT = OverridableBase<double>.TGUG((OverridableBase<double>)manufacturedGear.LJET.BTXT.MeanAverage);
        }

        /// <summary>
        /// The mesh is built only for gears with FSFT set. The gear's own KSFT design is paired
        /// with its mate (found through pair.AT.OTGT) in a new UZD, and the mesh gets a CZD built
        /// from KSFT.XGXT for this gear and a KZD for the mate.
        /// </summary>
        private void SetManufacturedMesh()
        {
            if (gear.FSFT)
            {
                manufacturedDesign = gear.KSFT.FGXT;

                if (manufacturedMesh == null)
                {
                    DZU mate = pair.AT.OTGT(gear);
                    UZD gearSet = new UZD(pair.AT, (QZD)new JZD(manufacturedDesign), new QZD(mate));
                    manufacturedMesh = new MZD(pair.AT, gearSet, new CZD(gear.KSFT.XGXT), new KZD(mate));
                }
            }
        }

        public DZU CT { get { return gear; } }

        public VDU FT { get { return flank; } }

        private JQM GearAnalysis => gearAnalysis;

        /// <summary>
        /// This is a reference comparison. It is true only when this instance's flank is the very
        /// object exposed as pair.PT.PTRT.
        /// </summary>
        public bool AT => (object)FT == pair.PT.PTRT;

        /// <summary>
        /// It returns false unless VUV.DG applied to the flank list yields an SDU. Otherwise the
        /// result is MZO.P over the distinct XVV values of the flanks whose GQB is set, with 1 as
        /// the second argument.
        /// </summary>
        public bool IT
        {
            get
            {
                ORG[] flanks = FT.QTGT.KGGT(FT).ToArray();

                if (!(VUV.DG((IReadOnlyList<ORG>)flanks) is SDU))
                    return false;

                return MZO.P(flanks.Cast<SDU>().Where(meshFlank => meshFlank.GQB).Select(meshFlank => meshFlank.XVV).Distinct(), 1);
            }
        }

        /// <summary>
        /// This fills the fields every factors type shares. Populate, ST and PopulateToothFactors
        /// call it before their own method-specific values.
        /// </summary>
        private void SetBaseProperties(DLG factors)
        {
            factors.Name = flank.Name;
            factors.QHTT = gear.QHTT;
            factors.JBO = gear.JBO;
            factors.MBO = gear.MBO;
            factors.WHUT = OverridableBase<double>.TGUG((OverridableBase<double>)gear.JSFT.WNJT.JOXT);
            factors.JRV = gear.JRV;
            factors.UBO = gear.UBO;
            factors.AGY = gear.AGY;
            factors.OHUT = gear.OHUT;
            factors.VHUT = gear.VHUT;
            factors.FMUT = gear.FMUT;
            factors.ZDL = gear.ZDL(pair.AT);
            factors.HWO = gear.HWO;
            factors.TWO = gear.TWO;
            factors.EBO = gear.EBO;

            if (gear.UUGT is object)
                factors.XMUT = ((WRU)gear.UUGT).OPRT;

            factors.RTUT = gear.IDQT(pair.IT);
            factors.PMUT = gear.PMUT(pair.IT);
            factors.XGUT = ((WHD)gear.SDV).XGUT;
            factors.NSGT = YZU.GT(gear);
            factors.GTUT = gear.UOFT;
            factors.DTUT = gear.DTUT;
            factors.ZHUT = gear.ZHUT(pair.AT);
            factors.SHUT = gear.SHUT(pair.AT);
            factors.IPGT = gear.VNFT.IPGT;
            factors.WPGT = gear.VNFT.WPGT;
            factors.YHUT = OverridableBase<double>.TGUG((OverridableBase<double>)gear.VNFT.YHUT);
            factors.JTUT = gear.VNFT.JTUT;
            factors.PermissibleLinearWear = OverridableBase<double>.TGUG((OverridableBase<double>)gear.RGUT);
            factors.TZO = pair.PT.SMUT((JCU)gear);
            factors.TTO = pair.PT.KGRT(flank);
            factors.AMUT = System.Math.Abs(flank.QTRT);

            // When pair.FG holds (design conditions requested, or PT.DCUT false), OKGT is forced
            // to 0. Otherwise pair.PT.RGRT(flank) is scaled by UG; for example, 3 with UG 2 gives
            // 6.
            if (pair.FG)
                factors.OKGT = 0;
            else
                factors.OKGT = pair.PT.RGRT(flank) * UG;

            factors.HTO = flank.HTO;
            factors.NTB = flank.TBUT;
            factors.EQV = flank.EQV;
            factors.ZIGT = AT;
            factors.YTUT = gear.YTUT;
            factors.HUV = IT;
            factors.HTUT = GetRequiredAllowanceShortfall();
            factors.TTUT = GetRequiredClearanceShortfall();

            if (flank is YDU gearFlank)
                factors.CGUT = gearFlank.CGUT;

            // A planet gear takes VTL from itself and stops here.
            if (gear is KUM planetGear)
            {
                factors.VTL = planetGear.VTL;
                return;
            }

            // For a gear without AGY, VTL is taken from the first mate across the gear's sets that
            // has AGY, namely the count of that mate's JTGT. If no mate has AGY, VTL keeps
            // whatever value it had.
            if (!gear.AGY)
            {
                foreach (QYU gearSet in gear.JTGT)
                {
                    DZU mate = gearSet.OTGT(gear);

                    if (mate.AGY)
                    {
                        factors.VTL = mate.JTGT.Count();
                        return;
                    }
                }
            }
        }

        private double GetRequiredAllowanceShortfall() => GetShortfall(CGM.ED(gear, gear.IDQT(pair.IT)));

        private double GetRequiredClearanceShortfall() => GetShortfall(gear.WBFT(pair.IT));

        /// <summary>
        /// This needs an operating flank (PT is SDU), a gear analysis and a mesh analysis; if any
        /// is missing, the result is 0.
        /// </summary>
        private double GetShortfall(double required)
        {
            if (pair.PT is SDU meshFlank && GearAnalysis is object && pair.NT is object)
            {
                YJM point = GearAnalysis.TJAT(meshFlank.XVV);
                double margin = pair.NT.YMAT(GearAnalysis, meshFlank.XVV, required);
                double available = point.OUGT.GEGT;
                margin -= available;
                // The result is the amount by which the available value exceeds YMAT's result,
                // clipped at zero. For example, YMAT 0.05 and available 0.08 give margin −0.03 and
                // a shortfall of 0.03; available 0.02 gives 0.
                return System.Math.Max(0, -margin);
            }

            return 0;
        }

        /// <summary>
        /// VGUT is first set from the design's DataSource, and SetCustomized may replace it when a
        /// manufactured gear applies.
        /// </summary>
        private HZG Populate(HZG factors, CylindricalGearRatingMethods method)
        {
            SetBaseProperties(factors);
            GSU geometry = gear.DNFT(method);
            factors.AKO = gear.VOFT;
            factors.GQMT = gear.GQMT;
            factors.IMUT = geometry.YG(pair.IT);
            factors.SJMT = new IMM(gear.SJMT);
            factors.DQMT = gear.MNFT;
            factors.VGUT = DataSource;

            // The four helical values are filled only for helical geometry with no manufactured
            // gear. In every other case they are set to NaN rather than left at 0.
            if (geometry is HSU helicalGeometry && manufacturedGear is null)
            {
                factors.QJMT = helicalGeometry.RG;
                factors.JJMT = helicalGeometry.FG;
                factors.RJMT = helicalGeometry.KG;
                factors.KJMT = helicalGeometry.QG;
            }
            else
            {
                factors.QJMT = factors.JJMT = factors.RJMT = factors.KJMT = double.NaN;
            }

            factors.TJV = geometry.CT;
            factors.GJV = geometry.HD(pair.AT);
            factors.DJV = geometry.FT;

            if (factors.AGY)
                factors.TQMT = OverridableBase<double>.TGUG((OverridableBase<double>)gear.TQMT);

            SetCustomized(factors);

            // The larger of the left and right peak load shares goes to UQMT, and EQMT records its
            // side; a tie counts as Right. For example, left 0.6 and right 0.4 give UQMT 0.6, MQMT
            // 0.4 and Left.
            if (flank.QTGT is HUU)
            {
                SDU[] meshFlanks = flank.QTGT.KGGT(flank).Cast<SDU>().ToArray();
                double leftShare = GetLoadShares(meshFlanks, meshFlank => meshFlank.RDRT).Max();
                double rightShare = GetLoadShares(meshFlanks, meshFlank => meshFlank.DGRT).Max();
                bool leftGreater = leftShare > rightShare;
                factors.UQMT = leftGreater ? leftShare : rightShare;
                factors.MQMT = leftGreater ? rightShare : leftShare;
                factors.EQMT = leftGreater ? CylindricalFlanks.Left : CylindricalFlanks.Right;
            }

            return factors;
        }

        /// <summary>
        /// Flanks are filtered by the predicate. When VUV.TG rejects the selection, VUV.RT(0d) is
        /// returned instead of the shares.
        /// </summary>
        private IEnumerable<double> GetLoadShares(SDU[] meshFlanks, Func<SDU, bool> predicate)
        {
            List<SDU> selected = meshFlanks.Where(predicate).ToList();

            if (!VUV.TG((IReadOnlyCollection<SDU>)selected))
                return VUV.RT(0d);

            return selected.Select(GetLoadShare);
        }

        /// <summary>
        /// SDV and SBUT are set before Populate. Populate does not assign them, so they survive
        /// unchanged.
        /// </summary>
        public FBG YT(XBG geometry, CylindricalGearRatingMethods method)
        {
            FBG factors = new FBG(geometry);
            factors.SDV = gear.FYUT;
            factors.SBUT = gear.UZFT.BKXT;
            Populate(factors, method);
            return factors;
        }

        /// <summary>
        /// BT and ZT differ only in the geometry type they bind to. Both rate with the fixed method
        /// PLG.LYY.MJUT.
        /// </summary>
        public QYG BT(EYG geometry)
        {
            QYG factors = new QYG(geometry);
            factors.JIUT = gear.JIUT;
            factors.FYUT = gear.FYUT;
            Populate(factors, PLG.LYY.MJUT);
            return factors;
        }

        public QYG ZT(JYG geometry)
        {
            QYG factors = new QYG(geometry);
            factors.JIUT = gear.JIUT;
            factors.FYUT = gear.FYUT;
            Populate(factors, PLG.LYY.MJUT);
            return factors;
        }

        /// <summary>
        /// Unlike the other builders, this one does not go through Populate. It sets base
        /// properties, its own flank values, and then the manufactured overrides.
        /// </summary>
        public FWG ST(XWG geometry)
        {
            FWG factors = new FWG(geometry);
            SetBaseProperties(factors);
            factors.SDV = gear.JIUT;
            factors.EIUT = GetGeometrySource();
            // The mean average is read only when gear.CSFT is set; otherwise it is 0.
            // SetCustomized may later replace LLUT with the manufactured gear's own mean.
            double average = gear.CSFT ? ((OverridableBase<double>)gear.LJET.BTXT.MeanAverage).Value : 0;
            factors.VGUT = DataSource;

            // Without a manufactured design, VLUT is derived from MNFT plus twice the average; for
            // example, 100 and 0.1 give 100.2. With a design, the RTQT design is used if present,
            // otherwise the design itself, and IMUT comes from the manufactured mesh.
            if (manufacturedDesign is null)
            {
                double adjusted = gear.MNFT + 2 * average;
                factors.VLUT = CGM.VT(gear, adjusted);
            }
            else
            {
                ZZU source = (manufacturedDesign.RTQT ?? manufacturedDesign).RIV;
                factors.VLUT = CGM.VT(source, source.XNV);
                factors.IMUT = manufacturedMesh.RT(PLG.LYY.MJUT);
            }

            factors.LLUT = average;
            factors.PLUT = new KMM(gear.PLUT);
            factors.OLUT = false;
            SetCustomized(factors);
            return factors;
        }

        /// <summary>
        /// Only three specification types are mapped. Any other PYFT value makes JMV.EG produce the
        /// exception that is thrown.
        /// </summary>
        private CylindricalGearRatingGeometryDataSource DataSource
        {
            get
            {
                GeometrySpecificationType type = gear.PYFT;

                switch (type)
                {
                    case GeometrySpecificationType.BasicRack:
                        return CylindricalGearRatingGeometryDataSource.BasicRack;
                    case GeometrySpecificationType.PinionTypeCutter:
                        return CylindricalGearRatingGeometryDataSource.PinionTypeCutter;
                    case GeometrySpecificationType.ManufacturingConfiguration:
                        return CylindricalGearRatingGeometryDataSource.ManufacturingConfiguration;
                    default:
                        throw JMV.EG<GeometrySpecificationType>(type);
                }
            }
        }

        /// <summary>
        /// The geometry is always fetched with the GearTooth method, whichever rating the caller
        /// builds.
        /// </summary>
        private void PopulateToothFactors(LYG factors)
        {
            SetBaseProperties(factors);
            GSU geometry = gear.DNFT(CylindricalGearRatingMethods.GearTooth);
            factors.XYUT = gear.XYUT;
            factors.ZYUT = gear.ZYUT;
            factors.SYUT = gear.SYUT;
            factors.RGUT = OverridableBase<double>.TGUG((OverridableBase<double>)gear.RGUT);
            factors.BYUT = gear.XSFT(pair.AT);
            factors.TJV = geometry.CT;
            factors.GJV = geometry.HD(pair.AT);
            factors.IMUT = geometry.YG(pair.IT);
            factors.DJV = geometry.FT;
            SetCustomized(factors);
        }

        public LYG DG(XYG geometry)
        {
            LYG factors = new LYG(geometry);
            PopulateToothFactors(factors);
            return factors;
        }

        /// <summary>
        /// The value is gear.BOFT.VTL only when flank.QTGT.HGGT is false, gear.OTL is false and
        /// gear.YOFT is true; otherwise it is 1. SetBaseProperties uses it to scale OKGT.
        /// </summary>
        public double UG
        {
            get
            {
                if (!FT.QTGT.HGGT && !gear.OTL && gear.YOFT)
                    return gear.BOFT.VTL;

                return 1;
            }
        }

        /// <summary>
        /// The share is twice the absolute ratio SMUT / ZDL(mesh gear set) / UVGT. For example,
        /// SMUT 1000, ZDL 50 and UVGT 40 give 2 × 1000 / 50 / 40 = 1.
        /// </summary>
        private double GetLoadShare(SDU meshFlank) => 2 * System.Math.Abs(meshFlank.SMUT((JCU)gear) / gear.ZDL(meshFlank.MFW) / meshFlank.MFW.UVGT);
    }
}
