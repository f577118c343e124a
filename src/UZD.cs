/*
 * Holds the real mesh geometry as two linked halves, one per gear, each reaching its partner
 * through ET. The partner clips each gear's active tip and root diameters. The transverse contact
 * ratio divides the sum of both halves' QT by the mesh's QTGT.KTUT.
 */
using System;

namespace CALLEMEX;

public sealed class UZD
{
	private readonly QYU mesh;

	private readonly QZD gear;

	private UZD other;

	private UZD(QZD gear, QYU mesh)
	{
		this.gear = gear;
		this.mesh = mesh;
	}

	public UZD(QYU P, QZD TT, QZD GT)
		: this(TT, P)
	{
		// The initializer sets the partner's ET back to this, so the two halves point at each
		// other.
		ET = new UZD(GT, P) { ET = this };
	}

	public double DT
	{
		get
		{
			double pathOfContact = QT + ET.QT;
			return pathOfContact / Mesh.QTGT.KTUT;
		}
	}

	public double UT
	{
		get
		{
			double tipDiameter = JT.GT;
			double limitFromOther = ET.JT.JT(ET.JT.DT, Mesh);
			return Math.Min(tipDiameter, limitFromOther);
		}
	}

	public double MT
	{
		get
		{
			double rootDiameter = JT.DT;
			double limitFromOther = ET.JT.JT(ET.JT.GT, Mesh);
			return Math.Max(rootDiameter, limitFromOther);
		}
	}

	public UZD ET
	{
		get
		{
			return other;
		}
		private set
		{
			other = value;
		}
	}

	public QZD JT
	{
		get
		{
			return gear;
		}
	}

	public double QT
	{
		get
		{
			// Math.Sqrt returns NaN for a negative argument, and that NaN would carry into DT.
			double outerPart = 0.5 * Math.Sqrt(KWP.RT(JT.QT(Mesh)) - KWP.RT(JT.MT));
			double activeRootDiameter = MT;
			double innerPart = 0.5 * Math.Sqrt(activeRootDiameter * activeRootDiameter - KWP.RT(JT.MT));
			return JT.ET * (outerPart - innerPart);
		}
	}

	private QYU Mesh
	{
		get
		{
			return mesh;
		}
	}
}
