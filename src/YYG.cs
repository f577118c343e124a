/*
 * Declares a sealed OBG subtype that passes its two constructor arguments straight to the base.
 */
using System.ComponentModel;

namespace CALLEMEX
{
	[Description("ISO 6336 2019 Gear Single Flank Rating")]
	public sealed class YYG : OBG
	{
		public YYG(FBG P, BYG TT) : base(P, TT) { }
	}
}
