/*
 * Places a generated cutter so its point lies at a given radius and a given QOA distance. KU first
 * solves both cutter parameters together, RR against the radial residual and YQ against the
 * distance residual. If JZP.CD then flags the position or normal, it falls back to nested solving:
 * an outer search on YQ whose every step solves RR. Each evaluation writes the parameters into QK
 * and refreshes UM and EM through VU.
 */
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Cutter point with a given distance and radius.
	/// </summary>
	public class IED : LED
	{
		private readonly double distance;
		private readonly double radius;

		/// <summary>
		/// Initializes a new instance of the <see cref="IED"/> class.
		/// </summary>
		public IED(BMD parent, HNU kinematic, Gears.GearDesigns.Conical.ActiveConicalFlank flank, double distance, double radius) : base(parent, kinematic, flank)
		{
			this.distance = distance;
			this.radius = radius;
		}

		/// <summary>
		/// Initializes the <see cref="CJD"/>.
		/// </summary>
		protected override CJD OU()
		{
			CJD cutter = new CJD(this.NJ, this.RM);
			_ = cutter.UM;
			cutter.CM = true;
			return cutter;
		}

		/// <summary>
		/// Solves both cutter parameters, falling back to nested solving.
		/// </summary>
		protected override void KU()
		{
			this.QK.CM = true;
			// A NaN target would make every residual NaN, so solving is skipped and VE is called.
			if (double.IsNaN(this.distance) || double.IsNaN(this.radius))
			{
				VE();
				return;
			}
			SolveBoth();
			QZP position = this.UM;
			bool failed = JZP.CD(ref position);
			if (!failed)
			{
				EZP normal = this.EM;
				failed = JZP.CD(ref normal);
			}
			if (failed)
			{
				SolveDistance();
			}
		}

		/// <summary>
		/// The radius search runs from zero to 1.5 times SDL plus HUL; a sum of 40 gives 0 to 60.
		/// </summary>
		private DoubleRange RadialRange
		{
			get
			{
				return new DoubleRange(0, 1.5 * (this.VJ.SDL + this.VJ.HUL));
			}
		}

		private ZNP SearchArea
		{
			get
			{
				return new GBP(this.RadialRange, this.RK);
			}
		}

		/// <summary>
		/// Sets both cutter parameters and actualizes the position.
		/// </summary>
		public void QQ(double first, double second)
		{
			this.QK.QQ(first, second);
			VU();
		}

		private void SolveBoth()
		{
			// The solver is capped at 40 iterations. A null result, or one with CT set, calls VE,
			// and KU still checks the position afterwards.
			NRN solver = new NRN(new BRN(this.Residuals), this.SearchArea, 0.0000000001, 0.0000000001, 0.0000000001);
			solver.ST = 40;
			GRN result = solver.PG();
			if (result == null || result.CT)
			{
				VE();
			}
		}

		/// <summary>
		/// first drives QK.RR and second drives QK.YQ, matching the radial and RK axes of
		/// SearchArea.
		/// </summary>
		private GRN Residuals(double first, double second, params object[] p)
		{
			this.QK.RR = first;
			this.QK.YQ = second;
			VU();
			return new GRN(first, second, this.RadialResidual, this.DistanceResidual);
		}

		private double RadialResidual
		{
			get
			{
				QZP position = this.UM;
				return JZP.BT(ref position) - this.radius;
			}
		}

		private double DistanceResidual
		{
			get
			{
				return this.UM.QOA - this.distance;
			}
		}

		private void SolveDistance()
		{
			IRN solver = new IRN(new CRN(this.DistanceObjective), this.RK, 0.0000000001, 0.0000000001);
			solver.BU = 1.3;
			solver.QD(0);
			double result = solver.FU();
			if (double.IsNaN(result))
			{
				VE();
			}
		}

		/// <summary>
		/// Each outer step re-solves RR, which keeps the point on the target radius before the
		/// axial residual is read.
		/// </summary>
		private double DistanceObjective(double d, params object[] p)
		{
			this.QK.YQ = d;
			SolveRadius();
			return this.DistanceResidual;
		}

		private void SolveRadius()
		{
			IRN solver = new IRN(new CRN(this.RadialObjective), this.RadialRange, 0.0000000001, 0.0000000001);
			solver.QD(0.5 * this.VJ.IRL);
			double result = solver.FU();
			if (double.IsNaN(result))
			{
				VE();
			}
		}

		private double RadialObjective(double d, params object[] p)
		{
			this.QK.RR = d;
			VU();
			return this.RadialResidual;
		}
	}
}
