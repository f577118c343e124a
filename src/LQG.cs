/*
 * Holds bevel and hypoid gear design limits in one shared object, covering teeth counts, ratio,
 * pressure angle and normal module bounds. Pressure angles are kept in radians. Load clips the
 * stored angle and module bounds into fixed allowed ranges. The setters for those bounds throw
 * ArgumentException for values beyond them. Most setters call ZFY with DefaultUpdateRequirement
 * after storing.
 */
namespace CALLEMEX
{
	using System;
	using System.ComponentModel;
	using CALLEMEX.Gears;
	using CALLEMEX.MathUtility;
	using CALLEMEX.MastaAPIUtility;
	using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
	using CALLEMEX.Utility;
	using CALLEMEX.Utility.UnitsAndMeasurements;

	[Description("Bevel/Hypoid Gear Design Settings")]
	public sealed class LQG : YJV
	{
		/// <summary>
		/// The allowed pressure-angle range, exposed as DZTT, runs from 10° (about 0.1745 rad) to
		/// 27.5° (about 0.4800 rad).
		/// </summary>
		private static readonly double QEG = UnitConversions.ToRadians(10);
		private static readonly double REG = UnitConversions.ToRadians(27.5);

		/// <summary>
		/// The allowed normal-module range, exposed as UZTT; its ends are also the defaults of AEG
		/// and IEG.
		/// </summary>
		private const double EEG = 0.000212;
		private const double JEG = 0.1;

		
		public static LQG LYY => HQV.AHQG.GT<LQG>();

		public DoubleRange DZTT => new DoubleRange(QEG, REG);
		public DoubleRange UZTT => new DoubleRange(EEG, JEG);

		public LQG()
		{
		}

		public LQG(LQG P) : base(P)
		{
		}

		public override void Load()
		{
			base.Load();

			// Clipping runs after base.Load and pulls out-of-range values back to the nearest
			// bound; for example, a loaded angle of 30° becomes 27.5°.
			FEG = DZTT.Clip(FEG);
			XEG = DZTT.Clip(XEG);

			AEG = UZTT.Clip(AEG);
			IEG = UZTT.Clip(IEG);
		}

		[SFL("Minimum Ratio", (MeasurementType)56, new UVL[] { })]
		public double MZTT
		{
			get => KEG;
			set
			{
				KEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		public int EZTT
		{
			get => CEG;
			set
			{
				CEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}
		public double JZTT
		{
			get => FEG;
			set
			{
				// Only the lower bound is checked here; the message formats DZTT.Min through
				// SCV.TT.TEQG.
				if (value < DZTT.Min)
				{
					throw new ArgumentException($"Minimum pressure angle cannot be less than {SCV.TT.TEQG(DZTT.Min, true)}");
				}

				FEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		public double QZTT
		{
			get => XEG;
			set
			{
				if (value > DZTT.Max)
				{
					throw new ArgumentException($"Maximum pressure angle cannot be greater than {SCV.TT.TEQG(DZTT.Max, true)}");
				}

				XEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		/// <summary>
		/// Built from the current minimum and maximum on each read, so it reflects later edits of
		/// JZTT and QZTT.
		/// </summary>
		public DoubleRange QDL => new DoubleRange(JZTT, QZTT);

		public double RZTT => UnitConversions.ToRadians(4.5);

		public double KZTT
		{
			get => AEG;
			set
			{
				if (value < UZTT.Min)
				{
					throw new ArgumentException($"Minimum normal module cannot be less than {SCV.SD.TEQG(UZTT.Min, true)}");
				}

				AEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		public double CZTT
		{
			get => IEG;
			set
			{
				if (value > UZTT.Max)
				{
					throw new ArgumentException($"Maximum normal module cannot be greater than {SCV.SD.TEQG(UZTT.Max, true)}");
				}

				IEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		public DoubleRange FZTT => new DoubleRange(KZTT, CZTT);

		/// <summary>
		/// XZTT and IZTT store their value without calling ZFY.
		/// </summary>
		public double XZTT
		{
			get => PEG;
			set => PEG = value;
		}

		public double AZTT => 0.8;

		public int IZTT
		{
			get => NEG;
			set => NEG = value;
		}

		public int PZTT(double P)
		{
			var value = P;

			// Each band includes its lower end and excludes its upper end: 3.0 and 3.99 both give
			// 13. The value 8.0, values below 2 and NaN all fall through to IZTT.
			if (2.0 <= value && value < 2.5) return 17;
			if (2.5 <= value && value < 3) return 15;
			if (3 <= value && value < 4) return 13;
			if (4 <= value && value < 5) return 8;
			if (5 <= value && value < 6) return 7;
			if (6 <= value && value < 8) return 6;

			return IZTT;
		}

		public int NZTT
		{
			get => OEG;
			set
			{
				// Assigning the current value returns early, so ZFY is not called.
				if (OEG != value)
				{
					OEG = value;
					ZFY(DefaultUpdateRequirement);
				}
			}
		}

		[SFL("Allow Overriding Manufacturing Config/Micro Geometry in a Load Case?", new UVL[] { })]
		[Description("If this option is selected then Bevel/Hypoid Gear Sets have an option to override their machine settings on a per load case basis in System Deflection and Advanced System Deflection")]
		public bool OZTT
		{
			get => LEG;
			set
			{
				LEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		public QualityGradeTypes VZTT
		{
			get => VEG;
			set
			{
				if (VEG != value)
				{
					VEG = value;
					ZFY(DefaultUpdateRequirement);
				}
			}
		}

		protected override string fileName => "BevelHypoidGearDesignSettings";
		protected override string legacyFileName => "BevelGearGeneralSettings";

		[BJV("MinPinionNumberOfTeeth")]
		private int NEG;

		[BJV("MinSumNumberOfTeeth")]
		private int OEG;


		[BJV("QualityGradeTypes")]
		private QualityGradeTypes VEG;


		[BJV("MinRatio")]
		private double KEG = 1;

		[BJV("MinNumberOfTeeth")]
		private int CEG = 6;

		/// <summary>
		/// Defaults to 13°, about 0.2269 rad, which lies inside DZTT.
		/// </summary>
		private double FEG = UnitConversions.ToRadians(13);

		[BJV("MaxPressureAngle")]
		private double XEG = REG;

		private double AEG = EEG;

		private double IEG = JEG;

		[BJV("StressBalance")]
		private double PEG = 0.01;

		[BJV("AllowOverridingMicroGeometryConfigInALoadCase")]
		private bool LEG = true;

		public override UpdateRequirements DefaultUpdateRequirement => (UpdateRequirements)1;
	}
}
