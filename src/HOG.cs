using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Face Gear Set Duty Cycle Rating
	/// </summary>
	[System.ComponentModel.Description("Face Gear Set Duty Cycle Rating")]
	public sealed class HOG : UXG
	{
		/// <summary>
		/// Constructs the bevel gear duty cycle rating
		/// </summary>
		/// <param name="P">Parent application use case duty cycle</param>
		/// <param name="TT">Short description</param> 
		public HOG(DCU P, string TT) : base(P, false, TT)
		{
		}

		/// <summary>
		/// Constructs the bevel gear duty cycle rating
		/// </summary>
		/// <param name="P">Source File</param>
		/// <param name="TT">Parent application use case duty cycle</param>
		public HOG(XmlElement P, DCU TT) : base(P, TT)
		{
		}

		/// <summary>
		/// Each JCU duty-cycle entry gets its own WNG mesh rating, owned by this set.
		/// </summary>
		public override NRG HTV(JCU P)
		{
			return new WNG(P, this);
		}

		protected override NRG TTV(XmlElement P, JCU TT)
		{
			return new WNG(P, TT, this);
		}

		/// <summary>
		/// Throws InvalidCastException unless the CCU passed in is a GIU.
		/// </summary>
		public override ORG HTV(CCU P)
		{
			return new YNG((GIU)P, this);
		}

		protected override ORG GTV(XmlElement P, CCU TT)
		{
			// The XML overload applies the same GIU cast as HTV(CCU).
			return new YNG(P, (GIU)TT, this);
		}

		protected override PEU YDV()
		{
			return new FaceGearParetoOptimiser(this);
		}
	}
}
