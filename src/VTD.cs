/*
 * Concrete conical set configuration. It acts as the factory for its parts: a PTD for pinion parts
 * and an RTD for the others, plus an ITD for each mesh, both fresh and from XML. OTV copies the
 * set by serialising it into a temporary document and rebuilding it. VTV registers such a copy
 * with its owner under a unique name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[System.ComponentModel.Description("Conical Set Micro Geometry Config")]
	public sealed class VTD : OTD
	{
		[NamedObjectList("Gear Micro Geometry Configuration", new UVL[] { })]
		public System.Collections.Generic.IReadOnlyList<RTD> Gear_Configurations
		{
			get
			{
				// Builds a new list on every call; the cast throws if any entry is not an RTD.
				return base.NTGT.Cast<RTD>().ToList();
			}
		}

		[NamedObjectList("Meshes", new UVL[] { }, Interleave = false)]
		public System.Collections.Generic.IReadOnlyList<ITD> Meshes
		{
			get
			{
				return base.Meshes.Cast<ITD>().ToList();
			}
		}

		public VTD(LNU gS, int nU = 7, int nV = 7, int segments = 9)
			: base(gS, nU, nV, segments)
		{
			// Overrides OTD's initialised defaults of 50 for this type.
			this.m_Number_Of_U_Points_For_Interpolated_Surface = 9;
			this.m_Number_Of_V_Points_For_Interpolated_Surface = 5;
		}

		public VTD(System.Xml.XmlElement xml, DCU gears)
			: base(xml, gears)
		{
		}

		protected override void YGO(System.Xml.XmlElement xml)
		{
			base.YGO(xml);
			// Adds a marker element to the base XML output.
			HXmlUtilities.OverwriteOrCreateElement(xml, "IsConicalSetNurbsMicroGeometryConfig", true);
		}

		protected override NRG TTV(System.Xml.XmlElement xml, JCU definingPart)
		{
			RNU pARH = (RNU)definingPart;
			if (pARH.IsPinion)
			{
				return new PTD(xml, pARH, this);
			}
			return new RTD(xml, pARH, this);
		}

		protected override ORG GTV(System.Xml.XmlElement xml, CCU defPart)
		{
			return new ITD(xml, (WIU)defPart, this);
		}

		public override NRG HTV(JCU defPart)
		{
			RNU pARH = (RNU)defPart;
			if (pARH.IsPinion)
			{
				return new PTD(pARH, this);
			}
			return new RTD(pARH, this);
		}

		public override ORG HTV(CCU defPart)
		{
			return new ITD((WIU)defPart, this);
		}

		public override CKG OTV()
		{
			using (TemporaryXmlDocument cp = new TemporaryXmlDocument())
			{
				XmlDocument cD3 = cp.Document;
				ZHV(cD3);
				// The rebuild reads the "GearSetImplementationDetail" element, so ZHV must write
				// under that root name.
				return new VTD(cD3["GearSetImplementationDetail"], (DCU)base.MFW);
			}
		}

		public override CKG VTV()
		{
			VTD vTD = (VTD)OTV();
			// The name is made unique against FXCT before Add, so the copy never duplicates an
			// existing name; GGGT runs only after the copy is in the collection.
			vTD.Name = NameUtility.GetUniqueName(vTD.Name, base.MFW.FXCT, ' ', System.StringComparison.CurrentCulture);
			base.MFW.FXCT.Add(vTD);
			vTD.GGGT();
			return vTD;
		}

		protected override KKG NTV(string solutionTargetString)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}
	}
}
