/*
 * Records and reapplies cylindrical gear manufacturing settings. WYU wraps a gear set, creates one
 * setup view model per gear with itself as the shared parent, and reports CreateNewSuitableCutters
 * as No while gearSet.EHGT() holds. SYU snapshots each configuration's name, roughing method,
 * finishing method and finishing arguments. When the change is applied through LOO or VOO, it
 * swaps in a fresh snapshot, applies the base change, and then copies the earlier methods back
 * onto configurations with the same full name.
 */
namespace CALLEMEX
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using CALLEMEX.Geometry.TwoD;
	using CALLEMEX.Gears.GearDesigns.Cylindrical;
	using CALLEMEX.Gears.Manufacturing.Cylindrical;
	using CALLEMEX.MastaAPIUtility;
	using CALLEMEX.Materials;
	using CALLEMEX.MathUtility;
	using CALLEMEX.Utility;
	using CALLEMEX.Utility.Property;
	using CALLEMEX.Utility.Translation;

	[Description("Gear Set Manufacturing Configuration Setup")]
	public sealed class WYU : HDV, ICylindricalManufacturingSetupOptions
	{
		#region Fields
		private readonly PWU gearSet;
		private CreateNewSuitableCutterOption createNewSuitableCutters;
		private CreateNewSuitableCutterOption useAsDesignModeGeometry;
		private readonly IReadOnlyList<GearManufacturingSetupViewModel> gears;
		#endregion

		#region Constructors
		public WYU(PWU set)
		{
			gearSet = set;
			// When gearSet.CXCT is true, the text is passed through CU with the set's KSV;
			// otherwise the plain text is used.
			ManufacturingConfigName = gearSet.CXCT ? "Manufacturing Configuration".CU(gearSet.KSV) : "Manufacturing Configuration";
			// ToList builds the view models once, here, so later changes to NTGT are not reflected
			// in Gears.
			gears = gearSet.NTGT.Select(gear => new GearManufacturingSetupViewModel(gear, this)).ToList();
		}
		#endregion
		#region Properties
		[SFL("Name")]
		public string ManufacturingConfigName
		{
			get;
			set;
		}

		public IReadOnlyList<GearManufacturingSetupViewModel> Gears => gears;
		public CreateNewSuitableCutterOption CreateNewSuitableCutters
		{
			// The stored value is kept but hidden while EHGT() is true, so it shows again once
			// EHGT() turns false.
			get => gearSet.EHGT() ? CreateNewSuitableCutterOption.No : createNewSuitableCutters;
			set => createNewSuitableCutters = value;
		}

		public CreateNewSuitableCutterOption UseAsDesignModeGeometry
		{
			get => useAsDesignModeGeometry;
			set => useAsDesignModeGeometry = value;
		}

		protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
			=> base.readOnlyProperties.AT(gearSet.EHGT(), () => CreateNewSuitableCutters);

		public override string Name => gearSet.Name + " Manufacturing Configuration Setup";
		#endregion
	}

	[Description("Internal/External Type Changed Args")]
	public sealed class SYU : NNV
	{
		#region Nested structures
		public sealed class YYU : QUL
		{
			#region Fields
			[BJV("Name")]
			private readonly string name;
			[BJV("RoughingMethod")]
			private readonly CylindricalMftRoughingMethods roughingMethod;
			[BJV("FinishingMethod")]
			private readonly CylindricalMftFinishingMethods finishingMethod;
			[BJV("FinishingArgs")]
			private readonly JKD.HKD finishingArgs;
			#endregion

			#region Constructors
			public YYU() { }
			public YYU(JKD configuration)
			{
				name = configuration.FullName;
				roughingMethod = configuration.PEET;
				finishingMethod = configuration.LYHT;
				// The finishing arguments are tied to the method that is current at snapshot time.
				finishingArgs = new JKD.HKD(configuration, new EnumWithSelectedValue<CylindricalMftFinishingMethods>(finishingMethod));
			}
			#endregion

			#region Properties
			public string YIY => name;

			public override string ToString()
				=> YIY;

			public CylindricalMftRoughingMethods PEET => roughingMethod;
			public CylindricalMftFinishingMethods LYHT => finishingMethod;
			public JKD.HKD LAAT => finishingArgs;
			#endregion
		}
		#endregion

		#region Fields
		[BJV("StateData")]
		private List<YYU> stateData;
		#endregion

		#region Constructors
		public SYU() { }
		public SYU(DZU gear, ATL owner, InternalExternalType newType)
			: base(new DDL(owner, ""), gear.QBO.ZT(), newType.ZT())
		{
			StoreState(gear);
			// This calls the base VOO directly, bypassing ApplyChange, so no settings are restored
			// during construction; the snapshot taken just before holds the pre-change state.
			base.VOO(owner.VIY);
		}
		private void StoreState(DZU gear)
		{
			stateData = gear.KSV.Select(configuration => new YYU(configuration)).ToList();
		}
		#endregion
		#region Methods
		public override void LOO(object value)
			=> ApplyChange(value, base.LOO);
		public override void VOO(object value)
			=> ApplyChange(value, base.VOO);
		private void ApplyChange(object value, Action<object> applyBase)
		{
			var gear = HLQG<DZU>(value);
			var previousState = stateData;
			// The current state is snapshotted before the base change, so the next LOO or VOO
			// restores what this call replaced.
			StoreState(gear);
			applyBase(value);
			var configurations = gear.KSV.ToList();
			if (!configurations.TG())
			{
				return;
			}
			foreach (var previous in previousState)
			{
				// Configurations are matched by full name only; one renamed since the snapshot is
				// skipped.
				var configuration = configurations.FirstOrDefault(c => c.FullName == previous.YIY);
				if (configuration == null)
				{
					continue;
				}
				configuration.PEET = previous.PEET;
				// The finishing method is set only through the IAAT callback, after the roughing
				// method has been restored.
				previous.LAAT.IAAT(configuration, value, _ => configuration.LYHT = previous.LYHT);
			}
		}
		#endregion
	}
}
