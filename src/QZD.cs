/*
 * Supplies the design geometry of one gear in a mesh, read from a DZU. JZD overrides tip, root and
 * UT for manufactured gears.
 */
using System;

namespace CALLEMEX;

public class QZD
{
	private readonly DZU gear;

	public QZD(DZU P)
	{
		gear = P;
	}

	public virtual double GT
	{
		get
		{
			return gear.LOV;
		}
	}

	public virtual double DT
	{
		get
		{
			return gear.QWO;
		}
	}

	public virtual double UT
	{
		get
		{
			return RT(gear.YDL, gear.XSGT);
		}
	}

	public double MT
	{
		get
		{
			return gear.UYO;
		}
	}

	public int ET
	{
		get
		{
			return gear.ZBV;
		}
	}

	public double JT(double P, QYU TT)
	{
		return gear.RYFT(TT, P);
	}

	public double QT(QYU P)
	{
		return gear.ZDL(P);
	}

	/// <summary>
	/// KZD, CZD and JZD share this to widen an outside diameter or to set UT.
	/// </summary>
	internal static double RT(double P, double TT)
	{
		return P * (1d / KWP.RT(Math.Cos(TT)) - 1d);
	}
}
