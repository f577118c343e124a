/*
 * Abstract BRG implementing ARG that narrows QTGT to RKG. Its overridable LHV resolves through PCW
 * on QTGT.VHV with MFW and UTGT, and DDGT through PCW with this as NRG.
 */
using System.ComponentModel;


namespace CALLEMEX
{
	#region Class - ZRG

	[Description("Gear Implementation Analysis")]
	public abstract class ZRG : BRG, ARG
	{
		#region Constructors

		protected ZRG (JCU P, RKG TT) : base (P, TT)
			{
			}

		#endregion Constructors

		#region Properties

		public virtual ARG LHV => (ARG) QTGT.VHV.PCW (MFW, UTGT);
		public new RKG QTGT => (RKG) base.QTGT;
		public VDU DDGT => (VDU) QTGT.DDGT.PCW ((NRG) this);

		#endregion Properties
	}

	#endregion Class - ZRG
}
