using System.ComponentModel;

namespace CALLEMEX
{
	/// <summary>
	/// Hypoid Rateable Mesh
	/// </summary>
	[Description("Hypoid Rateable Mesh")]
	public sealed class LNG : YOG
	{
		/// <summary>
		/// Hypoid gear pair
		/// </summary>
		public LNG() : base()
		{
			// Both members are created here, so YAGT and WAGT are non-null after construction.
			WAGT = new VNG();
			YAGT = new VNG();
		}

		/// <summary>
		/// Describes the pinion including its position relative to the gear.
		/// </summary>
		public new VNG YAGT
		{
			// The setter accepts only a VNG. The getter's cast relies on the base property holding
			// a VNG.
			get => (VNG)base.YAGT;
			set => base.YAGT = value;
		}

		/// <summary>
		/// Describes the gear including its position relative to the pinion.
		/// </summary>
		public new VNG WAGT
		{
			get => (VNG)base.WAGT;
			set => base.WAGT = value;
		}
	}
}
