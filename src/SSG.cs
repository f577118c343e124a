/*
 * Database of BSG materials, reached through Instance. It seeds one default item, and every item
 * built through EGO gets fixed ELO and DWHT values after the base has created it.
 */
using CALLEMEX.Gears.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Databases;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
	/// <summary>
	/// Klingelnberg Conical gear material database
	/// </summary>
	[Description("Klingelnberg Conical Gear Material Database")]
	public sealed class SSG : LSG<BSG>
	{
		public SSG()
		{

		}

		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected SSG(SSG P) : base(P)
		{

		}

		public override string DefaultItemName => "Default Material Klingelnberg";

		public override string NewItemName => "New Material";

		public override string Name => "KlingelnbergConicalGearMaterial";

		public override string ReadableName
		{
			get { return "Klingelnberg Conical Gear Material Database"; }
		}

		public new static SSG Instance => XGW.OT.GT<SSG>();

		/// <summary>
		/// Narrows the TTD returned by the base QFV to BSG.
		/// </summary>
		public new BSG QFV => (BSG)(object)base.QFV;

		/// <summary>
		/// Yields a single item named DefaultItemName, made through EGO so that it gets the same
		/// ELO and DWHT as any other new item.
		/// </summary>
		protected override IEnumerable<BSG> XRO()
		{
			yield return EGO(new YGW(DefaultItemName));
		}

		public override BSG EGO(YGW P)
		{
			var result = base.EGO(P);
			result.ELO = 2.07310043879373E+011;
			result.DWHT = 0.29;
			return result;
		}
	}
}
