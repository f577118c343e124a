using System.Runtime.CompilerServices;

using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// This class handles calculations of point defined in known flank expanded with earlier definitions.
	/// </summary>
	public sealed class PED : OED
	{
		private readonly Gears.GearDesigns.Conical.Sections processingSection;

		/// <summary>
		/// Initializes a new instance of the <see cref="PED"/> class.
		/// </summary>
		public PED(KDD parent, Gears.GearDesigns.Conical.Sections section)
			: base(parent, double.NaN, double.NaN)
		{
			this.processingSection = section;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PED"/> class.
		/// </summary>
		public PED(KDD parent, double distance)
			: base(parent, double.NaN, distance)
		{
			this.processingSection = Gears.GearDesigns.Conical.Sections.Mean;
		}

		/// <summary>
		/// Finishup works after beign solved.
		/// </summary>
		protected override void KU()
		{
			// RR must be taken from the kinematic before NQ runs, because the deviation depends on
			// it.
			RR = this.FU.NECT(this.RM);
			NQ();
			// AG is overwritten with the solved axial value and XG with the radius, so later reads
			// see the solved point and not the requested distance.
			AG = this.UM.QOA;
			QZP tmp = UM;
			this.XG = JZP.BT(ref tmp);
			tmp = UM;
			// The point is moved into tooth position only after AG and XG are read, so both are
			// recorded before that move.
			UM = JZP.CT(ref tmp, this.VQ.HOMT);
			EM = EM.WJUG(this.VQ.HOMT);
		}

		/// <summary>
		/// Implementation to invoke plane intersection with teeth system.
		/// </summary>
		protected void NQ()
		{
			YRN solver = new YRN(new CRN(Deviation), this.QR, 0.0000001, 0.0000000001);
			solver.QD(0);
			solver.UE = 1;
			var k = solver.FU();
			if (double.IsNaN(k))
			{
				VE();
			}
		}

		/// <summary>
		/// Helper function for nonlinear solver,
		/// that finds Y and normal where over function area.
		/// </summary>
		private double Deviation(double d, params object[] p)
		{
			// AG is the target in the Mean case; the section constructor starts it as NaN, which
			// only matters for Mean.
			this.YQ = d;
			WR();
			double val = LE(OJ, this.processingSection, this.AG);
			return val;
		}
	}
}
