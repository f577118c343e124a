using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Bevel;

using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Set Design.
    /// </summary>
    public abstract class JVU : GLU
    {
        protected JVU(int P, params int[] TT) : base(P, TT)
        {
        }

        protected JVU(XmlElement P) : base(P)
        {
        }

        protected JVU(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public IReadOnlyList<YOU> NTGT => Gears.Cast<YOU>().ToList();

        public List<XOU> JTGT => WheelPairs.Cast<XOU>().ToList();

        /// <summary>
        /// The tooth taper as the Gleason calculation names it: the standard taper of old Gleason
        /// factors stays standard, of other proportions it tapers addendum and dedendum; a tilted
        /// root line says about which point it is tilted.
        /// </summary>
        public virtual CALLEMEX.GleasonCALLEMEXLink.ToothTaper EDL() => RHFT(JDL());

        public CALLEMEX.GleasonCALLEMEXLink.ToothTaper RHFT(SpiralBevelToothTaper taper)
        {
            switch (taper)
            {
                case SpiralBevelToothTaper.Duplex:
                    return CALLEMEX.GleasonCALLEMEXLink.ToothTaper.Duplex;
                case SpiralBevelToothTaper.Standard:
                    return YZCT == ToothProportionsInputMethod.OldGleasonFactors ? CALLEMEX.GleasonCALLEMEXLink.ToothTaper.Standard : CALLEMEX.GleasonCALLEMEXLink.ToothTaper.TaperedAddendumAndDedendum;
                case SpiralBevelToothTaper.TiltedRootLine:
                    return UDL == SpiralBevelRootLineTilt.AboutMeanPoint ? CALLEMEX.GleasonCALLEMEXLink.ToothTaper.TiltedRootLineAboutMeanPoint : CALLEMEX.GleasonCALLEMEXLink.ToothTaper.TiltedRootLineAboutLargeEnd;
                case SpiralBevelToothTaper.UserSpecified:
                    return CALLEMEX.GleasonCALLEMEXLink.ToothTaper.UserSpecified;
                default:
                    return CALLEMEX.GleasonCALLEMEXLink.ToothTaper.Standard;
            }
        }

        [BJV("RootLineTiltMethod")]
        private SpiralBevelRootLineTilt rootLineTilt;

        /// <summary>
        /// The point the root line is tilted about: standard AGMA always tilts about the mean
        /// point, direct dimensional input about the large end; otherwise as set.
        /// </summary>
        protected virtual SpiralBevelRootLineTilt UDL
        {
            get
            {
                if (LQL)
                {
                    return SpiralBevelRootLineTilt.AboutMeanPoint;
                }
                if (YZCT == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return SpiralBevelRootLineTilt.AboutLargeEnd;
                }
                return rootLineTilt;
            }
        }

        /// <summary>
        /// The point the root line is tilted about, as the set uses it (UDL); setting it stores
        /// the user's choice, which counts only where UDL reads it.
        /// </summary>
        [SFL("Tooth Taper Root Line Tilt Method")]
        public SpiralBevelRootLineTilt MZCT
        {
            get => UDL;
            set
            {
                rootLineTilt = value;
                AWRT();
            }
        }

        // Whether the root line is tilted about the large end.
        public virtual bool UUL => UDL == SpiralBevelRootLineTilt.AboutLargeEnd;

        // Whether the properties that depend on a face-milling cutter are invalid for the kind of
        // set.
        public virtual bool DUL => false;

        // The pressure angles allowed for the kind of set.
        public virtual CALLEMEX.MathUtility.DoubleRange QDL => LQG.LYY.QDL;

        [SFL("Minimum Number Of Teeth for Recommended Tooth Proportions")]
        public virtual int CDL => 12;

        // Gear ratio u = z2 / z1.
        public double BYCT => DAGT.SYO / AFCT;

        // Recommended mean addendum factor c1 = 0.21 + 0.29 / u^2 and mean depth factor (AGMA 2005).
        public virtual double BUL => 0.21 + 0.29 / (BYCT * BYCT);

        public virtual double ZUL => 2.0;

        // Outer diametral pitch P_d = pi / p (p the outer circular pitch in inches), teeth per inch.
        public double FZCT => System.Math.PI / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(ZML);

        // Basic outer dedendum of the pinion and of the wheel (the tooth proportions before the
        // taper is applied), and the standard sum of the dedendum angles.
        public double ISCT => PinionOuterDedendumBasic;

        public double NSCT => WheelOuterDedendumBasic;

        public double WSCT => StandardPinionDedendumAngle + StandardWheelDedendumAngle;

        private double wheelAddendumFactor;

        // The wheel addendum factor: the recommended one while the recommended tooth proportions
        // are used, else as set.
        public double GSCT
        {
            get => BZCT ? ADL : wheelAddendumFactor;
            set
            {
                wheelAddendumFactor = value;
                AWRT();
            }
        }

        /// <summary>
        /// The recommended whole depth, working depth and wheel addendum factors of the kind of
        /// bevel set, and its clearance allowance (none unless the kind asks for one).
        /// </summary>
        public double XDL => ((AGMAGleasonConicalGearSetDesign)this).RecommendedWholeDepthFactor;

        public double FDL => ((AGMAGleasonConicalGearSetDesign)this).RecommendedWorkingDepthFactor;

        public double ADL => ((AGMAGleasonConicalGearSetDesign)this).RecommendedWheelAddendumFactor;

        public virtual double IDL => 0.0;

        /// <summary>
        /// The mean normal module, from the wheel: m_mn = d_m2 cos(beta_m) / z2 (AGMA 2005). It
        /// follows from the geometry and cannot be set, as in the readable bevel set design.
        /// </summary>
        public override double MML
        {
            get => DAGT.CQL * System.Math.Cos(DAGT.KDL) / DAGT.SYO;
            set => throw new System.InvalidOperationException("The mean normal module of a bevel gear set follows from its geometry and cannot be set.");
        }

        /// <summary>
        /// No profile shift correction of the machine settings for a bevel set, whatever the
        /// manufacture method.
        /// </summary>
        public override double HEL(CALLEMEX.Gears.GearDesigns.Conical.ConicalManufactureMethods method) => 0.0;

        /// <summary>
        /// The tooth thickness methods, geometry methods and tooth tapers offered for the kind of
        /// bevel set: all of them unless the kind narrows them.
        /// </summary>
        protected virtual List<ToothThicknessSpecificationMethod> GUL => JMV.LT<ToothThicknessSpecificationMethod>().ToList();

        public virtual List<AGMAGleasonConicalGearGeometryMethods> MUL => JMV.LT<AGMAGleasonConicalGearGeometryMethods>().ToList();

        protected virtual List<SpiralBevelToothTaper> IUL => JMV.LT<SpiralBevelToothTaper>().ToList();

        /// <summary>
        /// One drawing of each mesh, named after it and drawn as the set draws its mesh (EOV); no
        /// drawing options and no animated drawings.
        /// </summary>
        public override List<string> AvailableDrawings => JTGT.Select(mesh => mesh.DrawingName).ToList();

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            return JTGT.Any(mesh => mesh.DrawingName == drawingName) ? EOV(selectedDrawingOptions) : new VYM();
        }

        public override List<LYM> OptionsForDrawing(string drawing) => new List<LYM>();

        public override List<string> AvailableContinuousAnimatableDrawings => new List<string>();

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions) => new VYM();

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing) => new List<LYM>();

        public virtual double KDL { get; set; }
        public SpiralBevelToothTaper MDFT
        {
            get => toothTaper;
            set
            {
                toothTaper = value;
                AWRT();
            }
        }
        /// <summary>
        /// Reliability factors of the rating, for bending and for contact.
        /// </summary>
        public Overridable<double> KDFT { get; set; } = new Overridable<double>();

        public Overridable<double> QDFT { get; set; } = new Overridable<double>();

        public double DVGT { get; set; }
        public double TJL { get; set; }
        public bool DDFT { get; set; }
        // Straight bevel differential frame: whether the cross-shaft sets the frame, and the frame
        // height and cross-shaft length as factors of the module.
        public bool MSCT { get; set; }
        public double DZCT { get; set; }
        public double UZCT { get; set; }
        [BJV("SpecifiedPinionDedendumAngle")]
        private double specifiedPinionDedendumAngle;

        [BJV("SpecifiedWheelDedendumAngle")]
        private double specifiedWheelDedendumAngle;

        // User-specified dedendum angles of the pinion and the wheel; none under face hobbing.
        public virtual double XUL
        {
            get => XUFT == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.FaceHobbing ? 0.0 : specifiedPinionDedendumAngle;
            set
            {
                specifiedPinionDedendumAngle = value;
                AWRT();
            }
        }

        public virtual double AUL
        {
            get => XUFT == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.FaceHobbing ? 0.0 : specifiedWheelDedendumAngle;
            set
            {
                specifiedWheelDedendumAngle = value;
                AWRT();
            }
        }

        [BJV("PressureAngle")]
        private double pressureAngle = System.Math.PI / 9.0;

        [BJV("ToothTapering")]
        private SpiralBevelToothTaper toothTaper = SpiralBevelToothTaper.Standard;

        [BJV("ToothProportionsInputMethod")]
        private ToothProportionsInputMethod toothProportionsInputMethod = ToothProportionsInputMethod.OldGleasonFactors;

        [BJV("WholeDepthFactor")]
        private double wholeDepthFactor;

        [BJV("WorkingDepthFactor")]
        private double workingDepthFactor;

        [BJV("WheelAddendumFactor")]
        private double wheelAddendumMultiplier;

        [BJV("MeanAddendumFactor")]
        private double meanAddendumFactor = 0.24;

        [BJV("MeanClearanceFactor")]
        private double meanClearanceFactor = 0.125;

        [BJV("MeanDepthFactor")]
        private double meanDepthFactor = 2.0;

        [BJV("SpecifiedOuterWorkingDepth")]
        private double specifiedOuterWorkingDepth;

        [BJV("SpecifiedOuterWholeDepth")]
        private double specifiedOuterWholeDepth;

        [BJV("SpecifiedOuterWheelAddendum")]
        private double specifiedOuterWheelAddendum;

        [BJV("SpecifiedCircularThicknessFactor")]
        private double specifiedCircularThicknessFactor;

        [BJV("UseSpecifiedCircularThicknessFactor")]
        private bool useSpecifiedCircularThicknessFactor;

        /// <summary>
        /// Pressure angle φ of the set (the nominal pressure angle NWO reads and writes it), within
        /// the range the kind of set allows.
        /// </summary>
        public virtual double YUL
        {
            get => pressureAngle;
            set
            {
                if (!QDL.ContainsDistance(value))
                {
                    throw new System.ArgumentException("Pressure Angle must be between " + QDL.Min + " and " + QDL.Max + " rad");
                }
                pressureAngle = value;
                AWRT();
            }
        }

        public double NWO
        {
            get => YUL;
            set => YUL = value;
        }

        /// <summary>
        /// Mean normal pressure angle: the set's pressure angle; it follows from it and cannot be
        /// set.
        /// </summary>
        public override double SML
        {
            get => YUL;
            set => throw new System.InvalidOperationException("Cannot yet.");
        }

        /// <summary>
        /// How the tooth proportions are given: standard AGMA always by the addendum and depth
        /// factors at the mean section. On the first switch to direct dimensional input, while no
        /// dimension has been given, the calculated ones are kept as the given ones.
        /// </summary>
        public ToothProportionsInputMethod YZCT
        {
            get => LQL ? ToothProportionsInputMethod.AddendumAndDepthFactors : toothProportionsInputMethod;
            set
            {
                if (value == ToothProportionsInputMethod.DirectDimensionalInput && specifiedOuterWheelAddendum == 0.0 && specifiedOuterWholeDepth == 0.0 && specifiedOuterWorkingDepth == 0.0 && specifiedPinionDedendumAngle == 0.0 && specifiedWheelDedendumAngle == 0.0)
                {
                    specifiedOuterWheelAddendum = OuterWheelAddendum;
                    specifiedOuterWholeDepth = OuterWholeDepth;
                    specifiedOuterWorkingDepth = OuterWholeDepth - Clearance;
                    specifiedPinionDedendumAngle = VDL;
                    specifiedWheelDedendumAngle = ODL;
                }
                toothProportionsInputMethod = value;
                AWRT();
            }
        }

        // Only the addendum and depth factors give the proportions at the mean section.
        private bool ToothProportionsSpecifiedAtMeanSection => YZCT == ToothProportionsInputMethod.AddendumAndDepthFactors;

        private bool IsDirectDimensionalInput => YZCT == ToothProportionsInputMethod.DirectDimensionalInput;

        /// <summary>
        /// The tooth taper: under face hobbing, and face milling with direct dimensional input,
        /// the dedendum angles are the given ones.
        /// </summary>
        protected virtual SpiralBevelToothTaper JDL()
        {
            if (XUFT == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.FaceHobbing || (XUFT == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.FaceMilling && IsDirectDimensionalInput))
            {
                return SpiralBevelToothTaper.UserSpecified;
            }
            return MDFT;
        }

        // Face width F (the wheel's), outer and mean cone distances A_o and A_m.
        private double FaceWidth => DAGT.JRV;

        /// <summary>
        /// Whole depth factor h_t* (outer whole depth over the module): worked back from the mean
        /// working depth at the mean section, else the recommended one or as given.
        /// </summary>
        public double ZZCT
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return (1.0 + LPKT + 0.5 * FaceWidth * (1.0 + 2.0 * LPKT) / UXCT) * (DEL / GBO);
                }
                return BZCT ? XDL : SZCT;
            }
            set
            {
                if (YZCT != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    throw new System.InvalidOperationException("Cannot set Whole Depth Factor when tooth proportions input method is not 'Gleason Factors (old)'");
                }
                SZCT = value;
            }
        }

        // The given whole depth factor; unset it starts as the recommended one (1.788 if none).
        public double SZCT
        {
            get
            {
                if (wholeDepthFactor == 0.0)
                {
                    wholeDepthFactor = double.IsNaN(XDL) ? 1.788 : XDL;
                }
                return wholeDepthFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new System.ArgumentException("Whole Depth Factor should be bigger than 0. ");
                }
                wholeDepthFactor = value;
                AWRT();
            }
        }

        /// <summary>
        /// Working depth factor h_k* (outer working depth over the module), as the whole depth
        /// factor without the clearance.
        /// </summary>
        public double HSCT
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return (1.0 + 0.5 * FaceWidth * (1.0 + 2.0 * LPKT) / UXCT) * (DEL / GBO);
                }
                return BZCT ? FDL : TSCT;
            }
            set
            {
                if (YZCT != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    throw new System.InvalidOperationException("Cannot set Working Depth Factor when tooth proportions input method is not 'Gleason Factors (old)'");
                }
                TSCT = value;
            }
        }

        // The given working depth factor; unset it starts as the recommended one (1.6 if none).
        public double TSCT
        {
            get
            {
                if (workingDepthFactor == 0.0)
                {
                    workingDepthFactor = double.IsNaN(FDL) ? 1.6 : FDL;
                }
                return workingDepthFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new System.ArgumentException("Working Depth Factor should be bigger than 0. ");
                }
                workingDepthFactor = value;
                AWRT();
            }
        }

        /// <summary>
        /// Wheel addendum multiplier (outer wheel addendum over the module): recommended
        /// a + (h_k / 2 - a) / u^2, a the wheel addendum factor; unset it starts as the
        /// recommended one.
        /// </summary>
        public double USCT
        {
            get
            {
                if (BZCT)
                {
                    return GSCT + (0.5 * HSCT - GSCT) / (BYCT * BYCT);
                }
                if (wheelAddendumMultiplier == 0.0)
                {
                    double workingDepth = YZCT == ToothProportionsInputMethod.AddendumAndDepthFactors ? HSCT : FDL;
                    wheelAddendumMultiplier = ADL + (0.5 * workingDepth - ADL) / (BYCT * BYCT);
                }
                return wheelAddendumMultiplier;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new System.ArgumentException("Mean Addendum Multiplier must be greater than 0");
                }
                if (BZCT)
                {
                    throw new System.InvalidOperationException("Cannot set if using recommended values");
                }
                wheelAddendumMultiplier = value;
                AWRT();
            }
        }

        // Recommended mean clearance factor: 0.15 for standard Gleason, else 0.125.
        private double RecommendedMeanClearanceFactor => WQL ? 0.15 : 0.125;

        /// <summary>
        /// Mean depth factor k1 (ANSI/AGMA 2005-D03): the mean working depth over the mean normal
        /// module m cos(ψ) A_m / A_o. Away from the mean section it follows from the geometry.
        /// </summary>
        public double JSCT
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return BZCT ? ZUL : meanDepthFactor;
                }
                meanDepthFactor = DEL * GXCT / (GBO * System.Math.Cos(KDL) * UXCT);
                return meanDepthFactor;
            }
            set
            {
                if (!ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new System.InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                meanDepthFactor = value;
                AWRT();
            }
        }

        /// <summary>
        /// Mean clearance factor k2: the clearance over the mean working depth. Away from the mean
        /// section it follows from the geometry, (h_fm2 / h_m) - 1 + c1.
        /// </summary>
        public double LPKT
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return BZCT || WQL ? RecommendedMeanClearanceFactor : meanClearanceFactor;
                }
                meanClearanceFactor = DAGT.IRL / DEL - 1.0 + QSCT;
                return meanClearanceFactor;
            }
            set
            {
                if (!ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new System.InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                meanClearanceFactor = value;
                AWRT();
            }
        }

        /// <summary>
        /// Mean addendum factor c1: the wheel's mean addendum over the mean working depth. Away
        /// from the mean section it follows from the geometry.
        /// </summary>
        public double QSCT
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return BZCT ? BUL : meanAddendumFactor;
                }
                meanAddendumFactor = DAGT.BEL / DEL;
                return meanAddendumFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new System.ArgumentException("Mean Addendum Factor must be greater than 0");
                }
                if (!ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new System.InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                meanAddendumFactor = value;
                AWRT();
            }
        }

        // Extra outer whole depth of the kind of set, added to the whole depth of the old Gleason
        // factors.
        private double AdditionalOuterWholeDepth => IDL;

        /// <summary>
        /// The basic tooth proportions come in pairs worked out from each other: given at the mean
        /// section, the mean values come first and the outer ones add half the face width times
        /// tan(standard dedendum angle); given at the outer section, the other way round. The
        /// pinion addendum tapers with the wheel dedendum angle and the wheel addendum with the
        /// pinion's, so the clearance stays the same along the face.
        /// </summary>
        private double PinionMeanAddendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? MeanWorkingDepthBasic - WheelMeanAddendumBasic
            : PinionOuterAddendumBasic - 0.5 * FaceWidth * System.Math.Tan(StandardWheelDedendumAngle);

        private double PinionMeanDedendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? MeanWholeDepthBasic - PinionMeanAddendumBasic
            : PinionOuterDedendumBasic - 0.5 * FaceWidth * System.Math.Tan(StandardPinionDedendumAngle);

        private double WheelMeanAddendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? QSCT * MeanWorkingDepthBasic
            : WheelOuterAddendumBasic - 0.5 * FaceWidth * System.Math.Tan(StandardPinionDedendumAngle);

        private double WheelMeanDedendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? MeanWholeDepthBasic - WheelMeanAddendumBasic
            : WheelOuterDedendumBasic - 0.5 * FaceWidth * System.Math.Tan(StandardWheelDedendumAngle);

        private double PinionOuterAddendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? PinionMeanAddendumBasic + 0.5 * FaceWidth * System.Math.Tan(StandardWheelDedendumAngle)
            : OuterWorkingDepthBasic - WheelOuterAddendumBasic;

        private double PinionOuterDedendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? PinionMeanDedendumBasic + 0.5 * FaceWidth * System.Math.Tan(StandardPinionDedendumAngle)
            : OuterWholeDepthBasic - PinionOuterAddendumBasic;

        private double WheelOuterAddendumBasic
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return WheelMeanAddendumBasic + 0.5 * FaceWidth * System.Math.Tan(StandardPinionDedendumAngle);
                }
                return IsDirectDimensionalInput ? OuterWheelAddendum : USCT * GBO;
            }
        }

        private double WheelOuterDedendumBasic => ToothProportionsSpecifiedAtMeanSection
            ? WheelMeanDedendumBasic + 0.5 * FaceWidth * System.Math.Tan(StandardWheelDedendumAngle)
            : OuterWholeDepthBasic - WheelOuterAddendumBasic;

        // Mean working depth: the mean depth factor times the mean normal module m cos(ψ) A_m / A_o.
        private double MeanWorkingDepthBasic => ToothProportionsSpecifiedAtMeanSection
            ? JSCT * GBO * System.Math.Cos(KDL) * UXCT / GXCT
            : PinionMeanAddendumBasic + WheelMeanAddendumBasic;

        private double OuterWorkingDepthBasic
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return PinionOuterAddendumBasic + WheelOuterAddendumBasic;
                }
                return IsDirectDimensionalInput ? specifiedOuterWorkingDepth : HSCT * GBO;
            }
        }

        private double ClearanceBasic => ToothProportionsSpecifiedAtMeanSection
            ? LPKT * MeanWorkingDepthBasic
            : OuterWholeDepthBasic - OuterWorkingDepthBasic;

        private double MeanWholeDepthBasic => ToothProportionsSpecifiedAtMeanSection
            ? MeanWorkingDepthBasic + ClearanceBasic
            : PinionMeanAddendumBasic + WheelMeanAddendumBasic;

        private double OuterWholeDepthBasic
        {
            get
            {
                if (ToothProportionsSpecifiedAtMeanSection)
                {
                    return PinionOuterAddendumBasic + PinionOuterDedendumBasic;
                }
                if (IsDirectDimensionalInput)
                {
                    return OuterWholeDepth;
                }
                double wholeDepth = ZZCT * GBO;
                if (YZCT == ToothProportionsInputMethod.OldGleasonFactors && AdditionalOuterWholeDepth != 0.0)
                {
                    wholeDepth += AdditionalOuterWholeDepth;
                }
                return wholeDepth;
            }
        }

        // Clearance c.
        private double Clearance => ClearanceBasic;

        // Standard dedendum angles: the basic dedendum over the cone distance, at the section the
        // proportions are given at.
        private double StandardPinionDedendumAngle => ToothProportionsSpecifiedAtMeanSection
            ? System.Math.Atan(PinionMeanDedendumBasic / UXCT)
            : System.Math.Atan(PinionOuterDedendumBasic / GXCT);

        private double StandardWheelDedendumAngle => ToothProportionsSpecifiedAtMeanSection
            ? System.Math.Atan(WheelMeanDedendumBasic / UXCT)
            : System.Math.Atan(WheelOuterDedendumBasic / GXCT);

        /// <summary>
        /// Duplex sum of dedendum angles: π m / (2 A_o tan(φ) cos(ψ)), times 1 - A_m sin(ψ) / r_c
        /// for the wheel cutter radius r_c.
        /// </summary>
        public virtual double PDL => System.Math.PI * GBO / (2.0 * GXCT * System.Math.Tan(YUL) * System.Math.Cos(KDL)) * (1.0 - UXCT * System.Math.Sin(KDL) / DAGT.MQL.OXV);

        /// <summary>
        /// Tilted root line sum of dedendum angles: the standard sum times 1.3 (old Gleason
        /// factors with up to 11 pinion teeth: 0.02 z1 + 1.06), never above the duplex sum.
        /// </summary>
        public virtual double NDL
        {
            get
            {
                int pinionTeeth = IFCT[0].SYO;
                double factor = YZCT == ToothProportionsInputMethod.OldGleasonFactors && pinionTeeth <= 11 ? 0.02 * pinionTeeth + 1.06 : 1.3;
                return System.Math.Min(factor * WSCT, PDL);
            }
        }

        // Sum of the dedendum angles for the tooth taper.
        private double SumOfDedendumAngles
        {
            get
            {
                switch (JDL())
                {
                    case SpiralBevelToothTaper.Standard:
                        return WSCT;
                    case SpiralBevelToothTaper.UserSpecified:
                        return VDL + ODL;
                    case SpiralBevelToothTaper.TiltedRootLine:
                        return NDL;
                    case SpiralBevelToothTaper.Duplex:
                        return PDL;
                    default:
                        throw new System.InvalidOperationException("Inappropriate tooth taper");
                }
            }
        }

        /// <summary>
        /// Pinion dedendum angle: duplex and tilted root line tapers share the sum in proportion
        /// to the wheel addendum over the working depth, at the mean section when the root line
        /// tilts about the mean point, else at the outer section.
        /// </summary>
        public virtual double VDL
        {
            get
            {
                switch (JDL())
                {
                    case SpiralBevelToothTaper.Standard:
                        return StandardPinionDedendumAngle;
                    case SpiralBevelToothTaper.UserSpecified:
                        return XUL;
                    case SpiralBevelToothTaper.Duplex:
                    case SpiralBevelToothTaper.TiltedRootLine:
                        return UUL
                            ? SumOfDedendumAngles * WheelOuterAddendumBasic / OuterWorkingDepthBasic
                            : SumOfDedendumAngles * WheelMeanAddendumBasic / MeanWorkingDepthBasic;
                    default:
                        throw new System.InvalidOperationException("Inappropriate tooth taper");
                }
            }
        }

        // Wheel dedendum angle: the rest of the sum, or as given.
        public virtual double ODL => JDL() == SpiralBevelToothTaper.UserSpecified ? AUL : SumOfDedendumAngles - VDL;

        /// <summary>
        /// Mean and outer addenda and dedenda of the pinion and the wheel. Tilted about the large
        /// end, the outer values are the basic ones and the mean ones take off half the face width
        /// times tan(dedendum angle); about the mean point the other way round. Direct dimensional
        /// input gives the outer wheel addendum.
        /// </summary>
        public double WheelMeanAddendum => UUL ? WheelOuterAddendumBasic - FaceWidth * System.Math.Tan(VDL) / 2.0 : WheelMeanAddendumBasic;

        public double PinionMeanAddendum => UUL ? PinionOuterAddendumBasic - FaceWidth * System.Math.Tan(ODL) / 2.0 : PinionMeanAddendumBasic;

        public double OuterWheelAddendum
        {
            get
            {
                if (IsDirectDimensionalInput)
                {
                    return specifiedOuterWheelAddendum;
                }
                return UUL ? WheelOuterAddendumBasic : WheelMeanAddendumBasic + FaceWidth * System.Math.Tan(VDL) / 2.0;
            }
        }

        public double OuterWheelDedendum => UUL ? WheelOuterDedendumBasic : WheelMeanDedendumBasic + FaceWidth * System.Math.Tan(ODL) / 2.0;

        public double OuterPinionAddendum => UUL ? PinionOuterAddendumBasic : PinionMeanAddendumBasic + FaceWidth * System.Math.Tan(ODL) / 2.0;

        public double OuterPinionDedendum => UUL ? PinionOuterDedendumBasic : PinionMeanDedendumBasic + FaceWidth * System.Math.Tan(VDL) / 2.0;

        // Outer whole depth: as given, else the wheel's outer addendum and dedendum.
        private double OuterWholeDepth => IsDirectDimensionalInput ? specifiedOuterWholeDepth : OuterWheelAddendum + OuterWheelDedendum;

        /// <summary>
        /// Circular thickness factor K (AGMA 2005): as given, else from AGMA 2005-D03 figure 21
        /// for equal stress, -0.088 + 0.092 u - 0.004 u^2 + 0.0016 (z1 - 30)(u - 1).
        /// </summary>
        public double OBCT
        {
            get
            {
                if (useSpecifiedCircularThicknessFactor)
                {
                    return specifiedCircularThicknessFactor;
                }
                double ratio = (double)DAGT.SYO / IFCT[0].SYO;
                return -0.088 + 0.092 * ratio - 0.004 * ratio * ratio + 0.0016 * (IFCT[0].SYO - 30) * (ratio - 1.0);
            }
            set
            {
                useSpecifiedCircularThicknessFactor = true;
                specifiedCircularThicknessFactor = value;
                AWRT();
            }
        }

        // Mean circular pitch p_m = p A_m / A_o, and the inverse mean transverse module π / p_m.
        public double MeanCircularPitch => ZML * UXCT / GXCT;

        private double InverseMeanTransverseModule => System.Math.PI / MeanCircularPitch;

        // A member's share of the backlash on its transverse thickness at the outer end, and at
        // the mean section (scaled with the cone distance).
        private double OuterBacklashThicknessAllowance(bool isPinion) => JTGT[0].FICT(isPinion);

        private double MeanBacklashThicknessAllowance(bool isPinion) => OuterBacklashThicknessAllowance(isPinion) * UXCT / GXCT;

        /// <summary>
        /// Outer transverse circular thicknesses before backlash: the wheel's half the circular
        /// pitch less the difference of the addenda times tan(φ) / cos(ψ) and K m, the pinion's the
        /// rest of the circular pitch.
        /// </summary>
        public double WheelOuterThickness(double circularThicknessFactor) => 0.5 * ZML - (OuterPinionAddendum - OuterWheelAddendum) * System.Math.Tan(NWO) / System.Math.Cos(DAGT.KDL) - circularThicknessFactor * GBO;

        public double PinionOuterThickness(double circularThicknessFactor) => ZML - WheelOuterThickness(circularThicknessFactor);

        /// <summary>
        /// Mean transverse circular thicknesses, each less its backlash share.
        /// </summary>
        public double WheelMeanThickness(double circularThicknessFactor) => 0.5 * MeanCircularPitch - (PinionMeanAddendum - DAGT.BEL) * System.Math.Tan(NWO) / System.Math.Cos(DAGT.KDL) - circularThicknessFactor / InverseMeanTransverseModule - MeanBacklashThicknessAllowance(false);

        public double PinionMeanThickness(double circularThicknessFactor) => MeanCircularPitch - WheelMeanThickness(circularThicknessFactor) - MeanBacklashThicknessAllowance(true);
    }
}
