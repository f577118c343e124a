using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
	/// <summary>
	/// Specifies a shaver for shaving cutter manufacture.
	/// </summary>
	[System.ComponentModel.Description("Cylindrical Gear Shaver")]
	public class GBD : CWD, KGM, JYM, EYM
	{
		#region Construction and Construction Helpers

		/// <summary>
		/// This constructor should be called by NamedDatabase.Create only.
		/// </summary>
		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		public GBD()
		{
			MBO = UnitConversions.ToRadians(15);
			nominalTipDiameter = 0.2;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="other">The shaver to copy.</param>
		public GBD( GBD other) : base( other)
		{
			PropertyCopier.SetProperties(this, other);
			rootFormDiameter = other.rootFormDiameter.Clone();
		}

		/// <summary>
		/// Construct a Shaving Cutter with the given
		/// gear parameters, and records those parameter
		/// values for later output.
		/// </summary>
		/// <param name="source">The gear parameters to use.</param>
		public static GBD OXJT( KGM source)
		{
			GBD shaver = XYD.WXJT< GBD>();
			shaver.UBO = (( EYM) source).UBO;
			shaver.JBO = ( (EYM) source).JBO;
			shaver.SYO = ((EYM) source).RBO;
			shaver.MBO = ( (EYM) source).MBO;
			shaver.HWO = source.HWO;
			// A left-hand source maps to a left-hand shaver.
			shaver.VKJT = ( ( (EYM) source).EBO ? Hand.Left : Hand.Right);
			// The source form diameter is copied only when it exceeds this shaver's base diameter,
			// because the form diameter setter rejects overrides below it.
			if ((( ( JYM) source).QWO > shaver.JPV()))
			{
				shaver.IOJT = new Overridable< double>( ((JYM) source).QWO);
			}
			shaver.JRV = source.JRV;
			shaver.AEJT.WTXT.ROXT = new Overridable<double>( source.XNV);

			return shaver;
		}


        /// <summary>
        /// Read additional setting.
        /// </summary>
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);

            if (element.HasAttribute("CurrentNormalThickness"))
            {
                AEJT.WTXT.ROXT = new Overridable<double>(HRV.ReadAttribute<double>(element, "CurrentNormalThickness"));
            }

			// Applies only when the attribute is absent from the element.
			if (!element.HasAttribute("FaceWidth"))
			{
				JRV = 0.2 * HWO; // Default face width to 20% of tip diameter.
			}

			if (element.HasAttribute("HelixAngleInput"))
			{
				MBO = HRV.ReadAttribute<double>(element, "HelixAngleInput");
			}

			double RootFormDiameter;
		    HRV.VT(element, "FormDiameter", out RootFormDiameter);
			// Zero is taken as "not stored", so no override is set for it.
			if (RootFormDiameter != 0)
		    {
		        IOJT = new Overridable<double>(RootFormDiameter);
		    }
        }

        public override TranslatableString0Parameters JNV => ShaverName;


		#endregion


        #region Geometry Attributes

		/// <summary>
		/// The radius of this shaver.
		/// </summary>
		/// <value>The radius, in whatever units.</value>
		public double VNJT => 0.5*HWO;

		/// <summary>
		/// Transverse pitch of the gear being shaved by
		/// this shaver.
		/// </summary>
		public double PSGT => CGM.CT( UBO,BNJT);

		/// <summary>
		/// Normal pitch of the gear being shaved by this shaver.
		/// </summary>
		public double LNJT => CGM.MT( BNJT, JBO);

		/// <summary>
		/// Normal backlash of a rack generator the same
		/// as that manufacturing the gear.
		/// </summary>
		public double WNJT => CGM.VT( this,(double) AEJT.WTXT.ROXT);

		/// <summary>
		/// The hand of the helical teeth of the shaving cutter.
		/// </summary>
		public int YNJT => (VKJT == Hand.Right ? 1 : -1);

		/// <summary>
		/// Helix angle of the shaving cutter teeth.
		/// </summary>
		public double BNJT => MBO*YNJT;

		/// <summary>
		/// Diameter of the generating point of the shaving cutter tooth.
		/// </summary>
		public double YDL => CGM.RT( PSGT, SYO);

		/// <summary>
		/// Radius of the generating point of the shaving cutter tooth.
		/// </summary>
		public double ZNJT => 0.5*YDL;

		/// <summary>
		/// Base transverse pressure angle of the shaver.
		/// </summary>
		public double DVGT => CGM.UT( JBO, BNJT);

		/// <summary>
		/// Base diameter of the shaver.  This will be the same as 
		/// the gear that the shaver is designed for.
		/// </summary>
		[SFL("Base Diameter", MeasurementType.StandardLength)]
		public double UYO => CGM.DT( YDL, DVGT);

		/// <summary>
		/// Generation roll angle at the given diameter
		/// </summary>
		public double SNJT(double diameter)
		{
			// Diameters below the base diameter give NaN.
			return Math.Acos(UYO / diameter);
		}

		/// <summary>
		/// Roll angle at the tip diameter of the shaving cutter.
		/// </summary>
		public double HOJT => SNJT(HWO);

		public double ConvertDiameterToRollAngle(double diameter) => SNJT(diameter);

		public double ConvertAngleToDiameter(double rollAngle) => UYO / Math.Cos(rollAngle);


		/// <summary>
		/// Tangent of the roll angle at the tip diameter of the shaving cutter.
		/// </summary>
		public double TOJT
		{
			get
			{
				var S = HWO / UYO;
				// sqrt((d/db)² - 1) is the tangent of the roll angle; e.g. d/db = 1.25 gives 0.75.
				// A tip inside the base circle gives NaN.
				return Math.Sqrt(S * S - 1);
			}
		}

		/// <summary>
		/// Tooth thickness to centerline of shaving cutter.
		/// </summary>
		public double GOJT
		{
			get
			{
				// Transverse thickness over the generating diameter, plus the involute function of
				// the base transverse pressure angle, gives the half-tooth angle to the
				// centreline.
				double X = (double) AEJT.WTXT.ROXT / (YDL * Math.Cos(BNJT)) + XBP.NU(DVGT);

				return X;
			}
		}

		/// <summary>
		/// Gets the property expressions whose change causes a recalculation.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Base properties come first; the tolerance flag and KPV are added so changing
				// them triggers recalculation.
				foreach (var property in base.invalidReportableProperties)
					yield return property;
				yield return () => QNV;
				yield return () => KPV;
			}
		}

		private double AnalysisRadius => MOJT.DOJT;

		/// <summary>
		/// Angular pitch of the shaver teeth.
		/// </summary>
		private double AngularPitch => 2*Math.PI/SYO;

		/// <summary>
		/// All three analysis roles return a new BBD built from this shaver each time.
		/// </summary>
		public override XBD FPV => MOJT;

		public override XBD UNV => EOJT;

		public override XBD MNV => JOJT;

		/// <summary>
		/// Constructs an XBD with which to start analysis.
		/// </summary>
		public BBD MOJT => new BBD( this);

		public BBD EOJT => new BBD( this);

		public BBD JOJT => new BBD( this);

		public override IUN[] TNV => throw new NotSupportedException();

		public override void GNV()
		{
			throw new NotSupportedException();
		}

		[SFL("Has Tolerances?")]
		public override bool QNV
		{
			get { return false; }
			// Reading always gives false; any assignment throws.
			set { throw new NotSupportedException("Tolerances not supported on shaver."); }
		}

		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);
			// Once UOO is set, the shaver-specific checks below are skipped.
			if (UOO) return;

			// Tooth count is cast to int before the lookup, so any fractional part is dropped.
			if (!XBP.JT.Contains((int)SYO))
				PXL.JT(status, TIU).YBRG = SuggestPrimeNumberOfTeeth;

			{
				var Module = PXL.P(status, this, x => x.UBO);
				// The checks below are ordered, and each returns at the first fault, so later
				// checks never run on geometry that depends on an invalid module or pressure
				// angle.
				if (Module.VT(0, 0))
				{
					Module.QT.YBRG = SuggestModule;
					return;
				}
			}

			{
				var PressureAngle = PXL.P(status, this, x => x.JBO);
				if (PressureAngle.VT(0, 0))
				{
					PressureAngle.QT.YBRG = SuggestPressureAngle;
					return;
				}
			}

			// Tip, form and thickness checks run only when the tooth-count check passes.
			if (!PXL.P(status, this, x => x.SYO).VT(1, 0))
			{
				{
					var Tip = PXL.P(status, this, x => x.HWO);
					if (Tip.NT(x => x.UYO, 0))
					{
						Tip.QT.YBRG = SuggestTipDiameter;
						return;
					}
				}

				{
					var Form = PXL.P(status, this, x => (double) x.IOJT);
					if (Form.NT(x => x.UYO, 0))
					{
						Form.QT.YBRG = SuggestRootFormDiameter;
						return;
					}
				}

				// Pointed-tip and too-few-teeth faults return early; the too-thick check runs only
				// when neither applies.
				if (TipBeyondPointed.DT)
				{
					PXL.ET(status, TipBeyondPointedProblem).YBRG = SuggestTipForMinimumThickness;
					return;
				}

				if (InsufficientTeeth.DT)
				{
					PXL.ET(status, InsufficientTeethProblem);
					return;
				}

				if (TipTooThick.DT)
					PXL.ET(status, TipTooThickProblem);
			}
		}

		/// <summary>
		/// Tip fouls tooth tip.
		/// </summary>
		private EXL<GBD> TipBeyondPointed => JXL.P(this, x => x.AnalysisRadius).GT(VNJT);

		private EXL<GBD> TipTooThick => JXL.P(this, x => x.COJT).GT(x => x.KOJT);

		/// <summary>
		/// Reference value for COJT, from the angle left after subtracting half the angular pitch
		/// from the tooth-centreline angle.
		/// </summary>
		public double KOJT => CGM.GT( this) / Math.Cos( LNJT) * Math.Tan( XBP.LU( GOJT -  AngularPitch/2));

		public double COJT => XOJT- GAJT;

		private EXL<GBD> InsufficientTeeth => JXL.P(this, x => x.XOJT).GT(GAJT);

		/// <summary>
		/// Tip roll-angle tangent scaled into a normal length along the line of action.
		/// </summary>
		public double XOJT => TOJT*CGM.GT( this)/Math.Cos( LNJT);

		protected override bool FNV(FZD gear, bool check, string name, HAL status)
		{
			bool result = base.FNV(gear, check, name, status);
			// Internal gears are reported as a problem, but the base result is returned unchanged.
			if (gear.QBO == InternalExternalType.Internal)
				PXL.QT(status, InternalGearProblem);
			return result;
		}

		#endregion

		#region Suggestions

		private IEnumerable<SPV> SuggestPrimeNumberOfTeeth()
		{
			return new AOV[]
			{
				PropertyFixes.Create<GBD, double, double>(this, x => x.SYO, VUV.JT(XBP.JT, primeNumber => primeNumber - SYO))
			};
		}

		private IEnumerable<SPV> SuggestModule()
		{
			return new AOV[] { PropertyFixes.Create<GBD, double, double>(this, x => x.UBO, IYD.BFU.OrderBy(module => Math.Abs(module - UBO)).First()) };
		}

		private IEnumerable<SPV> SuggestPressureAngle()
		{
			return new AOV[] { PropertyFixes.Create<GBD, double, double>(this, x => x.JBO, UnitConversions.ToRadians(20)) };
		}

		private IEnumerable<SPV> SuggestTipDiameter()
		{
			return new AOV[] { PropertyFixes.Create<GBD, double, double>(this, x => x.HWO, UYO * 1.1) };
		}

		private IEnumerable<SPV> SuggestRootFormDiameter()
		{
			return new AOV[] { PropertyFixes.Create<GBD, Overridable<double>, Overridable<double>>(this, x => x.IOJT, new Overridable<double>()) };
		}

		private IEnumerable<SPV> SuggestTipForMinimumThickness()
		{
			var suggestions = new List<AOV>();
			// Suggestions are offered only when the thickness is not measured as mean metal;
			// otherwise the list is empty.
			if (!AEJT.WTXT.PKL(ToleranceMeasurement.MeanMetal))
			{
				// Tip diameter at which the tooth becomes pointed, derived from the centreline
				// angle and the base diameter.
				double tipDiameter = XBP.YT(XBP.LU(GOJT) * UYO, UYO);
				suggestions.Add(PropertyFixes.Create<GBD, double, double>(this, x => x.HWO, tipDiameter));
				// Minimum tip thickness in the model's length units, used to back-solve a normal
				// thickness for the current tip.
				double minimumTipThickness = 0.0008;
				double normalThickness = CGM.EG(this, HWO, minimumTipThickness);
				suggestions.Add(PropertyFixes.Create<GBD, Overridable<double>, Overridable<double>>(this, x => x.AEJT.WTXT.ROXT, new Overridable<double>(normalThickness)));
			}
			return suggestions;
		}

		#endregion

		#region Numeric Solver

		/// <summary>
		/// The angle at which a designed shaver crosses the gear: the 10 deg by which a new plunge
		/// shaver's helix differs from the gear's (RVD.GEJT).
		/// </summary>
		private static readonly double CrossedAxesAngle = UnitConversions.ToRadians(10);

        private double SolverObjective(double tipDiameter, double thicknessFactor, double targetValue, double tipAllowance, double formFactor, ZZU gear, SBD settings)
		{
			HWO = tipDiameter;
			// Tooth count is the whole number of transverse pitches that fit on the tip diameter
			// less two modules; the cast truncates, so small tip changes move the count in steps.
			SYO = (int)((HWO - 2d * UBO) / PSGT);
			// The allowance is measured in modules from the tip: half the tip diameter in modules,
			// less half the tooth count over cos of the helix, less (1 - thicknessFactor). It
			// feeds the nominal half-pitch thickness through 2·x·m·tan(pressure angle), the usual
			// profile-shift thickness term.
			double thicknessAllowance = HWO / (2d * UBO) - SYO / (2 * Math.Cos(BNJT)) - (1 - thicknessFactor);
			AEJT.WTXT.ROXT = new Overridable<double>(((0.5 * Math.PI * UBO + 2d * thicknessAllowance * UBO * Math.Tan(JBO))));
			
			// Geometry faults are checked before any mesh is built; if any are violated, a scaled
			// penalty is returned so the solver is pushed away without meshing invalid geometry.
			double penalty = TipTooThick.UT + InsufficientTeeth.UT + TipBeyondPointed.UT;
			if (penalty > 0)
				return 100d * penalty;
			var analysis = new BBD( this);
			ZZD mesh = new ZZD(analysis, gear, settings);

			// Penalised only when the shaver radius plus allowance exceeds the mesh limit;
			// Math.Max gives zero when the limit holds.
			double tipPenalty = 10d * Math.Max(0, tipAllowance + VNJT - mesh.FD);
			// Penalised only when the required form diameter exceeds what the mesh reaches; zero
			// otherwise.
			double formPenalty = 10d * Math.Max(0, YZU.RT(gear, formFactor) - mesh.RG);
			double targetError = Math.Abs(mesh.ED - targetValue);

			double objective = targetError
				+ tipPenalty
				+ formPenalty
				;
			return objective;
		}

		/// <summary>
		/// Designs the shaver for the gear P: the gear's module and pressure angle, the helix and hand
		/// that cross the axes at CrossedAxesAngle (the helix angles' difference when the hands are
		/// opposite, their sum when alike: |beta - 10 deg|, opposite hand above 10 deg), and the tip
		/// diameter (with it the tooth count and thickness, see SolverObjective) and the thickness
		/// factor searched so the shaved form radius is the gear's form radius and the tip clears the
		/// gear root by TT.XDQT mn, with a prime number of teeth: tips from half to one and a half the
		/// nominal tip, addenda (1 - thicknessFactor) mn from the gear's dedendum to its form circle
		/// from its rack datum (shifted by (sn - p/2) / (2 tan an)) to one module deeper.
		/// </summary>
		public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
		{
			UBO = P.UBO;
			JBO = P.JBO;
			MBO = Math.Abs(P.MBO - CrossedAxesAngle);
			VKJT = (P.MBO > CrossedAxesAngle) == P.EBO ? Hand.Right : Hand.Left;
			var gear = new ZZU(P, P.XNV);
			double formRadius = P.QWO / 2;
			double datumShift = (P.XNV - 0.5 * Math.PI * P.UBO) / (2 * Math.Tan(P.JBO));
			double thicknessFactor = 1 - ((CGM.RT(P) - P.QWO) / 2 + datumShift) / P.UBO;
			double tipAllowance = P.TWO / 2 + TT.XDQT * P.UBO;
			double nominal = HWO, bestTip = nominal, bestFactor = thicknessFactor, best = double.PositiveInfinity;
			for (int i = 0; i <= 40; i++)
			{
				for (int j = 0; j <= 20; j++)
				{
					double tip = nominal * (0.5 + i / 40.0), factor = thicknessFactor - j / 20.0;
					double value = SolverObjective(tip, factor, formRadius, tipAllowance, formRadius, gear, DT);
					// Only a prime number of teeth, as the shaver's status asks.
					if (value < best && XBP.JT.Contains((int)SYO))
					{
						best = value;
						bestTip = tip;
						bestFactor = factor;
					}
				}
			}
			SolverObjective(bestTip, bestFactor, formRadius, tipAllowance, formRadius, gear, DT);
		}

		#endregion

		#region Singleton Settable Fields

		[BJV("CurrentNominalTipDiameter")]
		double nominalTipDiameter;

		protected override double EPV => HWO;

		[SFL("Tip Diameter", "d<sub>a</sub>", MeasurementType.StandardLength)]
		public double HWO
		{
			get { return nominalTipDiameter; }
			set
			{
				// OnChanged fires only on an actual change, so setting an equal value raises no
				// notification.
				if (nominalTipDiameter != value)
				{
					nominalTipDiameter = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Always NaN.
		/// </summary>
		public double TWO => Double.NaN;

		private Overridable<double> rootFormDiameter = new Overridable<double>();

		/// <summary>
		/// Stored root form diameter.
		/// </summary>
		[BJV("RootFormDiameter")]
		private Overridable<double> StoredRootFormDiameter
		{
			get
			{
				var BaseDiameter = JPV();
				rootFormDiameter.SetCalculatedValue(BaseDiameter);
				// An override below the base diameter is reported as not overridden, so the
				// calculated base diameter is used while the override value is kept.
				if (rootFormDiameter.Overridden && rootFormDiameter.Value < BaseDiameter)
				{
					return new Overridable<double>(rootFormDiameter.CalculatedValue, rootFormDiameter.OverrideValue, false);
				}
				return rootFormDiameter;
			}
			set
			{
				rootFormDiameter = value;
			}
		}

		[SFL("Root Form Diameter", "d<sub>Ff</sub>", MeasurementType.StandardLength, Shorthand = "Form Diameter")]
		public Overridable<double> IOJT
		{
			get { return StoredRootFormDiameter; }
			set
			{
				double B = JPV();
				// Only overridden values are checked against the base diameter; a calculated value
				// is accepted as is.
				if (value.Overridden && value.OverrideValue < B)
					throw new ArgumentException
						("Root Form Diameter (" + SCV.SD.TEQG( (double) value, true) + ") should be greater than or equal to Base Diameter (" + SCV.SD.TEQG( (double) B, true) + ")");
				StoredRootFormDiameter = value;
				OnChanged();
			}
		}

		protected sealed override double JPV()
		{
			return UYO;
		}

		/// <summary>
		/// Minimum diameter of tooth profile in root of shaving cutter.
		/// </summary>
		public override double QWO => IOJT.Value;

		double KGM.LOV => ((JYM)this).LOV;

		[BJV("FaceWidth")]
		private double faceWidth = 0.04d;

		/// <summary>
		/// Width of shaving cutter
		/// </summary>
		[SFL("Face Width", "b", MeasurementType.StandardLength)]
		public virtual double JRV
		{
			get { return faceWidth; }
			set
			{
				faceWidth = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Current normal tooth thickness of the shaving cutter.
		/// </summary>
		public double XNV => (double) AEJT.WTXT.ROXT;

		/// <summary>
		/// Normal tooth thickness of the shaving cutter at the tip.
		/// </summary>
		[SFL("Normal Tip Thickness", MeasurementType.StandardLength)]
		public double NOJT => CGM.QG(this, HWO,(double) AEJT.WTXT.KOXT);

		#endregion

		private static readonly TranslatableString0Parameters TipBeyondPointedProblem = (TranslatableString0Parameters)"Shaver tip beyond pointed. Minimum shaver normal thickness for nominal tip diameter not met.";
		private static readonly TranslatableString0Parameters InsufficientTeethProblem = (TranslatableString0Parameters)"Insufficient teeth on cutter. Invalid cutter geometry.";
		private static readonly TranslatableString0Parameters TipTooThickProblem = (TranslatableString0Parameters)"Shaver tip too thick or too many teeth. Invalid cutter geometry.";
		private static readonly TranslatableString0Parameters InternalGearProblem = (TranslatableString0Parameters)"Shaving cannot be used to manufacture Internal Gears in MASTA.";
		public static readonly TranslatableString0Parameters TIU = (TranslatableString0Parameters)"The number of teeth on the shaver should be a prime number.";

		private static readonly TranslatableString0Parameters ShaverName = (TranslatableString0Parameters)"Shaver";
	}
}
