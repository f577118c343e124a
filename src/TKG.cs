/*
 * Abstract BRG implementing ARG and KNV that returns itself as ARG.LHV. KTV hands the JNV lookup
 * to MFW.QTGT.LVRT, LTV forwards to its CKG QTGT, and CTV raises the base property change.
 */
using System.Collections.Generic;
using System.ComponentModel;


namespace CALLEMEX
{
	#region Class - TKG

	[Description("Gear Implementation Detail")]
	public abstract class TKG : BRG, ARG, KNV
	{
		#region Constructors

		protected TKG (JCU P, CKG TT) : base (P, TT)
			{
			}

		#endregion Constructors

		#region Properties

		public new CKG QTGT => (CKG) base.QTGT;

		#endregion Properties

		#region Events Processing

		public virtual IEnumerable <WGW> QTV ()
			{
			// Yields an empty sequence unless an override supplies WGW items.
			yield break;
			}

		#endregion Events Processing

		#region Implementation - ARG

		ARG ARG.LHV
			{
			get { return this; }
			}

		#endregion

		#region Implementation - KNV

		public JNV KTV ()
			{
			return MFW.QTGT.LVRT.KHV (this);
			}

		public void LTV ()
			{
			QTGT.LTV();
			}

		public virtual void CTV ()
			{
			base.onPropertyChanged();
			}

		#endregion Implementation - KNV
	}

	#endregion Class - TKG
}
