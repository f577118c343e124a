namespace CALLEMEX
{
	/// <summary>
	/// Represents a fillet curve given by a fixed value, a curve and its base path.
	/// </summary>
	internal sealed class FRM : CRM
	{
		private YHE GT;
		private double DT;
		private GSM UT;

		/// <summary>
		/// Stores the given value, curve and base path unchanged; AT always returns P.
		/// </summary>
		public FRM(double P, GSM TT, YHE GT)
		{
			DT = P;
			UT = TT;
			this.GT = GT;
		}

		public YHE XT { get { return GT; } }

		public double AT { get { return DT; } }

		public GSM IT { get { return UT; } }

		public bool PT { get { return true; } }

		/// <summary>
		/// NT is always zero for this fillet.
		/// </summary>
		public double NT() { return 0; }
	}
}
