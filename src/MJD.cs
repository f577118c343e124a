using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
	/// <summary>
	/// A point of the wheel's fillet-flank boundary: the wheel flank cut by the blade where its
	/// flank starts (the end of the edge radius), on the toe or heel line or at an axial position.
	/// </summary>
	public sealed class MJD : JJD
	{
		private readonly Sections section;

		private readonly double axialPosition;

		public MJD(BMD P, ActiveConicalFlank TT, Sections GT) : base(P, TT)
		{
			section = GT;
		}

		public MJD(BMD P, ActiveConicalFlank TT, double GT) : base(P, TT)
		{
			section = Sections.Mean;
			axialPosition = GT;
		}

		protected override void KU()
		{
			QK.RR = FU.NECT(RM);
			YRN solver = new YRN(new CRN(Deviation), RK, 1E-07, 1E-10);
			solver.QD(0.0);
			double angle = solver.FU();
			if (double.IsNaN(angle))
			{
				VE();
				return;
			}
			QK.YQ = angle;
			VU();
		}

		private double Deviation(double d, params object[] p)
		{
			QK.YQ = d;
			VU();
			return LE(VJ, section, axialPosition);
		}
	}
}
