using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CALLEMEX
{
	/// <summary>
	/// Unique result mapping
	/// Map from ints (number of tooth count) unique doubles (measurements).
	/// </summary>
	public sealed class URM : IEnumerable
	{
		#region Fields

		/// <summary>
		/// Structure that maps from tooth count to value.
		/// </summary>
		private readonly SortedList<int, double> _map = new SortedList<int, double>();
		#endregion Fields

		#region Indexers
		/// <summary>
		/// Gets or sets the <see cref="System.Double"/> for the specified tooth count.
		/// </summary>
		/// <param name="toothCount">The tooth count.</param>
		/// <returns>System.Double.</returns>
		[IndexerName("TT")]
		public double this[int toothCount]
		{
			// Throws when no entry exists for the tooth count; use the setter or GT to add one.
			get => this._map[toothCount];
			// Adds the tooth count when absent and overwrites its value when present, unlike GT
			// which throws on a duplicate.
			set => this._map[toothCount] = value;
		}
		#endregion Indexers

		#region Methods

		/// <summary>
		/// Puts the specified tooth count.
		/// </summary>
		/// <param name="toothCount">The tooth count.</param>
		/// <param name="value">The value.</param>
		public void GT(int toothCount, double value) => this._map.Add(toothCount, value);

		/// <summary>
		/// Puts the specified result.
		/// </summary>
		/// <param name="result">The result.</param>
		public void GT(TJM result) => this._map.Add(result.GT, result.DT);
		#endregion Methods

		#region  IEnumerable  Implementation
		/// <summary>
		/// Gets an enumerator that iterates over tooth counts and values.
		/// </summary>
		/// <returns>IEnumerator.</returns>
#pragma warning disable CA1716 // Identifiers should not match keywords
		public IEnumerator GetEnumerator()
#pragma warning restore CA1716 // Identifiers should not match keywords
		{
			// SortedList enumerates keys in ascending order, so results come out ordered by tooth
			// count.
			foreach (KeyValuePair<int, double> entry in this._map)
			{
				// A new TJM is built per entry, so changing a yielded item leaves the map
				// unchanged.
				yield return new TJM
				{
					GT = entry.Key,
					DT = entry.Value
				};
			}
		}
		#endregion  IEnumerable  Implementation
	}
}
