/*
 * Checks how a shaver meshes with a gear and reports the result. The shaver comes from MQL cast to
 * BBD and the meshing from WEQT cast to ZZD, and every property reads from these two. FOV runs
 * size checks on the shaver before meshing. XOV then runs the post-meshing checks in a fixed
 * order, adding messages through ET or JT. VOV searches a diameter range for a tip clearance
 * value, and JRQT finds and caches the undercut point. NOV and OOV add an orange tip path layer to
 * the drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
namespace CALLEMEX
{
	[Description("Shaving Simulation Calculator")]
	public sealed class ASD : RSD
	{
		private static readonly TranslatableString0Parameters SpurShaverOnSpurGear = "A spur shaver cannot shave a spur gear.";

		private static readonly TranslatableString0Parameters ShaverTipTooSmall = "The shaver Tip diameter is too small or the shaver nominal thickness is too large. Shaving beyond gear reference diameter unsuccessful.";

		private static readonly TranslatableString0Parameters GearUndercutsShaver = "The gear undercuts the shaver. Either the shaver thickness is too small or the tip diameter is too great.";

		private static readonly TranslatableString0Parameters TipFormNotShaved = "The gear tip form diameter is not shaved. Shaver Form Diameter too large.";

		private static readonly TranslatableString0Parameters TheoreticalUndercut = "The shaver theoretically undercuts the gear. Detailed analysis is required.";

		private static readonly TranslatableString0Parameters TipCutsRootCircle = "The shaver tip cuts through the gear root circle. Either increase the shaver tooth thickness or reduce the shaver tip diameter.";

		private static readonly TranslatableString0Parameters TipPathFailed = "Shaver's tip path could not be calculated.";

		private static readonly TranslatableString0Parameters ShavedFormRadiusFailed = "Shaved Form Radius could not be calculated. ";

		private static readonly TranslatableString0Parameters ShavingFormAboveFinishForm = "Shaving form diameter is greater than the Finish form diameter. This will result in excessive shaver tip wear.";

		private static readonly TranslatableString0Parameters ShavedFormAboveSap = "Shaved gear form diameter is larger than the SAP diameter. ";

		private static readonly TranslatableString0Parameters ActiveProfileNotShaved = "Part of the active profile is not shaved. Either increase the finish stock or reduce rough manufacturing tolerances.";

		private static readonly TranslatableString0Parameters TipFilletInterference = "Shaver tip fillet interference. Zero tip path clearance.";

		public BBD QUJT
		{
			get
			{
				// Both QUJT and ShavingMeshing use explicit casts, so they throw
				// InvalidCastException if MQL or WEQT hold any other type.
				return (BBD)MQL;
			}
		}

		private ZZD ShavingMeshing
		{
			get
			{
				return (ZZD)WEQT;
			}
		}

		[Category("Manufacturing Parameters")]
		[SFL("Cross Angle", "&Sigma;", MeasurementType.Angle, new UVL[] { })]
		[Description("The angle between the axes of shaver and gear.")]
		public double DWET
		{
			get
			{
				// Reads the same RD value as XRQT, and HDUT reads the same FD value as FRQT, so
				// each pair shows one number under two labels.
				return ShavingMeshing.RD;
			}
		}

		[SFL("Shaving Centre Distance", "a<sub>0</sub>", MeasurementType.Length, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double HDUT
		{
			get
			{
				return ShavingMeshing.FD;
			}
		}

		[SFL("Gear Normal Shaving Pitch Pressure Angle", "&alpha;'<sub>n</sub>", MeasurementType.Angle, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double SQQT
		{
			get
			{
				return ShavingMeshing.WG(XRQT);
			}
		}

		[SFL("Gear Transverse Shaving Pitch Pressure Angle", "&alpha;'<sub>t</sub>", MeasurementType.Angle, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double HRQT
		{
			get
			{
				return ShavingMeshing.YG(XRQT);
			}
		}

		[SFL("Shaver Transverse Shaving Pitch Pressure Angle", "&alpha;'<sub>t0</sub>", MeasurementType.Angle, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double TRQT
		{
			get
			{
				return ShavingMeshing.BG(XRQT);
			}
		}

		private UZP ShavedFormPoint
		{
			get
			{
				// ED is used as a radius: ProfilePointAtRadius turns it into a shaver profile
				// parameter with BD, then into a point with VQ.
				double length = ShavingMeshing.ED;
				UZP result = ProfilePointAtRadius(length);
				return result;
			}
		}

		private UZP ProfilePointAtRadius(double radius)
		{
			double length = ShaverProfile.BD(radius);
			return ((GSM)ShaverProfile).VQ(length);
		}

		protected override double VOV()
		{
			// The range runs from the larger of RTQT.OUQT and twice the XEY of the point at OD, up
			// to twice the smaller of DMQT and ED. For example, OUQT 90, XEY 46 and a smaller
			// value of 52 give 92 to 104.
			double minimumDiameter = ShavingMeshing.UD(ShavingMeshing.OD).XEY * 2.0;
			DoubleRange range = new DoubleRange(Math.Max(RTQT.OUQT, minimumDiameter), Math.Min(DMQT, ShavingMeshing.ED) * 2.0);
			YRN solver = new YRN(TipClearance, range, 1E-09, 1E-09);
			// Seeds the solver with five evenly gridded diameters before FU returns the chosen
			// diameter, whose clearance is then recomputed.
			foreach (double value in range.GriddedValues(5))
			{
				solver.QD(value);
			}
			double diameter = solver.FU();
			double result = TipClearance(diameter);
			return result;
		}

		private double TipClearance(double diameter, params object[] args)
		{
			// The shaver point is found by radius and the gear point by full diameter, and the KT
			// value between them is scaled by that radius.
			UZP shaverPoint = ShaverPointAtRadius(diameter * 0.5);
			UZP gearPoint = RTQT.WUQT(diameter);
			return HZP.KT(gearPoint, shaverPoint) * diameter * 0.5;
		}

		private CEN TipPath
		{
			get
			{
				// HU(20) is evaluated on every read, and XOV reads TipPath several times.
				return ShavingMeshing.PT.FilletProfile.HU(20);
			}
		}

		private UZP ShaverPointAtRadius(double radius)
		{
			DoubleRange range = new DoubleRange(ShavingMeshing.PD.Min, ShavingMeshing.OD);
			double parameter = ShavingMeshing.XD(radius, range);
			return ShavingMeshing.UD(parameter);
		}

		public UZP JRQT
		{
			get
			{
				UZP value;
				// The point is stored in Cache under "UndercutPoint", so later reads return the
				// stored point without recomputing.
				if (!((MGV<string, object>)Cache).FT("UndercutPoint", out value))
				{
					UZP undercutPoint;
					UZP point = GMQT;
					UZP shavedFormPoint = ShavedFormPoint;
					// If GMQT already lies at or beyond the shaved form radius, it is the undercut
					// point. Otherwise IRN solves UndercutDistance over the parameter range from
					// PD.Min to OD.
					if (point.XEY >= shavedFormPoint.XEY)
					{
						undercutPoint = point;
					}
					else
					{
						DoubleRange range = new DoubleRange(ShavingMeshing.PD.Min, ShavingMeshing.OD);
						IRN solver = new IRN(UndercutDistance, range, 1E-08, 1E-08);
						double parameter = solver.FU();
						UZP solution = ShavingMeshing.UD(parameter);
						undercutPoint = solution;
					}
					value = undercutPoint;
					((MGV<string, object>)Cache)["UndercutPoint"] = value;
				}
				return value;
			}
		}

		private double UndercutDistance(double parameter, params object[] args)
		{
			UZP shaverPoint = ShavingMeshing.UD(parameter);
			UZP gearPoint = RTQT.WUQT(2.0 * shaverPoint.XEY);
			// A flagged point on either side gives NaN rather than a distance.
			if (shaverPoint.GVDG || gearPoint.GVDG)
			{
				return double.NaN;
			}
			double result = HZP.KT(shaverPoint, gearPoint);
			return result;
		}

		public override List<LYM> NOV
		{
			get
			{
				List<LYM> items = base.NOV;
				// This label must match the option string OOV checks for, or the layer is never
				// drawn.
				items.Add(new LYM("Shaving Tip Path", true, Color.Orange));
				return items;
			}
		}

		public override YBM OOV(string name, params string[] options)
		{
			YBM drawing = base.OOV(name, options);
			if (global::System.Linq.Enumerable.Contains(options, "Shaving Tip Path"))
			{
				WBM shape = new WBM(TipPath);
				shape.EU.DT = new PYM(Color.Orange, 1.0);
				drawing.FIIT.EM(shape);
			}
			return drawing;
		}

		protected override HAL FOV(HAL result)
		{
			// Each failing check returns at once, so at most one of these messages is added.
			if (base.FOV(result).EHGT)
			{
				return result;
			}
			if (YZU.MT(QUJT.BNL) && CGM.YG(RIV) == 0.0)
			{
				result.ET((ITranslatableString0Parameters)SpurShaverOnSpurGear);
				return result;
			}
			// Subtracts half the shaver HWO and half CGM.RT(RIV) from the centre distance; for
			// example, 150 − 200/2 − 90/2 = 5 > 0 triggers ShaverTipTooSmall.
			if (HDUT - QUJT.BNL.HWO / 2.0 - CGM.RT(RIV) / 2.0 > 0.0)
			{
				result.JT((ITranslatableString0Parameters)ShaverTipTooSmall);
				return result;
			}
			return result;
		}

		protected override HAL XOV(HAL result)
		{
			if (base.XOV(result).EHGT)
			{
				return result;
			}
			// Both checks use one clearance value, and the else-if means a negative clearance
			// reports only GearUndercutsShaver.
			if (IsGearUndercuttingShaver)
			{
				result.ET((ITranslatableString0Parameters)GearUndercutsShaver);
			}
			else if (IsTipFormNotShaved)
			{
				result.ET((ITranslatableString0Parameters)TipFormNotShaved);
			}
			if (ShavingMeshing.HD)
			{
				result.JT((ITranslatableString0Parameters)TheoreticalUndercut);
			}
			UZP tipPoint = ShavingMeshing.UD(0.0);
			if (tipPoint.XEY <= RTQT.OUQT / 2.0)
			{
				result.JT((ITranslatableString0Parameters)TipCutsRootCircle);
			}
			// A null, empty or SEUG-flagged tip path ends the checks with TipPathFailed.
			if (TipPath == null || TipPath.Count < 1)
			{
				result.ET((ITranslatableString0Parameters)TipPathFailed);
				return result;
			}
			foreach (UZP point in TipPath)
			{
				if (point.SEUG)
				{
					result.ET((ITranslatableString0Parameters)TipPathFailed);
					return result;
				}
			}
			// A NaN ED must stop here, since the comparison below is false for NaN and would
			// silently skip the warning.
			if (double.IsNaN(ShavingMeshing.ED))
			{
				result.ET((ITranslatableString0Parameters)ShavedFormRadiusFailed);
				return result;
			}
			if (JRQT.XEY <= ShavingMeshing.ED)
			{
				result.JT((ITranslatableString0Parameters)ShavingFormAboveFinishForm);
			}
			// Only one of these two messages is added; a stock arc length at or below 1e-10 counts
			// as none.
			if (PJQT > EUQT.IQQT)
			{
				result.JT((ITranslatableString0Parameters)ShavedFormAboveSap);
			}
			else if (CJQT.StockArcLength <= 1E-10)
			{
				result.JT((ITranslatableString0Parameters)ActiveProfileNotShaved);
			}
			ODM settings = ODM.LYY;
			double minimumValue = settings.TVRT.HJXT(RIV.UBO) * 0.5;
			if (SEQT < minimumValue)
			{
				result.JT((ITranslatableString1Parameter)QYU.NLM, (object)JUQT.BNL.Name);
			}
			ODM tipSettings = ODM.LYY;
			double minimumTipClearance = tipSettings.TVRT.WEXT((Expression<Func<AHM, double>>)((AHM x) => x.BQXT)) * RIV.UBO;
			double tipClearance = AJQT;
			// Both conditions must hold. With a minimum of 0.02, a clearance of 0 triggers the
			// warning but 0.01 does not, because it is not under 1e-08.
			if (tipClearance <= minimumTipClearance && tipClearance < 1E-08)
			{
				result.JT((ITranslatableString0Parameters)TipFilletInterference);
			}
			return result;
		}

		private double TipFormRollLength
		{
			get
			{
				return YZU.RT(RIV, LOV / 2.0);
			}
		}

		[SFL("Theoretical Shaving Contact Ratio", "&epsilon;", MeasurementType.Dimensionless, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double RRQT
		{
			get
			{
				// With UBO 2 and JBO 20°, the base pitch π·2·cos20° is about 5.904, so a numerator
				// of 8.0 gives a ratio of about 1.355.
				double basePitch = Math.PI * RIV.UBO * Math.Cos(RIV.JBO);
				double contactRatio = (TipFormRollLength + ShavingMeshing.ZG - ShavingMeshing.RG) / basePitch;
				return contactRatio;
			}
		}

		private bool IsGearUndercuttingShaver
		{
			get
			{
				double clearance = ShavingMeshing.RG - CGM.IG(RIV) * TipFormRollLength;
				return clearance < 0.0;
			}
		}

		private bool IsTipFormNotShaved
		{
			get
			{
				double clearance = ShavingMeshing.RG - CGM.IG(RIV) * TipFormRollLength;
				// Compares the shared clearance with YZU.RT of the shaver at half its QWO, so this
				// is also true when the clearance is negative; XOV's else-if stops that case
				// reporting twice.
				return clearance < YZU.RT(QUJT, QUJT.QWO / 2.0);
			}
		}

		[SFL("Minimum Centre Distance", "A<sub>min</sub>", MeasurementType.Length, new UVL[] { })]
		public double FRQT
		{
			get
			{
				return ShavingMeshing.FD;
			}
		}

		[SFL("Least Centre Distance Cross Angle", "&Sigma;<sub>Amin</sub>", MeasurementType.Angle, new UVL[] { })]
		public double XRQT
		{
			get
			{
				return ShavingMeshing.RD;
			}
		}

		private YHE ShaverProfile
		{
			get
			{
				return ShavingMeshing.JD;
			}
		}
	}
}
