/*
 * Holds the profile modification of one gear flank, either as specified reliefs (linear and
 * barrelling over the main profile, linear and parabolic at the tip and root) or as a measured
 * curve, and gives the total modification at a factor from 0 to 1 across the profile.
 * CalculateRelief clamps the factor, then either interpolates the measured curve or adds the
 * barrelling, tip and root terms to a linear relief that is held flat outside the main profile
 * evaluation range. The evaluation limits, relief start factors and evaluation factors come from
 * location options that read one another, so some getters force a selection to break a cycle. The
 * same options decide which properties are hidden, invalid or read-only. The XML constructor turns
 * boolean attributes into enum options and logs conflicting choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.Gears.MicroGeometry;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	/// <summary>
	/// Profile modification defined by main profile, tip and root reliefs or by measured data
	/// </summary>
	[System.ComponentModel.Description("Profile Modification")]
	public abstract class VCG
		: FlankModification
	{
		#region Constants

		/// <summary>
		/// The three category names group the properties below under Main Profile, Tip and Root
		/// through their Category attributes.
		/// </summary>
		protected const string MainProfileCategory = "Main Profile";
		protected const string TipCategory = "Tip";
		protected const string RootCategory = "Root";
		/// <summary>
		/// These two strings are the Description attributes of the two extrapolated-relief options
		/// further down.
		/// </summary>
		public const string MeasureTipReliefsFromExtrapolatedLinearReliefDescription = "If this option is not selected, the tip reliefs are measured from the unmodified involute";
		public const string MeasureRootReliefsFromExtrapolatedLinearReliefDescription = "If this option is not selected, the root reliefs are measured from the unmodified involute";

		/// <summary>
		/// Tolerance used when extending measured data to the edges of the profile
		/// </summary>
		public static double MeasuredDataTolerance = 1e-07;

		#endregion

		#region Error Handling

		/// <summary>
		/// The XML constructor fills the five placeholders in this order: the tangency option's
		/// name, the tangency property's name, the main-profile option's name, that property's
		/// name, and the gear name followed by the flank's summary text.
		/// </summary>
		[ParameterDescription("option", "property name", "another option", "another property name", "name")]
		static readonly TranslatableString5Parameters invalidModificationOptions = "\"{0}\" for {1} cannot be used together with \"{2}\" for {3} in {4}.";

		#endregion

		#region Fields

		/// <summary>
		/// Each field carries the XML name given in its attribute. Fields without an initializer
		/// start at the type default: 0, false, null or the enum's zero value. The XML constructor
		/// puts factors that are outside 0..1 back to their defaults.
		/// </summary>
		[XML("linearRelief")]
		private double linearRelief;
		[XML("barrellingRelief")]
		private double barrellingRelief;
		[XML("evaluationLowerLimitFactor")]
		private double evaluationLowerLimitFactor;
		[XML("EvaluationLowerLimitFactorForZeroRootRelief")]
		private double evaluationLowerLimitFactorForZeroRootRelief;
		[XML("LocationOfEvaluationLowerLimit")]
		private LocationOfEvaluationLowerLimit evaluationLowerLimitLocation;
		[XML("LocationOfEvaluationUpperLimit")]
		private LocationOfEvaluationUpperLimit evaluationUpperLimitLocation;
		[XML("linearRootRelief")]
		private double linearRootRelief;
		[XML("parabolicRootRelief")]
		private double parabolicRootRelief;
		[XML("linearTipRelief")]
		private double linearTipRelief;
		[XML("parabolicTipRelief")]
		private double parabolicTipRelief;
		[XML("LocationOfTipModificationMeasurement")]
		private LocationOfTipReliefEvaluation tipReliefEvaluationLocation;
		[XML("MainProfileReliefEndsAtStartOfTipReliefOption")]
		private MainProfileReliefEndsAtTheStartOfTipReliefOption mainProfileReliefEndsAtStartOfTipRelief;
		[XML("MeasureTipReliefFromExtrapolatedLinearRelief")]
		private bool measureTipReliefFromExtrapolatedLinearRelief;
		/// <summary>
		/// The nullable evaluation factors stay null until a user sets a value or a switch to
		/// UserSpecified copies the computed value in. While a factor is null, the tip getters read
		/// it as 1 and the root getters read it as 0.
		/// </summary>
		[XML("EvaluationOfLinearTipReliefFactor")]
		private double? linearTipReliefEvaluationFactor;
		[XML("EvaluationOfParabolicTipReliefFactor")]
		private double? parabolicTipReliefEvaluationFactor;
		[XML("ParabolicTipReliefStartsIsTangentToMainProfileOption")]
		private ParabolicTipReliefStartsTangentToMainProfileRelief parabolicTipReliefTangency;
		[XML("LocationOfRootModificationMeasurement")]
		private LocationOfRootReliefEvaluation rootReliefEvaluationLocation;
		[XML("MainProfileReliefEndsAtStartOfRootReliefOption")]
		private MainProfileReliefEndsAtTheStartOfRootReliefOption mainProfileReliefEndsAtStartOfRootRelief;
		[XML("MeasureRootReliefFromExtrapolatedLinearRelief")]
		private bool measureRootReliefFromExtrapolatedLinearRelief;
		[XML("EvaluationOfLinearRootReliefFactor")]
		private double? linearRootReliefEvaluationFactor;
		[XML("EvaluationOfParabolicRootReliefFactor")]
		private double? parabolicRootReliefEvaluationFactor;
		[XML("ParabolicRootReliefStartsIsTangentToMainProfileOption")]
		private ParabolicRootReliefStartsTangentToMainProfileRelief parabolicRootReliefTangency;
		[XML("UseUserSpeficiedBarrellingPeakPoint")]
		private bool useUserSpecifiedBarrellingPeakPoint;
		[XML("UseMeasuredData")]
		private bool useMeasuredData;
		[XML("MeasuredData")]
		private ModificationCurve measuredData;
		/// <summary>
		/// The defaults put the zero-root-relief lower limit at the root form, the upper limits at
		/// 1, the root relief starts at 0.1, the tip relief starts at 0.9 and the barrelling peak
		/// at 0.5, with both start locations user specified.
		/// </summary>
		[XML("LocationOfEvaluationLowerLimitForZeroRootRelief")]
		private LocationOfEvaluationLowerLimit evaluationLowerLimitLocationForZeroRootRelief = LocationOfEvaluationLowerLimit.RootForm;
		[XML("evaluationUpperLimitFactor")]
		private double evaluationUpperLimitFactor = 1;
		[XML("evaluationUpperLimitFactorForZeroTipRelief")]
		private double evaluationUpperLimitFactorForZeroTipRelief = 1;
		[XML("LocationOfEvaluationUpperLimitForZeroTipRelief")]
		private LocationOfEvaluationUpperLimit evaluationUpperLimitLocationForZeroTipRelief = LocationOfEvaluationUpperLimit.TipForm;
		[XML("startOfLinearRootReliefFactor")]
		private double linearRootReliefStartFactor = 0.1;
		[XML("startOfParabolicRootReliefFactor")]
		private double parabolicRootReliefStartFactor = 0.1;
		[XML("StartOfLinearTipReliefFactor")]
		private double linearTipReliefStartFactor = 0.9;
		[XML("StartOfParabolicTipReliefFactor")]
		private double parabolicTipReliefStartFactor = 0.9;
		[XML("LocationOfTipModificationStart")]
		private LocationOfTipReliefEvaluation tipReliefStartLocation = LocationOfTipReliefEvaluation.UserSpecified;
		[XML("LocationOfRootModificationStart")]
		private LocationOfRootReliefEvaluation rootReliefStartLocation = LocationOfRootReliefEvaluation.UserSpecified;
		[XML("BarrellingPeakPointFactor")]
		private double barrellingPeakPoint = 0.5;

		#endregion

		#region Constructors

		/// <summary>
		/// Create a new modification
		/// </summary>
		protected VCG(FlankMicroGeometry P)
			: base(P)
		{
		}

		/// <summary>
		/// Create a new modification
		/// </summary>
		protected VCG(FlankMicroGeometry P, ToleranceType TT)
			: base(P)
		{
			// Only the option enums and flags come from the tolerance type. Relief values, factors
			// and the zero-relief limit locations keep their field defaults.
			evaluationLowerLimitLocation = TT.LowerEvaluationBoundaryLimit;
			evaluationUpperLimitLocation = TT.UpperEvaluationBoundaryLimit;
			tipReliefEvaluationLocation = TT.TipReliefLocations;
			tipReliefStartLocation = TT.TipReliefStartLocationSelection;
			mainProfileReliefEndsAtStartOfTipRelief = TT.MainProfileReliefEndsAtStartOfTipRelief;
			measureTipReliefFromExtrapolatedLinearRelief = TT.ApplyTipReliefToExtrapolatedLinearRelief;
			parabolicTipReliefTangency = TT.ParabolicTipReliefStartsTangencyOption;
			rootReliefEvaluationLocation = TT.RootReliefLocations;
			rootReliefStartLocation = TT.RootReliefStartLocationSelection;
			mainProfileReliefEndsAtStartOfRootRelief = TT.MainProfileReliefEndsAtStartOfRootRelief;
			measureRootReliefFromExtrapolatedLinearRelief = TT.ApplyRootReliefToExtrapolatedLinearRelief;
			parabolicRootReliefTangency = TT.ParabolicRootReliefStartsTangencyOption;
		}

		/// <summary>
		/// Local XML load operation
		/// </summary>
		protected VCG(XmlElement P, FlankMicroGeometry TT)
			: base(P, TT)
		{
			// The defaults of properties introduced in later versions, for files that miss them, are
			// the fields' initial values: the base constructor has read the file over them.
			if (!IsValidFactor(evaluationUpperLimitFactor))
				evaluationUpperLimitFactor = 1;
			// A factor that is NaN or outside 0..1 goes back to its field default. The lower limit
			// uses 0, which is also its type default.
			if (!IsValidFactor(evaluationLowerLimitFactor))
				evaluationLowerLimitFactor = 0;
			if (!IsValidFactor(linearTipReliefStartFactor))
				linearTipReliefStartFactor = 0.9;
			if (!IsValidFactor(parabolicTipReliefStartFactor))
				parabolicTipReliefStartFactor = 0.9;
			if (!IsValidFactor(linearRootReliefStartFactor))
				linearRootReliefStartFactor = 0.1;
			if (!IsValidFactor(parabolicRootReliefStartFactor))
				parabolicRootReliefStartFactor = 0.1;

			// When one of these boolean attributes is present and true, it overrides the enum the
			// base constructor may have read. When it is absent or false, the enum keeps the value
			// read from the file.
			bool b;
			// Use measured tip relief at evaluation limit
			if (P.TryGetProperty("MeasureProfileTipModificationAtEvaluationLimit", out b) && b)
				tipReliefEvaluationLocation = LocationOfTipReliefEvaluation.UpperEvaluationLimit;
			// Use measured root relief at evaluation limit
			if (P.TryGetProperty("MeasureProfileRootModificationAtEvaluationLimit", out b) && b)
				rootReliefEvaluationLocation = LocationOfRootReliefEvaluation.LowerEvaluationLimit;
			// tip relief starts at the upper evaluation limit
			if (P.TryGetProperty("TipModificationStartsAtUpperEvaluationLimit", out b) && b)
				tipReliefStartLocation = LocationOfTipReliefEvaluation.UpperEvaluationLimit;
			// root relief starts at the lower evaluation limit
			if (P.TryGetProperty("RootModificationStartsAtLowerEvalutationLimit", out b) && b)
				rootReliefStartLocation = LocationOfRootReliefEvaluation.LowerEvaluationLimit;

			// New limit locations require new properties to avoid confusing users, although the underlying calculation method is the same.
			if (!P.HasAttribute("LocationOfEvaluationLowerLimit"))
			{
				// Without the enum attribute, the limit location becomes UserSpecified, so the
				// limit factors read from the file are the ones used instead of whatever the
				// enum's zero value selects.
				evaluationLowerLimitLocation = LocationOfEvaluationLowerLimit.UserSpecified;
			}
			if (!P.HasAttribute("LocationOfEvaluationUpperLimit"))
			{
				evaluationUpperLimitLocation = LocationOfEvaluationUpperLimit.UserSpecified;
			}

			// Get user selected tip relief options that are now obsolete
			bool mainReliefEndsAtStartofTip;
			// The main-profile and tangency options follow the same pattern: a true boolean
			// attribute sets Yes, and anything else leaves the enum as read. If both kinds of
			// attribute are present, Yes wins.
			if (P.TryGetProperty("MainProfileReliefEndsAtStartOfTipRelief", out mainReliefEndsAtStartofTip) && mainReliefEndsAtStartofTip)
			{
				mainProfileReliefEndsAtStartOfTipRelief = MainProfileReliefEndsAtTheStartOfTipReliefOption.Yes;
			}
			bool mainReliefEndsAtStartOfRoot;
			if (P.TryGetProperty("MainProfileReliefEndsAtStartOfRootRelief", out mainReliefEndsAtStartOfRoot) && mainReliefEndsAtStartOfRoot)
			{
				mainProfileReliefEndsAtStartOfRootRelief = MainProfileReliefEndsAtTheStartOfRootReliefOption.Yes;
			}
			bool paraTipReliefTangentToMp;
			if (P.TryGetProperty("ParabolicTipReliefStartsIsTangentToMainProfile", out paraTipReliefTangentToMp) && paraTipReliefTangentToMp)
			{
				parabolicTipReliefTangency = ParabolicTipReliefStartsTangentToMainProfileRelief.Yes;
			}
			bool paraRootReliefTangentToMp;
			if (P.TryGetProperty("ParabolicRootReliefStartsIsTangentToMainProfile", out paraRootReliefTangentToMp) && paraRootReliefTangentToMp)
			{
				parabolicRootReliefTangency = ParabolicRootReliefStartsTangentToMainProfileRelief.Yes;
			}

			// Logging needs the data service of the owner document. When it is null, the
			// conflicting options below are still kept, just not reported.
			var w = P.OwnerDocument.DataService();
			if (w != null)
			{
				// The check reads the fields rather than the properties, because the tangency
				// getter reports No whenever the main profile relief does not end at the tip
				// relief start, and that would hide the conflict. For example, main profile No
				// with tangency Yes adds one log entry naming both options, both properties and
				// the gear.
				if (mainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.No && parabolicTipReliefTangency != ParabolicTipReliefStartsTangentToMainProfileRelief.No)
				{
					w.LogFile.Add(invalidModificationOptions, parabolicTipReliefTangency.ToName(), this.GetLambdaName(() => ParabolicTipReliefStartsTangencyOption), mainProfileReliefEndsAtStartOfTipRelief.ToName(), this.GetLambdaName(() => MainProfileReliefEndsAtStartOfTipRelief), $"{TT.Gear.Name} {TT.SummaryText}");
				}
				// This is the same conflict check for the root side, again made on the raw fields
				// after the boolean attributes above have been applied.
				if (mainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.No && parabolicRootReliefTangency != ParabolicRootReliefStartsTangentToMainProfileRelief.No)
				{
					w.LogFile.Add(invalidModificationOptions, parabolicRootReliefTangency.ToName(), this.GetLambdaName(() => ParabolicRootReliefStartsTangencyOption), mainProfileReliefEndsAtStartOfRootRelief.ToName(), this.GetLambdaName(() => MainProfileReliefEndsAtStartOfRootRelief), $"{TT.Gear.Name} {TT.SummaryText}");
				}
			}
		}

		/// <summary>
		/// Create a modification on a flank given as its micro geometry, as the derived classes do
		/// </summary>
		protected VCG(CCG P)
			: this((FlankMicroGeometry)P)
		{
		}

		/// <summary>
		/// Casts to the flank micro geometry and runs the XML constructor above, so every load
		/// repair and conflict check also applies on this path.
		/// </summary>
		protected VCG(XmlElement P, CCG TT)
			: this(P, (FlankMicroGeometry)TT)
		{
		}

		#endregion

		#region Names the program's callers use

		/// <summary>
		/// These members forward one to one to the named members of this class. Setting one runs
		/// the same validation and FlagDataAsDirty call as setting its target.
		/// </summary>
		public static double JFG => MeasuredDataTolerance;

		public static bool KEGT(double P) => IsValidFactor(P);

		public double KMGT { get => RootRollLowerEvaluationLimit; set => RootRollLowerEvaluationLimit = value; }

		public double CMGT { get => TipRollUpperEvaluationLimit; set => TipRollUpperEvaluationLimit = value; }

		public double SUGT { get => LinearRelief; set => LinearRelief = value; }

		public double DJGT { get => BarrellingRelief; set => BarrellingRelief = value; }

		public double EJGT { get => LinearTipRelief; set => LinearTipRelief = value; }

		public double UJGT { get => LinearRootRelief; set => LinearRootRelief = value; }

		public double JJGT { get => ParabolicTipRelief; set => ParabolicTipRelief = value; }

		public double MJGT { get => ParabolicRootRelief; set => ParabolicRootRelief = value; }

		/// <summary>
		/// Diameters of the starts of the linear and parabolic tip and root reliefs
		/// </summary>
		public double JRAT { get => Owner.EGV(RollDistanceEndFactorOfLinearTipRelief); set => RollDistanceEndFactorOfLinearTipRelief = Owner.JGV(value); }

		/// <summary>
		/// The getters pass the start factor through Owner.EGV, and the setters pass the value
		/// through Owner.JGV before the start factor setter checks that it lies in 0..1. When a
		/// start is tied to an evaluation limit, the getter returns that limit, and a stored value
		/// written here stays unused until the start becomes user specified again.
		/// </summary>
		public double MRAT { get => Owner.EGV(RollDistanceStartFactorOfLinearRelief); set => RollDistanceStartFactorOfLinearRelief = Owner.JGV(value); }

		public double XRAT { get => Owner.EGV(RollDistanceEndFactorOfParabolicTipRelief); set => RollDistanceEndFactorOfParabolicTipRelief = Owner.JGV(value); }

		public double ERAT { get => Owner.EGV(RollDistanceStartFactorOfParabolicRelief); set => RollDistanceStartFactorOfParabolicRelief = Owner.JGV(value); }

		/// <summary>
		/// Roll distances of the starts of the linear and parabolic tip reliefs
		/// </summary>
		public double YQAT { get => Owner.HGV(RollDistanceEndFactorOfLinearTipRelief); set => RollDistanceEndFactorOfLinearTipRelief = Owner.TGV(value); }

		/// <summary>
		/// HRAT and YQAT use Owner.HGV and Owner.TGV in the same way for the two tip relief starts.
		/// </summary>
		public double HRAT { get => Owner.HGV(RollDistanceEndFactorOfParabolicTipRelief); set => RollDistanceEndFactorOfParabolicTipRelief = Owner.TGV(value); }

		public LocationOfRootReliefEvaluation SEGT { get => RootReliefEvaluationLocation; set => RootReliefEvaluationLocation = value; }

		/// <summary>
		/// Root relief evaluation diameter as calculated, and as estimated by an older version
		/// </summary>
		public double YRAT { get; set; } = double.NaN;

		public double RRAT { get; set; } = double.NaN;

		public bool XMGT { get => UseMeasuredData; set => UseMeasuredData = value; }

		/// <summary>
		/// Roll distances of the evaluation range
		/// </summary>
		public DoubleRange XQAT
		{
			get
			{
				// Both limits are mapped through Owner.HGV and then put in order with Min and Max,
				// so the range is valid even if the mapping reverses direction. For example,
				// mapped values 7.2 and 3.1 give the range 3.1 to 7.2.
				double lower = Owner.HGV(RootRollLowerEvaluationLimit), upper = Owner.HGV(TipRollUpperEvaluationLimit);
				return new DoubleRange(Math.Min(lower, upper), Math.Max(lower, upper));
			}
		}

		/// <summary>
		/// Reading this can replace the stored curve, because MeasurementDefinition builds a flat
		/// default when it holds fewer than two points.
		/// </summary>
		public CEN AMGT => MeasurementDefinition;

		/// <summary>
		/// Use measured data, when there is any, in place of the specified modification
		/// </summary>
		public void OQGT(CEN P)
		{
			// A null argument leaves everything unchanged. Otherwise the points are copied into a
			// new curve, and SetMeasuredData stores it and switches UseMeasuredData on.
			if (P == null)
				return;
			var curve = new ModificationCurve();
			curve.AddRange(P);
			SetMeasuredData(curve);
		}

		/// <summary>
		/// This takes a profile factor directly, while NQAT and OQAT first convert their argument
		/// through Owner.TGV.
		/// </summary>
		public double BTV(double P) => CalculateRelief(P);

		/// <summary>
		/// Total modification, and its linear relief, at a roll distance
		/// </summary>
		public double NQAT(double P) => CalculateRelief(Owner.TGV(P));

		/// <summary>
		/// OQAT uses the default clipping, so it returns the linear relief held flat outside the
		/// main profile evaluation range. It returns zero when the converted value is outside 0..1,
		/// because CalculateLinearRelief does not clamp.
		/// </summary>
		public double OQAT(double P) => CalculateLinearRelief(Owner.TGV(P));

		public double GEGT => MaximumRelief;

		public void ZHV(XmlElement P) => LoadIntoXmlElement(P);

		public override bool STV => HasReport;

		#endregion

		/// <summary>
		/// Return the name of this element
		/// </summary>
		public override string Name { get { return "Profile Modification"; } }

		/// <summary>
		/// Valid properties must always be between 0 and 100%
		/// </summary>
		public static bool IsValidFactor(double P) { return P >= 0 && P <= 1 && !double.IsNaN(P); }

		#region Public Interface

		/// <summary>
		/// Write this modification into a child element of the given element
		/// </summary>
		public void LoadIntoXmlElement(XmlElement P)
		{
			// The modification goes into a new ProfileModification child appended to the given
			// element, and AUL.ET fills that child.
			XmlElement element = P.AppendChildElement("ProfileModification");
			AUL.ET(element, this, false, null);
		}

		#endregion

		#region Tip relief options

		/// <summary>
		/// The option list is rebuilt on every read from the current selection, with TipForm passed
		/// in the slot the other lists use for disabled options. The setter stores only the
		/// selected item.
		/// </summary>
		[System.ComponentModel.Category(TipCategory)]
		[Measurement("Location of Tip Relief Start")]
		public EnumWithSelectedValue<LocationOfTipReliefEvaluation> TipReliefStartLocations
		{
			get
			{
				var disabledOption = LocationOfTipReliefEvaluation.TipForm;
				return new EnumWithSelectedValue<LocationOfTipReliefEvaluation>(TipReliefStartLocationSelection, disabledOption.Yield());
			}
			set
			{
				TipReliefStartLocationSelection = value.SelectedItem;
			}
		}

		/// <summary>
		/// Tip relief start point selection
		/// </summary>
		protected LocationOfTipReliefEvaluation TipReliefStartLocationSelection
		{
			get
			{
				// While the upper evaluation limit sits at the tip relief start, the selection
				// reads as UserSpecified whatever is stored. This breaks a cycle: with
				// UpperEvaluationLimit the start factors would return TipRollUpperEvaluationLimit,
				// and under TipReliefStart that limit reads those same start factors again.
				if (TipRollUpperEvaluationLimitLocation == LocationOfEvaluationUpperLimit.TipReliefStart)
				{
					return LocationOfTipReliefEvaluation.UserSpecified;
				}
				return tipReliefStartLocation;
			}
			set
			{
				// Setting the value already held returns early, without calling FlagDataAsDirty.
				if (tipReliefStartLocation == value)
					return;
				tipReliefStartLocation = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Main Profile Modification Ends at the Start of Tip Relief?")]
		[System.ComponentModel.Description("")]
		[System.ComponentModel.Category(MainProfileCategory)]
		public MainProfileReliefEndsAtTheStartOfTipReliefOption MainProfileReliefEndsAtStartOfTipRelief
		{
			get { return mainProfileReliefEndsAtStartOfTipRelief; }
			set
			{
				mainProfileReliefEndsAtStartOfTipRelief = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(TipCategory)]
		[Measurement("Measure Tip Reliefs from Extrapolated Linear Relief?")]
		[System.ComponentModel.Description(MeasureTipReliefsFromExtrapolatedLinearReliefDescription)]
		public bool MeasureTipReliefsFromExtrapolatedLinearRelief
		{
			get
			{
				// When the main profile relief runs on to the tip (No), CalculateEvaluationRange
				// does not stop the main profile at the tip relief start, and this option always
				// reads false. The stored flag comes back into effect once the main-profile option
				// changes.
				if (MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.No)
					return false;
				return measureTipReliefFromExtrapolatedLinearRelief;
			}
			set
			{
				if (measureTipReliefFromExtrapolatedLinearRelief == value)
					return;
				measureTipReliefFromExtrapolatedLinearRelief = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Location of Tip Relief Evaluation")]
		[System.ComponentModel.Category(TipCategory)]
		public EnumWithSelectedValue<LocationOfTipReliefEvaluation> TipReliefEvaluationLocations
		{
			get
			{
				// UpperEvaluationLimit is disabled when the tip relief already starts at the upper
				// limit, or when the upper limit sits at the tip relief start. In both cases the
				// evaluation point would equal the start, and the tip relief calculations return
				// zero when the start is not below the evaluation factor.
				bool upperLimitDisabled = TipReliefStartLocationSelection == LocationOfTipReliefEvaluation.UpperEvaluationLimit || TipRollUpperEvaluationLimitLocation == LocationOfEvaluationUpperLimit.TipReliefStart;
				var disabledOptions = upperLimitDisabled ?
					LocationOfTipReliefEvaluation.UpperEvaluationLimit.Yield() :
					Enumerable.Empty<LocationOfTipReliefEvaluation>();
				return new EnumWithSelectedValue<LocationOfTipReliefEvaluation>(TipReliefEvaluationLocation, disabledOptions);
			}
			set
			{
				TipReliefEvaluationLocation = value.SelectedItem;
			}
		}

		/// <summary>
		/// Tip relief evaluation location. Switching to user specified keeps the current evaluation factors.
		/// </summary>
		protected LocationOfTipReliefEvaluation TipReliefEvaluationLocation
		{
			get { return tipReliefEvaluationLocation; }
			set
			{
				if (tipReliefEvaluationLocation == value)
					return;
				// The computed factor is read before the location field changes, so it reflects
				// the old location. For example, switching from UpperEvaluationLimit with the
				// limit at 0.85 and no stored factor stores 0.85, so the relief stays the same
				// after the switch. A factor already stored is kept as it is.
				if (value == LocationOfTipReliefEvaluation.UserSpecified)
				{
					linearTipReliefEvaluationFactor = linearTipReliefEvaluationFactor ?? LinearTipReliefEvaluationFactor;
					parabolicTipReliefEvaluationFactor = parabolicTipReliefEvaluationFactor ?? ParabolicTipReliefEvaluationFactor;
				}
				tipReliefEvaluationLocation = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(TipCategory)]
		public double LinearTipReliefEvaluationFactor
		{
			get
			{
				// TipForm evaluates at the end of the profile (1), and UpperEvaluationLimit
				// follows the current upper limit. Any other location uses the stored factor, or 1
				// if none was set.
				switch (TipReliefEvaluationLocation)
				{
					case LocationOfTipReliefEvaluation.TipForm:
						return 1;
					case LocationOfTipReliefEvaluation.UpperEvaluationLimit:
						return TipRollUpperEvaluationLimit;
					default:
						return linearTipReliefEvaluationFactor ?? 1;
				}
			}
			set
			{
				// The value must be in 0..1 and strictly above the current linear tip relief
				// start. For example, with the start at 0.9, a value of 0.9 throws and 0.95 is
				// stored. It is stored whatever the location is, but the getter returns it only
				// while the location is UserSpecified.
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Linear Tip Relief Evaluation Factor must be between 0 and 100%");
				}
				if (value <= RollDistanceEndFactorOfLinearTipRelief)
				{
					throw new System.ArgumentException("Linear Tip Relief Evaluation must be greater than Linear Tip Relief Start");
				}
				linearTipReliefEvaluationFactor = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(TipCategory)]
		public double ParabolicTipReliefEvaluationFactor
		{
			get
			{
				switch (TipReliefEvaluationLocation)
				{
					case LocationOfTipReliefEvaluation.TipForm:
						return 1;
					case LocationOfTipReliefEvaluation.UpperEvaluationLimit:
						return TipRollUpperEvaluationLimit;
					default:
						return parabolicTipReliefEvaluationFactor ?? 1;
				}
			}
			set
			{
				// The same checks as for the linear factor apply here, but the value is compared
				// with the parabolic tip relief start.
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Parabolic Tip Relief Evaluation Factor must be between 0 and 100%");
				}
				if (value <= RollDistanceEndFactorOfParabolicTipRelief)
				{
					throw new System.ArgumentException("Parabolic Tip Relief Evaluation must be greater than Parabolic Tip Relief Start");
				}
				parabolicTipReliefEvaluationFactor = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Parabolic Tip Relief Starts Tangent to Main Profile Relief?")]
		[System.ComponentModel.Category(TipCategory)]
		public ParabolicTipReliefStartsTangentToMainProfileRelief ParabolicTipReliefStartsTangencyOption
		{
			get
			{
				// Tangency requires the main profile relief to end at the tip relief start, so No
				// on that option forces No here. The stored choice is kept for when that option
				// changes.
				if (MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.No)
					return ParabolicTipReliefStartsTangentToMainProfileRelief.No;
				return parabolicTipReliefTangency;
			}
			set
			{
				parabolicTipReliefTangency = value;
				FlagDataAsDirty();
			}
		}

		#endregion

		#region Root relief options

		[Measurement("Location of Root Modification Start")]
		[System.ComponentModel.Category(RootCategory)]
		public EnumWithSelectedValue<LocationOfRootReliefEvaluation> RootReliefStartLocations
		{
			get
			{
				// This mirrors the tip start list, with RootForm in the disabled slot and only the
				// selected item stored on set.
				var disabledOption = LocationOfRootReliefEvaluation.RootForm;
				return new EnumWithSelectedValue<LocationOfRootReliefEvaluation>(RootReliefStartLocationSelection, disabledOption.Yield());
			}
			set
			{
				RootReliefStartLocationSelection = value.SelectedItem;
			}
		}

		/// <summary>
		/// Root relief start point selection
		/// </summary>
		protected LocationOfRootReliefEvaluation RootReliefStartLocationSelection
		{
			get
			{
				// This mirrors the tip case. While the lower limit sits at the root relief start,
				// the selection reads as UserSpecified, so the root start factors do not read
				// RootRollLowerEvaluationLimit, which would read them back.
				if (RootRollLowerEvaluationLimitLocation == LocationOfEvaluationLowerLimit.RootReliefStart)
				{
					return LocationOfRootReliefEvaluation.UserSpecified;
				}
				return rootReliefStartLocation;
			}
			set
			{
				if (rootReliefStartLocation == value)
					return;
				rootReliefStartLocation = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(MainProfileCategory)]
		[System.ComponentModel.Description("")]
		[Measurement("Main Profile Modification Ends at the Start of Root Relief?")]
		public MainProfileReliefEndsAtTheStartOfRootReliefOption MainProfileReliefEndsAtStartOfRootRelief
		{
			get { return mainProfileReliefEndsAtStartOfRootRelief; }
			set
			{
				mainProfileReliefEndsAtStartOfRootRelief = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(RootCategory)]
		[System.ComponentModel.Description(MeasureRootReliefsFromExtrapolatedLinearReliefDescription)]
		[Measurement("Measure Root Reliefs from Extrapolated Linear Relief?")]
		public bool MeasureRootReliefsFromExtrapolatedLinearRelief
		{
			get
			{
				// When the main profile relief runs on to the root (No), the evaluation range
				// starts at 0 and this option always reads false. The stored flag is kept.
				if (MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.No)
					return false;
				return measureRootReliefFromExtrapolatedLinearRelief;
			}
			set
			{
				if (measureRootReliefFromExtrapolatedLinearRelief == value)
					return;
				measureRootReliefFromExtrapolatedLinearRelief = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Location of Root Relief Evaluation")]
		[System.ComponentModel.Category(RootCategory)]
		public EnumWithSelectedValue<LocationOfRootReliefEvaluation> RootReliefEvaluationLocations
		{
			get
			{
				// LowerEvaluationLimit is disabled in the two cases where it would put the root
				// evaluation point on the root relief start, which makes the root relief terms
				// return zero.
				bool lowerLimitDisabled = RootReliefStartLocationSelection == LocationOfRootReliefEvaluation.LowerEvaluationLimit || RootRollLowerEvaluationLimitLocation == LocationOfEvaluationLowerLimit.RootReliefStart;
				var disabledOptions = lowerLimitDisabled ?
					LocationOfRootReliefEvaluation.LowerEvaluationLimit.Yield() :
					Enumerable.Empty<LocationOfRootReliefEvaluation>();
				return new EnumWithSelectedValue<LocationOfRootReliefEvaluation>(RootReliefEvaluationLocation, disabledOptions);
			}
			set
			{
				RootReliefEvaluationLocation = value.SelectedItem;
			}
		}

		/// <summary>
		/// Root relief evaluation location. Switching to user specified keeps the current evaluation factors.
		/// </summary>
		public LocationOfRootReliefEvaluation RootReliefEvaluationLocation
		{
			get { return rootReliefEvaluationLocation; }
			set
			{
				if (rootReliefEvaluationLocation == value)
					return;
				// As on the tip side, a missing factor is filled from the getter while the old
				// location still applies. For example, leaving LowerEvaluationLimit with the limit
				// at 0.12 stores 0.12.
				if (value == LocationOfRootReliefEvaluation.UserSpecified)
				{
					linearRootReliefEvaluationFactor = linearRootReliefEvaluationFactor ?? LinearRootReliefEvaluationFactor;
					parabolicRootReliefEvaluationFactor = parabolicRootReliefEvaluationFactor ?? ParabolicRootReliefEvaluationFactor;
				}
				rootReliefEvaluationLocation = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(RootCategory)]
		public double LinearRootReliefEvaluationFactor
		{
			get
			{
				// RootForm evaluates at 0, and LowerEvaluationLimit follows the current lower
				// limit. A user-specified factor that was never set reads as 0 through
				// GetValueOrDefault.
				switch (RootReliefEvaluationLocation)
				{
					case LocationOfRootReliefEvaluation.RootForm:
						return 0;
					case LocationOfRootReliefEvaluation.LowerEvaluationLimit:
						return RootRollLowerEvaluationLimit;
					default:
						return linearRootReliefEvaluationFactor.GetValueOrDefault();
				}
			}
			set
			{
				// The value must be in 0..1 and strictly below the linear root relief start. For
				// example, with the start at 0.1, a value of 0.1 throws and 0.05 is stored.
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Linear Root Relief Evaluation Factor must be between 0 and 100%");
				}
				if (value >= RollDistanceStartFactorOfLinearRelief)
				{
					throw new System.ArgumentException("Linear Root Relief Evaluation must be less than Linear Root Relief Start");
				}
				linearRootReliefEvaluationFactor = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(RootCategory)]
		public double ParabolicRootReliefEvaluationFactor
		{
			get
			{
				switch (RootReliefEvaluationLocation)
				{
					case LocationOfRootReliefEvaluation.RootForm:
						return 0;
					case LocationOfRootReliefEvaluation.LowerEvaluationLimit:
						return RootRollLowerEvaluationLimit;
					default:
						return parabolicRootReliefEvaluationFactor.GetValueOrDefault();
				}
			}
			set
			{
				// The same checks as for the linear root factor apply, against the parabolic root
				// relief start.
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Parabolic Root Relief Evaluation Factor must be between 0 and 100%");
				}
				if (value >= RollDistanceStartFactorOfParabolicRelief)
				{
					throw new System.ArgumentException("Parabolic Root Relief Evaluation must be less than Parabolic Root Relief Start");
				}
				parabolicRootReliefEvaluationFactor = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Parabolic Root Relief Starts Tangent to Main Profile Relief?")]
		[System.ComponentModel.Category(RootCategory)]
		public ParabolicRootReliefStartsTangentToMainProfileRelief ParabolicRootReliefStartsTangencyOption
		{
			get
			{
				// No on the root main-profile option forces No here, just as on the tip side. The
				// stored tangency choice is kept.
				if (MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.No)
					return ParabolicRootReliefStartsTangentToMainProfileRelief.No;
				return parabolicRootReliefTangency;
			}
			set
			{
				parabolicRootReliefTangency = value;
				FlagDataAsDirty();
			}
		}

		#endregion

		#region Reliefs

		/// <summary>
		/// Linear relief
		/// </summary>
		[System.ComponentModel.Category(MainProfileCategory)]
		[Measurement("Linear Relief", MeasurementType.LengthVeryShort)]
		[VKL(-0.001, +0.001)]
		[System.ComponentModel.Description("Modification measured between the Evaluation Lower Limit and Evaluation Upper Limit")]
		public double LinearRelief
		{
			get { return linearRelief; }
			set
			{
				// Any value is stored. It reaches the result through CalculateLinearRelief,
				// through its slope at tangent parabolic starts, and through the tip and root
				// terms when they are measured from the extrapolated linear relief.
				linearRelief = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Barrelling relief
		/// </summary>
		[System.ComponentModel.Description("Modification measured at the Evaluation Lower Limit and Evaluation Upper Limit")]
		[System.ComponentModel.Category(MainProfileCategory)]
		[VKL(0.0, +0.001)]
		[Measurement("Barrelling Relief", MeasurementType.LengthVeryShort)]
		public double BarrellingRelief
		{
			get { return barrellingRelief; }
			set
			{
				// When this is zero, CalculateBarrellingRelief and CalculateBarrellingSlope return
				// zero without building the barrelling curves.
				barrellingRelief = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(RootCategory)]
		[Measurement("Linear Root Relief", MeasurementType.LengthVeryShort)]
		[VKL(0.0, +0.001)]
		public double LinearRootRelief
		{
			get { return linearRootRelief; }
			set
			{
				// The four tip and root relief values are used as magnitudes. The linear terms and
				// the transition polynomials reach minus the value at their evaluation factor, so
				// a positive value gives a negative contribution there.
				linearRootRelief = value;
				FlagDataAsDirty();
			}
		}

		[VKL(0.0, +0.001)]
		[Measurement("Parabolic Root Relief", MeasurementType.LengthVeryShort)]
		[System.ComponentModel.Category(RootCategory)]
		public double ParabolicRootRelief
		{
			get { return parabolicRootRelief; }
			set
			{
				parabolicRootRelief = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Linear Tip Relief", MeasurementType.LengthVeryShort)]
		[System.ComponentModel.Category(TipCategory)]
		[VKL(0.0, +0.001)]
		public double LinearTipRelief
		{
			get { return linearTipRelief; }
			set
			{
				linearTipRelief = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(TipCategory)]
		[VKL(0.0, +0.001)]
		[Measurement("Parabolic Tip Relief", MeasurementType.LengthVeryShort)]
		public double ParabolicTipRelief
		{
			get { return parabolicTipRelief; }
			set
			{
				parabolicTipRelief = value;
				FlagDataAsDirty();
			}
		}

		#endregion

		#region Upper limit

		[Measurement("Location of Evaluation Upper Limit for Zero Tip Relief")]
		[System.ComponentModel.Category(MainProfileCategory)]
		public EnumWithSelectedValue<LocationOfEvaluationUpperLimit> TipRollUpperEvaluationLimitAtZeroTipReliefLocations
		{
			get
			{
				// TipReliefStart is passed in the disabled slot because
				// EvaluationLimitUpperFactorZeroTipRelief handles only UserSpecified and TipForm,
				// and any other location reaches its throw statement.
				var upperLimitLocationsOption = LocationOfEvaluationUpperLimit.TipReliefStart;
				return new EnumWithSelectedValue<LocationOfEvaluationUpperLimit>(TipRollUpperEvaluationLimitAtZeroTipReliefLocation, upperLimitLocationsOption.Yield());
			}
			set
			{
				TipRollUpperEvaluationLimitAtZeroTipReliefLocation = value.SelectedItem;
			}
		}
		protected LocationOfEvaluationUpperLimit TipRollUpperEvaluationLimitAtZeroTipReliefLocation
		{
			get
			{
				return evaluationUpperLimitLocationForZeroTipRelief;
			}
			set
			{
				evaluationUpperLimitLocationForZeroTipRelief = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Evaluation upper limit used when there is no tip relief
		/// </summary>
		[System.ComponentModel.Category(MainProfileCategory)]
		[VKL(+0.5, +1.0)]
		[Measurement("Evaluation Upper Limit Factor for Zero Tip Relief", MeasurementType.Percentage, Shorthand = "Evaluation Upper Limit for Zero Tip Relief")]
		public double EvaluationLimitUpperFactorZeroTipRelief
		{
			get
			{
				// TipRollUpperEvaluationLimit falls back to this value when the upper limit is at
				// the tip relief start, the main-profile option is OnlyWhenNonZero and the
				// computed start is exactly 1.
				switch (TipRollUpperEvaluationLimitAtZeroTipReliefLocation)
				{
					case LocationOfEvaluationUpperLimit.UserSpecified:
						return evaluationUpperLimitFactorForZeroTipRelief;
					case LocationOfEvaluationUpperLimit.TipForm:
						return 1;
					default:
						throw JMV.EG(TipRollUpperEvaluationLimitAtZeroTipReliefLocation);
				}
			}

			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Evaluation Upper Limit Factor must be between 0 and 100%");
				}
				// The user factor is stored whatever the location is. The getter returns it only
				// while the location is UserSpecified.
				evaluationUpperLimitFactorForZeroTipRelief = value;
				FlagDataAsDirty();
			}
		}

		[System.ComponentModel.Category(MainProfileCategory)]
		[Measurement("Location of Evaluation Upper Limit")]
		public EnumWithSelectedValue<LocationOfEvaluationUpperLimit> TipRollUpperEvaluationLimitLocations
		{
			get
			{
				// TipReliefStart is disabled while the tip relief evaluation sits at the upper
				// limit. This is the counterpart of the rule in TipReliefEvaluationLocations, so
				// the evaluation point and the start cannot meet.
				var upperLimitLocationsOption = TipReliefEvaluationLocation == LocationOfTipReliefEvaluation.UpperEvaluationLimit ?
					LocationOfEvaluationUpperLimit.TipReliefStart.Yield() :
					Enumerable.Empty<LocationOfEvaluationUpperLimit>();
				return new EnumWithSelectedValue<LocationOfEvaluationUpperLimit>(TipRollUpperEvaluationLimitLocation, upperLimitLocationsOption);
			}
			set
			{
				TipRollUpperEvaluationLimitLocation = value.SelectedItem;
			}
		}
		protected LocationOfEvaluationUpperLimit TipRollUpperEvaluationLimitLocation
		{
			get
			{
				return evaluationUpperLimitLocation;
			}
			set
			{
				evaluationUpperLimitLocation = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Evaluation upper limit factor for the selected location
		/// </summary>
		[System.ComponentModel.Category(MainProfileCategory)]
		[Measurement("Evaluation Upper Limit Factor", MeasurementType.Percentage, Shorthand = "Evaluation Upper Limit")]
		[VKL(+0.5, +1.0)]
		public double TipRollUpperEvaluationLimit
		{
			get
			{
				switch (TipRollUpperEvaluationLimitLocation)
				{
					case LocationOfEvaluationUpperLimit.UserSpecified:
						return evaluationUpperLimitFactor;
					case LocationOfEvaluationUpperLimit.TipForm:
						return 1;
					case LocationOfEvaluationUpperLimit.TipReliefStart:
						// The limit follows the start of the tip relief. For example, with
						// OnlyWhenNonZero, a linear tip relief starting at 0.88 and a zero
						// parabolic tip relief, the limit is 0.88.
						double onAtTipStartEval = CalculateEvaluationZeroTipReliefAtLinearStart();
						// The fallback happens whenever the computed start is exactly 1. That
						// includes the case where both tip reliefs are zero: with a zero-relief
						// factor of 0.95, the limit is then 0.95 instead of 1.
						if (onAtTipStartEval == 1 && MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.OnlyWhenNonZero)
						{
							return EvaluationLimitUpperFactorZeroTipRelief;
						}
						return onAtTipStartEval;
					default:
						throw JMV.EG(TipRollUpperEvaluationLimitLocation);
				}
			}

			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Evaluation Upper Limit Factor must be between 0 and 100%");
				}
				// The factor is stored even when another location is selected. The getter uses it
				// only under UserSpecified.
				evaluationUpperLimitFactor = value;
				FlagDataAsDirty();
			}
		}
		double CalculateEvaluationZeroTipReliefAtLinearStart()
		{
			// This returns the factor at which the main profile ends towards the tip. Under
			// OnlyWhenNonZero, a relief within 1e-09 of zero does not count, and if both are zero
			// the main profile runs to 1. For example, starts of 0.9 (linear) and 0.85 (parabolic)
			// give 0.85 when both reliefs are nonzero, and 0.9 when only the linear relief is
			// nonzero.
			var linearTipReliefStart = RollDistanceEndFactorOfLinearTipRelief;
			var parabolicTipReliefStart = RollDistanceEndFactorOfParabolicTipRelief;
			if (MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.OnlyWhenNonZero)
			{
				// Check for no tip relief:
				bool linearZero = MathFunctions.IsAlmostZero(LinearTipRelief, 1e-09);
				bool parabolicZero = MathFunctions.IsAlmostZero(ParabolicTipRelief, 1e-09);
				if (linearZero && parabolicZero)
				{
					return 1.0;
				}
				if (linearZero)
				{
					return parabolicTipReliefStart;
				}
				if (parabolicZero)
				{
					return linearTipReliefStart;
				}
			}
			// Assume the first relief to start ends the main profile
			return Math.Min(linearTipReliefStart, parabolicTipReliefStart);
		}

		#endregion

		#region Lower limit

		[System.ComponentModel.Category(MainProfileCategory)]
		[Measurement("Location of Evaluation Lower Limit for Zero Root Relief")]
		public EnumWithSelectedValue<LocationOfEvaluationLowerLimit> RootRollLowerEvaluationLimitAtZeroRootReliefLocations
		{
			get
			{
				var lowerLimitLocationsOption = LocationOfEvaluationLowerLimit.RootReliefStart;
				// RootReliefStart is in the disabled slot because
				// EvaluationLimitLowerFactorZeroRootRelief handles only UserSpecified and
				// RootForm.
				return new EnumWithSelectedValue<LocationOfEvaluationLowerLimit>(RootRollLowerEvaluationLimitAtZeroRootReliefLocation, lowerLimitLocationsOption.Yield());
			}
			set
			{
				RootRollLowerEvaluationLimitAtZeroRootReliefLocation = value.SelectedItem;
			}
		}
		protected LocationOfEvaluationLowerLimit RootRollLowerEvaluationLimitAtZeroRootReliefLocation
		{
			get
			{
				return evaluationLowerLimitLocationForZeroRootRelief;
			}
			set
			{
				evaluationLowerLimitLocationForZeroRootRelief = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Evaluation lower limit used when there is no root relief
		/// </summary>
		[System.ComponentModel.Category(MainProfileCategory)]
		[VKL(0.0, +0.5)]
		[Measurement("Evaluation Lower Limit Factor for Zero Root Relief", MeasurementType.Percentage, Shorthand = "Evaluation Lower Limit for Zero Root Relief")]
		public double EvaluationLimitLowerFactorZeroRootRelief
		{
			get
			{
				// RootRollLowerEvaluationLimit falls back to this value when the lower limit is at
				// the root relief start, the main-profile option is OnlyWhenNonZero and the
				// computed start is exactly 0.
				switch (RootRollLowerEvaluationLimitAtZeroRootReliefLocation)
				{
					case LocationOfEvaluationLowerLimit.UserSpecified:
						return evaluationLowerLimitFactorForZeroRootRelief;
					case LocationOfEvaluationLowerLimit.RootForm:
						return 0;
					default:
						throw JMV.EG(RootRollLowerEvaluationLimitAtZeroRootReliefLocation);
				}
			}
			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Evaluation Lower Limit Factor must be between 0 and 100%");
				}
				evaluationLowerLimitFactorForZeroRootRelief = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Location of Evaluation Lower Limit")]
		[System.ComponentModel.Category(MainProfileCategory)]
		public EnumWithSelectedValue<LocationOfEvaluationLowerLimit> RootRollLowerEvaluationLimitLocations
		{
			get
			{
				// RootReliefStart is disabled while the root relief evaluation sits at the lower
				// limit, so the evaluation point and the start cannot meet.
				var lowerLimitLocationsOption = RootReliefEvaluationLocation == LocationOfRootReliefEvaluation.LowerEvaluationLimit ?
					LocationOfEvaluationLowerLimit.RootReliefStart.Yield() :
					Enumerable.Empty<LocationOfEvaluationLowerLimit>();
				return new EnumWithSelectedValue<LocationOfEvaluationLowerLimit>(RootRollLowerEvaluationLimitLocation, lowerLimitLocationsOption);
			}
			set
			{
				RootRollLowerEvaluationLimitLocation = value.SelectedItem;
			}
		}
		protected LocationOfEvaluationLowerLimit RootRollLowerEvaluationLimitLocation
		{
			get
			{
				return evaluationLowerLimitLocation;
			}
			set
			{
				evaluationLowerLimitLocation = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Evaluation lower limit factor for the selected location
		/// </summary>
		[Measurement("Evaluation Lower Limit Factor", MeasurementType.Percentage, Shorthand = "Evaluation Lower Limit")]
		[VKL(0.0, +0.5)]
		[System.ComponentModel.Category(MainProfileCategory)]
		public double RootRollLowerEvaluationLimit
		{
			get
			{
				switch (RootRollLowerEvaluationLimitLocation)
				{
					case LocationOfEvaluationLowerLimit.UserSpecified:
						return evaluationLowerLimitFactor;
					case LocationOfEvaluationLowerLimit.RootForm:
						return 0;
					case LocationOfEvaluationLowerLimit.RootReliefStart:
						double onAtRootStartEval = CalculateEvaluationZeroRootReliefAtLinearStart();
						// Any computed start of exactly 0 triggers the fallback, including the
						// case where both root reliefs are zero. For example, with a zero-relief
						// factor of 0.05, the limit becomes 0.05.
						if (onAtRootStartEval == 0 && MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.OnlyWhenNonZero)
						{
							return EvaluationLimitLowerFactorZeroRootRelief;
						}
						return onAtRootStartEval;
					default:
						throw JMV.EG(RootRollLowerEvaluationLimitLocation);
				}
			}
			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Evaluation Lower Limit Factor must be between 0 and 100%");
				}
				// The factor is stored whatever the location is. The getter returns it only under
				// UserSpecified.
				evaluationLowerLimitFactor = value;
				FlagDataAsDirty();
			}
		}
		double CalculateEvaluationZeroRootReliefAtLinearStart()
		{
			// Root reliefs run from their start down to 0, so the start nearer the middle is met
			// first, and Max picks it. For example, starts of 0.1 and 0.15 with both reliefs
			// nonzero give 0.15, and both reliefs zero give 0.
			var linearRootReliefStart = RollDistanceStartFactorOfLinearRelief;
			var parabolicRootReliefStart = RollDistanceStartFactorOfParabolicRelief;
			if (MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.OnlyWhenNonZero)
			{
				// Check for no root relief:
				bool linearZero = MathFunctions.IsAlmostZero(LinearRootRelief, 1e-09);
				bool parabolicZero = MathFunctions.IsAlmostZero(ParabolicRootRelief, 1e-09);
				if (linearZero && parabolicZero)
				{
					return 0.0;
				}
				if (linearZero)
				{
					return parabolicRootReliefStart;
				}
				if (parabolicZero)
				{
					return linearRootReliefStart;
				}
			}
			// Assume the first relief to start ends the main profile
			return Math.Max(linearRootReliefStart, parabolicRootReliefStart);
		}

		#endregion

		#region Relief start factors

		[VKL(+0.5, +1.0)]
		[Measurement("Start Of Linear Tip Relief Factor", MeasurementType.Percentage, Shorthand = "Linear Tip Relief Start")]
		[System.ComponentModel.Category(TipCategory)]
		public double RollDistanceEndFactorOfLinearTipRelief
		{
			get
			{
				// When the tip start is tied to the upper evaluation limit, both tip start factors
				// return that limit, so the linear and parabolic tip reliefs start together and
				// the stored factors go unused.
				if (TipReliefStartLocationSelection == LocationOfTipReliefEvaluation.UpperEvaluationLimit)
				{
					return TipRollUpperEvaluationLimit;
				}
				return linearTipReliefStartFactor;
			}
			set
			{
				if (!IsValidFactor(value))
				{
					// Only the 0..1 range is checked here. A start at or above the evaluation
					// factor is accepted, and the tip relief calculations then return zero.
					throw new System.ArgumentException("Start Of Linear Tip Relief Factor must be between 0 and 100%");
				}
				linearTipReliefStartFactor = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Start Of Parabolic Tip Relief Factor", MeasurementType.Percentage, Shorthand = "Parabolic Tip Relief Start")]
		[VKL(+0.5, +1.0)]
		[System.ComponentModel.Category(TipCategory)]
		public double RollDistanceEndFactorOfParabolicTipRelief
		{
			get
			{
				if (TipReliefStartLocationSelection == LocationOfTipReliefEvaluation.UpperEvaluationLimit)
				{
					return TipRollUpperEvaluationLimit;
				}
				return parabolicTipReliefStartFactor;
			}
			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Start Of Parabolic Tip Relief Factor must be between 0 and 100%");
				}
				parabolicTipReliefStartFactor = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Start Of Linear Root Relief Factor", MeasurementType.Percentage, Shorthand = "Linear Root Relief Start")]
		[VKL(0.0, +0.5)]
		[System.ComponentModel.Category(RootCategory)]
		public double RollDistanceStartFactorOfLinearRelief
		{
			get
			{
				// When the root start is tied to the lower evaluation limit, both root start
				// factors return that limit, so the two root reliefs start together.
				if (RootReliefStartLocationSelection == LocationOfRootReliefEvaluation.LowerEvaluationLimit)
				{
					return RootRollLowerEvaluationLimit;
				}
				return linearRootReliefStartFactor;
			}
			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Start Of Linear Root Relief Roll Distance Factor must be between 0 and 100%");
				}
				linearRootReliefStartFactor = value;
				FlagDataAsDirty();
			}
		}

		[Measurement("Start Of Parabolic Root Relief Factor", MeasurementType.Percentage, Shorthand = "Parabolic Root Relief Start")]
		[System.ComponentModel.Category(RootCategory)]
		[VKL(0.0, +0.5)]
		public double RollDistanceStartFactorOfParabolicRelief
		{
			get
			{
				// Only the 0..1 range is checked. A start at or below the parabolic root
				// evaluation factor makes CalculateParabolicRootRelief return zero.
				if (RootReliefStartLocationSelection == LocationOfRootReliefEvaluation.LowerEvaluationLimit)
				{
					return RootRollLowerEvaluationLimit;
				}
				return parabolicRootReliefStartFactor;
			}
			set
			{
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Start Of Parabolic Root Relief Roll Distance Factor must be between 0 and 100%");
				}
				parabolicRootReliefStartFactor = value;
				FlagDataAsDirty();
			}
		}

		#endregion

		/// <summary>
		/// Hidden properties that cannot be reported
		/// </summary>
		protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
		{
			get
			{
				// The entries from the base class come first, so this list only adds to them.
				foreach (var p in base.hiddenReportableProperties)
					yield return p;

				// Entries are added only when the owner's input type is Measurements or measured
				// data is in use. Otherwise the base entries are all there is.
				if (Owner.InputType != MicroGeometryInputTypes.Measurements && !UseMeasuredData)
					yield break;

				yield return () => RootRollLowerEvaluationLimit;
				yield return () => TipRollUpperEvaluationLimit;
				yield return () => RollDistanceStartFactorOfLinearRelief;
				yield return () => RollDistanceEndFactorOfLinearTipRelief;
				yield return () => RollDistanceStartFactorOfParabolicRelief;
				yield return () => RollDistanceEndFactorOfParabolicTipRelief;
				yield return () => LinearTipReliefEvaluationFactor;
				yield return () => ParabolicTipReliefEvaluationFactor;
				yield return () => LinearRootReliefEvaluationFactor;
				yield return () => ParabolicRootReliefEvaluationFactor;
				yield return () => EvaluationLimitUpperFactorZeroTipRelief;
				yield return () => EvaluationLimitLowerFactorZeroRootRelief;
				yield return () => BarrellingPeakPoint;

				if (TipReliefStartLocationSelection == LocationOfTipReliefEvaluation.UpperEvaluationLimit)
				{
					yield return () => RollDistanceEndFactorOfLinearTipRelief;
					yield return () => RollDistanceEndFactorOfParabolicTipRelief;
				}
				if (RootReliefStartLocationSelection == LocationOfRootReliefEvaluation.LowerEvaluationLimit)
				{
					yield return () => RollDistanceStartFactorOfLinearRelief;
					yield return () => RollDistanceStartFactorOfParabolicRelief;
				}
			}
		}
		/// <summary>
		/// Invalid properties
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var p in base.invalidReportableProperties)
					yield return p;

				// With measured data, every property of the specified modification is listed as
				// invalid, since CalculateRelief then reads only the measured curve.
				if (UseMeasuredData)
				{
					yield return () => ParabolicTipRelief;
					yield return () => LinearTipRelief;
					yield return () => ParabolicRootRelief;
					yield return () => LinearRootRelief;
					yield return () => BarrellingRelief;
					yield return () => LinearRelief;
					yield return () => TipReliefEvaluationLocations;
					yield return () => RootReliefEvaluationLocations;
					yield return () => TipReliefStartLocations;
					yield return () => RootReliefStartLocations;
					yield return () => MainProfileReliefEndsAtStartOfTipRelief;
					yield return () => MainProfileReliefEndsAtStartOfRootRelief;
					yield return () => ParabolicTipReliefStartsTangencyOption;
					yield return () => ParabolicRootReliefStartsTangencyOption;
					yield return () => ParabolicTipReliefEvaluationFactor;
					yield return () => ParabolicRootReliefEvaluationFactor;
					yield return () => LinearTipReliefEvaluationFactor;
					yield return () => LinearRootReliefEvaluationFactor;
					yield return () => RootRollLowerEvaluationLimitLocations;
					yield return () => TipRollUpperEvaluationLimitLocations;
					yield return () => MeasureTipReliefsFromExtrapolatedLinearRelief;
					yield return () => MeasureRootReliefsFromExtrapolatedLinearRelief;
					yield return () => TipRollUpperEvaluationLimitAtZeroTipReliefLocations;
					yield return () => RootRollLowerEvaluationLimitAtZeroRootReliefLocations;
					yield return () => EvaluationLimitUpperFactorZeroTipRelief;
					yield return () => EvaluationLimitLowerFactorZeroRootRelief;
					yield return () => BarrellingPeakPoint;
				}
				else
				{
					// Without measured data, the curve itself is listed, along with each option
					// that the current choices make ineffective.
					yield return () => MeasuredData;

					// A start location choice is listed while the evaluation sits at the matching
					// limit, the case in which picking that limit as the start too would put start
					// and evaluation at the same factor.
					if (TipReliefEvaluationLocation == LocationOfTipReliefEvaluation.UpperEvaluationLimit)
						yield return () => TipReliefStartLocations;
					if (RootReliefEvaluationLocation == LocationOfRootReliefEvaluation.LowerEvaluationLimit)
						yield return () => RootReliefStartLocations;

					// When the main profile does not end at the relief start, the getters of these
					// two options return fixed values, so the stored choices have no effect.
					if (MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.No)
					{
						yield return () => MeasureRootReliefsFromExtrapolatedLinearRelief;
						yield return () => ParabolicRootReliefStartsTangencyOption;
					}
					if (MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.No)
					{
						yield return () => MeasureTipReliefsFromExtrapolatedLinearRelief;
						yield return () => ParabolicTipReliefStartsTangencyOption;
					}

					// A zero-relief limit location matters only on the single path that reads it:
					// the OnlyWhenNonZero option combined with the limit placed at the relief
					// start.
					if (MainProfileReliefEndsAtStartOfTipRelief != MainProfileReliefEndsAtTheStartOfTipReliefOption.OnlyWhenNonZero || TipRollUpperEvaluationLimitLocation != LocationOfEvaluationUpperLimit.TipReliefStart)
						yield return () => TipRollUpperEvaluationLimitAtZeroTipReliefLocations;
					if (MainProfileReliefEndsAtStartOfRootRelief != MainProfileReliefEndsAtTheStartOfRootReliefOption.OnlyWhenNonZero || RootRollLowerEvaluationLimitLocation != LocationOfEvaluationLowerLimit.RootReliefStart)
						yield return () => RootRollLowerEvaluationLimitAtZeroRootReliefLocations;
				}
			}
		}

		/// <summary>
		/// Properties that cannot be edited for the current options
		/// </summary>
		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				foreach (var p in base.readOnlyProperties)
					yield return p;

				// Factors whose getters compute a value from a location are read-only unless that
				// location is UserSpecified, because edits would be stored but not returned.
				if (TipReliefEvaluationLocation != LocationOfTipReliefEvaluation.UserSpecified)
				{
					yield return () => LinearTipReliefEvaluationFactor;
					yield return () => ParabolicTipReliefEvaluationFactor;
				}
				if (RootReliefEvaluationLocation != LocationOfRootReliefEvaluation.UserSpecified)
				{
					yield return () => LinearRootReliefEvaluationFactor;
					yield return () => ParabolicRootReliefEvaluationFactor;
				}
				// The start factors are read-only unless the start selection is UserSpecified.
				// Under UpperEvaluationLimit or LowerEvaluationLimit they return the evaluation
				// limit instead of the stored factor.
				if (TipReliefStartLocationSelection != LocationOfTipReliefEvaluation.UserSpecified)
				{
					yield return () => RollDistanceEndFactorOfLinearTipRelief;
					yield return () => RollDistanceEndFactorOfParabolicTipRelief;
				}
				if (RootReliefStartLocationSelection != LocationOfRootReliefEvaluation.UserSpecified)
				{
					yield return () => RollDistanceStartFactorOfLinearRelief;
					yield return () => RollDistanceStartFactorOfParabolicRelief;
				}
				// Each evaluation limit is editable only while its location is UserSpecified,
				// since TipForm, RootForm and the relief-start locations compute it.
				if (TipRollUpperEvaluationLimitLocation != LocationOfEvaluationUpperLimit.UserSpecified)
					yield return () => TipRollUpperEvaluationLimit;
				if (TipRollUpperEvaluationLimitAtZeroTipReliefLocation != LocationOfEvaluationUpperLimit.UserSpecified)
					yield return () => EvaluationLimitUpperFactorZeroTipRelief;
				if (RootRollLowerEvaluationLimitLocation != LocationOfEvaluationLowerLimit.UserSpecified)
					yield return () => RootRollLowerEvaluationLimit;
				if (RootRollLowerEvaluationLimitAtZeroRootReliefLocation != LocationOfEvaluationLowerLimit.UserSpecified)
					yield return () => EvaluationLimitLowerFactorZeroRootRelief;
				// While a limit sits at its relief start, the start selection is forced to
				// UserSpecified, so its option list is read-only too.
				if (TipRollUpperEvaluationLimitLocation == LocationOfEvaluationUpperLimit.TipReliefStart)
					yield return () => TipReliefStartLocations;
				if (RootRollLowerEvaluationLimitLocation == LocationOfEvaluationLowerLimit.RootReliefStart)
					yield return () => RootReliefStartLocations;
				// Without a user-specified peak, BarrellingPeakPoint returns the midpoint of the
				// evaluation limits, so editing it would have no effect.
				if (!UseUserSpecifiedBarrellingPeakPoint)
					yield return () => BarrellingPeakPoint;
			}
		}
		#region Methods

		/// <summary>
		/// Return the total modification at the specified factor across the profile
		/// </summary>
		public double CalculateRelief(double P)
		{
			// The factor is clamped to 0..1, so 1.2 is evaluated as 1 and -0.3 as 0. Measured
			// curves set through MeasuredData are extended to 0 and 1, so clamped factors stay
			// inside them and no extrapolation is needed.
			if (P < 0)
				P = 0;
			if (P > 1)
				P = 1;

			if (UseMeasuredData)
			{
				return MeasurementDefinition.Interpolate(P, ExtrapolationOptions.None);
			}

			// The non-linear terms are added first. The linear relief is then added with clipping
			// on, which keeps it flat outside the main profile evaluation range. For example, with
			// the range 0..0.9, a factor of 0.95 gets the linear relief of 0.9.
			var Y = CalculateReliefExcludingLinearRelief(P);
			Y += CalculateLinearRelief(P, true);
			return Y;
		}

		/// <summary>
		/// Return the barrelling, tip and root reliefs at the specified factor across the profile
		/// </summary>
		public double CalculateReliefExcludingLinearRelief(double P)
		{
			// This clamps like CalculateRelief. With measured data it returns 0, since a measured
			// curve is not split into parts.
			if (P < 0)
				P = 0;
			if (P > 1)
				P = 1;

			if (UseMeasuredData)
			{
				return 0;
			}

			double Y = 0;
			// Each term is zero outside its own zone: tip terms at or below their start, root
			// terms at or above their start. In mid-profile only the barrelling term, plus the
			// linear relief in CalculateRelief, contributes.
			Y += CalculateBarrellingRelief(P);
			Y += CalculateLinearTipRelief(P);
			Y += CalculateLinearRootRelief(P);
			Y += CalculateParabolicTipRelief(P);
			Y += CalculateParabolicRootRelief(P);
			return Y;
		}


		/// <summary>
		/// Evaluation range limited by the upper and lower evaluation factors
		/// </summary>
		DoubleRange MainProfileEvaluationRange { get { return Cache.LT("MainProfileEvaluationRange", CalculateEvaluationRange); } }

		/// <summary>
		/// Return the linear relief at the specified factor across the profile
		/// </summary>
		protected double CalculateLinearRelief(double P, bool P2 = true)
		{
			// Unlike CalculateRelief, this returns 0 for a factor outside 0..1 instead of clamping
			// it. It also returns 0 for equal limits, which would otherwise divide by zero.
			if (P < 0 || P > 1)
				return 0;

			if (UseMeasuredData)
			{
				return 0;
			}

			if (RootRollLowerEvaluationLimit == TipRollUpperEvaluationLimit)
				return 0;

			// Clip P to the main profile evaluation range so that the linear relief stops at the limits
			if (P2)
				P = MainProfileEvaluationRange.Clip(P);
			// The value is zero at the lower limit and minus DirectionFactor times LinearRelief at
			// the upper limit, in a straight line. For example, with limits 0.2 and 0.8,
			// LinearRelief 0.006 and a direction factor of 1, the values are 0 at 0.2, -0.003 at
			// 0.5 and -0.006 at 0.8. Without clipping, the line carries on to -0.008 at 1.
			return Owner.Flank.DirectionFactor * LinearRelief * (P - RootRollLowerEvaluationLimit) /
				(RootRollLowerEvaluationLimit - TipRollUpperEvaluationLimit);
		}
		double CalculateLinearReliefSlope()
		{
			if (UseMeasuredData)
			{
				return 0;
			}

			if (RootRollLowerEvaluationLimit == TipRollUpperEvaluationLimit)
				return 0;

			// This is the derivative of the same line and is never clipped. With the numbers above
			// it is 0.006 / (0.2 - 0.8) = -0.01 per unit factor. Tangent parabolic reliefs use it
			// at their start.
			return Owner.Flank.DirectionFactor * LinearRelief /
				(RootRollLowerEvaluationLimit - TipRollUpperEvaluationLimit);
		}

		/// <summary>
		/// Get the barrelling definition part based on the lower or upper evaluation limits
		/// </summary>
		DoubleWithPolynomial GetBarrellingDefinition(double P)
		{
			// Factors above the peak use the half built on the upper limit. Factors at or below
			// the peak use the half built on the lower limit. The two halves are read through
			// Cache.LT under separate keys.
			bool isLower = P > BarrellingPeakPoint;

			// Lower line is sloping up forwards the peak point
			if (!isLower)
				return Cache.LT("BarrellingDefinitionLower", CreateLowerLine);
			else
				return Cache.LT("BarrellingDefinitionUpper", CreateUpperLine);
		}

		/// <summary>
		/// Barrelling definition through the evaluation limit and the peak point
		/// </summary>
		private DoubleWithPolynomial CalculateCrowningDefinition(double P1)
		{
			// One half is given the point (limit, 1) and the peak (peak, 0), and the peak also
			// goes into the second list. The caller scales the result by -BarrellingRelief, so
			// where the curve passes through these points the contribution is -BarrellingRelief at
			// the limit and 0 at the peak.
			var possibleLimits = new List<UZP>
									{
										new UZP(P1, 1),
										new UZP(BarrellingPeakPoint, 0)
									};
			var validLimits = new List<UZP>
									{
										new UZP(BarrellingPeakPoint, 0)
									};
			return new DoubleWithPolynomial(possibleLimits, validLimits);
		}

		[System.ComponentModel.Category(MainProfileCategory)]
		[System.ComponentModel.Description("If this option is selected, a piecewise curve with two quadratic sections is used to define the barrelling profile. Otherwise, the barrelling peak point is defined as the mid point between Evaluation Lower Limit and Evaluation Upper Limit.")]
		[Measurement("Use User Specified Barrelling Peak Point?")]
		public bool UseUserSpecifiedBarrellingPeakPoint
		{
			get { return useUserSpecifiedBarrellingPeakPoint; }
			set
			{
				useUserSpecifiedBarrellingPeakPoint = value;
				FlagDataAsDirty();
			}
		}

		private double MidPointOfEvaluationLimits
		{
			// For example, limits of 0.2 and 0.8 give 0.5.
			get { return (RootRollLowerEvaluationLimit + TipRollUpperEvaluationLimit) / 2; }
		}

		/// <summary>
		/// Barrelling peak point as factor between 0 and 1
		/// </summary>
		[Measurement("Barrelling Peak Point Factor", MeasurementType.Percentage, Shorthand = "Barrelling Peak Point")]
		[System.ComponentModel.Category(MainProfileCategory)]
		public double BarrellingPeakPoint
		{
			get
			{
				// The stored value is used only while it lies strictly between the limits. For
				// example, with limits 0.2 and 0.8, a stored 0.9 or 0.8 reads as 0.5. The stored
				// value is kept, so it comes back once the limits widen.
				if (!UseUserSpecifiedBarrellingPeakPoint)
					return MidPointOfEvaluationLimits;
				if (!new DoubleRange(RootRollLowerEvaluationLimit, TipRollUpperEvaluationLimit).ContainsStrictly(barrellingPeakPoint))
					return MidPointOfEvaluationLimits;
				return barrellingPeakPoint;
			}
			set
			{
				// Any factor in 0..1 is accepted. Whether it lies between the limits is decided
				// only when it is read.
				if (!IsValidFactor(value))
				{
					throw new System.ArgumentException("Barrelling Peak Point must be between 0 and 100%");
				}
				barrellingPeakPoint = value;
				FlagDataAsDirty();
			}
		}

		private double CalculateBarrellingRelief(double P)
		{
			// Limits that do not increase, or a zero barrelling relief, give no barrelling at all.
			if (TipRollUpperEvaluationLimit - RootRollLowerEvaluationLimit <= 0)
				return 0;
			if (BarrellingRelief == 0)
				return 0;

			// The factor is clipped to the main profile evaluation range before the half is
			// chosen, so the barrelling stays at its edge value inside the tip and root relief
			// zones.
			double clipped = MainProfileEvaluationRange.Clip(P);
			return -BarrellingRelief * GetBarrellingDefinition(clipped).Evaluate(clipped);
		}

		private double CalculateBarrellingSlope(double P)
		{
			if (TipRollUpperEvaluationLimit - RootRollLowerEvaluationLimit <= 0)
				return 0;
			if (BarrellingRelief == 0)
				return 0;

			// The slope is taken at the unclipped factor, because it is needed exactly at the
			// relief starts, which may lie at or beyond the edge of the range.
			return -BarrellingRelief * GetBarrellingDefinition(P).EvaluateDerivative(P);
		}

		private double CalculateLinearTipRelief(double P)
		{
			// This is zero at or below the start and falls linearly to minus the relief at the
			// evaluation factor, then carries on past it. For example, with start 0.9, evaluation
			// 1 and relief 0.005, the value is -0.0025 at 0.95 and -0.005 at 1.
			if (RollDistanceEndFactorOfLinearTipRelief >= 1 || P <= RollDistanceEndFactorOfLinearTipRelief)
				return 0;

			double evaluation = LinearTipReliefEvaluationFactor;
			if (RollDistanceEndFactorOfLinearTipRelief >= evaluation)
				return 0;

			double relief = LinearTipRelief;
			// The first tip relief to start is measured from the extrapolated linear relief. The
			// unclipped linear drop between start and evaluation is taken off the relief. For
			// example, with limits 0.2 and 0.8, LinearRelief 0.006, range end 0.9 and tip relief
			// 0.005: the drop is -0.001, the relief becomes 0.006, and the total at 1 is -0.007 -
			// 0.006 = -0.013, which equals the extrapolated -0.008 minus 0.005.
			if (MeasureTipReliefsFromExtrapolatedLinearRelief && LinearTipReliefStartsFirst)
				relief -= CalculateLinearRelief(evaluation, false) - CalculateLinearRelief(RollDistanceEndFactorOfLinearTipRelief, false);
			return relief * (P - RollDistanceEndFactorOfLinearTipRelief) / (RollDistanceEndFactorOfLinearTipRelief - evaluation);
		}

		private bool LinearTipReliefStartsFirst
		{
			// Equal starts count as linear first, so the linear term then carries the
			// extrapolation adjustment and the parabolic one does not.
			get { return RollDistanceEndFactorOfLinearTipRelief <= RollDistanceEndFactorOfParabolicTipRelief; }
		}

		private double CalculateLinearRootRelief(double P)
		{
			// This mirrors the tip side towards 0. For example, with start 0.1, evaluation 0 and
			// relief 0.005, the value is -0.0025 at 0.05 and -0.005 at 0.
			if (P >= RollDistanceStartFactorOfLinearRelief || RollDistanceStartFactorOfLinearRelief <= 0)
				return 0;

			double evaluation = LinearRootReliefEvaluationFactor;
			if (RollDistanceStartFactorOfLinearRelief <= evaluation)
				return 0;

			double relief = LinearRootRelief;
			if (MeasureRootReliefsFromExtrapolatedLinearRelief && LinearRootReliefStartsFirst)
				relief -= CalculateLinearRelief(evaluation, false) - CalculateLinearRelief(RollDistanceStartFactorOfLinearRelief, false);
			return relief * (P - RollDistanceStartFactorOfLinearRelief) / (RollDistanceStartFactorOfLinearRelief - evaluation);
		}

		private bool LinearRootReliefStartsFirst
		{
			// The root relief nearer the middle starts first. Equal starts again give the
			// adjustment to the linear term.
			get { return RollDistanceStartFactorOfLinearRelief >= RollDistanceStartFactorOfParabolicRelief; }
		}

		private double CalculateParabolicTipRelief(double P)
		{
			// Beyond its evaluation factor, the parabolic tip relief continues as the same
			// quadratic.
			if (P <= RollDistanceEndFactorOfParabolicTipRelief || RollDistanceEndFactorOfParabolicTipRelief >= 1)
				return 0;
			if (RollDistanceEndFactorOfParabolicTipRelief >= ParabolicTipReliefEvaluationFactor)
				return 0;

			return ParabolicTipReliefPolynomial.Evaluate(P);
		}

		private DoubleWithPolynomial ParabolicTipReliefPolynomial
		{
			// The polynomial is read through Cache.LT under this key, and
			// CreateParabolicTipReliefPolynomial builds it.
			get { return Cache.LT("ParabolicTipReliefPolynomial", CreateParabolicTipReliefPolynomial); }
		}

		private double CalculateParabolicRootRelief(double P)
		{
			// This mirrors the tip guards. The term is zero at or above the start, for a start at
			// or below 0, and when the start is not above the evaluation factor.
			if (P >= RollDistanceStartFactorOfParabolicRelief || RollDistanceStartFactorOfParabolicRelief <= 0)
				return 0;
			if (RollDistanceStartFactorOfParabolicRelief <= ParabolicRootReliefEvaluationFactor)
				return 0;

			return ParabolicRootReliefPolynomial.Evaluate(P);
		}

		private DoubleWithPolynomial ParabolicRootReliefPolynomial
		{
			get { return Cache.LT("ParabolicRootReliefPolynomial", CreateParabolicRootReliefPolynomial); }
		}

		#region PolyDefs

		/// <summary>
		/// Quadratic transition that is zero at the start, has the given slope there
		/// and reaches the negative relief at the evaluation point
		/// </summary>
		private DoubleWithPolynomial CalculateTransitionPolynomial(
			double start, double evaluation, double relief, bool isTangent)
		{
			// When tangent, dydx0 is minus the slope of the barrelling and linear reliefs at the
			// start. The curve's own slope there is -dydx0, so it leaves the main profile without
			// a kink. When not tangent, the curve starts flat.
			var dydx0 = isTangent ? -CalculateBarrellingSlope(start) - CalculateLinearReliefSlope() : 0;

			// Read as y0 + y·x + c·x², the curve is 0 at the start and -relief at the evaluation
			// factor. For example, with start 0.9, evaluation 1, relief 0.004 and no tangency: c =
			// -0.4, y = 0.72, y0 = -0.324, giving 0 at 0.9 and -0.004 at 1.
			var c = (dydx0 * (evaluation - start) - relief) / MathFunctions.Square(evaluation - start);
			var y = -2 * c * start - dydx0;
			var y0 = start * (dydx0 + c * start);
			return new DoubleWithPolynomial(new List<double> { y0, y, c });
		}

		private DoubleRange CalculateEvaluationRange()
		{
			// Each end is fixed at the profile edge when the main profile does not end at that
			// relief start; otherwise the computed start is used, bounded to 0..1. For example,
			// with Yes on both sides, root starts 0.1 and 0.15, and tip starts 0.9 and 0.85, the
			// range is 0.15..0.85.
			double lower = MainProfileReliefEndsAtStartOfRootRelief == MainProfileReliefEndsAtTheStartOfRootReliefOption.No ? 0 : MathFunctions.Max(0, CalculateEvaluationZeroRootReliefAtLinearStart());
			double upper = MainProfileReliefEndsAtStartOfTipRelief == MainProfileReliefEndsAtTheStartOfTipReliefOption.No ? 1 : Math.Min(1, CalculateEvaluationZeroTipReliefAtLinearStart());
			return new DoubleRange(lower, upper);
		}

		private DoubleWithPolynomial CreateUpperLine()
		{
			// The upper half of the barrelling curve runs between the peak and the upper
			// evaluation limit.
			return CalculateCrowningDefinition(TipRollUpperEvaluationLimit);
		}

		private DoubleWithPolynomial CreateLowerLine()
		{
			// The lower half of the barrelling curve runs between the lower evaluation limit and
			// the peak.
			return CalculateCrowningDefinition(RootRollLowerEvaluationLimit);
		}

		private DoubleWithPolynomial CreateParabolicTipReliefPolynomial()
		{
			var evaluation = ParabolicTipReliefEvaluationFactor;
			var tipRelief = ParabolicTipRelief;
			// The parabolic relief gets the extrapolation adjustment only when it starts strictly
			// before the linear tip relief, so just one of the two tip terms is adjusted.
			if (MeasureTipReliefsFromExtrapolatedLinearRelief && !LinearTipReliefStartsFirst)
				tipRelief -= CalculateLinearRelief(evaluation, false) - CalculateLinearRelief(RollDistanceEndFactorOfParabolicTipRelief, false);

			// Under OnlyWhenNonZero, tangency depends on the relief after adjustment, so an
			// adjustment that brings it to exactly zero gives a flat start.
			var tangentToMpRelief = ParabolicTipReliefStartsTangencyOption == ParabolicTipReliefStartsTangentToMainProfileRelief.Yes
				|| (ParabolicTipReliefStartsTangencyOption == ParabolicTipReliefStartsTangentToMainProfileRelief.OnlyWhenNonZero && tipRelief != 0);

			return CalculateTransitionPolynomial(RollDistanceEndFactorOfParabolicTipRelief, evaluation, tipRelief, tangentToMpRelief);
		}

		private DoubleWithPolynomial CreateParabolicRootReliefPolynomial()
		{
			var evaluation = ParabolicRootReliefEvaluationFactor;
			var rootRelief = ParabolicRootRelief;
			// This mirrors the tip side. The parabolic root relief is adjusted only when it starts
			// nearer the middle than the linear root relief.
			if (MeasureRootReliefsFromExtrapolatedLinearRelief && !LinearRootReliefStartsFirst)
				rootRelief -= CalculateLinearRelief(evaluation, false) - CalculateLinearRelief(RollDistanceStartFactorOfParabolicRelief, true);

			var tangentToMpRelief = ParabolicRootReliefStartsTangencyOption == ParabolicRootReliefStartsTangentToMainProfileRelief.Yes
				|| (ParabolicRootReliefStartsTangencyOption == ParabolicRootReliefStartsTangentToMainProfileRelief.OnlyWhenNonZero && rootRelief != 0);

			return CalculateTransitionPolynomial(RollDistanceStartFactorOfParabolicRelief, evaluation, rootRelief, tangentToMpRelief);
		}

		#endregion

		/// <summary>
		/// Exact comparisons with zero are used here. Any nonzero relief, or the use of measured
		/// data, counts as something to report.
		/// </summary>
		public override bool HasReport { get { return (UseMeasuredData || LinearRelief != 0 || BarrellingRelief != 0 || LinearRootRelief != 0 || ParabolicRootRelief != 0 || LinearTipRelief != 0 || ParabolicTipRelief != 0); } }

		public override string ToString()
		{
			return "ProfileModification";
		}
		#endregion

		#region Option to use measured data in profile modification

		/// <summary>
		/// Set the measured data and use it to define the profile modification
		/// </summary>
		protected void SetMeasuredData(ModificationCurve P)
		{
			// Both fields are written directly, without going through the UseMeasuredData and
			// MeasurementDefinition setters.
			useMeasuredData = true;
			measuredData = P;
		}

		/// <summary>
		/// Use measured data to specify the profile modification
		/// </summary>
		[Measurement("Use Measured Data?")]
		public bool UseMeasuredData
		{
			get { return useMeasuredData; }
			set
			{
				// Toggling this keeps both the stored curve and the relief values, so switching
				// back restores the other definition unchanged.
				useMeasuredData = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Get the measurement definition used for user defined profile modification.
		/// Auto-generates a dummy flat relief curve
		/// </summary>
		public ModificationCurve MeasurementDefinition
		{
			get
			{
				// A null curve, or one with fewer than two points, is replaced by a flat zero
				// curve on points from DoubleRange(0, 1).GriddedValues(40, false), so a single
				// measured point is discarded. The getter writes the field, so later reads return
				// the same object.
				if (measuredData == null || measuredData.Count < 2)
				{
					measuredData = new ModificationCurve();
					foreach (var P in new DoubleRange(0, 1).GriddedValues(40, false))
						measuredData.Add(P, 0);

					// Default modification axes
					measuredData.AxisXMeasurementType = MeasurementTypes.Percentage;
					measuredData.AxisXMeasurementTitle = "Profile Factor";
					measuredData.AxisYMeasurementType = MeasurementTypes.LengthVeryShort;
					measuredData.AxisYMeasurementTitle = "Modification";
				}
				return measuredData;
			}
			set
			{
				measuredData = value;
				FlagDataAsDirty();
			}
		}

		/// <summary>
		/// Measured data shown against the profile measurement of the owner
		/// </summary>
		[Measurement("Measured Data")]
		public ChartData MeasuredData
		{
			get
			{
				// Each read builds a new curve whose X values go through
				// Owner.ConvertFromProfileFactor while Y is unchanged, so the returned chart does
				// not hold the stored curve itself.
				var measures = new ModificationCurve();
				measures.AxisXMeasurementType = Owner.ProfileMeasurementType;
				measures.AxisXMeasurementTitle = Owner.ProfileMeasurementTitle;
				measures.AxisYMeasurementType = MeasurementTypes.LengthVeryShort;
				measures.AxisYMeasurementTitle = "Modification";

				foreach (var P in MeasurementDefinition)
					measures.Add(Owner.ConvertFromProfileFactor(P.X), P.Y);
				return new ChartData(measures, false, false, true, null);
			}
			set
			{
				// A null chart, or a chart with no values, is ignored and the stored curve stays.
				if (value is null || value.Values is null)
					return;

				var measures = new ModificationCurve();
				// X values are converted back to profile factors, and duplicates are removed
				// before the emptiness check.
				foreach (var P in value.Values)
					measures.Add(Owner.ConvertToProfileFactor(P.X), P.Y);

				// Get rid of duplicates
				measures.RemoveDuplicates();
				measures.HandleDuplicates(null);

				// An empty result clears the definition, so the next read of MeasurementDefinition
				// produces the flat default.
				if (measures.Count < 1)
				{
					MeasurementDefinition = null;
					return;
				}

				// Extend curve to the edges of the profile
				var first = measures.First();
				var last = measures.Last();

				// The curve is extended flat to both profile edges when it stops short of them by
				// more than the tolerance. For example, points from 0.1 to 0.95 gain (0, first Y)
				// and (1, last Y).
				if (MathFunctions.IsLessThan(0, first.X, MeasuredDataTolerance, 0))
					measures.Insert(0, 0, first.Y);
				if (MathFunctions.IsLessThan(last.X, 1, MeasuredDataTolerance, 0))
					measures.Add(1, last.Y);

				// Assigning through the property calls FlagDataAsDirty, unlike SetMeasuredData.
				MeasurementDefinition = measures;
			}
		}
		#endregion

		/// <summary>
		/// Return the maximum relief over the profile
		/// </summary>
		public double MaximumRelief
		{
			get
			{
				// The result is read through Cache.LT under the property's own name, and
				// CalculateMaximumRelief builds it.
				return Cache.LT(nameof(MaximumRelief), CalculateMaximumRelief);
			}
		}

		private double CalculateMaximumRelief()
		{
			// This is the largest signed value over the gridded factors, not the largest
			// magnitude. For example, values 0, -0.004 and -0.01 give 0.
			return DoubleRange.GriddedValues(0, 1, ToleranceType.Default.NumberOfPoints, false, false, 1, 0).Max(P => CalculateRelief(P));
		}

	}
}
