/*
 * Generic base for a database of gear materials of type P, which must derive from TTD and have a
 * parameterless constructor. It fixes the item names, name and category of the database and
 * exposes its entries as TTD.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Databases;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
	/// <summary>
	/// Gear Material Database
	/// </summary>
	/// <typeparam name="P">The type of gear material in the database</typeparam>
	[Description("Gear Material Database")]
	public abstract class LSG<P> : OGW<P>, RSG, OEV, VTW, DTW where P : TTD, new()
	{
		protected LSG()
		{
		}

		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected LSG(LSG<P> other) : base(other)
		{

		}

		public new TTD QFV => (TTD)AFV;

		public override string DefaultItemName => "Default Material";

		public override string NewItemName => "New Material";

		public override string Name => "GearMaterial";

		/// <summary>
		/// The explicit RSG indexer returns the base lookup cast to TTD.
		/// </summary>
		TTD RSG.this[YGW key] => (TTD)base[key];

		public override DatabaseCategory DatabaseCategory
		{
			get { return DatabaseCategory.Material; }
		}
	}
}
