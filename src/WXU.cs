/*
 * An abstract conical gear design for Klingelnberg cyclo-palloid gears. It pins the front end
 * type, the manufacture method and the machine-setting method to single values, and its setters
 * for these throw. It derives the dedendum, the cutter edge radius and a face hobbing cutter from
 * values on the gear set QTGT. Four rating factors (flank roughness, relative sensitivity, tooth
 * form and stress correction) are each exposed as an Overridable built from a look-up flag and a
 * user value. Subclasses supply QEL, NJL, OJL, MYO and the two virtual cylindrical gear builders,
 * which TRKT and GRKT cache per flank flag.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.MathUtility;
    using CALLEMEX.UtilityGUI.Databases;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.UnitsAndMeasurements;
    using CALLEMEX.Gears.Materials;
    using System.Xml;
    using CALLEMEX.Gears.GearDesigns;

    /// <summary>
    /// A design for Klingelnberg cyclo-palloid conical gears
    /// </summary>
    [System.ComponentModel.Description("Klingelnberg Conical Gear Design")]
    abstract public class WXU : ConicalGearDesign
    {
        /// <summary>
        /// Each of the four factors is held as a pair. A look-up flag defaults to true, so the
        /// calculated value is reported, and the user value stays NaN until it is set.
        /// </summary>
        [BJV("LookUpFlankRoughness")]
        private bool lookUpFlankRoughness = true;
        [BJV("UserSpecifiedFlankRoughness")]
        private double userSpecifiedFlankRoughness = double.NaN;
        [BJV("LookUpRelativeSensitivityFactor")]
        private bool lookUpRelativeSensitivityFactor = true;
        [BJV("UserSpecifiedRelativeSensitivityFactor")]
        private double userSpecifiedRelativeSensitivityFactor = double.NaN;
        [BJV("LookUpToothFormFactor")]
        private bool lookUpToothFormFactor = true;
        [BJV("UserSpecifiedToothFormFactor")]
        private double userSpecifiedToothFormFactor = double.NaN;
        [BJV("LookUpStressCorrectionFactor")]
        private bool lookUpStressCorrectionFactor = true;
        [BJV("UserSpecifiedStressCorrectionFactor")]
        private double userSpecifiedStressCorrectionFactor = double.NaN;

        /// <summary>
        /// Both constructors only forward to the base class. The XmlElement overload takes its
        /// state from an element, and the bool overload passes the flag on unchanged.
        /// </summary>
        protected WXU(SXU P, XmlElement TT) : base(P, TT) { }
        protected WXU(SXU P, bool TT) : base(P, TT) { }
        /// <summary>
        /// These members narrow the base properties to the Klingelnberg types. A direct cast throws
        /// InvalidCastException if the base holds any other type.
        /// </summary>
        public new SXU QTGT => (SXU)base.QTGT;
        public new WXU EPGT => (WXU)base.EPGT;
        public new PXU CMUT => (PXU)base.CMUT;

        #region XmlObject Overrides
        /// <summary>
        /// The base state is written first, and then the element, the key "BevelGearMaterial" and
        /// the material's Name go to HRV.NT. SDV must therefore be non-null here, or reading Name
        /// throws.
        /// </summary>
        public override void NTL(XmlElement P)
        {
            base.NTL(P);

            HRV.NT(
                P,
                "BevelGearMaterial",
                SDV.Name);
        }
        #endregion

        #region Gear Design Inputs

        [ExpandableProperty("Klingelnberg Cyclo-Palloid Gear Material")]
        [System.ComponentModel.Browsable(false)]
        public new BSG SDV
        {
            // The getter casts the base material to BSG and the setter stores the value as given.
            get => (BSG)base.SDV;
            set => base.SDV = value;
        }
        [SFL("Material")]
        public DatabaseWithSelectedItem JQKT
        {
            // Each read builds a new wrapper pairing the SSG.Instance database with the current
            // material. Setting casts SelectedItem to BSG, so an item of any other type throws
            // InvalidCastException.
            get => new CALLEMEX.UtilityGUI.Databases.DatabaseWithSelectedItem(SSG.Instance, this.SDV);
            set => this.SDV = (BSG)value.SelectedItem;
        }
        [SFL(
            "Pitch Cone Angle",
            "&delta;<sub>o</sub>",
            CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.PlaneAngle)]
        public override double GQL => base.GQL;

        public override FrontEndTypes DQL
        {
            get => FrontEndTypes.Conical;
            // The front end type is fixed at Conical, and any attempt to set it throws.
            set => throw new Exception("cannot set the front end type on a Klingelnberg gear");
        }
        #endregion Gear Design Inputs

        #region Gear Design Outputs
        public override double ZJL()
        {
            double delta_d = 0;
            // Half of QEL is divided by the tangent of the pitch cone angle GQL. For example, QEL
            // = 100 and GQL = π/4 give 50. A GQL of zero gives infinity.
            delta_d = this.QEL / 2 / Math.Tan(this.GQL);
            return delta_d;
        }
        [SFL(
            "Addendum",
            "h<sub>a</sub>",
            CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public override double SDL => base.SDL;
        protected override double UQL
        {
            get
            {
                // The dedendum is MML times (URKT + kappa), and kappa takes the sign of FHTT
                // chosen by NAGT. For example, MML = 5, URKT = 1.25 and FHTT = 0.1 give 6.75 when
                // NAGT is true and 5.75 when it is false.
                double kappa = 0;
                if (NAGT)
                {
                    kappa = this.QTGT.FHTT;
                }
                else
                {
                    kappa = -this.QTGT.FHTT;
                }
                double hfP = this.QTGT.MML * (this.QTGT.URKT + kappa);
                return hfP;
            }
        }

        /// <summary>
        /// Both overloads ignore the flank they are given and return the single cutter edge radius
        /// QQKT.
        /// </summary>
        public override double OUL(CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank P)
        {
            return this.QQKT;
        }

        public override double OUL(ConicalFlanks P)
        {
            return this.QQKT;
        }
        [SFL(
            "Cutter Edge Radius",
            "&rhov;",
            CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double QQKT => 0.0003 * this.QTGT.AVGT / this.QTGT.MML;

        /// <summary>
        /// Edge radii of the concave and convex blades of the cutter: both the cutter edge radius.
        /// </summary>
        public double EKL => this.QQKT;
        public double JKL => this.QQKT;

        public FaceHobbingCutterDesign RQKT
        {
            // A new cutter is built on every read, so changes made to the returned object are not
            // kept. Its module is VQL, and its edge radii come from QQKT.
            get
            {
                FaceHobbingCutterDesign tool = new FaceHobbingCutterDesign(this, true);
                tool.EKL = this.EKL; // concave blade edge radius
                tool.JKL = this.JKL; // convex blade edge radius
                tool.OXV = this.QTGT.VQL; // cutter module
                // When VRL is true, the pressure angles are ±JBO with the left flank positive.
                // Otherwise they are a fixed 20° with the left flank negative, so the sign
                // convention flips between the two branches.
                if (this.VRL)
                {
                    tool.QKL = this.QTGT.JBO; // left-hand flank pressure angle
                    tool.RKL = -this.QTGT.JBO; // right-hand flank pressure angle
                }
                else
                {
                    tool.QKL = -UnitConversions.ToRadians(20); // left-hand flank pressure angle
                    tool.RKL = UnitConversions.ToRadians(20); // right-hand flank pressure angle
                }
                // The fillet radii and blending angles are constants and do not depend on the gear
                // geometry.
                tool.KMCT = 0.001; // flank root fillet radius (AKA profile fillet root radius) 
                tool.CMCT = 0.001; // flank tip fillet radius (tip fillet radius) 
                tool.XMCT = UnitConversions.ToRadians(1.5); // left-hand flank topping blending angle
                tool.AMCT = UnitConversions.ToRadians(1.5); // right-hand flank topping blending angle
                // The range runs from zero to the addendum plus HUL.
                tool.MJCT = new DoubleRange(0, this.SDL + this.HUL);
                return tool;
            }
        }

        public override HNU MQL
        {
            // MQL is a fresh RQKT on each read and cannot be assigned.
            get => RQKT;
            set => throw new Exception("cannot set this here for Klingelnberg");

        }

        /// <summary>
        /// A second cutter is built from this design and a fresh RQKT, and only its module OXV is
        /// replaced with the gear set's GEL.
        /// </summary>
        public override HNU EQL => new FaceHobbingCutterDesign(this, this.RQKT, true)
        {
            OXV = this.QTGT.GEL
        };

        /// <summary>
        /// The sign of FHTT is picked by VRL: plus when VRL is false and minus when it is true.
        /// CQKT relies on this value.
        /// </summary>
        public double KQKT => !this.VRL ? this.QTGT.FHTT : -this.QTGT.FHTT;

        public double CQKT(double P)
        {
            // The pitch is YML when VRL is true and VML otherwise. FP is 1 + 2(URKT + KQKT)/pt.
            // For example, URKT = 1.25, KQKT = 0.25 and pt = 6 give FP = 1.5. That value and cos P
            // go to XBP.FM, sin P is subtracted, and the result is scaled by half the pitch.
            double pt = (this.VRL) ? this.QTGT.YML : this.QTGT.VML;
            double FP = 1 + (2d * (this.QTGT.URKT + this.KQKT) / pt);
            double tP = pt / 2 * (XBP.FM(FP, Math.Cos(P)) - Math.Sin(P));
            return tP;
        }

        /// <summary>
        /// Whatever the argument, the only manufacture method offered is GeneratingTilt, and the
        /// properties below fix the chosen method and the calculation method the same way.
        /// </summary>
        public override List<ConicalManufactureMethods> JQL(bool P)
        {
            return new List<ConicalManufactureMethods>()
            {  ConicalManufactureMethods.GeneratingTilt };
        }
        public override ConicalManufactureMethods QQL
        {
            get => ConicalManufactureMethods.GeneratingTilt;
            set => throw new Exception("not valid for klingelnberg");
        }
        public override ConicalMachineSettingCalculationMethods RQL
        {
            get => ConicalMachineSettingCalculationMethods.CALLEMEX;
            set => throw new Exception("not valid for klingelnberg");
        }
        /// <summary>
        /// Both arguments are ignored, and the returned list always holds exactly one entry.
        /// </summary>
        public override List<ConicalMachineSettingCalculationMethods> KQL(ConicalManufactureMethods P, bool TT)
        {
            var ret = new List<ConicalMachineSettingCalculationMethods>();
            ret.Add(ConicalMachineSettingCalculationMethods.CALLEMEX);
            return ret;

        }

        [SFL("Flank Roughness RZ", "R<sub>z</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Roughness)]
        public Overridable<double> FQKT
        {
            get
            {
                // Overridden is the inverse of the look-up flag, and the last stored user value is
                // carried along. DefaultFlankRoughness is evaluated even when the value is
                // overridden, so an unsupported finishing method throws on every read.
                var roughness = new Overridable<double>()
                {
                    OverrideString = "Input Measured Value",
                    OverrideValue = this.AQKT,
                    Overridden = !this.XQKT
                };
                roughness.SetCalculatedValue(this.DefaultFlankRoughness, "Default Value");
                return roughness;
            }
            set
            {
                // The flag is set from Overridden first. The user value is written only when
                // overriding, so switching back to look-up keeps the old user value for later.
                this.XQKT = !value.Overridden;
                if (!this.XQKT)
                {
                    this.AQKT = value.OverrideValue;
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool XQKT
        {
            get => this.lookUpFlankRoughness;
            set
            {
                // LTGT runs only when the flag actually changes, so assigning the same value twice
                // has no effect.
                if (this.lookUpFlankRoughness != value)
                {
                    this.lookUpFlankRoughness = value;
                    this.LTGT();
                }
            }
        }
        public double AQKT
        {
            get { return this.userSpecifiedFlankRoughness; }
            set
            {
                // Values above 1E-4 are rejected, and a value equal to the cap is accepted. A NaN
                // fails the comparison and is stored. Every accepted value triggers LTGT, even if
                // it is unchanged.
                if (value > MaximumFlankRoughness)
                {
                    throw new ArgumentException("Flank Roughness cannot be larger than " + SCV.SU.TEQG(MaximumFlankRoughness, true));
                }
                userSpecifiedFlankRoughness = value;
                LTGT();
            }
        }
        private double MaximumFlankRoughness => 1E-4;
        /// <summary>
        /// Roughness depends on the finishing method: 16 micrometres lapped or soft-cut and 8 for HPG.
        /// Any other method throws.
        /// </summary>
        private double DefaultFlankRoughness
        {
            get
            {
                switch (this.QTGT.XVGT)
                {
                    case KlingelnbergFinishingMethods.Lapped:
                    case KlingelnbergFinishingMethods.SoftCut:
                        {
                            return 0.000016; // m
                        }
                    case KlingelnbergFinishingMethods.HPG:
                        {
                            return 0.000008; // m
                        }
                    default: throw JMV.EG<KlingelnbergFinishingMethods>(this.QTGT.XVGT);

                }
            }

        }

        public double NQKT
        {
            get
            {
                // Value is the user-specified stress correction factor when overridden, and
                // otherwise the subclass's OJL. Reading it can therefore throw whatever OJL
                // throws.
                var stressNumber = this.SQKT.Value;
                // Below 1.5 the factor is a constant per material class. For example, tempered
                // steel at 1.2 gives 0.977. At 1.5 and above, the per-class formula in KWP.RT and
                // the stress number is used. Any other material class throws in either branch.
                if (stressNumber < 1.5)
                {
                    switch (this.SDV.GCMT)
                    {
                        case KlingelnbergConicalGearMaterialClasses.NitridedSteel: return 0.95;
                        case KlingelnbergConicalGearMaterialClasses.TemperedSteel: return 0.977;
                        case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel: return 0.99;
                        default: throw JMV.EG<KlingelnbergConicalGearMaterialClasses>(this.SDV.GCMT);
                    }
                }
                switch (this.SDV.GCMT)
                {
                    case KlingelnbergConicalGearMaterialClasses.NitridedSteel: return 0.0549 * KWP.RT(stressNumber) - 0.0011 * stressNumber + 0.8277;
                    case KlingelnbergConicalGearMaterialClasses.TemperedSteel: return 0.0197 * KWP.RT(stressNumber) + 0.0237 * stressNumber + 0.8967;
                    case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel: return 0.0182 * KWP.RT(stressNumber) - 0.0258 * stressNumber + 0.9878;
                    default: throw JMV.EG<KlingelnbergConicalGearMaterialClasses>(this.SDV.GCMT);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool OQKT
        {
            get { return this.lookUpRelativeSensitivityFactor; }
            set
            {
                if (this.lookUpRelativeSensitivityFactor != value)
                {
                    this.lookUpRelativeSensitivityFactor = value;
                    this.LTGT();
                }
            }
        }

        [SFL("Relative Sensitivity Factor", "Y<sub>&delta;relT</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public Overridable<double> VQKT
        {
            get
            {
                var factor = new Overridable<double>()
                {
                    OverrideString = "User-Specified",
                    OverrideValue = this.LQKT,
                    Overridden = !this.OQKT
                };
                // The calculated value comes from NQKT, so this getter depends on both the
                // material class and the stress correction factor.
                factor.SetCalculatedValue(this.NQKT, "Calculated From KN3028/KN3029");
                return factor;
            }
            set
            {
                this.OQKT = !value.Overridden;
                if (!this.OQKT)
                {
                    this.LQKT = value.OverrideValue;
                }
            }
        }
        public double LQKT
        {
            get { return this.userSpecifiedRelativeSensitivityFactor; }
            set
            {
                // Unlike the flag setters, this setter calls LTGT on every assignment, even when
                // the value is unchanged.
                this.userSpecifiedRelativeSensitivityFactor = value; this.LTGT();
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool WQKT
        {
            get => this.lookUpToothFormFactor;
            set
            {
                if (this.lookUpToothFormFactor != value)
                {
                    this.lookUpToothFormFactor = value;
                    this.LTGT();
                }
            }
        }

        [SFL("Tooth Form Factor", "Y<sub>Fa</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public Overridable<double> YQKT
        {
            get
            {
                var factor = new Overridable<double>()
                {
                    OverrideString = "User-Specified",
                    OverrideValue = this.BQKT,
                    Overridden = !this.WQKT
                };
                // The calculated tooth form factor is supplied by the subclass through NJL.
                factor.SetCalculatedValue(this.NJL, "Calculated From KN3028/KN3029");
                return factor;
            }
            set
            {
                this.WQKT = !value.Overridden;
                if (!this.WQKT)
                {
                    this.BQKT = value.OverrideValue;
                }
            }
        }
        public abstract double NJL { get; }
        public double BQKT { get => this.userSpecifiedToothFormFactor; set { this.userSpecifiedToothFormFactor = value; this.LTGT(); } }
        [System.ComponentModel.Browsable(false)]
        public bool ZQKT
        {
            get => this.lookUpStressCorrectionFactor;
            set
            {
                if (this.lookUpStressCorrectionFactor != value)
                {
                    this.lookUpStressCorrectionFactor = value;
                    this.LTGT();
                }
            }
        }
        [SFL("Stress Correction Factor", "Y<sub>Sa</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public Overridable<double> SQKT
        {
            get
            {
                var factor = new Overridable<double>()
                {
                    OverrideString = "User-Specified",
                    OverrideValue = this.HRKT,
                    Overridden = !this.ZQKT
                };
                // The calculated stress correction factor is supplied by the subclass through OJL.
                // NQKT reads this property, so an override here also changes the relative
                // sensitivity factor.
                factor.SetCalculatedValue(this.OJL, "Calculated From KN3028/KN3029");
                return factor;
            }
            set
            {
                this.ZQKT = !value.Overridden;
                if (!this.ZQKT)
                {
                    this.HRKT = value.OverrideValue;
                }
            }
        }

        public abstract double OJL { get; }
        public double HRKT
        {
            get => this.userSpecifiedStressCorrectionFactor;
            set
            {
                this.userSpecifiedStressCorrectionFactor = value;
                this.LTGT();
            }
        }
        public abstract double MYO { get; }

        public abstract double QEL { get; }


        public QPG TRKT(bool P)
        {
            QPG zz;
            // The flag's text is appended to the key, so the true and false results are cached
            // separately. PJL runs only when Cache.FT returns false for that key.
            string key = "VirtualCylindricalGearForContactAndBending" + P.ToString();

            if (!this.Cache.FT(key, out zz))
            {
                if (!this.Cache.FT(key, out zz))
                {
                    this.Cache[key] = zz = this.PJL(P);
                }
            }
            return zz;
        }
        protected abstract QPG PJL(bool P);
        public QPG GRKT(bool P)
        {
            QPG zz;
            // The key prefix differs from the one used in TRKT, so the scuffing and contact
            // results do not overwrite each other. IJL is called only when Cache.FT returns false.
            string key = "VirtualCylindricalGearForScuffing" + P.ToString();

            if (!this.Cache.FT(key, out zz))
            {
                if (!this.Cache.FT(key, out zz))
                {
                    this.Cache[key] = zz = this.IJL(P);
                }
            }
            return zz;
        }
        protected abstract QPG IJL(bool P);
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The base entries are yielded first, and DAMT is appended after them.
                foreach (System.Linq.Expressions.Expression<GXL> exp in base.invalidReportableProperties)
                {
                    yield return exp;
                }
                yield return () => DAMT;
            }
        }
        #endregion Gear Design Outputs

        /// <summary>
        /// Both overrides return QEL unchanged.
        /// </summary>
        public override double CQL => this.QEL;
        public override double FQL => this.QEL;
    }
}
