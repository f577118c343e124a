/*
 * Holds a conical gear material whose fatigue stress numbers either come from hardness (ICV) and
 * steel class (GCMT) or are entered by the user, with DCMT choosing between them. The class fixes
 * both the allowed hardness range (TCV) and the linear formulas QCMT and RCMT. KPGT and CPGT
 * return either the formula value or the stored user value, and BBO, NBO and the two curves read
 * through them. The lists at the end of the class depend on DCMT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
	/// <summary>
	/// Gear material for Klingelnberg Cyclo-Palloid conical gears.
	/// </summary>
	[Description("Klingelnberg Cyclo-Palloid Conical Gear Material")]
	public sealed class BSG : TTD
	{
		/// <summary>
		/// Read by KPGT, CPGT and readOnlyProperties to choose between the hardness formulas and
		/// the stored user values.
		/// </summary>
		[BJV("UseUserSpecifiedStressNumbers")]
		private bool useUserSpecifiedStressNumbers;

		/// <summary>
		/// Zero means nothing has been entered yet: KPGT fills this from QCMT on its first read
		/// while DCMT is set, and CPGT does the same for the bending value below from RCMT.
		/// </summary>
		[BJV("UserSpecifiedAllowableContactStressNumber")]
		private double userSpecifiedAllowableContactStressNumber;

		[BJV("UserSpecifiedAllowableBendingStressNumber")]
		private double userSpecifiedAllowableBendingStressNumber;

		/// <summary>
		/// The static numbers are plain stored values and never follow hardness; UCMT and MCMT
		/// expose them, and they reach the base class as KFV and CFV.
		/// </summary>
		[BJV("staticContactStressNumber")]
		private double staticContactStressNumber = 3.44e9;

		[BJV("staticBendingStressNumber")]
		private double staticBendingStressNumber = 7.42e8;

		/// <summary>
		/// TCV, QCMT and RCMT all switch on this class and throw for any value other than the three
		/// handled classes.
		/// </summary>
		[BJV("SteelType")]
		private KlingelnbergConicalGearMaterialClasses steelType = KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel;

		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		public BSG()
		{
			// A new material is as hard as the least its class allows (KN 3030 4.4.11.2): 720 HV for
			// case hardened steel, whose stress numbers the class's lines give from it.
			ICV = TCV.Min;
		}

		public BSG(BSG P) : base(P)
		{
		}

		/// <summary>
		/// Changing the class leaves ICV unchanged, so ICV may then lie outside the new TCV range.
		/// </summary>
		public KlingelnbergConicalGearMaterialClasses GCMT
		{
			get => steelType;
			set => steelType = value;
		}

		/// <summary>
		/// From the first paragraph of section 4.4.11.2
		/// Cannot be overridden.
		/// </summary>
		public override MathUtility.DoubleRange TCV => GCMT switch
		{
			KlingelnbergConicalGearMaterialClasses.TemperedSteel => new MathUtility.DoubleRange(266.6666666666667, 383.3333333333333),
			KlingelnbergConicalGearMaterialClasses.NitridedSteel => new MathUtility.DoubleRange(647.5, 770.0),
			KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel => new MathUtility.DoubleRange(720.0, 740.0),
			_ => throw JMV.EG(GCMT)
		};

		/// <summary>
		/// Switching this flag changes where KPGT and CPGT get their values and whether
		/// readOnlyProperties lists them.
		/// </summary>
		[SFL("Specify Allowable Stress Numbers?")]
		[Description("If this option is not selected, allowable stress numbers for fatigue are calculated from the specified material class and hardness according to KN 3030")]
		public bool DCMT
		{
			get => useUserSpecifiedStressNumbers;
			set
			{
				useUserSpecifiedStressNumbers = value;
				OnChanged();
			}
		}

		[SFL("Stress Number (Static Contact)", MeasurementType.Stress)]
		[Description("Used to calculate the static safety factor for contact")]
		public double UCMT
		{
			get => staticContactStressNumber;
			set
			{
				staticContactStressNumber = value;
				OnChanged();
			}
		}

		[SFL("Stress Number (Static Bending)", MeasurementType.Stress)]
		[Description("Used to calculate the static safety factor for bending")]
		public double MCMT
		{
			get => staticBendingStressNumber;
			set
			{
				staticBendingStressNumber = value;
				OnChanged();
			}
		}

		[SFL("Stress Number (Contact)", MeasurementType.Stress)]
		[Description("Used to calculate the fatigue safety factor for contact")]
		public double KPGT
		{
			// With DCMT off, the value is recomputed from ICV on every read. With DCMT on, a
			// stored zero is first replaced by the current QCMT, so the first read after switching
			// on copies the formula value, e.g. 1.47e9 for case hardened steel at 720.
			get
			{
				if (!DCMT)
					return QCMT;
				// Short circuit for reporting before calculations
				if (ECMT == 0)
					ECMT = QCMT;
				return ECMT;
			}
			set
			{
				// The user value is stored even while DCMT is off; it only takes effect once DCMT
				// is set.
				ECMT = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gives raw access without OnChanged and without the zero seeding that KPGT applies.
		/// </summary>
		public double ECMT
		{
			get => userSpecifiedAllowableContactStressNumber;
			set => userSpecifiedAllowableContactStressNumber = value;
		}

		[SFL("Stress Number (Bending)", MeasurementType.Stress)]
		[Description("Used to calculate the fatigue safety factor for bending")]
		public double CPGT
		{
			get
			{
				if (!DCMT)
					return RCMT;
				// Short circuit for reporting before calculations
				if (JCMT == 0)
					JCMT = RCMT;
				return JCMT;
			}
			set
			{
				JCMT = value;
				OnChanged();
			}
		}

		public double JCMT
		{
			get => userSpecifiedAllowableBendingStressNumber;
			set => userSpecifiedAllowableBendingStressNumber = value;
		}

		/// <summary>
		/// Each class uses a straight line in hardness. Case hardened steel at 720 gives 720 × 2e6
		/// + 3e7 = 1.47e9, and tempered steel at 266.67 gives 8e8 − 3e8 = 5e8.
		/// </summary>
		public double QCMT => GCMT switch
		{
			KlingelnbergConicalGearMaterialClasses.TemperedSteel => base.ICV * 3.0e6 - 3.0e8,
			KlingelnbergConicalGearMaterialClasses.NitridedSteel => base.ICV / 1.75e-6 + 8.3e8,
			KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel => base.ICV * 2.0e6 + 3.0e7,

			_ => throw JMV.EG(GCMT)
		};

		/// <summary>
		/// Case hardened steel uses two lines that meet at 730, where both give 4.6e8. At 720 the
		/// value is 2.16e9 − 1.73e9 = 4.3e8, and at 740 it is 2.96e9 − 2.46e9 = 5.0e8.
		/// </summary>
		public double RCMT => GCMT switch
		{
			KlingelnbergConicalGearMaterialClasses.TemperedSteel => base.ICV * 2.0e6 - 3.15e8,
			KlingelnbergConicalGearMaterialClasses.NitridedSteel => base.ICV * 1.0e6 / 7.0 + 3.2e8,
			KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel => base.ICV < 730 ? base.ICV * 3.0e6 - 1.73e9 : base.ICV * 4.0e6 - 2.46e9,

			_ => throw JMV.EG(GCMT)
		};

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override double BBO
		{
			// Goes through CPGT, so the DCMT choice also applies to the base class's bending
			// value; NBO does the same through KPGT.
			get => CPGT;
			set => CPGT = value;
		}

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override double NBO
		{
			get => KPGT;
			set => KPGT = value;
		}

		public override double KFV => UCMT;

		public override double CFV => MCMT;

		/// <summary>
		/// Only Pitting and Scuffing are mapped here; every other mode reaches JMV.EG and throws.
		/// </summary>
		public override double FFV(FailureModes P) => P switch
		{
			FailureModes.Pitting => KFV,
			FailureModes.Scuffing => CFV,

			_ => throw JMV.EG(P)
		};

		/// <summary>
		/// Pairs eight modes with four values: the two static numbers, BBO and NBO. Any other mode
		/// throws.
		/// </summary>
		public double KCMT(FailureModes P)
		{
			switch (P)
			{
				case FailureModes.Scuffing:
				case FailureModes.StaticBending:
					return CFV;
				case FailureModes.Pitting:
				case FailureModes.StaticContact:
					return KFV;
				case FailureModes.BendingOneWay:
				case FailureModes.Bending:
					return BBO;
				case FailureModes.BendingAlternating:
				case FailureModes.Contact:
					return NBO;
				default:
					throw JMV.EG(P);
			}
		}

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override bool YCV => false;

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override bool BCV => false;

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override XIP DCV
		{
			get
			{
				// Both points carry the same BBO value, so there is no slope between 1000 and
				// 1e11. A new curve is built on every read, so it follows the current CPGT.
				var answer = new XIP(new[]
				{
					new UZP(1000, BBO),
					new UZP(1e11, BBO)
				});
				return answer;
			}
		}

		/// <summary>
		/// This must be overridden.
		/// </summary>
		public override XIP GCV
		{
			get
			{
				var answer = new XIP(new[]
				{
					new UZP(1000, NBO),
					new UZP(1e11, NBO)
				});
				return answer;
			}
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties)
				{
					yield return property;
				}

				yield return () => NCV;
				yield return () => OCV;
				yield return () => UCV;
				yield return () => MCV;
				yield return () => FXMT;
				yield return () => CXMT;
				yield return () => UXMT;
				yield return () => DXMT;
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

				// This list is built lazily each time it is enumerated, so KPGT and CPGT count as
				// read-only only while they come from the hardness formulas.
				if (!DCMT)
				{
					yield return () => KPGT;
					yield return () => CPGT;
				}
			}
		}
	}
}
