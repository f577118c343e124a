using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// A point of the wheel's sliding characteristic line: the wheel flank point, in its meshing
	/// position, where the sliding velocity has no component along the profile (the profile
	/// sliding changes sign there), on the toe or heel line or at an axial position of the wheel.
	/// </summary>
	public sealed class FJD : LED
	{
		private readonly Sections section;

		private readonly double axialPosition;

		public FJD(BMD P, ActiveConicalFlank TT, Sections GT) : base(P, P.UG, TT)
		{
			section = GT;
		}

		public FJD(BMD P, ActiveConicalFlank TT, double GT) : base(P, P.UG, TT)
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

		private double Deviation(double d, params object[] p)
		{
			QK.YQ = d;
			IRN solver = new IRN(new CRN(ProfileSliding), QK.KR, 1E-07, 1E-07);
			solver.QD(0.5 * (QK.KR.Min + QK.KR.Max));
			QK.RR = solver.FU();
			VU();
			return LE(VJ, section, axialPosition);
		}

		// The sliding velocity along the profile at the meshing position: along the flank tangent
		// that points away from the wheel axis.
		private double ProfileSliding(double d, params object[] p)
		{
			QK.RR = d;
			EZP axis = EZP.COA, velocity = EZP.COA, sliding = EZP.COA, normal = EZP.COA, filletNormal = EZP.COA;
			QZP point = QZP.COA;
			if (!QK.JJ(ref axis, ref velocity, ref sliding, ref point, ref normal, ref filletNormal))
			{
				return double.NaN;
			}
			double radius = JZP.BT(ref point);
			EZP radial = new EZP(0.0, point.ROA / radius, point.IOA / radius);
			EZP profile = EZP.HVIT(radial, EZP.SOIT(radial.NT(normal), normal));
			return sliding.NT(profile);
		}

		// The wheel's own flank point for the cutter parameters.
		protected override void VU()
		{
			QK.JA();
			AM(QK.UM, QK.EM);
		}
	}
}
