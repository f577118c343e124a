/*
 * Holds a DCU and a PFG given to the constructor, plus an optional XUN. MT drops only the DCU
 * reference, while ET disposes the PFG and passes the DCU to IQV.XG.
 */
namespace CALLEMEX
{
	using System.ComponentModel;

	[Description("Gear Set Optimisation Result")]
	[YEL]
	public sealed class SQG
	{
		private DCU P;
		private PFG TT;
		private XUN GT;

		public SQG(DCU P, PFG TT)
		{
			this.P = P;
			this.TT = TT;
		}

		[YUL]
		public DCU DT => P;

		[YUL]
		public PFG UT => TT;

		public void MT() => P = null;

		public void ET()
		{
			TT.Dispose();
			TT = null;

			IQV.XG(ref P);
		}

		[YUL]
		public XUN JT
		{
			get => GT;
			set => GT = value;
		}

		[YUL]
		public bool QT => !(JT is null);

		public override string ToString() => UT.Name;
	}
}
