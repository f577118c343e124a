/*
 * Rates an ISO 10300 bevel gear pair through its virtual cylindrical gears. VPG<P> holds the
 * mesh-level inputs (clearance, runout, flank angles, crowning, tip diameter, lubricant,
 * manufacturing and finishing choices) and wraps the container's virtual pinion and wheel in OPG
 * objects. WPG<TT> rates one of those gears: it reads torque, speed and stress from its base,
 * material data through SDV and load-case values through FUV, and combines them into influence
 * factors, permissible stresses, SN curves and safety factors. Derived classes supply the abstract
 * factors FEV, XEV, AEV, IEV, PEV and NEV, which enter the SN curve factors, the permissible
 * stresses and MFDT. The mesh runout selects which settings decide Method B, and that choice
 * decides whether GFDT returns a fixed value or the Method B product.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears.Rating.Iso10300;

namespace CALLEMEX
{
    /// <summary>
    /// Implements the ISO 10300 Virtual cylindrical gear mesh.
    /// </summary>
    [DescriptionAttribute("ISO 10300 Rateable Mesh")]
    public sealed class VPG<P> : MOG where P:TPG
    {
        /// <summary>
        /// Set once in the constructor. It exposes the virtual pinion and wheel that WAGT and YAGT
        /// wrap.
        /// </summary>
        private readonly MPG<P> container;

        private double clearance;

        private double runout;

        /// <summary>
        /// Read by WPG.OCDT, which averages this angle with secondFlankAngle, and by WPG.XCDT,
        /// which picks one of the two. Math.Cos is applied to these angles, so they are in radians.
        /// </summary>
        private double firstFlankAngle;

        private double secondFlankAngle;

        private ProfileCrowningSetting profileCrowning;

        private double tipDiameter;

        private BAP lubrication;

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public MPG<P> BPGT
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Gets or sets the VPG WAGT.
        /// </summary>
        /// <value>The VPG WAGT.</value>
        public new OPG WAGT
        {
            get
            {
                // The cast throws InvalidCastException if the base ever holds a gear object that
                // is not an OPG.
                return (OPG)base.WAGT;
            }
            set
            {
                base.WAGT = value;
            }
        }

        /// <summary>
        /// Gets or sets the YAGT.
        /// </summary>
        /// <value>The YAGT.</value>
        public new OPG YAGT
        {
            get
            {
                return (OPG)base.YAGT;
            }
            set
            {
                base.YAGT = value;
            }
        }

        public double VXTT
        {
            get
            {
                return clearance;
            }
            set
            {
                clearance = value;
            }
        }

        public double DCDT
        {
            get
            {
                return runout;
            }
            set
            {
                runout = value;
            }
        }

        public double ERL
        {
            get { return firstFlankAngle; }
            set
            {
                firstFlankAngle = value;
            }
        }

        public double JRL
        {
            get
            {
                return secondFlankAngle;
            }
            set
            {
                secondFlankAngle = value;
            }
        }

        public ProfileCrowningSetting UCDT
        {
            get { return profileCrowning; }
            set { profileCrowning = value; }
        }

        public double MCDT
        {
            get { return tipDiameter; }
            set { tipDiameter = value; }
        }

        /// <summary>
        /// Gets or sets the YUB.
        /// </summary>
        /// <value>The YUB.</value>
        public BAP YUB
        {
            get { return lubrication; }
            set { lubrication = value; }
        }

        private GleasonCALLEMEXLink.GearMemberManufacturingProcess manufacturingProcess;

        public GleasonCALLEMEXLink.GearMemberManufacturingProcess ECDT
        {
            get { return manufacturingProcess; }
            set { manufacturingProcess = value; }
        }

        private Iso10300FinishingMethods finishingMethod;

        public Iso10300FinishingMethods JCDT
        {
            get { return finishingMethod; }
            set { finishingMethod = value; }
        }

        public bool QCDT
        {
            // RCDT picks which pair of settings is consulted: SZTT when RCDT holds, otherwise
            // HSTT. The result is true only when the chosen one is MethodB.
            get { return RCDT ? BQG.LYY.SZTT == GeneralLoadFactorCalculationMethod.MethodB : BQG.LYY.HSTT == GeneralLoadFactorCalculationMethod.MethodB; }
        }

        public bool RCDT
        {
            // Passes the runout to XBP.WG with a target of 0 and two tolerances of 1e-9. The
            // result steers both QCDT and KCDT.
            get { return XBP.WG(DCDT, 0, 1e-9, 1e-9); }
        }

        public bool KCDT
        {
            // Same selection as QCDT, but applied to the pitting factor settings: TSTT when RCDT
            // holds, otherwise GSTT. WPG.GFDT reads this flag to choose between fixed factor
            // values and the Method B product.
            get { return RCDT ? BQG.LYY.TSTT == PittingFactorCalculationMethod.MethodB : BQG.LYY.GSTT == PittingFactorCalculationMethod.MethodB; }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VPG{P}"/> class.
        /// </summary>
        /// <param name="a">The container holding the virtual pinion and wheel.</param>
        /// <remarks>Also initializes <see cref="VPG{P}.WAGT"/> and <see cref="VPG{P}.YAGT"/> to new instance of <see cref="OPG"/> class.</remarks>
        public VPG(MPG<P> a)
        {
            // The container must already hold its virtual pinion and wheel, because both are
            // wrapped at once. WAGT wraps the pinion, and WPG.CCDT relies on that by comparing
            // references.
            container = a;
            WAGT = new OPG(a.VirtualPinion);
            YAGT = new OPG(a.VirtualWheel);
        }
    }

    /// <summary>
    /// Implements ISO 10300 Single Flank Rating.
    /// </summary>
    [DescriptionAttribute("ISO 10300 Single Flank Rating")]
    public abstract class WPG<TT> : GOG where TT:TPG
    {
        private readonly double module;

        private readonly double meanPitchDiameter;

        protected WPG(OPG P, CPG<TT> a)
            : base(P, a)
        {
            // Module and mean pitch diameter are read from the given gear once, here. They do not
            // follow later changes to IKGT.
            module = P.UBO;
            meanPitchDiameter = P.QEL;
        }

        public new OPG IKGT
        {
            get { return (OPG)base.IKGT; }
            set
            {
                base.IKGT = value;
            }
        }

        protected bool CCDT
        {
            get
            {
                // Reference identity, not value equality. This is true only when the rated gear is
                // the very OPG the mesh created for the virtual pinion.
                return (ReferenceEquals(IKGT, PKGT.WAGT));
            }
        }

        protected bool FCDT
        {
            get
            {
                return IKGT.NKDT.FSGT;
            }
        }

        public new CPG<TT> FUV
        {
            get
            {
                return (CPG<TT>)base.FUV;
            }
            set
            {
                base.FUV = value;
            }
        }

        public new VPG<TT> PKGT
        {
            get
            {
                return (VPG<TT>)base.PKGT;
            }
            set
            {
                base.PKGT = value;
            }
        }

        protected double XCDT(bool P)
        {
            // True picks the second flank angle (JRL). False picks the first (ERL).
            return P ? PKGT.JRL : PKGT.ERL;
        }

        protected abstract double FEV();

        protected abstract double XEV();

        protected abstract double AEV();

        /// <summary>
        /// Used as a length in metres by the size factors. For example, 0.01 here matches a 10 mm
        /// module.
        /// </summary>
        protected double DTDT { get { return module; } }

        [SafeFilePropertyLink("Mean Pitch Diameter", "d<sub>m</sub>", MeasurementType.PitchDiameter)]
        public double QEL
        {
            get
            {
                return meanPitchDiameter;
            }
        }

        /// <summary>
        /// Gets the nominal tangential force.
        /// </summary>
        /// <value>The nominal tangential force.</value>
        [SafeFilePropertyLink("Nominal Tangential Force of Bevel Gears", "F<sub>mt</sub>", MeasurementType.Force)]
        [LocalHelp("ISO 10300-1:2014", "1")]
        public double ACDT
        {
            get
            {
                // F = 2T/dm. For example, TZO 100 and QEL 0.1 give 2000. A zero mean pitch
                // diameter gives infinity.
                return 2 * TZO / QEL;
            }
        }

        /// <summary>
        /// Gets the nominal torque.
        /// </summary>
        /// <value>The nominal torque.</value>
        [LocalHelp("ISO 10300-1:2014", "3")]
        [SafeFilePropertyLink("Nominal Torque", "T", MeasurementType.Torque)]
        public double ICDT
        {
            get
            {
                return TZO;
            }
        }

        /// <summary>
        /// Gets the nominal power.
        /// </summary>
        /// <value>The nominal power.</value>
        [LocalHelp("ISO 10300-1:2014", "4")]
        [SafeFilePropertyLink("Nominal Power", "P", MeasurementType.Power)]
        public double PCDT
        {
            get
            {
                return NKGT;
            }
        }

        /// <summary>
        /// Gets the nominal tangential speed at mean point.
        /// </summary>
        /// <value>The nominal tangential speed at mean point.</value>
        [SafeFilePropertyLink("Nominal Tangential Speed at Mean Point", "v<sub>mt</sub>", MeasurementType.Velocity)]
        [LocalHelp("ISO 10300-1:2014", "5")]
        public double NCDT
        {
            get
            {
                // Half the diameter times the absolute angular speed, so reverse rotation still
                // gives a positive speed. For example, QEL 0.2 and TTO -50 give 5.
                var speed = QEL * Math.Abs(TTO) / 2.0;
                return speed;
            }
        }

        /// <summary>
        /// Gets the relative mass per unit face width reference to line of action.
        /// </summary>
        /// <value>The relative mass per unit face width reference to line of action.</value>
        [LocalHelp("ISO 10300-1:2014", "13")]
        [SafeFilePropertyLink("Relative Mass Per Unit Face Width Reference To Line Of Action", "m<sup>*</sup>", MeasurementType.PowerDensity)]
        public double OCDT
        {
            get
            {
                // Averages the two flank angles. For example, 0.3 and 0.5 rad give 0.4, whose
                // cosine divides the mean pitch diameter before KWP.RT is applied.
                var meanAngle = (PKGT.ERL + PKGT.JRL) * 0.5;
                var result = 0.125 * IKGT.SDV.GWHT * Math.PI * KWP.RT(QEL / Math.Cos(meanAngle));
                return result;
            }
        }

        /// <summary>
        /// Get the single pitch deviation
        /// </summary>
        /// <value>The single pitch deviation.</value>
        [SafeFilePropertyLink("Single Pitch Deviation", "f<sub>pt</sub>", MeasurementType.Length)]
        public Overridable<double> VCDT
        {
            get
            {
                // Takes the overridable deviation held by the gear and writes the value from AHFT,
                // evaluated at the gear's IZO, as its calculated value. This happens on every
                // read.
                var deviation = IKGT.RRV.VCDT;
                deviation.SetCalculatedValue(IKGT.RRV.AHFT(IKGT.IZO));
                return deviation;
            }
        }

        /// <summary>
        /// Gets the allowable contact stress number.
        /// </summary>
        /// <value>The allowable contact stress number.</value>
        [SafeFilePropertyLink("Allowable Contact Stress Number", "σ<sub>Hlim</sub>", MeasurementType.Pressure)]
        public double KPGT
        {
            get
            {
                return SDV.NBO;
            }
        }

        /// <summary>
        /// Gets the allowable stress number bending.
        /// </summary>
        /// <value>The allowable stress number bending.</value>
        [SafeFilePropertyLink("Allowable Stress Number (Bending)","σ<sub>FE</sub>",MeasurementType.Pressure)]
        public double CPGT
        {
            get
            {
                return SDV.BBO;
            }
        }

        /// <summary>
        /// Gets the SDV.
        /// </summary>
        public RZG SDV
        {
            get { return IKGT.SDV; }
        }

        /// <summary>
        /// Gets the ISOMaterial Classification
        /// </summary>
        public ISOMaterialClasses LCDT
        {
            get { return SDV.HCV.XG; }
        }

        /// <summary>
        /// Gets the TTD.
        /// </summary>
        /// <value>The TTD.</value>
        public override TTD ZGV { get { return SDV; } }

        private double SNCurveFactor(FailureModes P)
        {
            // Any failure mode not listed below keeps 0.0 as its factor.
            var result = 0.0;
            switch (P)
            {
                case FailureModes.Bending:
                case FailureModes.ScuffingFlashTemperatureCriterion:
                    // Bending and flash-temperature scuffing use the root-side product: relative
                    // surface condition factor, NEV and the size factor.
                    result = WCDT * NEV() * JFDT;
                    break;
                case FailureModes.Pitting:
                case FailureModes.Contact:
                case FailureModes.ScuffingIntegralTemperatureCriterion:
                    // Pitting (Contact, as the gear ratings ask its damage) and integral-temperature
                    // scuffing share the flank-side product:
                    // lubricant, roughness, speed, work hardening, FEV and XEV factors.
                    result = BCDT * HFDT * JYZ * DFDT * FEV() * XEV();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the SN curve for the desired failure mode.
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public override XIP SGV(FailureModes P)
        {
            XIP CreateCurve(WPG<TT> rating, FailureModes mode)
            {
                // The same factor is passed as both factor arguments of the material's SGV.
                var curve = rating.SDV.SGV(mode, rating.SNCurveFactor(mode), rating.SNCurveFactor(mode));
                return curve;
            }
            // The key carries the mode's integer value, so each failure mode gets its own entry.
            // The local function takes the rating as a parameter instead of capturing this.
            return Cache.LT("SNCurveFor" + (int)P, () => CreateCurve(this, P));
        }

        public override double ESO(FailureModes P, bool a = true, double GT = 1)
        {
            // GT scales the rated stress before it reaches the curve. The default of 1 uses the
            // stress as rated, and OKGT supplies the cycle count.
            return SGV(P).ESO(LGV(P)*GT, OKGT, a, 1);
        }

        protected override double YGV(FailureModes P)
        {
            // Pitting, bending and flash-temperature scuffing return 1. Every other mode returns
            // NaN.
            if (P == FailureModes.Pitting || P == FailureModes.Bending ||
                P == FailureModes.ScuffingFlashTemperatureCriterion)
                return 1;
            return double.NaN;
        }

        protected override double BGV(FailureModes P, double CCT)
        {
            // Returns 1 - 0.01·CCT^-11.81235, floored at 0. For example, CCT 1 gives 0.99, and CCT
            // 1.1 gives about 0.9968. CCT 0 makes the power infinite, so the floor returns 0.
            if (P == FailureModes.Bending)
                return Math.Max(1 - .01 * Math.Pow(CCT, -11.81235), 0);
            // Same form with exponent -20.30553, which rises towards 1 faster as CCT grows. Modes
            // other than bending and pitting return NaN.
            if (P == FailureModes.Pitting)
                return Math.Max(1 - .01 * Math.Pow(CCT, -20.30553), 0);
            return double.NaN;
        }

        /// <summary>
        /// Gets the lowest or average scuffing temperature.
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public override double VGV(FailureModes P)
        {
            // Static strength (ISO 10300-2, -3 with ISO 6336-2, -3): sigma_HP,stat = sigma_Hlim Z_NT,stat Z_W and
            // sigma_FP,stat = sigma_FE Y_NT,stat Y_deltarelT, the static life factors those of the material class
            // (the start of its contact life factor curve, its static bending point); Z_L Z_V Z_R, Z_X, Y_RrelT
            // and Y_X are 1 for static stress.
            if (P == FailureModes.StaticContact)
                return KPGT * ContactLifeFactorCurve(1)[0].ROA * DFDT;
            // Static bending strength is σFE times the static point's factor of the material class
            // times NEV.
            if (P == FailureModes.StaticBending)
                return CPGT * StaticBendingLifeFactorPoint.ROA * NEV();
            if (P == FailureModes.ScuffingIntegralTemperatureCriterion ||
                P == FailureModes.ScuffingFlashTemperatureCriterion)
                return SGV(P).NXMT;
            return base.VGV(P);
        }

        /// <summary>Computes the safety
        /// </summary>
        public override double WGV(FailureModes P)
        {
            // The gear and set ratings ask the contact safety factor under Contact
            // (FlankPittingAndWear); this rating rates it as Pitting.
            if (P == FailureModes.Contact)
            {
                // The mode is remapped before LGV is called, so the stress and the strength both
                // come from Pitting.
                P = FailureModes.Pitting;
            }
            var stress = LGV(P);
            switch (P)
            {
                    case FailureModes.Pitting:
                        // Permissible over actual stress. For example, AEV 1.2e9 against a stress
                        // of 1.0e9 gives a safety of 1.2. A zero stress gives infinity.
                        return AEV() / stress;
                    case FailureModes.Bending:
                        return EFDT / stress;
                    case FailureModes.StaticContact:
                    case FailureModes.StaticBending:
                        // The static strength over the static stress, the load case's.
                        return VGV(P) / stress;
                    case FailureModes.ScuffingIntegralTemperatureCriterion:
                    case FailureModes.ScuffingFlashTemperatureCriterion:
                        return VGV(P) / stress;
            }
            // Modes with no case above report NaN instead of throwing.
            return double.NaN;
        }

        [SafeFilePropertyLink("Relative Surface Condition Factor", "Y<sub>RrelT</sub>", MeasurementType.UnspecifiedRatio)]
        public double WCDT
        {
            get
            {
                return IEV();
            }
        }

        private double LimitedAllowableContactStress
        {
            get
            {
                // Keeps the contact stress number within 850–1200 MPa, given in Pa. This holds the
                // Method B constants ZCDT, SCDT and TFDT within their own ranges whatever the
                // material value is.
                return CALLEMEX.MathUtility.DoubleRange.Clip(KPGT, 850000000, 1200000000);
            }
        }

        /// <summary>
        /// Lubricant Factor using Method B
        /// </summary>
        [LocalHelp("ISO 10300-2:2014", "53")]
        [SafeFilePropertyLink("Lubricant Factor (Method B)", "Z<sub>L</sub>", MeasurementType.UnspecifiedRatio)]
        public double BCDT
        {
            get
            {
                var viscosity = PKGT.YUB.CCDG;
                // Z_L = C_ZL + 4(1 - C_ZL) / RT(1.2 + 134/ν). The viscosity comes from the mesh
                // lubricant, and a zero viscosity makes the inner term infinite.
                var result = ZCDT + 4 * (1.0 - ZCDT) / KWP.RT(1.2 + 134.0 / viscosity);
                return result;
            }
        }

        /// <summary>
        /// Gets the ZCDT.
        /// </summary>
        /// <value>The ZCDT.</value>
        [SafeFilePropertyLink("Constant Lubricant Film Factor C<sub>ZL</sub> (Method B)", "C<sub>ZL</sub>", MeasurementType.UnspecifiedRatio)]
        [LocalHelp("ISO 10300-2:2014", "54")]
        public double ZCDT
        {
            get
            {
                // Linear in the clipped stress number: 850 MPa gives 0.83 and 1200 MPa gives 0.91.
                // For example, 1025 MPa gives 0.87.
                var result = 0.08*(LimitedAllowableContactStress - 850000000)/350000000 + 0.83;
                return result;
            }
        }

        /// <summary>
        /// Speed Factor using Method B.
        /// </summary>
        /// <value>The speed factor.</value>
        [LocalHelp("ISO 10300-2:2014", "55")]
        [SafeFilePropertyLink("Speed Factor (Method B)", "Z<sub>V</sub>", MeasurementType.UnspecifiedRatio)]
        public double JYZ
        {
            get
            {
                var speed = FUV.WUDT;
                // Z_V = C_ZV + 2(1 - C_ZV) / √(0.8 + 32/v). For example, v 10 with C_ZV 0.85 gives
                // √4 = 2 and so Z_V 1.0.
                var result = SCDT + 2*(1 - SCDT)/Math.Sqrt(0.8 + 32/speed);
                return result;
            }
        }

        /// <summary>
        /// Gets the SCDT.
        /// </summary>
        /// <value>The SCDT.</value>
        [LocalHelp("ISO 10300-2:2014", "56")]
        [SafeFilePropertyLink("Constant Speed Factor C<sub>ZV</sub> (Method B)", "C<sub>ZV</sub>", MeasurementType.UnspecifiedRatio)]
        public double SCDT
        {
            get
            {
                // Same slope as ZCDT, offset to 0.85, so the range is 0.85–0.93.
                var result = 0.08*(LimitedAllowableContactStress - 850000000)/350000000 + 0.85;
                return result;
            }
        }

        /// <summary>
        /// Roughness Factor using Method B.
        /// </summary>
        /// <value>The roughness factor.</value>
        [LocalHelp("ISO 10300-2:2014", "58")]
        [SafeFilePropertyLink("Roughness Factor For Contact Stress (Method B)", "Z<sub>R</sub>", MeasurementType.UnspecifiedRatio)]
        public double HFDT
        {
            get
            {
                // The roughness is multiplied by 1e6 to turn metres into micrometres, then 3 µm is
                // divided by it. A roughness of 3e-6 gives a base of 1, and so a factor of 1 for
                // any exponent. Zero roughness makes the base infinite.
                return Math.Pow(3 / (1000000 * FUV.TEDT), TFDT);
            }
        }

        /// <summary>
        /// Gets the CZR.
        /// </summary>
        /// <value>The CZR.</value>
        [LocalHelp("ISO 10300-2:2014", "59")]
        [SafeFilePropertyLink("Constant Roughness Factor C<sub>ZR</sub> (Method B)", "C<sub>ZR</sub>", MeasurementType.UnspecifiedRatio)]
        public double TFDT
        {
            get
            {
                // Falls as the clipped stress number rises: 850 MPa gives 0.15, 1000 MPa gives
                // 0.12 and 1200 MPa gives 0.08.
                return 0.12 + (1000000000 - LimitedAllowableContactStress) / 5000000000;
            }
        }

        /// <summary>
        /// Gets the ZZLZVZR.
        /// </summary>
        /// <value>The ZZLZVZR.</value>
        [SafeFilePropertyLink("Product Of Lubricant Film Influence Factors", "Z<sub>L</sub>Z<sub>V</sub>Z<sub>R</sub>", MeasurementType.UnspecifiedRatio)]
        public double
            GFDT
        {
            get
            {
                // Fixed values apply only when KCDT is false. When Method B is selected, the
                // product at the end is always returned.
                if (!PKGT.KCDT)
                {
                    if (PKGT.JCDT == Iso10300FinishingMethods.Lapped)
                        return 0.92;
                    if (new[] { Iso10300FinishingMethods.Ground, Iso10300FinishingMethods.HardCut }.Contains(PKGT.JCDT))
                    {
                        // Ground or hard-cut flanks get 1 up to a roughness of 4e-6 and 0.92 above
                        // it.
                        return FUV.TEDT <= 4e-6 ? 1 : 0.92;
                    }
                    // The finishing method's zero enum value takes 0.85, and only for the listed
                    // material classes. Repeated entries in the array do not change the result.
                    if (PKGT.JCDT == 0)
                    {
                        if (new[] { ISOMaterialClasses.TempPerAlloyHard, ISOMaterialClasses.TempPerAlloyHard, ISOMaterialClasses.CaseCarbureized, ISOMaterialClasses.CaseCarbureized3, ISOMaterialClasses.IndHard, ISOMaterialClasses.IndHard30, ISOMaterialClasses.Forged, ISOMaterialClasses.Cast, ISOMaterialClasses.Pearlite_42CrMo4, ISOMaterialClasses.BlastFurnace }.Contains(LCDT))
                            return 0.85;
                    }
                }
                // Reached when Method B is selected, or when no fixed case above matched.
                return BCDT * JYZ * HFDT;
            }
        }

        /// <summary>
        /// Gets the work hardening factor.
        /// </summary>
        /// <value>The work hardening factor.</value>
        [LocalHelp("ISO 10300-2:2014", "60")]
        [SafeFilePropertyLink("Work Hardening Factor", "Z<sub>W</sub>", MeasurementType.UnspecifiedRatio)]
        public double DFDT
        {
            get
            {
                // Work hardening applies only to classes other than nitrided and nitro, when
                // FUV.DEDT holds and the gear's OKDT is at most 6e-6. Otherwise the factor is 1.
                if (LCDT != ISOMaterialClasses.Nitrided && LCDT != ISOMaterialClasses.Nitro && FUV.DEDT && IKGT.OKDT <= 6e-6)
                {
                    var hardness = FUV.GEDT;
                    if (hardness < 130)
                        return 1.2;
                    if (hardness < 470)
                        return 1.2 - (hardness - 130) / 1700;
                }
                return 1;
            }
        }

        /// <summary>
        /// Gets the life factor for contact stress.
        /// </summary>
        /// <value>The life factor for contact stress.</value>
        [SafeFilePropertyLink("Life Factor For Contact Stress", "Z<sub>NT</sub>", MeasurementType.UnspecifiedRatio)]
        public double YJV
        {
            get
            {
                return SDV.BWGT(OKGT);
            }
        }

        /// <summary>
        /// Builds a piecewise curve of (log10 cycles, factor). The first point always sits at log
        /// 0, so element 0 gives the static factor that VGV reads. P is the factor placed at 1e11
        /// cycles, and VGV passes 1.
        /// </summary>
        CEN ContactLifeFactorCurve(double P)
        {
            var curve = new CEN();
            switch (LCDT)
            {
                case ISOMaterialClasses.TempPerAlloyHard:
                case ISOMaterialClasses.Nitro:
                case ISOMaterialClasses.Forged:
                case ISOMaterialClasses.Cast:
                case ISOMaterialClasses.IndHard:
                case ISOMaterialClasses.IndHard30:
                case ISOMaterialClasses.CaseCarbureized:
                case ISOMaterialClasses.CaseCarbureized3:
                case ISOMaterialClasses.BlastFurnace:
                case ISOMaterialClasses.Pearlite_42CrMo4:
                case ISOMaterialClasses.Nitrided:
                    // For the hardened classes, SDV.ZQMT chooses between two knee layouts. With it
                    // set, the factor is 1.6 up to 6e5 cycles, 1.3 at 1e7 and 1.0 at 1e9. Without
                    // it, the factor is 1.6 up to 1e5 and 1.0 at 5e7.
                    if (SDV.ZQMT)
                    {
                        curve.Add(0, 1.6);
                        curve.Add(Math.Log10(600000.0), 1.6);
                        curve.Add(Math.Log10(10000000.0), 1.3);
                        curve.Add(Math.Log10(1000000000.0), 1.0);
                    }
                    else
                    {
                        curve.Add(0, 1.6);
                        curve.Add(Math.Log10(100000.0), 1.6);
                        curve.Add(Math.Log10(50000000.0), 1.0);
                    }
                    break;
                case ISOMaterialClasses.St37_St50_St60:
                case ISOMaterialClasses.GreyCastIron:
                case ISOMaterialClasses.NodularCastIron:
                case ISOMaterialClasses.NitrogenousCastIron:
                    curve.Add(0, 1.3);
                    curve.Add(Math.Log10(100000), 1.3);
                    curve.Add(Math.Log10(2000000), 1.0);
                    // For these classes P already appears at 1e10, so the curve holds that value
                    // flat to the final point at 1e11.
                    curve.Add(Math.Log10(10000000000), P);
                    break;
                case ISOMaterialClasses.Inductile:
                    curve.Add(0, 1.1);
                    curve.Add(Math.Log10(100000), 1.1);
                    curve.Add(Math.Log10(2000000), 1.0);
                    break;
                default:
                    // A material class with no case ends the build with the exception from JMV.EG,
                    // and no curve is returned.
                    throw JMV.EG(LCDT);
            }
            curve.Add(Math.Log10(100000000000), P);
            return curve;
        }

        protected double MFDT
        {
            get
            {
                var first = FUV.VXTT;
                var second = FUV.PUV;
                var third = FUV.UMDT;
                var fourth = FUV.XMDT;
                // Product of the derived class's PEV and four load-case values taken from FUV.
                var result = PEV() * first * second * third * fourth;
                return result;
            }
        }

        protected double EFDT
        {
            get
            {
                // Permissible bending stress: σFE times the life factor, NEV, IEV and the size
                // factor. WGV divides it by the bending stress to get the bending safety.
                var result = CPGT * CFDT * NEV() * IEV() * JFDT;
                return result;
            }
        }

        protected abstract double IEV();

        protected abstract double PEV();

        protected abstract double NEV();

        /// <summary>
        /// Gets the size factor.
        /// </summary>
        /// <value>The size factor.</value>
        [LocalHelp("ISO 10300-3:2014", "187-189")]
        [SafeFilePropertyLink("Size Factor", "Y<sub>X</sub>", MeasurementType.UnspecifiedRatio)]
        public double JFDT
        {
            get
            {
                // Picks one of three size factor formulas by material class. A class that is not
                // listed throws.
                switch (LCDT)
                {
                    case ISOMaterialClasses.CaseCarbureized:
                    case ISOMaterialClasses.CaseCarbureized3:
                    case ISOMaterialClasses.Forged:
                    case ISOMaterialClasses.Cast:
                    case ISOMaterialClasses.IndHard:
                    case ISOMaterialClasses.IndHard30:
                    case ISOMaterialClasses.TempPerAlloyHard:
                    case ISOMaterialClasses.Pearlite_42CrMo4:
                    case ISOMaterialClasses.BlastFurnace:
                        return QFDT;
                    case ISOMaterialClasses.Nitrided:
                    case ISOMaterialClasses.Nitro:
                    case ISOMaterialClasses.NodularCastIron:
                    case ISOMaterialClasses.St37_St50_St60:
                    case ISOMaterialClasses.Inductile:
                        return RFDT;
                    case ISOMaterialClasses.GreyCastIron:
                    case ISOMaterialClasses.NitrogenousCastIron:
                        return KFDT;
                    default:
                        throw new Exception("Bad Steel Type");
                }
            }
        }

        /// <summary>
        /// Gets the QFDT.
        /// </summary>
        /// <value>The QFDT.</value>
        [LocalHelp("ISO 10300-3:2014", "187")]
        [SafeFilePropertyLink("Size Factor For Structural And Through Hardened Steels, Spheroidal Cast Iron, Perlitic Malleable Cast Iron", "Y<sub>X</sub>", MeasurementType.UnspecifiedRatio)]
        public double QFDT
        {
            get
            {
                // 1.03 - 6m with m in metres, clipped to 0.85–1. For example, m 0.01 gives 0.97,
                // and m 0.005 or smaller reaches the cap of 1.
                var result = 1.03 - 6 * DTDT;
                return CALLEMEX.MathUtility.DoubleRange.Clip(result,0.85,1);
            }
        }

        /// <summary>
        /// Gets the RFDT.
        /// </summary>
        /// <value>The RFDT.</value>
        [LocalHelp("ISO 10300-3:2014", "188")]
        [SafeFilePropertyLink("Size Factor For Case, Flame, Induction Hardened Steels, Nitrided Or Nitro Carburized Steels", "Y<sub>X</sub>", MeasurementType.UnspecifiedRatio)]
        public double RFDT
        {
            get
            {
                // 1.05 - 10m, clipped to 0.8–1. For example, m 0.01 gives 0.95, and any module of
                // 0.025 or above reaches the floor of 0.8.
                return CALLEMEX.MathUtility.DoubleRange.Clip(1.05 - 10 * DTDT,0.8,1);
            }
        }

        /// <summary>
        /// Gets the KFDT.
        /// </summary>
        /// <value>The KFDT.</value>
        [SafeFilePropertyLink("Size Factor For Grey Cast Iron And Spheroidal Cast Iron", "Y<sub>X</sub>", MeasurementType.UnspecifiedRatio)]
        [LocalHelp("ISO 10300-3:2014", "189")]
        public double KFDT
        {
            get
            {
                // 1.075 - 15m, clipped to 0.7–1. For example, m 0.01 gives 0.925.
                return CALLEMEX.MathUtility.DoubleRange.Clip(1.075 - 15 * DTDT, 0.7, 1);
            }
        }

        /// <summary>
        /// Gets the CFDT.
        /// </summary>
        /// <value>The CFDT.</value>
        [SafeFilePropertyLink("Life Factor For Root Stress", "Y<sub>NT</sub>", MeasurementType.UnspecifiedRatio)]
        public double CFDT
        {
            get
            {
                // Evaluated at the rating's OKGT cycle count, as the contact life factor YJV is.
                return SDV.ZWGT(OKGT);
            }
        }

        private UZP StaticBendingLifeFactorPoint
        {
            get
            {
                // Gives the (log10 cycles, factor) point that VGV uses for static bending
                // strength. Only its factor (ROA) is read there. Classes not listed throw through
                // JMV.EG.
                switch (LCDT)
                {
                    case ISOMaterialClasses.CaseCarbureized3:
                    case ISOMaterialClasses.Forged:
                    case ISOMaterialClasses.Cast:
                    case ISOMaterialClasses.IndHard:
                    case ISOMaterialClasses.IndHard30:
                    case ISOMaterialClasses.Pearlite_42CrMo4:
                    case ISOMaterialClasses.BlastFurnace:
                        return new UZP(Math.Log10(10000), 2.5);
                    case ISOMaterialClasses.Nitrided:
                    case ISOMaterialClasses.Nitro:
                        return new UZP(Math.Log10(1000), 2.5);
                    case ISOMaterialClasses.TempPerAlloyHard:
                    case ISOMaterialClasses.CaseCarbureized:
                    case ISOMaterialClasses.St37_St50_St60:
                    case ISOMaterialClasses.GreyCastIron:
                    case ISOMaterialClasses.NitrogenousCastIron:
                    case ISOMaterialClasses.NodularCastIron:
                        return new UZP(Math.Log10(1000), 1.6);
                    case ISOMaterialClasses.Inductile:
                        return new UZP(Math.Log10(1000), 1.1);
                    default:
                        throw JMV.EG(LCDT);
                }
            }
        }
    }
}
