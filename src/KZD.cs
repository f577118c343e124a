/*
 * Supplies virtual gear geometry from a DZU design. MT is half of YZU.DT, and GT widens the
 * outside diameter when the helix angle is nonzero.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX;

public class KZD(DZU P)
{
	public bool DT
	{
		get
		{
			return P.AGY;
		}
	}

	public int UT
	{
		get
		{
			return P.ZBV;
		}
	}

	public double MT
	{
		get
		{
			return YZU.DT(P) / 2d;
		}
	}

	public virtual double GT
	{
		get
		{
			double outsideDiameter = P.LOV;
			if (P.MBO == 0d)
			{
				return outsideDiameter;
			}
			return outsideDiameter + QZD.RT(P.YDL, P.XSGT);
		}
	}
}
