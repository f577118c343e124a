namespace CALLEMEX
{
	/// <summary>
	/// One entry of a unique result mapping (URM): a tooth count (GT) and its value (DT).
	/// </summary>
	public sealed class TJM
	{
		/// <summary>
		/// The tooth count.
		/// </summary>
		public int GT { get; set; }

		/// <summary>
		/// The value at the tooth count.
		/// </summary>
		public double DT { get; set; }
	}
}
