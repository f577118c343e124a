namespace CALLEMEX
{
	/// <summary>
	/// Conical Rateable Mesh
	/// </summary>
	public abstract class UOG : QXG
	{

		/// <summary>
		/// Performs a Rating of a Conical Rateable Mesh
		/// </summary>
		protected UOG() : base()
		{
		}
	}
}
