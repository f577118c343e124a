namespace CALLEMEX
{
	using System.ComponentModel;
	/// <summary>
	/// Cylindrical gear duty cycle - equivalent to a <see cref="CALLEMEX.BRG"/>.
	/// </summary>
	[Description("Cylindrical Gear Micro Geometry Duty Cycle")]
	public sealed class QQM : BRG
	{
		public QQM(DZU owner, LQM source) : base(owner, source) { }
		/// <summary>
		/// Base construction with owner and source finishes before the element reaches WHV.
		/// </summary>
		public QQM(System.Xml.XmlElement element, DZU owner, LQM source) : base(owner, source) { WHV(element); }
	}
}
