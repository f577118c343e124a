/*
 * Abstract mesh base over ORG whose constructors pass their arguments straight through. It
 * re-exposes the inherited QTGT, ITGT and PTGT cast to EKG and BRG.
 */
using System.ComponentModel;
using System.Xml;


namespace CALLEMEX
{
	#region Class - GKG

	[Description("Gear Mesh Design Shadow")]
	public abstract class GKG : ORG
	{
		#region Constructors

		protected GKG (CCU P, EKG TT) : base (P, TT)
			{
			}

		protected GKG (XmlElement P, CCU TT, EKG GT) : base (P, TT, GT)
			{
			}

		#endregion Constructors

		#region Properties

		public new EKG QTGT => (EKG) base.QTGT;

		[YUL]
		public new BRG ITGT => (BRG) base.ITGT;

		[YUL]
		public new BRG PTGT => (BRG) base.PTGT;

		#endregion Properties
	}

	#endregion Class - GKG
}
