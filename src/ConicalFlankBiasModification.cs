using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Bias modification of a conical flank ease-off surface (<see cref="TOU"/>), over the profile
	/// and face width factors.
	/// </summary>
	[Description("Conical Flank Bias Modification")]
	public sealed class ConicalFlankBiasModification : KCG
	{
		public ConicalFlankBiasModification(CCG owner) : base(owner)
		{
		}

		public ConicalFlankBiasModification(XmlElement element, CCG owner) : base(element, owner)
		{
		}
	}
}
