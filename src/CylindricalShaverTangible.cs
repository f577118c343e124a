using System.Linq;

namespace CALLEMEX
{
	
	
	
	[System.ComponentModel.Description("Cylindrical Gear Shaver Tangible")]
	public sealed class BBD : XBD, KGM, JYM, EYM
	{
		public BBD(GBD design)
			: base(design as IYD)
		{
			return;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public BBD(CYD other)
			: base(other as IYD)
		{
			return;
		}

		[Utility.Property.ExpandableProperty("Design")]
		[System.ComponentModel.Browsable(false)]
		public GBD BNL
		{
			get
			{
				return base.BNL as GBD;
			}
		}

		/// <summary>
		/// Determines what form of the flank shape should be used based on the requirement, 
		/// the gear quality, the sampling angle, etc. Can return <c>null</c> if the 
		/// requirement is outside the range of the design.
		/// </summary>
		protected override GSM YNV(Gears.Manufacturing.Cylindrical.FlankSections section)
		{
			switch (section)
			{
				case Gears.Manufacturing.Cylindrical.FlankSections.TipCircle:
					// The tip section exists only while the main-profile end radius is below half
					// of System.Math.PI; otherwise the profile already reaches it and null is returned.
					MathUtility.DoubleRange tipRange = MathUtility.DoubleRange.CreateRangeExplicit(GOV.PXET, System.Math.PI / 2);
					if(GOV.PXET < System.Math.PI / 2)
						return NHE.QA(UZP.KOA, this.BNL.HWO/ 2, tipRange, false);
					break;
				case Gears.Manufacturing.Cylindrical.FlankSections.MainProfile:
					return this.GTQT;
			}
			return null;
		}

		public GSM GTQT
		{
			get
			{
				return
					this.YCUT.LT("InvoluteFlankShape", CreateInvoluteFlankShape);
			}
		}

		/// <summary>
		/// Need not calculate this each time since the process does not change.
		/// </summary>
		public override BBP SNV
		{
			get
			{
				BBP step;
				if (!this.YCUT.FT("ToNextRightCuttingSurface", out step))
					this.YCUT["ToNextRightCuttingSurface"] = step = BBP.TEUG(2 * System.Math.PI / RBO);
				return step;
			}
		}

		public override UZP HOV
		{
			get
			{
				// The start point lies on the axis at half of HWO, so HOV.ROA minus TOV.ROA is the
				// radial span used by ONV.
				return new UZP(0,BNL.HWO / 2);
			}
		}

		public override UZP TOV
		{
			get
			{
				return this.GTQT.ER;
			}
		}

		public override UZP GOV
		{
			get
			{
				return this.GTQT.JR;
			}
		}

		public double RBO
		{
			get
			{
				return this.BNL.SYO;
			}
		}


		CALLEMEX.Geometry.TwoD.InternalExternalType EYM.QBO
		{
			get { return this.BNL.QBO; }
		}

		double EYM.MBO
		{
			get { return this.BNL.MBO; }
		}

		public bool EBO
		{
			get { return (this.BNL as EYM).EBO; }
		}

		public double JRV
		{
			get { return this.BNL.JRV; }
		}

		public double XNV
		{
			get { return this.BNL.XNV; }
		}

		double JYM.LOV
		{
			get { return (this.BNL as JYM).LOV; }
		}

		double KGM.LOV => (this.BNL as JYM).LOV;

		public double QWO
		{
			get { return this.BNL.QWO; }
		}

		public override HSD QPV(ZZU settings, SBD controls)
		{
			return new ZZD(this, settings, controls);
		}

		protected override GSM UOV(Gears.Manufacturing.Cylindrical.FlankSections section)
		{
			// Any caller that reaches UOV on this shaver gets NotSupportedException; the shaver
			// answers through YNV alone.
			throw new System.NotSupportedException();
		}

		private YHE InvoluteShape
		{
			get
			{
				YHE shape;
				if (!this.YCUT.FT("involuteFlankShape", out shape))
					this.YCUT["involuteFlankShape"] = shape = new YHE(CGM.DT((EYM)this) / 2, System.Math.PI / 2 - CGM.NT(this, this.XNV));
				return shape;
			}
		}

		/// <summary>
		/// In the event that the gear does not have the full profile range,
		/// use this value for T.
		/// </summary>
		internal double DOJT
		{
			get
			{
				double result;
				if (!this.YCUT.FT("tForPointedTip", out result))
					this.YCUT["tForPointedTip" ] = result = InvoluteShape.FI(System.Math.PI /2);
				return result;
			}
		}

		public double HWO
		{
			get { return this.BNL.HWO; }
		}

		double KGM.TWO
		{
			get { return this.BNL.TWO; }
		}

		public override TBM ONV(params string[] options)
		{
			TBM result = new TBM();
			// Each measurement line is extended at both ends by 5% of the radial span between HOV
			// and TOV.
			double extend = 0.05 * (HOV.ROA - TOV.ROA);
			if (options.Contains("Measurements"))
				GBM.FT(result,
	GOV, GOV.GJUG(), UZP.KOA, extend, extend);
			return result;
		}

		private ETE CreateInvoluteFlankShape()
		{
			YHE shape = InvoluteShape;
			// The profile starts at half of QWO, so QWO acts as a diameter in the same units as
			// HWO.
			double startParameter = ((GSM)shape).BD(QWO / 2);
			// The end radius is clamped to no less than zero and no more than half of HWO, so a
			// pointed tip with DOJT beyond the outside radius still ends the profile at that
			// radius.
			double endParameter = ((GSM)shape).BD( System.Math.Max(0, System.Math.Min(DOJT, HWO / 2)));
			return ((ETE)shape).VJ(startParameter, endParameter,
				false);
		}
	}

