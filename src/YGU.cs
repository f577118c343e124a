using System;

namespace CALLEMEX
{
	/// <summary>
	/// Cylindrical Gear Bending Stiffness Stepping Node.
	/// </summary>
	[System.ComponentModel.Description("Cylindrical Gear Bending Stiffness Node")]
	public sealed class YGU : FHU
	{
		/// <summary>
		/// A node of a bending stiffness element at a position.
		/// </summary>
		public YGU(WGU P, ref QZP TT) : base(P, in TT)
		{
		}

		/// <summary>
		/// Gets the DFT Bending node.
		/// </summary>
		/// <value>The DFT Bending node.</value>
		public WGU REGT => (WGU)base.REGT;

		/// <summary>
		/// Gets the Cylindrical Root data.
		/// </summary>
		public DZU RIV => (DZU)base.RIV;

		/// <summary>
		/// Gets the LVQT data.
		/// </summary>
		/// <value>The LVQT.</value>
		public WRU LVQT => (WRU)base.LVQT;

		/// <summary>
		/// Gets the modulus (for test rigs).
		/// </summary>
		/// <value>The modulus.</value>
		public override UZP QYV => new UZP(SYQT, PSDT);

		/// <summary>
		/// Gets the cylindrical flank.
		/// </summary>
		/// <value>The cylindrical flank.</value>
		public Gears.CylindricalFlanks BYQT => RRG.DT(ZRGT);

		/// <summary>
		/// Gets or sets a value indicating whether the offset is locked against recalculation.
		/// </summary>
		/// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
		protected bool ZYQT
		{ get => UYU; set => UYU = value; }

		/// <summary>
		/// Gets the distance between the two facewidth offsets of the incline
		/// stiffness node displacements.
		/// </summary>
		/// <value>The distance between the two facewidth offsets of the incline
		/// stiffness node displacements.</value>
		public double PSDT
		{
			// The offset is worked out once and then held in DYU; while ZYQT stays false it is
			// recomputed on every read, so a node below the root limit is frozen straight away but
			// an unlocked computed offset is not.
			get
			{
				if (ZYQT == false) {
					double offset;

					// Only positions beyond 99% of FPJT get a real offset; anything closer takes
					// the -2 marker, which GBQT also returns.
					if (OXV > 0.99 * RIV.FPJT) {

						// An NFQT of -1 means no stored index, so the offset is computed each time
						// and the lock stays off; otherwise the stored value from YPRT is taken
						// and locked.
						if (NFQT == -1) {
							offset = GBQT();
						}
						else {
							offset = LVQT.YPRT[NFQT];
							ZYQT = true;
						}
					}
					else {
						offset = -2;
						ZYQT = true;
					}
					DYU = offset;
				}
				return DYU;
			}
		}

		/// <summary>
		/// Gets the face width of the bend node.
		/// </summary>
		/// <value>The face width of the mesh node.</value>
		public double SYQT => CMG.LT("Facewidth", CalculateFacewidth);

		/// <summary>
		/// Gets the point untwisted.
		/// </summary>
		/// <value>The point untwisted.</value>
		public QZP HBQT => CMG.LT("PointUntwisted", CalculatePointUntwisted);

		/// <summary>
		/// Gets the point with tooth vertical.
		/// </summary>
		/// <value>The point with tooth vertical.</value>
		public QZP TBQT => CMG.LT("PointWithToothVertical", CalculatePointWithToothVertical);

		protected double GBQT()
		{
			if (OXV > 0.99 * RIV.FPJT) {
				return CGM.MD(RIV, OXV);
			}
			return -2;
		}

		/// <summary>
		/// Gets the line of action for charting.
		/// </summary>
		/// <value>The line of action for charting.</value>
		public override EZP DVV => CMG.LT("LineOfAction", CalculateLineOfAction);

		/// <summary>
		/// Calculates the Faacewidth
		/// </summary>
		/// <returns>The Facewidth with tolerance value.</returns>
		private double CalculateFacewidth()
		{
			return Math.Round(LJIT.IOA, 8);
		}

		/// <summary>
		/// Calculates the point of contact on the pitch cylinder.
		/// </summary>
		/// <returns>The point untwisted.</returns>
		private QZP CalculatePointUntwisted()
		{
			// The point is rotated back by QZFT times its own facewidth position; for example QZFT
			// 0.01 at position 20 turns it by -0.2.
			var point = LJIT;
			return JZP.JT(ref point, -RIV.QZFT * LJIT.IOA);
		}


		private QZP CalculatePointWithToothVertical()
		{
			var point = HBQT;
			// Runs after the untwist, since TBQT is built from HBQT; the two rotations are applied
			// in that order.
			return JZP.JT(ref point, -FYET * RIV.YYRT);
		}

		/// <summary>
		/// Determines the line oaction of the Node.
		/// </summary>
		/// <returns>The line of action.</returns>
		private EZP CalculateLineOfAction()
		{
			// The line is built in the untwisted frame, then turned by YYRT * FYET, the reverse of
			// the turn applied in TBQT.
			var line = CGM.TU((KGM)RIV, PSDT, SYQT, BYQT);
			return JZP.JT(ref line, RIV.YYRT * FYET);
		}
	}
}
