/*
 * Face gear rating that is either calculated fresh or restored from XML. It lists the failure
 * modes it can rate and adds six properties to the base reporting list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Face gear rating
	/// </summary>
	[Description("Face Gear Rating")]
	public sealed class SNG : YFG
	{
		#region Constructors

		/// <summary>
		/// Create and calculate new rating
		/// </summary>
		public SNG(JCU P, CXG TT) : base(P, TT)
		{
		}

		/// <summary>
		/// Chains to the normal constructor first, so WHV loads saved values into an already built
		/// rating.
		/// </summary>
		public SNG(XmlElement P, JCU TT, CXG GT) : this(TT, GT)
		{
			WHV(P);
		}

		#endregion

		#region Protected Properties

		protected override List<FailureModes> UDV
		{
			get
			{
				// Get cached value
				if (Cache.FT("SupportedFailureModes", out List<FailureModes> f)) return (f);

				// Create a new list
				var M = new List<FailureModes>();

				// If the set's WDV or this gear's GQB is false, the empty list is returned
				// uncached, so the check runs again on the next read.
				if (!QTGT.WDV || !GQB) return (M);

				// Add supported failure modes
				M.Add(FailureModes.SurfaceDurability);
				M.Add(FailureModes.RootBendingStrength);

				// When NFGT is true, only surface durability and root bending are rated; otherwise
				// the list grows from two modes to four.
				if (!NFGT)
				{
					M.Add(FailureModes.Scoring);
					M.Add(FailureModes.StaticStrength);
				}

				Cache["SupportedFailureModes"] = f = M;
				return (f);
			}
		}

		#endregion

		#region Reporting

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var X in base.invalidReportableProperties) yield return (X);
				yield return () => RDV;
				yield return () => KDV;
				yield return () => CDV;
				yield return () => FDV;
				yield return () => XDV;
				yield return () => ADV;
			}
		}

		#endregion

		#region Shadowed Properties

		[ExpandableProperty("Face Gear"), Browsable(false)]
		public new EIU MFW => (EIU) base.MFW;

		public new TOG QTGT => (TOG)base.QTGT;

		#endregion
	}
}
