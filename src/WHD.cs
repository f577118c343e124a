/*
 * Abstract cylindrical gear material that holds manufacturing ratings, switches and values for
 * user-set allowable stress numbers, thermal and scuffing inputs, and a linked raw material MTD.
 * The contact number OJV and the bending number VJV are resolved by SCV and ZCV. Each tries a
 * curve value, then a nonzero user value whose switch is on, then a cached figure from the
 * subclass's JFV or EFV. KGUT is VJV rescaled by WCV. The KFMT setter moves a change subscription
 * so edits to the raw material raise OnChanged here. ReadAdditionalXml and YGO carry the raw
 * material by name, and updateStatus checks VJV before OJV.
 */
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Databases;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Material")]
    public abstract class WHD : GearMaterial, PTW
    {
		/// <summary>
		/// Reused as the Description text of the welding factor property XGUT.
		/// </summary>
		public const string ACD = "Used in MASTA's scuffing rating calculations";

		#region Private consts and variables
		/// <summary>
		/// The four manufacturing ratings all start at ManufactureRating._5.
		/// </summary>
		[BJV("Manufacturability")]
        private ManufactureRating manufacturability = ManufactureRating._5;

        [BJV("MachineProcessDevelopmentRating")]
        private ManufactureRating machineProcessDevelopmentRating = ManufactureRating._5;

        [BJV("HeatTreatmentDistortionControlAbility")]
        private ManufactureRating heatTreatmentDistortionControlAbility = ManufactureRating._5;

        [BJV("HeatTreatmentProcessDevelopmentRating")]
        private ManufactureRating heatTreatmentProcessDevelopmentRating = ManufactureRating._5;

        /// <summary>
        /// Both switches start false and both stored values start at 0. A stored value of 0 counts
        /// as not overridden even with its switch on, as YFMT and BFMT show.
        /// </summary>
        [BJV("UseUserAllowableStressNumberBending")]
        private bool useUserAllowableStressNumberBending;

        [BJV("UseUserAllowableStressNumberContact")]
        private bool useUserAllowableStressNumberContact;

        [BJV("UserAllowableStressNumberContact")]
        private double userAllowableStressNumberContact;

        [BJV("UserAllowableStressNumberBending")]
        private double userAllowableStressNumberBending;

        /// <summary>
        /// The conductivity starts at 45 and the specific heat at 500, in the units that LCV and
        /// ZFMT report. Both feed YTUT.
        /// </summary>
        [BJV("heatConductivity")]
        private double heatConductivity = 45;

        [BJV("specificHeat")]
        private double specificHeat = 500;

        /// <summary>
        /// Has no BJV attribute. It travels through XML by name in YGO and ReadAdditionalXml.
        /// </summary>
        private MTD rawMaterial;

        [BJV("ShotPeened")]
        private bool shotPeened;

        [BJV("RetainedAusteniteRatio")]
        private double retainedAusteniteRatio;

        /// <summary>
        /// Starts null and is set only through VCV.
        /// </summary>
        private ListWithSelectedItem<string> materialType;

        /// <summary>
        /// Starts as an Overridable holding 1. The XGUT getter resets its calculated part on every
        /// read.
        /// </summary>
        [BJV("WeldingFactor")]
        private Overridable<double> weldingFactor = new Overridable<double>(1);
        #endregion

        #region The readable names of the rating (CylindricalGearMaterial)

        /// <summary>
        /// The S-N curve of a mode with its endurance end scaled by one factor and its static end by
        /// another (the readable name of SGV).
        /// </summary>
        public XIP FailureTimeData(Materials.FailureModes mode, double enduranceFactor, double staticFactor) => SGV(mode, enduranceFactor, staticFactor);

        /// <summary>
        /// Follows SCV's order: curve value, then user override, then the standard value.
        /// </summary>
        public double SigmaHlim => OJV;

        /// <summary>
        /// Follows ZCV's order, the same as SCV uses for contact.
        /// </summary>
        public double SigmaFE => VJV;

        /// <summary>
        /// Equal to VJV divided by WCV.
        /// </summary>
        public double BendingStressAllowableStrengthCurveRemoteEnd => KGUT;

        /// <summary>Knee of the contact curve (N_C), where it reaches the endurance limit.</summary>
        public double NCref => ECV(Materials.FailureModes.ContactStrength);

        /// <summary>Knee of the bending curve.</summary>
        public double FXref => ECV(Materials.FailureModes.BendingStrength);

        /// <summary>
        /// Life factor at the given cycles: the curve's allowable stress there over that at its knee
        /// (Z_NT, Y_NT of ISO 6336-2, -3).
        /// </summary>
        public double StressLifeFactor(double cycles, Materials.FailureModes mode)
        {
            // Gets the S-N curve of the mode with no scaling arguments.
            var curve = SGV(mode);
            // Divides the allowable stress at the given cycles by the one at the mode's knee from
            // ECV. With 1200 at the cycles and 1000 at the knee, the factor is 1.2; at the knee
            // itself it is 1.0.
            return curve.JPDG(cycles) / curve.JPDG(ECV(mode));
        }

        /// <summary>
        /// A plastic has contact fatigue data where VDI 2736-2 or the user gives a flank curve; a
        /// metal always has.
        /// </summary>
        public bool HasContactFatigueData => !(this is GSG plastic) || !new PlasticMaterialSpecification(plastic).IsFlankCurveUnavailable;

        /// <summary>A plastic has no static contact strength; a metal's is its curve's static region.</summary>
        public bool HasContactStaticData => !(this is GSG);

        /// <summary>
        /// Forwards the subclass's HFV flag.
        /// </summary>
        public bool IsCastIron => HFV;

        public bool IsStructuralSteel => TFV;

        /// <summary>No material of the program holds the hardness-dependent cast iron calculation.</summary>
        public bool HasComplexCastIronCalc => false;

        public double ReferenceHardness => RADG;

        #endregion

        #region Abstract members

        public abstract bool HFV { get; }

        public abstract bool TFV { get; }

        public abstract bool GFV { get; }

        public abstract bool UFV { get; }

        public abstract bool MFV { get; }

        /// <summary>
        /// Scales bending numbers both ways: KGUT is VJV / WCV and setting KGUT stores value * WCV.
        /// With WCV 2, a VJV of 600 reads as a KGUT of 300.
        /// </summary>
        protected abstract double WCV { get; }

        /// <summary>
        /// Supplies the standard bending number when neither a curve value nor a user override
        /// applies.
        /// </summary>
        protected abstract double EFV { get; }

        /// <summary>
        /// Supplies the standard contact number when neither a curve value nor a user override
        /// applies.
        /// </summary>
        protected abstract double JFV { get; }
        #endregion

        #region Constructor

        /// <summary>
        /// This constructor should be called by NamedDatabase.Create only.
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        protected WHD()
        {
            // A new material starts linked to JTD.Instance.AFV.
            rawMaterial = JTD.Instance.AFV;
        }

        /// <summary>
        /// This constructor is to be used through Activator.CreateInstance
        /// by Task.Clone() only and should never be used outside
        /// of that context.
        /// </summary>
        protected WHD(WHD other)
            : base(other)
        {
        }
        #endregion

        /// <summary>
        /// Runs the base read first, then restores the raw material, the retained austenite and the
        /// old combined stress-number switch.
        /// </summary>
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);

            // Built from the owning document and used to resolve the raw material name.
            var context = HRV.HG(element.OwnerDocument);

            // The exact string "None" skips the lookup. string.Compare here is case-sensitive, so
            // "none" would still be looked up.
            if (element.HasAttribute("RawMaterialName") && string.Compare(element.Attributes["RawMaterialName"].Value, "None") != 0)
            {
                KFMT = JTD.Instance.SXV(context, element.ReadAttribute<string>("RawMaterialName"));
            }
            
            // Falls back to AFV when the attribute is absent, is "None", or SXV returns null, so
            // KFMT is not left null here.
            if (KFMT == null)
            {
                KFMT = JTD.Instance.AFV;
            }

            if (element.HasAttribute("RetainedAustenite"))
            {
                // The attribute holds a percent, stored here as a ratio. A value of 20 becomes
                // 0.2.
                PFMT = 0.01 * element.ReadAttribute<double>("RetainedAustenite");
            }

            bool writeUserValuesSpecifications;
            // One flag drives both switches through their setters. A switch that changes to true
            // while its stored value is 0 is seeded and raises OnChanged.
            if (HRV.VT<bool>(element, "UseUserAllowableStressNumbers", out writeUserValuesSpecifications))
            {
                OFMT = writeUserValuesSpecifications;
                VFMT = writeUserValuesSpecifications;
            }
        }

        /// <summary>
        /// Adds the raw material name after the base attributes. ReadAdditionalXml resolves it back
        /// through JTD.Instance.SXV.
        /// </summary>
        protected override void YGO(XmlElement element)
        {
            base.YGO(element);

            HRV.NT(element, "RawMaterialName", KFMT.Name);
        }

        /// <summary>
        /// Returns false for anything that is not a WHD, then defers to the base comparison before
        /// the checks below.
        /// </summary>
        public override bool AOO(XTW<YGW> other)
        {
            WHD gearmaterial = other as WHD;

            if (gearmaterial == null)
            {
                return false;
            }
            
            if (!base.AOO(other))
            {
                return false;
            }

            // The MXMT and EXMT comparisons are skipped when this material is a GSG. Only this
            // object's type is tested, not the other's.
            if (!(this is GSG) && !MXMT.AOO(gearmaterial.MXMT))
            {
                return false;
            }

            if (!(this is GSG) && !EXMT.AOO(gearmaterial.EXMT))
            {
                return false;
            }

            // The raw materials are compared by name, not by reference.
            if (KFMT.Name != gearmaterial.KFMT.Name)
            {
                return false;
            }

            return true;
        }

        #region Properties

        [TypeConverter(typeof(CALLEMEX.Utility.Property.ListWithSelectedItemConverter))]
        [SFL("Material Type", new UVL[] { })]
        public virtual ListWithSelectedItem<String> VCV
        {
            get
            {
                return this.materialType;
            }
            set
            {
                this.materialType = value;
            }
        }

        public MTD KFMT
        {
            get
            {
                return this.rawMaterial;
            }
            // Unsubscribes from the old raw material, assigns, then subscribes to the new one, so
            // only the current raw material reaches OnRawMaterialChanged. Assigning the same
            // reference does nothing, and null is allowed on either side.
            set
            {
                if (rawMaterial != value)
                {
                    rawMaterial?.UNS(this, OnRawMaterialChanged);

                    this.rawMaterial = value;

                    rawMaterial?.DNS(this, OnRawMaterialChanged);
                }
            }
        }

        /// <summary>
        /// Passes a raw material change on as a change of this material.
        /// </summary>
        private void OnRawMaterialChanged(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        [SFL("Heat Treatment Process Development", new UVL[] { UVL.GearMaterialExpertSystem })]
        [Category("Gear Material Expert System")]
        public ManufactureRating FFMT
        {
            get
            {
                return this.heatTreatmentProcessDevelopmentRating;
            }
            // The four rating setters store the value without raising OnChanged.
            set
            {
                heatTreatmentProcessDevelopmentRating = value;
            }
        }

        [SFL("Heat Treatment Distortion Control", new UVL[] { UVL.GearMaterialExpertSystem })]
        [Category("Gear Material Expert System")]
        public ManufactureRating XFMT
        {
            get
            {
                return this.heatTreatmentDistortionControlAbility;
            }
            set
            {
                heatTreatmentDistortionControlAbility = value;
            }
        }

        [SFL("Machine Process Development", new UVL[] { UVL.GearMaterialExpertSystem })]
        [Category("Gear Material Expert System")]
        public ManufactureRating AFMT
        {
            get
            {
                return this.machineProcessDevelopmentRating;
            }
            set
            {
                machineProcessDevelopmentRating = value;
            }
        }
        
        [SFL("Manufacturability", new UVL[] { UVL.GearMaterialExpertSystem })]
        [Category("Gear Material Expert System")]
        public ManufactureRating IFMT
        {
            get
            {
                return this.manufacturability;
            }
            set
            {
                manufacturability = value;
            }
        }
        
        /// <summary>
        /// Holds a ratio, such as 0.2 for 20 percent, shown under the Percentage measurement type.
        /// </summary>
        [SFL("Retained Austenite", new UVL[] { }, MeasurementType = MeasurementType.Percentage)]
        [Category("Scuffing")]
        public double PFMT
        {
            get
            {
                return retainedAusteniteRatio;
            }
            set
            {
                retainedAusteniteRatio = value;
            }
        }
        

        [Category("Miscellaneous")]
        [SFL("Shot Peened?", new UVL[] { })]
        public bool NFMT
        {
            get
            {
                return shotPeened;
            }
            // Raises OnChanged on every assignment, even when the value is unchanged.
            set
            {
                this.shotPeened = value;

                this.OnChanged();
            }
        }

        [Category("S-N Curve")]
        [SFL("Specify Allowable Stress Number (Bending)?", new UVL[] { })]
        public bool OFMT
        {
            get
            {
                return this.useUserAllowableStressNumberBending;
            }
            // Acts only when the switch flips. Turning it on with a stored 0 seeds WCV * KGUT,
            // which equals VJV while WCV is nonzero. YFMT is still false at that point, so this is
            // the computed number, for example 450. Turning it off keeps the stored value for the
            // next time it is turned on.
            set
            {
                if (this.useUserAllowableStressNumberBending != value)
                {
                    if (value && this.userAllowableStressNumberBending == 0)
                    {
                        this.userAllowableStressNumberBending = WCV * KGUT;
                    }

                    this.useUserAllowableStressNumberBending = value;

                    this.OnChanged();
                }
            }
        }

        [Category("S-N Curve")]
        [SFL("Specify Allowable Stress Number (Contact)?", new UVL[] { })]
        public bool VFMT
        {
            get
            {
                return this.useUserAllowableStressNumberContact;
            }
            // Works like OFMT: turning it on with a stored 0 seeds the OJV computed before the
            // switch flips.
            set
            {
                if (this.useUserAllowableStressNumberContact != value)
                {
                    if (value && this.userAllowableStressNumberContact == 0)
                    {
                        this.userAllowableStressNumberContact = OJV;
                    }

                    this.useUserAllowableStressNumberContact = value;

                    this.OnChanged();
                }
            }
        }

        public double LFMT
        {
            get
            {
                return this.userAllowableStressNumberBending;
            }
            // Stores the bending value directly, without the switch or sign checks of the VJV
            // setter.
            set
            {
                userAllowableStressNumberBending = value;

                this.OnChanged();
            }
        }

        public double WFMT
        {
            get
            {
                return this.userAllowableStressNumberContact;
            }
            // Stores the contact value directly, without the switch or sign checks of the OJV
            // setter.
            set
            {
                this.userAllowableStressNumberContact = value;

                this.OnChanged();
            }
        }


        [Category("S-N Curve")]
        [SFL("Nominal Stress Number (Bending)", "&sigma;<sub>F lim</sub>", MeasurementType.AllowableStressNumber, new UVL[] { })]
        [Description("This property can only be specified when 'Specify Allowable Stress Numbers?' is selected")]
        public double KGUT
        {
            get
            {
                return VJV / WCV;
            }
            // Goes through the VJV setter, so it throws unless OFMT is on. Setting 300 with WCV 2
            // stores 600.
            set
            {
                VJV = value * WCV;

                this.OnChanged();
            }
        }

        /// <summary>
        /// Get the allowable stress number (contact). If the value is not overridden
        /// then it is calculated based on the input parameters. The value
        /// can be overridden by setting <see cref="VFMT"/> to true.
        /// </summary>
        public virtual double SCV()
        {
            // A curve value wins when both YCV and GXMT hold, then a user override, then the
            // standard value.
            if (YCV && GXMT)
            {
                return JXMT.KXMT;
            }

            if (BFMT)
            {
                return this.userAllowableStressNumberContact;
            }

            // Reads through Cache.LT under a fixed key, with the JFV-based calculation passed as
            // the delegate.
            return Cache.LT<double>("StandardAllowableStressNumberContact", CalculateStandardAllowableStressNumberContact);
        }

        [Category("S-N Curve")]
        [Description("This property can only be specified when 'Specify Allowable Stress Numbers?' is selected")]
        [SFL("Allowable Stress Number (Contact)", "&sigma;<sub>H lim</sub>", MeasurementType.AllowableStressNumber, new UVL[] { })]
        public double OJV
        {
            get
            {
                return SCV();
            }
            set
            {
                // Throws when the switch is off or the value is negative. Setting 0 is accepted
                // but makes BFMT false, so the getter falls back to the standard value.
                if (!VFMT)
                {
                    throw new InvalidOperationException("Cannot change the allowable stress number. ");
                }

                if (value < 0)
                {
                    throw new InvalidOperationException("Allowable Stress Number cannot be negative. ");
                }

                this.userAllowableStressNumberContact = value;

                this.OnChanged();
            }
        }

        /// <summary>
        /// True if the allowable stress number (bending) is overridden by the user
        /// </summary>
        public bool YFMT 
        { 
            get 
            { 
                // A switched-on override with a stored 0 does not count, so ZCV falls through to
                // the standard value.
                return OFMT && userAllowableStressNumberBending != 0; 
            }
        }

        /// <summary>
        /// Whether the allowable stress number (contact) is overridden by the user
        /// </summary>
        public bool BFMT 
        { 
            get 
            { 
                return VFMT && this.userAllowableStressNumberContact != 0; 
            }
        }

        /// <summary>
        /// Get the allowable stress number (bending). If the value is not overridden
        /// then it is calculated based on the input parameters. The value
        /// can be overridden by setting <see cref="OFMT"/> to true.
        /// </summary>
        public virtual double ZCV()
        {
            // Works like SCV for bending: BCV with TXMT picks the curve value first, then YFMT,
            // then the cached EFV figure.
            if (this.BCV && TXMT)
            {
                return QXMT.KXMT;
            }

            if (YFMT)
            {
                return userAllowableStressNumberBending;
            }

            return Cache.LT<double>("StandardAllowableStressNumberBending", CalculateStandardAllowableStressNumberBending);
        }

        [SFL("Allowable Stress Number (Bending)", "&sigma;<sub>FE</sub>", MeasurementType.AllowableStressNumber, new UVL[] { })]
        [Category("S-N Curve")]
        [Description("This property can only be specified when 'Specify Allowable Stress Numbers?' is selected")]
        public virtual double VJV
        {
            get
            {
                return ZCV();
            }
            set
            {
                // Throws when OFMT is off or the value is negative. A stored 0 leaves YFMT false.
                if (!OFMT)
                {
                    throw new InvalidOperationException("Cannot change the allowable stress number. ");
                }

                if (value < 0)
                {
                    throw new InvalidOperationException("Allowable Stress Number cannot be negative. ");
                }

                this.userAllowableStressNumberBending = value;

                this.OnChanged();
            }
        }

        /// <summary>
        /// Maps the base bending number onto VJV, so its setter rules also apply here.
        /// </summary>
        public override double BBO
        {
            get
            {
                return this.VJV;
            }
            set
            {
                this.VJV = value;
            }
        }

        /// <summary>
        /// Maps the base contact number onto OJV, so its setter rules also apply here.
        /// </summary>
        public override double NBO
        {
            get
            {
                return this.OJV;
            }
            set
            {
                this.OJV = value;
            }
        }
        #endregion

        #region Scuffing Properties

        /// <summary>
        /// Used in MASTA's scuffing rating calculations
        /// </summary>
        [SFL("Welding/Structural Factor", "X<sub>w</sub>", MeasurementType.None, new UVL[] { })]
        [Description(ACD)]
        [Category("Scuffing")]
        public Overridable<double> XGUT
        {
            get
            {
                // Every read resets the calculated part to NaN with its label before returning the
                // same object.
                this.weldingFactor.SetCalculatedValue(double.NaN, "Calculated From Material and Rating Method");
                return this.weldingFactor;
            }
            set
            {
                // Rejects zero and negative values whose TGUG result is at most 0.
                if (OverridableBase<double>.TGUG(value) <= 0)
                {
                    throw new ArgumentException("Welding/Structural Factor cannot be less than zero");
                }

                // Assigns and raises OnChanged only when TRGT returns true for the current and new
                // values.
                if (OverridableBase<double>.TRGT(this.weldingFactor, value))
                {
                    this.weldingFactor = value;

                    this.OnChanged();
                }
            }
        }
        #endregion

        protected override void onPropertyChanged()
        {
            // Lets the base run first, then throws for a material whose UOO is true, so no
            // property change is accepted on it.
            base.onPropertyChanged();

            if (this.UOO)
            {
                throw new InvalidOperationException("This cylindrical gear material is read-only and its properties cannot be changed");
            }
        }

        #region Thermal Properties
        [Description("Also known as Thermal Conductivity")]
        [SFL("Heat Conductivity", "k", MeasurementType.HeatConductivity, new UVL[] { })]
        [Category("Thermal")]
        public virtual double LCV
        {
            get
            {
                return this.heatConductivity;
            }
            set
            {
                this.heatConductivity = value;
                this.OnChanged();
            }
        }

        [SFL("Specific Heat", MeasurementType.SpecificHeat, new UVL[] { })]
        [Description("Specific heat per unit mass")]
        [Category("Thermal")]
        public double ZFMT
        {
            get
            {
                return this.specificHeat;
            }
            set
            {
                this.specificHeat = value;
                this.OnChanged();
            }
        }

        /// <summary>
        /// Square root of the product of LCV, GWHT and ZFMT. With 45, 7800 and 500 the product is
        /// 175,500,000, giving about 13,248.
        /// </summary>
        public double YTUT
        {
            get
            {
                return Math.Sqrt(LCV * this.GWHT * ZFMT);
            }
        }
        #endregion

        /// <summary>
        /// Cache delegate for the standard contact number.
        /// </summary>
        private double CalculateStandardAllowableStressNumberContact()
        {
            return this.JFV;
        }

        /// <summary>
        /// Cache delegate for the standard bending number.
        /// </summary>
        private double CalculateStandardAllowableStressNumberBending()
        {
            return this.EFV;
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            // Lists the base entries first. UXMT and DXMT follow for non-GSG materials when BCV or
            // YCV hold. XGUT follows when WOL.CT reports either scuffing analysis.
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }

                if (BCV && !(this is GSG))
                {
                    yield return () => this.UXMT;
                }

                if (YCV && !(this is GSG))
                {
                    yield return () => this.DXMT;
                }

                if (WOL.CT(UVL.ScuffingAnalysis) || WOL.CT(UVL.DetailedScuffingAnalysis))
                {
                    yield return () => this.XGUT;
                }
            }
        }

        public string FullName => Name;

        /// <summary>
        /// Matches only by reference against the current raw material. The new item is cast to MTD,
        /// which throws for other types, and it goes through the KFMT setter so the subscription
        /// moves with it.
        /// </summary>
        public void ReplaceItem(object oldItem, object newItem)
        {
            if (oldItem == KFMT)
            {
                KFMT = (MTD)newItem;
            }
            else
            {
                throw new ArgumentException("Attempt to replace unknown item.");
            }
        }

        /// <summary>
        /// Selects the warnings that need to be checked before an analysis is run.
        /// </summary>
        /// <param name="status">The status.</param>
        protected override void updateStatus(HAL status)
        {
            // Base status first. An EHGT status stops further checks.
            base.updateStatus(status);

            if (status.EHGT)
            {
                return;
            }

            //now check some warnings
            //don't check these if analysis is blocked
            if (PXL.P<WHD, double>(status, this, x => x.VJV).VT<int>(0, 0d))
            {
                return;
            }

            PXL.P<WHD, double>(status, this, x => x.OJV).VT<int>(0, 0d);
        }
    }
}
