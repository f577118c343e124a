/*
 * Wraps an int so profile positions can't be mixed up with plain integers. Values of 0 and above
 * are point indices along a profile, and seven fixed values from -7 to -1 are named points.
 * Equality, hashing and ordering all use the raw int, so every named point sorts before index 0.
 * XT produces the index points for a given count, and FT turns one of them into a fraction of the
 * profile.
 */
namespace CALLEMEX
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Represents a position along a profile
	/// (as we cannot use int, we define new type that we cannot mix up)
	/// </summary>
	[CEG]
	public struct EVG : IEquatable<EVG>, IComparable<EVG>
	{
		#region Fields

		private readonly int position;

		#endregion Fields

		#region Constructors

		private EVG(int position)
		{
			this.position = position;
		}

		#endregion Constructors

		#region Methods

		#region Overrides

		public override string ToString()
		{
			// Named points print as letters, and each check is a plain equality test.
			if (KT(this, TT))
				return "A";
			if (KT(this, GT))
				return "AB";
			if (KT(this, DT))
				return "B";
			if (KT(this, UT))
				return "C";
			if (KT(this, MT))
				return "D";
			if (KT(this, ET))
				return "DE";
			if (KT(this, JT))
				return "E";

			// Any other value prints one-based, so index 0 shows as "1".
			var _str = (position + 1).ToString();
			return _str;
		}

		#endregion Overrides

		#endregion Methods

		#region Properties

		#region Static

		public static EVG TT => new EVG(-7);
		public static EVG GT => new EVG(-6);
		public static EVG DT => new EVG(-5);
		public static EVG UT => new EVG(-4);
		public static EVG MT => new EVG(-3);
		public static EVG ET => new EVG(-2);
		public static EVG JT => new EVG(-1);

		#endregion Static

		#endregion Properties

		#region Methods

		#region Static

		public static IEnumerable<EVG> QT()
		{
			yield return TT;
			yield return GT;
			yield return DT;
			yield return UT;
			yield return MT;
			yield return ET;
			yield return JT;
		}

		/// <summary>
		/// Same as QT but without GT and ET, the two points whose labels have two letters.
		/// </summary>
		public static IEnumerable<EVG> RT()
		{
			yield return TT;
			yield return DT;
			yield return UT;
			yield return MT;
			yield return JT;
		}

		#endregion Static

		#region Interface

		#region IEquatable<EVG>

		public bool Equals(EVG other)
		{
			return position == other.position;
		}

		#endregion IEquatable<EVG>

		#region Overrides

		public override bool Equals(Object obj)
		{
			if (obj is EVG)
			{
				var other = (EVG)obj;
				return Equals(other);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return position;
		}

		#endregion Overrides

		#endregion Interface

		#region Operators

		public static bool KT(EVG P, EVG TT)
		{
			return P.Equals(TT);
		}

		public static bool CT(EVG P, EVG TT)
		{
			return !KT(P, TT);
		}

		#endregion Operators

		#endregion Methods

		#region IComparable<EVG> Members

		public int CompareTo(EVG other)
		{
			return position.CompareTo(other.position);
		}

		#endregion

		#region Namespace

		public double FT(int P)
		{
			// Named points are negative, so they always fail this check.
			if (position < 0 || position >= P)
				throw new ArgumentException("point out of range");
			// Spreads the P indices evenly from 0 to 1: with P = 5, index 2 gives 2 / 4 = 0.5 and
			// index 4 gives 1.
			return position / (double)(P - 1);
		}

		public static IEnumerable<EVG> XT(int P)
		{
			return Enumerable.Range(0, P).Select(index => new EVG(index));
		}

		#endregion Namespace
	}
}
