/*
 * Computes the load direction angle for a rating method from the virtual gear, the opposing gear
 * and the real mesh geometry. RT finds a load radius and hands it to CZD.ET, which turns it into
 * the angle.
 */
using System;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;

namespace CALLEMEX;

public sealed class MZD
{
	private readonly CZD virtualGear;

	private UZD realMesh;

	private KZD otherGear;

	private readonly QYU mesh;

	public MZD(QYU P, UZD TT, CZD GT, KZD DT)
	{
		virtualGear = GT;
		mesh = P;
		MT = DT;
		UT = TT;
	}

	public UZD UT
	{
		get
		{
			return realMesh;
		}
		set
		{
			realMesh = value;
		}
	}

	public KZD MT
	{
		get
		{
			return otherGear;
		}
		set
		{
			otherGear = value;
		}
	}

	internal QYU ET
	{
		get
		{
			return mesh;
		}
	}

	internal DZU JT
	{
		get
		{
			return ET.ITGT;
		}
	}

	public bool QT
	{
		get
		{
			// True when LNJT or HOUT is nonzero and EDUT exceeds 1. A NaN EDUT also counts as
			// exceeding 1, because NaN <= 1 is false.
			return (ET.LNJT != 0d || ET.QTGT.WLUT.HOUT != 0) && !(ET.EDUT <= 1d);
		}
	}

	public double RT(CylindricalGearRatingMethods P)
	{
		// For a design with AGY set, MethodE and MethodD return the design's normal pressure angle
		// directly, and MethodA returns NaN.
		if (KT.DT)
		{
			if (P == CylindricalGearRatingMethods.MethodE || P == CylindricalGearRatingMethods.MethodD)
			{
				return JT.JBO;
			}
			if (P == CylindricalGearRatingMethods.MethodA)
			{
				return double.NaN;
			}
		}
		bool useHalfOutsideDiameter;
		double radius = double.NaN;
		if (P == CylindricalGearRatingMethods.MethodA)
		{
			useHalfOutsideDiameter = QT;
			if (!useHalfOutsideDiameter)
			{
				double centreOffset = Math.Abs((KT.MT + MT.MT) * Math.Tan(ET.UDUT));
				double averageActiveTip = (UT.ET.UT + UT.ET.JT.UT) / 2d;
				double distance = ET.ZBV * (centreOffset - Math.Sqrt(KWP.RT(averageActiveTip) - KWP.RT(MT.MT)));
				double adjustedDistance = distance + CGM.BT(JT);
				radius = Math.Sqrt(KWP.RT(adjustedDistance) + KWP.RT(KT.MT));
			}
		}
		else
		{
			// Any method other than MethodA uses half the tip diameter when the global QJUT
			// setting is MethodC.
			useHalfOutsideDiameter = PLG.LYY.QJUT == RatingMethod.MethodC;
			if (!useHalfOutsideDiameter)
			{
				double ratio = UT.DT / KWP.RT(Math.Cos(ET.LNJT));
				radius = KT.UT * Math.Sqrt(KWP.RT(KT.MT) + KWP.RT(Math.Sqrt(KWP.RT(KT.GT) / 4d - KWP.RT(KT.MT)) - KT.UT * CGM.BT(JT) * (ratio - 1d)));
			}
		}
		if (useHalfOutsideDiameter)
		{
			radius = KT.GT / 2d;
		}
		return KT.ET(radius);
	}

	public CZD KT
	{
		get
		{
			return virtualGear;
		}
	}
}
