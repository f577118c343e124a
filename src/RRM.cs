namespace CALLEMEX
{
	/// <summary>
	/// A spline-curve family member with no shape.
	/// </summary>
	internal sealed class RRM : CRM
	{
		/// <summary>
		/// Every member returns null or NaN, so callers must handle an absent shape.
		/// </summary>
		public RRM() { }

		YHE CRM.XT { get { return null; } }

		double CRM.AT { get { return double.NaN; } }

		GSM CRM.IT { get { return null; } }

		/// <summary>
		/// PT is true even though there is no shape.
		/// </summary>
		bool CRM.PT { get { return true; } }

		double CRM.NT() { return double.NaN; }
	}
}
