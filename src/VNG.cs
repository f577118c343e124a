/*
 * Sealed WOG subtype with no added members; LNG uses one instance each for pinion and gear.
 */
namespace CALLEMEX
{
	public sealed class VNG : WOG
	{
		public VNG() : base()
		{
		}
	}
}
