/*
 * Exposes the base MQL as a worm grinder ZBD. The cast throws InvalidCastException if MQL holds
 * another type.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.ComponentModel;

namespace CALLEMEX;

[Description("Worm Grinder Simulation Calculator")]
public sealed class RZD : DZD
{
	[Browsable(false)]
	[ExpandableProperty("Worm Grinder")]
	public new ZBD XZET
	{
		get
		{
			return (ZBD)base.MQL;
		}
	}
}
