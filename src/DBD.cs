using CALLEMEX.MastaAPIUtility;
using System;

namespace CALLEMEX
{
    /// <summary>
    /// Database of cylindrical gear shavers.
    /// </summary>
    [System.ComponentModel.Description("Cylindrical Gear Shaver Database")]
    public sealed class DBD : ZRD<GBD>
    {
		/// <summary>
		/// A cloning constructor, invoked on cloning only.
		/// </summary>
		/// <param name="other">The database to clone.</param>
	    [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
	    protected DBD(DBD other) : base( other)
		{}

		/// <summary>
		/// The standard constructor, allowing construction of an empty cylindrical gear shaver database..
		/// </summary>
		public DBD()
			: base("New Shaver", "CylindricalGearShaverDatabase", "Cylindrical Gear Shaver Database")
		{ }

        /// <summary>
        /// Gets the shaving cutter database singleton instance.  Get-only.
        /// </summary>
        public static DBD Instance => XGW.OT.GT<DBD>();
    }
}
