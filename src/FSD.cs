/*
 * Exposes a hob calculator whose NQQT property casts MQL to IBD, throwing if MQL holds another
 * type.
 */
using System.ComponentModel;
using CALLEMEX.Utility.Property;
namespace CALLEMEX
{
	[Description("Hob Simulation Calculator")]
	public sealed class FSD : DZD
	{
		public FSD()
		{
		}

		[Browsable(false)]
		[ExpandableProperty("Hob", new UVL[] { })]
		public IBD NQQT
		{
			get
			{
				return (IBD)MQL;
			}
		}
	}
}
