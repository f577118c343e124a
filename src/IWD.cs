/*
 * Presents a customised edge profile as a list of TYD edges, reached through the chain that is
 * held by its last edge. Each read of YKJT builds a new list from BKJT.ACJT, and enumeration goes
 * through that list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// List of edges in the customised profile.
	/// </summary>
	[Description("Customisable Edge Profile")]
	public sealed class IWD : HDV, IEnumerable<TYD>
	{
		#region Data

		private const string WCU = "Customisable Edge Profile";
		private readonly QYD lastEdge;

		#endregion

		#region Constructors

		public IWD( QYD P ) { lastEdge=P; }

		#endregion

		/// <summary>
		/// Returns the edges in this collection as a new list.
		/// </summary>
		[NamedObjectList("Customised Cutting Edge Profile")]
		[Browsable(false)]
		public IReadOnlyList<TYD> YKJT
		{
			get
			{
				// Without a last edge, each read returns a new empty list instead of null.
				if ( BKJT == null ) return new List<TYD>();
				// OfType drops any chain member that is not a TYD; the new list means callers
				// cannot change the chain through it.
				List<TYD> rval = BKJT.ACJT.OfType<TYD>().ToList();
				return rval;
			}
		}

		#region Properties

		public QYD BKJT => lastEdge;

		/// <summary>
		/// Null when there is no last edge; otherwise the last edge's own ZKJT.
		/// </summary>
		public CBM ZKJT => BKJT == null ? null : BKJT.ZKJT;

		#endregion

		#region IEnumerable<TYD> Members

		/// <summary>
		/// Enumerates a list built at the moment of the call, so later changes to the chain do not
		/// affect an enumeration already under way.
		/// </summary>
		public IEnumerator<TYD> GetEnumerator() => YKJT.GetEnumerator();

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		#endregion

		#region IHasNiceName Members

		/// <summary>
		/// Returns the same constant name for every instance.
		/// </summary>
		public override string Name => IWD.WCU;

		#endregion
	}
}
