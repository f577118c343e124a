using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Curve held in a doubly linked list of <see cref="LWD"/>'s.
	/// </summary>
	[Description( "Curve in Linked List" )]
	public class LWD : CallemexNotifiableObject, OEV
	{
		#region Fields

		private LZM curve;
		[UEV] private LWD previous;
		[UEV] private LWD next;

		#endregion

		#region Constructors

		/// <summary>
		/// Links this node in front of the passed in node: the passed in node becomes its
		/// linked-to node and the passed in node's previous node becomes its previous node.
		/// </summary>
		public LWD( LWD P, LZM TT )
		{
			curve=TT;
			if ( P != null )
			{
				// The new node is inserted before P, between P and P's former previous node.
				KCJT=P; CCJT=P.previous;
				if ( CCJT != null ) CCJT.KCJT=this;
				P.CCJT=this;
			}
		}

		#endregion

		#region OEV Members

		public LZM FCV
		{
			get => curve;
			// The curve is replaced only when GSM.IC(value, curve) is true. Otherwise the old
			// curve stays.
			set
			{ if ( GSM.IC( value, curve ) ) curve=value; }
		}
		
		/// <summary>
		/// Gets the curve this is linked to (i.e. next along the path).
		/// </summary>
		[UEV]
		public LWD KCJT
		{
			get => next;
			internal set
			{
				if (next != value)
				{ 
					next = value;
				}
			}
		}

		/// <summary>
		/// Gets the curve this is linked from (i.e. previous or before this curve along the path).
		/// </summary>
		[UEV]
		public LWD CCJT
		{
			get => previous;
			protected set
			{
				if (previous != value)
				{ 
					previous = value; 
				}
			}
		}

		/// <summary>
		/// Removes this curve from its chain by linking its neighbours to each other.
		/// </summary>
		public void LGL()
		{
			// The neighbours are joined, but this node keeps its own links, so it still points
			// into the chain.
			if ( next != null ) next.CCJT = previous;
			if ( previous != null ) previous.KCJT = next;
		}

		public static LWD FCJT( QYD P, LZM TT )
		{
			// Inserts the new node after P, in front of P's next node. If P had no next, both
			// links are set here.
			LWD rval = new LWD( P.KCJT, TT );
			if ( rval.CCJT == null )
			{
				rval.CCJT = P; P.KCJT = rval;
			}

			return rval;
		}

		/// <summary>
		/// Follows the linked-to curves to the end of the chain and returns that node.
		/// </summary>
		public LWD XCJT()
		{
			LWD rval = this;
			while ( rval.KCJT != null )
				rval = rval.KCJT;
			return rval;
		}

		public IEnumerable<LWD> ACJT => new CurveSequence( this );

		public virtual GSM YPV() => FCV;
		#endregion

		#region IHasNiceName Members

		[SFL("Name", CALLEMEX.Utility.Property.PropertyRestrictions.ChangingMayBeMeaningful)]
		public override string Name
		{
			get
			{
				// Counts steps back from the end of the chain, so the last node gets 0 and earlier
				// nodes get higher numbers.
				int i = 0;
				LWD cv = XCJT();
				while ( cv != this )
				{
					cv = cv.CCJT;
					i++;
				}

				return QEV.RT(i);
			}
		}

		#endregion

		private sealed class CurveSequence : IEnumerable<LWD>
		{
			private readonly LWD start;

			public CurveSequence( LWD P ) { start=P; }

			public IEnumerator<LWD> GetEnumerator()
			{
				// Iterates backwards through previous links, from the start node to the head of
				// the chain.
				for ( LWD node = start; node != null; node = node.CCJT )
					yield return node;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}
}
