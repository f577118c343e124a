/*
 * Builds the entries of a cylindrical-gear material collection. XRO lazily yields one entry made
 * from the GIP.DADG key with ICV set to 700, then six entries built from fixed template positions,
 * each given an AGMA material class. The numeric EGO overload creates an entry through CRKG,
 * filling its fields in a callback.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
	[System.ComponentModel.Description("Cylindrical Gear AGMA Material Database")]
	public sealed class CHD: IZG<JHD>
	{
		public CHD()
		{
		}

		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected CHD(CHD P): base(P ){}
		
		public override string Name => "CylindricalGearAGMAMaterials";
		public override string ReadableName => "Cylindrical Gear AGMA Materials Database";
		/// <summary>
		/// Lazy iterator, so the GIP.DADG entry always precedes the six classified entries.
		/// </summary>
		protected override IEnumerable<JHD> XRO()
		{
			JHD defaultMaterial = EGO(new YGW(GIP.DADG));
			defaultMaterial.ICV = 700;
			yield return defaultMaterial;
			
			foreach (JHD material in ClassifiedMaterials())yield return material;
		}

		IEnumerable<JHD> ClassifiedMaterials()
		{
			// AIDG needs at least six templates and IIDG at least four for these fixed positions.
			yield return CreateWithClass(AIDG[0], AGMAMaterialClasses.ThroughHardened);
			yield return CreateWithClass(AIDG[2], AGMAMaterialClasses.ThroughHardened);
			yield return CreateWithClass(AIDG[5], AGMAMaterialClasses.ThroughHardened);
			yield return CreateWithClass(IIDG[1], AGMAMaterialClasses.CarburisedAndHardened);
			yield return CreateWithClass(IIDG[2], AGMAMaterialClasses.CarburisedAndHardened);
			yield return CreateWithClass(IIDG[3], AGMAMaterialClasses.ThroughHardened);
		}

		JHD CreateWithClass(MIP<JHD>.DIP template, AGMAMaterialClasses materialClass)
		{
			// The class is assigned after HKMT returns, so the given class replaces any value the
			// result already held.
			var material = base.HKMT(template);
			material.BCMT = materialClass;
			return material;
		}
		
		public static CHD Instance => XGW.OT.GT<CHD>();

		public JHD QFV => FCV(GIP.DADG);
		public override JHD EGO(YGW P)
		{
			var material =base.EGO(P);
			return material;
		}

		public JHD EGO(double P, double TT, string GT)
		{
			// The callback writes P, TT and GT, wrapped in a new YGW, onto the entry CRKG
			// supplies.
			JHD material = CRKG(entry =>
			{
				entry.ELO = P; entry.DWHT = TT;
				entry.ROO = new YGW(GT);
			});

			return material;
		}
	}
}