	[System.ComponentModel.Description("Cylindrical Gear Worm Grinder Shape")]
	public sealed class ZBD : RBD
	{
		public ZBD(JBD design) : base(design as NWD)
		{
			return;
		}

		/// <summary>
		/// IYD II merely calls YNV.
		/// </summary>
		protected override GSM UOV(Gears.Manufacturing.Cylindrical.FlankSections section)
		{
			return this.YNV(section);
		}

		public override HSD QPV(ZZU settings, SBD controls)
		{
			return new LZD(this, settings, controls);
		}
	}

	/// <summary>
	/// Controls that cannot be controlled in CAD/CAM software and require external
	/// inspection equipment. Included in the process models because they are obligatory 
	/// for meeting gear specifications, even if not quite part of the "manufacturing"
	/// process.
	/// 
	/// Possibly more appropriate: Process Specifications
	/// </summary>
	[System.ComponentModel.Description("Manufacturing Process Controls")]
	public sealed class SBD : ODL<SBD>, QUL, CYO
	{
		public const string ITT = "Manufacturing Process Controls";

		public SBD()
		{
			return;
		}

		public SBD(SBD other)
		{
			// Copies state from the other instance through KUL.UT.
			KUL.UT<SBD>(this, other);
		}



		[UEV]
		private BSO changed = new BSO();

		static public readonly Utility.Translation.TranslatableString0Parameters XCU =
				(Utility.Translation.TranslatableString0Parameters)
					"Manufacturing Process Controls";


		[BJV("ToothThicknessSpecificationComplianceChecked")]
		private bool toothThicknessChecked;
		[SFL("Tooth Thickness Specification Compliance Checked?")]
		[System.ComponentModel.Description("Machine settings are verified by measurement" +
			" of the tooth thickness of the cut part. Without this verification, cutter" +
			" tolerances can cause the part tooth thickness to violate the specified" +
			" limits.")]
		public bool MTQT
		{
			get { return this.toothThicknessChecked; }
			set
			{ 
				// Setting the same value returns early, so the change notification fires only on a
				// real change.
				if (this.toothThicknessChecked == value)
					return;
				this.toothThicknessChecked = value;
				FYO.P((CYO)this);
			}
		}

		public BSO
			Changed
		{
			get { return this.changed; }
			set { this.changed = value; }
		}
	}

}
