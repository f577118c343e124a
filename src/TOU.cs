using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Ease-off surface of one conical flank: the micro geometry added to the base design, in the
	/// direction of its normals. It is given over the flank's measurement border mapped onto the
	/// unit square (profile factor 0 at the tip to 1 at the root, face width factor 0 to 1), as
	/// the sum of the profile, lead and bias modifications there.
	/// </summary>
	[Description("Conical Flank Ease Off Surface")]
	public sealed class TOU : FlankMicroGeometry
	{
		public TOU(QTD P) : base(P)
		{
		}

		public override string CGV => "Ease Off";

		// Both positions on the conical flank are the normalised ones of its measurement border,
		// so a factor is its own position on either axis.
		public override double HGV(double rollParameter) => rollParameter;

		public override double TGV(double profileFactor) => profileFactor;

		public override GFV GGV => SCV.VU;

		public override string DGV => "Profile Factor";

		public override GFV UGV => SCV.VU;

		public override string MGV => "Face Width Factor";

		public override double EGV(double rollParameter) => rollParameter;

		public override double JGV(double profileFactor) => profileFactor;

		public override double QGV(double factor) => factor;

		public override double RGV(double position) => position;

		/// <summary>
		/// Depth below the tip at a roll parameter, as a fraction of the profile.
		/// </summary>
		public override double KGV(double rollParameter) => rollParameter;

		protected override VCG FGV() => new ConicalFlankProfileModification(this);

		protected override ACG XGV() => new ConicalFlankLeadModification(this);

		protected override KCG AGV() => new ConicalFlankBiasModification(this);

		protected override VCG FGV(XmlElement element)
		{
			XmlElement node = element?["ProfileModification"];
			return node != null ? new ConicalFlankProfileModification(node, this) : FGV();
		}

		protected override ACG XGV(XmlElement element)
		{
			XmlElement node = element?["LeadModification"];
			return node != null ? new ConicalFlankLeadModification(node, this) : XGV();
		}

		protected override KCG AGV(XmlElement element)
		{
			XmlElement node = element?["BiasModification"];
			return node != null ? new ConicalFlankBiasModification(node, this) : AGV();
		}
	}
}
