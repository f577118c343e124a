/*
 * Pinion configuration that adds two XTD flank configurations: concave is built for the Drive
 * flank and convex for the Coast flank. The XML constructor reads them from the child elements
 * named "Concave" and "Convex", and YGO writes them back under the same names after the base
 * content, so both directions must keep these names in step.
 */
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;
namespace CALLEMEX
{
	[System.ComponentModel.Description("Conical Pinion Micro Geometry Config")]
	public sealed class PTD : RTD
	{
		private XTD m_Pi_Concave;

		private XTD m_Pi_Convex;

		public PTD(RNU part, VTD workDescription)
			: base(part, workDescription)
		{
			m_Pi_Concave = new XTD(this, ActiveConicalFlank.Drive);
			m_Pi_Convex = new XTD(this, ActiveConicalFlank.Coast);
		}

		public PTD(System.Xml.XmlElement xml, RNU part, VTD workDescription)
			: base(xml, part, workDescription)
		{
			// The indexer yields null for a missing child element, and that null is passed
			// straight to the XTD constructor.
			SetXmlProperties(xml["Concave"], xml["Convex"]);
		}

		[ExpandableProperty("Pinion Concave (OB) Configuration")]
		public XTD Pinion_Concave
		{
			get
			{
				return this.m_Pi_Concave;
			}
		}

		[ExpandableProperty("Pinion Convex (IB) Configuration")]
		public XTD Pinion_Convex
		{
			get
			{
				return this.m_Pi_Convex;
			}
		}

		public void SetXmlProperties(System.Xml.XmlElement Concave, System.Xml.XmlElement Convex)
		{
			m_Pi_Concave = new XTD(Concave, this, ActiveConicalFlank.Drive);
			m_Pi_Convex = new XTD(Convex, this, ActiveConicalFlank.Coast);
		}

		protected override void YGO(System.Xml.XmlElement xml)
		{
			base.YGO(xml);
			Pinion_Concave.ZHV(xml, "Concave");
			Pinion_Convex.ZHV(xml, "Convex");
		}
	}
}
