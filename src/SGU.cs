using System.Collections.Generic;
using System.IO;
using System;

namespace CALLEMEX
{
	/// <summary>
	/// Cylindrical Gear Contact Stiffness Step Node.
	/// </summary>
	[System.ComponentModel.Description("Cylindrical Gear Contact Stiffness Node")]
	public sealed class SGU : IHU
	{
		public SGU(MPN stiffness, in QZP position) : base(stiffness, in position)
		{
		}

		/// <summary>
		/// Gets the offset between the node and the centre of the contact line.
		/// </summary>
		/// <value>The offset.</value>
		public double JBQT => base.LJIT.IOA - (NKQT.FM().QOA + NKQT.AM().QOA) / 2d;

		/// <summary>
		/// Gets the contact line shifted by the offset.
		/// </summary>
		/// <value>The shifted contact line.</value>
		public override EBM EVV {
			get {
				// Both ends move along the first axis by the same JBQT, so the line keeps its
				// length and is recentred on the node's facewidth position.
				UZP[] points = { UZP.FUCT(NKQT.FM(), new UZP(JBQT, 0)),
				UZP.FUCT(NKQT.AM(), new UZP(JBQT, 0)) };
				return new EBM(points[0], points[1]);
			}
		}

		/// <summary>
		/// Reads the node itself.
		/// </summary>
		/// <param name="P">P.</param>
		/// <param name="TT">Tt.</param>
		public override void MVV(BinaryReader P, LBO TT)
		{
			// The field order here must match UVV exactly: base data, two ints, then the start x
			// and y, then the end x and y.
			base.MVV(P, TT);
			GXQT = P.ReadInt32();
			DXQT = P.ReadInt32();
			double x = P.ReadDouble(), y = P.ReadDouble();
			var start = new UZP(x, y);
			x = P.ReadDouble(); y = P.ReadDouble();
			var end = new UZP(x, y);
			NKQT = new EBM(start, end);
		}
		/// <summary>
		/// Writes the node itself.
		/// </summary>
		/// <returns>The write node itself.</returns>
		protected override IEnumerable<byte[]> UVV()
		{
			foreach (var bytes in base.UVV()) {
				yield return bytes;
			}
			// BitConverter uses the machine's byte order, and the BinaryReader in MVV reads
			// little-endian, so the two agree only on little-endian hosts.
			yield return BitConverter.GetBytes(GXQT);
			yield return BitConverter.GetBytes(DXQT);
			// NKQT must be set before writing; the four doubles give the start and end points.
			yield return BitConverter.GetBytes(NKQT.FM().QOA);
			yield return BitConverter.GetBytes(NKQT.FM().ROA);
			yield return BitConverter.GetBytes(NKQT.AM().QOA);
			yield return BitConverter.GetBytes(NKQT.AM().ROA);
		}

		/// <summary>
		/// Gets the Points along the line of contact.
		/// </summary>
		/// <value>The Points along the line of contact.</value>
		public EBM NKQT {
			get => EYU;
			set => EYU = value;
		}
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

		/// <summary>
		/// Gets the distance between the two facewidth offsets of the incline stiffness node displacements.
		/// </summary>
		/// <value>The distance between the two facewidth offsets of the incline stiffness node displacements.</value>
		public double PSDT {
			get {
				// Unlike the bending node, the result is always locked after the first read,
				// including the -2 marker.
				if (ZYQT == false) {
					DYU = GBQT();
					ZYQT = true;
				}
				return DYU;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the offset has already been calculated.
		/// </summary>
		/// <value><c>true</c> if already calculated; otherwise, <c>false</c>.</value>
		protected bool ZYQT {
			get => MYU;
			set => MYU = value;
		}
		/// <summary>
		/// Calculates offsets.
		/// </summary>
		/// <returns>The offset.</returns>
		protected double GBQT()
		{
			// A centre node never gets a computed offset and takes the -2 marker even when it lies
			// beyond the root limit.
			if (OXV > 0.99 * RIV.FPJT && QBQT == false) {
				return CGM.MD(RIV, OXV);
			}
			return -2;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is centre node.
		/// </summary>
		/// <value><c>true</c> if this instance is centre node; otherwise, <c>false</c>.</value>
		public bool QBQT => CMG.LT("IsCentreNode", DetermineIsCentreNode);

		/// <summary>
		/// Gets the Cylindrical Root data.
		/// </summary>
		/// <value>The CRDF.</value>
		public DZU RIV => (DZU)base.RIV;

		/// <summary>
		/// Gets the DDA.
		/// </summary>
		/// <value>The DDA.</value>
		public WRU LVQT => (WRU)base.LVQT;

		/// <summary>
		/// This Flank
		/// </summary>
		/// <value>The cylindrical flank.</value>
		public Gears.CylindricalFlanks ZRGT {
			get {
				// When AGY is set, the sign test is reversed, so the same vertical point maps to
				// the opposite flank; a QOA of exactly zero gives Right in both cases.
				if (RIV.AGY) {
					return TBQT.QOA < 0 ? CALLEMEX.Gears.CylindricalFlanks.Left : CALLEMEX.Gears.CylindricalFlanks.Right;
				}
				return TBQT.QOA > 0 ? CALLEMEX.Gears.CylindricalFlanks.Left : CALLEMEX.Gears.CylindricalFlanks.Right;
			}
		}

		/// <summary>
		/// Gets the face width of the contact node.
		/// </summary>
		/// <value>The face width of the mesh node.</value>
		public double SYQT => CMG.LT("Facewidth", CalculateFacewidth);

		/// <summary>
		/// Gets the modulus (for test rigs).
		/// </summary>
		/// <value>The modulus.</value>
		public override UZP QYV => new UZP(SYQT, PSDT);

		/// <summary>
		/// Calculates the point of contact on the pitch cylinder.
		/// </summary>
		/// <returns>The point untwisted.</returns>
		private QZP CalculatePointUntwisted()
		{
			var point = LJIT;
			return JZP.JT(ref point, -RIV.QZFT * LJIT.IOA);
		}


		private QZP CalculatePointWithToothVertical()
		{
			var point = HBQT;
			return JZP.JT(ref point, -FYET * RIV.YYRT);
		}

		/// <summary>
		/// Determines whether this instance is centre node.
		/// </summary>
		/// <returns><c>true</c> if this instance is centre node; otherwise, <c>false</c>.</returns>
		private bool DetermineIsCentreNode()
		{
			// A node counts as centre when the vertical-tooth point's QOA is within 1e-6 according
			// to XBP.NG.
			return XBP.NG(TBQT.QOA, 1.0E-06);
		}
		/// <summary>
		/// Calculates the Faacewidth
		/// </summary>
		/// <returns>The Facewidth with tolerance value.</returns>
		private double CalculateFacewidth()
		{
			// Rounding to 8 places keeps tiny floating-point noise from yielding facewidths that
			// should be equal but differ.
			return Math.Round(LJIT.IOA, 8);
		}
	}
}
