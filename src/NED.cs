using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// NED, generated point solved at a given section for a fixed second cutter parameter.
	/// </summary>
	public sealed class NED : QED
	{
		private KDD parent;
		private readonly Gears.GearDesigns.Conical.Sections specification;
		private readonly double meanDelta;
		private double secondParameter;
		private double firstParameter = double.NaN;

		/// <summary>
		/// Initializes a new instance of the <see cref="NED"/> class.
		/// </summary>
		public NED(KDD parent, double secondParameter, double distance) : base(parent.ZRGT)
		{
			this.VQ = parent;
			this.secondParameter = secondParameter;
			this.specification = Gears.GearDesigns.Conical.Sections.Mean;
			this.meanDelta = distance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NED"/> class.
		/// </summary>
		public NED(KDD parent, double secondParameter, Gears.GearDesigns.Conical.Sections section) : base(parent.ZRGT)
		{
			this.VQ = parent;
			this.secondParameter = secondParameter;
			this.specification = section;
		}

		/// <summary>
		/// Parent data.
		/// </summary>
		public KDD VQ
		{
			get
			{
				return this.parent;
			}

			set
			{
				this.parent = value;
			}
		}

		/// <summary>
		/// Gear data of the parent.
		/// </summary>
		public RNU OJ
		{
			get
			{
				return this.VQ.GAGT;
			}
		}

		/// <summary>
		/// Tooth data of the parent.
		/// </summary>
		public TMD LQ
		{
			get
			{
				return this.VQ.NPMT;
			}
		}

		/// <summary>
		/// Kinematic.
		/// </summary>
		public override HNU FU
		{
			get
			{
				return this.VQ.MQL;
			}
		}

		/// <summary>
		/// Runs the calculation when it has not been done yet.
		/// </summary>
		protected void WQ()
		{
			// Reading YQ or BQ triggers the solve once; CM is set inside UpdateKinematics, which
			// stops the getters from calling KU again.
			if (!this.CM)
			{
				KU();
			}
		}

		/// <summary>
		/// First cutter parameter.
		/// </summary>
		public double YQ
		{
			get
			{
				WQ();
				return this.firstParameter;
			}

			set
			{
				this.firstParameter = value;
			}
		}

		/// <summary>
		/// Second cutter parameter.
		/// </summary>
		public double BQ
		{
			get
			{
				WQ();
				return this.secondParameter;
			}

			set
			{
				this.secondParameter = value;
			}
		}

		/// <summary>
		/// Solves the point and moves it into tooth position.
		/// </summary>
		protected override void KU()
		{
			ZQ();
			QZP position = this.UM;
			if (!JZP.CD(ref position))
			{
				EZP normal = this.EM;
				if (!JZP.CD(ref normal))
				{
					position = this.UM;
					this.UM = JZP.CT(ref position, this.VQ.HOMT);
					normal = this.EM;
					this.EM = normal.WJUG(this.VQ.HOMT);
				}
			}
		}

		/// <summary>
		/// Solves the first cutter parameter.
		/// </summary>
		protected void ZQ()
		{
			YRN solver = new YRN(new CRN(this.Deviation), this.VQ.ZVMT, 0.0000001, 0.0000000001);
			solver.QD(0);
			this.YQ = solver.FU();
		}

		private double Deviation(double d, params object[] p)
		{
			// The backing field must hold d before UpdateKinematics runs; UpdateKinematics reads
			// it directly so it does not go back through WQ.
			this.YQ = d;
			UpdateKinematics();
			double val = LE(OJ, this.specification, this.meanDelta);
			return val;
		}

		private void UpdateKinematics()
		{
			// CM is set before BQ is read, which keeps the BQ getter from starting a nested solve.
			this.CM = true;
			// The first parameter is negated and Coast selects the flank direction; WR in OED
			// passes its values to the kinematic in the same way.
			this.JE = this.FU.YECT(-this.firstParameter, this.BQ, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast);
			this.EE = this.FU.ZECT(-this.firstParameter, this.BQ, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast, this.OJ.YSRT);
			this.VQ.ZPMT.HG(this);
		}
	}
}
