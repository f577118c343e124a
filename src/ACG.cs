/*
 * Models a gear's lead modification as relief against a face width factor from 0 to 1, taken
 * either from a measured curve or from a sum of formula terms: an abstract term NGV supplied by
 * subclasses, crowning between the evaluation limits, and linear and parabolic reliefs at each
 * side. BTV is the central evaluation; the maximum-relief report, the plotted relief curve and the
 * CAD drawing all sample it across the face. Single-value setters store a backing field and call
 * PGV, while the paired side properties write both fields of a left/right pair before one PGV.
 * ZUGT resets limit pairs whose left value is not below the right one, and runs after loading from
 * XML.
 */
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    [Description("Lead Modification")]
    public abstract class ACG : ICG
    {
        /// <summary>
        /// Lead Modification Abstract Class, defining common behaviours of all lead modifications
        /// </summary>
        /// <param name="container">The lead modification container</param>
        protected ACG(CCG container) : base(container) { }
        /// <summary>
        /// Lead Modification Abstract Class, defining common behaviours of all lead modifications that derive from this class.
        /// </summary>
        /// <param name="element">The Xml element for serialization</param>
        /// <param name="container">The lead modification container</param>
        protected ACG(XmlElement element, CCG container) : base(element, container) { ZUGT(); }
        public override string Name => "Lead Modification";
        #region Methods
        /// <summary>
        /// Returns true when at least one pair was reset. A pair counts as inverted when its left
        /// factor is greater than or equal to its right one, so equal limits are reset too; each
        /// reset pair goes back to 0 and 1, e.g. KMGT 0.6 with CMGT 0.4 becomes 0 and 1.
        /// </summary>
        public bool ZUGT()
        {
            bool changed = false;
            if (KMGT >= CMGT)
            {
                WCG = 0;
                YCG = 1;
                changed = true;
            }
            if (DMGT >= MMGT)
            {
                ZCG = 0.0;
                HFG = 1;
                changed = true;
            }
            if (JMGT >= RMGT)
            {
                GFG = 0.0;
                UFG = 1;
                changed = true;
            }
            // The limits are put right in place and only the modification's own results are
            // cleared: through the setters, each change refreshed the gear set, whose refresh
            // (VQM.IOO) runs this again before the pair's second limit is set, without end.
            if (changed)
                IOO();
            return changed;
        }

        /// <summary>
        /// Creates a LeadModification child under parent through HRV.WT and passes it, with this
        /// object, to AUL.ET.
        /// </summary>
        public void ZHV(XmlElement parent)
        {
            var node = HRV.WT(parent, "LeadModification");
            AUL.ET(node, this);
        }
        #endregion
        #region Properties
        #region Central Side

        /// <summary>
        /// Signed linear relief amount; the formula terms in this class never read it, so any
        /// effect it has comes through NGV in a subclass.
        /// </summary>
        [Category(RFG)]
        [SFL("Linear Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(-0.001, 0.001)]
        public double SUGT { get => linearRelief; set { linearRelief = value; PGV(); } }

        /// <summary>
        /// Sets the linear relief but skips the PGV call that the SUGT setter makes.
        /// </summary>
        public void HMGT(double value) => linearRelief = value;

        [Category(RFG)]
        [SFL("Crowning Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(0, 0.001)]
        public double TMGT { get => crowningRelief; set { crowningRelief = value; PGV(); } }

        /// <summary>
        /// The range check is the closed interval 0 to 1 regardless of the narrower VKL values, and
        /// it is not compared with CMGT, so an inverted pair can be stored until ZUGT resets it;
        /// the other factor setters follow the same rule.
        /// </summary>
        [Category(RFG)]
        [SFL("Evaluation Left Limit Factor", MeasurementType.Ratio)]
        [VKL(0.0, 0.5)]
        public double KMGT { get => WCG; set { if (value < 0 || 1 < value) throw new ArgumentException("Evaluation Left Limit Factor must be between 0 and 100%"); WCG = value; PGV(); } }

        [Category(RFG)]
        [SFL("Evaluation Right Limit Factor", MeasurementType.Ratio)]
        [VKL(0.5, 1.0)]
        public double CMGT { get => YCG; set { if (value < 0 || 1 < value) throw new ArgumentException("Evaluation Right Limit Factor must be between 0 and 100%"); YCG = value; PGV(); } }
        #endregion Central Side
        #region Left Side

        [Category(KFG)]
        [SFL("Linear Left Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(0, 0.001)]
        public double GMGT { get => linearLeftRelief; set { linearLeftRelief = value; PGV(); } }

        [Category(KFG)]
        [SFL("Start Of Linear Left Relief Factor", MeasurementType.Ratio)]
        [VKL(0, 0.5)]
        public double DMGT
        {
            get => ZCG;
            set
            {
                if (value < 0 || 1 < value)
                    throw new ArgumentException("Start Of Linear Left Relief Factor must be between 0 and 100%");
                ZCG = value;
                PGV();
            }
        }

        [Category(KFG)]
        [SFL("Parabolic Left Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(0, 0.001)]
        public double EMGT { get => parabolicLeftRelief; set { parabolicLeftRelief = value; PGV(); } }

        [Category(KFG)]
        [SFL("Start Of Parabolic Left Relief Factor", MeasurementType.Ratio)]
        [VKL(0, 0.5)]
        public double JMGT
        {
            get => GFG;
            set
            {
                if (value < 0 || 1 < value)
                    throw new ArgumentException("Start Of Parabolic Left Relief Factor must be between 0 and 100%");
                GFG = value;
                PGV();
            }
        }

        #endregion Left Side
        #region Right Side

        [Category(CFG)]
        [SFL("Linear Right Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(0, 0.001)]
        public double UMGT { get => linearRightRelief; set { linearRightRelief = value; PGV(); } }

        [Category(CFG)]
        [SFL("Start Of Linear Right Relief Factor", MeasurementType.Ratio)]
        [VKL(0.5, 1.0)]
        public double MMGT
        {
            get => HFG;
            set
            {
                if (value < 0 || 1 < value)
                    throw new ArgumentException("Start Of Linear Right Relief Factor must be between 0 and 100%");
                HFG = value;
                PGV();
            }
        }

        [Category(CFG)]
        [SFL("Parabolic Right Relief", MeasurementType.AerPerGeoFactor)]
        [VKL(0, 0.001)]
        public double QMGT { get => parabolicRightRelief; set { parabolicRightRelief = value; PGV(); } }

        [Category(CFG)]
        [SFL("Start Of Parabolic Right Relief Factor", MeasurementType.Ratio)]
        [VKL(0.5, 1.0)]
        public double RMGT
        {
            get => UFG;
            set
            {
                if (value < 0 || 1 < value)
                    throw new ArgumentException("Start Of Parabolic Right Relief Factor must be between 0 and 100%");
                UFG = value;
                PGV();
            }
        }

        #endregion Right Side

        /// <summary>
        /// Switches BTV between the measured curve and the formula terms; while it is set, every
        /// formula term also returns zero.
        /// </summary>
        [SFL("Use Measured Data?")]
        [Description("")]
        public bool XMGT { get => useMeasuredData; set { useMeasuredData = value; PGV(); } }

        /// <summary>
        /// A missing curve, or one with fewer than two points, is replaced on read by a flat zero
        /// curve gridded over factors 0 to 1 with face width factor and modification labels, so
        /// assigning null reads back as that default.
        /// </summary>
        public CEN AMGT
        {
            get
            {
                if (measuredData == null || measuredData.Count < 2)
                {
                    measuredData = new CEN();
                    foreach (var factor in new DoubleRange(0, 1).GriddedValues(40))
                        measuredData.FGO(factor, 0);
                    measuredData.TSDG = SCV.VU;
                    measuredData.MPUG = "Face Width Factor";
                    measuredData.JPUG = SCV.SU;
                    measuredData.EPUG = "Modification";
                }
                return measuredData;
            }
            set
            {
                measuredData = value;
                PGV();
            }
        }

        public CEN IMGT()
        {
            var curve = AMGT.MJY();
            curve.QNUG();
            curve.CNUG();
            return curve;
        }

        [SFL("Measured Data")]
        [Description("")]
        public KVP PMGT
        {
            // Builds a new curve on each read: the x values of AMGT are converted by REGT.QGV and
            // the modification values pass through unchanged, with axis labels taken from REGT.
            get
            {
                CEN curve = new CEN();
                curve.TSDG = REGT.GGV;
                curve.MPUG = REGT.DGV;
                curve.JPUG = SCV.SU;
                curve.EPUG = "Modification";
                foreach (var point in AMGT)
                    curve.FGO(REGT.QGV(point.QOA), point.ROA);
                return new KVP(curve, false, false, true);
            }
            set
            {
                // A null value, or one without KWDG points, leaves the data untouched; otherwise
                // each x is mapped with REGT.RGV before HOUG and ANUG run on the new curve.
                if (value != null && value.KWDG != null)
                {
                    var points = new CEN();
                    foreach (var point in value.KWDG)
                        points.FGO(REGT.RGV(point.QOA), point.ROA);
                    points.HOUG();
                    points.ANUG();
                    // With no points left, AMGT is cleared so that the next read rebuilds the flat
                    // default.
                    if (points.Count < 1)
                    {
                        AMGT = null;
                        return;
                    }
                    var first = points.DG();
                    var last = points.WT();
                    // Extends the curve flat to the face ends: when VG holds for 0 against the
                    // first factor with tolerance JFG, a point at factor 0 carrying the first
                    // value is inserted; the same test at 1 appends a point carrying the last
                    // value.
                    if (0.0.VG(first.QOA, JFG))
                        points.FCJT(0, 0, first.ROA);
                    if (last.QOA.VG(1.0, JFG))
                        points.FGO(1, last.ROA);
                    AMGT = points;
                }
            }
        }

        /// <summary>
        /// In measured mode only the measured curve is read, through YNUG; otherwise NGV is added
        /// to the same five terms that LMGT sums, so BTV equals NGV plus LMGT whenever measured
        /// data is off.
        /// </summary>
        public double BTV(double factor)
        {
            if (XMGT)
                return AMGT.YNUG(factor);
            double total = 0;
            total += NGV(factor);
            total += CrowningContribution(factor);
            total += LinearLeftContribution(factor);
            total += LinearRightContribution(factor);
            total += ParabolicLeftContribution(factor);
            total += YMGT(factor);
            return total;
        }

        /// <summary>
        /// Crowning spans the evaluation limits, and a width CMGT - KMGT of zero or less yields
        /// zero instead of a division by zero. At a factor equal to either limit the product in the
        /// numerator vanishes, leaving -TMGT.
        /// </summary>
        private double CrowningContribution(double factor)
        {
            if (XMGT)
                return 0;
            if (CMGT - KMGT <= 0)
                return 0;
            return -TMGT * (1.0 + 4.0 * (factor - KMGT) * (factor - CMGT) / (CMGT - KMGT).RT());
        }

        /// <summary>
        /// Acts only from factor 0 up to DMGT, ramping from -GMGT at factor 0 to zero at DMGT; a
        /// DMGT of zero or less disables it and avoids a zero divisor. Example: GMGT 10e-6, DMGT
        /// 0.1 and factor 0.05 give 10e-6 × (-0.05) / 0.1 = -5e-6.
        /// </summary>
        private double LinearLeftContribution(double factor)
        {
            if (XMGT)
                return 0;
            if (DMGT <= 0)
                return 0;
            if (factor > DMGT)
                return 0;
            return GMGT * (factor - DMGT) / DMGT;
        }

        /// <summary>
        /// Mirrors the left ramp: it acts only above MMGT and reaches -UMGT at factor 1, and an
        /// MMGT of 1 or more disables it so that MMGT - 1 is never a zero divisor. Example: UMGT
        /// 10e-6, MMGT 0.9 and factor 0.95 give 10e-6 × 0.05 / (-0.1) = -5e-6.
        /// </summary>
        private double LinearRightContribution(double factor)
        {
            if (XMGT)
                return 0;
            if (MMGT >= 1)
                return 0;
            if (factor <= MMGT)
                return 0;
            return UMGT * (factor - MMGT) / (MMGT - 1);
        }

        /// <summary>
        /// Formula relief without the subclass term NGV; in measured mode it returns zero rather
        /// than reading the measured curve.
        /// </summary>
        public double LMGT(double factor)
        {
            if (XMGT)
                return 0;
            double total = 0;
            total += CrowningContribution(factor);
            total += LinearLeftContribution(factor);
            total += LinearRightContribution(factor);
            total += ParabolicLeftContribution(factor);
            total += YMGT(factor);
            return total;
        }

        /// <summary>
        /// Acts only up to JMGT, and a JMGT of zero or less returns before JMGT.RT() could be used
        /// as a divisor.
        /// </summary>
        private double ParabolicLeftContribution(double factor)
        {
            if (XMGT)
                return 0;
            if (JMGT <= 0)
                return 0;
            if (factor > JMGT)
                return 0;
            return -EMGT * (factor - JMGT).RT() / JMGT.RT();
        }

        /// <summary>
        /// Right-side parabolic term, public unlike its left counterpart. It starts at RMGT
        /// inclusive, whereas the linear right term starts strictly above MMGT, and an RMGT of 1 or
        /// more returns zero so that 1 - RMGT never reaches the divisor.
        /// </summary>
        public double YMGT(double factor)
        {
            if (XMGT)
                return 0;
            if (RMGT >= 1)
                return 0;
            if (factor < RMGT)
                return 0;
            return -QMGT * (factor - RMGT).RT() / (1 - RMGT).RT();
        }

        /// <summary>
        /// Reads KMGT only when WG, with tolerance 1E-06, matches it against 1 - CMGT, as with
        /// limits 0.1 and 0.9; otherwise it reads null, which the description says shows as a
        /// blank.
        /// </summary>
        [Description("Sets both the Evaluation Left and Right Limits. If the values are different it will show a blank.")]
        [SFL("Evaluation Side Limit Factor", MeasurementType.Ratio)]
        [VKL(0.0, 0.5)]
        [Browsable(false)]
        public double? BMGT
        {
            get
            {
                if ((KMGT).WG(1 - CMGT, 1E-06))
                    return KMGT;
                else
                    return null;
            }
            // Values must lie in [0, 0.5); because value < 0.5 implies 1 - value > value, the
            // written pair is always strictly ordered and never trips ZUGT. Example: 0.15 sets the
            // limits to 0.15 and 0.85 with a single PGV. A null value fails both lifted
            // comparisons, so it reaches value.Value and throws InvalidOperationException.
            set
            {
                if (value < 0 || 0.5 <= value)
                    throw new ArgumentException("Evaluation Side Limit Factor must be between 0 and 50%");
                WCG = value.Value; YCG = 1 - value.Value;
                PGV();
            }
        }

        [Description("Sets both the Linear Left and Right Limits. If the values are different it will show a blank.")]
        [SFL("Start Of Linear Side Relief Factor", MeasurementType.Ratio)]
        [VKL(0, 0.5)]
        [Browsable(false)]
        public double? ZMGT
        {
            get
            {
                if ((DMGT).WG(1 - MMGT, 1E-06))
                    return DMGT;
                else
                    return null;
            }
            // Same rule as the BMGT setter, applied to the linear start pair: 0.2 gives 0.2 and
            // 0.8.
            set
            {
                if (value < 0 || 0.5 <= value)
                    throw new ArgumentException("Start Of Linear Side Relief Factor must be between 0 and 50%");
                ZCG = value.Value; HFG = 1 - value.Value;
                PGV();
            }
        }

        [SFL("Start Of Parabolic Side Relief Factor", MeasurementType.Ratio)]
        [VKL(0, 0.5)]
        [Browsable(false)]
        public double? SMGT
        {
            get
            {
                if ((JMGT).WG(1 - RMGT, 1E-06))
                    return JMGT;
                else
                    return null;
            }
            // Same rule as the BMGT setter, applied to the parabolic start pair.
            set
            {
                if (value < 0 || 0.5 <= value)
                    throw new ArgumentException("Start Of Parabolic Side Relief Factor must be between 0 and 50%");
                GFG = value.Value; UFG = 1 - value.Value;
                PGV();
            }
        }

        /// <summary>
        /// Unlike the factor pairs this uses exact equality, so amounts that differ only by
        /// rounding read as null.
        /// </summary>
        [Description("Sets both the Linear Left and Right Relief. If the values are different it will show a blank.")]
        [SFL("Linear Side Relief", MeasurementType.AerPerGeoFactor)]
        [Browsable(false)]
        public double? HEGT
        {
            get
            {
                if (GMGT == UMGT)
                    return GMGT;
                else
                    return null;
            }
            // Writes both amounts with one PGV and no range check; a null value throws at
            // value.Value.
            set { linearLeftRelief = value.Value; linearRightRelief = value.Value; PGV(); }
        }

        [Description("Sets both the Parabolic Left and Right Relief. If the values are different it will show a blank.")]
        [SFL("Parabolic Side Relief", MeasurementType.AerPerGeoFactor)]
        [Browsable(false)]
        public double? TEGT
        {
            get
            {
                if (EMGT == QMGT)
                    return EMGT;
                else
                    return null;
            }
            // Same as HEGT: both parabolic amounts are written at once, and null throws.
            set { parabolicLeftRelief = value.Value; parabolicRightRelief = value.Value; PGV(); }
        }

        #region Reports

        /// <summary>
        /// Caches, under the key MaximumRelief, the largest signed BTV value on a grid of factors
        /// from 0 to 1 spaced per YDM.LYY.WWXT; because the maximum is signed, it is not the
        /// largest magnitude when the reliefs are negative.
        /// </summary>
        public double GEGT => Cache.LT("MaximumRelief", ComputeMaximumRelief);

        public const string QFG =
@"The ISO/AGMA/VDI/VDE option refers to the now common definition between the active versions of the their respective flank deviation standards. In particular:ISO 1328-1:2013, ANSI/AGMA ISO 1328-1-B14, DIN 21772:2012, VDI/VDE 2612 Blatt 1:2016. Helix slope deviations are deemed positive when the absolute values of the helix angles are larger than their nominal values. The helix slope deviations of spur gears are deemed positive if right hand and negative if left hand.";
        protected const string RFG = "Central";
        protected const string KFG = "Left Side";
        protected const string CFG = "Right Side";
        /// <summary>
        /// Factor tolerance used by the PMGT setter when deciding whether to add end points at 0
        /// and 1; it is public and static, so changing it affects every instance.
        /// </summary>
        public static double JFG = 1E-07;


        /// <summary>
        /// After all base entries, adds the six limit and start factors when REGT's input type is
        /// Measurements.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (var property in base.hiddenReportableProperties)
                    yield return property;
                if (REGT.IGV == MicroGeometryInputTypes.Measurements)
                {
                    yield return () => KMGT;
                    yield return () => CMGT;
                    yield return () => DMGT;
                    yield return () => MMGT;
                    yield return () => JMGT;
                    yield return () => RMGT;
                }
            }
        }

        /// <summary>
        /// In measured mode every formula input and every combined side property is reported
        /// invalid; otherwise only the measured data PMGT is.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                if (XMGT)
                {
                    yield return () => SUGT;
                    yield return () => TMGT;
                    yield return () => GMGT;
                    yield return () => DMGT;
                    yield return () => UMGT;
                    yield return () => MMGT;
                    yield return () => EMGT;
                    yield return () => JMGT;
                    yield return () => QMGT;
                    yield return () => RMGT;
                    yield return () => KMGT;
                    yield return () => CMGT;
                    yield return () => BMGT;
                    yield return () => ZMGT;
                    yield return () => SMGT;
                    yield return () => HEGT;
                    yield return () => TEGT;
                }
                else
                    yield return () => PMGT;
            }
        }

        private double ComputeMaximumRelief() => DoubleRange.GriddedValues(0, 1, YDM.LYY.WWXT).Max(BTV);

        /// <summary>
        /// Samples BTV at the count factors requested from GriddedValues(0, 1, count - 1), converts
        /// each with ReliefPoint, and styles the curve with PYM(Color.Black, 1) before MU(XBP.XT).
        /// </summary>
        private NBM ReliefCurve
        {
            get
            {
                int count = 100;
                var factors = DoubleRange.GriddedValues(0, 1, count - 1);
                var points = factors.Select(ReliefPoint);
                var curve = new NBM(points);
                curve.EU.DT = new PYM(Color.Black, 1);
                curve.MU(XBP.XT);
                return curve;
            }
        }

        /// <summary>
        /// Scales factor by 10 and relief by -1E+6, so the face spans x from 0 to 10 and negative
        /// relief plots upward; e.g. factor 0.5 with relief -3E-06 gives (5, 3).
        /// </summary>
        private UZP ReliefPoint(double factor) => new UZP(factor * 1E+1, BTV(factor) * -1E+6);

        [CWV]
        [SFL("CAD Composed Drawing", MeasurementType.Undefined, new UVL[] { UVL.Gb })]
        public Func<FZV> UEGT => ComposeCadDrawing;

        /// <summary>
        /// Places the relief curve and two labels in ReliefPoint's coordinate space, with FACE
        /// WIDTH at (0, 5) and CROWN at (5, 10).
        /// </summary>
        private FZV ComposeCadDrawing()
        {
            var drawing = new VYM();
            drawing.NAIT(ReliefCurve.CU);
            var faceWidthLabel = new ZBM("FACE WIDTH");
            faceWidthLabel.JU = new UZP(0, 5);
            var crownLabel = new ZBM("CROWN");
            crownLabel.JU = new UZP(5, 10);
            drawing.ZAIT(faceWidthLabel.CU);
            drawing.ZAIT(crownLabel.CU);
            return drawing;
        }

        #endregion Reports
        #region Statuses
        /// <summary>
        /// True in measured mode or when any relief amount is nonzero; limit and start factors do
        /// not count, so moved limits with zero amounts report false.
        /// </summary>
        public override bool STV => XMGT || SUGT != 0 || TMGT != 0 || GMGT != 0 || UMGT != 0 || EMGT != 0.0 || QMGT != 0;
        #endregion Statuses

        [BJV("LinearRelief")]
        private double linearRelief;

        [BJV("CrowningRelief")]
        private double crowningRelief;

        /// <summary>
        /// The limits default to 0 and 1, covering the whole face, and the start pairs default to
        /// 0.1 and 0.9; with every relief amount at zero, a new instance adds no formula relief
        /// beyond NGV.
        /// </summary>
        [BJV("EvaluationLowerLimitFactor")]
        protected double WCG;

        [BJV("EvaluationUpperLimitFactor")]
        protected double YCG = 1;

        [BJV("LinearLeftRelief")]
        private double linearLeftRelief;

        [BJV("LinearRightRelief")]
        private double linearRightRelief;

        [BJV("StartOfLinearLeftReliefFactor")]
        protected double ZCG = 0.1;

        [BJV("StartOfLinearRightReliefFactor")]
        protected double HFG = 0.9;

        [BJV("ParabolicLeftRelief")]
        private double parabolicLeftRelief;

        [BJV("ParabolicRightRelief")]
        private double parabolicRightRelief;

        [BJV("StartOfParabolicLeftReliefFactor")]
        protected double GFG = 0.1;

        [BJV("StartOfParabolicRightReliefFactor")]
        protected double UFG = 0.9;

        [BJV("UseMeasuredData")]
        private bool useMeasuredData;

        [BJV("MeasuredData")]
        private CEN measuredData;
        /// <summary>
        /// Subclass term, added only by BTV and only in formula mode; LMGT leaves it out.
        /// </summary>
        public abstract double NGV(double factor);
        private const double MinimumFactor = 0, MaximumFactor = 1;

        public override string ToString() => "LeadModification";
        #endregion Properties

        /// <summary>
        /// Stores data directly without PGV. With useData true it switches to measured mode, while
        /// false leaves the current mode unchanged rather than turning it off; data with fewer than
        /// two points is replaced by the default on the next AMGT read.
        /// </summary>
        public void FMGT(CEN data, bool useData = true)
        {
            if (useData)
                useMeasuredData = true;
            measuredData = data;
        }
    }
}
