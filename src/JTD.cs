/*
 * Defines the raw material database, a database of MTD items that seeds three default steel
 * grades, names itself for display and storage, and opens a GUI editor loaded by type name. The
 * shared instance comes from XGW.OT rather than from the public constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Gears.Materials;

namespace CALLEMEX
{
	[Description("Raw Material Database")]
	public sealed class JTD : OGW<MTD>
	{
		#region Constructors

		public JTD()
			: base()
		{
		}

		/// <summary>
		/// Delegates all copying to the base class copy constructor.
		/// </summary>
		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected JTD(JTD database)
			: base(database)
		{
		}

		#endregion Constructors

		/// <summary>
		/// Because this is an iterator, EGO creates each default material only when enumeration
		/// reaches its block. Each block fills HAMT with element entries that hold two values
		/// apiece, sets SXMT and adds three UTD pairs before yielding.
		/// </summary>
		protected override IEnumerable<MTD> XRO()
		{
			{
				MTD material = EGO(new YGW("20CrMo"));
				material.HAMT.Add(new DTD(MaterialElements.Carbon, 0.0017, 0.0024));
				material.HAMT.Add(new DTD(MaterialElements.Silicon, 0.0020, 0.0040));
				material.HAMT.Add(new DTD(MaterialElements.Manganese, 0.0040, 0.0070));
				material.HAMT.Add(new DTD(MaterialElements.Molybdenum, 0.0015, 0.0025));
				material.HAMT.Add(new DTD(MaterialElements.Chromium, 0.008, 0.0110));

				material.SXMT = 34;

				material.TAMT.Add(new UTD(0.12, 1.24));
				material.TAMT.Add(new UTD(0.14, 1.74));
				material.TAMT.Add(new UTD(0.16, 1.00));
				yield return material;
			}
			{
				MTD material = EGO(new YGW("20CrMnTi"));
				material.HAMT.Add(new DTD(MaterialElements.Carbon, 0.0017, 0.0024));
				material.HAMT.Add(new DTD(MaterialElements.Silicon, 0.0020, 0.0040));
				material.HAMT.Add(new DTD(MaterialElements.Manganese, 0.0080, 0.0110));
				material.HAMT.Add(new DTD(MaterialElements.Chromium, 0.0100, 0.0130));
				material.HAMT.Add(new DTD(MaterialElements.Titanium, 0.0010, 0.0020));

				material.SXMT = 27;

				material.TAMT.Add(new UTD(0.075, 0.84));
				material.TAMT.Add(new UTD(0.11, 0.34));
				material.TAMT.Add(new UTD(0.13, 1.10));
				yield return material;
			}
			{
				MTD material = EGO(new YGW("20CrMnMo"));
				material.HAMT.Add(new DTD(MaterialElements.Carbon, 0.0017, 0.0024));
				material.HAMT.Add(new DTD(MaterialElements.Silicon, 0.0020, 0.0040));
				material.HAMT.Add(new DTD(MaterialElements.Manganese, 0.0090, 0.0120));
				material.HAMT.Add(new DTD(MaterialElements.Molybdenum, 0.0020, 0.0030));
				material.HAMT.Add(new DTD(MaterialElements.Chromium, 0.0110, 0.0140));

				material.SXMT = 18;

				material.TAMT.Add(new UTD(0.075, 0.34));
				material.TAMT.Add(new UTD(0.10, 1.34));
				material.TAMT.Add(new UTD(0.12, 1.90));
				yield return material;
			}
		}

		public static JTD Instance
		{
			get
			{
				return XGW.OT.GT<JTD>();
			}
		}

		#region Friend Properties

		/// <summary>
		/// Matches the name of the first seeded material.
		/// </summary>
		public override string DefaultItemName
		{
			get
			{
				return "20CrMo";
			}
		}

		public override string NewItemName
		{
			get
			{
				return "Material";
			}
		}

		public override NTW IRO
		{
			get
			{
				// The editor type lives in the GearsGUI assembly and is resolved by name through
				// UFD, and the object that MT() returns must be an NTW or the cast throws.
				return (NTW)UFD.MT();
			}
		}

		public override string Name
		{
			get
			{
				return "RawMaterialDatabase";
			}
		}

		public override string ReadableName
		{
			get
			{
				return "Raw Material Database";
			}
		}

		public override CALLEMEX.Utility.Databases.DatabaseCategory DatabaseCategory
		{
			get
			{
				return Utility.Databases.DatabaseCategory.RawMaterial;
			}
		}

		#endregion Friend Properties

		/// <summary>
		/// Because it is static and read-only, the type reference is set up once when the class
		/// initialises and is shared by every database instance.
		/// </summary>
		private static readonly BSL UFD = new BSL(CALLEMEX.Utility.Reflection.CallemexAssembly.GearsGUI, "CALLEMEX.GearsGUI.Materials.RawMaterialDatabaseEditor");
	}
}
