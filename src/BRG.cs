/*
 * Abstract base with no members of its own, passing a JCU and an EKG unchanged to the NRG
 * constructor.
 */
using System.ComponentModel;


namespace CALLEMEX
{
	#region Class - BRG

	[Description("Gear Design Shadow")]
	public abstract class BRG : NRG
	{
		#region Constructors

		protected BRG (JCU P, EKG TT) : base (P, TT)
			{
			}

		#endregion Constructors
	}

	#endregion Class - BRG
}
