
/*
 * Computes hypoid-gear bending load-point quantities from the gear pair's contact ratio, profile
 * ratio and face ratio, all read from GRDT. Two load sharing factors are derived from the contact
 * ratio. LengthOfAction combines them into a tip-to-load-point length for the pinion or the wheel.
 * DJDT and UJDT subtract these lengths from RKDT. CEV is fixed at 1 for this method.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using System;
using System.ComponentModel;

namespace CALLEMEX
{
	[Description("Iso10300 Mesh Single Flank Rating Hypoid Method B2")]
	public sealed class APG : NPG
	{
		public APG(VPG<DPG> P):base(P) { }
		#region params
		/// <summary>
		/// The `as` cast yields null when GRDT is another type, so LengthOfAction, which reads BZGT
		/// or ZZGT through this property, requires GRDT to be a HypoidVirtualCylindricalGearPair.
		/// </summary>
		private HypoidVirtualCylindricalGearPair Geometry
		{
			get
			{
				return GRDT as HypoidVirtualCylindricalGearPair;
			}
		}
		protected override double CEV
		{
			get
			{
				return 1;
			}
		}
		private double ContactRatio
		{
			get
			{
				return GRDT.IGDT;
			}
		}
		private double ProfileRatio
		{
			get
			{
				return GRDT.HTDT;
			}
		}
		private double FaceRatio
		{
			get
			{
				return GRDT.ZHDT;
			}
		}
		#endregion params
		#region values
		[SFL("Profile Load Sharing Factor", "ε<sub>f</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "132")]
		public double ZEDT
		{
			get
			{
				// For a contact ratio of 1.6 this gives 1 − 0.8 = 0.2. At exactly 2 both branches
				// give 0, so the value is continuous across the switch.
				if (ContactRatio < 2)
				{
					return 1 - 0.5 * ContactRatio;
				}
				else
				{
					return 0;
				}
			}
		}
		[SFL("Lengthwise Load Sharing Factor", "ε<sub>b</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "133")]
		public double SEDT
		{
			get
			{
				// For 1.6 this gives 2·√0.6 ≈ 1.55. At exactly 2 both branches give 2. A contact
				// ratio below 1 makes the root's argument negative, and Math.Sqrt then returns
				// NaN.
				if (ContactRatio < 2)
				{
					return 2 * Math.Sqrt(ContactRatio - 1);
				}
				else
				{
					return ContactRatio;
				}
			}
		}
		[SFL("Length Of Action From Pinion Tip To Point Of Load Application", "g<sub>vα3</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "134")]
		public double HJDT
		{
			get
			{
				return LengthOfAction(true);
			}
		}
		[SFL("Length Of Action From Wheel Tip To Point Of Load Application", "g<sub>vα4</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "135")]
		public double TJDT
		{
			get
			{
				return LengthOfAction(false);
			}
		}
		private double LengthOfAction(bool P)
		{
			// The pinion case uses sign +1 and tip length BZGT, and the wheel case uses −1 and
			// ZZGT, so HJDT and TJDT differ only in the sign of the face-ratio term and in the tip
			// length subtracted.
			double sign = P ? 1 : -1;
			double tipLength = P ? Geometry.BZGT : Geometry.ZZGT;
			double lengthFactor = DRDT.WHDT;
			double profileRatio = ProfileRatio;
			double contactRatio = ContactRatio;
			double lengthwiseFactor = SEDT;
			double profileFactor = ZEDT;
			double faceRatio = FaceRatio;
			double divisor = GRDT.FYGT;
			double length = lengthFactor * profileRatio.RT() / contactRatio.RT() * (0.5 * contactRatio.RT() / profileRatio - sign * faceRatio * lengthwiseFactor * GRDT.OGDT / divisor + profileFactor) - tipLength;
			// The absolute value makes the result a distance even when the tip length exceeds the
			// computed term.
			return Math.Abs(length);
		}
		[SFL("Pinion Length Of Action Point Of Load Application", "g<sub>J1</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "136")]
		public double DJDT
		{
			get
			{
				// DJDT and UJDT subtract their own tip-side length from the same RKDT.
				return RKDT - HJDT;
			}
		}
		[SFL("Wheel Length Of Action Point Of Load Application", "g<sub>J2</sub>", MeasurementType.LinearDisplacement), LHV("ISO 10300-3:2014", "136")]
		public double UJDT
		{
			get
			{
				return RKDT - TJDT;
			}
		}
		#endregion values
	}
}
