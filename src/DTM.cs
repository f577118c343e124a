using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.Exceptions;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using Cylindrical = CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// Various options for how a tooth thickness specification can be calculated
    /// </summary>
    [Description("Tooth Thickness Specification Base")]
    public abstract class DTM : DQG, TQG, TTV, RUL, QUL, HNV, IEquatable<DTM>
    {
        /// <summary>
        /// The normal tooth thickness at reference diameter
        /// </summary>
        private readonly JGM<XIV> normalThickness;

        /// <summary>
        /// Chordal span thickness
        /// </summary>
        private readonly JGM<XIV> chordalSpan;

        /// <summary>
        /// Over Ball thickness
        /// </summary>
        private readonly JGM<XIV> overBalls;

        /// <summary>
        /// Transverse thickness
        /// </summary>
        private readonly JGM<XIV> transverseThickness;

        /// <summary>
        /// The profile shift
        /// </summary>
        private readonly JGM<XIV> profileShift;

        /// <summary>
        /// The ball diameter used for measuring Over Balls thickness
        /// </summary>
        [BJV("DiameterOfBalls")]
        private double ballDiameter = double.NaN;

        /// <summary>
        /// Flag indicating whether the ball diameter was specified by the user
        /// </summary>
        [BJV("UseUserSpecifiedBallDiameter")]
        private bool useUserSpecifiedBallDiameter;

        /// <summary>
        /// Whether the number of teeth for chordal span thickness measurement is specified by the user
        /// </summary>
        [BJV("UseUserSpecifiedNumberOfTeethForChordalSpanTest")]
        private bool useUserSpecifiedChordalSpanTeeth;

        /// <summary>
        /// The number of teeth for chordal span thickness measurement
        /// </summary>
        [BJV("UserSpecifiedNumberOfTeethForChordalSpanTest")]
        private int userSpecifiedChordalSpanTeeth = 3;

        /// <summary>
        /// The diameter at which the thickness is measured
        /// </summary>
        [BJV("ThicknessMeasurementDiameter")]
        private Overridable<double> thicknessMeasurementDiameter = new Overridable<double>();

        /// <summary>
        /// The protuberance of the shaper cutter that cuts the thickness
        /// </summary>
        [BJV("ShaperCutterProtuberance")]
        private Overridable<double> shaperCutterProtuberance = new Overridable<double>();

        /// <summary>
        /// Set where the fit system (DIN 3967) gives the accuracy, so none is worked out from the tolerance
        /// </summary>
        [BJV("DoNotCalculateBestAvailableAccuracy")]
        private bool doNotCalculateBestAvailableAccuracy;

        public Overridable<double> ShaperCutterProtuberance
        {
            get { return shaperCutterProtuberance; }
            set { shaperCutterProtuberance = value; }
        }

        public bool DoNotCalculateBestAvailableAccuracy
        {
            get { return doNotCalculateBestAvailableAccuracy; }
            set { doNotCalculateBestAvailableAccuracy = value; }
        }

        /// <summary>
        /// The normal tooth thickness at the thickness measurement diameter
        /// </summary>
        private readonly JGM<XIV> normalThicknessAtDiameter;

        /// <summary>
        /// The transverse thickness at the thickness measurement diameter
        /// </summary>
        private readonly JGM<XIV> transverseThicknessAtDiameter;

        [UEV]
        private KQG solver;

        /// <summary>
        /// A cache of the various thickness calculation objects
        /// </summary>
        [UEV]
        private List<JGM<XIV>> thicknessCalculations;

        /// <summary>
        /// The profile shift coefficient
        /// </summary>
        [UEV]
        private JGM<MPV> profileShiftCoefficient;

        /// <summary>
        /// The user specified tooth thickness type
        /// </summary>
        private JQG specifiedThicknessTypes;

        /// <summary>
        /// The specified tooth thickness values
        /// </summary>
        private EMM specifiedToothThicknessValues;

        /// <summary>
        /// The gear this tooth thickness calculator is attached to
        /// </summary>
        private readonly JYM gear;

        protected abstract void PFL(EMM P);

        /// <summary>
        /// Public accessor of the tooth thicknesses
        /// </summary>
        public abstract MathUtility.VectorND QSO { get; set; }

        public abstract int RSO { get; }

        /// <summary>
        /// Takes the user supplied measurements and reduces them to the core solve parameters
        /// </summary>
        public abstract EMM HCL(EMM P);

        public abstract double IFL(Cylindrical.ThicknessType P, ToleranceMeasurement TT);

        /// <summary>
        /// Get and Set profile shift coefficient
        /// </summary>
        protected abstract double NFL { get; set; }

        /// <summary>
        /// Get and Set gear tooth thickness at reference diameter
        /// </summary>
        protected abstract double OFL { get; set; }

        /// <summary>
        /// DTM Constructor
        /// </summary>
        protected DTM(JYM P, KQG TT)
        {
            gear = P;
            HCXT = new EMM();
            WGXT = TT;

            normalThickness = new JGM<XIV>(Cylindrical.ThicknessType.NormalThickness, this);

            chordalSpan = new JGM<XIV>(Cylindrical.ThicknessType.ChordalSpan, this);

            overBalls = new JGM<XIV>(Cylindrical.ThicknessType.OverBalls, this);

            transverseThickness = new JGM<XIV>(Cylindrical.ThicknessType.TransverseThickness, this);

            profileShift = new JGM<XIV>(Cylindrical.ThicknessType.ProfileShift, this);

            normalThicknessAtDiameter = new JGM<XIV>(Cylindrical.ThicknessType.NormalThicknessAtDiameter, this);

            transverseThicknessAtDiameter = new JGM<XIV>(Cylindrical.ThicknessType.TransverseThicknessAtDiameter, this);
        }

        /// <summary>
        /// A translatable base name that can be used for the calculated value end
        /// </summary>
        [ParameterDescription("mating gear name")]
        public static readonly TranslatableString1Parameter EUE = "Calculated from {0}";

        protected void SKXT(XmlElement P)
        {
            HRV.UG(P, this);

            XmlElement options = P["ToleranceInputOptions"];
            HRV.XG(options, "InputSpecifiedBy", this, out List<Cylindrical.ThicknessType> inputTypes);

            // For files that carry option children and meet the LBO.JT test, the nominal input
            // type is cleared, so the nominal thickness is no longer taken as user specified. CHM
            // instances keep theirs.
            if (options.HasChildNodes && LBO.JT(HRV.HG(options.OwnerDocument).FG, ZGV.AT))
            {
                bool isExempt = this is CHM;
                if (!isExempt)
                {
                    inputTypes[QQG.P(ToleranceMeasurement.Nominal)] = Cylindrical.ThicknessType.Unspecified;
                }
            }

            // The loaded input types replace the current ones through HFL rather than through the
            // JQXT setter, so OnThicknessTypesChanged is not raised from here.
            JQXT.HFL(inputTypes);
        }

        [BJV("SpecifiedToothThicknessValues")]
        protected internal EMM HCXT
        {
            get
            {
                return specifiedToothThicknessValues;
            }

            protected set
            {
                specifiedToothThicknessValues = value;
            }
        }

        protected JYM TCXT
        {
            get
            {
                return gear;
            }
        }

        public EYM GCXT
        {
            get
            {
                return TCXT;
            }
        }

        /// <summary>
        /// Gets the normal tooth thickness
        /// </summary>
        [Browsable(false), Description("Normal tooth thickness at the reference diameter")]
        public JGM<XIV> WTXT
        {
            get
            {
                return normalThickness;
            }
        }

        /// <summary>
        /// Gets the normal tooth thickness at thickness measurement diameter
        /// </summary>
        [Browsable(false)]
        public JGM<XIV> DCXT
        {
            get
            {
                return normalThicknessAtDiameter;
            }
        }

        [Browsable(false)]
        public JGM<XIV> UCXT
        {
            get
            {
                return chordalSpan;
            }
        }

        [Browsable(false)]
        public JGM<XIV> MCXT
        {
            get
            {
                return overBalls;
            }
        }

        [Browsable(false), Description("Transverse tooth thickness at the reference diameter")]
        public JGM<XIV> ECXT
        {
            get
            {
                return transverseThickness;
            }
        }

        /// <summary>
        /// Gets the transverse tooth thickness at thickness measurement diameter
        /// </summary>
        [Browsable(false)]
        public JGM<XIV> JCXT
        {
            get
            {
                return transverseThicknessAtDiameter;
            }
        }

        [Browsable(false)]
        public IReadOnlyList<JGM<XIV>> QCXT
        {
            get
            {
                if (thicknessCalculations == null)
                {
                    thicknessCalculations = new List<JGM<XIV>>
                    {
                        normalThickness, chordalSpan, overBalls, transverseThickness, profileShift, normalThicknessAtDiameter, transverseThicknessAtDiameter
                    };
                }
                return thicknessCalculations;
            }
        }
        
        /// <summary>
        /// Gets the profile shift coefficient
        /// </summary>
        [Browsable(false)]
        public JGM<MPV> WNJT
        {
            get
            {
                if (profileShiftCoefficient == null)
                {
                    profileShiftCoefficient = new JGM<MPV>(Cylindrical.ThicknessType.ProfileShiftCoefficient, this);
                }
                return profileShiftCoefficient;
            }
        }

        /// <summary>
        /// Gets the profile shift
        /// </summary>
        [Browsable(false)]
        public JGM<XIV> RCXT
        {
            get
            {
                return profileShift;
            }
        }

        public EMM KCXT
        {
            get
            {
                EMM values = new EMM(HCXT);

                return values;
            }

            set
            {
                // Assigning an equal value is a no-op, so PFL, the copy and any side effects are
                // skipped.
                if (value.Equals(HCXT))
                {
                    return;
                }

                // PFL sees the new values before they are stored, while HCXT still holds the old
                // ones.
                PFL(value);

                // The stored values are a copy, and the getter also hands out a copy, so callers
                // can never alter the stored values without going through this setter.
                EMM values = new EMM(value);
                HCXT = values;
            }
        }

        /// <summary>
        /// Get the calculation type used for the tooth measurements
        /// </summary>
        public IReadOnlyDictionary<ToleranceMeasurement, Cylindrical.ThicknessType> CCXT
        {
            get
            {
                return JQXT;
            }
        }

        protected internal JQG JQXT
        {
            get
            {
                return specifiedThicknessTypes;
            }
            protected set
            {
                SSO.P(value, ref specifiedThicknessTypes, OnThicknessTypesChanged);
            }
        }

        public void LGXT()
        {
            WGXT = null;
        }

        public KQG WGXT
        {
            get
            {
                return solver;
            }

            // The old solver gets two calls from this instance before it is replaced, and the new
            // solver gets two after. Assigning null, as LGXT does, only runs the first pair.
            private set
            {
                if (solver != null)
                {
                    solver.ET(this);
                    solver.MT(this);
                }
                solver = value;
                if (solver != null)
                {
                    solver.UT(this);
                    solver.DT(this);
                }
            }
        }

        void RUL.AddExtraXmlTo(XmlElement P, TaskProgress TT, bool GT, bool DT)
        {
            XmlElement options = HRV.WT(P, "ToleranceInputOptions");
            AUL.RT(options, JQXT.SCL(), "InputSpecifiedBy", false);
        }

        /// <summary>
        /// Initialisation of the tooth thickness
        /// </summary>
        internal virtual void BCL()
        {
        }

        /// <summary>
        /// Returns a range for each thickness value
        /// </summary>
        public IEnumerable<DoubleRange> KSO()
        {
            bool limitedByBalls = QVB.Overridden && CCXT.Any(pair => pair.Value == Cylindrical.ThicknessType.OverBalls);
            // With a user ball diameter and any measurement specified over balls, the limit
            // becomes the thickness given by ICXT for that ball. Otherwise it is the open extreme,
            // whose sign depends on CGM.PG(TCXT).
            double extreme = limitedByBalls ? ICXT(OverridableBase<double>.TGUG(QVB)) : CGM.PG(TCXT) ? double.MaxValue : double.MinValue;
            // When CGM.PG holds, the range is bounded above by the extreme. Otherwise it is
            // bounded below, so only one side of each thickness is ever limited.
            DoubleRange range = CGM.PG(TCXT) ? DoubleRange.CreateRangeExplicit(double.MinValue, extreme) : DoubleRange.CreateRangeExplicit(extreme, double.MaxValue);

            // The same range is repeated once for each of the RSO thickness values.
            for (int i = 0; i < RSO; i++)
            {
                yield return range;
            }
        }

        /// <summary>
        /// Returns a copy of the mode estimated thicknesses based on the current tooth
        /// </summary>
        MQG DQG.LSO()
        {
            EMM thicknesses = new EMM();
            foreach (ToleranceMeasurement measurement in EMM.ADE)
            {
                // Measurements whose type is Calculated, SpecifiedElsewhere, SpecifiedExternally
                // (a standard or the owner's tolerance gives it) or Unspecified are left empty.
                // Every other measurement is evaluated from the current tooth.
                switch (UYTT(measurement))
                {
                    case Cylindrical.ThicknessType.Calculated:
                    case Cylindrical.ThicknessType.SpecifiedElsewhere:
                    case Cylindrical.ThicknessType.SpecifiedExternally:
                    case Cylindrical.ThicknessType.Unspecified:
                        break;

                    default:
                        thicknesses[measurement] = IFL(UYTT(measurement), measurement);
                        break;
                }
            }

            return thicknesses;
        }

        /// <summary>
        /// Returns the tooth thickness type used for the measurement base
        /// </summary>
        public Cylindrical.ThicknessType UYTT(ToleranceMeasurement P)
        {
            return JQXT.UYTT(P);
        }

        /// <summary>
        /// Returns a copy of the mode estimated thicknesses based on the explicit supplied thickness values
        /// </summary>
        public MQG WSO()
        {
            EMM thicknesses = VGXT();
            return GCL(thicknesses);
        }

        internal virtual void SKL()
        {
            TGXT();
        }

        protected void TGXT()
        {
            EMM thicknesses = VGXT();
            KCXT = thicknesses;
        }

        public EMM VGXT()
        {
            // Hook into derived types
            return HCL(KCXT);
        }

        public virtual EMM GCL(EMM P)
        {
            return new EMM(P);
        }

        /// <summary>
        /// Diameter of the balls used to measure the thickness
        /// </summary>
        [Browsable(false)]
        [Description("Calculated value is based on average diameter between tip and the root form")]
        public OverridableBase<double> QVB
        {
            get
            {
                OverridableDynamic<double> diameter = new OverridableDynamic<double>
                {
                    CalculatedString = "From Form Diameters",
                    Overridden = useUserSpecifiedBallDiameter
                };
                if (useUserSpecifiedBallDiameter)
                {
                    diameter.OverrideValue = ballDiameter;
                }
                diameter.WYRG(CalculatedBallDiameter);
                return diameter;
            }

            set
            {
                // The sign check runs only when the value is overridden. A calculated value is
                // never rejected here.
                if (value.Overridden && OverridableBase<double>.TGUG(value) < 0d)
                {
                    throw new ArgumentException("Ball diameter cannot be negative.");
                }

                // The follow-up work runs only when OYRG reports a change, so setting the same
                // ball diameter again does not trigger a re-solve.
                if (value.OYRG(ref useUserSpecifiedBallDiameter, ref ballDiameter, false))
                {
                    MCXT.IOO();
                    // When the ball diameter no longer allows an over-balls calculation, every
                    // measurement specified over balls is cleared and set to Unspecified before
                    // the re-solve.
                    ACXT(XCXT, Cylindrical.ThicknessType.OverBalls);
                }
            }
        }

        private double CalculatedBallDiameter()
        {
            // The calculated ball diameter is sized for the mid form diameter, the average of the
            // two form diameters LOV and QWO; for example, LOV 100 and QWO 90 give 95.
            double formDiameter = 0.5d * (TCXT.LOV + TCXT.QWO);
            double diameter = LCXT(formDiameter);

            // Truncate the ball diameter to a multiple of 1/20000
            return (int)(diameter * 20000d) / 20000d;
        }

        /// <summary>
        /// Determines whether the over balls thickness can be calculated
        /// </summary>
        public bool XCXT
        {
            get
            {
                // The ball must exceed OCXT when CGM.PG holds, and LimitingBallDiameter otherwise.
                // Being equal to the limit is not enough, and a calculated ball diameter never
                // passes.
                double limit = CGM.PG(TCXT) ? OCXT : LimitingBallDiameter;

                return QVB.Overridden && OverridableBase<double>.TGUG(QVB) > limit;
            }
        }

        protected void ACXT(bool P, params Cylindrical.ThicknessType[] TT)
        {
            // The specified values are cleared only when P is false. In every case the
            // specification is re-solved and a change is raised.
            if (!P)
            {
                EMM thicknesses = KCXT;
                foreach (ToleranceMeasurement measurement in EMM.ADE)
                {
                    if (TT.Contains(CCXT[measurement]))
                    {
                        thicknesses[measurement] = null;
                        JQXT[measurement] = Cylindrical.ThicknessType.Unspecified;
                    }
                }

                KCXT = thicknesses;
            }

            ReSolve();

            MSW();
        }

        public double ICXT(double P)
        {
            return (Math.PI - CGM.LG(TCXT) * XBP.NU(CGM.UT(TCXT))) * GCXT.UBO - P / Math.Cos(GCXT.JBO);
        }

        public bool PCXT(FXL P)
        {
            ISV<DTM, OverridableBase<double>> check = PXL.TT(P, this, x => x.QVB);

            if (check.NT(OCXT, 0d))
            {
                check.QT.YBRG = MinimumBallDiameterFixes;
            }

            if (check.AT(NCXT, 0d))
            {
                check.QT.YBRG = MaximumBallDiameterFixes;
            }

            return true;
        }

        public double NCXT
        {
            get
            {
                return LCXT(TCXT.LOV);
            }
        }

        public double OCXT
        {
            get
            {
                return LCXT(TCXT.QWO);
            }
        }

        private double LimitingBallDiameter
        {
            get
            {
                return LCXT(CGM.DT(TCXT));
            }
        }

        public double LCXT(double P)
        {
            return CGM.TG(TCXT, P, OverridableBase<double>.TGUG(WTXT.ROXT));
        }

        public double WCXT(double P)
        {
            return CGM.UG(TCXT, P, OverridableBase<double>.TGUG(QVB));
        }

        public virtual void ReSolve()
        {
            // When no thickness type is specified (RYTT is zero or less), there is nothing to
            // solve, so both the BCL reset and the solver call are skipped.
            if (PKL)
            {
                return;
            }

            BCL();

            // The result of the solve is not checked here, whereas YGXT rolls back when the solve
            // fails.
            WGXT.CT(WSO(), this);

            SKL();
        }

        protected void YCXT(EMM P, ToleranceMeasurement TT, Cylindrical.ThicknessType GT)
        {
            // A measurement given elsewhere, externally, or by nothing, has no value here (DQG.LSO
            // leaves it out the same way), so its slot is cleared.
            switch (UYTT(TT))
            {
                case Cylindrical.ThicknessType.Calculated:
                case Cylindrical.ThicknessType.SpecifiedElsewhere:
                case Cylindrical.ThicknessType.SpecifiedExternally:
                case Cylindrical.ThicknessType.Unspecified:
                    P[TT] = null;
                    return;
            }

            // If the type can be specified, an empty slot is filled from the tooth and an existing
            // value is kept. If it cannot, the slot is cleared.
            if (EMM.QSXT(UYTT(TT)))
            {
                // Fill this measurements slot and just carry on
                if (P[TT] == null)
                {
                    P[TT] = IFL(GT, TT);
                }
            }
            else
            {
                P[TT] = null;
            }
        }

        /// <summary>
        /// After a solve the next type in the sequence needs to be resolved as the thickness may have changed during the solve
        /// </summary>
        protected void ZCL()
        {
            // SKL re-stores the reduced values first, so VFL and the observers see the state after
            // the solve.
            SKL();
            VFL();
            MSW();
        }

        protected virtual void VFL()
        {
        }

        private int CalculateChordalSpanTeeth()
        {
            double teeth = Math.Abs(YZU.GT(TCXT));

            // Number of teeth spanned for the chordal span measurement
            int spanTeeth = (int)(teeth / Math.PI * Math.Acos(teeth * Math.Cos(GCXT.JBO) / (teeth + 2d * OverridableBase<double>.TGUG(WNJT.ROXT))) + 0.5d);

            // And make sure the answer falls in the supported range
            return Math.Min(Math.Max(spanTeeth, SCXT), HFXT);
        }

        /// <summary>
        /// Forced chordal span tooth count
        /// </summary>
        public OverridableBase<int> BCXT
        {
            get
            {
                OverridableDynamic<int> teeth = new OverridableDynamic<int>
                {
                    CalculatedString = "From Number of Teeth",
                    Overridden = useUserSpecifiedChordalSpanTeeth
                };
                if (useUserSpecifiedChordalSpanTeeth)
                {
                    teeth.OverrideValue = userSpecifiedChordalSpanTeeth;
                }
                teeth.WYRG(CalculateChordalSpanTeeth);
                return teeth;
            }

            set
            {
                // Only a negative override is rejected here. Counts outside SCXT..HFXT are
                // reported by ZCXT instead.
                if (value.Overridden && OverridableBase<int>.TGUG(value) < 0)
                {
                    throw new ArgumentException("Number of teeth for chordal span cannot be negative.");
                }

                if (value.OYRG(ref useUserSpecifiedChordalSpanTeeth, ref userSpecifiedChordalSpanTeeth, false))
                {
                    UCXT.IOO();
                    // When the override is removed, chordal span measurements are cleared back to
                    // Unspecified, because they depended on the forced count.
                    ACXT(useUserSpecifiedChordalSpanTeeth, Cylindrical.ThicknessType.ChordalSpan);
                }
            }
        }

        public bool ZCXT(FXL P)
        {
            ISV<DTM, OverridableBase<int>> check = PXL.TT(P, this, x => x.BCXT);

            if (check.NT(SCXT, 0d))
            {
                check.QT.YBRG = MinimumSpanTeethFixes;
            }

            if (check.AT(HFXT, 0d))
            {
                check.QT.YBRG = MaximumSpanTeethFixes;
            }

            return true;
        }

        /// <summary>
        /// Minimum number of teeth that can be used to measure chordal span
        /// </summary>
        public int SCXT
        {
            get
            {
                // The lower limit is rounded up and the upper limit is rounded down, so both ends
                // are whole tooth counts inside the real-valued limits.
                int minimum = (int)Math.Ceiling(TFXT(false));
                return minimum;
            }
        }

        /// <summary>
        /// Maximum number of teeth that can be used to measure chordal span
        /// </summary>
        public int HFXT
        {
            get
            {
                int maximum = (int)Math.Floor(TFXT(true));
                return maximum;
            }
        }

        /// <summary>
        /// Calculates the limiting number of teeth spanned for a chordal span measurement
        /// </summary>
        public double TFXT(bool P, double? TT = default)
        {
            double diameter, thickness;

            // When CGM.PG matches P, the QWO diameter is paired with the KOXT thickness. Otherwise
            // the LOV diameter is paired with QOXT.
            if (CGM.PG(TCXT) == P)
            {
                diameter = TCXT.QWO;
                thickness = OverridableBase<double>.TGUG(WTXT.KOXT);
            }
            else
            {
                diameter = TCXT.LOV;
                thickness = OverridableBase<double>.TGUG(WTXT.QOXT);
            }

            // A null TT is treated as zero. For the upper limit (P true) the diameter is reduced
            // by TT times UBO, and for the lower limit it is increased.
            TT = TT == null ? 0d : TT;
            double sign = P ? -1 : 1;
            double adjustedDiameter = Math.Abs(diameter) + sign * TT.Value * GCXT.UBO;

            double span = 2 * CGM.ED(TCXT, adjustedDiameter) / Math.Cos(CGM.MT(TCXT));

            double baseThickness = CGM.QG(TCXT, CGM.DT(TCXT), thickness);

            // Calculate the number of teeth required
            double teeth = (span - CGM.IG(TCXT) * baseThickness) / CGM.BT(TCXT) + (CGM.PG(TCXT) ? 0 : 1);

            return teeth;
        }

        protected double GFXT(double P)
        {
            return CGM.ST(TCXT, P, OverridableBase<int>.TGUG(BCXT));
        }

        protected double DFXT(double P)
        {
            return CGM.QG(TCXT, CGM.IG(TCXT) * OverridableBase<double>.TGUG(MFXT), P);
        }

        protected double UFXT(double P)
        {
            return CGM.RG(TCXT, CGM.IG(TCXT) * OverridableBase<double>.TGUG(MFXT), P);
        }

        /// <summary>
        /// Gets or sets the diameter at which the thickness is measured.
        /// </summary>
        public Overridable<double> MFXT
        {
            get
            {
                thicknessMeasurementDiameter.SetCalculatedValue(Math.Abs(CGM.RT(TCXT)), "From Reference Diameter");

                return thicknessMeasurementDiameter;
            }

            set
            {
                // Zero is rejected as well as negative values, but only when the diameter is
                // overridden.
                if (value.Overridden && OverridableBase<double>.TGUG(value) <= 0d)
                {
                    string message = "Specified Diameter for Thickness Measurement must be greater than 0.";
                    throw new ArgumentException(message);
                }

                // The measurement-diameter thicknesses are invalidated and re-solved only when the
                // value actually changes.
                if (OverridableBase<double>.TRGT(value, thicknessMeasurementDiameter))
                {
                    thicknessMeasurementDiameter = value;

                    DCXT.IOO();
                    JCXT.IOO();

                    ACXT(value.Overridden, Cylindrical.ThicknessType.TransverseThicknessAtDiameter, Cylindrical.ThicknessType.NormalThicknessAtDiameter);
                }
            }
        }

        /// <summary>
        /// Force change the solve type of the gear
        /// </summary>
        public void YGXT(Cylindrical.ThicknessType P, ToleranceMeasurement TT, bool GT, double DT)
        {
            // Assign the solve type
            JQXT[TT] = GT ? P : Cylindrical.ThicknessType.Unspecified;
            EMM thicknesses = VGXT();

            // LFL decides the slot value: null if the type cannot be specified, a value computed
            // from the tooth if the slot was Unspecified, and DT otherwise.
            thicknesses[TT] = LFL(TT, DT);

            // When the type is being cleared, the values are stored and reduced before the solve.
            if (!GT)
            {
                KCXT = thicknesses;
                SKL();
            }

            // Try and solve
            EMM solveInput = GCL(thicknesses);
            BCL();
            bool solved = WGXT.CT(solveInput, this);
            if (!solved)
            {
                // If the solve fails roll back the solve type
                JQXT[TT] = Cylindrical.ThicknessType.Unspecified;
                BCL();
                throw new ArgumentOverConstrainsSystemException();
            }

            // The new values are committed only after a successful solve.
            KCXT = thicknesses;
            ZCL();
        }

        protected virtual double? LFL(ToleranceMeasurement P, double TT)
        {
            double? value = TT;
            // An externally specified measurement is no target of this specification.
            if (!EMM.QSXT(UYTT(P)) || UYTT(P) == Cylindrical.ThicknessType.SpecifiedExternally)
            {
                value = null;
            }
            else if (CCXT[P] == Cylindrical.ThicknessType.Unspecified)
            {
                value = IFL(UYTT(P), P);
            }

            return value;
        }

        public virtual string TCL(ToleranceMeasurement P)
        {
            return null;
        }

        /// <summary>
        /// Message to the observers that this object has changed
        /// </summary>
        protected void MSW()
        {
            QEV.LT(Changed, this);
        }

        public event EventHandler Changed;

        private void OnThicknessTypesChanged(object sender, EventArgs e)
        {
            // A change of input types makes every cached thickness calculation, and the
            // coefficient, stale.
            WNJT.IOO();
            foreach (JGM<XIV> calculation in QCXT)
            {
                calculation.IOO();
            }
        }

        public CLU JFXT(Cylindrical.ThicknessType P)
        {
            switch (P)
            {
                case Cylindrical.ThicknessType.NormalThickness:
                    return WTXT;
                case Cylindrical.ThicknessType.ChordalSpan:
                    return UCXT;
                case Cylindrical.ThicknessType.OverBalls:
                    return MCXT;
                case Cylindrical.ThicknessType.TransverseThickness:
                    return ECXT;
                case Cylindrical.ThicknessType.ProfileShiftCoefficient:
                    return WNJT;
                case Cylindrical.ThicknessType.ProfileShift:
                    return RCXT;
                case Cylindrical.ThicknessType.NormalThicknessAtDiameter:
                    return DCXT;
                case Cylindrical.ThicknessType.TransverseThicknessAtDiameter:
                    return JCXT;
                default:
                    throw JMV.EG<Cylindrical.ThicknessType>(P);
            }
        }

        protected bool JGXT(ToleranceMeasurement P)
        {
            // This is true when the measurement's entry in CCXT is Unspecified while UYTT for it
            // is neither SpecifiedElsewhere nor Unspecified.
            return CCXT[P] == Cylindrical.ThicknessType.Unspecified && UYTT(P) != Cylindrical.ThicknessType.SpecifiedElsewhere && UYTT(P) != Cylindrical.ThicknessType.Unspecified;
        }

        public bool QFXT
        {
            get
            {
                return JGXT(ToleranceMeasurement.Tolerance);
            }
        }

        public FHM AYTT()
        {
            return new SpecificationSnapshot(this);
        }

        private sealed class SpecificationSnapshot : FHM
        {
            private readonly DTM source;

            public SpecificationSnapshot(DTM specification)
                : base(specification.TCXT, specification.JQXT.AYTT(), new KQG())
            {
                source = specification;
            }

            public override double IFL(Cylindrical.ThicknessType P, ToleranceMeasurement TT)
            {
                return source.IFL(P, TT);
            }
        }

        /// <summary>
        /// Store a copy
        /// </summary>
        public QUL SCL()
        {
            return new TBU
            {
                CPFT = new EMM(HCXT),
                FPFT = JQXT.SCL()
            };
        }

        /// <summary>
        /// Restore from memento
        /// </summary>
        public void HFL(QUL P)
        {
            TBU memento = (TBU)P;

            // loading previously created snapshot.
            HCXT = memento.CPFT;
            // The memento's values object is assigned directly, not copied, so restoring the same
            // memento twice shares that object.
            JQXT.HFL(memento.FPFT);
        }

        internal void RFXT()
        {
            BCL();

            // A reset clears the types and values first, then the overrides. Those property
            // setters may re-solve, which finds nothing specified.
            JQXT.JWS();
            HCXT = new EMM();
            BCXT = new Overridable<int>();
            QVB = new Overridable<double>();
        }

        public bool PKL
        {
            get
            {
                return specifiedThicknessTypes.RYTT <= 0;
            }
        }

        public bool KFXT(FXL P)
        {
            double tolerance = 1e-8;
            ISV<DTM, Overridable<double>> check = PXL.P(P, this, me => me.WTXT.GZTT);
            // The check fails when the value falls below zero beyond a 1e-8 tolerance, and a
            // message then points at the QOXT and KOXT thicknesses.
            if (check.NT(0d, tolerance))
            {
                AHL<DTM, Overridable<double>, Overridable<double>> message = new AHL<DTM, Overridable<double>, Overridable<double>>(WXL.KPN, this, x => x.WTXT.QOXT, x => x.WTXT.KOXT);
                check.QT.WBRG = message;
                return false;
            }

            return true;
        }

        public bool Equals(DTM other)
        {
            if (other == null)
            {
                return false;
            }

            double equalityTolerance = 1E-8;
            double differenceTolerance = 1E-7;

            // The characteristics to compare are contained here
            return AGV.ET(SCL(), other.SCL(), null, equalityTolerance, differenceTolerance);
        }

        protected double CFXT(Cylindrical.ThicknessType P)
        {
            // Every type except ProfileShiftCoefficient is derived from the reference normal
            // thickness OFL; that one is read from NFL.
            switch (P)
            {
                case Cylindrical.ThicknessType.NormalThickness:
                    return OFL;
                case Cylindrical.ThicknessType.ChordalSpan:
                    return GFXT(OFL);
                case Cylindrical.ThicknessType.OverBalls:
                    return WCXT(OFL);
                case Cylindrical.ThicknessType.TransverseThickness:
                    return CGM.RU(TCXT, OFL);
                case Cylindrical.ThicknessType.ProfileShiftCoefficient:
                    return NFL;
                case Cylindrical.ThicknessType.ProfileShift:
                    return CGM.LT(TCXT, OFL);
                case Cylindrical.ThicknessType.NormalThicknessAtDiameter:
                    return DFXT(OFL);
                case Cylindrical.ThicknessType.TransverseThicknessAtDiameter:
                    return UFXT(OFL);
                default:
                    throw JMV.EG<Cylindrical.ThicknessType>(P);
            }
        }

        private IEnumerable<SPV> MinimumBallDiameterFixes()
        {
            return new[] { PropertyFixes.Create<DTM, OverridableBase<double>, Overridable<double>>(this, x => x.QVB, new Overridable<double>(OCXT, true)) };
        }

        private IEnumerable<SPV> MaximumBallDiameterFixes()
        {
            return new[] { PropertyFixes.Create<DTM, OverridableBase<double>, Overridable<double>>(this, x => x.QVB, new Overridable<double>(NCXT, true)) };
        }

        private IEnumerable<SPV> MinimumSpanTeethFixes()
        {
            return new[] { PropertyFixes.Create<DTM, OverridableBase<int>, Overridable<int>>(this, x => x.BCXT, new Overridable<int>(SCXT, true)) };
        }

        private IEnumerable<SPV> MaximumSpanTeethFixes()
        {
            return new[] { PropertyFixes.Create<DTM, OverridableBase<int>, Overridable<int>>(this, x => x.BCXT, new Overridable<int>(HFXT, true)) };
        }
    }
}
