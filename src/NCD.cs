/*
 * Derives from GCD, either passing TT to the base directly or first replacing it with a value
 * built from P, TT and GT.
 */
using System.ComponentModel;

namespace CALLEMEX
{
	//Straight Line Axial Geometry
	[DescriptionAttribute("Straight Line Axial Geometry")]
	public sealed class NCD : GCD
	{
		public NCD(double P, double TT) : base(P, TT) { }

		public NCD(double P, double TT, double GT, int DT) : base(P, PT(P, TT, GT), DT) { }

		private static double PT(double P, double TT, double GT)
		{
			// With P = 0 the tangent is zero, so the result is GT / 2 and TT has no effect.
			return System.Math.Tan(P) * TT / 2 + GT / 2;
		}

		protected override double MT(double P) { return P * System.Math.Tan(ET); }
	}
}
