/*
 * Computes a mesh friction coefficient from a load and a pitch line velocity, together with its
 * derivatives with respect to each input. XG turns the load into a load intensity, and the CSG set
 * supplies the exponents, the limits and XKMT. When QKMT is on, both inputs are clamped to their
 * limits, and the matching derivatives become zero. DG reports out-of-range inputs as text.
 */
using System;
using System.Linq.Expressions;

using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
	/// <summary>
	/// Khimchenko, Vitaly” June 18, 2007, CALCULATION OF MECHANICAL PERFORMANCE OF HELICAL CYLINDRICAL GEARS WITH PRELOAD, GEAR TECHNOLOGY, pp. 22-38
	/// </summary>
	public sealed class VSG : WPP
	{
		private readonly int firstCount;
		
		private readonly int secondCount;

		private readonly double angle;
		
		private readonly double elasticity;

		private readonly double frictionFactor;
		
		private readonly CSG coefficients;
		
		private readonly double lengthFactor;
		
		private readonly double unitFactor = 1;

		public VSG(int P, int TT, double GT, double DT, double UT, CSG MT, double ET)
		{
			firstCount = P;
			secondCount = TT;
			angle = GT;
			elasticity = UT;
			lengthFactor = DT;
			coefficients = MT;
			frictionFactor = ET;
		}

		/// <summary>
		/// MT here is in metres.
		/// </summary>
		public VSG(int P, int TT, double GT, double DT, double UT, double MT, CSG ET, double JT)
			: this(P, TT, GT, DT, UT, ET, JT)
		{
			// specialPart is MT in inches times 1e6. For example, specialPart 10 gives unitFactor
			// 50 / 40 = 1.25, which scales every value and derivative in TG.
			var specialPart = 1e6 * UnitConversions.MetresToInches(MT);
			unitFactor = 50 / (50 - specialPart);
		}

		public double FG => lengthFactor;

		public double XG(double P) { var result = AG(P, firstCount, secondCount, angle, FG); return result; }

		/// <summary>
		/// The sign of P is dropped. For example, P 100 with counts 20 and 40 gives 100 × 60 / (2 ×
		/// UT × RT(DT) × 40) = 75 / (UT × RT(DT)).
		/// </summary>
		public static double AG(double P, int TT, int GT, double DT, double UT)
		{
			var absOfLoadIntensity = Math.Abs(P);
			var num = (double)TT;
			var num2 = (double)GT;
			var frictionCoefficient = UT;
			var pressureAngle = DT;
			var result = absOfLoadIntensity * (num + num2) / (2 * frictionCoefficient * KWP.RT(pressureAngle) * num2);
			return result;
		}
			
		/// <summary>
		/// TT returns the change of intensity per unit P. It is zero when the value is clamped,
		/// since it then no longer moves with P; otherwise it is sign(P) × XG(1), because XG is
		/// linear in |P|.
		/// </summary>
		private double GetCheckedLoadIntensity(double P, out double TT)
		{
			var checkedLoadIntensity = XG(P);
			if (UseLimits && checkedLoadIntensity < MinimumLoadIntensity)
			{
				checkedLoadIntensity = MinimumLoadIntensity;
				TT = 0;
			}
			else if (UseLimits && checkedLoadIntensity > MaximumLoadIntensity)
			{
				checkedLoadIntensity = MaximumLoadIntensity;
				TT = 0;
			}
			else
				TT = System.Math.Sign(P) * XG(1.0);
			return checkedLoadIntensity;
		}

		private bool UseLimits => coefficients.QKMT;

		private double MinimumLoadIntensity => OverridableBase<double>.TGUG(coefficients.CKMT);

		private double MaximumLoadIntensity => OverridableBase<double>.TGUG(coefficients.FKMT);

		private double MinimumPitchLineVelocity => OverridableBase<double>.TGUG(coefficients.RKMT);
		
		/// <summary>
		/// This reads KKMT, the maximum pitch line velocity (25 m/s unless overridden).
		/// </summary>
		private double MaximumPitchLineVelocity => OverridableBase<double>.TGUG(coefficients.KKMT);

		public double LG => OverridableBase<double>.TGUG(coefficients.MKMT);

		public double WG => OverridableBase<double>.TGUG(coefficients.JKMT);

		public double YG => OverridableBase<double>.TGUG(coefficients.EKMT);

		/// <summary>
		/// Note that this is for interpretation of equation (70) to (74) ASSUMING full mesh load distribution.
		/// To convert to load sharing factor, see section 5.3.2 of ISO/TR 14179-2:2021.
		/// </summary>
		public double TG(double P, double TT, out double GT, out double DT)
		{
			// The result is unitFactor × (E·1e6)^LG × (w·1e-6)^YG / (μk·v^WG), where w and v are
			// the checked intensity and velocity. GT holds the derivative with respect to P, and
			// DT the derivative with respect to velocity.
			var vectorElasticityIntensity = GetCheckedLoadIntensity(P, out var f);
			var miu_k = coefficients.XKMT(vectorElasticityIntensity, out var df);
			// Dividing by 1 + frictionFactor scales μk and its slope by the same amount; for
			// example, 0.25 gives 0.8, and 0 leaves both unchanged.
			var miu_kn = 1 / (1 + frictionFactor);
			miu_k *= miu_kn;
			df *= miu_kn;

			// m/s
			var pitchLineVelocity = GetCheckedPitchLineVelocity(TT, out var miu_dw);

			// GT follows the quotient rule: the first term is the change through the intensity
			// power, and the second subtracts the change through μk's own dependence on intensity.
			var numeratorDerivative = YG * 1e-6 * f * unitFactor * Math.Pow(elasticity * 1e6, LG) * Math.Pow(vectorElasticityIntensity * 1e-6, YG - 1);
			var denominator = miu_k * Math.Pow(pitchLineVelocity, WG);
			var frictionDerivativeTerm = f * df * unitFactor * Math.Pow(elasticity * 1e6, LG) * Math.Pow(vectorElasticityIntensity * 1e-6, YG);

			GT = numeratorDerivative / denominator; // miu_k * miu_kn * r_dw ^ WG = denominator
			GT -= frictionDerivativeTerm / (KWP.RT(miu_k) * Math.Pow(pitchLineVelocity, WG));
			DT = -WG * miu_dw * unitFactor * Math.Pow(elasticity * 1e6, LG) * Math.Pow(vectorElasticityIntensity * 1e-6, YG) / (miu_k * Math.Pow(pitchLineVelocity, WG + 1));

			var miu_beta = unitFactor * Math.Pow(elasticity * 1e6, LG) * Math.Pow(vectorElasticityIntensity * 1e-6, YG) / (miu_k * Math.Pow(pitchLineVelocity, WG));
			var miu_gamma = miu_beta;

			// A result above 1, or one that XBP.SU flags, is capped at 1 with both derivatives
			// zeroed, because the capped value no longer varies with either input.
			if (XBP.SU(miu_gamma) || miu_gamma > 1)
			{
				GT = 0.0;
				DT = 0.0;
				return 1; // Maximum friction here
			}
			return miu_gamma;
		}

		public double TG
		(
			double rv_beta, 
			double rv_alpha, 
			double beta, 
			double alpha, 
			double m_x, 
			double B, 
			double E1, 
			double E2, 
			double my1, 
			double my2, 
			double T1, 
			double w1, 
			double r_in1, 
			double r_in2
		)
		{
			// Only beta, used as the load, and B, used as the velocity, reach the calculation, and
			// the derivatives are discarded.
			var miu_k = TG(beta, B, out var GT, out var DT);
			return miu_k;
		}

		private double GetCheckedPitchLineVelocity(double P, out double TT)
		{
			// Works like GetCheckedLoadIntensity: TT is 0 when the velocity is clamped, and
			// otherwise the sign of P, which is the slope of |P|.
			var pitchLineVelocity = Math.Abs(P);
			if (UseLimits && pitchLineVelocity < MinimumPitchLineVelocity)
			{
				pitchLineVelocity = MinimumPitchLineVelocity;
				TT = 0;
			}
			else if (UseLimits && pitchLineVelocity > MaximumPitchLineVelocity)
			{
				pitchLineVelocity = MaximumPitchLineVelocity;
				TT = 0;
			}
			else
				TT = System.Math.Sign(P);
			return pitchLineVelocity;
		}

		public bool DG(double P, double TT, ref string GT)
		{
			var result = true;
			var pitchLineVelocity = Math.Abs(TT);
			// The ranges are checked on the raw inputs whether or not limits are on. When limits
			// are on, the message also gives the clamped value that TG used.
			if (pitchLineVelocity < MinimumPitchLineVelocity || pitchLineVelocity > MaximumPitchLineVelocity)
			{
				GT += $"{"Pitch line velocity is out of range" + ".  " + "The pitch line velocity is"} {((GFV)SCV.YU).TEQG(pitchLineVelocity, true)}{".  "}";
				if (UseLimits)
					GT += $"{"The mesh coefficient of friction was calculated for a pitch line velocity of"} {((GFV)SCV.YU).TEQG(GetCheckedPitchLineVelocity(TT, out var s), true)}{".  "}";
				result = false;
			}

			var checkedLoadIntensity = XG(P);
			if (checkedLoadIntensity < MinimumLoadIntensity || checkedLoadIntensity > MaximumLoadIntensity)
			{
				GT += $"{"Load intensity is out of range" + ".  " + "The load intensity is"} {((GFV)SCV.MU).TEQG(checkedLoadIntensity, true)}{".  "}";
				if (UseLimits)
					GT += $"{"The mesh coefficient of friction was calculated for a load intensity of"} {((GFV)SCV.MU).TEQG(GetCheckedLoadIntensity(P, out var gg), true)}{".  "}";
				result = false;
			}

			// With limits off nothing is clamped, so any out-of-range input also adds a note that
			// the coefficient must come from experience.
			if (!UseLimits && !result)
				GT += "According to" + " " + "ISO/TR 14179-1:2001" + ", " + "the mesh coefficient of friction must be determined by experience" + ".";
			return result;
		}
	}
}
