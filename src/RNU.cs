using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Gear Design: a gear of a conical set, the set's pinion or one of its wheels.
    /// </summary>
    public abstract class RNU : JCU
    {
        protected RNU(DCU P, bool TT) : base(P)
        {
            NAGT = TT;
        }

        protected RNU(DCU P, XmlElement TT) : base(P, TT)
        {
            // The material a conical gear writes by name (WXU.NTL), found in its kind's database, else in the bevel
            // database it belongs to (ISO or AGMA/Gleason): a file written under another bevel rating setting.
            string material = HRV.ReadAttribute<string>(TT, "BevelGearMaterial");
            if (material != null)
                SDV = EEL[new YGW(material)] ?? ((RSG)UHD.Instance)[new YGW(material)] ?? ((RSG)FZG.Instance)[new YGW(material)];
        }

        public new LNU QTGT => (LNU)base.QTGT;

        /// <summary>
        /// The mesh of this gear.
        /// </summary>
        public WIU CMUT => (WIU)JTGT.FirstOrDefault();

        /// <summary>
        /// The gear this gear meshes with.
        /// </summary>
        public RNU EPGT => (RNU)CMUT.OTGT(this);

        /// <summary>
        /// The meshed gear design of this gear in its mesh.
        /// </summary>
        public BNU CQCT => CMUT.ITGT == this ? CMUT.EIGT : CMUT.QIGT;

        public bool IsPinion => NAGT;

        /// <summary>
        /// The concave flank of the pinion and the convex flank of a wheel are their drive flanks.
        /// </summary>
        public ConicalFlanks MRCT(ActiveConicalFlank P) => (P == ActiveConicalFlank.Drive) == NAGT ? ConicalFlanks.Concave : ConicalFlanks.Convex;

        public ConicalFlanks YQCT(ActiveConicalFlank P) => MRCT(P);

        /// <summary>
        /// The conical flank of a gear flank: flank A is the drive flank, flank B the coast flank (as URCT maps them back).
        /// </summary>
        public ConicalFlanks MRCT(GearFlanks P) => MRCT(P == GearFlanks.FlankA ? ActiveConicalFlank.Drive : ActiveConicalFlank.Coast);

        /// <summary>
        /// The flanks a tooth section is drawn with: the first (drive) as it is, the second
        /// (coast) mirrored onto the other side of the tooth.
        /// </summary>
        public ActiveConicalFlank GRCT => ActiveConicalFlank.Drive;

        public ActiveConicalFlank TRCT => ActiveConicalFlank.Coast;

        public ActiveConicalFlank DRCT(ConicalFlanks P) => (P == ConicalFlanks.Concave) == NAGT ? ActiveConicalFlank.Drive : ActiveConicalFlank.Coast;

        /// <summary>
        /// Takes the imported data of this gear; each kind of gear reads what it has.
        /// </summary>
        internal virtual void ALO(XElement element)
        {
        }

        /// <summary>
        /// 1 for a left hand gear, -1 for a right hand one.
        /// </summary>
        public int YNJT => YSRT == Hand.Left ? 1 : -1;

        public abstract double AJL(RNU P);
        public abstract double BEL { get; }
        public abstract double CEL { get; }
        public abstract double DJL { get; }
        public abstract double EJL { get; }
        public abstract double FEL { get; }
        public abstract double KEL { get; }
        public abstract double MJL { get; }
        public abstract double NEL { get; }
        public abstract double OEL { get; }
        public abstract double UJL { get; }
        public abstract double WEL { get; }
        public abstract double YEL { get; }
        public abstract UZP XJL { get; }
        public abstract double KDL { get; }

        /// <summary>
        /// Outer pitch diameter.
        /// </summary>
        public abstract double JEL { get; }

        /// <summary>
        /// Outer tip diameter.
        /// </summary>
        public abstract double XEL { get; }

        public abstract double VEL { get; }

        /// <summary>
        /// Pitch angle.
        /// </summary>
        protected abstract double REL();

        /// <summary>
        /// Face angle as the pitch angle plus the addendum angle.
        /// </summary>
        protected abstract double SEL { get; }

        /// <summary>
        /// Root angle.
        /// </summary>
        public abstract double RJL();

        protected abstract double LEL { get; }

        /// <summary>
        /// Mean dedendum.
        /// </summary>
        protected abstract double ZEL { get; }

        /// <summary>
        /// Topland height: outer depth less the depth lost across the face.
        /// </summary>
        protected abstract double HJL { get; }

        /// <summary>
        /// Outer whole depth.
        /// </summary>
        public abstract double TJL { get; }

        /// <summary>
        /// Distance from the crossing point to the apex of the face cone.
        /// </summary>
        protected abstract double JJL { get; }

        /// <summary>
        /// Distance from the crossing point to the apex of the root cone.
        /// </summary>
        protected abstract double QJL { get; }

        /// <summary>
        /// Outer tip point, front tip point and outer root point of the axial section (axial distance
        /// from the crossing point, radius).
        /// </summary>
        public abstract UZP KJL { get; }

        public abstract UZP CJL { get; }

        public abstract UZP FJL { get; }

        /// <summary>
        /// Inner tip diameter: the outer tip diameter less the face width taken along the face cone.
        /// </summary>
        public virtual double AEL => XEL - 2.0 * JRV * Math.Sin(GQL + WEL) / Math.Cos(WEL);

        /// <summary>
        /// Outer root diameter.
        /// </summary>
        public virtual double IEL => JEL - 2.0 * HUL * Math.Cos(GQL);

        /// <summary>
        /// Inner root diameter: the outer root diameter less the face width taken along the root cone.
        /// </summary>
        public virtual double PEL => IEL - 2.0 * JRV * Math.Sin(GQL - YEL) / Math.Cos(YEL);

        /// <summary>
        /// Axial distance of the mean point for zero machine settings.
        /// </summary>
        public virtual double ZJL() => MJL;

        /// <summary>
        /// Whole depth at the mean point.
        /// </summary>
        public virtual double AQL => BEL + ZEL;

        /// <summary>
        /// Mean dedendum for the cutter's point width.
        /// </summary>
        protected virtual double UQL => ZEL;

        /// <summary>
        /// Cutter edge radius on a flank: that of the blade cutting the concave or the convex flank
        /// (drive is concave when NAGT holds, as in DRCT); a sharp edge without a cutter.
        /// </summary>
        public virtual double OUL(ActiveConicalFlank P) => MQL == null ? 0.0 : (P == ActiveConicalFlank.Drive) == NAGT ? MQL.EKL : MQL.JKL;

        public virtual double OUL(ConicalFlanks P) => OUL(DRCT(P));

        public virtual ConicalManufactureMethods QQL { get; set; } = ConicalManufactureMethods.GeneratingTilt;

        public virtual ConicalMachineSettingCalculationMethods RQL { get; set; } = ConicalMachineSettingCalculationMethods.Gleason;

        // Whether the cutter is tilted by default: so for the tilt manufacture methods, not for the
        // modified roll ones.
        public virtual bool ORCT => QQL == ConicalManufactureMethods.FormateTilt || QQL == ConicalManufactureMethods.GeneratingTilt || QQL == ConicalManufactureMethods.GeneratingTiltWithOffset;

        /// <summary>
        /// The manufacture methods that this gear can be cut by.
        /// </summary>
        public virtual List<ConicalManufactureMethods> JQL(bool includeModifiedRoll)
        {
            return Enum.GetValues(typeof(ConicalManufactureMethods)).Cast<ConicalManufactureMethods>()
                .Where(m => includeModifiedRoll || (m != ConicalManufactureMethods.FormateModifiedRoll && m != ConicalManufactureMethods.GeneratingModifiedRoll))
                .ToList();
        }

        /// <summary>
        /// The machine setting calculation methods for a manufacture method; only generated gears
        /// have their settings worked out by this program.
        /// </summary>
        public virtual List<ConicalMachineSettingCalculationMethods> KQL(ConicalManufactureMethods P, bool TT)
        {
            var methods = new List<ConicalMachineSettingCalculationMethods> { ConicalMachineSettingCalculationMethods.Gleason };
            if (P == ConicalManufactureMethods.GeneratingTilt || P == ConicalManufactureMethods.GeneratingTiltWithOffset)
            {
                methods.Add(ConicalMachineSettingCalculationMethods.CALLEMEX);
            }
            if (TT)
            {
                methods.Add(ConicalMachineSettingCalculationMethods.Specified);
            }
            return methods;
        }

        // The material database the gear's materials come from.
        public virtual RSG EEL => UHD.Instance;

        /// <summary>
        /// Outer pitch diameter, as the rating reads it.
        /// </summary>
        public virtual double IQL => JEL;

        /// <summary>
        /// Normal pressure angle of a flank.
        /// </summary>
        public double ZQCT(ActiveConicalFlank P) => P == ActiveConicalFlank.Drive ? OEL : VEL;

        /// <summary>
        /// The manufacture methods of this gear with the one it is cut by.
        /// </summary>
        public EnumWithSelectedValue<ConicalManufactureMethods> NTET => new EnumWithSelectedValue<ConicalManufactureMethods>(QQL, JQL(true));

        // The machine setting calculation method, among those its manufacture method offers.
        [SFL("Machine Setting Calculation Method")]
        public EnumWithSelectedValue<ConicalMachineSettingCalculationMethods> LTET
        {
            get => new EnumWithSelectedValue<ConicalMachineSettingCalculationMethods>(RQL, KQL(QQL, true));
            set => RQL = value.SelectedItem;
        }

        /// <summary>
        /// The sign that turns a flank's normal (EM) out of the tooth, as the conventions report has the normals and a
        /// positive ease off (material removed) and finish stock (material left) take it. The normals a cutter generates
        /// turn with the hand (its blade tangent's sign, Cutter.BladeTangentInCutterSys; KDD.WVMT moves a pinion point out
        /// of its tooth along -hand x flank times it): a right hand gear's concave normals point out of the tooth and its
        /// convex ones in, a left hand gear's the other way.
        /// </summary>
        public int NQCT(ConicalFlanks P) => (P == ConicalFlanks.Concave) == (YSRT == Hand.Right) ? 1 : -1;

        public int NQCT(ActiveConicalFlank P) => NQCT(MRCT(P));

        public int NQCT(GearFlanks P) => NQCT(MRCT(P));

        /// <summary>
        /// The rotation about the gear axis (JZP.CT) that takes a flank to the tooth space it bounds
        /// with the other flank of the next tooth: the concave flank moves by one angular pitch (YYRT)
        /// onto the next tooth's, across the space from this tooth's convex flank (+YYRT for a left
        /// hand, -YYRT for the right hand, its mirror image); the convex flank stays.
        /// </summary>
        public double LRCT(ActiveConicalFlank P) => MRCT(P) == ConicalFlanks.Concave ? (YSRT == Hand.Right ? -YYRT : YYRT) : 0.0;

        /// <summary>
        /// The gear flank that a conical flank is reported as: the drive flank is flank A.
        /// </summary>
        public GearFlanks URCT(ConicalFlanks P) => DRCT(P) == ActiveConicalFlank.Drive ? GearFlanks.FlankA : GearFlanks.FlankB;

        /// <summary>
        /// A point about this gear's axis (x along the axis from the crossing point) in the flank
        /// chart (H, V): its axial section (axial position, radius) taken to the chart by QCCT.
        /// </summary>
        public UZP RCCT(ref QZP P) => QCCT(new UZP(P.QOA, Math.Sqrt(P.ROA * P.ROA + P.IOA * P.IOA)));

        public UZP RCCT(QZP P) => RCCT(ref P);

        /// <summary>
        /// The inner (toe) and the outer (heel) end of the root line, moved by P perpendicular to
        /// the root cone towards the tip, as points of the axial section (x along the axis, y the
        /// radius).
        /// </summary>
        public QZP CCCT(double P) => RootPoint(XJL, P);

        public QZP FCCT(double P) => RootPoint(FJL, P);

        private QZP RootPoint(UZP rootEnd, double offset)
        {
            double rootAngle = RJL();
            return new QZP(rootEnd.QOA - offset * Math.Sin(rootAngle), rootEnd.ROA + offset * Math.Cos(rootAngle), 0.0);
        }

        /// <summary>
        /// A point of the flank chart (H, V) in the axial section (axial position from the crossing
        /// point, radius): H, the distance along the pitch cone from the mean point (towards the
        /// heel), goes to the distance from the pitch apex (TCCT), and MCCT takes that and V, the
        /// height above the pitch cone, to the axial section.
        /// </summary>
        public UZP UCCT(UZP P) => MCCT(new UZP(TCCT(P.QOA), P.ROA));

        /// <summary>
        /// Mean cone distance: the outer cone distance less half the face width along the pitch cone.
        /// </summary>
        private double MeanConeDistance => JEL / (2.0 * Math.Sin(GQL)) - 0.5 * JRV;

        /// <summary>
        /// The distance from the pitch apex along the pitch cone of a chart position H (measured
        /// from the mean point).
        /// </summary>
        public double TCCT(double P) => P + MeanConeDistance;

        /// <summary>
        /// A point given by its distance from the pitch apex along the pitch cone and its height
        /// above the pitch cone, in the axial section (axial position from the crossing point, radius).
        /// </summary>
        public UZP MCCT(UZP P) => PitchConePoint(P.QOA, P.ROA);

        /// <summary>
        /// A point of the axial section as its distance from the pitch apex along the pitch cone
        /// and its height above the pitch cone (the inverse of MCCT).
        /// </summary>
        public UZP ECCT(UZP P)
        {
            double fromApex = P.QOA + EJL;
            return new UZP(fromApex * Math.Cos(GQL) + P.ROA * Math.Sin(GQL), -fromApex * Math.Sin(GQL) + P.ROA * Math.Cos(GQL));
        }

        /// <summary>
        /// A point of the axial section in the flank chart (H, V): H along the pitch cone from the
        /// mean point, V the height above the pitch cone.
        /// </summary>
        public UZP QCCT(UZP P)
        {
            UZP cone = ECCT(P);
            return new UZP(cone.QOA - MeanConeDistance, cone.ROA);
        }

        /// <summary>
        /// The mean point of the pitch cone in the axial section: the origin of the flank chart.
        /// </summary>
        public UZP XCCT => MCCT(new UZP(MeanConeDistance, 0.0));

        /// <summary>
        /// The placement of the gear's blank geometry (VFV) in a drawing frame: a quarter turn
        /// back about y, then the shift by MJL (mean point to crossing point) along the axis, as
        /// the machine settings drawings do before they draw the blank.
        /// </summary>
        public BBP XQCT => BBP.SOIT(BBP.HEUG(-0.5 * Math.PI), BBP.DEUG(new QZP(0.0, 0.0, -MJL)));

        public UZP ZZO(ref QZP P) => RCCT(ref P);

        public UZP ZZO(QZP P) => ZZO(ref P);

        /// <summary>
        /// The point of the axial section at a distance along the pitch cone from the apex and a
        /// height above the pitch cone.
        /// </summary>
        private UZP PitchConePoint(double coneDistance, double height)
        {
            return new UZP(coneDistance * Math.Cos(GQL) - height * Math.Sin(GQL) - EJL, coneDistance * Math.Sin(GQL) + height * Math.Cos(GQL));
        }

        /// <summary>
        /// The corner of the measurement area inside the border in the flank chart (H, V): at the
        /// heel or toe, at the tip or the root end of the working depth. Face width is taken along the pitch cone; the addendum
        /// tapers with the addendum angle and the mate's addendum with its own.
        /// </summary>
        private UZP MeasurementCorner(TDD border, bool heel, bool tip)
        {
            double outerConeDistance = JEL / (2.0 * Math.Sin(GQL));
            double coneDistance = heel
                ? outerConeDistance - border.PercentOfFaceWidthAtHeel * JRV
                : outerConeDistance - JRV + border.PercentOfFaceWidthAtToe * JRV;
            double taper = outerConeDistance - coneDistance;
            double addendum = SDL - taper * Math.Tan(WEL);
            RNU mate = CMUT != null ? EPGT : null;
            double mateAddendum = mate != null ? mate.SDL - taper * Math.Tan(mate.WEL) : HUL - taper * Math.Tan(YEL);
            double workingDepth = addendum + mateAddendum;
            double height = tip
                ? addendum - border.PercentOfWorkingDepthAtTip * workingDepth
                : addendum - workingDepth + border.PercentOfWorkingDepthAtRoot * workingDepth;
            return new UZP(coneDistance - MeanConeDistance, height);
        }

        /// <summary>
        /// Heel and toe corners of the measurement area at the root and at the tip.
        /// </summary>
        /// <summary>
        /// The border of the flank left out of flank measurements and flank grids of the gear, by
        /// default as a manufacturing config has it. A new border recalculates the set.
        /// </summary>
        [BJV("FlankMeasurementBorder")]
        private TDD flankMeasurementBorder = new TDD
        {
            PercentOfFaceWidthAtToe = 0.1,
            PercentOfFaceWidthAtHeel = 0.1,
            PercentOfWorkingDepthAtTip = 0.05,
            PercentOfWorkingDepthAtRoot = 0.05
        };

        [ExpandableProperty("Flank Measurement Border")]
        public TDD DAMT
        {
            get => flankMeasurementBorder;
            set
            {
                flankMeasurementBorder = value;
                QTGT?.AWRT();
            }
        }

        public UZP CKCT(TDD P) => MeasurementCorner(P, true, false);

        public UZP FKCT(TDD P) => MeasurementCorner(P, true, true);

        public UZP KKCT(TDD P) => MeasurementCorner(P, false, false);

        public UZP XKCT(TDD P) => MeasurementCorner(P, false, true);

        /// <summary>
        /// The corners of the measurement area in turn round it (toe root, heel root, heel tip, toe
        /// tip), or null when the border leaves no area.
        /// </summary>
        public List<UZP> OKCT(TDD P)
        {
            if (P.PercentOfFaceWidthAtHeel + P.PercentOfFaceWidthAtToe >= 1.0 || P.PercentOfWorkingDepthAtTip + P.PercentOfWorkingDepthAtRoot >= 1.0)
            {
                return null;
            }
            return new List<UZP> { KKCT(P), CKCT(P), FKCT(P), XKCT(P) };
        }

        /// <summary>
        /// Conical gears are not graded by the accuracy standards of cylindrical gears.
        /// </summary>
        public override FEG STL => null;

        public override string CGV(GearFlanks P)
        {
            if (P == GearFlanks.FlankA)
            {
                return MRCT(ActiveConicalFlank.Drive).ToString();
            }
            if (P == GearFlanks.FlankB)
            {
                return MRCT(ActiveConicalFlank.Coast).ToString();
            }
            return "Worst";
        }

        /// <summary>
        /// The inner end of the pitch line of tooth P, about the gear axis (x along the axis from the
        /// crossing point).
        /// </summary>
        public override QZP HGL(int P)
        {
            double innerConeDistance = JEL / (2.0 * Math.Sin(GQL)) - JRV;
            double radius = innerConeDistance * Math.Sin(GQL);
            double angle = 2.0 * Math.PI * P / SYO;
            return new QZP(innerConeDistance * Math.Cos(GQL) - EJL, radius * Math.Cos(angle), radius * Math.Sin(angle));
        }

        /// <summary>
        /// Base diameter of the outer pitch circle at the pressure angle.
        /// </summary>
        public override double UGL => JEL * Math.Cos(JGL);

        public override double MGL => XEL;

        /// <summary>
        /// Outer transverse module.
        /// </summary>
        protected override double EGL => JEL / SYO;

        protected override double JGL => QTGT is AGMAGleasonConicalGearSetDesign bevel ? bevel.PressureAngle : 20.0 * Math.PI / 180.0;

        public override IEnumerable<TKG> QGL => Enumerable.Empty<TKG>();

        public override double RGL => JRV;

        public override double KGL => XEL;

        /// <summary>
        /// The coast flank is seen from the other side, so its face width axis runs the other way.
        /// </summary>
        public override bool XGL(GearFlanks P) => P == GearFlanks.FlankB;

        /// <summary>
        /// The wheel of a mesh is seen from the other side, so its profile axis runs the other way.
        /// </summary>
        public override bool AGL(CCU P) => P != null && P.PTGT == this;
        [BJV("IsPinion")]
        public bool NAGT { get; set; }
        private Hand? hand;
        // The hand of spiral: the set's pinion hand (HandOfSpiral) for its pinion, the other hand for its wheel, unless set.
        public Hand YSRT { get => hand ?? (QTGT == null || NAGT == (QTGT.HandOfSpiral == Hand.Left) ? Hand.Left : Hand.Right); set => hand = value; }
        public bool VRL => !NAGT;
        // Each kind of gear works out these in its calculation members: face angle (SEL), pitch
        // angle (REL), outer addendum (UQL), outer dedendum (LEL), mean dedendum (ZEL), face and
        // root apex beyond the crossing point (JJL, QJL).
        public virtual double ARL => SEL;
        public virtual double CQL { get; set; }
        public virtual double FQL { get; set; }
        public virtual double GQL => REL();
        public virtual double HUL => LEL;
        public virtual double IRL => ZEL;
        public virtual double NRL => JJL;
        public virtual double PRL => QJL;
        public virtual double SDL => UQL;
        public virtual double XQL { get; set; }
        public virtual FrontEndTypes DQL { get; set; }
        // The cutter the manufacturing config copies: the design's own cutter (Klingelnberg: its tool at the set's module).
        public virtual HNU EQL => MQL;
        public virtual HNU MQL { get; set; }
        // Cosine and sine of the pitch angle: the pitch cone's direction in the axial section (axial, radial).
        public double ARCT => Math.Cos(GQL);
        public double BQCT { get; set; }
        // Root angle, as the gear's kind works it out (RJL).
        public double CRCT => RJL();
        // Mean normal circular thickness; a bevel gear works out its own (YOU).
        public virtual double CVKT { get; set; }
        public double KVKT { get; set; }
        public double VWGT { get; set; }
        public double LXKT { get; set; }
        public double RRCT { get; set; }
        // The cone distance of the pinion's rough settings' reference point (LNU.JXCT, DED's L_rp, which DED keeps
        // within half a face width of it): the mean cone distance.
        public double SKCT => XQL;
        public double XRCT => Math.Sin(GQL);
        // The gear's imported KIMoS or GEMS geometry, while its set takes imported data.
        public ImportedConicalGearGeometry OHFT { get; set; }

        /// <summary>
        /// The toe (EKCT) and heel (JKCT) ends of the root line in the flank chart: the blank's inner
        /// and outer root points, unless set.
        /// </summary>
        public UZP EKCT { get => toeRootPoint ?? QCCT(XJL); set => toeRootPoint = value; }
        public UZP JKCT { get => heelRootPoint ?? QCCT(FJL); set => heelRootPoint = value; }
        private UZP? toeRootPoint;
        private UZP? heelRootPoint;
        public UZP NKCT { get; set; }
        public UZP PKCT { get; set; }
        /// <summary>
        /// The heel (MKCT) and toe (UKCT) edges of the tooth in the flank chart, from the root to the
        /// tip along the back and the front cone, unless set.
        /// </summary>
        public EBM MKCT { get => heelLine ?? new EBM(QCCT(FJL), QCCT(KJL)); set => heelLine = value; }
        public EBM UKCT { get => toeLine ?? new EBM(QCCT(XJL), QCCT(CJL)); set => toeLine = value; }
        private EBM heelLine;
        private EBM toeLine;
        public IPU VFV { get; set; }
    }
}
