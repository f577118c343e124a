using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Mesh Design.
    /// </summary>
    public sealed class QYU : CCU, MYM, MacroGeometryD2
    {
        [ParameterDescription("gear name")]
        public static readonly TranslatableString1Parameter NLM = (TranslatableString1Parameter)"{0} is below the minimum value.";

        public QYU(DZU P, DZU TT, double GT, int DT, int UT) : base(P, TT, DT, UT)
        {
            HDUT = GT;
            LAFT = HJET?.LAFT ?? BacklashSpecification.Create(this);
        }

        public QYU(PWU P) : base(P)
        {
        }

        // A loaded mesh reads its backlash specification once its gears are linked; a file written
        // without one gets a new specification, as a new mesh does. A mesh between clones shares
        // the specification of the gears' own mesh (the same gears at the same centre distance).
        public override void WHV(System.Xml.XmlElement P, DCU TT)
        {
            base.WHV(P, TT);
            if (HJET != null)
            {
                LAFT = HJET.LAFT;
                return;
            }
            LAFT?.LGL();
            System.Xml.XmlElement backlash = P["BacklashSpecification"];
            LAFT = backlash != null ? BacklashSpecification.CreateXmlInput(backlash, this) : BacklashSpecification.Create(this);
        }

        public override void LGL()
        {
            if (HJET == null)
            {
                LAFT.LGL();
            }
            base.LGL();
        }

        public new PWU QTGT => (PWU)base.QTGT;

        public new DZU ITGT => (DZU)base.ITGT;

        public new DZU PTGT => (DZU)base.PTGT;

        public DZU OTGT(DZU P) => (DZU)base.OTGT(P);

        // The names of the first and second gear (or clone) of the mesh.
        public string YTGT => ITGT.CBRT(FTGT);

        public string BTGT => PTGT.CBRT(XTGT);

        public DZU OACT(DZU P) => (DZU)base.OTGT(P);

        public override double WGL(JCU P) => (double)P.SYO / base.OTGT(P).SYO;

        /// <summary>
        /// -1 for an internal pair, 1 for an external one.
        /// </summary>
        public int ZBV => ITGT.ZBV * PTGT.ZBV;

        public bool IsInternal => ZBV < 0;


        /// <summary>
        /// Operating pitch diameter of a gear of the mesh (DZU.OLFT), unsigned, an internal gear's too.
        /// </summary>
        public double QAFT(DZU P) => Math.Abs(P.OLFT(this));

        // Pitch line velocity when the first gear turns at the angular speed P: the speed of its
        // working pitch circle.
        public override double SGL(double P) => Math.Abs(P) * 0.5 * QAFT(ITGT);


        /// <summary>
        /// Torque on the first gear of a load along the line of action: the load times its base
        /// radius.
        /// </summary>
        public double QFFT(double load) => load * 0.5 * ITGT.UYO;


        /// <summary>
        /// Transverse working pressure angle at a centre distance: cos(αwt) = |rb1 ± rb2| / a, the
        /// base radius of an internal gear counting negative.
        /// </summary>
        public double WCFT(double centreDistance) =>
            Math.Acos(Math.Min(1.0, Math.Abs(0.5 * (ITGT.ZBV * Math.Abs(ITGT.UYO) + PTGT.ZBV * Math.Abs(PTGT.UYO))) / centreDistance));

        /// <summary>
        /// Length of the line of action between the base circle tangent points at a centre
        /// distance: a sin(αwt); a gear's roll distance there is this less the mate's.
        /// </summary>
        public double BCFT(double centreDistance) => centreDistance * Math.Sin(WCFT(centreDistance));


        /// <summary>
        /// Normal module per unit centre distance for a helix angle, a normal pressure angle, a sum
        /// of profile shift coefficients and a signed sum of tooth counts (by default this mesh's):
        /// a / mn = Σz cos(αt) / (2 cos(β) cos(αwt)), with inv(αwt) = inv(αt) + 2 tan(αn) Σx / Σz.
        /// </summary>
        public double BXFT(double helixAngle, double normalPressureAngle, double profileShiftSum, double teethSum = double.NaN)
        {
            if (double.IsNaN(teethSum))
            {
                teethSum = ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO);
            }
            double transversePressureAngle = Math.Atan(Math.Tan(normalPressureAngle) / Math.Cos(helixAngle));
            double involute = Math.Tan(transversePressureAngle) - transversePressureAngle + 2.0 * Math.Tan(normalPressureAngle) * profileShiftSum / teethSum;
            double workingPressureAngle = transversePressureAngle;
            for (int iteration = 0; iteration < 50; iteration++)
            {
                double error = Math.Tan(workingPressureAngle) - workingPressureAngle - involute;
                double slope = Math.Tan(workingPressureAngle) * Math.Tan(workingPressureAngle);
                if (slope <= 0.0)
                {
                    break;
                }
                double step = error / slope;
                workingPressureAngle -= step;
                if (Math.Abs(step) < 1e-14)
                {
                    break;
                }
            }
            double centreDistancePerModule = teethSum * Math.Cos(transversePressureAngle) / (2.0 * Math.Cos(helixAngle) * Math.Cos(workingPressureAngle));
            return 1.0 / Math.Abs(centreDistancePerModule);
        }


        /// <summary>
        /// Roll distances of a gear's active flank: from the start of active profile, where the
        /// mate's tip form circle meets it, to its own tip form circle.
        /// </summary>
        public DoubleRange SAFT(DZU P)
        {
            DZU mate = OTGT(P);
            double baseRadius = 0.5 * Math.Abs(P.UYO);
            double workingPressureAngle = Math.Acos(Math.Min(1.0, baseRadius / (0.5 * QAFT(P))));
            double pitchRoll = 0.5 * QAFT(P) * Math.Sin(workingPressureAngle);
            double matePitchRoll = 0.5 * QAFT(mate) * Math.Sin(workingPressureAngle);
            double tipRoll = RollDistance(P, P.LOV);
            double mateTipRoll = RollDistance(mate, mate.LOV);
            double startRoll = IsInternal ? pitchRoll - matePitchRoll + mateTipRoll : pitchRoll + matePitchRoll - mateTipRoll;
            return new DoubleRange(Math.Min(startRoll, tipRoll), Math.Max(startRoll, tipRoll));
        }

        /// <summary>
        /// Length of the involute of a gear's active flank (VDI 2736-2); the arc of an involute from
        /// the base circle to roll distance ξ is ξ² / (2 rb).
        /// </summary>
        public double RXFT(DZU P)
        {
            DoubleRange active = SAFT(P);
            return (active.Max * active.Max - active.Min * active.Min) / Math.Abs(P.UYO);
        }

        private static double RollDistance(DZU gear, double diameter)
        {
            return 0.5 * Math.Sqrt(Math.Max(0.0, diameter * diameter - gear.UYO * gear.UYO));
        }

        /// <summary>
        /// Fewest tooth pairs in contact at a contact ratio: its whole part.
        /// </summary>
        public int DXFT(double P) => (int)Math.Floor(P);

        /// <summary>
        /// Most tooth pairs in contact at a contact ratio: one more than the fewest.
        /// </summary>
        public int UXFT(double P) => DXFT(P) + 1;

        /// <summary>
        /// For a mesh between clones, the mesh of the gears themselves; null for that mesh.
        /// </summary>
        public QYU HJET
        {
            get
            {
                if (FTGT < 0 && XTGT < 0)
                {
                    return null;
                }
                return QTGT.JTGT.FirstOrDefault(mesh => mesh != this && mesh.FTGT < 0 && mesh.XTGT < 0
                    && ((mesh.ITGT == ITGT && mesh.PTGT == PTGT) || (mesh.ITGT == PTGT && mesh.PTGT == ITGT)));
            }
        }

        /// <summary>
        /// The backlash specification of the mesh, which links the thickness specifications of its
        /// two gears (written as its BacklashSpecification element).
        /// </summary>
        public BacklashSpecification LAFT { get; private set; }

        // The backlash specification is written with the mesh that owns it, not with the meshes
        // between clones that share it.
        [BJV("BacklashSpecification")]
        private BacklashSpecification SavedBacklashSpecification => HJET == null ? LAFT : null;

        /// <summary>
        /// The planet gear of the mesh, if one is in it.
        /// </summary>
        public KUM NAFT => ITGT as KUM ?? PTGT as KUM;

        /// <summary>
        /// What the mesh asks of a gear meshing in it, to be compared with another mesh's.
        /// </summary>
        public GOJ DuplicateGOJSpecificationForTransfer() => new GOJ(this);

        // The range of the sum of profile shift coefficients that the set's constraints allow.
        private DoubleRange ProfileShiftSumRange => QTGT.VMFT.BEXT<QYU>(x => x.MFFT);

        // The mesh is in error when its sum of profile shift coefficients is outside the set's
        // constraints (or cannot be found): the set's fixes (PWU.KJFT) then change the helix
        // angle, the normal module or the profile shift until it is within them.
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            DoubleRange sums = ProfileShiftSumRange;
            status.P(this, x => x.MFFT).BT(sums.Min, sums.Max);
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary>
        /// Sum of profile shift coefficients that puts the mesh at its centre distance for a helix
        /// angle, a normal pressure angle and a normal module (ISO 21771): cos(αwt) = Σz mn cos(αt)
        /// / (2 a cos(β)), Σx = Σz (inv(αwt) - inv(αt)) / (2 tan(αn)); NaN when the gears cannot
        /// reach (cos(αwt) above 1).
        /// </summary>
        private double ProfileShiftSumFor(double helixAngle, double normalPressureAngle, double normalModule)
        {
            double teethSum = ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO);
            double transversePressureAngle = Math.Atan(Math.Tan(normalPressureAngle) / Math.Cos(helixAngle));
            double cosine = teethSum * normalModule * Math.Cos(transversePressureAngle) / (2.0 * HDUT * Math.Cos(helixAngle));
            cosine = Math.Abs(cosine);
            if (cosine > 1.0)
            {
                return double.NaN;
            }
            double workingPressureAngle = Math.Acos(cosine);
            double involuteDifference = Math.Tan(workingPressureAngle) - workingPressureAngle
                - (Math.Tan(transversePressureAngle) - transversePressureAngle);
            return teethSum * involuteDifference / (2.0 * Math.Tan(normalPressureAngle));
        }

        /// <summary>
        /// Normal modules that put the mesh at its centre distance with the set's helix and
        /// pressure angle and a sum of profile shift coefficients within the allowed range.
        /// </summary>
        public DoubleRange MQFT => QQFT(new DoubleRange(QTGT.MBO), new DoubleRange(QTGT.JBO));

        /// <summary>
        /// Normal modules that put the mesh at its centre distance for helix angles in P, normal
        /// pressure angles in TT and a sum of profile shift coefficients within the allowed range:
        /// the extremes over the corners of those ranges, mn = a (mn / a)(β, αn, Σx).
        /// </summary>
        public DoubleRange QQFT(DoubleRange P, DoubleRange TT)
        {
            DoubleRange sums = ProfileShiftSumRange;
            var modules = new List<double>();
            foreach (double helix in new[] { P.Min, P.Max })
            {
                foreach (double pressureAngle in new[] { TT.Min, TT.Max })
                {
                    foreach (double sum in new[] { sums.Min, sums.Max })
                    {
                        if (double.IsInfinity(sum))
                        {
                            continue;
                        }
                        double module = HDUT * BXFT(helix, pressureAngle, sum);
                        if (!double.IsNaN(module) && !double.IsInfinity(module))
                        {
                            modules.Add(module);
                        }
                    }
                }
            }
            return modules.Count == 0 ? new DoubleRange(double.NaN) : new DoubleRange(modules.Min(), modules.Max());
        }

        /// <summary>
        /// Helix angles that put the mesh at its centre distance with the set's normal module and
        /// pressure angle and a sum of profile shift coefficients within the allowed range. The
        /// sum needed falls as the helix angle grows, so the range runs from the angle needing the
        /// largest sum allowed to the one needing the smallest; searched up to the set's largest
        /// helix angle (45° when it has none). An internal pair is searched with the sign turned.
        /// </summary>
        public DoubleRange TAFT
        {
            get
            {
                DoubleRange sums = ProfileShiftSumRange;
                double largest = QTGT.VMFT.YEXT<PWU>(x => x.MBO);
                if (double.IsInfinity(largest) || double.IsNaN(largest))
                {
                    largest = Math.PI / 4.0;
                }
                double pressureAngle = QTGT.JBO;
                double module = QTGT.UBO;
                // For an internal pair (negative sum of teeth) the sum rises with the helix angle:
                // it is searched with its sign turned.
                double sign = ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO) < 0 ? -1.0 : 1.0;
                Func<double, double> sumAt = helix =>
                {
                    double sum = sign * ProfileShiftSumFor(helix, pressureAngle, module);
                    return double.IsNaN(sum) ? double.NegativeInfinity : sum;
                };
                double lower = HelixWhereSumFallsTo(sign > 0 ? sums.Max : -sums.Min, sumAt, 0.0, largest);
                double upper = HelixWhereSumFallsTo(sign > 0 ? sums.Min : -sums.Max, sumAt, 0.0, largest);
                return lower <= upper ? new DoubleRange(lower, upper) : new DoubleRange(double.NaN);
            }
        }

        // The helix angle in [TT, GT] at which the falling sum of profile shift coefficients
        // reaches P: TT when it is already no more than P there, GT when still above it there.
        private static double HelixWhereSumFallsTo(double P, Func<double, double> sumAt, double TT, double GT)
        {
            if (sumAt(TT) <= P)
            {
                return TT;
            }
            if (sumAt(GT) >= P)
            {
                return GT;
            }
            for (int i = 0; i < 60; i++)
            {
                double middle = 0.5 * (TT + GT);
                if (sumAt(middle) > P)
                {
                    TT = middle;
                }
                else
                {
                    GT = middle;
                }
            }
            return 0.5 * (TT + GT);
        }

        /// <summary>
        /// The two gears of the mesh (or their clones) in place and turned to phase P of the
        /// meshing cycle.
        /// </summary>
        public WYM XAAT(double P) => MeshingDrawing(P, new string[0]);

        public VYM DrawingAtPhase(double P, params string[] TT) => new VYM(MeshingDrawing(P, TT), true);

        // The teeth of the gear P (or its clone TT) with the tooth options DT named, as its gear drawing draws them, in
        // its place: its tooth 0 (drawn about +y; an annulus's half a pitch from the space drawn there) turned to the angle
        // the set phases it to, then by GT.
        private TBM Teeth(DZU P, int TT, double GT, string[] DT)
        {
            TBM drawing = P.JXB(DT);
            drawing.MU(QTGT.DJFT(P, true, TT) + GT);
            drawing.JU = P.INFT(TT);
            return drawing;
        }

        private TBM MeshingDrawing(double P, string[] TT)
        {
            var placing = new IKM(QTGT);
            Dictionary<DZU, double> angles = placing.Angles(P);
            angles.TryGetValue(ITGT, out double firstAngle);
            angles.TryGetValue(PTGT, out double secondAngle);
            TBM drawing = new TBM();
            drawing.EM(Teeth(ITGT, FTGT, firstAngle, TT));
            drawing.EM(Teeth(PTGT, XTGT, secondAngle, TT));
            UZP first = ITGT.INFT(FTGT);
            UZP second = PTGT.INFT(XTGT);
            UZP line = UZP.HVIT(second, first);
            double distance = line.XEY;
            if (TT.Contains(CKM.ENE.UT))
            {
                drawing.EM(new BYM(first, 0.5 * QAFT(ITGT)));
                drawing.EM(new BYM(second, 0.5 * QAFT(PTGT)));
            }
            if (TT.Contains(CKM.MNE.UT) && distance > 0.0)
            {
                // The radius to a tangent point stands at the working pressure angle to the line
                // of centres (from it, away from an internal second gear); the tangent points are a sin(αwt) apart.
                double workingPressureAngle = WCFT(distance);
                UZP along = UZP.EYDG(line, distance);
                UZP across = new UZP(-along.ROA, along.QOA);
                UZP radial = UZP.FUCT(UZP.SOIT(PTGT.ZBV * Math.Cos(workingPressureAngle), along), UZP.SOIT(Math.Sin(workingPressureAngle), across));
                UZP start = UZP.FUCT(first, UZP.SOIT(0.5 * Math.Abs(ITGT.UYO), radial));
                UZP direction = UZP.HVIT(UZP.SOIT(Math.Sin(workingPressureAngle), along), UZP.SOIT(PTGT.ZBV * Math.Cos(workingPressureAngle), across));
                drawing.EM(new NBM(start, UZP.FUCT(start, UZP.SOIT(BCFT(distance), direction))));
            }
            return drawing;
        }

        /// <summary>
        /// A position across the face of the mesh (from the start of its face width) as a position
        /// across the face of the gear P: the faces being centred together, the gear's starts half
        /// the difference of the widths earlier.
        /// </summary>
        public double IXFT(DZU P, double TT) => TT + 0.5 * (Math.Abs(P.JRV) - UVGT);

        /// <summary>
        /// Takes the centre distance of a mesh of a fixed design.
        /// </summary>
        public void OAFT(IUM P) => ICFT(P.CentreDistance);

        /// <summary>
        /// The normal tooth thickness values of a gear of the mesh.
        /// </summary>
        public JGM<XIV> VAFT(DZU P) => P.JSFT.WTXT;

        /// <summary>
        /// Bottom clearance at the root of the gear P, in normal modules (ISO 21771, equation 60):
        /// the gap on the line of centres between its root circle and the mate's tip circle,
        /// a - (df + da,mate) / 2 for an external pair.
        /// </summary>
        public double JAFT(DZU P)
        {
            DZU mate = OTGT(P);
            double centreDistance = Math.Abs(HDUT);
            double rootRadius = 0.5 * Math.Abs(P.TWO);
            double mateTipRadius = 0.5 * Math.Abs(mate.HWO);
            double clearance;
            if (P.ZBV < 0)
            {
                clearance = rootRadius - centreDistance - mateTipRadius;
            }
            else if (mate.ZBV < 0)
            {
                clearance = mateTipRadius - centreDistance - rootRadius;
            }
            else
            {
                clearance = centreDistance - rootRadius - mateTipRadius;
            }
            return clearance / P.UBO;
        }

        /// <summary>
        /// The roll settings of the mesh: the first gear's start and end and the second gear's
        /// start of active profile as roll distances, and the total contact ratio; with P, those
        /// of the manufactured profile shape where the set's FE model uses it.
        /// </summary>
        public FTM WFFT(bool P) => new FTM(P && ITGT.UUGT?.QTGT is RKU, this, 0.0, false, false);

        /// <summary>
        /// The number of tooth pairs in contact when the least roll distance of the first gear's
        /// teeth in contact is P. Each contact line reaches its largest roll distance at one end of
        /// the face and falls by b tan(βb) across it, so of the pairs at P and behind it, a
        /// transverse base pitch apart, those are in contact whose largest roll distance lies
        /// from the start of active profile of the roll settings TT to the total contact ratio of
        /// them on (an internal first gear counts the other way).
        /// </summary>
        public int UGTT(double P, FTM TT)
        {
            double direction = ITGT.AGY ? -1.0 : 1.0;
            double pastStart = direction * (P - TT.ET) / QTGT.KTUT;
            int first = Math.Max(0, (int)Math.Ceiling(-pastStart - 1e-9));
            int end = (int)Math.Ceiling(TT.RT - pastStart - 1e-9);
            return Math.Max(0, end - first);
        }

        public int GetContactNumber(double P, FTM TT) => UGTT(P, TT);

        /// <summary>
        /// Axial offset of the second gear's teeth from the first's in the mesh.
        /// </summary>
        public double OXFT => PTGT.UYFT(XTGT) - ITGT.UYFT(FTGT);

        /// <summary>
        /// Position of the middle of the mesh's face relative to the middle of gear P's face
        /// (half the axial offset of the gears, the mesh's face being where both faces overlap).
        /// </summary>
        public double PXFT(DZU P)
        {
            DoubleRange first = new DoubleRange(ITGT.UYFT(FTGT) - 0.5 * Math.Abs(ITGT.JRV), ITGT.UYFT(FTGT) + 0.5 * Math.Abs(ITGT.JRV));
            DoubleRange second = new DoubleRange(PTGT.UYFT(XTGT) - 0.5 * Math.Abs(PTGT.JRV), PTGT.UYFT(XTGT) + 0.5 * Math.Abs(PTGT.JRV));
            double meshMiddle = 0.5 * (Math.Max(first.Min, second.Min) + Math.Min(first.Max, second.Max));
            return meshMiddle - (P == ITGT ? ITGT.UYFT(FTGT) : PTGT.UYFT(XTGT));
        }

        // How far an advanced analysis runs a contact line on past each end of the path of
        // contact, in transverse base pitches: where, under load, the tip of one gear can touch
        // the other's flank off the line of action.
        private const double TipContactReach = 0.05;

        /// <summary>
        /// A point of a line of contact on the plane of action: its face position on the mesh (KT),
        /// the roll distances of the contact on the first and the second gear's flank (QT, RT;
        /// NT and OT as face position and roll distance), the roll distances of the point of the
        /// plane of action it stands for on each gear (AT, IT), the gap between the flanks there
        /// (XT: its sign follows the mate's flank normal, its size is the gap), and whether it
        /// lies past the path of contact at the first gear's tip (CT) or the second's (FT).
        /// </summary>
        public sealed class NWU
        {
            public NWU(double P, double TT, double GT, double DT, double UT, double ET)
            {
                KT = P;
                QT = TT;
                RT = GT;
                AT = DT;
                IT = UT;
                XT = ET;
                NT = new UZP(P, TT);
                OT = new UZP(P, GT);
            }

            public double KT { get; }

            public UZP NT { get; }

            public UZP OT { get; }

            public double QT { get; set; }

            public double RT { get; set; }

            public double AT { get; }

            public double IT { get; }

            public double XT { get; }

            public bool CT { get; set; }

            public bool FT { get; set; }

            // Whether the point lies past the path of contact, at either gear's tip.
            public bool PT => CT || FT;
        }

        /// <summary>
        /// A line of contact on the plane of action: its points (DT; on the first gear KT, on the
        /// second CT) and its length there (UT). ET is the range of face positions it covers and
        /// QT the interval of points holding a face position; JT is the range of the first gear's
        /// roll distances and RT the interval holding one.
        /// </summary>
        public sealed class OWU
        {
            public OWU(List<NWU> P, double TT)
            {
                DT = P;
                UT = TT;
            }

            public List<NWU> DT { get; }

            public double UT { get; }

            public IEnumerable<UZP> KT => DT.Select(point => point.NT);

            public IEnumerable<UZP> CT => DT.Select(point => point.OT);

            public DoubleRange ET => new DoubleRange(DT.Select(point => point.KT));

            public DoubleRange JT => new DoubleRange(DT.Select(point => point.NT.ROA));

            public int QT(double P) => Interval(DT.Select(point => point.KT).ToList(), P);

            public int RT(double P) => Interval(DT.Select(point => point.NT.ROA).ToList(), P);

            // The index of the first pair of neighbouring values holding P; the nearest end pair
            // when none does.
            private static int Interval(List<double> values, double P)
            {
                for (int i = 0; i < values.Count - 1; i++)
                {
                    if (P >= Math.Min(values[i], values[i + 1]) && P <= Math.Max(values[i], values[i + 1]))
                    {
                        return i;
                    }
                }
                if (values.Count < 2 || Math.Abs(P - values[0]) <= Math.Abs(P - values[values.Count - 1]))
                {
                    return 0;
                }
                return values.Count - 2;
            }
        }

        /// <summary>
        /// The roll distance of the mate of gear P at the point of the plane of action where P's is
        /// TT (ISO 21771): with the base radii and roll distances signed by the gears' kind, the
        /// two add up to the signed length between the base circle tangent points, a sin(αwt)
        /// for an external pair and -a sin(αwt) for an internal one.
        /// </summary>
        private double MateRoll(DZU P, double TT)
        {
            double path = ZBV * BCFT(Math.Abs(HDUT));
            return OTGT(P).ZBV * (path - P.ZBV * TT);
        }

        /// <summary>
        /// The first gear's roll distance on contact line TT (0 for the pair at roll position P,
        /// each next one a transverse base pitch on) at face position GT of the mesh on flank DT.
        /// A contact line lies at the base helix angle on the plane of action: its roll distance
        /// falls by tan(βb) per unit of face width from its largest, which it has at the start of
        /// the face for a left hand first gear's right flank or a right hand one's left flank and
        /// at the end otherwise.
        /// </summary>
        private double ContactLineRoll(double P, int TT, double GT, CylindricalFlanks DT)
        {
            double direction = ITGT.AGY ? -1.0 : 1.0;
            bool fallsAcross = (ITGT.EBO && DT == CylindricalFlanks.Right) || (!ITGT.EBO && DT == CylindricalFlanks.Left);
            double fromLargest = fallsAcross ? GT : UVGT - GT;
            return P + direction * (TT * QTGT.KTUT - Math.Tan(QTGT.XSGT) * fromLargest);
        }

        /// <summary>
        /// The face positions where contact line TT at roll position P lies on the path of contact
        /// of the roll settings GT (run on by TipContactReach at each end if UT), and the first
        /// gear's roll distances where that path starts (the second gear's tip end) and ends (its
        /// own tip end). An empty line is a point at the start of the face.
        /// </summary>
        private DoubleRange ContactLineFaces(double P, int TT, CylindricalFlanks DT, FTM GT, bool UT, out double start, out double end)
        {
            start = GT.ET;
            end = GT.QT;
            double secondStart = MateRoll(PTGT, GT.JT);
            if (Math.Abs(secondStart - start) < Math.Abs(end - start))
            {
                end = secondStart;
            }
            double reach = UT ? TipContactReach * QTGT.KTUT : 0.0;
            double low = Math.Min(start, end) - reach;
            double high = Math.Max(start, end) + reach;
            double atStart = ContactLineRoll(P, TT, 0.0, DT);
            double slope = (ContactLineRoll(P, TT, UVGT, DT) - atStart) / UVGT;
            DoubleRange faces;
            if (Math.Abs(slope) < 1e-12 || UVGT <= 0.0)
            {
                faces = atStart >= low && atStart <= high ? new DoubleRange(0.0, UVGT) : new DoubleRange(0.0);
            }
            else
            {
                double first = (low - atStart) / slope;
                double second = (high - atStart) / slope;
                double from = Math.Max(0.0, Math.Min(first, second));
                double to = Math.Min(UVGT, Math.Max(first, second));
                faces = from <= to ? new DoubleRange(from, to) : new DoubleRange(0.0);
            }
            return faces;
        }

        /// <summary>
        /// The gap between gear P's flank at roll distance TT and the mate's flank, the gears
        /// turned so that P's involute through roll distance GT touches the mate's on the line of
        /// action, with DT the mate's roll distance of the flank point nearest. Worked in the
        /// transverse plane: the normals of an involute are the tangents of its base circle, so the
        /// gap along the mate's normal through the point is the point's distance from the tangent
        /// point less the mate's roll distance there.
        /// </summary>
        private double FlankGap(DZU P, double TT, double GT, out double DT)
        {
            DZU mate = OTGT(P);
            double ownRadius = P.ZBV * 0.5 * Math.Abs(P.UYO);
            double mateRadius = mate.ZBV * 0.5 * Math.Abs(mate.UYO);
            double pressureAngle = WCFT(Math.Abs(HDUT));
            double path = ZBV * BCFT(Math.Abs(HDUT));
            double planeRoll = P.ZBV * GT;
            double flankRoll = P.ZBV * TT;
            // P's centre at the origin; the line of action touches its base circle at the pressure
            // angle and runs along (sin, -cos) towards the mate's tangent point.
            double tangent = pressureAngle + (flankRoll - planeRoll) / ownRadius;
            double x = ownRadius * Math.Cos(tangent) + flankRoll * Math.Sin(tangent);
            double y = ownRadius * Math.Sin(tangent) - flankRoll * Math.Cos(tangent);
            double centreX = (ownRadius + mateRadius) * Math.Cos(pressureAngle) + path * Math.Sin(pressureAngle);
            double centreY = (ownRadius + mateRadius) * Math.Sin(pressureAngle) - path * Math.Cos(pressureAngle);
            double mateTangent = pressureAngle + Math.PI;
            double mateOrigin = mateTangent - (path - planeRoll) / mateRadius;
            double dx = x - centreX;
            double dy = y - centreY;
            double distance = Math.Sqrt(dx * dx + dy * dy);
            double polar = Math.Atan2(dy, dx);
            double offset = Math.Acos(Math.Max(-1.0, Math.Min(1.0, mateRadius / distance)));
            double normal = NearestAngle(polar + offset, mateTangent);
            double other = NearestAngle(polar - offset, mateTangent);
            if (Math.Abs(other - mateTangent) < Math.Abs(normal - mateTangent))
            {
                normal = other;
            }
            double along = dx * Math.Sin(normal) - dy * Math.Cos(normal);
            double mateFlankRoll = mateRadius * (normal - mateOrigin);
            DT = mate.ZBV * mateFlankRoll;
            return along - mateFlankRoll;
        }

        // The angle P turned by whole turns to within half a turn of TT.
        private static double NearestAngle(double P, double TT)
        {
            double turn = 2.0 * Math.PI;
            return P - turn * Math.Round((P - TT) / turn);
        }

        /// <summary>
        /// The point of a contact line at face position P where the first gear's roll distance on
        /// the plane of action is TT, the path of contact running from GT to DT: on the path both
        /// flanks touch there; past its end the first gear's tip end (DT) touches the second's
        /// flank, past its start the second gear's tip end does the first's.
        /// </summary>
        private NWU ContactPoint(double P, double TT, double GT, double DT)
        {
            double secondRoll = MateRoll(ITGT, TT);
            double sense = DT >= GT ? 1.0 : -1.0;
            if (sense * (TT - DT) > 1e-12)
            {
                double gap = FlankGap(ITGT, DT, TT, out double secondFlank);
                return new NWU(P, DT, secondFlank, TT, secondRoll, gap) { CT = true };
            }
            if (sense * (GT - TT) > 1e-12)
            {
                double secondTip = MateRoll(ITGT, GT);
                double gap = FlankGap(PTGT, secondTip, secondRoll, out double firstFlank);
                return new NWU(P, firstFlank, secondTip, TT, secondRoll, gap) { FT = true };
            }
            return new NWU(P, TT, secondRoll, TT, secondRoll, 0.0);
        }

        /// <summary>
        /// The line of contact of tooth pair TT (0 for the pair at the least roll distance P of the
        /// first gear's teeth in contact) on flank GT, as DT strips across its part on the path of
        /// contact: their DT + 1 ends if UT, else their DT middles. With ET (an advanced analysis)
        /// the path is the one of the manufactured profile shape where the FE model MT uses it, and
        /// the line runs on past its ends, where the tips can touch.
        /// </summary>
        public OWU LFFT(double P, int TT, CylindricalFlanks GT, int DT, bool UT, bool ET, WQU MT)
        {
            RKU model = MT as RKU;
            FTM settings = new FTM(ET && model != null, this, 0.0, false, false, model, QTGT.KTUT);
            DoubleRange faces = ContactLineFaces(P, TT, GT, settings, ET, out double start, out double end);
            int count = UT ? DT + 1 : DT;
            var points = new List<NWU>(count);
            for (int i = 0; i < count; i++)
            {
                double share = UT ? (double)i / DT : (i + 0.5) / DT;
                double face = faces.Min + share * faces.Spread;
                points.Add(ContactPoint(face, ContactLineRoll(P, TT, face, GT), start, end));
            }
            double rollSpread = ContactLineRoll(P, TT, faces.Max, GT) - ContactLineRoll(P, TT, faces.Min, GT);
            return new OWU(points, Math.Sqrt(faces.Spread * faces.Spread + rollSpread * rollSpread));
        }

        /// <summary>
        /// The part of contact line GT at roll position P on the path of contact, as a segment from
        /// face position and gear DT's roll distance at one end to those at the other (flank UT;
        /// run on past the ends of the path in an advanced analysis, ET).
        /// </summary>
        public EBM NKQT(double P, int TT, DZU GT, CylindricalFlanks DT, bool UT)
        {
            DoubleRange faces = ContactLineFaces(P, TT, DT, WFFT(UT), UT, out double start, out double end);
            double first = ContactLineRoll(P, TT, faces.Min, DT);
            double last = ContactLineRoll(P, TT, faces.Max, DT);
            if (GT != ITGT)
            {
                first = MateRoll(ITGT, first);
                last = MateRoll(ITGT, last);
            }
            return new EBM(new UZP(faces.Min, first), new UZP(faces.Max, last));
        }

        /// <summary>
        /// The point at face position P where the flank of the first gear (TT) or of the second,
        /// at roll angle GT, comes nearest the mate's flank, that gear being turned so that its
        /// involute through roll angle DT touches the mate's on the line of action: the roll
        /// distances of both flank points, of the point of the plane of action, and the gap.
        /// </summary>
        public NWU OFFT(double P, bool TT, double GT, double DT)
        {
            DZU gear = TT ? ITGT : PTGT;
            double perRollDistance = CGM.RD(gear, 1.0);
            double flankRoll = GT / perRollDistance;
            double planeRoll = DT / perRollDistance;
            double gap = FlankGap(gear, flankRoll, planeRoll, out double mateFlank);
            double matePlane = MateRoll(gear, planeRoll);
            return TT
                ? new NWU(P, flankRoll, mateFlank, planeRoll, matePlane, gap)
                : new NWU(P, mateFlank, flankRoll, matePlane, planeRoll, gap);
        }

        /// <summary>
        /// The contact results of one slice across the face of the mesh: its position (a fraction
        /// of the face), the peak force per unit length and the peak contact pressure in it, and
        /// the ratio of the peak to the mean force per unit length.
        /// </summary>
        public sealed class VWU
        {
            public VWU(double P, double TT, double GT, double DT)
            {
                UT = P;
                ET = TT;
                MT = GT;
                JT = DT;
            }

            public double UT { get; }

            public double ET { get; }

            public double MT { get; }

            public double JT { get; }
        }

        /// <summary>
        /// Whether the mesh has errors (a planet's meshes are then offered a fix of centre
        /// distance and numbers of teeth).
        /// </summary>
        public bool CKFT => EHGT();

        [BJV("CentreDistance")]
        [SFL("Centre Distance", "a'", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double HDUT { get; set; }

        // Sets the centre distance.
        public void ICFT(double P) => HDUT = P;

        // The normal module and normal pressure angle of the mesh: its set's.
        public double UBO { get => QTGT.UBO; set => QTGT.UBO = value; }
        public double JBO { get => QTGT.JBO; set => QTGT.JBO = value; }

        // Whether an internal gear (an annulus) is in the mesh.
        public bool AGY => ITGT.AGY || PTGT.AGY;
        // Virtual transverse contact ratio: εα / cos²(βb).
        public double SHDT => FYGT / (Math.Cos(QTGT.XSGT) * Math.Cos(QTGT.XSGT));
        // Base helix angle (signed by hand), its first gear's.
        public double LNJT => ITGT.LNJT;
        // Overlap ratio (ISO 21771): εβ = b sin|β| / (π mn), over the mesh's face width.
        public double EDUT => UVGT * Math.Abs(Math.Sin(QTGT.MBO)) / (Math.PI * QTGT.UBO);
        // Operating normal pressure angle: tan(αwn) = tan(αwt) cos(βw).
        public double UDUT => Math.Atan(Math.Tan(DDUT) * Math.Cos(GDUT));
        // Operating helix angle, at the operating pitch circles: tan(βw) = tan(βb) / cos(αwt).
        public double GDUT => Math.Atan(Math.Tan(QTGT.XSGT) / Math.Cos(DDUT));
        // Operating transverse pressure angle αwt, at the centre distance.
        public double DDUT => WCFT(Math.Abs(HDUT));
        // Transverse contact ratio: the length of the path of contact (from the first gear's start
        // to its end of active profile) over the transverse base pitch, εα = gα / pbt.
        public double FYGT => Math.Abs(ITGT.BBFT(this) - ITGT.WBFT(this)) / QTGT.KTUT;
        // Total contact ratio: εγ = εα + εβ.
        public double JDDT => FYGT + EDUT;
        // The contact ratios the mesh's NVH ratings take (CCU): its overlap ratio εβ and its
        // transverse contact ratio εα.
        protected override double ApproximateMinimumAxialContactRatio() => EDUT;
        protected override double ApproximateMinimumTransverseContactRatio() => FYGT;
        // The face width of the mesh: where the faces of its gears, both centred on the plane of
        // the set, overlap.
        public double UVGT => Math.Min(Math.Abs(ITGT.JRV), Math.Abs(PTGT.JRV));
        // The sum of profile shift coefficients that the centre distance asks for, with the set's
        // helix angle, normal pressure angle and normal module (the gears' coefficients follow
        // from it, CHM.NFL; the tooth counts keep it, DZU.ALFT); NaN when the gears cannot reach.
        [SFL("Sum of Profile Shift Coefficients", "&Sigma;x", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number)]
        public double MFFT => ProfileShiftSumFor(QTGT.MBO, QTGT.JBO, QTGT.UBO);
        // The centre distance, negative for an internal pair.
        public double TDUT => HDUT * ZBV;
        public double LXFT { get; set; }
        // The reference centre distance a0 = |Σz| mn / (2 cos β): where the mesh sits with no profile
        // shift (the planet circle, the tip shift and the fallback of a mesh out of its limits take it).
        public double FXFT => Math.Abs(ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO)) * QTGT.UBO / (2.0 * Math.Cos(QTGT.MBO));
        public double EFFT { get; set; }
        // The operating pitch diameters of the first and second gear: dw = 2 a |z| / |Σz|, Σz signed
        // for an internal gear (the pitch point, where the rating takes the middle of the path).
        public double DFFT => 2.0 * Math.Abs(HDUT) * Math.Abs(ITGT.SYO) / Math.Abs(ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO));
        public double UFFT => 2.0 * Math.Abs(HDUT) * Math.Abs(PTGT.SYO) / Math.Abs(ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO));
        // The surface condition factor C_f (Z_R) of AGMA 2101: 1 where no surface condition calls for more.
        public double SWGT { get; set; } = 1.0;
        public double LNUT { get; set; }
        public double WNUT { get; set; }
        // The filter cutoff wave length L_x of the flanks' roughness, 0.8 mm (AGMA 925-A03), against which the
        // AGMA specific film thickness is taken.
        public double DOUT { get; set; } = 0.0008;
        // The VDI 2736 inputs of a plastic mesh, as QVG hands them to the rating (XYG): the housing
        // type, its openings (%), the relative engagement time ED (1: continuous running), the
        // housing's heat dissipating surface A_G, the permissible wear, the housing's heat transfer
        // resistance R_λ,G, and the wear coefficients of the pair.
        public TypeOfMechanismHousing FBUT { get; set; }
        public double UBUT { get; set; }
        public double MBUT { get; set; } = 1.0;
        public double QBUT { get; set; }
        public double RBUT { get; set; }
        private readonly Overridable<double> toothLossFactor = new Overridable<double>(), frictionCoefficient = new Overridable<double>();
        // The tooth loss factor of VDI 2736-2, H_V = π (u + 1) / (z_1 u cos β_b) (1 - ε_α + ε_1² + ε_2²),
        // the addendum contact ratios ε_i = z_i / 2π (tan α_a,i - tan α_wt) of the gears, an internal gear's z_i
        // (QHTT) negative; an override kept.
        public Overridable<double> EBUT
        {
            get
            {
                double z1 = ITGT.QHTT, z2 = PTGT.QHTT, tanWt = Math.Tan(Math.Acos(ITGT.UYO / DFFT));
                double e1 = z1 / (2 * Math.PI) * (Math.Tan(Math.Acos(ITGT.UYO / ITGT.HWO)) - tanWt);
                double e2 = z2 / (2 * Math.PI) * (Math.Tan(Math.Acos(PTGT.UYO / PTGT.HWO)) - tanWt);
                toothLossFactor.SetCalculatedValue(Math.PI * (z2 / z1 + 1) / (z2 * Math.Cos(QTGT.XSGT)) * (1 - e1 - e2 + e1 * e1 + e2 * e2));
                return toothLossFactor;
            }
        }
        // The coefficient of friction μ of VDI 2736-2 for the set's lubricant: 0.04 with oil, 0.09
        // with grease; none for a dry-running or unspecified lubricant (to be given as an override).
        public Overridable<double> IQB
        {
            get
            {
                VDI2736LubricantType lubricant = QTGT.YUB.ZXDG;
                frictionCoefficient.SetCalculatedValue(lubricant == VDI2736LubricantType.Grease ? 0.09 :
                    lubricant == VDI2736LubricantType.Oil || lubricant >= VDI2736LubricantType.ISO_VG_68 ? 0.04 : double.NaN);
                return frictionCoefficient;
            }
        }
        // The mesh efficiency at a coefficient of friction, 1 - μ H_V: the tooth power loss of
        // ISO/TR 14179-2, P_VZP = P μ H_V, with the tooth loss factor above (the mesh ratings pass their μ).
        public override double YGL(Materials.Efficiency.EfficiencyRatingMethod method, double meshForce, GearFlanks flank) =>
            1 - meshForce * OverridableBase<double>.TGUG((OverridableBase<double>)EBUT);
        public double JBUT { get; set; }
        private readonly Overridable<double> wearSmallerDriving = new Overridable<double>(), wearLargerDriving = new Overridable<double>();
        // The wear coefficient k_w of VDI 2736-2 with the smaller (IBUT) or the larger (PBUT) gear driving, from
        // the plastic table for the set's lubricant: the plastic gear's against steel in a metal-plastic pair,
        // the larger of the two plastics' against their own kind in a plastic pair; 0 for a metal pair. An
        // override is kept.
        public Overridable<double> IBUT => WearCoefficient(wearSmallerDriving);
        public Overridable<double> PBUT => WearCoefficient(wearLargerDriving);
        private Overridable<double> WearCoefficient(Overridable<double> coefficient)
        {
            VDI2736LubricantType lubricant = QTGT.YUB.ZXDG;
            double Of(DZU gear) => gear.VHUT && gear.XYUT?.KRMT != null ? gear.XYUT.KRMT.WearCoefficient(lubricant, !(ITGT.VHUT && PTGT.VHUT)) : 0;
            coefficient.SetCalculatedValue(Math.Max(Of(ITGT), Of(PTGT)));
            return coefficient;
        }
        public double MRUT { get; set; }
        public double FRUT { get; set; }
        public double AZRT { get; set; }
        // Whether the first gear is the pinion, the one with fewer teeth: the rating takes the
        // pinion as its first gear (QVG), u = z2 / z1.
        public bool EKFT => Math.Abs(ITGT.SYO) <= Math.Abs(PTGT.SYO);
        public bool YCFT { get; set; }
        public bool VHUT { get; set; }
        public Hand PAFT { get; set; }
        public string XZRT { get; set; }
        public CylindricalGearProfileModifications BNUT { get; set; }
        public LubricationMethods HCUT { get; set; }
        public IEnumerable<Tuple<DZU, int>> XCFT { get; set; }
    }
}
