/*
 * Supplies the spur virtual gear geometry that mesh load-angle calculations use. It wraps a GZD
 * whose design also seeds the KZD base. The tip diameter and ET choose their source in the same
 * way. When KUQT is false or the finishing method is None, they use the real gear's values.
 * Otherwise they use design values, and ET reads its thickness from the tolerance table at the
 * extent that ToleranceExtent picks.
 */
using System;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility.Property;
using System.Diagnostics;

namespace CALLEMEX;

public sealed class CZD : KZD
{
	private GZD virtualGear;

	public override double GT
	{
		get
		{
			// ET applies this same test, so the tip diameter and the thickness always come from
			// the same source.
			bool flag = !virtualGear.KUQT || virtualGear.JUQT.LYHT == CylindricalMftFinishingMethods.None;
			if (flag)
			{
				RSD realGear = virtualGear.ETQT;
				DZU gearDesign = virtualGear.JUQT.BNL;
				double outsideDiameter = realGear.LOV;
				if (YZU.MT(gearDesign))
				{
					return outsideDiameter;
				}
				return outsideDiameter + QZD.RT(CGM.RT(gearDesign), CGM.MT(gearDesign));
			}
			return base.GT;
		}
	}

	public double ET(double P)
	{
		double baseRadius = base.MT;
		// P is a radius compared with the base radius. When P is below the base radius the ratio
		// exceeds 1, Math.Acos returns NaN, and the NaN carries into the result.
		double pressureAngle = Math.Acos(baseRadius / P);
		DZU gearDesign = virtualGear.JUQT.BNL;
		double thickness;
		bool flag = !virtualGear.KUQT || virtualGear.JUQT.LYHT == CylindricalMftFinishingMethods.None;
		double result;
		if (flag)
		{
			RSD realGear = virtualGear.ETQT;
			thickness = realGear.PUQT;
		}
		else
		{
			// The profile shift coefficient comes from the design's tolerance table at the extent
			// matching the simulation type.
			CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents toleranceExtents = ToleranceExtent();
			thickness = OverridableBase<double>.TGUG(gearDesign.JSFT.WNJT[QQG.TT(toleranceExtents)]);
		}
		result = Math.Tan(pressureAngle) - XBP.NU(gearDesign.JBO) - (0.5 * Math.PI + 2.0 * Math.Tan(gearDesign.JBO) * thickness) / YZU.GT(gearDesign);
		return result;
	}

	/// <summary>
	/// The thickness types map the opposite way round. MinThickness picks the Maximum extent,
	/// MaxThickness and MinimumActiveProfile pick Minimum, and any simulation type not listed
	/// throws.
	/// </summary>
	private CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents ToleranceExtent()
	{
		switch (virtualGear.NDQT)
		{
		case CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes.MinThickness:
		case SimulationTypes.VirtualMinThickness:
			return CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Maximum;
		case CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes.MidThickness:
		case SimulationTypes.VirtualMidThickness:
			return CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Average;
		case CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes.MaxThickness:
		case SimulationTypes.VirtualMaxThickness:
		case SimulationTypes.MinimumActiveProfile:
			return CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Minimum;
		case CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes.NominalThickness:
		case SimulationTypes.VirtualNominalThickness:
			return CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Nominal;
		default:
			throw JMV.EG<CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes>(virtualGear.NDQT);
		}
	}

	public CZD(GZD P)
		: base(P.JUQT.BNL)
	{
		// Only spur virtual gears are accepted: the assertion requires RIV's helix angle MBO to be
		// exactly zero.
		Trace.Assert(P.RIV.MBO == 0.0, "Virtual gears are spur.");
		virtualGear = P;
	}
}
