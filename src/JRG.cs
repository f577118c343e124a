/*
 * JRG keeps one set of settings that every registered gear set design shares: required safety
 * factors, thresholds for mesh loading and convergence, the micro geometry model, default ISO,
 * AGMA and plastic materials, the lubricant and extra backlash. Designs join through FGO and leave
 * through PWY. Every setter that changes a value goes through NotifyChanged, which calls IOO,
 * pushes an update requirement to each registered design and then raises AU. The group subscribes
 * to its material, lubricant and AAP objects, so a change made inside any of them spreads the same
 * way. DSTT and KHGT read XML, ZHV writes it, and CheckSettings builds a cached status from fixed
 * safety-factor thresholds and lubricant rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Linq.Expressions;

using CALLEMEX.Utility;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Property;

using CALLEMEX.UtilityGUI.Databases;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Rating.Cylindrical;

namespace CALLEMEX
{
	/// <summary>
	/// Settings shared by all gear set designs
	/// </summary>
	[Description("Gear Set Design Group")]
	public sealed class JRG : HDV, IDisposable, PTW
	{
        #region Constants
        /// <summary>
        /// DSTT reads this attribute name and ZHV writes it, so a lubricant saved by name is found
        /// again under the same key.
        /// </summary>
        private const string LubricationDetailNameKey = "LubricationDetailName";
        /// <summary>
        /// Attached as the description of ISTT, the power threshold.
        /// </summary>
        public const string VJG = "The maximum of the base radii of the gears in the mesh, and the maximum speed is used to convert this into a minimum force. If the mesh force is below this and the equivalent force from the minimum torque, then the mesh is deemed to be not transmitting torque, and is not checked for convergence.";
        /// <summary>
        /// Attached as the description of ASTT, the torque threshold.
        /// </summary>
        public const string LJG = "The maximum of the base radii of the gears in the mesh is used to convert this into a minimum force. If the mesh force is below this and the equivalent force from the minimum power, then the mesh is deemed to be not transmitting torque, and is not checked for convergence.";
        public const string WJG = "Used when running analyses to determine if components have converged";
        /// <summary>
        /// Attached as the description of XSTT, whose default of 0.25 matches the value this text
        /// recommends.
        /// </summary>
        public const string YJG = "The Hunting Tooth Factor is the highest common factor of the tooth numbers divided by the larger number of teeth. For instance, 21 to 21 would give a factor of 1, the worst possible, but 21 to 42 would give 0.5. Ideally the value should be less than 0.25.";
        public const string BJG = "Required Safety Factor for Static Contact";
        public const string ZJG = "Required Safety Factor for Static Bending";
        public const string SJG = "Required Safety Factor for Contact";
        public const string HQG = "Required Safety Factor for Bending";
        internal const string TQG = "Limit Dynamic Factor if Not in Main Resonance Range";
        public const string GQG = "None";
        public const string DQG = "No micro geometry";
        public const string UQG = "Specified Micro Geometry";
        public const string MQG = "Uses specified lead crowning and linear relief from micro geometry mode";
        public const string EQG = "Estimated From Macro Geometry";
        public const string JQG = "Lead crowning is calculated based on having no edge load with force equal to one third of the static capacity; linear relief can also be added";
        /// <summary>
        /// Attached as the description of DHGT.
        /// </summary>
        internal const string QQG = "If the ISO 6336 Dynamic Factor would give a value greater than 2, and the mesh is not operating in its main resonance range, then this option will clip the dynamic factor to 2.";

        /// <summary>
        /// KHGT shows this when a legacy element holds exactly 1.2 for contact and 1.6 for bending,
        /// before it resets both to 1.
        /// </summary>
        static readonly TranslatableString0Parameters SafetyFactorsResetMessage = (TranslatableString0Parameters)"Required safety factor for contact and bending have been reset to 1.  Older versions of MASTA would not warn if these requirements were not met and the old defaults were considered too strict";
        /// <summary>
        /// CheckSettings uses this and the next eight messages. The limit stated in each text
        /// matches the number it is compared against there.
        /// </summary>
        static readonly TranslatableString0Parameters IsoBendingBelowOneMessage = (TranslatableString0Parameters)"Required safety factor for bending is below 1.0 which is required by standard ISO 81400-4 (2005).";
        static readonly TranslatableString0Parameters IsoBendingBelowLimitMessage = (TranslatableString0Parameters)"Required safety factor for bending is below 1.56 which is required by standard ISO 81400-4 (2005).";
        static readonly TranslatableString0Parameters IsoContactBelowOneMessage = (TranslatableString0Parameters)"Required safety Factor for contact resistance is below 1.0 which is required by standard ISO 81400-4 (2005).";
        static readonly TranslatableString0Parameters IsoContactBelowLimitMessage = (TranslatableString0Parameters)"Required safety factor for contact resistance is below 1.25 which is required by standard ISO 81400-4 (2005).";
        static readonly TranslatableString0Parameters GlOnlyIso6336Message = (TranslatableString0Parameters)"GL 2003 standard only specifies ISO 6336 safety factor requirements.";
        static readonly TranslatableString0Parameters GlBendingMessage = (TranslatableString0Parameters)"Required safety factor for bending is below 1.5 which is required by the GL 2003 standard.";
        static readonly TranslatableString0Parameters GlContactMessage = (TranslatableString0Parameters)"Required safety factor for contact resistance is below 1.2 which is required by the GL 2003 standard.";
        static readonly TranslatableString0Parameters GlStaticBendingMessage = (TranslatableString0Parameters)"Required safety factor for static bending failure is below 1.4 which is required by the GL 2003 standard.";
        static readonly TranslatableString0Parameters GlStaticContactMessage = (TranslatableString0Parameters)"Required safety factor for static contact failure is below 1.0 which is required by the GL 2003 standard.";
        /// <summary>
        /// CheckSettings issues this when microGeometryModel is SpecifiedMicroGeometry and
        /// WOL.CT(UVL.MicroGeometry) is false.
        /// </summary>
        public static readonly TranslatableString0Parameters AJG = (TranslatableString0Parameters)"Specified Micro Geometry has been specified as the micro geometry option for system deflection, but no licence is available. This option will continue to be used for the analysis, but if you change to one of the other micro geometry options then you will not be able to select 'Specified Micro Geometry' again until you acquire the micro geometry licence.";
        /// <summary>
        /// CheckSettings compares BSTT against 1.6 and YSTT against 1.25 only when some design has
        /// a gear flagged VHUT.
        /// </summary>
        public static readonly TranslatableString0Parameters IJG = (TranslatableString0Parameters)"Minimum safety factor for bending is below 1.6 which is required by the VDI 2736-2: 2014 standard.";
        public static readonly TranslatableString0Parameters PJG = (TranslatableString0Parameters)"Minimum safety factor for pitting is below 1.25 which is required by the VDI 2736-2: 2014 standard.";
        /// <summary>
        /// The first of these lubrication messages is raised when flagged gears exist but the
        /// lubricant is not VDI2736. The second is raised when there are none and the lubricant is
        /// VDI2736.
        /// </summary>
        static readonly TranslatableString0Parameters PlasticLubricationMessage = (TranslatableString0Parameters)"Design contains plastic gears and lubrication should be defined according to VDI 2736:2014.";
        static readonly TranslatableString0Parameters MetalLubricationMessage = (TranslatableString0Parameters)"Design only contains metal gears but lubrication is defined according to VDI 2736:2014. This lubricant specification is only suitable for designs containing plastic gears.";
        static readonly TranslatableString0Parameters RatingSettingsTitle = (TranslatableString0Parameters)"Cylindrical Gear Rating Settings";
        static readonly TranslatableString0Parameters IsoRatingTitle = (TranslatableString0Parameters)"ISO Rating";
        #endregion

        #region Fields
        /// <summary>
        /// Each BJV key differs from the field name. KHGT reads the legacy attributes
        /// MinFactorOfSafetyForPitting and MinFactorOfSafetyForBending into the contact and bending
        /// values.
        /// </summary>
        [BJV("MisalignmentContactPatternEnhancement")]
		MisalignmentContactPatternEnhancements misalignmentContactPatternEnhancement;
		/// <summary>
		/// The contact and bending defaults are 1. The static defaults 1.2 and 1.6 are the same
		/// pair that KHGT treats as old defaults when it finds them in the running factors.
		/// </summary>
		[BJV("MinFactorOfSafetyForPitting")]
		double minSafetyFactorContact = 1;
		[BJV("MinFactorOfSafetyForBending")]
		double minSafetyFactorBending = 1;
		[BJV("MinStaticFactorOfSafetyForPitting")]
		double minStaticSafetyFactorContact = 1.2;
		[BJV("MinStaticFactorOfSafetyForBending")]
		double minStaticSafetyFactorBending = 1.6;

		[BJV("MinFactorOfSafetyForScuffing")]
		double minSafetyFactorScuffing = 1;

		[BJV("MinCrackInitiationSafetyFactor")]
		double minSafetyFactorCrackInitiation = 1;
		
		[BJV("MinToothFatigueFractureSafetyFactor")]
		double minSafetyFactorToothFatigueFracture = 1.2;

		[BJV("MinFactorOfSafetyForMicroPitting")]
		double minSafetyFactorMicropitting = 1;

		[BJV("MinFactorOfSafetyForWear")]
		double minSafetyFactorWear = 1;

		[BJV("MinFactorOfSafetyForPittingForPlastic")]
		double minPlasticSafetyFactorPitting = 1.4;

		[BJV("MinFactorOfSafetyForBendingForPlastic")]
		double minPlasticSafetyFactorBending = 2;
        
        /// <summary>
        /// Both loading thresholds default to nonzero values, 0.1 for torque and 1 for power. Their
        /// units come from the MeasurementType on ASTT and ISTT.
        /// </summary>
        [BJV("MinTorqueForMeshToBeLoaded")]
        double minTorqueForMeshToBeLoaded = 0.1;

        [BJV("MinPowerForMeshToBeLoaded")]
        double minPowerForMeshToBeLoaded = 1;

        /// <summary>
        /// The default is EstimatedFromMacroGeometry, which AvailableMicroGeometryModels always
        /// offers.
        /// </summary>
        [BJV("MicroGeometryModel")]
        CALLEMEX.Gears.MicroGeometryModel microGeometryModel = MicroGeometryModel.EstimatedFromMacroGeometry;

        /// <summary>
        /// The constructor sets this from PLG.LYY.HQUT, and the DHGT getter overrides it while DIN
        /// 3990 is the rating method.
        /// </summary>
        [BJV("ClipDynamicFactorIfNotInMainResonanceRange")]
		bool clipDynamicFactor;
        
		[BJV("RelativeToleranceConvergenceLogger")]
		double relativeToleranceForConvergence = 0.001;

		[BJV("DefaultRoughGearTolerancedMetalMeasurement")]
        TolerancedMetalMeasurements roughTolerancedMetalMeasurement = TolerancedMetalMeasurements.AverageThickness;
        /// <summary>
        /// This field has no BJV key. ZHV stores only its Name under LubricationDetailNameKey, and
        /// DSTT resolves it again.
        /// </summary>
        BAP lubricationDetail;
		[BJV("GeneralTransmissionProperties")]
		AAP generalTransmissionProperties;

		[BJV("ExtraBacklashAllGears")]
		double extraBacklash;
		/// <summary>
		/// The three materials have no BJV key either. They are saved by name and filled lazily by
		/// their getters from LDM.LYY when they are null.
		/// </summary>
		AHD isoMaterial;
		JHD agmaMaterial;
		GSG plasticMaterial;
		/// <summary>
		/// Both lists are guarded by locking the list itself. Designs hands out array snapshots, so
		/// callers loop over them without holding the lock.
		/// </summary>
		readonly List<DCU> designs = new List<DCU>();
		readonly List<JKG> linkedItems = new List<JKG>();
        /// <summary>
        /// This field has no BJV key, unlike the other settings. Only the XSTT setter changes it.
        /// </summary>
        double maximumHuntingToothFactor = 0.25;

        /// <summary>
        /// Raised at the end of every NotifyChanged call, even one with UpdateRequirements.None.
        /// </summary>
        public event ChangeEventHandler AU;

		/// <summary>
		/// Make a new design
		/// </summary>
		public JRG()
		{
            // Assigning through TEB attaches OnGeneralTransmissionPropertiesChanged. Assigning
            // through YUB subscribes to the default lubricant and calls NotifyChanged, which at
            // this point reaches no designs.
            TEB = new AAP();
            clipDynamicFactor = PLG.LYY.HQUT;
			YUB = PXP.Instance.IRDG;
		}

		/// <summary>
		/// Load a design from an Xml file
		/// </summary>
		public JRG(XmlElement P)
		{
			// This path skips the default constructor, so DSTT itself creates the AAP when the XML
			// supplies none.
			DSTT(P);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Load from Xml file
		/// </summary>
		public void DSTT(XmlElement P)
		{
			// The value from HRV.HG on the owning document is passed to every SXV database lookup
			// below.
			QTV A = HRV.HG(P.OwnerDocument);
			HRV.UG(P, this);
            // The field is set directly rather than through TEB, so the handler is attached
            // explicitly on the next line.
            if (generalTransmissionProperties == null)
            {
                generalTransmissionProperties = new AAP();
            }

			generalTransmissionProperties.AU += OnGeneralTransmissionPropertiesChanged;

			XmlElement a;
			// The lubricant comes from the first source found, in this order: an embedded
			// LubricationDetail element, a lubricant named by attribute in the database, or the
			// database default (also for a name the database does not hold).
			if (HRV.LT(P, "LubricationDetail", out a))
			{
				BAP ca = PXP.Instance.PRDG(a);
				YUB = ca;
			}
			else if (P.HasAttribute(LubricationDetailNameKey))
			{
				YUB = PXP.Instance.SXV(A, P.GetAttribute(LubricationDetailNameKey)) ?? PXP.Instance.IRDG;
			}
			else
			{
				YUB = PXP.Instance.IRDG;
			}
			XmlElement b;
			// The nested GearsPerDesignSettings element is applied to this same object after the
			// attributes of P.
			if (HRV.LT(P, "GearsPerDesignSettings", out b)) {
				HRV.UG(b, this);
			}
            // BevelGearApplication sets TEB.TCUT before the block below runs, which lets
            // TransmissionApplication or WindTurbineStandard be applied to TEB afterwards.
            if (P.HasAttribute("BevelGearApplication"))
            {
                TEB.TCUT = HRV.ReadAttribute<TransmissionApplications>(P, "BevelGearApplication");
            }

			if (P.HasAttribute("TransmissionApplication") || P.HasAttribute("WindTurbineStandard"))
			{
				HRV.UG(P, TEB);
			}
			// If no material is specified in the Xml file, use the default materials
			if (!P.HasAttribute("DefaultCylindricalGearIsoMaterial"))
			{
				AHGT = LDM.LYY.FYUT;
				NHGT = LDM.LYY.JIUT;
				LHGT = LDM.LYY.XYUT;
			}
			else
			{
				// The AGMA and plastic names are read whenever the ISO attribute exists. An empty
				// plastic name falls back to ESG.Instance.AFV instead of a lookup.
				string ba = HRV.ReadAttribute<string>(P, "DefaultCylindricalGearIsoMaterial");
				string ca = HRV.ReadAttribute<string>(P, "DefaultCylindricalGearAgmaMaterial");
				string da = HRV.ReadAttribute<string>(P, "DefaultCylindricalGearPlasticMaterial");

				// The material setters throw InvalidOperationException if SXV yields null. On a
				// fresh object the fields are null, so these assignments subscribe to the new
				// materials without calling NotifyChanged.
				AHGT = VHD.Instance.SXV(A, ba);
				NHGT = CHD.Instance.SXV(A, ca);               
				LHGT = string.IsNullOrEmpty(da) ? ESG.Instance.AFV : ESG.Instance.SXV(A, da);
            }
		}
        /// <summary>
        /// Yields nothing when no lubricant is set, otherwise only the lubricant.
        /// </summary>
        public IEnumerable<YTW> QTV() {
            if (this.YUB != null)
                yield return this.YUB;
        }

		/// <summary>
		/// Save to XML file
		/// </summary>
		public void ZHV(XmlElement P)
		{
			// The group writes itself into the element that HRV.WT returns for P and USTT.
			XmlElement A = HRV.WT((XmlNode)((XmlElement)P), JRG.USTT);
			AUL.ET(A, this, false, null);

			// Reading AHGT, NHGT and LHGT here goes through their getters, so a missing material
			// is first replaced by the LDM.LYY default and its name is then written.
			HRV.NT(A, "DefaultCylindricalGearIsoMaterial", ((HDV)this.AHGT).Name);
			HRV.NT(A, "DefaultCylindricalGearAgmaMaterial", ((HDV)this.NHGT).Name);
			HRV.NT(A, "DefaultCylindricalGearPlasticMaterial", ((HDV)this.LHGT).Name);
			HRV.NT(A, LubricationDetailNameKey, ((HDV)this.YUB).Name);
		}
		public static string USTT
		{
			get { return "GearSetDesignGroup"; }
		}
	    #endregion

		#region Properties
		/// <summary>
		/// Every group reports the same name, and FullName returns it too.
		/// </summary>
		public override string Name
		{
			get
			{
				return "All";
			}
		}
		public void MSTT(JKG P)
		{
			lock (linkedItems)
				linkedItems.Add(P);
		}
		public void ESTT(JKG P)
		{
			lock (linkedItems)
				linkedItems.Remove(P);
		}
		/// <summary>
		/// A design already in the list is ignored, so NLRT is set only once per join. PWY undoes
		/// both steps.
		/// </summary>
		public void FGO(DCU P)
		{
			lock (designs)
			{
				if (!designs.Contains(P))
				{
					designs.Add(P);
					P.NLRT = this;
				}
			}
		}      
		#endregion

		#region OTHER_IDISPOSABLE_METHODS
		/// <summary>
		/// The loop runs over the Designs snapshot, so PWY can remove entries from the list while
		/// it runs. TEB = null detaches the AAP handler through its setter.
		/// </summary>
		public void Dispose()
		{
			foreach (DCU A in Designs)
			{
				PWY(A);
			}
			TEB = null;
            // The fields are read directly rather than through the getters, so disposal does not
            // create and subscribe default materials.
            if (this.agmaMaterial != null)
                this.agmaMaterial.UNS(this, this.OnMaterialChanged);
            if (this.isoMaterial != null)
				this.isoMaterial.UNS(this, this.OnMaterialChanged);
			if (this.plasticMaterial != null)
				this.plasticMaterial.UNS(this, this.OnMaterialChanged);
		    lubricationDetail?.UNS(this, this.OnLubricationDetailChanged);
		}
		/// <summary>
		/// NLRT is cleared even when P was not in the list.
		/// </summary>
		public void PWY(DCU P)
		{
			lock (designs)
			{
				designs.Remove(P);
				P.NLRT = null;
			}
		}

		#endregion

		#region ExpandedSettingsProperties

        [SFL("Lubrication Detail Database", new UVL[]{}, Shorthand = "Lubrication Detail")]
        public DatabaseWithSelectedItem JSTT
        {
            // A new wrapper is built on every read. Setting casts SelectedItem to BAP and goes
            // through YUB, so the change triggers a recalculation.
            get { return new DatabaseWithSelectedItem(PXP.Instance, YUB); }
            set { YUB = (BAP)value.SelectedItem; }
        }

        
		/// <summary>
		/// Analysis settings for a specific lubricant
		/// </summary>
		[Browsable(false)]
        [ExpandableProperty("Lubrication Detail", new UVL[]{})]
		public BAP YUB
		{
			get { return lubricationDetail; }
			set
			{
				// QSTT swaps the subscription first, so later changes inside the new lubricant
				// reach OnLubricationDetailChanged.
				QSTT(value);
				NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
			}
		}

		/// <summary>
		/// This swaps the lubricant and its subscription without calling NotifyChanged. Only the
		/// YUB setter adds the ReCalc.
		/// </summary>
		public void QSTT(BAP P)
		{
			lubricationDetail?.UNS(this, this.OnLubricationDetailChanged);
			lubricationDetail = P;
            lubricationDetail?.DNS(this, this.OnLubricationDetailChanged);
		}
        void OnLubricationDetailChanged(object P, EventArgs TT)
        {
            NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
        }
		#endregion

		public IEnumerable<PWU> KSTT
		{
			get { return Designs.OfType<PWU>(); }
		}

		public IEnumerable<SDM> CSTT
		{
			get { return Designs.OfType<SDM>(); }
		}
		/// <summary>
		/// Returns the PWU designs that are not SDM, which is KSTT with the CSTT items removed.
		/// </summary>
		public IEnumerable<PWU> FSTT
		{
			get { return KSTT.Where(P => !(P is SDM)); }
		}

		[ExpandableProperty("General Transmission Properties", new UVL[] { }, Promotable = true)]
		public AAP TEB
		{
			get { return generalTransmissionProperties; }
			set
			{
				// The handler moves from the old AAP to the new one. Null is allowed, as Dispose
				// uses, and then no handler remains attached.
				if (generalTransmissionProperties != null) generalTransmissionProperties.AU -= OnGeneralTransmissionPropertiesChanged;
				generalTransmissionProperties = value;
				if (generalTransmissionProperties != null) generalTransmissionProperties.AU += OnGeneralTransmissionPropertiesChanged;
			}
		}

		/// <summary>
		/// This runs on every change raised by TEB. For a wind turbine it writes the fields of the
		/// chosen standard directly, bypassing the per-field setters, then calls NotifyChanged
		/// once. Any edit to TEB while the application is WindTurbine therefore restores these
		/// values over user-entered factors.
		/// </summary>
		void OnGeneralTransmissionPropertiesChanged(object P, EventArgs TT)
		{
			if (TEB.TCUT == TransmissionApplications.WindTurbine)
			{
				switch (TEB.GCUT)
				{
					case WindTurbineStandards.NotWindTurbine:
						break;
					// The GL 2003 values equal the limits CheckSettings tests: bending 1.5,
					// contact 1.2, static bending 1.4, static contact 1. A group set here produces
					// no GL threshold messages.
					case WindTurbineStandards.GL2003:
				        minSafetyFactorBending = 1.5;
						minSafetyFactorContact = 1.2;
						minStaticSafetyFactorBending = 1.4;
						minStaticSafetyFactorContact = 1;
						minSafetyFactorScuffing = 1.5;
						break;
					case WindTurbineStandards.ISO:
						// With AGMA, bending and contact are set to 1 and scuffing is left
						// unchanged. Otherwise they become 1.56 and 1.25, which are the ISO limits
						// CheckSettings checks.
						if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA)
						{
							minSafetyFactorBending = 1;
							minSafetyFactorContact = 1;
						}
						else
						{
							minSafetyFactorBending = 1.56;
							minSafetyFactorContact = 1.25;
							minSafetyFactorScuffing = 1.25;
						}
						break;
					default:
						break;
				}
			}
			NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
		}
        [Description(JRG.YJG)]
        [SFL("Maximum Hunting Tooth Factor", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Gears")]
        public double XSTT
        {
            get { return maximumHuntingToothFactor; }
            set
            {
                // As in the other numeric setters below, assigning the current value does nothing.
                // Only a real change calls NotifyChanged with ReCalc.
                if (maximumHuntingToothFactor != value)
                {
                    maximumHuntingToothFactor = value;
                    NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
                }
            }
        }
		[SFL("Minimum Torque for Gear Mesh to be Loaded", new UVL[] { }, MeasurementType = MeasurementType.Moment)]
        [Category("Convergence")]
        [Description(JRG.LJG)]
        public double ASTT
		{
			get { return minTorqueForMeshToBeLoaded; }
			set
			{
				if (minTorqueForMeshToBeLoaded != value)
				{
					minTorqueForMeshToBeLoaded = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
        [Description(JRG.VJG)]
        [SFL("Minimum Power for Gear Mesh to be Loaded", new UVL[] { }, MeasurementType = MeasurementType.Power)]
		[Category("Convergence")]
		public double ISTT
		{
			get { return minPowerForMeshToBeLoaded; }
			set
			{
				if (minPowerForMeshToBeLoaded != value)
				{
					minPowerForMeshToBeLoaded = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
		[SFL("Required Safety Factor for Micropitting", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double PSTT
		{
			get { return minSafetyFactorMicropitting; }
			set
			{
				if (minSafetyFactorMicropitting != value)
				{
					minSafetyFactorMicropitting = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
		/// <summary>
		/// This is the wear factor, hidden from reports when every cylindrical design has only
		/// gears without the VHUT flag.
		/// </summary>
		[SFL("Minimum Factor of Safety for Wear for Plastic Gears", MeasurementType.UnitlessRatio, new UVL[] { UVL.PlasticGears })]
        [Category("Cylindrical Gears")]
        public double NSTT
		{
			get { return minSafetyFactorWear; }
			set
			{
				if (minSafetyFactorWear != value)
				{
					minSafetyFactorWear = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
		/// <summary>
		/// CheckSettings compares this contact value to 1, 1.25 or 1.2 depending on the wind
		/// turbine standard and the rating method.
		/// </summary>
		[SFL("Required Safety Factor for Contact", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
		public double EHV
		{
			get { return minSafetyFactorContact; }
			set
			{
				if (minSafetyFactorContact != value)
				{
					minSafetyFactorContact = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
        /// <summary>
        /// This bending value is compared to 1, 1.56 or 1.5 in CheckSettings, and KHGT can reset it
        /// to 1.
        /// </summary>
        [SFL("Required Safety Factor for Bending", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double JHV
		{
			get { return minSafetyFactorBending; }
			set
			{
				if (minSafetyFactorBending != value)
				{
					minSafetyFactorBending = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
		[SFL("Required Safety Factor for Static Contact", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double OSTT
		{
			get { return minStaticSafetyFactorContact; }
			set
			{
				if (minStaticSafetyFactorContact != value)
				{
					minStaticSafetyFactorContact = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
		[SFL("Required Safety Factor for Static Bending", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double RHV
		{
			get { return minStaticSafetyFactorBending; }
			set
			{
				if (minStaticSafetyFactorBending != value)
				{
					minStaticSafetyFactorBending = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
        [SFL("Required Safety Factor for Scuffing", MeasurementType.UnitlessRatio, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double VSTT
		{
			get { return minSafetyFactorScuffing; }
			set
			{
				if (minSafetyFactorScuffing != value)
				{
					minSafetyFactorScuffing = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
        }
        [SFL("Required Safety Factor for Crack Initiation", MeasurementType.SafetyFactor, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double LSTT
        {
            get { return minSafetyFactorCrackInitiation; }
            set
            {
                if (minSafetyFactorCrackInitiation != value)
                {
                    minSafetyFactorCrackInitiation = value;
                    NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
                }
            }
        }
        [SFL("Minimum Factor of Safety for Tooth Fatigue Fracture", MeasurementType.SafetyFactor, new UVL[] { })]
        [Category("Cylindrical Gears")]
        public double WSTT
        {
            get { return minSafetyFactorToothFatigueFracture; }
            set
            {
                if (minSafetyFactorToothFatigueFracture != value)
                {
                    minSafetyFactorToothFatigueFracture = value;
                    NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
                }
            }
        }
        [SFL("Minimum Factor of Safety (Pitting Fatigue) for Plastic Gears", MeasurementType.UnitlessRatio, new UVL[] { UVL.PlasticGears })]
        [Category("Cylindrical Gears")]
		public double YSTT
		{
			get { return minPlasticSafetyFactorPitting; }
			set
			{
				if (minPlasticSafetyFactorPitting != value)
				{
					minPlasticSafetyFactorPitting = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}
        [SFL("Minimum Factor of Safety (Bending Fatigue) for Plastic Gears", MeasurementType.UnitlessRatio, new UVL[] { UVL.PlasticGears })]
        [Category("Cylindrical Gears")]
        public double BSTT
		{
			get { return minPlasticSafetyFactorBending; }
			set
			{
				if (minPlasticSafetyFactorBending != value)
				{
					minPlasticSafetyFactorBending = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
				}
			}
		}

        [SFL("Micro Geometry Model in System Deflection", new UVL[] { })]
        [Category("Cylindrical Gears")]
        [Description("Defines how micro geometry is considered in System Deflection.")]
        public EnumWithSelectedValue<MicroGeometryModel> ZSTT
        {
            // The selectable list comes from AvailableMicroGeometryModels, which may exclude
            // SpecifiedMicroGeometry.
            get { return new EnumWithSelectedValue<CALLEMEX.Gears.MicroGeometryModel>(microGeometryModel, this.AvailableMicroGeometryModels); }
            set
            {
                if (microGeometryModel != value.SelectedItem)
                {
                    microGeometryModel = value.SelectedItem;
                    NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
                }
            }
        }
        /// <summary>
        /// SpecifiedMicroGeometry is offered when WOL.CT(UVL.MicroGeometry) holds, or when it is
        /// already the current choice, so an existing selection stays listable and AJG is raised by
        /// CheckSettings instead.
        /// </summary>
        IEnumerable<MicroGeometryModel> AvailableMicroGeometryModels
        {
            get
            {
                yield return MicroGeometryModel.None;
                yield return MicroGeometryModel.EstimatedFromMacroGeometry;
                if ( microGeometryModel == MicroGeometryModel.SpecifiedMicroGeometry ||
                    WOL.CT(UVL.MicroGeometry)
                    )
                    yield return MicroGeometryModel.SpecifiedMicroGeometry;
            }
        }

        [Browsable(false)]
        [ExpandableProperty("Settings", new UVL[] { })]
        public PLG HHGT
        {
            // Returns the shared PLG.LYY instance, not a setting owned by this group.
            get { return PLG.LYY; }
        }

        /// <summary>
        /// Builds the rating-settings table for the report. CCG and CTG project the accessor onto
        /// PLG and AAP, so each row can read settings from those objects next to this group's EHV
        /// and JHV.
        /// </summary>
        public static void THGT(SWV P, GGL<JRG> TT)
        {
            GGL<PLG> CCG = TT.NFRG<PLG>(x => x.HHGT);
            GGL<AAP> CTG = TT.NFRG<AAP>(x => x.TEB);

            CustomTable A = P.LHRG(RatingSettingsTitle);

            A.AddTextRow(IsoRatingTitle, true, false);

            A.BAY(CCG, x => x.UJUT);
            A.BAY(CTG, x => x.VXTT);
            A.BAY(CCG, x => x.LEUT);
            A.BAY(CCG, x => x.QJUT);
            A.BAY(CCG, x => x.WEUT);

            A.BAY(TT, x => x.EHV);
            A.BAY(TT, x => x.JHV);
            A.BAY(CTG, x => x.OKDG);
            A.BAY(CTG, x => x.NKDG);
        }
        [SFL("Misalignment Contact Pattern Enhancement", new UVL[] { })]
        [Description("This determines the equation used by ISO 6336:2006 rating to calculate the equivalent initial misalignment F_βx")]
        [Category("Cylindrical Gears")]
        public MisalignmentContactPatternEnhancements GHGT
        {
            // Unlike most setters here, this one notifies even when the value has not changed.
            get { return misalignmentContactPatternEnhancement; }
            set
            {
                misalignmentContactPatternEnhancement = value;
                NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
            }
        }
        [Description(JRG.QQG)]
        [Category("Cylindrical Gears")]
        [SFL("Limit Dynamic Factor if Not in Main Resonance Range?", new UVL[] { })]
        public bool DHGT
        {
            // While PLG.LYY.MJUT is DIN_3990 the getter returns true whatever is stored. A value
            // set meanwhile is still kept and takes effect once another method is chosen.
            get
            {
                if (PLG.LYY.MJUT == CylindricalGearRatingMethods.DIN_3990)
                    return true;
                return clipDynamicFactor;
            }
            set
            {
                clipDynamicFactor = value;
                NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
            }
        }
        /// <summary>
        /// Forces a ReCalc round without changing any setting.
        /// </summary>
        public void UHGT()
        {
            NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
        }
		/// <summary>
		/// With TT false, PWU designs get IWRT and other designs get XWRT(P). With TT true, every
		/// design gets XWRT(P). For example, a new ISO material passes ReCalcAndMesh with TT true,
		/// so all designs receive XWRT(ReCalcAndMesh). A change to XSTT passes ReCalc with TT
		/// false, so PWU designs receive IWRT.
		/// </summary>
		void NotifyChanged(UpdateRequirements P, bool TT = false)
		{
            if (P != UpdateRequirements.None)
			{
                this.IOO();

                // Designs is a snapshot, so a design registered during the loop does not disturb
                // it.
                foreach (DCU A in Designs)
				{
                    if (!TT && A is PWU C)
                        C.IWRT();
                    else
                        A.XWRT(P);
                }
			}

            if (AU != null)
            {
                AU(this, new AEG(P, TT));
            }
        }

        #region Report
        /// <summary>
        /// Lists the properties to hide from reports. When KSTT is empty, each All(...) test is
        /// true, so both the VHUT and the non-VHUT groups of rows are hidden.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var x in base.invalidReportableProperties)
                    yield return x;
				if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA)
					yield return () => GHGT;

				if (KSTT.All(g => g.NTGT.All(d => !d.VHUT)))
					yield return () => WHGT;

				if (KSTT.All(g => g.NTGT.All(d => d.VHUT)))
				{
					yield return () => OHGT;
					yield return () => PHGT;
				}

				// Only one default-material row stays visible, depending on the method: AGMA hides
				// the ISO material, and any other method hides the AGMA material.
				if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
					yield return () => OHGT;
				else
					yield return () => PHGT;

				if (PLG.LYY.MJUT == CylindricalGearRatingMethods.DIN_3990)
					yield return () => DHGT;

				if (KSTT.All(g => g.NTGT.All(d => !d.VHUT)))
				{
					yield return () => BSTT;
					yield return () => YSTT;
					yield return () => NSTT;
				}

				if (KSTT.All(g => g.NTGT.All(d => d.VHUT)))
				{
					yield return () => LSTT;
					yield return () => RHV;
					yield return () => OSTT;
					yield return () => JHV;
					yield return () => PSTT;
					yield return () => EHV;
					yield return () => VSTT;
				}
            }
		}

		/// <summary>
		/// JMV.ZT reads the Description of GearStatus to give GXV its text.
		/// </summary>
		private enum GearSetReportMessages
		{
			[Description("Gear Status")]
			GearStatus
		}

		public bool EHGT
		{
			get { return base.Status.EHGT; }
		}

		/// <summary>
		/// The loop runs over a fresh copy of the snapshot, so a design's JHGT call may change the
		/// registration list while it runs.
		/// </summary>
		public void JHGT(bool P)
		{
			foreach (DCU A in new List<DCU>(Designs))
			{
				A.JHGT(P);
			}
		}
		protected override void updateStatus(HAL status)
		{
			GXV(status, Designs);
        }

        /// <summary>
        /// The group's settings status QHGT goes into P first, followed by each design's own
        /// status, in the order TT gives.
        /// </summary>
        internal void GXV(HAL P, IEnumerable<DCU> TT)
		{
			P.ETQ = JMV.ZT<GearSetReportMessages>(GearSetReportMessages.GearStatus);
			P.FZRG(QHGT);

            foreach (DCU A in TT)
			{
				P.FZRG(A.Status.AZRG());
			}
		}
		/// <summary>
		/// CheckSettings runs only when the cache has no SettingsStatus entry. After that the
		/// stored HAL is returned until that entry is replaced.
		/// </summary>
		public HAL QHGT {
			get {
				HAL B;
				if (!((MGV<string, object>)base.Cache).FT<HAL>("SettingsStatus", out B))
				{
					HAL A = new HAL();
                    CheckSettings(A);
                    ((MGV<string, object>)base.Cache)["SettingsStatus"] = B = A;
				}
				return B;
			}
		}
		/// <summary>
		/// The wind turbine checks depend on TEB.GCUT and the rating method, and each failing
		/// threshold passes its message to PXL.JT with P. The micro geometry and lubricant checks
		/// run for every application.
		/// </summary>
		void CheckSettings(HAL P)
		{
			if(TEB.TCUT == TransmissionApplications.WindTurbine)
			{
                if (TEB.GCUT == WindTurbineStandards.ISO)
                {
                    if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA)
                    {
                        if (JHV < 1)
                            PXL.JT(P, IsoBendingBelowOneMessage);
                        if (EHV < 1)
                            PXL.JT(P, IsoContactBelowOneMessage);
                    }
                    else
                    {
                        if (JHV < 1.56)
                            PXL.JT(P, IsoBendingBelowLimitMessage);
                        if (EHV < 1.25)
                            PXL.JT(P, IsoContactBelowLimitMessage);
                    }
                }
                else if (TEB.GCUT == WindTurbineStandards.GL2003)
                {
                    if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA)
                        PXL.JT(P, GlOnlyIso6336Message);

                    if (JHV < 1.5)
                        PXL.JT(P, GlBendingMessage);
                    if (EHV < 1.2)
                        PXL.JT(P, GlContactMessage);
                    if (RHV < 1.4)
                        PXL.JT(P, GlStaticBendingMessage);
                    if (OSTT < 1)
                        PXL.JT(P, GlStaticContactMessage);
                }
            }
            if(microGeometryModel == MicroGeometryModel.SpecifiedMicroGeometry && !WOL.CT(UVL.MicroGeometry))
            {
                PXL.JT(P, AJG);
            }
            // If any design has a gear flagged VHUT, the stricter limits 1.6 and 1.25 apply
            // together with the VDI2736 lubricant rule. Otherwise only the opposite lubricant rule
            // is checked.
            if (KSTT.Any(g => g.NTGT.Any(d => d.VHUT)))
            {
                if(BSTT < 1.6)
                    PXL.JT(P, IJG);
                if (YSTT < 1.25)
                    PXL.JT(P, PJG);
                if (YUB.FXDG != LubricantDefinition.VDI2736)
                {
                    var err = PXL.ET(P, PlasticLubricationMessage);
                    // The fixes are built lazily: every VDI2736 lubricant in the PXP database
                    // becomes a fix that assigns YUB. In the metal branch below, every other
                    // lubricant is offered instead.
                    err.YBRG = () =>
                        ((MGW<YGW, BAP>)PXP.Instance).XCV.Where(x => x.FXDG == LubricantDefinition.VDI2736)
                        .Select(x => PropertyFixes.Create<JRG, BAP, BAP>(this, j => YUB, x));
                }
            }
            else if (YUB.FXDG == LubricantDefinition.VDI2736)
            {
                var err = PXL.ET(P, MetalLubricationMessage);
                err.YBRG = () =>
                    ((MGW<YGW, BAP>)PXP.Instance).XCV.Where(x => x.FXDG != LubricantDefinition.VDI2736)
                    .Select(x => PropertyFixes.Create<JRG, BAP, BAP>(this, j => YUB, x));
            }
        }

        

		/// <summary>
		/// Reads legacy attributes into the current properties. The setters run for each value, so
		/// each change calls NotifyChanged.
		/// </summary>
		public void KHGT(XmlElement P)
		{
			QTV B = HRV.HG(P.OwnerDocument);

            if (P.HasAttribute("UserSpecifiedApplicationFactor"))
                TEB.JDRT = HRV.ReadAttribute<double>(P, "UserSpecifiedApplicationFactor");

            if (P.HasAttribute("LookUpApplicationFactor"))
                TEB.WKDG = HRV.ReadAttribute<bool>(P, "LookUpApplicationFactor");

			if (P.HasAttribute("MinFactorOfSafetyForPitting"))
			{
				EHV = HRV.ReadAttribute<double>(P, "MinFactorOfSafetyForPitting");
                // The bending attribute is read only when the pitting attribute exists. If the
                // pair equals 1.2 and 1.6 exactly, both factors are reset to 1 and a message is
                // passed to PXL.QT with B.AG.
                JHV = HRV.ReadAttribute<double>(P, "MinFactorOfSafetyForBending");
                if(EHV == 1.2 && JHV == 1.6)
                {
                    PXL.QT(B.AG, SafetyFactorsResetMessage);
                    EHV = 1;
                    JHV = 1;
                }
			}

			#region Wind Turbines
			if (P.HasAttribute("DrivingMachineCharacteristics"))
			{
				TEB.NKDG = HRV.ReadAttribute<WorkingCharacteristics>(P, "DrivingMachineCharacteristics");
				// The driven machine characteristic is read only when the driving one is present.
				TEB.OKDG = HRV.ReadAttribute<WorkingCharacteristics>(P, "DrivenMachineCharacteristics");
			}
			if (P.HasAttribute("Application"))
            {
                TEB.TCUT = HRV.ReadAttribute<TransmissionApplications>(P, "Application");
            }
			#endregion
		}
        #endregion

        [Browsable(false)]
        [ExpandableProperty("Cylindrical Gear Design Constraint Settings", new UVL[]{})]
        public ODM CHGT
        {
            // Returns the shared ODM.LYY instance.
            get { return ODM.LYY; }
        }
        [SFL("Relative Tolerance for Convergence", new UVL[] { }, MeasurementType = MeasurementType.Percentage)]
        [Category("Convergence")]
        [Description(JRG.WJG)]
        public double FHGT
        {
            get { return relativeToleranceForConvergence; }
            set
            {
                if (relativeToleranceForConvergence != value)
                {
                    relativeToleranceForConvergence = value;
                    NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalc);
                }
            }
        }
        /// <summary>
        /// The array is copied under the lock, so callers iterate without holding it.
        /// </summary>
        IEnumerable<DCU> Designs
        {
            get
            {
                lock (designs)
                    return designs.ToArray();
            }
        }

        public AHD AHGT
        {
            get
            {
                // A null field is filled by calling the setter with LDM.LYY.FYUT, so the default
                // is also subscribed to.
                if (isoMaterial == null) AHGT = LDM.LYY.FYUT;
                return isoMaterial;
            }
            set
            {
                // split is false on the first assignment, so no notification is sent while
                // loading. Later replacements send ReCalcAndMesh with TT true. Null is rejected
                // after the old material has been unsubscribed.
                var split = isoMaterial != null;
                isoMaterial?.UNS(this, OnMaterialChanged);
                if (value == null) throw new InvalidOperationException("Attempt to set gear material to null");
                isoMaterial = value;
                isoMaterial.DNS(this, OnMaterialChanged);
                if (split) NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, true);
            }
        }
        /// <summary>
        /// This is shared by all three materials and always passes TT true, so a change inside any
        /// material reaches every design through XWRT.
        /// </summary>
        void OnMaterialChanged(object P, EventArgs TT)
        {
            NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, true);
        }

        /// <summary>
        /// newItem is routed to the setter that matches its type, and oldItem is not consulted. A
        /// type that matches no setter leaves the group unchanged.
        /// </summary>
        public void ReplaceItem(object oldItem, object newItem)
        {
            if (newItem is AHD g1)
                this.AHGT = g1;
            if (newItem is JHD g2)
                this.NHGT = (JHD)newItem;
            if (newItem is BAP l)
                this.YUB = l;
        }
        [SFL("Default Cylindrical Gear Material ISO", new UVL[] { })]
        [Browsable(true)]
        [Category("Cylindrical Gears")]
        public DatabaseWithSelectedItem PHGT
        {
            // Reading goes through AHGT, so a null ISO material is defaulted before the database
            // wrapper is built.
            get { return new DatabaseWithSelectedItem(VHD.Instance, AHGT); }
            set { AHGT = (AHD)value.SelectedItem; }
        }

        public JHD NHGT
		{
			get
			{
				if (agmaMaterial == null) NHGT = LDM.LYY.JIUT;
				return agmaMaterial;
			}
			set
			{
				var split = agmaMaterial != null;
				agmaMaterial?.UNS(this, OnMaterialChanged);
				if (value == null) throw new InvalidOperationException("Attempt to set gear material to null");
				agmaMaterial = value;
				agmaMaterial.DNS(this, OnMaterialChanged);
				if (split) NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, true);
			}
		}
        [Category("Cylindrical Gears")]
        [Browsable(true)]
        [SFL("Default Cylindrical Gear Material AGMA", new UVL[] { })]
        public DatabaseWithSelectedItem OHGT { get => new DatabaseWithSelectedItem(CHD.Instance, NHGT); set => NHGT = (JHD)value.SelectedItem; }

        [Browsable(true)]
        [Category("Cylindrical Gears")]
        [Description("This setting controls the rough thickness selection used for analyses for gears defined by manufacturing configurations. The behaviour can be overridden on individual gears.")]
        [SFL("Default Rough Toleranced Metal Measurement", new UVL[] { })]
        public TolerancedMetalMeasurements VHGT
        {
            get { return roughTolerancedMetalMeasurement; }
            set
            {
                // Equal values return early. A change sends ReCalcAndMesh with TT true, so it
                // reaches every design through XWRT.
                if (roughTolerancedMetalMeasurement == value) return;
                roughTolerancedMetalMeasurement = value;
                NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, true);
            }
        }

        public GSG LHGT
		{
			get
			{
				if (plasticMaterial == null) LHGT = LDM.LYY.XYUT;
				return plasticMaterial;
			}
			set
			{
				// Same pattern as AHGT. A replaced plastic material notifies with TT false, unlike
				// the ISO and AGMA setters.
				var split = plasticMaterial != null;
				plasticMaterial?.UNS(this, OnMaterialChanged);
				if (value == null) throw new InvalidOperationException("Attempt to set gear material to null");
				plasticMaterial = value;
				plasticMaterial.DNS(this, OnMaterialChanged);
				if (split) NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, false);
			}
        }

        [Browsable(true)]
        [SFL("Default Cylindrical Gear Plastic Material", new UVL[] { UVL.PlasticGears })]  
        public DatabaseWithSelectedItem WHGT
        {
            get { return new DatabaseWithSelectedItem(ESG.Instance, LHGT); }
            set { LHGT = (GSG)value.SelectedItem; }
        }
        public string FullName
		{
			get { return Name; }
		}

		/// <summary>
		/// These auto-properties are not persisted by BJV and never call NotifyChanged.
		/// </summary>
		public string YHGT { get; set; }
		public string BHGT { get; set; }

		[SFL("Extra Backlash for All Gears", MeasurementType.LinearDisplacement, new UVL[] { })]
        [Category("Cylindrical Gears")]
        [Description("Adds extra backlash to all gear meshes on top of that specified in design")]
        public double ZHGT
		{
			get { return extraBacklash; }
			set
			{
				// A change sends ReCalcAndMesh with TT false, so PWU designs receive IWRT rather
				// than XWRT.
				if (extraBacklash != value)
				{
					extraBacklash = value;
					NotifyChanged(CALLEMEX.Utility.UpdateRequirements.ReCalcAndMesh, false);
				}
			}
		}
    }

}
