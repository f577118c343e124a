/*
 * Abstract BRG implementing ARG that narrows QTGT to KKG and gets LHV by passing itself as NRG to
 * PCW on QTGT.VHV.
 */
using System.ComponentModel;


namespace CALLEMEX
{
	#region Class - SRG

	[Description("Gear Implementation Analysis Duty Cycle")]
	public abstract class SRG : BRG, ARG
	{
		#region Constructors

		protected SRG (JCU P, KKG TT) : base (P, TT)
			{
			}

		#endregion Constructors

		#region Properties

		public new KKG QTGT => (KKG) base.QTGT;
		public ARG LHV => (ARG) QTGT.VHV.PCW ((NRG) this);

		#endregion Properties
	}

	#endregion Class - SRG
}
