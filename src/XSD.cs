/*
 * Simulates a shaper cutting a gear, reading the shaper from MQL as YBD and the meshing from WEQT
 * as BZD. A cutter outline is built once, cached, and placed in gear coordinates by POV for a
 * given cutter angle through TransformToGear. XOV adds messages for an unsuitable shaper, a gear
 * undercutting the shaper and a SAP below the shaper form diameter, in that order. WQQT gives the
 * SAP diameter that the last check compares.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
namespace CALLEMEX
{
	[Description("Shaper Simulation Calculator")]
	public sealed class XSD : RSD
	{
		private static readonly TranslatableString0Parameters SapBelowFormDiameter = "Shaper SAP is below its Form Diameter, the shaper cannot be used to cut this gear design.";

		private static readonly TranslatableString0Parameters UndercutByGear = "Shaper undercut by gear.";

		private static readonly TranslatableString0Parameters UnsuitableShaper = "Unsuitable Shaper.";

		[ExpandableProperty("Shaper", new UVL[] { })]
		[Browsable(false)]
		public YBD EIUT
		{
			get
			{
				return (YBD)MQL;
			}
		}

		private BZD ShaperMeshing
		{
			get
			{
				return (BZD)WEQT;
			}
		}

		[Category("Manufacturing Parameters")]
		[SFL("Cutting Pressure Angle", MeasurementType.Angle, new UVL[] { })]
		public double OJTT
		{
			get
			{
				return ShaperMeshing.HG;
			}
		}

		[SFL("Cutting Centre Distance", MeasurementType.Length, new UVL[] { })]
		[Category("Manufacturing Parameters")]
		public double HDUT
		{
			get
			{
				return ShaperMeshing.TG;
			}
		}

		private UZP TransformToGear(UZP point, double angle)
		{
			double direction = CGM.IG(RIV);
			// The gear angle is the cutter angle × SYO / CGM.LG(RIV), taken before direction is
			// applied; for example, 0.1 rad with 30 and 60 gives 0.05 rad. The point is rotated by
			// the signed cutter angle, shifted by |HDUT| along y, then rotated by the gear angle.
			double gearAngle = angle * EIUT.BNL.SYO / CGM.LG(RIV);
			angle *= direction;
			double sinCutter = Math.Sin(angle);
			double cosCutter = Math.Cos(angle);
			double sinGear = Math.Sin(gearAngle);
			double cosGear = Math.Cos(gearAngle);
			double x = point.QOA * cosCutter + direction * point.ROA * sinCutter;
			double y = Math.Abs(HDUT) + point.QOA * sinCutter - direction * point.ROA * cosCutter;
			double gearX = x * cosGear - direction * y * sinGear;
			double gearY = x * sinGear + direction * y * cosGear;
			return new UZP(gearX, gearY);
		}

		public bool LQQT
		{
			get
			{
				double clearance = ShaperMeshing.RG - CGM.IG(RIV) * TipFormRollLength;
				return clearance < 0.0;
			}
		}

		protected override double AOV
		{
			get
			{
				// Math.Acos returns NaN when its argument leaves −1..1, and both branches return
				// the angle negated.
				if (CGM.PG(RIV))
				{
					return -2.0 * Math.Acos(EIUT.DGTT / EIUT.ASGT);
				}
				double angle = 2.0 * Math.Acos((HDUT * HDUT + EIUT.ASGT * EIUT.ASGT - HMQT * HMQT) / (HDUT * EIUT.HWO));
				return 0.0 - angle;
			}
		}

		public override bool IOV
		{
			get
			{
				return true;
			}
		}

		private CEN CutterShapeForDrawing(bool cutterPath)
		{
			string key = "CutterShapeForDrawing" + cutterPath;
			CEN value;
			if (!((MGV<string, object>)Cache).FT(key, out value))
			{
				// Built once per key and stored in Cache. pitchAngle is 2π/SYO signed by CGM.IG;
				// for example, 30 teeth give about 0.2094 rad.
				CEN profile = ((GSM)MQL.MOV).SD(80, 5, 1E-10, 1E-10);
				double pitchAngle = 6.2831853071795862 / EIUT.BNL.SYO * CGM.IG(RIV);
				CEN flank = new CEN(profile);
				if (!CGM.PG(RIV))
				{
					flank.NNUG(pitchAngle / 2.0);
				}
				CEN mirrored = VMN.IT(flank);
				if (CGM.PG(RIV))
				{
					flank.INUG();
				}
				else
				{
					mirrored.INUG();
				}
				CEN next = new CEN(mirrored);
				next.NNUG(pitchAngle);
				CEN previous = new CEN(flank);
				previous.NNUG(0.0 - pitchAngle);
				// Joins previous, mirrored, flank and next in that order, covering neighbouring
				// pitches.
				CEN shape = new CEN(previous);
				shape.ZXIT(mirrored);
				shape.ZXIT(flank);
				shape.ZXIT(next);
				((MGV<string, object>)Cache)[key] = shape;
				value = shape;
			}
			return value;
		}

		public override CEN POV(double angle, bool cutterPath)
		{
			CEN result = new CEN();
			foreach (UZP point in CutterShapeForDrawing(cutterPath))
			{
				result.FGO(TransformToGear(point, angle));
			}
			if (!CGM.PG(RIV))
			{
				result.NNUG(Math.PI);
			}
			return result;
		}

		protected override HAL XOV(HAL result)
		{
			if (base.XOV(result).EHGT)
			{
				return result;
			}
			if (result.EHGT)
			{
				return result;
			}
			// An unsuitable shaper or a gear undercut each ends the checks, so the SAP warning is
			// reached only when both pass.
			if (YUQT.QOA < 0.0)
			{
				result.JT((ITranslatableString0Parameters)UnsuitableShaper);
				return result;
			}
			if (LQQT)
			{
				result.ET((ITranslatableString0Parameters)UndercutByGear);
				return result;
			}
			if (base.XOV(result).EHGT)
			{
				return result;
			}
			if (!IsSapAboveFormDiameter)
			{
				result.JT((ITranslatableString0Parameters)SapBelowFormDiameter);
			}
			return result;
		}

		[SFL("Shaper SAP Diameter", MeasurementType.Length, new UVL[] { })]
		[Description("The diameter on the main blade that cuts the gear tip form diameter.")]
		[Category("Manufacturing Parameters")]
		public double WQQT
		{
			get
			{
				double baseLength = ShaperMeshing.RG;
				double rollLength = TipFormRollLength;
				// Returns NaN when IG·roll exceeds RG, else 2√(offset²+DGTT²). For example, RG 30,
				// roll 25, IG 1 and DGTT 40 give an offset of −5 and about 80.62.
				double offset = CGM.IG(RIV) * rollLength - baseLength;
				if (CGM.IG(RIV) * rollLength > baseLength)
				{
					return double.NaN;
				}
				double sapDiameter = 2.0 * Math.Sqrt(offset * offset + EIUT.DGTT * EIUT.DGTT);
				return sapDiameter;
			}
		}

		private bool IsSapAboveFormDiameter
		{
			get
			{
				// A set CPJT skips the comparison, and a NaN SAP counts as below the form
				// diameter.
				if (EIUT.BNL.CPJT)
				{
					return true;
				}
				double sapDiameter = WQQT;
				if (double.IsNaN(sapDiameter))
				{
					return false;
				}
				if (sapDiameter < EIUT.BNL.QWO)
				{
					return false;
				}
				return true;
			}
		}

		private double TipFormRollLength
		{
			get
			{
				// Math.Sqrt yields NaN if the second KWP.RT value exceeds the first.
				double rollLength = Math.Sqrt(KWP.RT(HMQT) - KWP.RT(CGM.DT(RIV) / 2.0));
				return rollLength;
			}
		}
	}
}
