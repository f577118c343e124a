/*
 * Holds bevel and hypoid gear rating settings in one shared object. Each setter stores its backing
 * field and then calls ZFY with DefaultUpdateRequirement. Two overridden property lists decide
 * which options to mark. The ISO 10300 method options become read-only when the ISO10300 option is
 * unavailable. The ISO options of each gear type are reported as invalid unless that type's rating
 * method is ISO.
 */
namespace CALLEMEX
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq.Expressions;
	using CALLEMEX.Gears;
	using CALLEMEX.Gears.Materials;
	using CALLEMEX.Gears.Rating.Hypoid;
	using CALLEMEX.Gears.Rating.Iso10300;
	using CALLEMEX.MastaAPIUtility;
	using CALLEMEX.Utility;

	[Description("Bevel/Hypoid Gear Rating Settings")]
	public sealed class BQG : YJV
	{
		/// <summary>
		/// Fetches the BQG instance through HQV.AHQG.GT instead of constructing one here.
		/// </summary>
		public static BQG LYY => HQV.AHQG.GT<BQG>();

		[SFL("Bevel Gear Rating Method", new UVL[] { })]
		public RatingMethods LZTT
		{
			get => WEG;
			set
			{
				WEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Hypoid Gear Rating Method", new UVL[] { })]
		public HypoidRatingMethod WZTT
		{
			get => YEG;
			set
			{
				YEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Include Mesh Node Misalignments In Default Report?", new UVL[] { })]
		public bool YZTT
		{
			get => BEG;
			set
			{
				BEG = value;
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("ISO Rating Method for Bevel Gears", new UVL[] { })]
		[Description("Currently only Method B1 is supported. See ISO 10300-1:2014 Figure 1.")]
		public ISO10300RatingMethod BZTT
		{
			get
			{
				// When WOL.CT reports ISO10300 as unavailable, the stored ZEG is ignored and B1 is
				// returned, so a saved non-B1 value has no effect.
				if (!WOL.CT(UVL.ISO10300))
				{
					return ISO10300RatingMethod.B1;
				}

				return ZEG;
			}
			set
			{
				// Assigning the current value returns early, so ZFY is not called.
				if (ZEG != value)
				{
					ZEG = value;
					ZFY(DefaultUpdateRequirement);
				}
			}
		}

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				foreach (var property in base.readOnlyProperties)
				{
					yield return property;
				}

				// Both ISO method properties become read-only together when ISO10300 is
				// unavailable, matching their getters, which then report B1.
				if (!WOL.CT(UVL.ISO10300))
				{
					yield return () => BZTT;
					yield return () => ZZTT;
				}
			}
		}

		[SFL("ISO Rating Method for Hypoid Gears", new UVL[] { })]
		[Description("Currently only Method B1 is supported. See ISO 10300-1:2014 Figure 1.")]
		public ISO10300RatingMethod ZZTT
		{
			get
			{
				if (!WOL.CT(UVL.ISO10300))
				{
					return ISO10300RatingMethod.B1;
				}

				return SEG;
			}
			set
			{
				if (SEG != value)
				{
					SEG = value;
				}
				// Unlike the BZTT setter, ZFY runs even when the value is unchanged; the SZTT,
				// HSTT, TSTT and GSTT setters behave the same way.
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Bevel General Load Factors K Method", new UVL[] { })]
		[Description("Select Method B or C. See ISO 10300-1:2014.")]
		public GeneralLoadFactorCalculationMethod SZTT
		{
			get => HJG;
			set
			{
				if (HJG != value)
				{
					HJG = value;
				}
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Hypoid General Load Factors K Method", new UVL[] { })]
		[Description("Select Method B or C. See ISO 10300-1:2014.")]
		public GeneralLoadFactorCalculationMethod HSTT
		{
			get => TJG;
			set
			{
				if (TJG != value)
				{
					TJG = value;
				}
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Bevel Pitting Factor Calculation Method", new UVL[] { })]
		[Description("Select Method B or C. See ISO 10300-2:2014.")]
		public PittingFactorCalculationMethod TSTT
		{
			get => GJG;
			set
			{
				if (GJG != value)
				{
					GJG = value;
				}
				ZFY(DefaultUpdateRequirement);
			}
		}

		[SFL("Hypoid Pitting Factor Calculation Method", new UVL[] { })]
		[Description("Select Method B or C. See ISO 10300-2:2014.")]
		public PittingFactorCalculationMethod GSTT
		{
			get => DJG;
			set
			{
				if (DJG != value)
				{
					DJG = value;
				}
				ZFY(DefaultUpdateRequirement);
			}
		}

		protected override string fileName => "BevelHypoidGearRatingSettings";

		public override UpdateRequirements DefaultUpdateRequirement => (UpdateRequirements)1;


		/// <summary>
		/// The initialisers give the defaults: Gleason for the bevel rating method and false for
		/// the report flag; the other fields take their type defaults.
		/// </summary>
		[BJV("BevelRatingMethod")]
		private RatingMethods WEG = RatingMethods.Gleason;

		[BJV("HypoidRatingMethod")]
		private HypoidRatingMethod YEG;

		[BJV("IncludeMeshNodeMisalignmentsInDefaultReport")]
		private bool BEG = false;

		[BJV("IsoBevelGearRatingMethod")]
		private ISO10300RatingMethod ZEG;

		[BJV("IsoHypoidGearRatingMethod")]
		private ISO10300RatingMethod SEG;

		[BJV("BevelGeneralLoadFactorCalculationMethod")]
		private GeneralLoadFactorCalculationMethod HJG;

		[BJV("HypoidGeneralLoadFactorCalculationMethod")]
		private GeneralLoadFactorCalculationMethod TJG;

		[BJV("BevelPittingFactorCalculationMethod")]
		private PittingFactorCalculationMethod GJG;

		[BJV("HypoidPittingFactorCalculationMethod")]
		private PittingFactorCalculationMethod DJG;

		public BQG()
		{
		}

		/// <summary>
		/// Passes the source to the YJV copy constructor; no fields are copied here directly.
		/// </summary>
		public BQG(BQG P) : base(P)
		{
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties)
				{
					yield return property;
				}

				// Reads WEG directly: the bevel ISO method, load-factor and pitting-factor options
				// are listed as invalid unless the bevel method is ISO. With the default Gleason,
				// BZTT, SZTT and TSTT are all listed.
				if (WEG != RatingMethods.ISO)
				{
					yield return () => BZTT;
					yield return () => SZTT;
					yield return () => TSTT;
				}

				// The hypoid group follows YEG in the same way, independently of the bevel group.
				if (YEG != HypoidRatingMethod.ISO)
				{
					yield return () => ZZTT;
					yield return () => HSTT;
					yield return () => GSTT;
				}
			}
		}
	}
}
