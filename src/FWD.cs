/*
 * Holds a rolled length at a diameter, together with the normal thickness it was found from. UT
 * finds the arc at the tip with MT, builds a curve from that tip point to the point at diameter
 * GT, and measures the rolled length at radius GT/2. RT adds the offset QT, which comes from
 * CGM.KG for the stored diameter and thickness.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Holds the rolled length and related values of a cutter design.
	/// </summary>
	public sealed class FWD
	{
		#region Fields

		private readonly EYM design;
		private readonly double normalThickness;
		private double diameter, rolledLength;

		#endregion
		#region Constructors

		/// <summary>
		/// Initialises a new design from the passed in parameters.
		/// </summary>
		/// <param name="P"></param>
		public FWD( EYM P, double TT, double GT, double DT )
		{
			// TT becomes the rolled length, GT becomes the diameter and DT becomes the normal
			// thickness.
			design = P; JT=TT; ET=GT; normalThickness = DT;
		}

		public static FWD UT( KGM P, double TT, double GT )
		{
			double tipDiameter = P.HWO, thickness = P.XNV, tipArc = MT( P, TT, GT, thickness, tipDiameter );
			// The curve runs from the tip point at the computed arc to the point at diameter GT
			// that CGM.RG gives for the thickness.
			YHE curve = YHE.WA( CGM.JU( P, tipDiameter, tipArc ), CGM.JU( P, GT, CGM.RG( P, GT, thickness ) ) );
			// The rolled length is measured at the curve point for radius GT/2.
			double rolled = Proflare.OJ( curve, true ).OG( curve.BD( GT / 2 ) );
			return new FWD( P, rolled, GT, thickness );
		}

		public static double MT( EYM P, double TT, double GT, double DT, double UT )
		{
			// Works out Cb = asin(GT·sin(TT + RG/GT)/UT) and returns UT·(Cb − TT). When GT equals
			// UT, Cb is TT plus the tooth angle, so the result is UT times the tooth angle. An
			// Asin argument above 1 gives NaN.
			double tooth_angle = CGM.RG( P, GT, DT ) / GT, jt = TT, Cb = System.Math.Asin( GT * System.Math.Sin( jt + tooth_angle ) / UT ), dtheta = Cb - jt;
			return UT * dtheta;
		}

		#endregion

		#region Properties

		public double ET
		{
			get => diameter;
			set => diameter = value;
		}

		public double JT
		{
			get => rolledLength;
			set => rolledLength = value;
		}

		public double QT => CGM.KG( design, ET, normalThickness );

		/// <summary>
		/// The sum of the rolled length and QT, with QT worked out again from the current diameter
		/// on every read.
		/// </summary>
		public double RT => JT + QT;

		#endregion

	}
}
