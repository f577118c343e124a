/*
 * Holds one cylindrical gear design. It is built either from defaults or from an XML element, and
 * NTL writes it back under the same element and attribute names. Shared results, such as rating
 * geometries, the right flank shape and the web flag, are kept in the string-keyed Cache. Tooth
 * thickness specifications must be created in order: finished, then rough, then finish stock,
 * because each later one reads the earlier ones. Web and rim values are worked out by a chain of
 * properties that compare the mounting radius, from the bore or housing diameter, with TSJT, TUL
 * and the face width JRV.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	[Description("Cylindrical Gear Design")]
	public partial class DZU : GearModifierHost, CentrifugalLoadHost, GearRatingUnitHost, GearSurfaceRoughnessHost, GearToolImpactHost, GearFlashTemperatureHost, IPrintableReport, GearRatingUnitStandardsHost
	{
		/// <summary>
		/// Category that the SurfaceRoughness expandable property is grouped under in property
		/// views.
		/// </summary>
		public const string PropertiesCategory = "Surface Roughness";

		/// <summary>
		/// Message texts for these fields are assigned once, in the static constructor.
		/// </summary>
		private static readonly TranslatableString0Parameters GearMustBeMountedOnCylindricalShaft;
		private static readonly TranslatableString0Parameters ToothThicknessReductionInfluenceNote;
		private static readonly TranslatableString0Parameters MinimumMaterialQualityGrade2NotMet;
		private static readonly TranslatableString0Parameters MinimumMaterialQualityGradeMQNotMet;
		private static readonly TranslatableString0Parameters SurfaceHardnessTooLow;
		private static readonly TranslatableString0Parameters MaterialIsInvalid;
		private static readonly TranslatableString0Parameters SelectValidManufacturingConfiguration;

		/// <summary>
		/// The ParameterDescription attribute names the placeholder {0} in the text assigned below.
		/// </summary>
		[ParameterDescription("Gear Name")]
		private static readonly TranslatableString1Parameter ExistingCutterConvertedToManufacturingConfiguration;
		
		/// <summary>
		/// Names placeholders {0} and {1} of the message in the order given.
		/// </summary>
		[ParameterDescription("quality grade", "standard name")]
		private static readonly TranslatableString2Parameters MaximumQualityGradeExceeded;

		/// <summary>
		/// A stored zero, or a value above the face width JRV, reads back as JRV through
		/// SpecifiedWebThickness.
		/// </summary>
		[XMLPropertyOrElement("WebThickness")]
		double webThickness;

		/// <summary>
		/// Raw offset; SpecifiedWebOffset limits its magnitude to the room the web leaves in the
		/// face width.
		/// </summary>
		[XMLPropertyOrElement("WebCentreOffset")]
		double webOffset;

		[XMLPropertyOrElement("TipAlterationCoefficient")]
		double tipAlteration;

		[XMLPropertyOrElement("UserSpecifiedTipDiameter")]
		double userSpecifiedTipDiameter;

		[XMLPropertyOrElement("UseUserSpecifiedTipDiameter")]
		bool useUserSpecifiedTipDiameter;

		[XMLPropertyOrElement("UseUserSpecifiedRootDiameter")]
		bool useUserSpecifiedRootDiameter;

		[XMLPropertyOrElement("UserSpecifiedRootDiameter")]
		double userSpecifiedRootDiameter;

		/// <summary>
		/// Replaced only through the SurfaceRoughness setter, which attaches
		/// OnSurfaceRoughnessChanged to the new object.
		/// </summary>
		BSU surfaceRoughnessProperties;

		[XMLPropertyOrElement("UseUserSpecifiedFactorForYeildPointUnderCompression")]
		bool useUserSpecifiedFactorForYeildPointUnderCompression;

		XMM systemOfFits;

		/// <summary>
		/// Tooth accessors read and write slot toothIndex + 1, so a full list holds NumberOfTeeth +
		/// 1 entries; the list stays null until first needed.
		/// </summary>
		[XMLPropertyOrElement("Positions")]
		[XMLIgnore]
		protected AxialPositionList positions;

		/// <summary>
		/// Set by ReadGeometrySpecification or PYFT and written by NTL under the ShapeSource
		/// attribute.
		/// </summary>
		GeometrySpecificationType geometrySpecificationType;

		/// <summary>
		/// Element and attribute names shared by the loaders and NTL; a name changed on only one
		/// side stops that data from reloading.
		/// </summary>
		const string SimplifiedManufacturingElement = "SimplifiedManufacturing";
		const string DallatiaDataSheetChangeLogElement = "DallatiaDataSheetChangeLog";
		const string DallatiaDataSheetNotesElement = "DallatiaDataSheetNotes";
		const string DallatiaDataSheetToleranceSettings = "DallatiaDataSheetToleranceSettings";
		const string ShapeSourceAttribute = "ShapeSource";
		const string IsoMaterialNameElement = "ISOMaterialName";
		const string AGMAMaterialNameElement = "AGMAMaterialName";
		const string PlasticMaterialNameElement = "PlasticMaterialName";
		const string DetailedManufacturingElement = "DetailedManufacturing";
		const string FitsSystemAttribute = "SystemOfFits";
		const string AccuracyGradeISOAttribute = "ISO1328AccuracyGrades";
		const string AccuracyGradeAgmaAttribute = "AGMA20151AccuracyGrades";
		const string FinishedToothThicknessElement = "FinishedToothThickness";
		const string RoughToothThicknessElement = "RoughToothThickness";
		const string FinishStockSpecificationElement = "FinishStockSpecification";
		const string SurfaceRoughnessPropertiesElement = "SurfaceRoughnessProperties";
		const string TiffAnalysisSettingsElement = "TiffAnalysisSettings";

		[XMLIgnore]
		double temporaryValue;

		const string MgcTitle = "Gear Details With Micro Geometry Charts";
		internal const string HighestPointOfFewestToothContacts = "Highest Point of Fewest Tooth Contacts";
		internal const string LowestPointOfFewestToothContacts = "Lowest Point of Fewest Tooth Contacts";

		/// <summary>
		/// Filled in the static constructor, each with points added in descending order of the
		/// first coordinate.
		/// </summary>
		private static readonly TwoListProfile TransitionMatchFitDinRoundnessToleranceValues;
		private static readonly TwoListProfile TransitionMatchFitDinStraightnessToleranceValues;
		private static readonly TwoListProfile LocationClearanceFitDinRoundnessToleranceValues;

		/// <summary>
		/// These three stay null until loaded from XML or first read through OIFT, EZFT or MZFT;
		/// NTL writes each only when it is non-null.
		/// </summary>
		FYU changeLog;
		DallatiaDataSheetNotes notes;
		DallatiaDataSheetTolerances toleranceSettings;
		NJG mountingDetails;
		double storedValue;

		/// <summary>
		/// Multiplied by TUL in RimClearsShaft and MinimumRimThickness; with TUL = 10 the default
		/// gives 12.
		/// </summary>
		[XMLPropertyOrElement("RimThicknessFactorOfWholeDepth")]
		double whDepthRatio = 1.2;

		/// <summary>
		/// LoadMaterials replaces this default only when both thermal contact attributes are
		/// present.
		/// </summary>
		[XMLPropertyOrElement("ThermalContactCoefficient")]
		Overridable<double> thermalContactCoefficient = new Overridable<double>(13600, true);

		[XMLPropertyOrElement("InternalExternalType")]
		InternalExternalType internalExternalType = InternalExternalType.External;

		[XMLPropertyOrElement("MetaPlasticType")]
		MetalPlasticType QBM = MetalPlasticType.Metal;

		[XMLPropertyOrElement("UserSpecifiedFactorForYeildPointUnderCompression")]
		double userSpecifiedFactorForYeildPointUnderCompression = 1.1;

		[XMLPropertyOrElement("RootHeatTransferCoefficient")]
		Overridable<double> rootHeatTransferCoefficient = new Overridable<double>();

		[XMLPropertyOrElement("FlankHeatTransferCoefficient")]
		Overridable<double> flankHeatTransferCoefficient = new Overridable<double>();

		[XMLPropertyOrElement("PermissibleLinearWear")]
		Overridable<double> permissibleLinearWear = new Overridable<double>();

		/// <summary>
		/// LoadMaterials recomputes this when the attribute is missing from the XML.
		/// </summary>
		[XMLPropertyOrElement("UseDefaultDesignMaterial")]
		bool useDefaultDesignMaterial = true;

		[XMLPropertyOrElement("RadiiOfCurvatureAtTip")]
		Overridable<double> radiiOfCurvatureAtTip = new Overridable<double>();

		/// <summary>
		/// Positive infinity leaves the tip diameter unbounded by default.
		/// </summary>
		[XMLPropertyOrElement("MaximumTipDiameter")]
		double maximumTipDiameter = double.PositiveInfinity;

		protected internal DZU(PWU gearSet, int numberOfTeeth, LDM defaults)
			: base(gearSet)
		{
			// cutterSettings is created before the thickness specifications, and the
			// finished thickness is created before the rough and finish stock ones. Each later
			// specification reads the earlier ones.
			cutterSettings = new KSU(this);
			SetNumberOfTeeth(numberOfTeeth);
			FinishedToothThickness = CHM.EGO(this);
			RoughToothThickness = FHM.KQXT(this, QTGT.ZQFT, HYTT);
			FinishStock = PZU.OTXT(this, roughThickness, finishThickness, QTGT.ZQFT, defaults.UseFinishStock);
			SurfaceRoughness = new BSU();
			FYUT = VHD.Instance.AFV;
			JIUT = CHD.Instance.AFV;
			XYUT = ESG.Instance.AFV;
			ISO1328AccuracyGrades = new IMM();
			AGMA20151AccuracyGrades = new KMM();

			// With no gears yet in the set, the fit system comes from the defaults; after that it
			// comes from the set's NMFT.
			var standard = gearSet.Gears.Count == 0
				? defaults.FitSystem
				: gearSet.NMFT;
			// Under DIN 3967, the finished thickness specification skips its best available
			// accuracy calculation.
			if (standard == GearFitSystems.DIN3967)
			{
				FinishedToothThickness.DoNotCalculateBestAvailableAccuracy = true;
			}

			ZWFT = new XMM(defaults.VLXT);
			Name = "Cylindrical Gear";
		}

		/// <summary>
		/// Loads a cylindrical gear design from xml
		/// </summary>
		public DZU(PWU gearSet, XmlElement element)
			: base(gearSet, element)
		{
			// The base reads the attribute-mapped fields and registers the gear with the set. The
			// nested objects below are then built from child elements, falling back to the gear
			// element itself when a child element is absent.
			cutterSettings = new KSU(element[SimplifiedManufacturingElement] ?? element, this);
			SurfaceRoughness = XmlFactory<BSU>.Create(element[SurfaceRoughnessPropertiesElement] ?? element);
			LoadMaterials(element);
			LoadAccuracyGrades(element);
			LoadManufacturingDetailsFromXml(element);
			LoadDataSheetSettings(element);
			// Unlike the loaders above, this one has no fallback to the gear element; it receives
			// the child element as found.
			tiffAnalysisSettings = SHM.PYJG(element[TiffAnalysisSettingsElement]);

			Point2D pointXml;
			// Without a Position attribute, positions stays null and is created on first use.
			if (HRV.VT(element, "Position", out pointXml))
				positions = new AxialPositionList(pointXml);
		}

		static DZU()
		{
			GearMustBeMountedOnCylindricalShaft = (TranslatableString0Parameters)"The gear must be mounted on a cylindrical shaft diameter. Change the definition of the shaft profile to include the gear web or move the gear or the shaft conical section.";
			ToothThicknessReductionInfluenceNote = (TranslatableString0Parameters)"The influence of tooth thickness reduction on bending strength should be taken into account (ISO 6336).";
			MinimumMaterialQualityGrade2NotMet = (TranslatableString0Parameters)"The minimum material quality grade 2 according to standard ISO 81400-4:2005 has not been met.";
			MinimumMaterialQualityGradeMQNotMet = (TranslatableString0Parameters)"The minimum material quality grade MQ according to standard ISO 81400-4:2005 has not been met.";
			SurfaceHardnessTooLow = (TranslatableString0Parameters)"Material surface hardness is too low, core hardness must be in the range 28-45 HRC for this application, according to standard ISO 81400-4:2005";
			MaterialIsInvalid = (TranslatableString0Parameters)"The material is invalid.";
			SelectValidManufacturingConfiguration = (TranslatableString0Parameters)"Please select a valid manufacturing configuration.";
			ExistingCutterConvertedToManufacturingConfiguration = (TranslatableString1Parameter)"{0} geometry specification was using an Existing Cutter and has been converted to a Manufacturing Configuration.";
			MaximumQualityGradeExceeded = (TranslatableString2Parameters)"The maximum quality grade ({0}) according to the {1} standard has been exceeded.";

			// The same three first coordinates (0.05, 0.02, 0.012) open every profile built here;
			// the three profiles differ in length and second values.
			TransitionMatchFitDinRoundnessToleranceValues = new TwoListProfile(true);
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.05, 1.885));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.02, 0.754));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.012, 0.113));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.008, 0.07));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.005, 0.047));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.003, 0.03));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.002, 0.022));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.00125, 0.015));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.0008, 0.011));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.0005, 0.007));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.0004, 0.006));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.0003, 0.005));
			TransitionMatchFitDinRoundnessToleranceValues.Add(new Point2D(0.0002, 0.003));

			TransitionMatchFitDinStraightnessToleranceValues = new TwoListProfile(true);
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.05, 1.885));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.02, 0.754));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.012, 0.226));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.008, 0.151));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.005, 0.094));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.003, 0.061));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.002, 0.044));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.00125, 0.03));
			TransitionMatchFitDinStraightnessToleranceValues.Add(new Point2D(0.0008, 0.021));

			LocationClearanceFitDinRoundnessToleranceValues = new TwoListProfile(true);
			LocationClearanceFitDinRoundnessToleranceValues.Add(new Point2D(0.05, 1.885));
			LocationClearanceFitDinRoundnessToleranceValues.Add(new Point2D(0.02, 0.754));
			LocationClearanceFitDinRoundnessToleranceValues.Add(new Point2D(0.012, 0.452));
			LocationClearanceFitDinRoundnessToleranceValues.Add(new Point2D(0.008, 0.302));
			LocationClearanceFitDinRoundnessToleranceValues.Add(new Point2D(0.005, 0.188));
		}

		/// <summary>
		/// A null options object gives a null shape. Otherwise the last argument samples the root
		/// and tip curves with 80 points, against 1000 in InvoluteFlankShape.
		/// </summary>
		KRM CreateFlankShape(Proflare options, int pointCount)
		{
			if (options == null)
			{
				return null;
			}
			var result = new KRM(options, pointCount, 5, 5, 80);
			result.UG = this;
			return result;
		}

		// A new shape each time, with the root and tip curves sampled finely (1000 points).
		public KRM InvoluteFlankShape
		{
			get
			{
				if (FlankShapeOptions == null)
				{
					return null;
				}
				var result = new KRM(FlankShapeOptions, KRM.AT, 5, 5, 1000);
				result.UG = this;
				return result;
			}
		}

		public KRM InvoluteRightFlankShape
		{
			get
			{
				// Built once under this key and reused until the cache drops it; every other read
				// returns the same KRM instance.
				return Cache.GetOrAdd<KRM>("InvoluteRightFlankShape", CreateInvoluteRightFlankShape);
			}
		}

		KRM CreateInvoluteRightFlankShape() => CreateFlankShape(FlankShapeOptions, KRM.AT);

		// The right flank shape that the rack or cutter (or manufacturing configuration) in force gives.
		public Proflare FlankShapeOptions
		{
			get { return WKL.KCL; }
		}

		// The transverse pressure angle: tan(alpha_n) = tan(alpha_t) cos(beta) gives the normal one below.
		[Browsable(false)]
		public double PressureAngle
		{
			// Gives NaN when there is no flank shape, and NormalPressureAngle then gives NaN as
			// well.
			get
			{
				return FlankShapeOptions == null ? double.NaN : DVGT;
			}
		}

		[Browsable(false)]
		public double NormalPressureAngle
		{
			// With MBO = 0, cos is 1 and the normal angle equals the transverse one; for example,
			// 20° transverse at 30° gives atan(0.364 × 0.866) ≈ 17.5°.
			get { return System.Math.Atan(System.Math.Tan(PressureAngle) * System.Math.Cos(MBO)); }
		}

		public double ThicknessAtExtent(ToleranceExtents extent)
		{
			return WKL.ACL(extent);
		}

		[Browsable(false)]
		public GSU RatingGeometry
		{
			get
			{
				// AGMASurfaceDurabilityOnly is mapped to AGMABendingOnly, so both methods share
				// one cached geometry.
				CylindricalGearRatingMethods ratingMethod = RatingSettings.Instance.RatingMethod;
				if (ratingMethod == CylindricalGearRatingMethods.AGMASurfaceDurabilityOnly)
					ratingMethod = CylindricalGearRatingMethods.AGMABendingOnly;
				return GetIso6336Geometry(ratingMethod);
			}
		}

		/// <summary>
		/// Provides access to the loaded ISO geometry cache
		/// </summary>
		public GSU GetIso6336Geometry(CylindricalGearRatingMethods ratingType)
		{
			// The key includes the rating method's XML name, so each method keeps its own geometry
			// object in the cache.
			var geomCacheName = "Iso6336GeometryFor" + EnumHelper.GetXmlName(ratingType);
			GSU val;
			if (Cache.TryGet(geomCacheName, out val))
				return val;
			// FSFT is tested first and wins for every rating method. Next, AGMA 2015-1 with an
			// internal gear or a pinion-type cutter uses QLU. All other cases use HSU.
			if (FSFT)
			{
				val = new DSU(this, ratingType);
				Cache[geomCacheName] = val;
			}
			else if (ratingType == CylindricalGearRatingMethods.AGMA20151 && (IsInternal || PYFT == GeometrySpecificationType.PinionTypeCutter))
			{
				val = new QLU(this, ratingType);
				Cache[geomCacheName] = val;
			}
			else
			{
				val = new HSU(this, ratingType);
				Cache[geomCacheName] = val;
			}

			return val;
		}

		public ToleranceExtents ActualMeasurementValuesToleranceExtent
		{
			get
			{
				// When FSFT holds, the extent follows the measurement settings in KSFT; an unknown
				// value throws.
				if (FSFT)
				{
					switch (KSFT.VCL)
					{
					case TolerancedMetalMeasurements.MinimumThickness:
						return ToleranceExtents.Minimum;
					case TolerancedMetalMeasurements.AverageThickness:
						return ToleranceExtents.Average;
					case TolerancedMetalMeasurements.MaximumThickness:
						return ToleranceExtents.Maximum;
					default:
						throw EnumHelper.UnexpectedValue(KSFT.VCL);
					}
				}
				// If the gap between WTXT.QOXT and WTXT.KOXT is below 0.05 × UBO and no setting
				// forces the chosen thickness, Nominal is used. Example: UBO = 4 gives a limit of
				// 0.2, so a gap of 0.15 returns Nominal.
				if (!RatingSettings.Instance.AlwaysUseChosenToothThicknessForBendingStrength && OverridableBase<double>.ValueOf(FinishedToothThickness.WTXT.QOXT) - OverridableBase<double>.ValueOf(FinishedToothThickness.WTXT.KOXT) < 0.05 * UBO)
				{
					return ToleranceExtents.Nominal;
				}
				// Maps the rating settings' chosen bending thickness onto a tolerance extent; an
				// unknown value throws.
				switch (RatingSettings.Instance.ChosenToothThicknessForBendingStrength)
				{
				case ToothThicknesses.DesignThickness:
					return ToleranceExtents.Nominal;
				case ToothThicknesses.MinimumThickness:
					return ToleranceExtents.Minimum;
				case ToothThicknesses.AverageThickness:
					return ToleranceExtents.Average;
				case ToothThicknesses.MaximumThickness:
					return ToleranceExtents.Maximum;
				default:
					throw EnumHelper.UnexpectedValue(RatingSettings.Instance.ChosenToothThicknessForBendingStrength);
				}
			}
		}

		public double MeasuredMetalThickness
		{
			get
			{
				if (FSFT)
				{
					// When FSFT holds, the measured value is read directly and the tolerance
					// extent is not consulted.
					return KSFT.FGXT.FUQT;
				}
				// Otherwise the finished thickness is read at the extent chosen by
				// ActualMeasurementValuesToleranceExtent, with QQG.TT turning that extent into an
				// index.
				return OverridableBase<double>.ValueOf(FinishedToothThickness.WTXT[QQG.TT(ActualMeasurementValuesToleranceExtent)]);
			}
		}

		public double ThicknessWithFinishStock
		{
			// Counts the mean finish stock twice: a thickness of 5 with a stock of 0.1 gives 5.2.
			get { return MeasuredMetalThickness + OverridableBase<double>.ValueOf(FinishStock.WTXT.MeanAverage) * 2; }
		}

		// The load position is named by the mesh (its virtual contact ratio places the load).
		public double ToothFormFactor(QYU position)
		{
			return RatingGeometry.WG(position);
		}

		// ISO 6336-3 Method B: Y_S = (1.2 + 0.13 L) q_s^(1 / (1.21 + 2.3 / L)), with L = s_Fn / h_Fe
		// and the notch parameter q_s = s_Fn / (2 rho_F).
		public double StressCorrectionFactor(QYU position)
		{
			// Example: CT = 6, HD = 3 and FT = 1.5 give L = 2 and qs = 2, an exponent of 1/2.36 ≈
			// 0.424, and 1.46 × 1.341 ≈ 1.96.
			GSU geometry = RatingGeometry;
			double rootChord = geometry.CT;
			double L = rootChord / geometry.HD(position);
			double qs = rootChord / (2 * geometry.FT);
			return (1.2 + 0.13 * L) * System.Math.Pow(qs, 1 / (1.21 + 2.3 / L));
		}

		internal void LoadDetailedManufacturing(XmlElement element)
		{
			// Only a present DetailedManufacturing child replaces measurement; otherwise the
			// current value is kept.
			XmlElement detailedElement = element[DetailedManufacturingElement];
			if (detailedElement != null)
			{
				measurement = new MSU(detailedElement, this);
			}
		}

		/// <summary>
		/// Default is BasicRack. The ShapeSource attribute wins when present. Otherwise legacy
		/// flags apply, and UseExistingCutter overrides usePinionTypeCutter. For ExistingCutter the
		/// method returns false and leaves geometrySpecificationType unchanged.
		/// </summary>
		internal bool ReadGeometrySpecification(XmlElement element)
		{
			var type1 = GeometrySpecificationType.ExistingCutter;
			var type = GeometrySpecificationType.BasicRack;
			if (element.HasAttribute(ShapeSourceAttribute))
			{
				type = HRV.ReadAttribute<GeometrySpecificationType>(element, ShapeSourceAttribute);
			}
			else
			{
				bool flag;
				if (HRV.VT(element, "usePinionTypeCutter", out flag) && flag)
					type = GeometrySpecificationType.PinionTypeCutter;
				if (HRV.VT(element, "UseExistingCutter", out flag) && flag)
					type = type1;
			}
			if (type == type1)
			{
				return false;
			}
			geometrySpecificationType = type;
			return true;
		}

		void LoadMaterials(XmlElement element)
		{
			var context = HRV.HG(element.OwnerDocument);
			// Each material is looked up by name in its own database.
			FYUT = VHD.Instance.FCV(HRV.ReadAttribute<string>(element, IsoMaterialNameElement));
			JIUT = CHD.Instance.FCV(HRV.ReadAttribute<string>(element, AGMAMaterialNameElement));
			string plasticMaterialName;
			// The plastic material name is optional; without it the database's AFV is used, as in
			// the new-gear constructor.
			XYUT = HRV.VT(element, PlasticMaterialNameElement, out plasticMaterialName)
				? ESG.Instance.FCV(plasticMaterialName)
				: ESG.Instance.AFV;
			// Both attributes are required; with either one missing, the default (13600, true)
			// stays.
			if (element.HasAttribute("UseUserSpecifiedThermalContactCoefficient") && element.HasAttribute("UserSpecifiedThermalContactCoefficient"))
			{
				double userSpecifiedValue = HRV.ReadAttribute<double>(element, "UserSpecifiedThermalContactCoefficient");
				bool useUserSpecifiedValue = HRV.ReadAttribute<bool>(element, "UseUserSpecifiedThermalContactCoefficient");
				thermalContactCoefficient = new Overridable<double>(userSpecifiedValue, useUserSpecifiedValue);
			}
			// With the attribute missing, useDefaultDesignMaterial is true only when all three
			// materials are the same instances as those of LDM.LYY.
			if (!element.HasAttribute("UseDefaultDesignMaterial"))
			{
				useDefaultDesignMaterial = false;
				if (ReferenceEquals(FYUT, LDM.LYY.FYUT) &&
					ReferenceEquals(JIUT, LDM.LYY.JIUT) &&
					ReferenceEquals(XYUT, LDM.LYY.XYUT))
				{
					useDefaultDesignMaterial = true;
				}
			}
		}

		void LoadAccuracyGrades(XmlElement element)
		{
			// Each accuracy grade object is replaced only when its child element exists.
			XmlElement xmlElement2 = element[AccuracyGradeISOAttribute];
			if (xmlElement2 != null)
			{
				ISO1328AccuracyGrades = new IMM(xmlElement2);
			}
			XmlElement xmlElement3 = element[AccuracyGradeAgmaAttribute];
			if (xmlElement3 != null)
			{
				AGMA20151AccuracyGrades = new KMM(xmlElement3);
			}
		}

		void LoadManufacturingDetailsFromXml(XmlElement element)
		{
			XmlElement xmlElement2;
			// The fit system is replaced only when HRV.LT finds the element.
			if (HRV.LT(element, FitsSystemAttribute, out xmlElement2))
			{
				ZWFT = new XMM(xmlElement2);
			}
			
			// Finished thickness is built first, from the child element or from the gear element
			// itself, because the rough and finish stock specifications below are passed the
			// fields it sets.
			var eq = element[FinishedToothThicknessElement];
			
			if (eq != null)
			{
				FinishedToothThickness = CHM.UHB(eq, this);
			}
			else
			{
				FinishedToothThickness = CHM.UHB(element, this);
			}
			// Without a rough element, a fresh rough specification takes an overridden shaper
			// cutter protuberance from the finished one, carried with the flag set to false.
			var qwer = element[RoughToothThicknessElement];
			if (qwer != null)
				RoughToothThickness = FHM.CQXT(qwer, this, QTGT.ZQFT, HYTT);
			else
			{
				RoughToothThickness = FHM.KQXT(this, QTGT.ZQFT, HYTT);
				if (FinishedToothThickness.ShaperCutterProtuberance.Overridden)
					roughThickness.ShaperCutterProtuberance = new Overridable<double>(FinishedToothThickness.ShaperCutterProtuberance.OverrideValue, false);
			}

			var ums = element[FinishStockSpecificationElement];
			// Depends on roughThickness and finishThickness being set above. Without its element,
			// it is built with false for the flag that the new-gear constructor takes from
			// defaults.UseFinishStock.
			FinishStock = ums != null
				? PZU.UHB(ums, this, roughThickness, finishThickness, QTGT.ZQFT)
				: PZU.OTXT(this, roughThickness, finishThickness, QTGT.ZQFT, false);
		}

		void LoadDataSheetSettings(XmlElement element)
		{
			// Each of the three data sheet objects is built only when its element exists;
			// otherwise it stays null until OIFT, EZFT or MZFT is read.
			XmlElement e = element[DallatiaDataSheetToleranceSettings];

			if (e != null)
			{
				toleranceSettings = new DallatiaDataSheetTolerances(e, this);
			}

			e = element[DallatiaDataSheetNotesElement];

			if (e != null)
			{
				notes = new DallatiaDataSheetNotes(e);
			}

			e = element[DallatiaDataSheetChangeLogElement];

			if (e != null)
			{
				changeLog = new FYU(e);
			}
		}

		public override string RLO
		{
			get { return "CylindricalGearDesign"; }
		}

		/// <summary>
		/// One default accuracy grade is copied into all four ISO 1328 grade members. The fit
		/// system is rebuilt from defaults.VLXT, as in the new-gear constructor.
		/// </summary>
		public void ApplyDefaults(LDM defaults)
		{
			FYUT = defaults.FYUT;
			JIUT = defaults.JIUT;
			XYUT = defaults.XYUT;
			ISO1328AccuracyGrades.QXL = defaults.AccuracyGrade;
			ISO1328AccuracyGrades.EXL = defaults.AccuracyGrade;
			ISO1328AccuracyGrades.JXL = defaults.AccuracyGrade;
			ISO1328AccuracyGrades.RXL = defaults.AccuracyGrade;
			SurfaceRoughness.JTUT = defaults.RootRoughness;
			SurfaceRoughness.IPGT = defaults.FlankRoughness;
			ZWFT = new XMM(defaults.VLXT);
		}

		// Takes the tooth count of a gear of a fixed design.
		public virtual void LKL(PUM P) => SYO = P.AT;

		// The gear has changed: results that depend on it are recalculated.
		protected virtual void OKL() => onPropertyChanged();

		public void GMFT(LDM P) => ApplyDefaults(P);

		// Read by the set once all of its gears are loaded.
		internal void JNFT(XmlElement P) => LoadDetailedManufacturing(P);

		internal bool QNFT(XmlElement P) => ReadGeometrySpecification(P);

		// Every clone's teeth are centred on the face width about the gear's centre (see OOFT, HGL).
		public double GetToothAxialCentre(int toothIndex) => OOFT.Middle;

		public Point3D GetToothPosition(int toothIndex)
		{
			// Z is OOFT.Middle − JRV/2, which is −JRV/2 because OOFT is symmetric; a face width of
			// 20 gives Z = −10. X and Y fall back to Point2D.Default when the slot is missing.
			return new Point3D(GetAxialPosition(toothIndex).X, GetAxialPosition(toothIndex).Y, GetToothAxialCentre(toothIndex) - JRV / 2);
		}

		public AxialPositionList Positions
		{
			// Reading the property creates a list of NumberOfTeeth + 1 entries, unlike
			// GetAxialPosition, which never creates one.
			get
			{
				if (positions == null)
				{
					positions = new AxialPositionList(NumberOfTeeth + 1);
				}
				return positions;
			}
			set { positions = value; }
		}

		public Point2D GetAxialPosition(int toothIndex)
		{
			// With a null list, or an index past the end, it returns Point2D.Default instead of
			// throwing.
			if (positions == null || toothIndex + 1 >= positions.Count)
				return Point2D.Default;
			return positions[toothIndex + 1];
		}

		public void SetAxialPosition(int toothIndex, Point2D position)
		{
			// The old value is read before the write, so OnAxialPositionsChanged runs only for a
			// stored, different position.
			Point2D old = GetAxialPosition(toothIndex);
			if (TrySetAxialPosition(toothIndex, position) && Point2D.Differ(old, position))
			{
				OnAxialPositionsChanged();
			}
		}

		protected virtual void OnAxialPositionsChanged()
		{
			LTGT();
		}

		public virtual bool TrySetAxialPosition(int toothIndex, Point2D position)
		{
			// Conditions short-circuit: a null or short list always leads to a write, and
			// otherwise the write happens only when the slot's value differs.
			if (positions == null ||
				positions.Count < NumberOfTeeth + 1 ||
				!positions[toothIndex + 1].IsSameAs(position))
			{
				if (positions == null)
				{
					positions = new AxialPositionList(NumberOfTeeth + 1);
				}
				else if (positions.Count != NumberOfTeeth + 1)
				{
					// Resizing copies the overlapping slots. Example: NumberOfTeeth = 3 and a list
					// of 2 gives a new list of 4, with slots 0 and 1 copied and slots 2 and 3 left
					// new.
					var newCopy = new AxialPositionList(NumberOfTeeth + 1);
					for (int i = 0; i < Math.Min(positions.Count, newCopy.Count); i++)
					{
						newCopy[i] = positions[i];
					}
					positions = newCopy;
				}
				positions[toothIndex + 1] = position;
				return true;
			}
			return false;
		}

		public void SetToleranceWithCyclicPitchRuleApplied(int toothIndex, Point2D position)
		{
			// Goes through Positions, so the list is created if needed; toothIndex is passed
			// without the +1 shift, and no change notification is raised.
			Positions.SetPosition(toothIndex, position);
		}

		public override void NTL(XmlElement element)
		{
			// The base writes its own fields first; this override then adds materials, shape
			// source and nested objects.
			base.NTL(element);
			HRV.NT(element, IsoMaterialNameElement, FYUT.Name);
			HRV.NT(element, AGMAMaterialNameElement, JIUT.Name);
			HRV.NT(element, PlasticMaterialNameElement, XYUT.Name);
			HRV.NT(element, ShapeSourceAttribute, geometrySpecificationType);

			KUL.MT(cutterSettings, element, SimplifiedManufacturingElement, null, false, false);

			if (measurement != null)
			{
				KUL.MT(measurement, element, DetailedManufacturingElement, null, false, false);
			}
			KUL.MT(ZWFT, element, FitsSystemAttribute, null, false, false);
			ISO1328AccuracyGrades.WriteTo(element, AccuracyGradeISOAttribute);
			AGMA20151AccuracyGrades.WriteTo(element, AccuracyGradeAgmaAttribute);
			// Uses the stored field when set, and otherwise falls back to the property getter.
			KUL.MT((finishThickness ?? FinishedToothThickness),
				element, FinishedToothThicknessElement, null, false, false);

			KUL.MT((roughThickness ?? RoughToothThickness),
				element, RoughToothThicknessElement, null, false, false);

			KUL.MT((finishStock ?? FinishStock),
				element, FinishStockSpecificationElement, null, false, false);

			KUL.MT(SurfaceRoughness, element, SurfaceRoughnessPropertiesElement, null, false, false);
			KUL.MT(UZFT, element, TiffAnalysisSettingsElement, null, false, false);
			// Checks the fields, so data sheet objects that were never created are not written and
			// stay null after reload.
			if (changeLog != null)
			{
				KUL.MT(OIFT, element, DallatiaDataSheetChangeLogElement, null, false, false);
			}
			if (notes != null)
			{
				KUL.MT(EZFT, element, DallatiaDataSheetNotesElement, null, false, false);
			}
			if (toleranceSettings != null)
			{
				KUL.MT(MZFT, element, DallatiaDataSheetToleranceSettings, null, false, false);
			}
		}

		internal override void PTL()
		{
			// Releases the thickness specifications and set helpers, then unregisters from the
			// materials with IHGT. The base teardown runs last, after the web surface is cleared.
			DestroyToothThicknessSpecifications();
			QTGT.DestroyHelpers();
			ENM?.UNS(this, IHGT);
			XYUT?.UNS(this, IHGT);
			MBM?.UNS(this, IHGT);

			// KSFT is released only when detailed measurement data was loaded.
			if (measurement != null)
				KSFT.LGL();

			WebSurface = null;
			base.PTL();
		}

		void DestroyToothThicknessSpecifications()
		{
			finishThickness.LGXT();
			roughThickness.LGXT();
			finishStock.Release();
		}

		public new PWU QTGT => (PWU)base.QTGT;

		/// <summary>
		/// Builds a new list on each access.
		/// </summary>
		public new IReadOnlyList<QYU> JTGT => base.JTGT.Cast<QYU>().ToList();

		// The mesh with P, whatever its contact conditions.
		public QYU PYRT(JCU P) => JTGT.FirstOrDefault(mesh => mesh.OTGT(this) == P);

		// The mesh with P under the given contact conditions (clone indexes of this gear and of P).
		public new QYU PYRT(JCU P, int TT, int GT) => (QYU)base.PYRT(P, TT, GT);

		// The gears this gear meshes with.
		public new IEnumerable<DZU> NYRT => JTGT.Select(mesh => mesh.OTGT(this));

		public override FEG STL => SJMT;

		public FMM QRV => SJMT;

		// Start of the drawn tooth of clone P: the clone's centre at the near end of the face width.
		public override QZP HGL(int P) => INFT(P).WOIT(-JRV / 2.0);

		public override double UGL => UYO;

		public override double MGL => BoreDiameter;

		protected override double JGL => JBO;

		// The transverse module.
		protected override double EGL => UBO / System.Math.Cos(MBO);

		public override double KGL => MGL;

		public override double RGL => JRV;

		// The second flank is seen from the other side, so its face width axis runs the other way.
		public override bool XGL(Gears.GearFlanks P) => P == Gears.GearFlanks.FlankB;

		// The wheel of a mesh is seen from the other side, so its profile axis runs the other way.
		public override bool AGL(CCU P) => P != null && P.PTGT == this;

		public override InternalExternalType QBO
		{
			get { return internalExternalType; }
			set
			{
				// Each change notifies listeners through onPropertyChanged.
				internalExternalType = value;
				onPropertyChanged();
			}
		}

		/// <summary>
		/// −1 for internal gears and +1 for external ones.
		/// </summary>
		public override int ZBV => internalExternalType == InternalExternalType.Internal ? -1 : 1;

		public bool IsInternal => AGY;

		void SetNumberOfTeeth(int numberOfTeeth) => SYO = numberOfTeeth;

		public GeometrySpecificationType PYFT
		{
			get { return geometrySpecificationType; }
			set
			{
				geometrySpecificationType = value;
				onPropertyChanged();
			}
		}

		public FYU OIFT => changeLog ?? (changeLog = new FYU());

		public DallatiaDataSheetNotes EZFT => notes ?? (notes = new DallatiaDataSheetNotes());

		public DallatiaDataSheetTolerances MZFT => toleranceSettings ?? (toleranceSettings = new DallatiaDataSheetTolerances(this));

		/// <summary>
		/// Setters write the fields that NTL and DestroyToothThicknessSpecifications read first.
		/// </summary>
		public CHM FinishedToothThickness { get => JSFT; set => finishThickness = value; }

		public FHM RoughToothThickness { get => HRET; set => roughThickness = value; }

		public PZU FinishStock { get => LJET; set => finishStock = value; }

		public IMM ISO1328AccuracyGrades { get => SJMT; set => SJMT = value; }

		public KMM AGMA20151AccuracyGrades { get => PLUT; set => PLUT = value; }

		[ExpandableProperty(PropertiesCategory)]
		public BSU SurfaceRoughness
		{
			get { return surfaceRoughnessProperties; }
			set
			{
				// SSO.P stores the new object and wires OnSurfaceRoughnessChanged, so changes
				// inside it are reported as changes of the gear.
				SSO.P(value, ref surfaceRoughnessProperties, OnSurfaceRoughnessChanged);
			}
		}

		void OnSurfaceRoughnessChanged(object sender, EventArgs e) => onPropertyChanged();

		// The mounting comes from the design group: an external gear sits on the outer diameter
		// of its shaft, an internal gear in the inner diameter of its housing.
		public bool IsMounted => TBRT.MT;

		public double BoreDiameter => TBRT.JT;

		public double HousingDiameter => TBRT.ET;

		public bool IsPlanet => this is KUM;

		// The axial range the shaft leaves free for a web.
		public DoubleRange NOFT => TBRT.RT;

		// The face width about the centre of the gear.
		public DoubleRange OOFT => new DoubleRange(-JRV / 2, JRV / 2);

		/// <summary>
		/// Half of TWO; it is compared below with mounting radii, not diameters.
		/// </summary>
		public double TSJT => TWO / 2;

		// The diameter the rim sits on where there is no web.
		public double VOFT => IsInternal ? HousingDiameter : BoreDiameter;

		// The rim thickness as a ratio of the whole depth.
		public double WOFT
		{
			get { return whDepthRatio; }
			set
			{
				whDepthRatio = value;
				// Changing the ratio clears the web surface so that it is rebuilt.
				InvalidateWebSurface();
			}
		}

		// Whether a rim thickness is specified, so that a web is made only where the rim clears the shaft.
		public bool LOFT { get; set; }

		public object WebSurface { get; set; }

		void InvalidateWebSurface()
		{
			// Clearing WebSurface makes it be rebuilt, and the change is then reported.
			WebSurface = null;
			onPropertyChanged();
		}

		/// <summary>
		/// Called only through the cached HasEffectiveWeb property.
		/// </summary>
		bool CalculateHasEffectiveWeb() => RimClearsShaft;

		// Without a web there is nothing to offset.
		DoubleRange CalculateEffectiveWebOffsetRange() => HasEffectiveWeb ? TargetWebOffsetRange : new DoubleRange(0.0);

		public DoubleRange EffectiveWebOffsetRange
		{
			get { return Cache.GetOrAdd<DoubleRange>("EffectiveWebOffsetRange", CalculateEffectiveWebOffsetRange); }
		}

		private DoubleRange TargetWebOffsetRange
		{
			get
			{
				// Face width [−10, 10] intersected with a free shaft range [−6, 8] gives [−6, 8];
				// a web of 4 then narrows it to [−4, 6], keeping the web inside.
				DoubleRange effectiveRange = OOFT;
				if (NOFT != null)
				{
					effectiveRange = effectiveRange.Intersection(NOFT);
				}
				effectiveRange.Min += RealWebThickness / 2.0;
				effectiveRange.Max -= RealWebThickness / 2.0;
				// A range inverted only by a tiny amount, as judged by XBP.WG, collapses to its
				// minimum.
				if (!effectiveRange.IsValid && XBP.WG(effectiveRange.Min, effectiveRange.Max))
				{
					effectiveRange.Max = effectiveRange.Min;
				}
				return effectiveRange;
			}
		}

		bool ShaftLeavesRoomForWeb
		{
			get
			{
				// An unmounted gear never has room for a web.
				if (!IsMounted)
					return false;
				var gearShaftConeDiameter = IsInternal ? HousingDiameter : BoreDiameter;
				// Compares the mounting radius, from the housing or bore diameter, with TSJT at a
				// tolerance of 1E-09.
				return XBP.VG(gearShaftConeDiameter / 2.0, TSJT, 1E-09, 0.0);
			}
		}

		bool WebThinnerThanFaceWidth
		{
			get
			{
				// A web also needs a cylindrical mounting section.
				if (!ShaftLeavesRoomForWeb || !IsMountingCylindrical)
				{
					return false;
				}

				double gearShaftConeDiameter = IsInternal ? HousingDiameter : BoreDiameter;

				// Example: TSJT = 50 and TUL = 10 give a limit of 48.75, so a mounting radius of
				// 49 rules out a web.
				if (gearShaftConeDiameter / 2.0 >= TSJT - 0.125 * TUL)
				{
					return false;
				}
				// With a rim thickness specified, the web counts as thinner without comparing
				// thicknesses.
				if (LOFT)
				{
					return true;
				}
				// Without LOFT, the result depends on whether EffectiveWebThickness and the face
				// width JRV are equal within 1E-06.
				return !XBP.WG(EffectiveWebThickness, JRV, 1E-06);
			}
		}

		bool RimClearsShaft
		{
			get
			{
				if (!WebThinnerThanFaceWidth)
				{
					return false;
				}
				// Example: TSJT = 50, WOFT = 1.2 and TUL = 10 give 38 at the rim's inner edge,
				// which is compared with the mounting radius.
				double whTopDiameter = TSJT - WOFT * TUL;
				double gearShaftConeDiameter = IsInternal ? HousingDiameter : BoreDiameter;
				return XBP.VG(gearShaftConeDiameter / 2.0, whTopDiameter, 1E-09, 0);
			}
		}

		bool IsMountingCylindrical
		{
			get
			{
				// Requires IsMounted before reading NOFT; the shaft's free range must have a
				// positive spread.
				return IsMounted && NOFT.Spread > 0;
			}
		}

		bool WebThicknessApplies
		{
			get
			{
				if (!IsMounted)
					return false;
				if (!ShaftLeavesRoomForWeb || !IsMountingCylindrical)
					return false;
				// Without LOFT, room on the shaft is enough; with LOFT, the rim must also clear
				// the shaft.
				if (!LOFT)
					return true;
				return RimClearsShaft;
			}
		}

		bool WebThicknessDeterminedByShaft
		{
			get
			{
				// Applies only with a specified rim that does not clear the shaft, on a
				// cylindrical mounting with room, and a free span that differs from the web
				// thickness.
				if (!LOFT)
					return false;
				if (RimClearsShaft)
					return false;
				if (!IsMountingCylindrical || !ShaftLeavesRoomForWeb)
					return false;
				return !XBP.WG(NOFT.Spread, EffectiveWebThickness, 1E-06);
			}
		}

		public bool IsWebSpecifiable
		{
			get
			{
				// All four conditions must hold; HasEffectiveWeb comes from the cache.
				return IsMounted && ShaftLeavesRoomForWeb && !WebThicknessDeterminedByShaft && HasEffectiveWeb;
			}
		}

		[Browsable(true), Category("Web")]
		public string CantMakeWebExplaination
		{
			get
			{
				// The first condition that matches gives the text, so the order matters. "Web
				// active" comes before the remaining checks, and an empty string is returned only
				// when no line matches.
				if (!IsMounted)
					return "Web not available while gear isn't mounted";
				if (!ShaftLeavesRoomForWeb)
					return "Shaft diameter leaves no room for a web";
				if (WebThicknessDeterminedByShaft)
					return "Web thickness determined by shaft profile";
				if (HasEffectiveWeb)
					return "Web active";
				if (!IsMountingCylindrical)
					return "Gear shaft mounting not cylindrical";
				if (!WebThinnerThanFaceWidth)
					return "Web Thickness equals face width";
				if (!RimClearsShaft)
					return "Specified Rim Thickness overlaps shaft diameter";
				return "";
			}
		}

		[Category("Web"), Browsable(true)]
		public double RealWebThickness
		{
			get
			{
				// The web is limited to the shaft's free span; a web of 8 on a span of 6 gives 6.
				// Without a web, the full face width is used.
				if (HasEffectiveWeb)
				{
					return System.Math.Min(EffectiveWebThickness, NOFT.Spread);
				}
				return JRV;
			}
		}

		public bool HasEffectiveWeb
		{
			// Cached under a fixed key, so web changes reach it only when the cache is cleared.
			get { return Cache.GetOrAdd<bool>("HasEffectiveWeb", CalculateHasEffectiveWeb); }
		}

		bool NeedWebAdjustment
		{
			get
			{
				// && binds tighter than ||: true when the shaft sets the thickness, or when the
				// web is thinner and the rim clears the shaft.
				return WebThicknessDeterminedByShaft || WebThinnerThanFaceWidth && RimClearsShaft;
			}
		}

		[Category("Web")]
		public double ThinnedWebOffset
		{
			get
			{
				// Without a web, the specified offset is returned unclipped.
				if (!HasEffectiveWeb)
					return SpecifiedWebOffset;
				return TargetWebOffsetRange.Clip(SpecifiedWebOffset);
			}
			set { SpecifiedWebOffset = value; }
		}

		public double SpecifiedWebOffset
		{
			get
			{
				// Example: JRV = 20 with a web of 8 leaves 6 on each side, so an offset of −9
				// reads as −6; the sign is kept.
				var cc = (JRV - SpecifiedWebThickness) / 2d;
				return System.Math.Sign(webOffset) * System.Math.Min(System.Math.Abs(webOffset), cc);
			}
			set
			{
				webOffset = value;
				InvalidateWebSurface();
			}
		}

		public double SpecifiedWebThickness
		{
			get
			{
				// The getter covers the default zero and any stored value above the face width,
				// both of which read as the full face width.
				if (webThickness == 0 || webThickness > JRV)
				{
					return JRV;
				}
				return webThickness;
			}
			set
			{
				// The setter rejects values of zero or less and values above the face width, so
				// only the getter has to handle such stored values.
				if (value <= 0)
				{
					throw new ArgumentException("Web Thickness must be greater than zero.");
				}
				if (value > JRV)
				{
					throw new ArgumentException("Web Thickness must be less than the Face Width.");
				}
				webThickness = value;
				InvalidateWebSurface();
			}
		}

		public double MinimumRimThickness
		{
			// The rim ratio never counts below 0.125: WOFT = 0.1 with TUL = 10 still gives 1.25.
			get { return System.Math.Max(0.125 * TUL, WOFT * TUL); }
		}

		[Category("Web")]
		public double EffectiveWebThickness
		{
			get
			{
				if (!WebThicknessApplies)
				{
					// Where a web does not apply, the whole face width is the effective thickness.
					return JRV;
				}
				return SpecifiedWebThickness;
			}

			set { SpecifiedWebThickness = value; }
		}

		[Category("Web")]
		public double RimThickness
		{
			get
			{
				if (!IsMounted)
				{
					// An unmounted gear gives 3.5 × UBO when QTGT.LVRT exists, and the minimum rim
					// thickness otherwise.
					if (QTGT.LVRT == null)
					{
						return MinimumRimThickness;
					}
					return UBO * 3.5;
				}
				if (HasEffectiveWeb)
				{
					// With a web, the rim is the smaller of the minimum rim thickness and the gap
					// from the mounting radius up to TSJT.
					double innerMinimum = MinimumRimThickness;
					if (IsMounted)
					{
						double gearShaftConeDiameter = IsInternal ? HousingDiameter : BoreDiameter;
						innerMinimum = System.Math.Min(innerMinimum, TSJT - gearShaftConeDiameter / 2);
					}
					return innerMinimum;
				}
				// With no web, the rim fills everything from the bore or housing radius up to
				// TSJT.
				return TSJT - VOFT / 2;
			}
			// Stored as a ratio: a rim of 12 with TUL = 10 sets WOFT to 1.2 and clears the web
			// surface.
			set { WOFT = value / TUL; }
		}

		public double RimThicknessRatio
		{
			// Rim thickness over UBO; a rim of 12 with UBO = 4 gives 3.
			get { return RimThickness / UBO; }
		}

		public double StandardMinimumRimThickness
		{
			get
			{
				// Non-zero only for wind turbines rated under ISO 81400-4; for all other settings
				// it is 0.
				if (QTGT.CDGT.TEB.TCUT == TransmissionApplications.WindTurbine &&
					QTGT.CDGT.TEB.GCUT == WindTurbineStandards.ISO81400_4)
				{
					double minimumRimThickness = 0;
					if (IsInternal)
					{
						minimumRimThickness = 3.5 * UBO;
					}
					// The planet check comes second, so a planet gets 3 × UBO even when internal.
					// Example: UBO = 5 gives 17.5 for an internal gear and 15 for a planet.
					if (IsPlanet)
					{
						minimumRimThickness = 3 * UBO;
					}
					return minimumRimThickness;
				}
				return 0;
			}
		}
	}
}
