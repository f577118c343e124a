
/*
 * Computes bevel-gear bending quantities for method B2 in three cases: the CKDT/KKDT flag pair, a
 * modified contact ratio (SHDT) above 2, and otherwise. IEDT picks a load-point location for the
 * case in force, and PEDT and NEDT are built from that location. OEDT is the ratio of PEDT to
 * NEDT, and LoadSharingRatio feeds it, or the constant VEDT, into CEV. invalidReportableProperties
 * lists the alternatives that the same case tests did not select.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
	[Description("Iso10300 Mesh Single Flank Rating Bevel Method B2")]
	public sealed class XPG : NPG
	{
		public XPG(VPG<DPG> P) : base(P) { }
		#region params
		private double PressureAngle
		{
			get
			{
				return DRDT.OHDT;
			}
		}
		private double ModifiedContactRatio
		{
			get
			{
				return SHDT;
			}
		}
		private double Module
		{
			get
			{
				return DRDT.UBO;
			}
		}
		#endregion params
		#region values
		[SFL("Location Of Point Of Load Application For Maximum Bending Stress On Path Of Action For Non Statically Loaded With Modified Contact Ratio Less Or Equal Than 2", "y<sub>J</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "52")]
		public double FEDT
		{
			get
			{
				// With module 5, pressure angle 20° (0.349 rad, cos 0.9397) and QHDT 1, the first
				// term is π·5·0.9397 ≈ 14.76. With FKDT 20 the result is 14.76 − 10 = 4.76. The
				// angle must be in radians because it goes straight to Math.Cos.
				return Math.PI * Module * Math.Cos(PressureAngle) / QHDT - FKDT/2;
			}
		}
		[SFL("Location Of Point Of Load Application For Maximum Bending Stress On Path Of Action For Non Statically Loaded With Modified Contact Ratio Larger Than 2", "y<sub>J</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "53")]
		public double XEDT
		{
			get
			{
				return 0;
			}
		}
		[SFL("Location Of Point Of Load Application For Maximum Bending Stress On Path Of Action For Statically Loaded Straight Bevel And Zerol Bevel Gear", "y<sub>J</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "54")]
		public double AEDT
		{
			get
			{
				return 0.5 * FKDT;
			}
		}
		[SFL("Location Of Point Of Load Application For Maximum Bending Stress On Path Of Action", "y<sub>J</sub>", MeasurementType.LinearDisplacement)]
		public double IEDT
		{
			get
			{
				// The flag pair is tested first, so it wins whatever the modified contact ratio
				// is. A ratio of exactly 2 falls through to FEDT.
				if (CKDT && KKDT)
				{
					return AEDT;
				}
				else if (ModifiedContactRatio > 2)
				{
					return XEDT;
				}
				else
				{
					return FEDT;
				}
			}
		}
		[SFL("Relative Length Of Action To Point Of Load Application (Method B2)", "g<sub>J</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "59")]
		public double PEDT
		{
			get
			{
				// If the subtracted term exceeds the first, Math.Sqrt returns NaN, and OEDT and
				// NEDT inherit it.
				return Math.Sqrt(FKDT.RT() - 4 * IEDT.RT());
			}
		}
		[SFL("g'<sub>J</sub>", "g'<sub>J</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "68")]
		public double NEDT
		{
			get
			{
				double relativeLength = PEDT;
				double loadPoint = IEDT;
				// This repeats the first term of FEDT, so the two expressions must be changed
				// together.
				double pitch = Math.PI * Module * Math.Cos(PressureAngle) / QHDT;
				double quadratic = -4 * pitch.RT();
				// When IEDT resolves to XEDT, this coefficient is zero, so both loops below use
				// the same coefficients and add identical terms.
				double linear = -8 * loadPoint * pitch;
				double constant = relativeLength.RT();
				// Each count is the floor of the largest value XBP.GM returns for its coefficient
				// set. The lower count uses the negated linear coefficient. A count below 1 skips
				// its loop entirely.
				int upperCount = (int)Math.Floor(XBP.GM(quadratic, linear, constant).Max());
				int lowerCount = (int)Math.Floor(XBP.GM(quadratic, -linear, constant).Max());
				// The sum is seeded with KWP.KT of the central relative length before the terms on
				// either side are added.
				double sum = KWP.KT(relativeLength);
				for (int index = 1; index <= upperCount; index++)
				{
					// Terms that are zero or negative are skipped, so Math.Pow never sees a
					// negative argument in this sum. Each term is a squared length, raised to 1.5
					// to match the cube of the central length.
					double term = quadratic * KWP.RT(index) + linear * index + constant;
					if (term > 0)
					{
						sum += Math.Pow(term, 1.5);
					}
				}
				for (int index = 1; index <= lowerCount; index++)
				{
					double term = quadratic * KWP.RT(index) - linear * index + constant;
					if (term > 0)
					{
						sum += Math.Pow(term, 1.5);
					}
				}
				// The cube root brings the cube sum back to a length, as for pitting (ISO 10300-2 eq 37).
				return Math.Pow(sum, 1D / 3);
			}
		}
		[SFL("Load Sharing Ratio For Bending Method B2 For None Statically Loaded Bevel Gear", "ε<sub>N</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "69")]
		public double OEDT
		{
			get
			{
				// OEDT is reached only outside the flag-pair case, so it depends on the FEDT or
				// XEDT load point.
				return KWP.KT(PEDT / NEDT);
			}
		}
		[SFL("Load Sharing Ratio For Bending Method B2 Statically Loaded Straight And Zerol Bevel Gears", "ε<sub>N</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "70")]
		public double VEDT
		{
			get
			{
				return 1;
			}
		}
		private double LoadSharingRatio
		{
			get
			{
				// This repeats IEDT's first test, so the load sharing ratio and the load point
				// always belong to the same case.
				return (CKDT && KKDT ? VEDT : OEDT);
			}
		}
		protected override double CEV
		{
			get
			{
				return LoadSharingRatio;
			}
		}
		#endregion values
		#region property reporter
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Base entries come first. The branches below mirror IEDT and LoadSharingRatio:
				// the static case lists FEDT, XEDT and OEDT, and otherwise the unused statics plus
				// whichever of FEDT or XEDT was not chosen. A change to those tests must be
				// repeated here.
				foreach (Expression<GXL> expression in base.invalidReportableProperties)
				{
					yield return expression;
				}
				if (CKDT && KKDT)
				{
					yield return () => FEDT;
					yield return () => XEDT;
					yield return () => OEDT;
				}
				else
				{
					yield return () => AEDT;
					yield return () => VEDT;
					if (ModifiedContactRatio > 2)
					{
						yield return () => FEDT;
					}
					else
					{
						yield return () => XEDT;
					}
				}
			}
		}
		#endregion property reporter
	}
}
