/*
 * A ZDD built from convex and concave contact lines plus one rotation value, which is fixed at
 * construction and returned unchanged by the UT override.
 */
namespace CALLEMEX
{
	public sealed class LTD : ZDD
	{
		private readonly double m_Basic_Pinion_Rotation_Not_Measured_In_Rad;

		public override double UT
		{
			get
			{
				return this.m_Basic_Pinion_Rotation_Not_Measured_In_Rad;
			}
		}

		public LTD(KNM convex_Contact_Line, KNM concave_Contact_Line, GGD gP, double rotation)
			: base(convex_Contact_Line, concave_Contact_Line, gP)
		{
			this.m_Basic_Pinion_Rotation_Not_Measured_In_Rad = rotation;
		}
	}
}
