/*
 * Derives ISO 6336 single-flank rating factors for a metal cylindrical gear on top of YBG, using
 * the inherited IKGT, FUV and PKGT objects re-typed to FBG, KBG and XBG. Most factors pick a
 * formula branch from the class flags of the material FYUT. They scale stored values by 1e6 or
 * 1000 into the µm, mm and N/mm² units their formulas use, then scale results back. IHMT merges
 * each reference value with its static value, using SN-curve data that the material gives for the
 * failure mode. Several results are memoised in the inherited Cache under string keys. A TBG built
 * from the material in the constructor supplies slip-layer data to OSUT and updateStatus, and
 * subclasses provide NKV and may override PKV, QKV, RKV, FRV, ARV and XRV.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using static CALLEMEX.SCV;

namespace CALLEMEX
{
	[Description("ISO 6336 Abstract Metal Gear Single Flank Rating")]
	public abstract class DBG : YBG
	{
		static readonly TranslatableString0Parameters DED = "For flame and induction hardened materials, it is assumed that the root is also hardened in the calculation of the parameters influencing tooth root strength.";
		static readonly TranslatableString0Parameters UED = "The Relative Surface Factor has been calculated using method C from ISO 6336-3:1996, as the material type is not specified in method B.";
		static readonly TranslatableString0Parameters MED = "The Relative Notch Sensitivity Factor is undefined as the Root Fillet Radius is unknown. Method D has been used which assumes a value of 1.0.";
		static readonly TranslatableString0Parameters EED = "Invalid material type to calculate the material factor specified in ISO/TR 15144-1:2014 page 32.";
		[ParameterDescription("slip-layer thickness relevant material strength type", "slip layer value", "stress value")]
		static readonly TranslatableString3Parameters JED = "Slip-layer thickness not defined for this material type and {0}. The slip-layer thickness of {1} has been used which requires a {0} of {2}.";

		/// <summary>
		/// Created once in the constructor from FYUT, after the base constructor has run; VSUT,
		/// LSUT, WSUT and XRV all read from it.
		/// </summary>
		readonly TBG QED;

		/// <summary>
		/// Supplied by each subclass; DFDT reports it only when HasRangeFactorsContact is true, and
		/// reports 1 otherwise.
		/// </summary>
		protected abstract double NKV();

		protected DBG(FBG P, KBG TT)
			: base(P, TT)
		{
			QED = new TBG(FYUT);
		}

		/// <summary>
		/// Like FUV and PKGT below, the getter casts the stored base value, so a stored value of
		/// another type throws InvalidCastException on read; the setter stores straight into the
		/// base.
		/// </summary>
		public new FBG IKGT
		{
			get => (FBG)base.IKGT;
			set => base.IKGT = value;
		}

		public new KBG FUV
		{
			get => (KBG)base.FUV;
			set => base.FUV = value;
		}

		public new XBG PKGT
		{
			get => (XBG)base.PKGT;
			set => base.PKGT = value;
		}

		public double AKO => IKGT.AKO;

		[SFL("Base Pitch Deviation", "f<sub>pb</sub>", MeasurementType.Length)]
		public double GSUT => IKGT.HQMT.UM;

		public int DSUT => IKGT.SJMT.EXL;

		public int USUT => IKGT.SJMT.JXL;

		[SFL("Moment of Inertia per Unit Face Width", "J<sup>*</sup>", MeasurementType.MomentOfInertiaPerUnitFaceWidth)]
		public double MSUT
		{
			get
			{
				// Each pair of values is halved before the fourth power, so each term has the
				// ½π(r_o⁴ − r_i⁴) annulus shape per unit width. Example: values 0.08 and 0.1 give
				// 0.05⁴ − 0.04⁴ = 3.69e-6.
				var Hint = TWO - DTUT * 2;
				var Hupper = HWO;
				var Hlower = TWO;

				// Min and Max order the pair, so the ring term is never negative whichever value
				// is larger.
				var radiusInner = Math.Min(Math.Abs(Hint), Math.Abs(Hupper + Hlower) / 2);
				var radiusOuter = Math.Max(Math.Abs(Hint), Math.Abs(Hupper + Hlower) / 2);
				var moment = Math.Pow(radiusOuter / 2, 4) - Math.Pow(radiusInner / 2, 4);

				// A NaN AKO counts as 0, so the second ring becomes a full disc of diameter
				// |Hint|.
				var Hsn = double.IsNaN(AKO) ? 0 : AKO;

				if (Math.Abs(Hint) > Math.Abs(Hsn))
				{
					radiusInner = Math.Min(Math.Abs(Hint), Math.Abs(Hsn));
					radiusOuter = Math.Max(Math.Abs(Hint), Math.Abs(Hsn));
					// This inner ring is weighted by GTUT / JRV and is added only when |Hint|
					// exceeds |Hsn|.
					moment += GTUT / JRV * (Math.Pow(radiusOuter / 2, 4) - Math.Pow(radiusInner / 2, 4));
				}

				// The result is 0.5 * Math.PI * Material.GWHT times the summed fourth-power radius
				// terms.
				return 0.5 * Math.PI * Material.GWHT * moment;
			}
		}

		[SFL("Relative Individual Gear Mass per Unit Face Width Referenced To Line Of Action", "m<sup>*</sup>", MeasurementType.RelativeMassPerUnitFaceWidth)]
		public double OCDT => MSUT / (DGTT * DGTT);

		public double ESUT
		{
			get
			{
				// Each of these three factors runs QSUT on a different FUV deviation and is
				// memoised under its own Cache key, so QSUT runs only on the first read while that
				// entry is present.
				if (!Cache.FT("YalphaForMaxBasePitchDeviation", out double value))
					Cache["YalphaForMaxBasePitchDeviation"] = value = QSUT(FUV.TGMT);
				return value;
			}
		}

		public double JSUT
		{
			get
			{
				if (!Cache.FT("Yalpha", out double value))
					Cache["Yalpha"] = value = QSUT(FUV.PRV);
				return value;
			}
		}

		public double RSUT
		{
			get
			{
				if (!Cache.FT("Yf", out double value))
					Cache["Yf"] = value = QSUT(FUV.GGMT);
				return value;
			}
		}

		// Running-in allowance y_beta of ISO 6336-1 for the initial equivalent misalignment F_betax of
		// the mesh, in µm with σ_Hlim in N/mm²: structural, through hardened and perlitic cast steels
		// and irons 320 / σ_Hlim · F_betax, at most 25600 / σ_Hlim above 5 m/s and 12800 / σ_Hlim
		// above 10 m/s; grey cast iron 0.55 F_betax, at most 45 and 22 µm; case hardened and nitrided
		// 0.15 F_betax, at most 6 µm.
		public double TNGT
		{
			get
			{
				if (!Cache.FT("Ybeta", out double value))
				{
					// F_betax is converted from metres to µm, and the result is converted back to
					// metres when cached. Example: through hardened, σ_Hlim 800 N/mm², 20 µm at 7
					// m/s gives min(320/800·20 = 8, 25600/800 = 32) = 8 µm, stored as 8e-6.
					double f = FUV.MGMT * 1e6;
					double v = FUV.ADUT;
					AHD material = FYUT;
					double y;
					if (material.TFV || material.GFV)
						y = Math.Min(0.15 * f, 6);
					else if (material.HFV)
						y = Math.Min(0.55 * f, v > 10 ? 22 : v > 5 ? 45 : double.PositiveInfinity);
					else
					{
						double limit = Material.OJV / 1e6;
						// At 5 m/s or less the cap stays at infinity, so only the proportional
						// term applies.
						y = Math.Min(320 / limit * f, v > 10 ? 12800 / limit : v > 5 ? 25600 / limit : double.PositiveInfinity);
					}
					Cache["Ybeta"] = value = y / 1e6;
				}
				return value;
			}
		}

		public double KSUT
		{
			get
			{
				// A zero or negative JRV throws before any division by it.
				if (JRV <= 0)
					throw new InvalidOperationException("Face Width has to be greater than 0!");

				// Equal GTUT and JRV, or the PKGT.LAGT flag, give exactly 1.
				if (GTUT == JRV || PKGT.LAGT)
					return 1;

				// J.9 ISO 1328 - 1: 1997
				var ratio = Math.Min(1.2, Math.Max(0.2, GTUT / JRV));

				// The ratio is clamped to 0.2–1.2 and DTUT/UBO is raised to at least 1. Example:
				// ratio 0.8 and DHV 2.25 give 1 + ln 0.8 / (5·e^0.45) = 1 − 0.2231/7.84 ≈ 0.972. A
				// ratio above 1 gives a factor above 1.
				var DHV = Math.Max(1, DTUT / UBO);
				return 1 + Math.Log(ratio) / (5 * Math.Exp(DHV / 5));
			}
		}

		public double CSUT => (YDL - TWO) / 2 / UBO + WHUT;

		public double TWO => IKGT.TWO;

		public double WHUT => IKGT.WHUT;

		protected override double IKV => XSUT * Math.Sqrt(FUV.VXTT * FUV.YJMT * FUV.PUV);

		protected override double WJV()
		{
			// With the PLG.LYY.SJUT setting on, the bending value comes from the two values of a
			// fresh HBG merged by IHMT; otherwise the base result is kept.
			return PLG.LYY.SJUT ? IHMT(FSUT.FT, FSUT.XT, OKGT, this, FailureModes.Bending) : base.WJV();
		}

		/// <summary>
		/// Each read builds a new HBG from this rating; nothing is cached.
		/// </summary>
		[ExpandableProperty("Mean Stress Influence Factor Calculation", UVL.ContactStress)]
		public HBG FSUT => new HBG(this);

		[SFL("Life Factor For Contact Stress", "Z<sub>NT</sub>", MeasurementType.MechanicalStressFactors)]
		public override double YJV => base.YJV;

		[SFL("Life Factor For Static Contact Stress", "Z<sub>NT(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		public override double BJV => base.BJV;

		[SFL("Life Factor For Reference Contact Stress", "Z<sub>NT(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		public override double ZJV => base.ZJV;

		[SFL("Single Pair Tooth Contact Factor", "Z<sub>B</sub>, Z<sub>D</sub>", MeasurementType.MechanicalStressFactors)]
		public double XSUT
		{
			get
			{
				// AGY returns 1 before PKV is ever evaluated.
				if (AGY)
					return 1;

				var thetaf = PKV(1);
				var settingEnabled = PLG.LYY.YJUT;

				// An AJMT of 0, or a FYGT above 2 with the PLG.LYY.YJUT setting off, both use
				// PKV(1) floored at 1.
				if (FUV.AJMT == 0)
					return Math.Max(1, thetaf);

				if (!settingEnabled && FUV.FYGT > 2.0)
					return Math.Max(1, thetaf);

				// An AJMT of 1 or more hands over to RKV, which is 1 unless overridden; values
				// between 0 and 1 interpolate through QKV.
				if (FUV.AJMT >= 1)
					return RKV;

				return QKV(thetaf);
			}
		}

		protected virtual double QKV(double P)
		{
			// Linear between P at AJMT 0 and 1 at AJMT 1, floored at 1. Example: P 1.2 and AJMT
			// 0.5 give 1.2 − 0.5·0.2 = 1.1.
			return Math.Max(1, P - FUV.AJMT * (P - 1));
		}

		protected virtual double RKV => 1;

		protected internal virtual double PKV(int P = 1)
		{
			// P pitches of 2π/QHTT are stepped off this gear and FYGT − P off the mate from
			// FUV.OTGT, each from its own sqrt(KWP.RT(RTUT/UYO) − 1); tan DDUT is then divided by
			// the geometric mean of the two remainders.
			var paired = FUV.OTGT(this);
			var beta0 = Math.Sqrt(KWP.RT(IKGT.RTUT / UYO) - 1);
			var beta1 = Math.Sqrt(KWP.RT(paired.IKGT.RTUT / paired.UYO) - 1);
			var length0 = 2 * Math.PI / IKGT.QHTT;
			var length1 = 2 * Math.PI / paired.IKGT.QHTT;
			var remaining0 = beta0 - P * length0;
			var remaining1 = beta1 - (FUV.FYGT - P) * length1;
			var thetaf = Math.Tan(FUV.DDUT) / Math.Sqrt(remaining0 * remaining1);
			return thetaf;
		}

		protected override double CalculatedBendingStress()
		{
			// The early return yields 0 for a zero SRV even when CIUT or FIUT is NaN or infinite,
			// where the product would be NaN.
			if (SRV == 0)
				return 0;
			return SRV * CIUT * FIUT;
		}

		[Category("Bending")]
		[SFL("Shot Peening Bending Stress Benefit", MeasurementType.MechanicalStress)]
		public double ASUT => XJV;

		/// <summary>
		/// The benefit is applied only when the material's NFMT flag is set; ASUT reports the same
		/// value.
		/// </summary>
		public override double XJV => Material.NFMT ? FYUT.XJV : 0;

		[SFL("Life Factor For Bending Stress", "Y<sub>NT</sub>", MeasurementType.MechanicalStressFactors)]
		public override double SJV => base.SJV;

		[SFL("Life Factor For Static Bending Stress", "Y<sub>NT(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		public override double HQV => base.HQV;

		[SFL("Life Factor For Reference Bending Stress", "Y<sub>NT(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		public override double TQV => base.TQV;

		/// <summary>
		/// Like XPGT and PSUT, pairs a reference factor with its static counterpart and lets IHMT
		/// merge them at OKGT for bending.
		/// </summary>
		[SFL("Relative Notch Sensitivity Factor", "Y<sub>&delta;relT</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		public double ISUT => IHMT(OSUT, ARV, OKGT, this, FailureModes.Bending);

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Relative Surface Factor", "Y<sub>RrelT</sub>", MeasurementType.MechanicalStressFactors)]
		public double XPGT => IHMT(YSUT, BSUT, OKGT, this, FailureModes.Bending);

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Size Factor (Tooth Root)", "Y<sub>X</sub>", MeasurementType.MechanicalStressFactors)]
		public double PSUT
		{
			get
			{
				return IHMT(ZSUT, SSUT, OKGT, this, FailureModes.Bending);
			}
		}

		public double NSUT(FailureModes P)
		{
			// The stress limit of the failure mode: the tooth root stress limit for bending, the
			// pitting stress limit otherwise.
			return P == FailureModes.Bending ? PJV : IJV;
		}

		[SFL("Relative Notch Sensitivity Factor for Reference Stress", "Y<sub>&delta;relT(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		public double OSUT
		{
			get
			{
				// When HasRangeFactorsBending is false, or DJV is NaN, the factor is reported as 1; the NaN case
				// matches the status warning about method D.
				if (!HasRangeFactorsBending)
					return 1;

				if (double.IsNaN(DJV))
					return 1;

				// VSUT is scaled by 1000 first. The fixed 1.2 equals qsref when YLDT is 2.5, which
				// makes the factor 1, and a smaller YLDT lowers it. Example: YLDT 2 and VSUT·1000
				// = 0.003 give (1 + 0.0548)/(1 + 0.0600) ≈ 0.995.
				var qsref = (1 + 2 * YLDT) / 5;
				var qst = 1.2;
				return (1 + Math.Sqrt(VSUT * 1000 * qsref)) / (1 + Math.Sqrt(VSUT * 1000 * qst));
			}
		}

		// Relative notch sensitivity factor for static stress, Y_δrelT(stat) of ISO 6336-3 by the
		// material group: case hardened 0.44 Y_S + 0.12, nitrided 0.20 Y_S + 0.60, grey cast iron 1,
		// steels with a yield point (1 + 0.93 (Y_S - 1) ⁴√(200/σ_S)) / (1 + 0.93 ⁴√(200/σ_S)), the others
		// with their proof stress (1 + 0.82 (Y_S - 1) ⁴√(300/σ_0.2)) / (1 + 0.82 ⁴√(300/σ_0.2)).
		public virtual double ARV
		{
			get
			{
				if (!HasRangeFactorsBending)
					return 1;
				AHD material = FYUT;
				double ys = NPGT;
				// The flags are tested in this order, so a material with several of them takes the
				// first matching branch.
				if (material.TFV)
					return 0.44 * ys + 0.12;
				if (material.GFV)
					return 0.20 * ys + 0.60;
				if (material.HFV)
					return 1;
				// A material that is not an OZG throws InvalidCastException here; NCV is converted
				// to N/mm². Example: yield point 400 N/mm² and Y_S 2.1 give k = 0.93·0.5^0.25 ≈
				// 0.782 and (1 + 0.782·1.1)/1.782 ≈ 1.044.
				double strength = ((OZG)material).NCV / 1e6;
				bool yieldPoint = material.SKV && !material.JFMT;
				double k = yieldPoint ? 0.93 * Math.Pow(200 / strength, 0.25) : 0.82 * Math.Pow(300 / strength, 0.25);
				return (1 + k * (ys - 1)) / (1 + k);
			}
		}

		// Running-in allowance of ISO 6336-1 for a deviation (base pitch or profile form) of this
		// gear, in µm with σ_Hlim in N/mm²: structural, through hardened and perlitic cast steels and
		// irons 160 / σ_Hlim · f, at most 12800 / σ_Hlim above 5 m/s and 6400 / σ_Hlim above 10 m/s;
		// grey cast iron 0.275 f, at most 22 and 11 µm; case hardened and nitrided 0.075 f, at most 3 µm.
		private double QSUT(double deviation)
		{
			// Takes a deviation in metres and returns metres, keeping TNGT's structure at half its
			// coefficients. Example: grey cast iron, 30 µm at 7 m/s gives min(0.275·30, 22) = 8.25
			// µm, returned as 8.25e-6.
			double f = deviation * 1e6;
			double v = FUV.ADUT;
			AHD material = FYUT;
			double y;
			if (material.TFV || material.GFV)
				y = Math.Min(0.075 * f, 3);
			else if (material.HFV)
				y = Math.Min(0.275 * f, v > 10 ? 11 : v > 5 ? 22 : double.PositiveInfinity);
			else
			{
				double limit = Material.OJV / 1e6;
				y = Math.Min(160 / limit * f, v > 10 ? 6400 / limit : v > 5 ? 12800 / limit : double.PositiveInfinity);
			}
			return y / 1e6;
		}

		/// <summary>
		/// VSUT feeds OSUT, while LSUT, WSUT and XRV drive the slip-layer message in updateStatus.
		/// </summary>
		public double VSUT => QED.UT;

		string LSUT => QED.MT;

		double WSUT => QED.ET;

		protected virtual TBP XRV => QED.JT;

		// Relative surface factor for reference stress, Y_RrelT of ISO 6336-3 method B by the fillet
		// roughness Rz in µm: case hardened and through hardened steels 1.674 - 0.529 (Rz + 1)^0.1
		// (1.12 below 1 µm), steels with a yield point 5.306 - 4.203 (Rz + 1)^0.01 (1.07), grey cast
		// iron and nitrided steels 4.299 - 3.259 (Rz + 1)^0.0058 (1.025).
		public double YSUT
		{
			get
			{
				if (!HasRangeFactorsBending)
					return 1;
				AHD material = FYUT;
				// JTUT is converted from metres to µm, and below 1 µm a fixed value replaces the
				// formula. Nitrided steel and grey cast iron are tested first, and case-hardened
				// material never takes the yield-point formula. Example: Rz 10 µm case hardened
				// gives 1.674 − 0.529·11^0.1 ≈ 1.002.
				double rz = IKGT.JTUT * 1e6;
				bool smooth = rz < 1;
				if (material.GFV || material.HFV)
					return smooth ? 1.025 : 4.299 - 3.259 * Math.Pow(rz + 1, 0.0058);
				if (!material.TFV && material.SKV && !material.JFMT)
					return smooth ? 1.07 : 5.306 - 4.203 * Math.Pow(rz + 1, 0.01);
				return smooth ? 1.12 : 1.674 - 0.529 * Math.Pow(rz + 1, 0.1);
			}
		}

		// Size factor for reference stress, Y_X of ISO 6336-3 by the normal module in mm: case
		// hardened and nitrided 1.05 - 0.01 m_n (at least 0.8), grey cast iron 1.075 - 0.015 m_n (at
		// least 0.7), the other steels 1.03 - 0.006 m_n (at least 0.85); never above 1.
		public double ZSUT
		{
			get
			{
				if (!HasRangeFactorsBending)
					return 1;
				AHD material = FYUT;
				// UBO is converted to mm. Example: case hardened at 10 mm gives 0.95, while 30 mm
				// gives 0.75, which is raised to 0.8.
				double mn = UBO * 1000;
				if (material.TFV || material.GFV)
					return Math.Max(0.8, Math.Min(1, 1.05 - 0.01 * mn));
				if (material.HFV)
					return Math.Max(0.7, Math.Min(1, 1.075 - 0.015 * mn));
				return Math.Max(0.85, Math.Min(1, 1.03 - 0.006 * mn));
			}
		}

		[SFL("Relative Surface Factor for Static Stress", "Y<sub>RrelT(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("This always has the value 1")]
		public double BSUT => 1;

		[Description("This always has the value 1")]
		[SFL("Static Size Factor (Tooth Root)", "Y<sub>X(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		public double SSUT => 1;

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Work Hardening Factor", "Z<sub>W</sub>", MeasurementType.MechanicalStressFactors)]
		public double DFDT => !HasRangeFactorsContact ? 1 : NKV();

		public double HHMT => 1 / (JRV * UBO) * XJMT * NPGT * FUV.WJMT;

		public AHD FYUT => IKGT.SDV;

		/// <summary>
		/// Material and FYUT return the same object, so flag tests through either agree.
		/// </summary>
		public override WHD Material => FYUT;

		[Description("This always has the value 1")]
		[SFL("Lubricant Factor for Static Stress", "Z<sub>L(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		public double THMT => 1;

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Lubricant Factor for Reference Stress", "Z<sub>L(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		public double GHMT => !HasRangeFactorsContact ? 1 : FUV.KGMT + 4 * (1 - FUV.KGMT) / KWP.RT(1.2 + 134 / FUV.YUB.CCDG);

		[SFL("Velocity Factor for Static Stress", "Z<sub>V(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("This always has the value 1")]
		public double DHMT => 1;

		/// <summary>
		/// The reference is 3e-6 in ORV's units: an ORV of 3e-6 gives 1, and 6e-6 with CGMT 0.08
		/// gives 0.5^0.08 ≈ 0.946.
		/// </summary>
		[SFL("Roughness Factor for Reference Stress", "Z<sub>R(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		public double UHMT => !HasRangeFactorsContact ? 1 : Math.Pow(3e-6 / FUV.ORV, FUV.CGMT);

		[SFL("Roughness Factor for Static Stress", "Z<sub>R(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("This always has the value 1")]
		public double MHMT => 1;

		/// <summary>
		/// Example: KGMT 0.85 and ADUT 10 give 0.85 + 0.02 + 2·0.13/√4 = 1.0.
		/// </summary>
		[SFL("Velocity Factor for Reference Stress", "Z<sub>V(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		public double EHMT => !HasRangeFactorsContact ? 1 : FUV.KGMT + 0.02 + 2 * (0.98 - FUV.KGMT) / Math.Sqrt(0.8 + 32 / FUV.ADUT);

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Roughness Factor", "Z<sub>R</sub>", MeasurementType.MechanicalStressFactors)]
		public override double OKV => IHMT(UHMT, MHMT, OKGT, this, FailureModes.ContactFatigue);

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Lubricant Factor", "Z<sub>L</sub>", MeasurementType.MechanicalStressFactors)]
		public double BCDT => IHMT(GHMT, THMT, OKGT, this, FailureModes.ContactFatigue);

		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Velocity Factor", "Z<sub>V</sub>", MeasurementType.MechanicalStressFactors)]
		public double JHMT
		{
			get
			{
				// Only the velocity factor is memoised; OKV and BCDT recompute on every read.
				if (!Cache.FT("VelocityFactor", out double value))
					Cache["VelocityFactor"] = value = IHMT(EHMT, DHMT, OKGT, this, FailureModes.ContactFatigue);
				return value;
			}
		}

		/// <summary>
		/// Cache.LT receives OHMT as a delegate under the key SizeFactorContact; with range factors
		/// off, 1 is returned without touching the cache.
		/// </summary>
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		[SFL("Size Factor", "Z<sub>X</sub>", MeasurementType.MechanicalStressFactors)]
		public override double GQV => !HasRangeFactorsContact
			? 1
			: Cache.LT("SizeFactorContact", OHMT);

		public double QHMT
		{
			get
			{
				if (!HasRangeFactorsContact)
					return 1;
				if (FUV.FGMT < 130)
					return 1.2; // 12A.15
				// The middle formula is continuous at both ends: 130 gives 1.2 and 470 gives 1.2 −
				// 340/1700 = 1.0. Example: FGMT 300 gives 1.1.
				if (FUV.FGMT > 470)
					return 1.0;

				// 12A.16 modified
				return 1.2 - (FUV.FGMT - 130) / 1700;
			}
		}

		[SFL("Size Factor for Static Stress", "Z<sub>X(Stat)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("This always has the value 1")]
		public double RHMT => 1;

		virtual protected double FRV()
		{
			// Both branches return 1, so KHMT, and through OHMT the reference input to GQV, is 1
			// unless a subclass overrides this.
			if (!HasRangeFactorsContact)
				return 1;

			return 1;
		}

		[SFL("Size Factor for Reference Contact Stress", "Z<sub>X(Ref)</sub>", MeasurementType.MechanicalStressFactors)]
		[Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
		public double KHMT => FRV();

		public double CHMT(double P)
		{
			// The NAGT flag selects which of the two FUV functions evaluates P.
			return !NAGT ? FUV.NUUT(P) : FUV.PUUT(P);
		}

		public double BNGT
		{
			get
			{
				if (Material.GFV)
					return 1.5;

				if (Material.MFV)
					return 0.5;

				if (Material.HFV)
					return Material.PFMT >= 0.25 ? 0.95 : 1.0;

				if (FYUT.JFMT)
					return 0.65;

				return 1.0;
			}
		}

		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);

			// When WSUT lies outside XRV.JT, Y is clamped to the nearer end, ZT below or ST above,
			// and the message reports XRV.RT(Y) as the slip-layer value with Y as the stress.
			if (!XRV.JT.ContainsDistance(WSUT))
			{
				double value, Y;

				if (WSUT < XRV.ZT)
					Y = XRV.ZT;
				else
					Y = XRV.ST;

				value = XRV.RT(Y);

				status.JT(JED, LSUT, SD.TEQG(value, true), MU.TEQG(Y, true));
			}

			status.TT<DBG, double>(this, x => x.JTUT).AT(4E-5, 0);
			if (FYUT.ZKV(ISOMaterialClasses.InductionOrFlameHardened))
				status.QT(DED);
			if (FYUT.ZKV(ISOMaterialClasses.Other))
				status.QT(UED);
			// MED is reported only when HGUT is set; a NaN DJV alone just makes OSUT return 1.
			if (double.IsNaN(DJV) && HGUT)
				status.JT(MED);
			// BNGT is 1.0 in two cases: HFV with PFMT below 0.25, which this test excludes, and
			// the final default branch, which raises EED.
			if (BNGT == 1.0 && (!Material.HFV || Material.PFMT >= 0.25))
				status.JT(EED);
		}

		public double FHMT
		{
			get
			{
				// OJV is converted to N/mm², and HN²/18 + 1.5 is returned scaled by 1e-6. Example:
				// 1500 N/mm² gives HN ≈ −2.986 and 8.916/18 + 1.5 ≈ 1.995, so 1.995e-6; the
				// minimum 1.5e-6 lies near 1790 N/mm².
				var H0 = OJV / 1e6;
				var HN = H0 / 97 - 18.45;
				var HMed = (1.0 / 18) * HN * HN + 1.5;
				return HMed * 1e-6;
			}
		}

		[SFL("Addendum Contact Ratio", "&epsilon;", MeasurementType.MechanicalStressFactors, UVL.AddendumContactRatio)]
		public double XHMT
		{
			// Uses the same terms as beta0 and length0 in PKV, giving (beta0 − tan DDUT) / length0
			// for this gear alone.
			get
			{
				// ISO 6336-2:2019(E) S.26
				var epsilon_alpha_1 = QHTT / (2 * Math.PI) * (Math.Sqrt(KWP.RT(RTUT / UYO) - 1) - Math.Tan(FUV.DDUT));

				return epsilon_alpha_1;
			}
		}

		[SFL("Profile Form Deviation", "f<sub>f&alpha;</sub>", MeasurementType.Length)]
		public double AHMT => IKGT.RRV.PG;

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Base entries come first; each condition is evaluated lazily, every time the
				// sequence is enumerated.
				foreach (var property in base.invalidReportableProperties)
					yield return property;
				if (!WOL.CT(UVL.AddendumContactRatio))
					yield return () => XGUT;
				if (!Material.NFMT)
					yield return () => ASUT;
				if (HGUT)
					yield return () => SRV;
				if (FUV.PKGT.RCUT)
					yield return () => XSUT;
			}
		}

		/// <summary>
		/// Reads two values from DT's material for the curve mode of UT and passes them with P, TT
		/// and GT to XIP.IHMT, which does the merging.
		/// </summary>
		public static double IHMT(double P, double TT, double GT, CylindricalGearSingleFlankRating DT, FailureModes UT)
		{
			var speN = DT.Material.XXMT(CurveMode(UT));
			var speL = DT.Material.ECV(CurveMode(UT));
			return XIP.IHMT(P, TT, GT, speN, speL);
		}

		public override double WGV(FailureModes P)
		{
			// Only the three multiple-teeth and point-contact modes are redirected to mesh values;
			// the static modes are the static stress limit over the calculated stress; every other
			// mode defers to the base implementation.
			if (P == FailureModes.StaticContact || P == FailureModes.StaticBending)
				return VGV(P) / LGV(P);
			// For the two static modes a zero LGV gives an infinite ratio, or NaN if VGV is also
			// 0.
			return P == FailureModes.MultipleTeethContactFatigueDynamic ? FUV.DOGT : P == FailureModes.MultipleTeethContactFatigueStatic ? FUV.UQUT : P != FailureModes.PittingPointContactFatigue ? base.WGV(P) : FUV.YUMT;
		}

		// Static stress limits (ISO 6336-2, -3): σHG(stat) = σHlim ZNT(stat) ZL ZV ZR ZW ZX (static
		// values), σFG(stat) = σFE YNT(stat) YδrelT(stat) YRrelT(stat) YX(stat).
		public override double VGV(FailureModes P) =>
			P == FailureModes.StaticContact ? OJV * BJV * THMT * DHMT * MHMT * DFDT * RHMT
			: P == FailureModes.StaticBending ? VJV * HQV * ARV * BSUT * SSUT : base.VGV(P);

		protected override double YGV(FailureModes P)
		{
			// Only ContactFatigue, Bending and BendingStatic get 1; every other mode,
			// StaticBending included, gets NaN.
			return P == FailureModes.ContactFatigue || P == FailureModes.Bending || P == FailureModes.BendingStatic ? 1 : double.NaN;
		}

		public double PHMT(double P)
		{
			// A third of each SN curve's NXMT becomes a permissible contact stress for contact and
			// a contact stress for bending. The larger is divided by FUV.YHMT(true,
			// true)·(0.75·FYGT + 0.25) and by P. Example: FYGT 1.6 makes that factor 1.45, and a P
			// of 0 gives infinity.
			var limitContact = SGV(FailureModes.ContactFatigue).NXMT / 3;
			var limitBending = SGV(FailureModes.Bending).NXMT / 3;
			var tolerableContact = PermissibleContactStressAt(limitContact, false);
			var tolerableBending = ContactStressAt(limitBending, false);
			var varAlpha = FUV.YHMT(true, true) * (0.75 * FUV.FYGT + 0.25);
			return Math.Max(tolerableContact, tolerableBending) / varAlpha / P;
		}

		public double NHMT(double P)
		{
			// The result is 0.3 times PHMT for the same P.
			var coverRatioOffset = 0.3;
			return coverRatioOffset * PHMT(P);
		}

		private double OHMT() => IHMT(KHMT, RHMT, OKGT, this, FailureModes.ContactFatigue);
	}
}
