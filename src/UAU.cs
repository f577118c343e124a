using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Hypoid Gear Set Design.
    /// </summary>
    public sealed class UAU : AGMAGleasonConicalGearSetDesign
    {
        protected UAU(int P, params int[] TT) : base(P, TT)
        {
        }

        public UAU(XmlElement P) : base(P)
        {
        }

        /// <summary>
        /// A new hypoid set: a wheel of 45 teeth and a pinion of 11.
        /// </summary>
        public UAU() : this(45, 11)
        {
        }

        protected UAU(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public IReadOnlyList<OAU> NTGT => Gears.Cast<OAU>().ToList();

        public OAU GAGT => NTGT.First(x => x.NAGT);

        public new OAU DAGT => (OAU)base.DAGT;

        /// <summary>
        /// The wheel and the pinions, each pinion named with its number when there are several.
        /// </summary>
        protected override void DDL(int P, params int[] TT)
        {
            OAU wheel = new OAU(this, false);
            wheel.SYO = P;
            wheel.Name = "Wheel";
            QDW(wheel);

            int i = 1;
            foreach (int teeth in TT)
            {
                OAU pinion = new OAU(this, true);
                pinion.SYO = teeth;
                pinion.Name = TT.Length > 1 ? "Pinion " + i : "Pinion";
                i++;
                QDW(pinion);
            }
        }

        /// <summary>
        /// A further pinion, with the first pinion's number of teeth, meshed with the wheel.
        /// </summary>
        public override RNU GDL()
        {
            KWRT();
            try
            {
                OAU pinion = new OAU(this, true);
                pinion.Name = LJV.CU("Pinion", NTGT, ' ', System.StringComparison.CurrentCulture);
                pinion.SYO = GAGT.SYO;
                QDW(pinion);
                IHL(DAGT, pinion, -1, -1);
                return pinion;
            }
            finally
            {
                RWRT(false);
            }
        }

        public override JCU AHL(XmlElement P) => new OAU(this, P);

        protected override CCU IHL() => new QAU(this);

        protected override void IHL(JCU P, JCU TT, int GT, int DT)
        {
            new QAU((OAU)P, (OAU)TT, GT, DT);
        }

        public override CXG MHL(LDU P) => new RNG(this, (UUU)P);

        public override CXG UHL(XmlElement P) => new RNG(P, this);

        public override HRG ZHL(UXG P) => new KNG(P);

        /// <summary>
        /// Advanced settings apply unless the flanks come from the CAGE calculation.
        /// </summary>
        public override bool RDL => !PXCT;

        public double IPKT => OverridableBase<double>.TGUG(CPKT);

        /// <summary>
        /// Offset angles in the axial plane, of the pinion (TFKT) and of the wheel (HFKT), from
        /// the pitch angles δ1, δ2 and the shaft angle Σ. The pitch cones touch at the mean point,
        /// so their normals there are parallel; that gives the offset angle of each member in its
        /// plane of rotation, cos ε2 = (sin δ1 + sin δ2 cos Σ) / (cos δ2 sin Σ) for the wheel and
        /// cos ε1 = (sin δ2 + sin δ1 cos Σ) / (cos δ1 sin Σ) for the pinion (both 0 without
        /// offset, where δ1 + δ2 = Σ). The pinion's offset angle in the axial plane is the
        /// wheel's in its plane of rotation, and the other way round.
        /// </summary>
        public double TFKT() => OffsetAngleInPlaneOfRotation(DAGT.GQL, GAGT.GQL);

        public double HFKT() => OffsetAngleInPlaneOfRotation(GAGT.GQL, DAGT.GQL);

        private double OffsetAngleInPlaneOfRotation(double pitchAngle, double matePitchAngle)
        {
            double shaftAngle = GAGT.CMUT.DWET;
            double cosine = (System.Math.Sin(matePitchAngle) + System.Math.Sin(pitchAngle) * System.Math.Cos(shaftAngle)) / (System.Math.Cos(pitchAngle) * System.Math.Sin(shaftAngle));
            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, cosine)));
        }

        // The set's spiral angle is its mean spiral angle.
        public override double SpiralAngle { get => KDL; set => KDL = value; }

        public override void CheckCageVersion() => GleasonGearSet.CheckVersion("hypoid set");

        // The hypoid set recommends no depth factors of its own: the given ones stand.
        public override double RecommendedWholeDepthFactor => double.NaN;

        public override double RecommendedWorkingDepthFactor => double.NaN;

        public override double RecommendedWheelAddendumFactor => double.NaN;

        /// <summary>
        /// One drawing of each mesh, named after it and drawn as the set draws its mesh; no
        /// drawing options and no animated drawings.
        /// </summary>
        public override List<string> AvailableDrawings => WheelPairs.Select(mesh => mesh.DrawingName).ToList();

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            return WheelPairs.Any(mesh => mesh.DrawingName == drawingName) ? EOV(selectedDrawingOptions) : new VYM();
        }

        public override List<LYM> OptionsForDrawing(string drawing) => new List<LYM>();

        public override List<string> AvailableContinuousAnimatableDrawings => new List<string>();

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions) => new VYM();

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing) => new List<LYM>();

        // Clearance and mean working depth as the hypoid calculation gives them (entries 95 and
        // 97, the working depth being the whole depth less the clearance, as the Klingelnberg
        // sets lay them out); the outer working depth is the pinion's.
        public override double OQL => RJKT[95];

        public override double DEL => RJKT[97];

        public override double SQL
        {
            get => GAGT.SQL;
            set => throw new System.InvalidOperationException("The outer working depth of a hypoid set follows from its geometry.");
        }

        /// <summary>
        /// The hypoid dimension sheet, entries 1 to 217 that the hypoid gears, their machine
        /// settings and the manufacturing dictionaries index. The program works it out only for the
        /// Klingelnberg hypoid set (KXU.CJKT); for this set only the Gleason CAGE link, an outside
        /// program, fills it, so a set without it says so in its status, and a value that reads it
        /// says so in its place.
        /// </summary>
        public double[] RJKT
        {
            get => dimensionSheet ?? throw new System.InvalidOperationException(NoDimensionSheet.ToString());
            set => dimensionSheet = value;
        }

        private double[] dimensionSheet;

        private static readonly TranslatableString0Parameters NoDimensionSheet = (TranslatableString0Parameters)"The hypoid dimension sheet is worked out only by the Gleason CAGE link, an outside program: the set's geometry cannot be calculated.";

        [FVV]
        [SFL("Design Status")]
        public HAL XTKT => Status;

        protected override void updateValidityMessage(DesignValidityStatus status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            if (dimensionSheet == null)
            {
                PXL.ET(status, NoDimensionSheet);
                return;
            }
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }
        public double[] SOKT { get; set; }
        public double[] HVKT { get; set; }
        public List<UZP> IOKT { get; set; }
        public List<UZP> LOKT { get; set; }
        public List<UZP> POKT { get; set; }
        public List<UZP> VOKT { get; set; }
        public TBM BOKT { get; set; }
        public TBM ZOKT { get; set; }
        public double COKT { get; set; }
        public double FOKT { get; set; }
        public Overridable<double> CPKT { get; set; }
        public Overridable<double> WCKT { get; set; }
        public double KPKT { get; set; }
        public double QPKT { get; set; }
        public bool RPKT { get; set; }
        public override AGMAGleasonConicalGearGeometryMethods GDFT { get => base.GDFT; set => base.GDFT = value; }
        public double RFKT { get; set; }
        public double WDET { get; set; }
        public double LBZ { get; set; }
        public double OYGT { get; set; }
        public double AAKT { get; set; }
        public double BAKT { get; set; }
        public double DFKT { get; set; }
        public double DIKT { get; set; }
        public double MIKT { get; set; }
        public double UIKT { get; set; }
        public double DNKT { get; set; }
        public double GIKT { get; set; }
        public double HIKT { get; set; }
        public double HNKT { get; set; }
        public double IAKT { get; set; }
        public double IGDT { get; set; }
        public double JNKT { get; set; }
        public double KYGT { get; set; }
        public double LAKT { get; set; }
        public double MNKT { get; set; }
        public double NAKT { get; set; }
        public double PAKT { get; set; }
        public double QRKT { get; set; }
        public double YPKT { get; set; }
        public double SAKT { get; set; }
        public double SCKT { get; set; }
        public double ZCKT { get; set; }
        public double TIKT { get; set; }
        public double UFKT { get; set; }
        public double UNKT { get; set; }
        public double VFKT { get; set; }
        public double WAKT { get; set; }
        public double XAKT { get; set; }
        public double YAKT { get; set; }
        public double ZAKT { get; set; }
    }
}
