using System;
using CALLEMEX.Utility;
using System.ComponentModel;

namespace CALLEMEX
{
	/// <summary>
	/// Provides the hob database.
	/// </summary>
	/// <law>Gears::QKD</law>
	/// <publicationLevel>Basic</publicationLevel>
	[Description("Cylindrical Hob Database")]
	public sealed class QKD : ZRD<VYD>
	{
		/// <summary>
		/// This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.
		/// </summary>
		/// <param name="source">The database being cloned.</param>
		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected QKD(QKD source) : base(source)
		{
		}

		/// <summary>
		/// Constructor that creates a new instance of the Cylindrical Hob Database.
		/// </summary>
		/// <publicationLevel>Basic</publicationLevel>
		public QKD() : base("New Hob", "CylindricalHobDatabase", "Cylindrical Hob Database")
		{
		}

		/// <summary>
		/// Gets the singleton instance of the database.
		/// </summary>
		/// <value>The instance property returns the singleton instance of the database. The singleton pattern guarantees that there is only one instance of each class that implements <see cref="T:CALLEMEX.DatabaseExtension`1" />.
		/// Database singleton instances are created on first access by their accompanying static Instance property, for example the static Instance property returns the singleton instance of <see cref="QKD">CylindricalHobDatabase</see>.
		/// </value>
		/// <publicationLevel>Basic</publicationLevel>
		public static new QKD Instance
		{
			// Every read goes through the shared store, so callers always get the same instance
			// rather than the one built by the public constructor.
			get { return XGW.OT.GT<QKD>(); }
		}
	}
}
