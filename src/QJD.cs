using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// A point of the wheel's meshing boundary: the wheel flank point whose conjugate pinion point
	/// lies on the pinion's face cone (the pinion tip meets the wheel there), on the toe or heel
	/// line or at an axial position of the wheel.
	/// </summary>
	public sealed class QJD : LED
	{
		private readonly Sections section;

		private readonly double axialPosition;

		public QJD(BMD P, ActiveConicalFlank TT, Sections GT) : base(P, P.UG, TT)
		{
			section = GT;
		}

		public QJD(BMD P, ActiveConicalFlank TT, double GT) : base(P, P.UG, TT)
		{
			section = Sections.Mean;
			axialPosition = GT;
		}

		protected override CJD OU()
		{
			return new CJD(NJ, RM);
		}

		protected override void KU()
		{
			YRN solver = new YRN(new CRN(Deviation), RK, 1E-07, 1E-10);
			solver.QD(0.0);
			double angle = solver.FU();
			if (double.IsNaN(angle) || double.IsNaN(Deviation(angle)))
			{
				VE();
			}
		}

		// The section condition on the wheel point whose conjugate is on the pinion tip, for a
		// cutter angle.
		private double Deviation(double d, params object[] p)
		{
			QK.YQ = d;
			IRN solver = new IRN(new CRN(TipResidual), QK.KR, 1E-07, 1E-07);
			solver.QD(0.5 * (QK.KR.Min + QK.KR.Max));
			QK.RR = solver.FU();
			VU();
			return LE(VJ, section, axialPosition);
		}

		// How far the conjugate pinion point lies inside the pinion's face cone.
		private double TipResidual(double d, params object[] p)
		{
			QK.RR = d;
			QK.JA();
			QZP wheelPoint = QK.UM;
			QZP pinionPoint = QK.KJ().LinearPosition;
			QK.JA();
			if (JZP.CD(ref wheelPoint))
			{
				return double.NaN;
			}
			return (pinionPoint.QOA + OJ.NRL) * Math.Tan(OJ.ARL) - JZP.BT(ref pinionPoint);
		}

		// The wheel's own flank point for the cutter parameters.
		protected override void VU()
		{
			QK.JA();
			AM(QK.UM, QK.EM);
		}
	}
}
