namespace CALLEMEX
{
	/// <summary>
	/// Conical Rateable Mesh
	/// </summary>
	[System.ComponentModel.Description("Conical Rateable Mesh")]
	public abstract class MOG : RXG
	{
		/// <summary>
		/// Performs a Rating of a Conical Rateable Mesh
		/// </summary>
		protected MOG() : base()
		{
		}
	}
}
