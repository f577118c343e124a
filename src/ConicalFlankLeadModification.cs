using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Lead modification of a conical flank ease-off surface (<see cref="TOU"/>), over the face
	/// width factor.
	/// </summary>
	[Description("Conical Flank Lead Modification")]
	public sealed class ConicalFlankLeadModification : ACG
	{
		public ConicalFlankLeadModification(CCG owner) : base(owner)
		{
		}

		public ConicalFlankLeadModification(XmlElement element, CCG owner) : base(element, owner)
		{
		}

		/// <summary>
		/// Linear lead slope: zero at the upper evaluation limit and -SUGT at the lower one, as on
		/// the cylindrical lead. Measured data carries its own shape.
		/// </summary>
		public override double NGV(double factor)
		{
			if (XMGT || CMGT - KMGT <= 0)
			{
				return 0.0;
			}

			return SUGT * (factor - CMGT) / (CMGT - KMGT);
		}
	}
}
