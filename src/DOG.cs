namespace CALLEMEX
{
	/// <summary>
	/// Conical Mesh Single Flank Rating
	/// </summary>
	[System.ComponentModel.Description("Conical Mesh Single Flank Rating")]
	public abstract class DOG : QFG
	{
		/// <summary>
		/// Performs a Rating of a Conical Rateable Mesh
		/// </summary>
		/// <param name="P">Conical Rateable Mesh</param>	
		protected DOG(MOG P) : base(P)
		{
		}
	}
}
