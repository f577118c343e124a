/*
 * Face gear set rating that names ISO 6336:2006 as its standard. The base set rating calls it as a
 * factory for gear and mesh ratings, and it casts each model object to the face gear type. The XML
 * overloads pass the element along so each child rating restores itself from saved data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Face gear set rating
	/// </summary>
	[Description("Face Gear Set Rating")]
	public sealed class TOG : CXG
	{
		#region Constructors

		/// <summary>
		/// Create and calculate new set rating
		/// </summary>
		public TOG(DCU P, LDU TT) : base(P, TT)
		{
		}

		public TOG(XmlElement P, DCU TT) : base(P, TT)
		{
		}

		#endregion

		#region Implementation of CXG

		/// <summary>
		/// Pareto optimisation for this set goes through a face gear optimiser bound to this
		/// rating.
		/// </summary>
		protected override PEU YDV() => new FaceGearParetoOptimiser(this);

		#endregion

		#region IReportable Properties

		[SFL("Rating")]
		public override string DUC => FVG;

		#endregion

		#region Standard

		public static readonly string FVG = "ISO 6336:2006";

		#endregion

		#region Shadowed Properties

		[ExpandableProperty("Face Gear Set"), Browsable(false)]
		public new TIU MFW => (TIU) base.MFW;

		[NamedObjectList("Face Mesh Ratings"), Browsable(false)]
		public new IReadOnlyList<BNG> JTGT => base.JTGT.Cast<BNG>().ToList();

		[NamedObjectList("Face Gear Ratings"), Browsable(false)]
		public new IReadOnlyList<SNG> NTGT => base.NTGT.Cast<SNG>().ToList();

		#endregion

		/// <summary>
		/// The cast throws InvalidCastException if the gear is not an EIU; the mesh overloads do
		/// the same for GIU.
		/// </summary>
		public override NRG HTV(JCU P) => new SNG((EIU) P, this);

		public override ORG HTV(CCU P) => new BNG((GIU) P, this);

		protected override NRG TTV(XmlElement P, JCU TT) => new SNG(P, (EIU) TT, this);

		protected override ORG GTV(XmlElement P, CCU TT) => new BNG(P, (GIU) TT, this);
	}
}
