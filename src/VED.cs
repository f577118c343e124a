using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// VED, generated point solved at a given section over both cutter parameters.
	/// </summary>
	public sealed class VED : OED
	{
		private readonly Gears.GearDesigns.Conical.Sections inspectionSection;

		/// <summary>
		/// Initializes a new instance of the <see cref="VED"/> class.
		/// </summary>
		public VED(KDD parent, double distance) : base(parent, 0, 0)
		{
			this.inspectionSection = Gears.GearDesigns.Conical.Sections.Mean;
			this.AG = distance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VED"/> class.
		/// </summary>
		public VED(KDD parent, Gears.GearDesigns.Conical.Sections section) : base(parent, 0, 0)
		{
			this.inspectionSection = section;
		}

		/// <summary>
		/// Finishup work after being solved.
		/// </summary>
		protected override void KU()
		{
			Solve();
			QZP position = this.UM;
			// The tooth transform is applied only when both position and normal pass the CD check;
			// otherwise they are left unchanged.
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

		private double SectionDeviation
		{
			get
			{
				double val = LE(OJ, this.inspectionSection, this.AG);
				return val;
			}
		}

		/// <summary>
		/// Solve both cutter parameters using nonlinear solver.
		/// </summary>
		private void Solve()
		{
			// The second parameter is searched symmetrically around zero, out to the maximum of
			// JR.
			DoubleRange range = new DoubleRange(-this.JR.Max, this.JR.Max);
			NRN solver = new NRN(new BRN(this.Residuals), new GBP(this.QR, range), 0.0000001, 0.0000001, 0.00000001);
			GRN result = solver.PG();
			if (result == null)
			{
				VE();
			}
		}

		/// <exclude/>
		private GRN Residuals(double first, double second, params object[] p)
		{
			this.YQ = first;
			this.RR = second;
			WR();
			CU();
			// The two residuals are the section deviation and ZM, and both are computed after WR
			// and CU have updated the state.
			return new GRN(first, second, this.SectionDeviation, this.ZM);
		}
	}
}
