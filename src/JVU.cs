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

        protected virtual SpiralBevelToothTaper JDL() => MDFT;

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

        // Outer dedendum of the pinion and of the wheel, and the standard sum of the dedendum
        // angles, atan(b_P / A_o) + atan(b_G / A_o).
        public double ISCT => IFCT[0].HUL;

        public double NSCT => DAGT.HUL;

        public double WSCT => System.Math.Atan(ISCT / GXCT) + System.Math.Atan(NSCT / GXCT);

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

        [BJV("AllowableScoringIndex")]
        private double allowableScoringIndex = 260.0;

        [BJV("FactorOfSafety")]
        private double factorOfSafetyForScoring = 1.1;

        [SFL("Allowable Scoring Index", "T<sub>a</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Temperature)]
        public double ILGT
        {
            get => allowableScoringIndex;
            set
            {
                allowableScoringIndex = value;
                AWRT();
            }
        }

        [SFL("Safety Factor Scoring", "L<sub>R</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number)]
        public double PLGT
        {
            get => factorOfSafetyForScoring;
            set
            {
                factorOfSafetyForScoring = value;
                AWRT();
            }
        }

        /// <summary>
        /// The recommended whole depth, working depth and wheel addendum factors of the kind of
        /// bevel set, and its clearance allowance (none unless the kind asks for one).
        /// </summary>
        public abstract double XDL { get; }

        public abstract double FDL { get; }

        public abstract double ADL { get; }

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
        public virtual double NDL { get; set; }
        public virtual double ODL { get; set; }
        public virtual double PDL { get; set; }
        public virtual double VDL { get; set; }
        public virtual double YUL { get; set; }
        public SpiralBevelToothTaper MDFT { get; set; }
        public ToothProportionsInputMethod YZCT { get; set; }
        /// <summary>
        /// Reliability factors of the rating, for bending and for contact.
        /// </summary>
        public Overridable<double> KDFT { get; set; } = new Overridable<double>();

        public Overridable<double> QDFT { get; set; } = new Overridable<double>();

        public double DVGT { get; set; }
        public double NWO { get; set; }
        public double TJL { get; set; }
        public double HSCT { get; set; }
        public double JSCT { get; set; }
        public double LPKT { get; set; }
        public double OBCT { get; set; }
        public double QSCT { get; set; }
        public double SZCT { get; set; }
        public double TSCT { get; set; }
        public double USCT { get; set; }
        public bool DDFT { get; set; }
        // Straight bevel differential frame: whether the cross-shaft sets the frame, and the frame
        // height and cross-shaft length as factors of the module.
        public bool MSCT { get; set; }
        public double DZCT { get; set; }
        public double UZCT { get; set; }
        // User-specified dedendum angles of the pinion and the wheel.
        public virtual double XUL { get; set; }
        public virtual double AUL { get; set; }
        public double ZZCT { get; set; }
    }
}
