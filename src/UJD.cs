using System.Text;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// The motion at a wheel flank point in its meshing position, per unit pinion rotation: the
	/// sliding (the wheel's velocity relative to the pinion, with the relative angular velocity)
	/// and the rolling (the sum of both members' velocities and angular velocities).
	/// </summary>
	public sealed class UJD
	{
		private readonly bool valid;

		private readonly Vector6D sliding = new Vector6D();

		private readonly Vector6D rolling = new Vector6D();

		public UJD(JJD P)
		{
			EZP pinionAxis = EZP.COA, relativeRotation = EZP.COA, slidingVelocity = EZP.COA, normal = EZP.COA, filletNormal = EZP.COA;
			QZP point = QZP.COA;
			P.PM();
			valid = !JZP.CD(P.UM) && P.QK.JJ(ref pinionAxis, ref relativeRotation, ref slidingVelocity, ref point, ref normal, ref filletNormal);
			if (!valid)
			{
				sliding.LinearDirection = EZP.COA;
				sliding.Angular = EZP.COA;
				rolling.LinearDirection = EZP.COA;
				rolling.Angular = EZP.COA;
				return;
			}
			// The relative rotation is the wheel's rotation less the pinion's, the pinion turning
			// about its axis at unit speed.
			EZP wheelRotation = EZP.FUCT(relativeRotation, pinionAxis);
			EZP wheelVelocity = EZP.SOIT(wheelRotation, new EZP(point));
			sliding.LinearDirection = slidingVelocity;
			sliding.Angular = relativeRotation;
			rolling.LinearDirection = EZP.HVIT(EZP.SOIT(2.0, wheelVelocity), slidingVelocity);
			rolling.Angular = EZP.FUCT(wheelRotation, pinionAxis);
		}

		/// <summary>
		/// Whether the point meshes (its motion could be found).
		/// </summary>
		public bool OC => valid;

		/// <summary>
		/// Sliding: relative velocity and relative angular velocity.
		/// </summary>
		public Vector6D GF => sliding;

		/// <summary>
		/// Rolling: sum of the members' velocities and angular velocities.
		/// </summary>
		public Vector6D TF => rolling;

		/// <summary>
		/// Writes the sliding and rolling velocities of a grid of points as a table.
		/// </summary>
		public static void ZF(PRE P, string TT, UJD[,] GT)
		{
			var name = new StringBuilder(TT);
			name.Replace(" ", "");
			P.ONB(new WRE((MRE)new RQE(name.ToString()), 8, 1));
			P.AXPT(TT, 8);
			P.ONB("Row", "Column",
				"Sliding x" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
				"Sliding y" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
				"Sliding z" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
				"Sliding" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
				"Rolling" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
				"Relative Angular Velocity");
			for (int row = 0; row < GT.GetLength(0); row++)
			{
				for (int column = 0; column < GT.GetLength(1); column++)
				{
					UJD point = GT[row, column];
					EZP velocity = point.GF.LinearDirection;
					P.ONB(row + 1, column + 1,
						SCV.SD.CXY(velocity.QOA, true),
						SCV.SD.CXY(velocity.ROA, true),
						SCV.SD.CXY(velocity.IOA, true),
						SCV.SD.CXY(velocity.Length, true),
						SCV.SD.CXY(point.TF.LinearDirection.Length, true),
						SCV.VU.CXY(point.GF.Angular.Length, true));
				}
			}
		}
	}
}
