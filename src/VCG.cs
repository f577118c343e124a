using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.MicroGeometry;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Profile modification of a flank, over the roll parameter of its design (0 at the tip, 1 at
    /// the root): slope and crowning across the evaluation range, linear and parabolic reliefs at
    /// the tip and the root, or measured data in their place. Reliefs take material off, so they
    /// are negative.
    /// </summary>
    [Description("Profile Modification")]
    public abstract class VCG : ICG
    {
        public static double JFG = 1E-07;

        [BJV("EvaluationLowerLimitFactor")]
        private double evaluationLowerLimitFactor;

        [BJV("EvaluationUpperLimitFactor")]
        private double evaluationUpperLimitFactor = 1;

        [BJV("ProfileSlope")]
        private double slope;

        [BJV("ProfileCrowning")]
        private double crowning;

        [BJV("LinearTipRelief")]
        private double linearTipRelief;

        [BJV("LinearRootRelief")]
        private double linearRootRelief;

        [BJV("StartOfLinearTipReliefDiameter")]
        private double linearTipReliefStart = double.NaN;

        [BJV("StartOfLinearRootReliefDiameter")]
        private double linearRootReliefStart = double.NaN;

        [BJV("ParabolicTipRelief")]
        private double parabolicTipRelief;

        [BJV("ParabolicRootRelief")]
        private double parabolicRootRelief;

        [BJV("StartOfParabolicTipReliefDiameter")]
        private double parabolicTipReliefStart = double.NaN;

        [BJV("StartOfParabolicRootReliefDiameter")]
        private double parabolicRootReliefStart = double.NaN;

        [BJV("LocationOfRootReliefEvaluation")]
        private LocationOfRootReliefEvaluation rootReliefEvaluation = LocationOfRootReliefEvaluation.RootForm;

        [BJV("UseMeasuredData")]
        private bool useMeasuredData;

        [BJV("MeasuredData")]
        private CEN measuredData;

        protected VCG(CCG design) : base(design)
        {
        }

        protected VCG(XmlElement element, CCG design) : base(element, design)
        {
        }

        public override string Name => "Profile Modification";

        /// <summary>
        /// Whether a factor lies between 0 and 100%.
        /// </summary>
        public static bool KEGT(double factor) => factor >= 0.0 && factor <= 1.0;

        private static double CheckedFactor(double value, string name)
        {
            if (!KEGT(value))
            {
                throw new ArgumentException(name + " must be between 0 and 100%");
            }
            return value;
        }

        [SFL("Evaluation Lower Limit Factor", MeasurementType.Ratio)]
        public double KMGT { get => evaluationLowerLimitFactor; set { evaluationLowerLimitFactor = CheckedFactor(value, "Evaluation Lower Limit Factor"); PGV(); } }

        [SFL("Evaluation Upper Limit Factor", MeasurementType.Ratio)]
        public double CMGT { get => evaluationUpperLimitFactor; set { evaluationUpperLimitFactor = CheckedFactor(value, "Evaluation Upper Limit Factor"); PGV(); } }

        [SFL("Profile Slope", MeasurementType.LengthShort)]
        public double SUGT { get => slope; set { slope = value; PGV(); } }

        [SFL("Profile Crowning", MeasurementType.LengthShort)]
        public double DJGT { get => crowning; set { crowning = value; PGV(); } }

        [SFL("Linear Tip Relief", MeasurementType.LengthShort)]
        public double EJGT { get => linearTipRelief; set { linearTipRelief = value; PGV(); } }

        [SFL("Linear Root Relief", MeasurementType.LengthShort)]
        public double UJGT { get => linearRootRelief; set { linearRootRelief = value; PGV(); } }

        [SFL("Start Of Linear Tip Relief Diameter", MeasurementType.Length)]
        public double JRAT { get => linearTipReliefStart; set { linearTipReliefStart = value; PGV(); } }

        [SFL("Start Of Linear Root Relief Diameter", MeasurementType.Length)]
        public double MRAT { get => linearRootReliefStart; set { linearRootReliefStart = value; PGV(); } }

        [SFL("Parabolic Tip Relief", MeasurementType.LengthShort)]
        public double JJGT { get => parabolicTipRelief; set { parabolicTipRelief = value; PGV(); } }

        [SFL("Parabolic Root Relief", MeasurementType.LengthShort)]
        public double MJGT { get => parabolicRootRelief; set { parabolicRootRelief = value; PGV(); } }

        [SFL("Start Of Parabolic Tip Relief Diameter", MeasurementType.Length)]
        public double XRAT { get => parabolicTipReliefStart; set { parabolicTipReliefStart = value; PGV(); } }

        [SFL("Start Of Parabolic Root Relief Diameter", MeasurementType.Length)]
        public double ERAT { get => parabolicRootReliefStart; set { parabolicRootReliefStart = value; PGV(); } }

        [SFL("Location Of Root Relief Evaluation")]
        public LocationOfRootReliefEvaluation SEGT { get => rootReliefEvaluation; set { rootReliefEvaluation = value; PGV(); } }

        /// <summary>
        /// Root relief evaluation diameter as calculated, and as estimated by an older version.
        /// </summary>
        public double YRAT { get; set; } = double.NaN;

        public double RRAT { get; set; } = double.NaN;

        [SFL("Use Measured Data?")]
        public bool XMGT { get => useMeasuredData; set { useMeasuredData = value; PGV(); } }

        /// <summary>
        /// Roll distances of the starts of the linear and parabolic tip reliefs.
        /// </summary>
        [SFL("Start Of Linear Tip Relief Roll Distance", MeasurementType.Length)]
        public double YQAT
        {
            get => REGT.HGV(StartFactor(JRAT, 0.0));
            set => JRAT = REGT.EGV(REGT.TGV(value));
        }

        [SFL("Start Of Parabolic Tip Relief Roll Distance", MeasurementType.Length)]
        public double HRAT
        {
            get => REGT.HGV(StartFactor(XRAT, 0.0));
            set => XRAT = REGT.EGV(REGT.TGV(value));
        }

        /// <summary>
        /// Roll distances of the evaluation range.
        /// </summary>
        public DoubleRange XQAT
        {
            get
            {
                double lower = REGT.HGV(KMGT);
                double upper = REGT.HGV(CMGT);
                return new DoubleRange(Math.Min(lower, upper), Math.Max(lower, upper));
            }
        }

        /// <summary>
        /// Measured modification over the roll parameter; a flat zero line until data is given.
        /// </summary>
        public CEN AMGT
        {
            get
            {
                if (measuredData == null || measuredData.Count < 2)
                {
                    measuredData = new CEN();
                    foreach (double factor in new DoubleRange(0, 1).GriddedValues(40))
                    {
                        measuredData.FGO(factor, 0);
                    }
                }
                return measuredData;
            }
            set
            {
                measuredData = value;
                PGV();
            }
        }

        /// <summary>
        /// Takes measured data and uses it in place of the specified modification.
        /// </summary>
        public void OQGT(CEN data)
        {
            measuredData = data;
            useMeasuredData = data != null;
        }

        public override bool STV => XMGT || SUGT != 0 || DJGT != 0 || EJGT != 0 || UJGT != 0 || JJGT != 0 || MJGT != 0;

        /// <summary>
        /// The roll parameter of a relief start given as a diameter; no start given leaves the
        /// relief out (its end factor).
        /// </summary>
        private double StartFactor(double diameter, double none)
        {
            return double.IsNaN(diameter) || diameter <= 0.0 ? none : Math.Max(0.0, Math.Min(1.0, REGT.JGV(diameter)));
        }

        /// <summary>
        /// Slope across the evaluation range, zero at its middle: the whole slope from the root end
        /// of the range to its tip end.
        /// </summary>
        private double SlopeContribution(double factor)
        {
            double span = CMGT - KMGT;
            if (span <= 0)
            {
                return 0;
            }
            return SUGT * (0.5 - (factor - KMGT) / span);
        }

        /// <summary>
        /// Parabola through the evaluation limits, -DJGT at both and 0 at the middle of the range.
        /// </summary>
        private double CrowningContribution(double factor)
        {
            double span = CMGT - KMGT;
            if (span <= 0)
            {
                return 0;
            }
            return -DJGT * (1.0 + 4.0 * (factor - KMGT) * (factor - CMGT) / (span * span));
        }

        private static double TipRelief(double amount, double start, double factor, int power)
        {
            if (amount == 0 || start <= 0 || factor >= start)
            {
                return 0;
            }
            return -amount * Math.Pow((start - factor) / start, power);
        }

        private static double RootRelief(double amount, double start, double factor, int power)
        {
            if (amount == 0 || start >= 1 || factor <= start)
            {
                return 0;
            }
            return -amount * Math.Pow((factor - start) / (1.0 - start), power);
        }

        /// <summary>
        /// Total modification at a roll parameter; measured data replaces every specified term.
        /// </summary>
        public double BTV(double factor)
        {
            if (XMGT)
            {
                return AMGT.YNUG(factor);
            }
            return SlopeContribution(factor) + CrowningContribution(factor)
                + TipRelief(EJGT, StartFactor(JRAT, 0.0), factor, 1)
                + RootRelief(UJGT, StartFactor(MRAT, 1.0), factor, 1)
                + TipRelief(JJGT, StartFactor(XRAT, 0.0), factor, 2)
                + RootRelief(MJGT, StartFactor(ERAT, 1.0), factor, 2);
        }

        /// <summary>
        /// Total modification at a roll distance.
        /// </summary>
        public double NQAT(double rollDistance) => BTV(REGT.TGV(rollDistance));

        /// <summary>
        /// The slope part of the modification at a roll distance.
        /// </summary>
        public double OQAT(double rollDistance) => XMGT ? 0.0 : SlopeContribution(REGT.TGV(rollDistance));

        /// <summary>
        /// The largest depth of material that the modification takes off.
        /// </summary>
        public double GEGT => Cache.LT("MaximumRelief", () => DoubleRange.GriddedValues(0, 1, YDM.LYY.WWXT).Max(f => -BTV(f)));

        public void ZHV(XmlElement parent)
        {
            var node = HRV.WT(parent, "ProfileModification");
            AUL.ET(node, this);
        }

        public override string ToString() => "ProfileModification";
    }
}
