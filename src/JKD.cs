using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The manufacturing configuration of one cylindrical gear: its roughing and finishing methods,
    // the cutters, the blank and the cutter simulations built from them.
    [Description("Cylindrical Gear Manufacturing Config")]
    public sealed class JKD : TKG
    {
        [BJV("RoughingMethod")]
        private CylindricalMftRoughingMethods roughingMethod;
        [BJV("FinishingMethod")]
        private CylindricalMftFinishingMethods finishingMethod = CylindricalMftFinishingMethods.None;
        [BJV("RoughCutter")]
        private string roughCutterName;
        [BJV("FinishCutter")]
        private string finishCutterName;
        [BJV("MinimumFinishCutterGearRootClearanceFactor")]
        private double minimumFinishClearanceFactor = 0.25;

        private IYD roughCutter;
        private IYD finishCutter;
        private readonly MQD blank;
        private readonly SBD roughControls = new SBD();
        private readonly SBD finishControls = new SBD();
        private double iqet;
        private ShavingDynamicsConfiguration shavingDynamics;
        [BJV("NumberOfPointsForReportingMainProfileFinishStock")]
        private Overridable<int> finishStockPoints = new Overridable<int> { Overridden = false };

        public JKD(DZU P, KKD TT) : base(P, TT)
        {
            blank = new MQD(this);
        }

        public JKD(XmlElement P, DZU TT, KKD GT) : base(TT, GT)
        {
            WHV(P);
            blank = new MQD(this, HRV.LT(P, "Blank", out XmlElement blankElement) ? blankElement : null);
            roughCutter = FindCutter(true, roughCutterName);
            finishCutter = FindCutter(false, finishCutterName);
        }

        protected override void YGO(XmlElement P)
        {
            roughCutterName = roughCutter?.Name;
            finishCutterName = finishCutter?.Name;
            AUL.ET(P, this, false, null);
            blank.ZHV(P, "Blank");
        }

        public DZU BNL => (DZU)MFW;

        // The conventional and plunge shaving dynamics of the gear, made when first asked for.
        public ShavingDynamicsConfiguration IAV => shavingDynamics ?? (shavingDynamics = new ShavingDynamicsConfiguration(this));

        public ShavingDynamicsConfiguration AdditionalData => IAV;

        public DBD ShaverDatabase => DBD.Instance;

        public CylindricalMftFinishingMethods FinishingMethod => LYHT;

        public GBD Shaver => PJET;

        // The number of points on the main profile at which the finish stock is reported; 12 unless overridden.
        public Overridable<int> WQET
        {
            get
            {
                finishStockPoints.SetCalculatedValue(12, "Default");
                return finishStockPoints;
            }
            set
            {
                finishStockPoints = value;
                LTV();
            }
        }

        public new KKD QTGT => (KKD)base.QTGT;

        public string FullName => Name + " in Cylindrical Gear Manufacturing Configuration '" + QTGT.Name + "'";

        // The finishing methods that have no cutter simulation.
        public static IEnumerable<CylindricalMftFinishingMethods> ZEET
        {
            get { yield return CylindricalMftFinishingMethods.None; }
        }

        [SFL("Roughing Method")]
        public CylindricalMftRoughingMethods PEET
        {
            get => roughingMethod;
            set
            {
                if (roughingMethod == value)
                    return;
                roughingMethod = value;
                LTV();
            }
        }

        [SFL("Finishing Method")]
        public CylindricalMftFinishingMethods LYHT
        {
            get => finishingMethod;
            set
            {
                if (finishingMethod == value)
                    return;
                finishingMethod = value;
                LTV();
            }
        }

        public bool VJET => LYHT != CylindricalMftFinishingMethods.None;

        public bool YEET => !ZEET.Contains(LYHT) && ZJET != null;

        public bool FKET => LYHT == CylindricalMftFinishingMethods.WormGrinding || LYHT == CylindricalMftFinishingMethods.FormWheelGrinding;

        // The rough cutter; a cutter of another kind than the roughing method needs gives way to the method's default.
        public IYD DJET
        {
            get => Fits(roughCutter, true) ? roughCutter : DefaultCutter(true);
            set
            {
                if (ReferenceEquals(roughCutter, value))
                    return;
                roughCutter = value;
                LTV();
            }
        }

        // The finish cutter, none when the gear is not finished.
        public IYD QJET
        {
            get
            {
                if (!VJET)
                    return null;
                return Fits(finishCutter, false) ? finishCutter : DefaultCutter(false);
            }
            set
            {
                if (ReferenceEquals(finishCutter, value))
                    return;
                finishCutter = value;
                LTV();
            }
        }

        public YYD MJET { get => DJET as YYD ?? WRD.Instance.AFV; set => DJET = value; }
        public VYD EJET { get => DJET as VYD ?? QKD.Instance.AFV; set => DJET = value; }
        public YYD KJET { get => QJET as YYD ?? WRD.Instance.AFV; set => QJET = value; }
        public VYD CJET { get => QJET as VYD ?? QKD.Instance.AFV; set => QJET = value; }
        public GBD PJET { get => QJET as GBD ?? DBD.Instance.AFV; set => QJET = value; }
        public JBD XJET { get => QJET as JBD ?? QBD.Instance.AFV; set => QJET = value; }
        public SYD AJET { get => QJET as SYD ?? BYD.Instance.AFV; set => QJET = value; }

        // The shaper that gives the gear its final form.
        public YYD MRET() => LYHT == CylindricalMftFinishingMethods.Shaping ? KJET : MJET;

        [ExpandableProperty("Blank")]
        public MQD JRET => blank;

        public SBD CRET => roughControls;
        public SBD FRET => finishControls;

        [SFL("Minimum Finish Cutter Gear Root Clearance Factor")]
        public double ERET
        {
            get => minimumFinishClearanceFactor * BNL.UBO;
            set => minimumFinishClearanceFactor = value / BNL.UBO;
        }

        public double IQET
        {
            get => iqet;
            set
            {
                iqet = value;
                LTV();
            }
        }

        // The finished gear specification, whose tooth thickness the finish tool leaves on the gear.
        public FZD TRET => finishedGear;

        // The process simulation of the finishing, for shaping and form wheel grinding.
        public TCD SJET => Cache.LT("FinishProcessSimulation", () =>
            LYHT == CylindricalMftFinishingMethods.Shaping ? new HCD(this)
            : LYHT == CylindricalMftFinishingMethods.FormWheelGrinding ? (TCD)new LKD(this) : null);

        // The finish stock of the gear.
        public PZU LJET => BNL.LJET;

        // The gear as the rough cutter has to cut it: the design with the finish stock left on.
        public FZD YQET => Cache.LT("RoughGearSpecification", () => FZD.EGO<DZU>(BNL, BNL.HRET));

        private FZD finishedGear => Cache.LT("FinishedGearSpecification", () => FZD.EGO<DZU>(BNL, BNL.JSFT));

        public NSD WJET => Cache.LT("RoughCutterSimulation", () =>
            PEET == CylindricalMftRoughingMethods.Hobbing
                ? WZD.EGO<FSD>(BNL, DJET, this, YQET)
                : (NSD)WZD.EGO<XSD>(BNL, DJET, this, YQET));

        public NSD ZJET => Cache.LT("FinishCutterSimulation", CreateFinishSimulation);

        private NSD CreateFinishSimulation()
        {
            switch (LYHT)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return PZD.EGO<FSD>(BNL, QJET, this, finishedGear);
                case CylindricalMftFinishingMethods.WormGrinding:
                    return PZD.EGO<RZD>(BNL, QJET, this, finishedGear);
                case CylindricalMftFinishingMethods.Shaping:
                    return PZD.EGO<XSD>(BNL, QJET, this, finishedGear);
                case CylindricalMftFinishingMethods.Shaving:
                case CylindricalMftFinishingMethods.PlungeShaving:
                    return PZD.EGO<ASD>(BNL, QJET, this, finishedGear);
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return PZD.EGO<GSD>(BNL, QJET, this, finishedGear);
                default:
                    return null;
            }
        }

        // The finish simulation when there is one without errors, else the rough one.
        public NSD BJET => ZJET != null && !ZJET.Status.EHGT && !WJET.Status.EHGT ? ZJET : WJET;

        // The simulation the reports are made from.
        public NSD PQET => BJET;

        public GZD NQET => BJET.QKQT;

        public RSD OQET => BJET.UKQT;

        public WXD DRET => Cache.LT("WormGrindingProcessSimulation", () => new WXD(this));

        public ZPD ZRET => Cache.LT("HobbingProcessSimulation", () => new ZPD(this));

        public JQM IKL => (JQM)QTGT.MFW.IKL.PCW(BNL, -1);

        // The manufacturing configurations of the meshes of the gear.
        public IEnumerable<RKD> VQET => QTGT.JTGT.OfType<RKD>().Where(mesh => ReferenceEquals(mesh.ITGT, this) || ReferenceEquals(mesh.PTGT, this));

        // The paths of the tips of the mating gears through this gear's tooth space, by mating
        // configuration name, at the reference centre distance.
        public Dictionary<string, List<UZP>> AQET => Cache.LT("MatingGearTipPaths", () =>
        {
            var paths = new Dictionary<string, List<UZP>>();
            foreach (RKD mesh in VQET)
            {
                JKD mate = mesh.OTGT(this);
                // A mate whose cutter simulation has errors (its default cutter, say) has no tip to follow.
                if (!mate.BJET.Status.EHGT)
                    paths[mate.Name] = TipPath(mate, 100);
            }
            return paths;
        });

        private List<UZP> TipPath(JKD mate, int count)
        {
            double ownTip = OuterRadius(this), mateTip = OuterRadius(mate);
            double z1 = BNL.SYO, z2 = mate.BNL.SYO;
            double centreDistance = (CGM.RT(BNL) + CGM.RT(mate.BNL)) / 2.0;
            double span = 3.0 * Math.PI / Math.Abs(z1);
            var path = new List<UZP>();
            for (int i = 0; i <= count; i++)
            {
                double own = -span + 2.0 * span * i / count;
                double other = Math.PI - own * z1 / z2;
                double x = centreDistance + mateTip * Math.Cos(other), y = mateTip * Math.Sin(other);
                double c = Math.Cos(-own), s = Math.Sin(-own);
                var point = new UZP(c * x - s * y, s * x + c * y);
                if (Math.Sqrt(point.QOA * point.QOA + point.ROA * point.ROA) <= ownTip)
                    path.Add(point);
            }
            return path;
        }

        private static double OuterRadius(JKD gear) =>
            gear.BJET.UKQT.BEQT.HU(100).Max(p => Math.Sqrt(p.QOA * p.QOA + p.ROA * p.ROA));

        public string LQET(bool P)
        {
            IYD cutter = P ? DJET : QJET;
            return (P ? "Rough " : "Finish ") + (cutter == null ? "cutter" : cutter.JNV.ToString()) + " for " + BNL.Name;
        }

        // The gear a rough or finish cutter is designed for.
        public FZD EQET(bool P, RWD TT) => P ? YQET : finishedGear;

        // Whether a cutter can be designed for the gear: its module, pressure angle and helix angle
        // must be defined and the root clearance of the requirements must not be negative.
        public bool CQET(bool P, FZD TT, EZD GT)
        {
            if (double.IsNaN(TT.UBO) || double.IsNaN(TT.JBO) || double.IsNaN(TT.MBO))
                return false;
            return GT.XDQT >= 0 && GT.FDQT >= 0;
        }

        // Creates a new cutter for the gear, named P2 or after the method, and uses it.
        public bool JQET(bool P, string TT = null)
        {
            if (BNL.Status.EHGT)
                return false;
            IYD cutter = NewCutter(P);
            if (cutter == null)
                return false;
            RWD settings = KUL.DT<RWD>(LDM.LYY.BLXT);
            // The limits: the edge radius of the design's rough cutter (an internal gear's: its
            // pinion's rough cutter), and the stock a rough cutter leaves as protuberance, the
            // design's allowance and the mean finish stock; a finish cutter leaves none.
            double edgeRadius = BNL.PG() ? VQET.Select(mesh => mesh.OTGT(this).DJET.KPV).First() : BNL.WKL.PPFT.KPV;
            double stock = P ? BNL.WKL.JCL + (VJET ? LJET.WTXT.MeanAverage : 0.0) : 0.0;
            cutter.ENV(BNL, settings.OKJT(P), new XWD(edgeRadius, stock), P ? CRET : FRET);
            cutter.Name = TT ?? LQET(P);
            if (P)
                DJET = cutter;
            else
                QJET = cutter;
            return true;
        }

        public override IEnumerable<WGW> QTV()
        {
            if (DJET != null)
                yield return DJET;
            if (QJET != null)
                yield return QJET;
        }

        public override void CTV()
        {
            ClearCache();
            base.CTV();
        }

        private bool Fits(IYD cutter, bool rough)
        {
            if (cutter == null)
                return false;
            if (rough)
                return PEET == CylindricalMftRoughingMethods.Hobbing ? cutter is VYD : cutter is YYD;
            switch (LYHT)
            {
                case CylindricalMftFinishingMethods.Hobbing: return cutter is VYD;
                case CylindricalMftFinishingMethods.Shaping: return cutter is YYD;
                case CylindricalMftFinishingMethods.Shaving: return cutter is GBD && !(cutter is CYD);
                case CylindricalMftFinishingMethods.PlungeShaving: return cutter is CYD;
                case CylindricalMftFinishingMethods.FormWheelGrinding: return cutter is SYD;
                case CylindricalMftFinishingMethods.WormGrinding: return cutter is JBD;
                default: return false;
            }
        }

        private IYD DefaultCutter(bool rough) => FindCutter(rough, null);

        // The cutter of that name in the database of the method, else the database's default.
        private IYD FindCutter(bool rough, string name)
        {
            if (rough)
                return PEET == CylindricalMftRoughingMethods.Hobbing ? Find(QKD.Instance, name) : (IYD)Find(WRD.Instance, name);
            switch (LYHT)
            {
                case CylindricalMftFinishingMethods.Hobbing: return Find(QKD.Instance, name);
                case CylindricalMftFinishingMethods.Shaping: return Find(WRD.Instance, name);
                case CylindricalMftFinishingMethods.Shaving: return Find(DBD.Instance, name);
                case CylindricalMftFinishingMethods.PlungeShaving: return Find(FYD.Instance, name);
                case CylindricalMftFinishingMethods.FormWheelGrinding: return Find(BYD.Instance, name);
                case CylindricalMftFinishingMethods.WormGrinding: return Find(QBD.Instance, name);
                default: return null;
            }
        }

        private static T Find<T>(ZRD<T> database, string name) where T : IYD, new() =>
            (name == null ? null : database.FCV(name)) ?? database.AFV;

        private IYD NewCutter(bool rough)
        {
            if (rough)
                return PEET == CylindricalMftRoughingMethods.Hobbing ? new VYD() : (IYD)new YYD();
            switch (LYHT)
            {
                case CylindricalMftFinishingMethods.Hobbing: return new VYD();
                case CylindricalMftFinishingMethods.Shaping: return new YYD();
                case CylindricalMftFinishingMethods.Shaving: return new GBD();
                case CylindricalMftFinishingMethods.PlungeShaving: return new CYD();
                case CylindricalMftFinishingMethods.FormWheelGrinding: return new SYD();
                case CylindricalMftFinishingMethods.WormGrinding: return new JBD();
                default: return null;
            }
        }

        // The finishing settings of a configuration, kept to be put back after a change of the gear.
        public sealed class HKD : QUL
        {
            [BJV("FinishingMethod")]
            private readonly CylindricalMftFinishingMethods finishingMethod;
            [BJV("FinishCutter")]
            private readonly string finishCutterName;

            public HKD() { }

            public HKD(JKD P, EnumWithSelectedValue<CylindricalMftFinishingMethods> TT)
            {
                finishingMethod = TT.SelectedItem;
                finishCutterName = P.finishCutter?.Name;
            }

            public CylindricalMftFinishingMethods LYHT => finishingMethod;

            // Applies the change P2 through GT, then puts the finishing method and cutter back on P.
            public void IAAT(JKD P, object TT, Action<object> GT)
            {
                GT(TT);
                P.LYHT = finishingMethod;
                P.QJET = P.FindCutter(false, finishCutterName);
            }
        }
    }
}
