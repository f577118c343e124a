using System.ComponentModel;
using System.Xml;
using CALLEMEX;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Face gear mesh duty cycle rating
	/// </summary>
	[Description("Face Gear Mesh Duty Cycle Rating")]
	public sealed class YNG : EXG
	{
		/// <summary>
		/// Create new instance
		/// </summary>
		public YNG(GIU P, HOG TT) : base(P, TT)
		{
		}

		/// <summary>
		/// The stored element is handed straight to the base constructor; nothing more is applied
		/// here.
		/// </summary>
		public YNG(XmlElement P, GIU TT, HOG GT) : base(P, TT, GT)
		{
		}
	}
}
