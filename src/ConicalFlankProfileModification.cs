using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Profile modification of a conical flank ease-off surface (<see cref="TOU"/>), over the
	/// profile factor.
	/// </summary>
	[Description("Conical Flank Profile Modification")]
	public sealed class ConicalFlankProfileModification : VCG
	{
		public ConicalFlankProfileModification(CCG design) : base(design)
		{
		}

		public ConicalFlankProfileModification(XmlElement element, CCG design) : base(element, design)
		{
		}
	}
}
