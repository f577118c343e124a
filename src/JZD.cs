/*
 * Supplies real gear geometry for a mesh. Tip and root diameters come from the manufactured real
 * gear, unless KUQT is set with a finishing method, in which case they come from the design. UT
 * always uses RIV.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX;

public sealed class JZD : QZD
{
	private readonly RSD realGear;

	public JZD(RSD P)
		: base(P.JUQT.BNL)
	{
		realGear = P;
	}

	public override double GT
	{
		get
		{
			if (realGear.KUQT && realGear.JUQT.LYHT != CylindricalMftFinishingMethods.None)
			{
				return base.GT;
			}
			return realGear.LOV;
		}
	}

	public override double DT
	{
		get
		{
			if (realGear.KUQT && realGear.JUQT.LYHT != CylindricalMftFinishingMethods.None)
			{
				return base.DT;
			}
			return realGear.QWO;
		}
	}

	public override double UT
	{
		get
		{
			return QZD.RT(CGM.RT(realGear.RIV), CGM.MT(realGear.RIV));
		}
	}
}
