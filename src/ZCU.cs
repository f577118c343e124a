/*
 * Derives a worm's geometry from its stored reference diameter, start count (kept in SYO through
 * CSRT), addendum choice and clearance and fillet factors, together with QTGT.HSRT and the shift
 * GearSet.ESRT. Those values feed lead angles, pitches, thicknesses, depths, tip diameter and face
 * width. CreateProfile builds the transverse cross-section. It samples the straight axial flank
 * and its fillet, turns each axial offset into a rotation by the lead, closes the tooth with tip
 * and root arcs, and repeats it for each start. PCO extrudes that section with twist WSRT. It
 * falls back to an SNM cylinder when QTGT.SBRT() is false or the profile reports SQIT, and
 * updateValidityMessage reports the same SQIT case.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
	using Element = CEN;
	using Vector = EZP;
	using Point = UZP;

	[Description("Worm Design")]
	public sealed class ZCU : HFU
	{
		[BJV("AddendumFactor")]
		private Gears.WormAddendumFactor addendumFactor;

		[BJV("ReferenceDiameter")]
		private double referenceDiameter = 0.096;
		private static readonly Utility.Translation.TranslatableString0Parameters cannotDrawMessage = "The worm gear design cannot be drawn in the 3D view with the current geometry inputs.";

		[BJV("ClearanceFactor")]
		private double clearanceFactor = 0.2;

		[BJV("FilletRadiusFactor")]
		private double filletRadiusFactor = 0.3;

        public ZCU(LCU parent)
            : base(parent)
        {
            CSRT = 1;
            this.UVD = "Worm";
        }

        public ZCU(LCU parent, XmlElement element)
            : base(parent, element)
        {
        }

		[SFL("Reference Diameter", "d<sub>1</sub>", MeasurementType.Length)]
		public override double YDL
		{
			get
			{
				return this.referenceDiameter;
			}
			set
			{
				this.referenceDiameter = value;
				// KSRT's setter also comes through here, so changing the diameter factor stores a
				// new diameter and calls LTGT.
				LTGT();
			}
		}

		[SFL("Diameter Factor", "q", MeasurementType.Dimensionless)]
		public double KSRT
		{
			get
			{
				return YDL / QTGT.HSRT;
			}
			set
			{
				YDL = value * QTGT.HSRT;
			}
		}

		[SFL("Worm Starts", "Z<sub>1</sub>", MeasurementType.Enumeration)]
		public int CSRT
		{
			get
			{
				return SYO;
			}
			set
			{
				SYO = value;
				LTGT();
			}
		}

		public override bool BDL
		{
			get
			{
				return true;
			}
		}

		private TFU Wheel
		{
			get
			{
				return GearSet.DAGT;
			}
		}
		private WCU GearSet
		{
			get
			{
				return (WCU)(object)VUV.DG<CCU>(JTGT);
			}
		}
		[SFL("Reference Lead Angle", "&gamma;", MeasurementType.Angle)]
		public double XSRT
		{
			get
			{
				// One start with KSRT 10 gives atan(0.1) ≈ 0.0997 rad.
				return System.Math.Atan((double)CSRT / KSRT);
			}
		}
		[SFL("Axial Pitch", "P<sub>x1</sub>", MeasurementType.Length)]
		public double NGUT
		{
			get
			{
				return Math.PI * QTGT.HSRT;
			}
		}
		[SFL("Lead", "P<sub>z1</sub>", MeasurementType.Length)]
		public double ECJT
		{
			get
			{
				return NGUT * (double)CSRT;
			}
		}
		[SFL("Axial Thickness", "s&#x304;<sub>x1</sub>", MeasurementType.Length)]
		public double ASRT
		{
			get
			{
				return 0.5 * Math.PI * QTGT.HSRT;
			}
		}
        [SFL("Normal Thickness", "s&#x304;<sub>n1</sub>", MeasurementType.Length)]
		public double XNV
		{
			get
			{
				return ASRT * System.Math.Cos(XSRT);
			}
		}
		[SFL("Working Pitch Diameter", "d<sub>1</sub>'", MeasurementType.Length)]
		public override double ZDL
		{
			get
			{
				// The shift enlarges the working diameter: HSRT 0.004, KSRT 10 and ESRT 0.25 give
				// 0.004 × 10.5 = 0.042. ISRT uses the same denominator.
				return QTGT.HSRT * (KSRT + 2.0 * GearSet.ESRT);
			}
		}
		[SFL("Working Pitch Lead Angle", "&gamma;'", MeasurementType.Angle)]
		public double ISRT
		{
			get
			{
				return System.Math.Atan((double)CSRT / (KSRT + 2.0 * GearSet.ESRT));
			}
		}
		[SFL("Addendum", "h<sub>a1</sub>", MeasurementType.Length)]
		public override double SDL
		{
			get
			{
				return OWHT * QTGT.HSRT;
			}
		}
		[SFL("Dedendum", "h<sub>f1</sub>", MeasurementType.Length)]
		public override double HUL
		{
			get
			{
				return (OWHT + OSRT) * QTGT.HSRT;
			}
		}
		[SFL("Clearance", "c", MeasurementType.Length)]
		public double OQL
		{
			get
			{
				return OSRT * QTGT.HSRT;
			}
		}
		[SFL("Fillet Radius", "&rho;<sub>f</sub>", MeasurementType.Length)]
		public double KHTT
		{
			get
			{
				return VSRT * QTGT.HSRT;
			}
		}
		[SFL("Tip Diameter", "d<sub>a1</sub>", MeasurementType.Length)]
		public double HWO
		{
			get
			{
				return this.referenceDiameter + 2.0 * SDL;
			}
		}
		[SFL("Face Width", "b<sub>1</sub>", MeasurementType.Length)]
        [ReadOnly(true)]
        public override double JRV
		{
			get
			{
				// Depends on the wheel's tooth count: 42 teeth and HSRT 0.004 give 2.5 × 0.004 ×
				// √43 ≈ 0.0656. The stored setter value is not read back.
				return 2.5 * QTGT.HSRT * System.Math.Sqrt((double)(Wheel.SYO + 1));
			}
			set
			{
				base.JRV = value;
			}
		}

		public override void NTL(XmlElement element)
		{
			HRV.NT(element, "WormGearType", "Worm");
			base.NTL(element);
		}

		public double OWHT
		{
			get
			{
				// Only Normal maps to 1.0; every other enum value reads as 0.8. The setter maps
				// exactly 1.0 to Normal and any other number, such as 0.9, to Stub, which then
				// reads back as 0.8.
				if (addendumFactor == Gears.WormAddendumFactor.Normal)
				{
					return 1.0;
				}
				return 0.8;
			}
			set
			{
				if (value == 1.0)
				{
					addendumFactor = Gears.WormAddendumFactor.Normal;
					return;
				}
				addendumFactor = Gears.WormAddendumFactor.Stub;
			}
		}
		[SFL("Addendum Factor", "h<sup>*</sup><sub>a</sub>", MeasurementType.Dimensionless)]
		public Gears.WormAddendumFactor PSRT
		{
			get
			{
				return addendumFactor;
			}
			set
			{
				addendumFactor = value;
			}
		}
		[SFL("Working Depth Factor", "h'<sup>*</sup>", MeasurementType.Dimensionless)]
		public double NSRT
		{
			get
			{
				return 2.0 * OWHT;
			}
		}
		[SFL("Clearance Factor", "c<sup>*</sup>", MeasurementType.Dimensionless)]
		public double OSRT
		{
			get
			{
				return clearanceFactor;
			}
			set
			{
				// Both bounds are inclusive. On a throw, the stored factor is left unchanged.
				if (value > 0.35 || value < 0.15)
				{
					throw new System.ArgumentException("Clearance factor must be between 0.15 and 0.35 inclusive");
				}
				clearanceFactor = value;
			}
		}
		[SFL("Fillet Radius Factor", "&rho;<sup>*</sup><sub>f</sub>", MeasurementType.Dimensionless)]
		public double VSRT
		{
			get
			{
				return filletRadiusFactor;
			}
			set
			{
				if (value > 0.4 || value < 0.2)
				{
					throw new System.ArgumentException("Fillet radius factor must be between 0.2 and 0.4 inclusive");
				}
				filletRadiusFactor = value;
			}
		}

		public override COM PCO(bool detailed)
		{
			if (QTGT.SBRT())
			{
				Element profile = CreateProfile();
				// The SQIT case is the same one that updateValidityMessage reports. In that case a
				// plain cylinder stands in for the solid.
				if (profile.SQIT)
				{
					return new SNM(YDL, this.JRV);
				}
				OVM solid = new OVM(profile, this.JRV, WSRT);
				QLP placement = solid.AZL;
				QZP origin = placement.LJIT;
				Vector offset = new Vector(0.0, 0.0, this.JRV / 2.0);
				placement.LJIT = QZP.HVIT(ref origin, ref offset);
				return solid;
			}
			return new SNM(YDL, this.JRV);
		}

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            if (this.CreateProfile().SQIT)
            {
                status.JT(cannotDrawMessage);
            }
        }

        private Element CreateProfile()
		{
			Element profile = new Element();
			Element axialFlank = new Element();
			Element axialFillet = new Element();
			Element toothOutline = new Element();
			Element transverseFlank = new Element();
			Element transverseFillet = new Element();
			Element tipArc = new Element();
			Element rootArc = new Element();
			double halfPitchAngle = Math.PI / (double)CSRT;
			double pitchAngle = 2.0 * Math.PI / (double)CSRT;
			// The straight flank stops where the root fillet of radius KHTT begins. tipThickness
			// narrows ASRT by the addendum on both flanks. For example, 0.006283 − 2 × 0.004 ×
			// 0.364 ≈ 0.00337.
			double flankDepth = SDL + HUL - KHTT * (1.0 - System.Math.Sin(QTGT.TSRT));
			double tipThickness = ASRT - 2.0 * SDL * System.Math.Tan(QTGT.TSRT);
			double depthStep = flankDepth / 10.0;
			double filletStep = (Math.PI / 2.0 - QTGT.TSRT) / 10.0;
			double depth = 0.0;
			while (depth < flankDepth)
			{
				// Each point's first coordinate is a radius from the tip inward. The second is the
				// axial half-thickness, which widens by tan α per unit depth. The strict test
				// leaves the point at flankDepth itself to the fillet loop.
				axialFlank.FGO(HWO / 2.0 - depth, 0.5 * tipThickness + depth * System.Math.Tan(QTGT.TSRT));
				depth += depthStep;
			}
			double filletAngle = 0.0;
			while (filletAngle <= Math.PI / 2.0 - QTGT.TSRT)
			{
				// At filletAngle 0 this equals the flank point at flankDepth. At π/2 − α the
				// radius reduces to HWO/2 − SDL − HUL, the root radius.
				axialFillet.FGO(HWO / 2.0 - SDL - HUL + KHTT * (1.0 - System.Math.Sin(QTGT.TSRT + filletAngle)), 0.5 * tipThickness + flankDepth * System.Math.Tan(QTGT.TSRT) + KHTT * System.Math.Cos(QTGT.TSRT) - KHTT * System.Math.Cos(QTGT.TSRT + filletAngle));
				filletAngle += filletStep;
			}
			double angle = 0.0;
			foreach (Point point in axialFlank)
			{
				// The lead ECJT is π·HSRT·CSRT, so this is 2π·axial/lead. For example, axial
				// 0.0017 with HSRT 0.004 and 2 starts gives 0.0034/0.008 ≈ 0.42 rad.
				angle = 2.0 * point.ROA / (QTGT.HSRT * CSRT);
				transverseFlank.FGO(point.QOA * System.Math.Cos(angle), point.QOA * System.Math.Sin(angle));
			}
			foreach (Point point2 in axialFillet)
			{
				angle = 2.0 * point2.ROA / (QTGT.HSRT * CSRT);
				transverseFillet.FGO(point2.QOA * System.Math.Cos(angle), point2.QOA * System.Math.Sin(angle));
			}
			HBM rootArcShape = new HBM(Point.KOA, VUV.WT<Point>(transverseFillet).XEY, VUV.WT<Point>(transverseFillet).PXET, halfPitchAngle - VUV.WT<Point>(transverseFillet).PXET);
			// 10 / CSRT is integer division: 3 starts give 3, and more than 10 starts give 0.
			rootArc.ZXIT(rootArcShape.HM(10 / CSRT, true));
			HBM tipArcShape = new HBM(Point.KOA, VUV.DG<Point>(transverseFlank).XEY, 0.0, VUV.DG<Point>(transverseFlank).PXET);
			tipArc.ZXIT(tipArcShape.HM(10, true));
			toothOutline.ZXIT(tipArc);
			toothOutline.ZXIT(transverseFlank);
			toothOutline.ZXIT(transverseFillet);
			toothOutline.ZXIT(rootArc);
			profile = VMN.NT(VMN.PT(toothOutline));
			profile.ZXIT(toothOutline);
			double rotation = 0.0;
			rotation += (Math.PI - pitchAngle) / 2.0;
			rotation += WSRT / 2.0;
			// Acos yields a value only while Wheel.JRV does not exceed referenceDiameter × 1.2.
			// The sign flips for right hand.
			double handAngle = System.Math.Acos(Wheel.JRV / (this.referenceDiameter * 1.2));
			if (YSRT == Gears.Hand.Right)
			{
				handAngle = -handAngle;
			}
			rotation += handAngle;
			profile.NNUG(rotation);
			Element tooth = profile.MJY();
			// tooth is rotated again on each pass, so the appended copies sit at 1 to CSRT−1 pitch
			// angles. With one start the loop does not run.
			for (int i = 1; i < CSRT; i++)
			{
				tooth.NNUG(pitchAngle);
				profile.ZXIT(tooth.MJY());
			}
			return profile;
		}

		public double WSRT
		{
			get
			{
				// Total rotation over the face width: with JRV 0.0656 and lead 0.0251 it is ≈ 16.4
				// rad. It is negative for left hand.
				double twist = 2.0 * Math.PI * this.JRV / ECJT;
				if (YSRT == Gears.Hand.Left)
				{
					twist = -twist;
				}
				return twist;
			}
		}

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                yield return () => SYO;
            }
        }

        public override double MGL
        {
            get
            {
                return HWO;
            }
        }

        protected override double JGL
        {
            get
            {
                // This is π/2 minus the absolute reference lead angle, giving the helix angle.
                return Math.PI / 2.0 - System.Math.Abs(XSRT);
            }
        }

        public override double KGL
        {
            get
            {
                return HWO;
            }
        }
    }
}
