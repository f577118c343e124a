/*
 * Computes a worm wheel's geometry from its tooth count SYO, QTGT.HSRT and values read from the
 * worm (ZCU) and gear set (WCU), both found through JTGT. PCO then builds the 3D body: when
 * QTGT.SBRT() is true, it extrudes a profile taken from the cached tooth model MHKT with twist
 * GHKT and ratio TipRadiusRatio; otherwise it returns a plain SNM of reference diameter and face
 * width. The involute curve EHKT is cached under the fixed key "Involute". The tooth model is
 * cached under "WormWheel" plus Name.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Xml;

namespace CALLEMEX
{
	using Element = CEN;

	[Description("Worm Wheel Design")]
	public sealed class TFU : HFU
	{
		public TFU(LCU parent)
			: base(parent)
		{
			SYO = 42;
			this.UVD = "Wheel";
		}

		public TFU(LCU parent, XmlElement element)
			: base(parent, element)
		{
		}

		public override bool BDL
		{
			get
			{
				return false;
			}
		}

		private ZCU Worm
		{
			get
			{
				return GearSet.GSRT;
			}
		}
		private WCU GearSet
		{
			get
			{
				return (WCU)(object)VUV.DG<CCU>(JTGT);
			}
		}
		[SFL("Addendum", "h<sub>a2</sub>", MeasurementType.Length)]
		public override double SDL
		{
			get
			{
				// With QTGT.HSRT 0.004, Worm.OWHT 1.0 and GearSet.ESRT 0.25, the addendum is 1.25
				// × 0.004 = 0.005.
				return (Worm.OWHT + GearSet.ESRT) * QTGT.HSRT;
			}
		}
		[SFL("Dedendum", "h<sub>f2</sub>", MeasurementType.Length)]
		public override double HUL
		{
			get
			{
				// Same inputs with Worm.OSRT 0.2 give 0.95 × 0.004 = 0.0038. ESRT moves depth from
				// dedendum to addendum, so SDL + HUL stays (2·OWHT + OSRT)·HSRT.
				return (Worm.OWHT + Worm.OSRT - GearSet.ESRT) * QTGT.HSRT;
			}
		}
		[SFL("Reference Diameter", "d<sub>2</sub>", MeasurementType.Length)]
		[Browsable(false)]
		public override double YDL
		{
			get
			{
				// The reference diameter is derived from the tooth count, for example 0.004 × 42 =
				// 0.168, so it cannot be set.
				return QTGT.HSRT * SYO;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		[SFL("Reference Helix Angle", "&beta;<sub>2</sub>", MeasurementType.Angle)]
		public double ZSRT
		{
			get
			{
				return Worm.ISRT;
			}
		}
		[SFL("Mean Helix Angle", "&beta;<sub>m2</sub>", MeasurementType.Angle)]
		public double SSRT
		{
			get
			{
				return Worm.XSRT;
			}
		}
		[SFL("Mean Diameter", "d<sub>m2</sub>", MeasurementType.Length)]
		public double BHS
		{
			get
			{
				return (SYO + 2.0 * GearSet.ESRT) * QTGT.HSRT;
			}
		}
		[SFL("Throat Tip Diameter", "d<sub>a2</sub>", MeasurementType.Length)]
		public double HHKT
		{
			get
			{
				return YDL + 2.0 * SDL;
			}
		}
		[SFL("Outer Diameter", "d<sub>e2</sub>", MeasurementType.Length)]
		public double FKO
		{
			get
			{
				return HHKT + QTGT.HSRT;
			}
		}
		[SFL("Face Width", "b<sub>2</sub>", MeasurementType.Length)]
        [ReadOnly(true)]
        public override double JRV
		{
			get
			{
				// With a worm diameter factor KSRT of 10: 2 × 0.004 × (0.5 + √11) ≈ 0.0305. The
				// getter never reads the value stored by the setter.
				return 2.0 * QTGT.HSRT * (0.5 + System.Math.Sqrt(Worm.KSRT + 1.0));
			}
			set
			{
				base.JRV = value;
			}
		}
		[SFL("Throat Radius", "r<sub>g2</sub>", MeasurementType.Length)]
		public double THKT
		{
			get
			{
				return GearSet.HDUT - 0.5 * HHKT;
			}
		}
		[SFL("Working Pitch Diameter", "d<sub>2</sub>'", MeasurementType.Length)]
		public override double ZDL
		{
			get
			{
				return 2.0 * GearSet.HDUT - Worm.ZDL;
			}
		}
		[SFL("Whole Depth", "h<sub>2</sub>", MeasurementType.Length)]
		public override double TUL
		{
			get
			{
				return base.TUL;
			}
		}
		[SFL("Root Diameter", "d<sub>f2</sub>", MeasurementType.Length)]
		public override double TWO
		{
			get
			{
				return base.TWO;
			}
		}

		public override void NTL(XmlElement element)
		{
			HRV.NT(element, "WormGearType", "Wheel");
			base.NTL(element);
		}

		public override COM PCO(bool detailed)
		{
			if (QTGT.SBRT())
			{
				Element profile = VMN.PT(MHKT.NXAT);
				profile.INUG();
				OVM solid = new OVM(profile, this.JRV, this.GHKT, this.TipRadiusRatio);
				QLP placement = solid.AZL;
				QZP origin = placement.LJIT;
				EZP offset = new EZP(0.0, 0.0, this.JRV / 2.0);
				placement.LJIT = QZP.HVIT(ref origin, ref offset);
				return solid;
			}
			return new SNM(YDL, this.JRV);
		}

		public double GHKT
		{
			get
			{
				// Twist across the face width: arc JRV·tan β over radius YDL/2. With JRV 0.0305,
				// YDL 0.168 and tan β 0.1, this gives 2 × 0.0305 / 0.168 × 0.1 ≈ 0.0363 rad.
				return 2.0 * this.JRV / YDL * System.Math.Tan(SignedHelixAngle);
			}
		}

		private double SignedHelixAngle
		{
			get
			{
				if (YSRT == Gears.Hand.Right)
				{
					return SSRT;
				}
				return -SSRT;
			}
		}

		private double TipRadiusRatio
		{
			get
			{
				double wormTipRadius = GearSet.GSRT.HWO / 2.0;
				double halfFaceWidth = this.JRV / 2.0;
				// This is the sag of the worm tip circle across half the face width. With r 0.024
				// and half width 0.01525, depth ≈ 0.0055; with HHKT/2 0.089, the ratio ≈ 0.938.
				double depth = wormTipRadius - System.Math.Sqrt(wormTipRadius * wormTipRadius - halfFaceWidth * halfFaceWidth);
				return 1.0 - depth / (HHKT / 2.0);
			}
		}
		public ERM MHKT
		{
			get
			{
				ERM gear;
				if (!base.Cache.FT("WormWheel" + this.Name, out gear))
				{
					base.Cache["WormWheel" + this.Name] = (gear = ERM.QXAT(this.IHTT, this.Name + " Gear"));
				}
				return gear;
			}
		}

		public KRM IHTT
		{
			get
			{
				double startRoll = EHKT.LQ(EHKT.TRange.Min).PXET;
				GSM flank = XTE.PN(EHKT.ER, startRoll, startRoll + EHKT.ER.PXET - Math.PI / 2.0);
				Proflare toothForm = new Proflare((double)this.SYO)
				{
					MainProfile = EHKT,
					FilletProfile = flank
				};
				KRM model = new KRM(toothForm, 15, 5, 5, 1);
				model.UG = this;
				return model;
			}
		}
		public ETE EHKT
		{
			get
			{
				ETE involute;
				if (!base.Cache.FT("Involute", out involute))
				{
					double baseDiameter = YDL * System.Math.Cos(QTGT.TSRT);
					YHE involuteCurve = new YHE(baseDiameter / 2.0, InvoluteStartAngle(baseDiameter));
					double startDiameter = YDL - 2.0 * HUL;
					// No involute exists inside the base circle, so a root below it is raised to
					// the base diameter.
					if (startDiameter < baseDiameter)
					{
						startDiameter = baseDiameter;
					}
					// Roll is √(d² − db²)/db. With db 0.15787 and start 0.1604, this gives ≈
					// 0.180. The throat tip 0.178 gives ≈ 0.521.
					double startRoll = System.Math.Sqrt(startDiameter * startDiameter - baseDiameter * baseDiameter) / baseDiameter;
					double endRoll = System.Math.Sqrt(HHKT * HHKT - baseDiameter * baseDiameter) / baseDiameter;
					base.Cache["Involute"] = (involute = involuteCurve.VJ(involuteCurve.SA(startRoll), involuteCurve.SA(endRoll), false));
				}
				return involute;
			}
		}

		private double InvoluteStartAngle(double diameter)
		{
			// ThicknessAtDiameter is linear in diameter, so the diameter cancels here. The angle
			// is only that factor divided by ZBV.
			double thicknessAngle = ThicknessAtDiameter(diameter) / (this.ZBV * diameter);
			return 0.5 * Math.PI - thicknessAngle;
		}

		private double ThicknessAtDiameter(double diameter)
		{
			// This sums inv(α) and the shifted half tooth angle (π/2 + 2x·tan α)·m/d2.
			double factor = XBP.NU(QTGT.TSRT) + (0.5 * Math.PI + 2.0 * GearSet.ESRT * System.Math.Tan(QTGT.TSRT)) * QTGT.HSRT / YDL;
			return factor * diameter;
		}

		public override double MGL
		{
			get
			{
				return HHKT;
			}
		}

		protected override double JGL
		{
			get
			{
				return SSRT;
			}
		}

		public override double KGL
		{
			get
			{
				return HHKT;
			}
		}
	}
}
